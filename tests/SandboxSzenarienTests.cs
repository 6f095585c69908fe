// The scenarios, picked in the main menu's scenario picker, and the Direktsteuerung
// panel, through the start's commands.
using UnityEngine;
using Xunit;

public class SandboxSzenarienTests
{
    const string Auswahl = "InaktivierbareObjekte/MenueSzenario/VerschiebbarerBereich/GruppeAuswahl/Scroll View/Viewport/Content/";

    // Boot, take off, pick category art (1 Beleuchtung, 2 Fliegen, 3 Kugelbahn, 4 Eisenbahn) and its first scenario, load.
    internal static Host Szenario(int art, int frames, int name = 1)
    {
        Host h = new Host("SzeneMinimiert");
        h.Run("mouse 100 100", "frames 3000", "click InaktivierbareObjekte/MenueHauptmenue/ButtonSzenario",
            "set \"" + Auswahl + "GruppeArt/DropdownArt\" " + art, "set \"" + Auswahl + "GruppeAuswahlName/DropdownName\" " + name,
            "click InaktivierbareObjekte/MenueSzenario/VerschiebbarerBereich/ButtonLaden", "frames " + frames);
        return h;
    }

    // Fliegen1 (no scenario file): the plane flies on and the menu comes; zeppelins off, the plane
    // frozen, the practice course loaded; "rücksetzen" restarts the scenario without the course.
    [Fact]
    public void Fliegen1TogglesZeppelinsFreezesAndLoadsTheCourse()
    {
        Host h = Szenario(2, 1200);
        string m = "Szenarios/Fliegen/Fliegen1/MenueFliegen1/VerschiebbarerBereich/MenueGross/";
        Assert.True(h.Find("Szenarios/Fliegen/Fliegen1/MenueFliegen1").activeSelf);
        Assert.Contains("Szenario Fliegen 1", Sandbox.Text(h, "InaktivierbareObjekte/MessageBoxUIScroll/VerschiebbarerBereich/Rahmen2/Infotext2"));

        h.Run("click " + m + "ButtonZeppeline", "click " + m + "ButtonZeppeline");
        Assert.False(h.Find("InaktivierbareObjekte/Zeppeline").activeSelf);
        Assert.Equal("Zeppeline\nein", Sandbox.Text(h, m + "ButtonZeppeline/Text"));
        h.Run("click " + m + "ButtonAllesEinfrieren");
        Assert.Equal(RigidbodyConstraints.FreezeAll, h.Get<Rigidbody>("Oberflieger").constraints);

        h.Run("click " + m + "ButtonUebungsstreckeNachladen", "frames 30");
        Assert.Equal("Nachladen Fertig", Sandbox.Text(h, "InaktivierbareObjekte/MessageBoxUI/VerschiebbarerBereich/Infotext"));
        Assert.NotNull(h.Find("InstObjekte/Bauplatte2"));

        string output = h.Run("click " + m + "ButtonRuecksetzen", "frames 1200");
        Assert.DoesNotContain("exception:", output);
        Assert.Null(h.Find("InstObjekte/Bauplatte2"));
        Assert.True(h.Find("Szenarios/Fliegen/Fliegen1/MenueFliegen1").activeSelf);
    }

    // A practice course that failed to load (file missing) can be loaded again once it is there.
    [Fact]
    public void Fliegen1RetriesTheCourseAfterAFailedLoad()
    {
        Host h = Szenario(2, 1200);
        string m = "Szenarios/Fliegen/Fliegen1/MenueFliegen1/VerschiebbarerBereich/MenueGross/", box = "InaktivierbareObjekte/MessageBoxUI/VerschiebbarerBereich/Infotext";
        string datei = System.IO.Path.Combine(h.DataDir, "Szenariodateien", "Fliegen", "Fliegen1-Nachladen1.xml");
        System.IO.File.Move(datei, datei + ".weg");
        h.Run("click " + m + "ButtonUebungsstreckeNachladen", "frames 2");
        Assert.Equal("Nachladen schief gegangen", Sandbox.Text(h, box));

        System.IO.File.Move(datei + ".weg", datei);
        h.Run("click " + m + "ButtonUebungsstreckeNachladen", "frames 30");
        Assert.Equal("Nachladen Fertig", Sandbox.Text(h, box));
    }

    // Kugelbahn1: its file (a shooting launcher, and groups) is replayed after the reload; the
    // menu's volume slider sets the volume the launcher's balls sound with.
    [Fact]
    public void Kugelbahn1ReplaysItsLauncherAndSetsTheVolume()
    {
        Host h = Szenario(3, 60);
        Assert.True(h.Find("Szenarios/Kugelbahn/Kugelbahn1/MenueKugelbahn1").activeSelf);
        Kugelgenerator kg = h.Get<Kugelgenerator>("InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren/Kugelgenerator1");
        Assert.True(kg.transform.Find("Kugeln").childCount > 0);

        h.Run("set Szenarios/Kugelbahn/Kugelbahn1/MenueKugelbahn1/VerschiebbarerBereich/MenueGross/GruppeLautstaerke/SliderLautstaerke 100");
        Assert.Equal(10f, kg.GetVolume(), 3);
    }

    // Kugelbahn1: its file also holds seven groups, launcher 7 in group 7; "Verschieben" shifts the
    // groups, "rücksetzen" puts them back; "Kugel folgen" shoots a test ball from launcher 7 and
    // the follow camera sticks to it.
    [Fact]
    public void Kugelbahn1ShiftsItsGroupsAndFollowsABall()
    {
        Host h = Szenario(3, 60);
        string m = "Szenarios/Kugelbahn/Kugelbahn1/MenueKugelbahn1/VerschiebbarerBereich/MenueGross/";
        Transform gruppe = h.Find("InstObjekte/Gruppen/Gruppe7").transform;
        Vector3 p = gruppe.position;
        h.Run("click " + m + "ButtonVerschieben", "frames 1");
        Assert.NotEqual(p, gruppe.position);
        h.Run("click " + m + "ButtonRuecksetzen", "frames 1");
        Assert.Equal(p, gruppe.position);

        string output = h.Run("click " + m + "ButtonKugelFolgen", "frames 2");
        Assert.DoesNotContain("exception:", output);
        Transform kugeln = gruppe.Find("Kugelgeneratoren/Kugelgenerator7/Kugeln");
        Assert.Equal(kugeln.GetChild(0).gameObject, h.Get<DalvoZo>("Stillstandskamera").gLookAct);
        Assert.True(h.Get<Haftkamera>("Oberflieger/Haftkamera").isActiveAndEnabled);
    }

    // Eisenbahn1: its file lays a line with four signals; the menu's signal button turns signal 1
    // green, a train (loco and wagon) is put on, started, ridden along and stopped; the scenery is reloaded.
    [Fact]
    public void Eisenbahn1PlacesAndStartsATrainAndReloadsItsScenery()
    {
        Host h = Szenario(4, 100);
        string m = "Szenarios/Eisenbahn/Eisenbahn1/MenueEisenbahn1/VerschiebbarerBereich/MenueGross/";
        Assert.True(h.Find("Szenarios/Eisenbahn/Eisenbahn1/MenueEisenbahn1").activeSelf);
        Signal signal1 = h.Get<Signal>("InstObjekte/ObjekteEventsteuerung/Signale/Signal1");
        h.Run("click " + m + "Streckenabbild/ButtonSignal1a");
        Assert.Equal(enumSig.gruen, signal1.myStatus);
        Assert.Equal(Color.green, h.Get<UnityEngine.UI.Image>(m + "Streckenabbild/ButtonSignal1a").color);

        h.Run("click " + m + "ButtonZugAufsetzen", "frames 1500");
        Lok lok = h.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
        Assert.Equal(100, lok.getWagennummerHinten());
        Vector3 p = lok.transform.position;
        h.Run("click " + m + "GruppeSteuerung/ButtonStart", "frames 300");
        Assert.Equal("Stop", Sandbox.Text(h, m + "GruppeSteuerung/ButtonStart/Text"));
        Assert.True(Vector3.Distance(p, lok.transform.position) > 10f);
        h.Run("click " + m + "ButtonMitfahren", "frames 2");
        Assert.True(lok.transform.Find("KameraLok").gameObject.activeSelf);
        // riding along, the driving panel drives and the menu's own Start/Stop is off; once the
        // ride ends ("Fertig") it is on again and "Stop" brakes the train
        Assert.False(h.Get<UnityEngine.UI.Button>(m + "GruppeSteuerung/ButtonStart").interactable);
        h.Run("click InaktivierbareObjekte/MenueZugsteuerung/VerschiebbarerBereich/ButtonFertig", "frames 3", "click " + m + "GruppeSteuerung/ButtonStart", "frames 200");
        Assert.Equal("Start", Sandbox.Text(h, m + "GruppeSteuerung/ButtonStart/Text"));
        Assert.True(Mathf.Abs(lok.getSpeed()) < 0.1f);

        string output = h.Run("click " + m + "ButtonNachladen", "frames 30");
        Assert.DoesNotContain("exception:", output);
        Assert.NotNull(h.Find("InstObjekte/Bauplatte3"));
    }

    // Eisenbahn1 with its four signals red, as its file leaves them: the train put on and started
    // brakes before signal 1 and stands on the line; signal 1 green, it goes on to stand before signal 2.
    [Fact]
    public void Eisenbahn1TrainStopsBeforeARedSignalAndGoesOnWhenItTurnsGreen()
    {
        Host h = Szenario(4, 100);
        string m = "Szenarios/Eisenbahn/Eisenbahn1/MenueEisenbahn1/VerschiebbarerBereich/MenueGross/";
        Vector3 signal1 = h.Find("InstObjekte/ObjekteEventsteuerung/Signale/Signal1").transform.position;
        Vector3 signal2 = h.Find("InstObjekte/ObjekteEventsteuerung/Signale/Signal2").transform.position;
        h.Run("click " + m + "ButtonZugAufsetzen", "frames 1200", "click " + m + "GruppeSteuerung/ButtonStart", "frames 500");
        Lok lok = h.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
        Assert.True(Vector3.Dot(lok.transform.position - signal1, signal2 - signal1) < 0f);
        Assert.True(Mathf.Abs(lok.getSpeed()) < 0.1f);
        Assert.True(lok.transform.position.y > 266f);

        h.Run("click " + m + "Streckenabbild/ButtonSignal1a", "frames 500");
        Assert.True(Vector3.Dot(lok.transform.position - signal1, signal2 - signal1) > 0f);
        Assert.True(Vector3.Dot(lok.transform.position - signal2, signal2 - signal1) < 0f);
        Assert.True(lok.transform.position.y > 266f);
    }

    // Eisenbahn2: its file lays a line with four points on a ground plate at the spot the script
    // looks for; "Zug aufsetzen" puts train 1 on, which gets its routes (the train's from 145 to
    // the points 169, extended to 170, and the loco's to 131); no second train while the first
    // stands in the placing blocks; "Start" runs it.
    [Fact]
    public void Eisenbahn2PlacesATrainWithItsRoutesAndStartsIt()
    {
        Host h = Szenario(4, 100, 2);
        string m = "Szenarios/Eisenbahn/Eisenbahn2/MenueEisenbahn2/VerschiebbarerBereich/MenueGross/", netz = "InstObjekte/SchienenNetz1/";
        string output = h.Run("click " + m + "ButtonZugAufsetzen", "frames 1500");
        Assert.Equal(2, h.Get<Schienenabbild>(netz).myFahrwegListe.Count);
        Assert.NotEqual(0, h.Get<RasterObjekte.Schiene>(netz + "Schiene170").iFahrwegnummer);
        Assert.NotEqual(0, h.Get<RasterObjekte.Schiene>(netz + "Schiene131").iFahrwegnummer);
        Assert.False(h.Get<UnityEngine.UI.Button>(m + "ButtonZugAufsetzen").interactable);

        Lok lok = h.Get<Lok>(netz + "Zug1/Lok1");
        Vector3 p = lok.transform.position;
        output += h.Run("click " + m + "GruppeSteuerung/ButtonStart", "frames 300");
        Assert.DoesNotContain("exception:", output);
        Assert.Equal("Stop", Sandbox.Text(h, m + "GruppeSteuerung/ButtonStart/Text"));
        Assert.True(Vector3.Distance(p, lok.transform.position) > 10f);
    }

    // A ball launcher is placed in build mode; its object menu opens the event control,
    // where its event is recorded (select the launcher, "new event", "object", start, close); the
    // Direktsteuerung panel lists the launchers' events and its button fires the event: the
    // launcher shoots. Its lamp list, with no lamps, says there are none.
    [Fact]
    public void DirektsteuerungFiresARecordedLauncherEvent()
    {
        Host h = Sandbox.Baumodus();
        string k = "InaktivierbareObjekte/MenueKugelgenerator/VerschiebbarerBereich/", e = "InaktivierbareObjekte/MenueEventsteuerung/VerschiebbarerBereich/";
        h.Run("click " + Sandbox.Bauen + "ButtonAktoren", "frames 2", "click InaktivierbareObjekte/UntermenueAktoren/VerschiebbarerBereich/ButtonKugelgenerator",
            "frames 60", "click " + k + "ButtonMenueSchliessen", "frames 2");
        // back off and down, turn onto the launcher's ball, pick it (right) and open its object menu (left)
        h.Run("key DownArrow 1400", "key LeftShift+DownArrow 1990", "axis Mouse X -0.494", "axis Mouse Y -1.45", "frames 1", "axis Mouse X 0", "axis Mouse Y 0",
            "mouse 100 100 1", "mouse 100 100 0", "click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonEventsteuerung");
        h.Run("frames 2", "set " + e + "GruppeAuswahl/DropdownKugelgeneratoren 1", "click " + e + "ButtonEventNeu", "click " + e + "ButtonEventNeu/GruppeEventart/ButtonEventSel",
            "frames 2", "click " + k + "ButtonStart", "click " + k + "ButtonMenueSchliessen", "frames 60");
        Transform kugeln = h.Find("InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren/Kugelgenerator1/Kugeln").transform;
        Assert.Equal(0, kugeln.childCount);

        string output = h.Run("click " + e + "ButtonDirektsteuerungAn", "frames 2");
        Transform offen = h.Find("InstObjekte/ObjekteEventsteuerung").GetComponentInChildren<Direktsteuerung>().transform; // Direktsteuerung<n>: n counts on across scenes
        string panel = "InstObjekte/ObjekteEventsteuerung/" + offen.name + "/MenueDirektsteuerung/VerschiebbarerBereich/";
        string ev = panel + "GruppeAuswahl/Scroll View/Viewport/Content/Kugelgenerator1/Kugelgeneratorevent Event1/";
        output += h.Run("set " + panel + "ToggleTypKugelgenerator true", "frames 2");
        Assert.Equal("start", Sandbox.Text(h, ev + "GruppeEventVertikal/TextKGModus"));
        output += h.Run("click " + ev + "Button Event1", "frames 60");
        Assert.DoesNotContain("exception:", output);
        Assert.True(kugeln.childCount > 0);
        h.Run("set " + panel + "ToggleTypLampe true");
        Assert.True(h.Find(panel + "GruppeAuswahl/Scroll View/Viewport/Content/TextKeineLampenEv").activeSelf);
        Assert.Equal("Keine Lampenevents", Sandbox.Text(h, panel + "GruppeAuswahl/Scroll View/Viewport/Content/TextKeineLampenEv"));
        // a new key closes the open panels (their running number starts at 1 again)
        h.Run("click " + e + "ButtonKeyNeu", "frames 1");
        Assert.Null(h.Find("InstObjekte/ObjekteEventsteuerung").GetComponentInChildren<Direktsteuerung>());
    }
}
