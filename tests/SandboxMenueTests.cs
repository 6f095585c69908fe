// Through the start's commands: the settings' sound, grid and speed, a plant's edit menu on
// a plate, and the Eisenbahn1 scenario's start/stop while riding along.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SandboxMenueTests
{
    const string Einst = Sandbox.Einst;
    const string Tempo = Einst + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/";

    // Volume, saved; the grid slider (written when the next part opens); key speed and time, saved:
    // the values show and the batch holds the steps Ton, Raster and Geschwindigkeit.
    [Fact]
    public void SoundGridAndSpeedAreShownAndWrittenAsSteps()
    {
        Host h = Sandbox.Baumodus();
        h.Run("click " + Sandbox.Bauen + "ButtonEinstellungen", "click " + Einst + "ButtonLautstaerke", "set " + Einst + "ButtonLautstaerke/SliderSound 0.7",
            "click " + Einst + "ButtonLautstaerke/SliderSound/ButtonTest", "click " + Einst + "ButtonSpeichern");
        Assert.Equal(0.59f, float.Parse(Sandbox.Text(h, Einst + "ButtonLautstaerke/SliderSound/Panel/Wert")), 2);
        Assert.True(h.Get<AudioSource>(Einst + "ButtonLautstaerke/SliderSound/ButtonTest").isPlaying);

        h.Run("click " + Einst + "ButtonRaster", "set " + Einst + "ButtonRaster/SliderRaster 4", "click " + Einst + "ButtonGeschwindigkeit",
            "click " + Tempo + "ButtonTasten", "set " + Tempo + "GruppeTasten/SliderGeschwindigkeit 7",
            "click " + Tempo + "ButtonZeit", "click " + Tempo + "GruppeZeit/ButtonPlus", "click " + Tempo + "GruppeZeit/ButtonPlus", "click " + Einst + "ButtonSpeichern");
        Assert.Equal("5", Sandbox.Text(h, Einst + "ButtonRaster/SliderRaster/Panel/Wert"));
        Assert.Equal(5, h.Get<RasterObjekte.Raster>("Stillstandskamera").GetRaster());
        Assert.Equal("7", Sandbox.Text(h, Tempo + "GruppeTasten/Panel/Wert"));
        Assert.Equal("2", Sandbox.Text(h, Tempo + "GruppeZeit/InputField/Placeholder"));

        h.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonAnzeigen");
        string steps = Sandbox.Text(h, Sandbox.Batch + "ButtonAnzeigen/Anzeigefenster/Text");
        Assert.Contains("Type=\"Ton\"", steps);
        Assert.Contains("GlobRaster;<Wert ID=\"", steps);
        Assert.Contains("Geschwindigkeit;<Wert ID=\"", steps);
    }

    // The build menu's strip scrolls 130 a press: the right button moves it left no further than
    // -1150, the left button right no further than the screen's width less 30; a button hidden at
    // an end is back once the strip has left it.
    [Fact]
    public void BuildMenuStripStopsAtBothEnds()
    {
        Host h = Sandbox.Baumodus();
        Transform streifen = h.Find("InaktivierbareObjekte/MenueBauen/Verschiebebereich").transform;
        string knopf = "click InaktivierbareObjekte/Verschiebeknoepfe/Verschiebeknopf";
        for (int i = 0; i < 10; i++) h.Run(knopf + "Rechts", "frames 1");
        Assert.Equal(-1150f, streifen.position.x);
        h.Run(knopf + "Links", "frames 1", knopf + "Links", "frames 1", knopf + "Rechts", "frames 1");
        Assert.Equal(-1020f, streifen.position.x);
        for (int i = 0; i < 25; i++) h.Run(knopf + "Links", "frames 1");
        Assert.Equal(Screen.width - 30f, streifen.position.x);
    }

    // At the first opening every section is closed: the speed slider takes no value before "Tasten";
    // "Licht" shows its slider, which reaches above 1 (the game starts at 1.3).
    [Fact]
    public void SettingsOpenWithTheirSectionsClosed()
    {
        Host h = Sandbox.Baumodus();
        string output = h.Run("click " + Sandbox.Bauen + "ButtonEinstellungen", "set " + Tempo + "GruppeTasten/SliderGeschwindigkeit 5");
        Assert.Contains("error: cannot set", output);
        foreach (string teil in new[] { "ButtonLicht/SliderLight", "ButtonLautstaerke/SliderSound", "ButtonRaster/SliderRaster", "ButtonGeschwindigkeit/GruppeGeschwindigkeit" })
            Assert.False(h.Find(Einst + teil).activeSelf);

        output += h.Run("click " + Einst + "ButtonLicht", "set " + Einst + "ButtonLicht/SliderLight 1.7");
        Assert.DoesNotContain("exception:", output);
        Assert.Equal("1.7", Sandbox.Text(h, Einst + "ButtonLicht/SliderLight/Panel/Wert"));
    }

    // A flower from the build menu stands in the build camera's level look: picked there (right
    // click at the screen centre, then left), the object menu names it. The camera follows each
    // plant's height change, so the third flower (the camera only moved sideways) is met at its foot.
    [Fact]
    public void FlowerFromTheBuildMenuIsPickedInTheCamerasLook()
    {
        Host h = new Host("SzeneMinimiert");
        string pflanzen = "click InaktivierbareObjekte/UntermenueFertigbau/VerschiebbarerBereich/ButtonPflanzen";
        string auswahl = "InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/Aufblendgruppe/Rahmen2/AnzeigeAuswahl/Panel/TextAuswahlObjekt";
        string[] blume = { "click " + Sandbox.Bauen + "ButtonFertigbau", "frames 2", pflanzen, "frames 1",
            pflanzen + "/PflanzenUebersicht/VerschiebbarerBereichPflanzen/ButtonBlume1", "frames 300", "mouse 960 540 1", "mouse 960 540 0", "frames 2" };
        h.Run("mouse 960 540", "frames 3000", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 2");
        h.Run(blume);
        Assert.Equal("Blume1", Sandbox.Text(h, auswahl));

        h.Run("key LeftArrow 60", "frames 2");
        h.Run(blume);
        h.Run("key LeftArrow 60", "frames 2");
        string output = h.Run(blume);
        Assert.DoesNotContain("exception:", output);
        Assert.Equal(0f, h.Find("Stillstandskamera/Cursor").transform.position.y, 3);
        Assert.Equal("Blume3", Sandbox.Text(h, auswahl));
    }

    // A tree placed from a plate's edit menu opens the plant's edit menu: turned by its slider, closed by "Fertig".
    [Fact]
    public void TreeOnAPlateOpensItsEditMenu()
    {
        string platte = "InaktivierbareObjekte/UntermenueBauplatteObjektBearbeiten/VerschiebbarerBereich/";
        string menue = "InaktivierbareObjekte/UntermenueAendernObjekt/VerschiebbarerBereich/";
        Host h = Sandbox.Baumodus();
        string output = h.Run("click " + Sandbox.Bauen + "ButtonBauplatte", "click InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 2",
            "click InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/ButtonFertig", "frames 2", "mouse 100 100 1", "mouse 100 100 0",
            "click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonBauplatte", "frames 2",
            "click " + platte + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu",
            "click " + platte + "GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonBaum1Neu", "frames 2");
        Assert.DoesNotContain("exception:", output);
        Assert.Equal("Baum1", Sandbox.Text(h, menue + "Objekttext"));

        h.Run("click " + menue + "ButtonRotate", "set " + menue + "ButtonRotate/SliderRotate 90", "click " + menue + "ButtonFertig", "frames 2");
        Assert.Equal(90f, h.Find("InstObjekte/Pflanzen/Baeume/Baum1").transform.eulerAngles.y, 1);
        Assert.False(h.Find("InaktivierbareObjekte/UntermenueAendernObjekt").activeSelf);
    }
}
