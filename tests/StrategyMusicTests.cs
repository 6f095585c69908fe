// Strategy game: the menu asks for its music, the ticking-clock ambience takes over (the
// theme fades out with its stinger and does not come back by itself) and hands back to the menu music,
// a theme that ends is followed by another, and a banter's focus lowers the music.
using System.Linq;
using UnityEngine;
using Xunit;

public class StrategyMusicTests
{
    static AudioSource[] Playing(Host host)
    {
        return host.Find("MusicManager").GetComponentsInChildren<MusicTrack>().SelectMany(t => t.GetComponents<AudioSource>()).Where(s => s.isPlaying).ToArray();
    }

    [Fact]
    public void MenuMusicAmbienceNextTrackStingerAndFocus()
    {
        Host menu = new Host("StrategyMenu");
        menu.Run("frames 30");
        string theme = Assert.Single(Playing(menu)).clip.name;
        Assert.StartsWith("Menu theme", theme);

        menu.Run("click Canvas/Ambience/Play ambience", "frames 1");
        Assert.True(menu.Find("MusicManager").GetComponent<AudioSource>().isPlaying);
        menu.Run("frames 200");
        Assert.Equal(new[] { "Clock", "Clock bells" }, Playing(menu).Select(s => s.clip.name));
        Assert.Single(menu.Find("MusicManager").GetComponentsInChildren<MusicTrack>());

        menu.Run("click Canvas/Ambience/Stop ambience", "frames 1");
        theme = Assert.Single(Playing(menu)).clip.name;
        Assert.StartsWith("Menu theme", theme);
        menu.Run("frames 125");
        Assert.Contains("Music track ended by itself", menu.Output);
        AudioSource next = Assert.Single(Playing(menu));
        Assert.NotEqual(theme, next.clip.name);

        MusicManager.Instance.DecreaseFocusVolume();
        Assert.Equal(0.35f, next.volume);
        MusicManager.Instance.TryReturnFocusVolume();
        Assert.Equal(1f, next.volume);
    }
}
