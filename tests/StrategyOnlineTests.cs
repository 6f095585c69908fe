// Strategy game: the menu starts analytics on the stand-in and the privacy buttons stop
// it and delete its data; the update check's request fails (no network) and only logs; the news link
// is handed to the system.
using Unity.Services.Analytics;
using UnityStub;
using Xunit;

public class StrategyOnlineTests
{
    [Fact]
    public void AnalyticsUpdateCheckAndLink()
    {
        Host menu = new Host("StrategyMenu");
        string log = menu.Run("frames 2");
        InMemoryAnalytics analytics = (InMemoryAnalytics)AnalyticsService.Instance;
        Assert.True(analytics.Collecting);
        Assert.Contains("Ошибка при проверке обновлений", log);

        menu.Run("click Canvas/Open settings", "click \"Canvas/Settings/Privacy/Stop analytics\"");
        Assert.False(analytics.Collecting);
        menu.Run("click \"Canvas/Settings/Privacy/Delete analytics data\"");
        Assert.True(analytics.DeletionRequested);

        Assert.Contains("Application.OpenURL " + StrategyMeta.NewsLink, menu.Run("click Canvas/News/Open"));
    }
}
