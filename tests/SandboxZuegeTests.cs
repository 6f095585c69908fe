// The sandbox's trains, track diagram, flight and marble run (issue 5), through the start's commands.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SandboxZuegeTests
{
    const string Abbild = "InstObjekte/SchienenNetz1/MenueSchienensystem/VerschiebbarerBereich/";
    const string Bilder = Abbild + "GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich/";

    // In build mode a straight network is started (the build camera's "Gerade Schiene legen")
    // and extended by clicking the direction toggles; "Mehr" then "Signal vorwärts" sets a signal;
    // "Weiche rechts" sets points (tracks 1Ori, 11.. lead to points 1n, whose straight branch
    // gets two tracks, then the open end of the diverging branch is picked and gets two more).
    static Host MitGleisen(int stuecke, bool signal = false, bool weiche = false)
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        DalvoZo kamera = host.Get<DalvoZo>("Stillstandskamera");
        kamera.transform.SetPositionAndRotation(new Vector3(0f, 20f, 0f), Quaternion.identity);
        kamera.schienenSystemNeu(Object.Instantiate(host.Find("Vorlagen/EmptySchiene")), RasterObjekte.schieneTyp.gerade, false);
        host.Run("frames 5", "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonSchieneLegen", "frames 2");
        for (int i = 0; i < stuecke; i++)
            host.Run("click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus", "frames 3");
        if (signal)
            host.Run("click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonMehr", "frames 3",
                "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonSignalVorwaerts", "frames 3");
        if (weiche)
            host.Run("click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonMehr", "frames 3",
                "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonWeicheRechts", "frames 3",
                "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonSchieneLegen", "frames 2",
                "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus", "frames 3",
                "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus", "frames 3",
                "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonMehr", "frames 3",
                "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonAuswaehlenOffen", "frames 3",
                "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonAuswaehlenOffen", "frames 3",
                "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonSchieneLegen", "frames 2",
                "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus", "frames 3",
                "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus", "frames 3");
        return host;
    }

    // Closed, laying interrupted and resumed: the diagram comes back with every image clickable.
    static Host MitAbbild(int stuecke, bool signal = false, bool weiche = false)
    {
        return Wieder(MitGleisen(stuecke, signal, weiche));
    }

    static Host Wieder(Host host)
    {
        host.Run("click " + Abbild + "ButtonGrossKlein", "click " + Abbild + "GruppeGross/ButtonMenueSchliessen",
            "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonUnterbrechen", "frames 2");
        host.Get<RasterObjekte.SchieneEmpty>("InstObjekte/SchienenNetz1").Fortsetzen(); // the build camera's "Schienenbau fortsetzen"
        host.Run("frames 2");
        return host;
    }

    // Two points in a row: 1Ori 11 12, points 13 (diverging 16 17), 14 15, points 18 (straight
    // 19 110, diverging 111); the open ends are picked in the order the laying menu offers them.
    static Host MitZweiWeichen()
    {
        Host host = MitGleisen(2, weiche: true);
        string mehr = "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonMehr";
        string offen = "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonAuswaehlenOffen";
        string legen = "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/ButtonSchieneLegen";
        string gerade = "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus";
        host.Run(mehr, offen, "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/ButtonWeicheRechts", "frames 3",
            legen, "frames 2", gerade, "frames 3", gerade, "frames 3", mehr, offen, offen, offen, legen, "frames 2", gerade, "frames 3");
        return Wieder(host);
    }

    // The build camera's "Neuer Zug": a train on network 1 with its menu.
    static void NeuerZug(Host host)
    {
        GameObject zug = Object.Instantiate(host.Find("Vorlagen/Zug"));
        zug.GetComponent<Zug>().enabled = true;
        zug.GetComponent<Zug>().schienenNetz = host.Find("InstObjekte/SchienenNetz1");
        zug.SetActive(true);
        host.Run("frames 2");
    }

    // Job 6: the signal's menu (opened from the object menu) sets it green and red; the points'
    // menu sets them diverging and straight; both close again.
    [Fact]
    public void SignalAndPointsMenusSwitchThem()
    {
        Host host = MitGleisen(3, signal: true, weiche: true);
        Signal signal = host.Get<Signal>("InstObjekte/ObjekteEventsteuerung/Signale/Signal1");
        signal.MenueSignalEinhaengen();
        string menue = "InaktivierbareObjekte/MenueSignal/VerschiebbarerBereich/";
        host.Run("click " + menue + "ButtonGruen");
        Assert.Equal(enumSig.gruen, signal.myStatus);
        host.Run("click " + menue + "ButtonRot", "click " + menue + "ButtonSchliessen");
        Assert.Equal(enumSig.rot, signal.myStatus);
        Assert.False(host.Find("InaktivierbareObjekte/MenueSignal").activeSelf);

        Weiche weiche = host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene14");
        weiche.MenueWeicheEinhaengen();
        menue = "InaktivierbareObjekte/MenueWeiche/VerschiebbarerBereich/";
        Assert.Equal("Schiene14:", host.Get<Text>(menue + "TextNameWeiche").text);
        host.Run("click " + menue + "GruppeWeiche/ButtonWeicheQuer");
        Assert.Equal(statusWeiche.quer, weiche.myStatus);
        host.Run("click " + menue + "GruppeWeiche/ButtonWeicheGerade", "click " + menue + "ButtonSchliessen");
        Assert.Equal(statusWeiche.gerade, weiche.myStatus);
        Assert.False(host.Find("InaktivierbareObjekte/MenueWeiche").activeSelf);
    }

    // Job 4: with the live display on, a loco set down colours its block as occupied forwards
    // and gets a marker with its number, which follows it as it drives.
    [Fact]
    public void DiagramShowsOccupiedBlockAndFollowsTheLoco()
    {
        Host host = MitAbbild(8);
        host.Run("click " + Abbild + "ButtonGrossKlein", "click " + Abbild + "GruppeGross/ButtonTestanzeige",
            "set " + Abbild + "GruppeGross/GruppeTest/ToggleBlockanzeigeDynamisch true");
        NeuerZug(host);
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonLok", "frames 120");
        Assert.Same(host.Get<Bilderauswahl>("Bilderspeicher/SchieneGeradeMenue").BildBlau, host.Get<Image>(Bilder + "Schiene12Bild").sprite);
        Assert.Equal("1", host.Get<Text>(Bilder + "BildLok1/LokNummer/Text").text);
        Vector3 marke = host.Find(Bilder + "BildLok1").transform.localPosition;

        host.Get<DalvoZo>("Stillstandskamera").OnButtonFahrenPressed();
        string panel = "InaktivierbareObjekte/MenueZugsteuerung/VerschiebbarerBereich/";
        host.Run("frames 2", "click " + panel + "ButtonList", "set " + panel + "DropdownLoks 1",
            "set " + panel + "GruppeBremseFahrtrichtung/Feststellbremse false", "key UpArrow 60", "frames 120");
        Assert.True(host.Find(Bilder + "BildLok1").transform.localPosition.y > marke.y + 1f);
    }

    // Job 5: a train of a loco and a wagon is put on the track from the train menu (the loco
    // pushes off, the wagon is set down, the loco backs onto it and couples); the driving panel
    // picks the loco from its list, the brake is released and the Up key drives it forward;
    // Space takes the force off; the wagon is uncoupled.
    [Fact]
    public void TrainIsBuiltDrivenAndUncoupled()
    {
        Host host = MitGleisen(8);
        NeuerZug(host);
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonLok", "frames 60",
            "click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonWagen", "frames 900");
        Lok lok = host.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
        Assert.Equal(100, lok.getWagennummerHinten());
        Assert.NotNull(host.Find("InstObjekte/SchienenNetz1/Zug1/Wagen100/Puffer/PufferVorne").GetComponent<SpringJoint>());

        host.Get<DalvoZo>("Stillstandskamera").OnButtonFahrenPressed(); // the build menu's "Fahren"
        string panel = "InaktivierbareObjekte/MenueZugsteuerung/VerschiebbarerBereich/";
        float z = lok.transform.position.z;
        host.Run("frames 2", "click " + panel + "ButtonList", "set " + panel + "DropdownLoks 1",
            "set " + panel + "GruppeBremseFahrtrichtung/Feststellbremse false", "key UpArrow 60", "frames 60");
        Assert.True(lok.transform.position.z > z + 2f);
        Assert.True(lok.getSpeed() > 1f);
        host.Run("key Space");
        Assert.Equal(0f, lok.getForce());

        host.Run("click " + panel + "GruppeKuppeln/ButtonEntkuppelnHinten", "frames 2");
        Assert.Equal(0, lok.getWagennummerHinten());
        Assert.NotNull(host.Find("InstObjekte/SchienenNetz1/Wagengruppe1/Wagen100"));
    }

    // Job 3: a route is laid from a track to a track beyond the points (button "Fahrweg
    // starten", then a click on the end), which books the tracks and presets the points; it is
    // highlighted, then deleted again.
    [Fact]
    public void RouteIsLaidAcrossPointsAndDeleted()
    {
        Host host = MitAbbild(3, weiche: true);
        Schienenabbild abbild = host.Get<Schienenabbild>("InstObjekte/SchienenNetz1");
        string auswahl = "click " + Abbild + "GruppeGross/GruppeAuswahl/";
        host.Run("click " + Bilder + "Schiene12Bild", "click " + Abbild + "ButtonGrossKlein", auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene17Bild");

        Assert.Single(abbild.myFahrwegListe);
        Schienenabbild.FahrwegEintrag fahrweg = abbild.myFahrwegListe[0];
        // whole blocks: the start block from its far end, the points, the diverging branch
        Assert.Equal("Schiene1Ori Schiene11 Schiene12 Schiene13 Schiene14 Schiene17 Schiene18", string.Join(" ", fahrweg.schienenFahrweg.ConvertAll(t => t.name)));
        Assert.Equal(3, fahrweg.bloeckeFahrweg.Count);
        Assert.Equal(statusWeiche.quer, host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene14").getFahrwegWeicheVorwaerts());
        Assert.Equal(1, host.Get<RasterObjekte.Schiene>("InstObjekte/SchienenNetz1/Schiene18").iFahrwegnummer);

        host.Run("click " + Bilder + "Schiene13Bild", auswahl + "ButtonFahrwegLoeschen");
        Assert.Empty(abbild.myFahrwegListe);
        Assert.Equal(0, host.Get<RasterObjekte.Schiene>("InstObjekte/SchienenNetz1/Schiene18").iFahrwegnummer);
    }

    // Job 3: a route is extended from its last track over the next points ("Fahrweg fortsetzen",
    // then a click on the new end); the route highlight shows the whole route.
    [Fact]
    public void RouteIsExtendedOverTheNextPoints()
    {
        Host host = MitZweiWeichen();
        Schienenabbild abbild = host.Get<Schienenabbild>("InstObjekte/SchienenNetz1");
        string auswahl = "click " + Abbild + "GruppeGross/GruppeAuswahl/";
        host.Run("click " + Bilder + "Schiene11Bild", "click " + Abbild + "ButtonGrossKlein", auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene14Bild");
        Assert.Equal(3, abbild.myFahrwegListe[0].bloeckeFahrweg.Count);

        // the first click after the route brings back the earlier selection (through the build
        // camera's selection); the second one selects the route's last track
        host.Run("click " + Bilder + "Schiene15Bild", "click " + Bilder + "Schiene15Bild", auswahl + "ButtonFahrwegFortsetzen", "click " + Bilder + "Schiene110Bild");
        Assert.Single(abbild.myFahrwegListe);
        Schienenabbild.FahrwegEintrag fahrweg = abbild.myFahrwegListe[0];
        Assert.Equal(5, fahrweg.bloeckeFahrweg.Count);
        Assert.Equal("Schiene110", fahrweg.schienenFahrweg[fahrweg.schienenFahrweg.Count - 1].name);
        Assert.Equal(statusWeiche.gerade, host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene18").getFahrwegWeicheVorwaerts());
    }

    // A diagram click whose handler fails (a route to a track with an open end) must not lock
    // out the clicks after it.
    [Fact]
    public void DiagramClickAfterAFailedOneStillWorks()
    {
        Host host = MitAbbild(3, weiche: true);
        string auswahl = "click " + Abbild + "GruppeGross/GruppeAuswahl/";
        Assert.Contains("exception:", host.Run("click " + Bilder + "Schiene12Bild", "click " + Abbild + "ButtonGrossKlein", auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene18Bild"));
        host.Run("click " + Bilder + "Schiene15Bild");
        Assert.Equal("Schiene15Bild", host.Get<Text>(Abbild + "GruppeGross/GruppeTest/PanelSelObj/Text").text);
    }

    // "Fahrweg löschen" on a track without a route (the track menu passes number 0) must leave
    // the next route search checking reservations: a route ending in a block another route holds
    // is refused.
    [Fact]
    public void RouteIntoReservedBlockIsRefusedAfterDeletingNoRoute()
    {
        Host host = MitAbbild(3, weiche: true);
        Schienenabbild abbild = host.Get<Schienenabbild>("InstObjekte/SchienenNetz1");
        string auswahl = "click " + Abbild + "GruppeGross/GruppeAuswahl/";
        host.Run("click " + Bilder + "Schiene12Bild", "click " + Abbild + "ButtonGrossKlein", auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene17Bild");
        abbild.FahrwegLoeschen(0);
        host.Run("click " + Bilder + "Schiene16Bild", auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene11Bild");
        Assert.Single(abbild.myFahrwegListe);
    }

    // Job 3: a click on the loco's marker, then on a track, gives the loco a route from its track.
    [Fact]
    public void LocoMarkerClickGivesTheLocoARoute()
    {
        Host host = MitAbbild(3, weiche: true);
        NeuerZug(host);
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonLok", "frames 60");
        Schienenabbild abbild = host.Get<Schienenabbild>("InstObjekte/SchienenNetz1");
        Lok lok = host.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
        host.Run("click " + Bilder + "BildLok1/LokBild", "click " + Bilder + "Schiene18Bild");
        Assert.Single(abbild.myFahrwegListe);
        Assert.True(abbild.myFahrwegListe[0].bFahrwegFuerLok);
        Assert.Same(lok, abbild.myFahrwegListe[0].myLok);
    }

    // The pointer entering the loco's marker a second time (after leaving it) must not fail on the
    // number label the first entry moved.
    [Fact]
    public void LocoMarkerEnteredTwice()
    {
        Host host = MitAbbild(3);
        NeuerZug(host);
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonLok", "frames 60");
        host.Run("click " + Bilder + "BildLok1/LokBild", "click " + Bilder + "Schiene11Bild");
        Assert.DoesNotContain("exception:", host.Run("click " + Bilder + "BildLok1/LokBild"));
    }

    // A scripted loco route (as the Eisenbahn2 scenario lays one) for a loco whose block already
    // has a route is refused, as its message says.
    [Fact]
    public void ScriptedLocoRouteIsRefusedOnABookedBlock()
    {
        Host host = MitAbbild(3, weiche: true);
        Schienenabbild abbild = host.Get<Schienenabbild>("InstObjekte/SchienenNetz1");
        string auswahl = "click " + Abbild + "GruppeGross/GruppeAuswahl/";
        host.Run("click " + Bilder + "Schiene12Bild", "click " + Abbild + "ButtonGrossKlein", auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene17Bild");
        NeuerZug(host);
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonLok", "frames 60");
        abbild.FahrwegAnlegenLokBatch(host.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1"), host.Find("InstObjekte/SchienenNetz1/Schiene15"));
        Assert.Single(abbild.myFahrwegListe);
    }

    // Job 5: in automatic mode the loco runs up to its block's red exit signal and brakes to a
    // stop before it; when the signal turns green it runs on.
    [Fact]
    public void AutomaticLocoStopsBeforeRedSignal()
    {
        Host host = MitGleisen(8, signal: true);
        NeuerZug(host);
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonLok", "frames 60");
        host.Get<DalvoZo>("Stillstandskamera").OnButtonFahrenPressed();
        string panel = "InaktivierbareObjekte/MenueZugsteuerung/VerschiebbarerBereich/";
        host.Run("frames 2", "click " + panel + "ButtonList", "set " + panel + "DropdownLoks 1", "set " + panel + "GruppeBremseFahrtrichtung/Feststellbremse false",
            "set " + panel + "AutomatikEin true", "frames 2", "set " + panel + "AutomatikEin true", "frames 1800");
        Lok lok = host.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
        Signal signal = host.Get<Signal>("InstObjekte/ObjekteEventsteuerung/Signale/Signal1");
        Assert.Equal(0f, lok.getSpeed());
        Assert.InRange(lok.transform.position.z + lok.lokLaenge / 2, 60f, signal.transform.position.z);
        signal.OnButtonGruenPressed();
        host.Run("frames 120");
        Assert.True(lok.getSpeed() > 1f);
    }

    // Job 1: laying track opens the diagram; it is made big, scaled, focused, switched between
    // all and single levels, and closed.
    [Fact]
    public void TrackDiagramOpensBrowsesAndCloses()
    {
        Host host = MitGleisen(2);
        Assert.True(host.Find("InstObjekte/SchienenNetz1/MenueSchienensystem").activeSelf);
        Assert.NotNull(host.Find(Bilder + "Schiene12Bild"));

        host.Run("click " + Abbild + "ButtonGrossKlein");
        Assert.True(host.Find(Abbild + "GruppeGross").activeSelf);
        Transform inhalt = host.Find(Bilder.TrimEnd('/')).transform;
        host.Run("set " + Abbild + "GruppeInteraktivesSchienenabbild/SliderSkalierung 2");
        Assert.Equal(2f, inhalt.localScale.x);
        host.Run("click " + Abbild + "GruppeInteraktivesSchienenabbild/ButtonFocus");
        Assert.Equal(1f, inhalt.localScale.x);
        host.Run("click " + Abbild + "GruppeGross/GruppeEbene/ButtonAllesAufblenden");
        Assert.Equal("alles aufblenden", host.Get<Text>(Abbild + "GruppeGross/GruppeEbene/ButtonAllesAufblenden/Text").text);

        host.Run("click " + Abbild + "GruppeGross/ButtonMenueSchliessen");
        Assert.False(host.Find("InstObjekte/SchienenNetz1/MenueSchienensystem").activeSelf);
    }

    // Job 2: a click on a track image marks it red, the next its block orange; a click on the
    // signal image turns the signal green.
    [Fact]
    public void DiagramSelectsTrackThenBlockAndTogglesSignal()
    {
        Host host = MitAbbild(2, true);
        Bilderauswahl gerade = host.Get<Bilderauswahl>("Bilderspeicher/SchieneGeradeMenue");
        Image bild = host.Get<Image>(Bilder + "Schiene11Bild");
        host.Run("click " + Bilder + "Schiene11Bild");
        Assert.Same(gerade.BildRot, bild.sprite);
        host.Run("click " + Bilder + "Schiene11Bild");
        Assert.Same(gerade.BildOrange, host.Get<Image>(Bilder + "Schiene1OriBild").sprite);

        Signal signal = host.Get<Signal>("InstObjekte/ObjekteEventsteuerung/Signale/Signal1");
        Assert.Equal(enumSig.rot, signal.myStatus);
        host.Run("click " + Bilder + "Signal1Bild");
        Assert.Equal(enumSig.gruen, signal.myStatus);
    }

    // Job 9: the plane takes off by itself (the altimeter shows its height), turns on the arrow keys, P freezes it in build mode
    // and lets it go again; the main menu hangs in; zeppelins multiply every 10 s.
    [Fact]
    public void PlaneTakesOffTurnsAndPausesToBuildMode()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500");
        Transform plane = host.Find("Oberflieger").transform;
        Assert.True(plane.position.y > 200f);
        Assert.True(float.Parse(host.Get<TextMesh>("Oberflieger/Instrument/3D Text").text, System.Globalization.CultureInfo.InvariantCulture) > 200f);
        Assert.True(host.Find("InaktivierbareObjekte/MenueHauptmenue").activeSelf);
        Vector3 heading = plane.forward;

        host.Run("key LeftArrow 120");
        Assert.True(Vector3.Angle(heading, plane.forward) > 20f);

        Inaktiv inaktiv = host.Get<Inaktiv>("InaktivierbareObjekte");
        host.Run("key P 3");
        Assert.Equal(spStatus.Bauen, inaktiv.eSpielstatus);
        Rigidbody body = plane.GetComponent<Rigidbody>();
        Assert.Equal(RigidbodyConstraints.FreezeAll, body.constraints);
        host.Run("frames 40", "key P 3");
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Assert.True(host.Find("InaktivierbareObjekte/Zeppeline").transform.childCount >= 3);
    }

    // Job 10: in build mode a ball launcher is placed on the ground (the build menu's handler);
    // its menu picks red and shoots a test ball into the launcher's "Kugeln".
    [Fact]
    public void BallLauncherShootsARedTestBall()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        DalvoZo kamera = host.Get<DalvoZo>("Stillstandskamera");
        kamera.transform.position = new Vector3(300f, 20f, 300f);
        kamera.OnButtonKugelgeneratorPressed();
        host.Run("frames 5");
        string menue = "InaktivierbareObjekte/MenueKugelgenerator/VerschiebbarerBereich/";
        host.Run("set " + menue + "GruppeFarbe/ToggleRot true", "click " + menue + "ButtonTestkugel", "frames 30");

        GameObject kugeln = host.Find("InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren/Kugelgenerator1/Kugeln");
        Assert.Equal(1, kugeln.transform.childCount);
        Assert.Equal(Color.red, kugeln.transform.GetChild(0).GetComponent<Light>().color);
    }
}
