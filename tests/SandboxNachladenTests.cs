// Inserting a saved design: the ready-made menu's design button shows the cursor and
// the placing menu; moved and turned, "Fertig" replays the design file there.
using UnityEngine;
using Xunit;

public class SandboxNachladenTests
{
    const string Nachladen = "InaktivierbareObjekte/MenueNachladen/VerschiebbarerBereich/";

    [Fact]
    public void SavedDesignIsInsertedAtTheMovedAndTurnedCursor()
    {
        Host h = Sandbox.Baumodus();
        h.Run("click " + Sandbox.Bauen + "ButtonFertigbau", "click InaktivierbareObjekte/UntermenueFertigbau/VerschiebbarerBereich/ButtonSiedlungen", "frames 1",
            "click InaktivierbareObjekte/UntermenueFertigbau/VerschiebbarerBereich/ButtonSiedlungen/SiedlungenUebersicht/ButtonPlatte");
        Assert.Equal("Platte", Sandbox.Text(h, Nachladen + "WertTyp"));
        Transform cursor = h.Find("InaktivierbareObjekte/CursorNachladen").transform;
        Assert.True(cursor.gameObject.activeSelf);

        // one grid step right, turned by a slider value that snaps to 90 degrees
        h.Run("click " + Nachladen + "GruppeRechts/ButtonRechtsVerschieben", "set " + Nachladen + "GruppeDrehen/SliderRotate 89",
            "click " + Nachladen + "ButtonFertig", "frames 20");
        Assert.Equal("Laden fertig", Sandbox.Text(h, "InaktivierbareObjekte/MessageBoxUI/VerschiebbarerBereich/Infotext"));
        Transform platte = h.Find("InstObjekte/Bauplatte2").transform;
        Assert.Equal(42f, platte.position.x, 2); // recorded at x = 40
        Assert.Equal(90f, platte.eulerAngles.y, 1);
        Assert.False(cursor.gameObject.activeSelf);
    }
}
