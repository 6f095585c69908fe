// Stand-in for Unity.Services.Analytics.IAnalyticsService: the analytics calls the game makes.
namespace Unity.Services.Analytics
{
    public interface IAnalyticsService
    {
        void StartDataCollection();
        void StopDataCollection();
        void RequestDataDeletion();
        void RecordEvent(Event e);
        void Flush();
    }
}
