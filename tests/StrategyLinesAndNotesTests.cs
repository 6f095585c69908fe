// Strategy game: a leader's line picked from its lines when the player talks to it
// (first meeting, then the everyday line); a note that opens by itself, its transcription, closing it.
using Xunit;

public class StrategyLinesAndNotesTests
{
    [Fact]
    public void LeaderLineAndNote()
    {
        Host map = new Host("StrategyMap");
        map.Run("frames 2", "click \"Leaders/Leader TheWarTribe/Talk\"");
        Assert.Equal("TheWarTribe firstMeetingLines", map.Get<TMPro.TMP_Text>("Leaders/Leader TheWarTribe/dialogWindow/lineText").text);
        map.Run("click \"Leaders/Leader TheWarTribe/dialogWindow/Close\"", "click \"Leaders/Leader TheWarTribe/Talk\"");
        Assert.Equal("TheWarTribe defaultLines", map.Get<TMPro.TMP_Text>("Leaders/Leader TheWarTribe/dialogWindow/lineText").text);

        Host notes = new Host("Notes");
        notes.Run("frames 55");
        Assert.False(notes.Find("Canvas/Note menu").activeSelf);
        notes.Run("frames 10");
        Assert.Equal(NotesScene.Body, notes.Get<TMPro.TMP_Text>("Canvas/Note menu/Body").text);
        notes.Run("click \"Canvas/Note menu/Transcription\"");
        Assert.False(notes.Find("Canvas/Note menu").activeSelf);
        Assert.Equal(NotesScene.Transcription, notes.Get<TMPro.TMP_Text>("Canvas/Transcription menu/Transcription").text);
        notes.Run("click \"Canvas/Transcription menu/Close\"");
        Assert.False(notes.Find("Canvas/Transcription menu").activeSelf);
    }
}
