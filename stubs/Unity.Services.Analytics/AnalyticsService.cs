// Stand-in for Unity.Services.Analytics.AnalyticsService: the analytics instance, here one that keeps what it is told in memory and sends nothing.
namespace Unity.Services.Analytics
{
    public static class AnalyticsService
    {
        public static IAnalyticsService Instance { get; } = new UnityStub.InMemoryAnalytics();
    }
}
