// The sandbox's trains, track diagram, flight and marble run, through the start's commands.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SandboxZuegeTests
{
    const string Abbild = "InstObjekte/SchienenNetz1/MenueSchienensystem/VerschiebbarerBereich/";
    const string Bilder = Abbild + "GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich/";

    const string Legen = "click InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/";
    const string Mehr = "click InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/";
    const string Gerade = "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/geradeaus";
    const string Panel = "InaktivierbareObjekte/MenueZugsteuerung/VerschiebbarerBereich/";
    const string Auswahl = "click " + Abbild + "GruppeGross/GruppeAuswahl/";

    // In build mode a click opens the menus; with the camera put above the base plate, "Schienen
    // legen" then the window's "Gerade Schiene legen" start a straight network, which is extended by clicking the direction toggles; "Mehr" then "Signal vorwärts" sets a signal;
    // "Weiche rechts" sets points (tracks 1Ori, 11.. lead to points 1n, whose straight branch
    // gets two tracks, then the open end of the diverging branch is picked and gets two more).
    static Host MitGleisen(int stuecke, bool signal = false, bool weiche = false)
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        host.Run("mouse 400 300 0", "click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonSchienenLegen", "frames 2");
        host.Find("Stillstandskamera").transform.SetPositionAndRotation(new Vector3(0f, 20f, 0f), Quaternion.identity);
        host.Run("gui \"Gerade Schiene legen\"", "frames 5", Legen + "ButtonSchieneLegen", "frames 2");
        for (int i = 0; i < stuecke; i++) host.Run(Gerade, "frames 3");
        if (signal) host.Run(Legen + "ButtonMehr", Mehr + "ButtonSignalVorwaerts", "frames 3");
        if (weiche)
            host.Run(Legen + "ButtonMehr", Mehr + "ButtonWeicheRechts", "frames 3", Legen + "ButtonSchieneLegen", "frames 2", Gerade, "frames 3", Gerade, "frames 3",
                Legen + "ButtonMehr", Mehr + "ButtonAuswaehlenOffen", Mehr + "ButtonAuswaehlenOffen", Legen + "ButtonSchieneLegen", "frames 2", Gerade, "frames 3", Gerade, "frames 3");
        return host;
    }

    // Closed, laying interrupted and resumed: the diagram comes back with every image clickable.
    static Host MitAbbild(int stuecke, bool signal = false, bool weiche = false)
    {
        return Wieder(MitGleisen(stuecke, signal, weiche));
    }

    static Host Wieder(Host host)
    {
        host.Run("click " + Abbild + "ButtonGrossKlein", "click " + Abbild + "GruppeGross/ButtonMenueSchliessen", Legen + "ButtonUnterbrechen", "frames 2");
        RasterObjekte.SchieneEmpty netz = host.Get<RasterObjekte.SchieneEmpty>("InstObjekte/SchienenNetz1");
        netz.enabled = true; // as the build camera's "Schienenbau fortsetzen" does
        netz.Fortsetzen();
        host.Run("frames 2");
        return host;
    }

    // Two points in a row: 1Ori 11 12, points 13 (diverging 16 17), 14 15, points 18 (straight
    // 19 110, diverging 111); the open ends are picked in the order the laying menu offers them.
    static Host MitZweiWeichen()
    {
        Host host = MitGleisen(2, weiche: true);
        host.Run(Legen + "ButtonMehr", Mehr + "ButtonAuswaehlenOffen", Mehr + "ButtonWeicheRechts", "frames 3", Legen + "ButtonSchieneLegen", "frames 2", Gerade, "frames 3", Gerade, "frames 3",
            Legen + "ButtonMehr", Mehr + "ButtonAuswaehlenOffen", Mehr + "ButtonAuswaehlenOffen", Mehr + "ButtonAuswaehlenOffen", Legen + "ButtonSchieneLegen", "frames 2", Gerade, "frames 3");
        return Wieder(host);
    }

    // A route from track "von" to track "bis": select the start, open the big panel, "Fahrweg
    // starten", click the end.
    static Schienenabbild Fahrweg(Host host, string von, string bis)
    {
        host.Run("click " + Bilder + "Schiene" + von + "Bild", "click " + Abbild + "ButtonGrossKlein", Auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene" + bis + "Bild");
        return host.Get<Schienenabbild>("InstObjekte/SchienenNetz1");
    }

    // The build menu's "Zug aufsetzen" opens the train choice: "Neuer Zug" on network 1, then "Lok"
    // in the train menu.
    static Lok MitLok(Host host)
    {
        host.Run("click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonZugAufsetzen", "click InaktivierbareObjekte/UntermenueZugauswahl/VerschiebbarerBereich/ButtonNeuenZug", "frames 2",
            "click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonLok", "frames 60");
        return host.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
    }

    // The build menu's "Fahren": the driving panel picks the loco from its list and releases the brake.
    static void Fahren(Host host)
    {
        host.Run("click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonFahren", "frames 2", "click " + Panel + "ButtonList", "set " + Panel + "DropdownLoks 1", "set " + Panel + "GruppeBremseFahrtrichtung/Feststellbremse false");
    }

    // The build camera picks what it looks at: the object menu lets the mouse go, the mouse turns
    // the camera (after a move, if the last pick was made from nearly the same pose), a right click
    // picks, a left click opens the object menu of what was picked.
    static string Anwaehlen(Host host, string bewegen, float x, float y)
    {
        host.Run("click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/ButtonMouseRel", "frames 1", bewegen, "axis Mouse X " + x.ToString(System.Globalization.CultureInfo.InvariantCulture),
            "axis Mouse Y " + y.ToString(System.Globalization.CultureInfo.InvariantCulture), "frames 1", "axis Mouse X 0", "axis Mouse Y 0", "mouse 400 300 1", "mouse 400 300 0", "frames 2");
        return host.Get<Text>("InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/Aufblendgruppe/Rahmen2/AnzeigeAuswahl/Panel/TextAuswahlObjekt").text;
    }

    // Laying paused, the camera settles above the last track; turned onto the
    // signal's mast it picks the signal, whose object menu's "Signal" opens its menu: green, red,
    // closed. Raised a little and turned onto the points, it picks them; "Schiene" opens the points'
    // menu: diverging, straight, closed.
    [Fact]
    public void SignalAndPointsMenusSwitchThem()
    {
        Host host = MitGleisen(3, signal: true, weiche: true);
        host.Run("click " + Abbild + "ButtonGrossKlein", "click " + Abbild + "GruppeGross/ButtonMenueSchliessen", Legen + "ButtonUnterbrechen", "frames 300");
        Assert.Equal("Mast", Anwaehlen(host, "frames 1", 23.5f, -4.9f));
        Signal signal = host.Get<Signal>("InstObjekte/ObjekteEventsteuerung/Signale/Signal1");
        string menue = "InaktivierbareObjekte/MenueSignal/VerschiebbarerBereich/";
        host.Run("click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonSignal", "frames 1", "click " + menue + "ButtonGruen");
        Assert.Equal(enumSig.gruen, signal.myStatus);
        host.Run("click " + menue + "ButtonRot", "click " + menue + "ButtonSchliessen");
        Assert.Equal(enumSig.rot, signal.myStatus);
        Assert.False(host.Find("InaktivierbareObjekte/MenueSignal").activeSelf);

        Assert.Equal("Schiene14", Anwaehlen(host, "key LeftShift+UpArrow 30", 10.7f, -6.2f));
        Weiche weiche = host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene14");
        menue = "InaktivierbareObjekte/MenueWeiche/VerschiebbarerBereich/";
        string output = host.Run("click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonSchiene", "frames 1");
        Assert.Equal("Schiene14:", host.Get<Text>(menue + "TextNameWeiche").text);
        output += host.Run("click " + menue + "GruppeWeiche/ButtonWeicheQuer", "frames 1");
        Assert.Equal(statusWeiche.quer, weiche.myStatus);
        output += host.Run("click " + menue + "GruppeWeiche/ButtonWeicheGerade", "click " + menue + "ButtonSchliessen", "frames 1");
        Assert.Equal(statusWeiche.gerade, weiche.myStatus);
        Assert.DoesNotContain("exception:", output); // the menu's look-at copy of the points is gone before it would start
        Assert.False(host.Find("InaktivierbareObjekte/MenueWeiche").activeSelf);
    }

    // The signal's menu, closed after green and again after red, logs both changes: the replay
    // after a reset shows the signal green, then red again.
    [Fact]
    public void SignalMenuChangesAreLoggedAndReplayed()
    {
        Host host = MitGleisen(3, signal: true, weiche: true);
        host.Run("click " + Abbild + "ButtonGrossKlein", "click " + Abbild + "GruppeGross/ButtonMenueSchliessen", Legen + "ButtonUnterbrechen", "frames 300");
        Assert.Equal("Mast", Anwaehlen(host, "frames 1", 23.5f, -4.9f));
        string menue = "click InaktivierbareObjekte/MenueSignal/VerschiebbarerBereich/";
        string oeffnen = "click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonSignal";
        host.Run(oeffnen, "frames 1", menue + "ButtonGruen", menue + "ButtonSchliessen", "frames 1", oeffnen, "frames 1", menue + "ButtonRot", menue + "ButtonSchliessen", "frames 1");

        host.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonReset", "frames 10");
        System.Collections.Generic.List<enumSig> gezeigt = new System.Collections.Generic.List<enumSig>();
        // the batch menu closes after the last step
        for (string o = ""; !o.Contains("error:"); o = host.Run("click " + Sandbox.Batch + "ButtonStepForward", "frames 3"))
            if (host.Find(Events + "Signale/Signal1") != null) gezeigt.Add(host.Get<Signal>(Events + "Signale/Signal1").myStatus);
        Assert.Contains(enumSig.gruen, gezeigt);
        Assert.Equal(enumSig.rot, gezeigt[gezeigt.Count - 1]);
        // and the replay logs both changes again
        host.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonAnzeigen");
        string log = Sandbox.Text(host, Sandbox.Batch + "ButtonAnzeigen/Anzeigefenster/Text");
        System.Text.RegularExpressions.MatchCollection status = System.Text.RegularExpressions.Regex.Matches(log.Substring(log.IndexOf("Type=\"Reset\"")), ">(\\w+);</myStatus>");
        Assert.Equal(new[] { "rot", "gruen", "rot" }, System.Linq.Enumerable.Select(status, m => m.Groups[1].Value));
    }

    // A network laid as a user lays it (a click stops the mouse look, the new base
    // plate's menu turns the camera down onto it, then tracks, a signal, points to the left with
    // both branches), laying paused: the mouse let go turns the camera onto the points, a right
    // click picks them, the object menu's "Schiene" opens their menu, which switches them.
    [Fact]
    public void PointsOfANetworkLaidFromTheTurnedDownCameraArePickedAndSwitched()
    {
        Host host = new Host("SzeneMinimiert");
        string platte = "click InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/";
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 1", "mouse 0 0 0", "frames 1",
            "click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonBauplatte", "click InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 100",
            platte + "GruppeRunter/ButtonRunterKameraDrehen", platte + "ButtonFertig", "frames 2",
            "click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonSchienenLegen", "frames 1", "gui \"Gerade Schiene legen\"", "frames 2", Legen + "ButtonSchieneLegen", "frames 2");
        for (int i = 0; i < 3; i++) host.Run(Gerade, "frames 3");
        host.Run(Legen + "ButtonMehr", Mehr + "ButtonSignalVorwaerts", "frames 3", Legen + "ButtonMehr", Mehr + "ButtonWeicheLinks", "frames 3", Legen + "ButtonSchieneLegen", "frames 2");
        for (int i = 0; i < 3; i++) host.Run(Gerade, "frames 3");
        host.Run(Legen + "ButtonMehr", Mehr + "ButtonAuswaehlenOffen", Mehr + "ButtonAuswaehlenOffen", Legen + "ButtonSchieneLegen", "frames 2", Gerade, "frames 3", Gerade, "frames 3",
            "click " + Abbild + "ButtonGrossKlein", "click " + Abbild + "GruppeGross/ButtonMenueSchliessen", Legen + "ButtonUnterbrechen", "frames 300");
        host.Run("click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/ButtonMouseRel", "frames 1", "axis Mouse X -35.56", "axis Mouse Y -11.2", "frames 1",
            "axis Mouse X 0", "axis Mouse Y 0", "mouse 0 0 1", "mouse 0 0 0", "frames 2");
        Assert.Equal("Schiene14", host.Get<Text>("InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/Aufblendgruppe/Rahmen2/AnzeigeAuswahl/Panel/TextAuswahlObjekt").text);
        string menue = "InaktivierbareObjekte/MenueWeiche/VerschiebbarerBereich/";
        host.Run("click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonSchiene", "frames 1", "click " + menue + "GruppeWeiche/ButtonWeicheQuer");
        Assert.Equal("Schiene14:", host.Get<Text>(menue + "TextNameWeiche").text);
        Assert.Equal(statusWeiche.quer, host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene14").myStatus);
    }

    // With the live display on, a loco set down colours its block as occupied forwards
    // and gets a marker with its number, which follows it as it drives.
    [Fact]
    public void DiagramShowsOccupiedBlockAndFollowsTheLoco()
    {
        Host host = MitAbbild(8);
        host.Run("click " + Abbild + "ButtonGrossKlein", "click " + Abbild + "GruppeGross/ButtonTestanzeige",
            "set " + Abbild + "GruppeGross/GruppeTest/ToggleBlockanzeigeDynamisch true");
        MitLok(host);
        host.Run("frames 60");
        Assert.Same(host.Get<Bilderauswahl>("Bilderspeicher/SchieneGeradeMenue").BildBlau, host.Get<Image>(Bilder + "Schiene12Bild").sprite);
        Assert.Equal("1", host.Get<Text>(Bilder + "BildLok1/LokNummer/Text").text);
        Vector3 marke = host.Find(Bilder + "BildLok1").transform.localPosition;

        Fahren(host);
        host.Run("key UpArrow 60", "frames 120");
        Assert.True(host.Find(Bilder + "BildLok1").transform.localPosition.y > marke.y + 1f);
    }

    // A train of a loco and two wagons is put on a line closed with buffer stops from the
    // train menu (the loco pushes off, the wagon is set down, the loco backs onto it and couples,
    // twice); the driving panel picks the loco from its list, the brake is released and the Up key
    // drives it forward; Space takes the force off; the wagons are uncoupled.
    [Fact]
    public void TrainIsBuiltDrivenAndUncoupled()
    {
        Host host = MitGleisen(8);
        host.Run(Legen + "ButtonMehr", Mehr + "ButtonAbschliessen", "frames 2", Legen + "ButtonFertig", "frames 5");
        Lok lok = MitLok(host);
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonWagen", "frames 900");
        Assert.Equal(100, lok.getWagennummerHinten());
        Assert.NotNull(host.Find("InstObjekte/SchienenNetz1/Zug1/Wagen100/Puffer/PufferVorne").GetComponent<SpringJoint>());
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonWagen", "frames 1500");
        Transform wagen101 = host.Find("InstObjekte/SchienenNetz1/Zug1/Wagen101").transform;
        Assert.NotNull(wagen101.Find("Puffer/PufferVorne").GetComponent<SpringJoint>());
        Assert.InRange(Vector3.Distance(wagen101.position, lok.transform.position), 39f, 46f);

        float z = lok.transform.position.z;
        Fahren(host);
        host.Run("key UpArrow 60", "frames 60");
        Assert.True(lok.transform.position.z > z + 2f);
        Assert.True(lok.getSpeed() > 1f);
        host.Run("key Space");
        Assert.Equal(0f, lok.getForce());

        host.Run("click " + Panel + "GruppeKuppeln/ButtonEntkuppelnHinten", "frames 2");
        Assert.Equal(0, lok.getWagennummerHinten());
        Assert.NotNull(host.Find("InstObjekte/SchienenNetz1/Wagengruppe1/Wagen100"));
    }

    // A loco put on before points and driven (brake off, Up held) runs over them; the
    // filler cylinders laid at the points' ends are no box in its way.
    [Fact]
    public void LocoRunsOverPoints()
    {
        Host host = MitGleisen(2, weiche: true);
        Lok lok = MitLok(host);
        Fahren(host);
        host.Run("key UpArrow 120", "frames 200");
        Assert.True(lok.transform.position.z > host.Find("InstObjekte/SchienenNetz1/Schiene13").transform.position.z + 10f); // past the points' far end
    }

    // Eisenbahn1's train stopped, uncoupled at the rear and run on: the wagon left behind is
    // live in its group Wagengruppe1; the loco, driven back from the driving panel, couples it again.
    // It pushes the wagon on onto the buffer stop Schiene118, which stops it on the line.
    [Fact]
    public void UncoupledWagonStaysLiveAndIsCoupledAgainWhenTheLocoBacksOntoIt()
    {
        Host h = SandboxSzenarienTests.Szenario(4, 100);
        string m = "click Szenarios/Eisenbahn/Eisenbahn1/MenueEisenbahn1/VerschiebbarerBereich/MenueGross/";
        string start = m + "GruppeSteuerung/ButtonStart";
        h.Run(m + "ButtonZugAufsetzen", "frames 1200", start, "frames 300", start, "frames 300", m + "GruppeSteuerung/ButtonEntkuppelnHinten", "frames 5",
            start, "frames 200", start, "frames 300");
        Lok lok = h.Get<Lok>("InstObjekte/SchienenNetz1/Zug1/Lok1");
        Assert.True(h.Find("InstObjekte/SchienenNetz1/Wagengruppe1/Wagen100").activeInHierarchy);
        Assert.Null(lok.wagenHinten);

        string output = h.Run(m + "ButtonMitfahren", "frames 5", "set " + Panel + "AutomatikEin false", "frames 2",
            "set " + Panel + "GruppeBremseFahrtrichtung/Fahrtrichtung/Rueckwaerts true", "frames 2",
            "set " + Panel + "GruppeBremseFahrtrichtung/Feststellbremse false", "frames 2", "key UpArrow 40", "frames 800");
        GameObject wagen = h.Find("InstObjekte/SchienenNetz1/Zug1/Wagen100");
        Assert.DoesNotContain("exception:", output);
        Assert.Same(wagen, lok.wagenHinten);
        Assert.NotNull(wagen.transform.Find("Puffer/PufferVorne").GetComponent<SpringJoint>());
        Transform prellbock = h.Find("InstObjekte/SchienenNetz1/Schiene118").transform; // laid with its closed end 3 off the line
        Assert.InRange(Vector3.Dot(wagen.transform.position - prellbock.position, prellbock.forward) + 10.6f, 0f, 3f); // the wagon's rear buffer
        Assert.Equal(lok.transform.position.y, wagen.transform.position.y, 1);
    }

    // A train finished and opened again from the train choice ("Auswahl") shows the
    // time step; one press of "+" raises it by one step (0.5), not once per opening of the menu.
    [Fact]
    public void ReopenedTrainMenuRaisesTheTimeStepOnce()
    {
        Host host = MitGleisen(8);
        host.Run(Legen + "ButtonMehr", Mehr + "ButtonAbschliessen", "frames 2", Legen + "ButtonFertig", "frames 5");
        MitLok(host);
        string zug = "InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/";
        host.Run("click " + zug + "ButtonFertig", "frames 2", "click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonZugAufsetzen", "frames 1",
            "click InaktivierbareObjekte/UntermenueZugauswahl/VerschiebbarerBereich/ButtonAuswahl", "frames 2", "set " + zug + "ToggleTime true", "frames 1");
        DalvoZo kamera = host.Get<DalvoZo>("Stillstandskamera");
        float zeit = kamera.getTimeAct();
        string output = host.Run("click " + zug + "GruppeZeit/ButtonPlus", "frames 1");
        Assert.DoesNotContain("exception:", output);
        Assert.Equal(zeit + 0.5f, kamera.getTimeAct());
    }

    // The driving panel's loco list opened twice, then the loco picked from it, hides
    // the loco's own display while it is driven; "Fertig" ends the panel and shows it again.
    [Fact]
    public void LocoPickedFromTheListOpenedTwiceGetsItsDisplayBack()
    {
        Host host = MitGleisen(8);
        Lok lok = MitLok(host);
        GameObject anzeige = lok.transform.Find("Anzeige").gameObject;
        Assert.True(anzeige.activeSelf);
        host.Run("click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonFahren", "frames 2", "click " + Panel + "ButtonList", "frames 1",
            "click " + Panel + "ButtonList", "frames 1", "set " + Panel + "DropdownLoks 1", "frames 1");
        Assert.False(anzeige.activeSelf);
        string output = host.Run("click " + Panel + "ButtonFertig", "frames 2");
        Assert.DoesNotContain("exception:", output);
        Assert.True(anzeige.activeSelf);
    }

    // A route is laid from a track to a track beyond the points (button "Fahrweg
    // starten", then a click on the end), which books the tracks, shows them booked and presets
    // the points; it is highlighted, then deleted again.
    [Fact]
    public void RouteIsLaidAcrossPointsAndDeleted()
    {
        Host host = MitAbbild(3, weiche: true);
        Schienenabbild abbild = Fahrweg(host, "12", "17");

        Assert.Single(abbild.myFahrwegListe);
        Schienenabbild.FahrwegEintrag fahrweg = abbild.myFahrwegListe[0];
        // whole blocks: the start block from its far end, the points, the diverging branch
        Assert.Equal("Schiene1Ori Schiene11 Schiene12 Schiene13 Schiene14 Schiene17 Schiene18", string.Join(" ", fahrweg.schienenFahrweg.ConvertAll(t => t.name)));
        Assert.Equal(3, fahrweg.bloeckeFahrweg.Count);
        Assert.Equal(statusWeiche.quer, host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene14").getFahrwegWeicheVorwaerts());
        Assert.Equal(1, host.Get<RasterObjekte.Schiene>("InstObjekte/SchienenNetz1/Schiene18").iFahrwegnummer);
        Assert.True(host.Find(Bilder + "Schiene18Bild/Fahrweg").activeSelf);

        host.Run("click " + Bilder + "Schiene13Bild", Auswahl + "ButtonFahrwegAuswaehlen");
        Assert.Same(host.Get<Bilderauswahl>("Bilderspeicher/SchieneGeradeMenue").BildFahrwegOrange, host.Get<Image>(Bilder + "Schiene18Bild/Fahrweg").sprite);
        host.Run(Auswahl + "ButtonFahrwegLoeschen");
        Assert.Empty(abbild.myFahrwegListe);
        Assert.False(host.Find(Bilder + "Schiene18Bild/Fahrweg").activeSelf);
        Assert.Equal(0, host.Get<RasterObjekte.Schiene>("InstObjekte/SchienenNetz1/Schiene18").iFahrwegnummer);
    }

    // A route is extended from its last track over the next points ("Fahrweg fortsetzen",
    // then a click on the new end).
    [Fact]
    public void RouteIsExtendedOverTheNextPoints()
    {
        Host host = MitZweiWeichen();
        Schienenabbild abbild = Fahrweg(host, "11", "14");
        Assert.Equal(3, abbild.myFahrwegListe[0].bloeckeFahrweg.Count);

        // the first click after the route brings back the earlier selection (through the build
        // camera's selection); the second one selects the route's last track
        host.Run("click " + Bilder + "Schiene15Bild", "click " + Bilder + "Schiene15Bild", Auswahl + "ButtonFahrwegFortsetzen", "click " + Bilder + "Schiene110Bild");
        Assert.Single(abbild.myFahrwegListe);
        Schienenabbild.FahrwegEintrag fahrweg = abbild.myFahrwegListe[0];
        Assert.Equal(5, fahrweg.bloeckeFahrweg.Count);
        Assert.Equal("Schiene110", fahrweg.schienenFahrweg[fahrweg.schienenFahrweg.Count - 1].name);
        Assert.Equal(statusWeiche.gerade, host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene18").getFahrwegWeicheVorwaerts());
    }

    // A route ending on the points 18 is extended from them over their straight branch: the points
    // are set straight, as the diagram draws them.
    [Fact]
    public void RouteExtendedFromItsEndPointsOverTheStraightBranchSetsThemStraight()
    {
        Host host = MitZweiWeichen();
        Fahrweg(host, "11", "18");
        host.Run("click " + Bilder + "Schiene18Bild", "frames 1", "click " + Bilder + "Schiene18Bild", "frames 1", Auswahl + "ButtonFahrwegFortsetzen", "frames 1", "click " + Bilder + "Schiene110Bild");
        Assert.Same(host.Get<Bilderauswahl>("Bilderspeicher/SchieneWeicheMenue").BildGeradeGruen, host.Get<Image>(Bilder + "Schiene18Bild").sprite);
        Assert.Equal(statusWeiche.gerade, host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene18").getFahrwegWeicheVorwaerts());
    }

    // A diagram click whose handler fails (a route to a track with an open end) must not lock
    // out the clicks after it.
    [Fact]
    public void DiagramClickAfterAFailedOneStillWorks()
    {
        Host host = MitAbbild(3, weiche: true);
        Assert.Contains("exception:", host.Run("click " + Bilder + "Schiene12Bild", "click " + Abbild + "ButtonGrossKlein", Auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene18Bild"));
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
        Schienenabbild abbild = Fahrweg(host, "12", "17");
        abbild.FahrwegLoeschen(0);
        host.Run("click " + Bilder + "Schiene16Bild", Auswahl + "ButtonFahrwegStarten", "click " + Bilder + "Schiene11Bild");
        Assert.Single(abbild.myFahrwegListe);
    }

    // A click on the loco's marker, then on a track, gives the loco a route from its track.
    [Fact]
    public void LocoMarkerClickGivesTheLocoARoute()
    {
        Host host = MitAbbild(3, weiche: true);
        Lok lok = MitLok(host);
        Schienenabbild abbild = host.Get<Schienenabbild>("InstObjekte/SchienenNetz1");
        host.Run("click " + Bilder + "BildLok1/LokBild", "click " + Bilder + "Schiene18Bild");
        Assert.Single(abbild.myFahrwegListe);
        Assert.True(abbild.myFahrwegListe[0].bFahrwegFuerLok);
        Assert.Same(lok, abbild.myFahrwegListe[0].myLok);
    }

    // The pointer entering the loco's or a wagon's marker a second time (after leaving it) must
    // not fail on the number label the first entry moved.
    [Fact]
    public void VehicleMarkersEnteredTwice()
    {
        Host host = MitGleisen(8);
        MitLok(host);
        host.Run("click InaktivierbareObjekte/MenueZug/VerschiebbarerBereich/ButtonWagen", "frames 900");
        host.Run("click " + Bilder + "BildLok1/LokBild", "click " + Bilder + "BildWagen100/WagenBild", "click " + Bilder + "Schiene11Bild");
        Assert.DoesNotContain("exception:", host.Run("click " + Bilder + "BildLok1/LokBild", "click " + Bilder + "BildWagen100/WagenBild"));
    }

    // A scripted loco route (as the Eisenbahn2 scenario lays one) for a loco whose block already
    // has a route is refused, as its message says.
    [Fact]
    public void ScriptedLocoRouteIsRefusedOnABookedBlock()
    {
        Host host = MitAbbild(3, weiche: true);
        Schienenabbild abbild = Fahrweg(host, "12", "17");
        abbild.FahrwegAnlegenLokBatch(MitLok(host), host.Find("InstObjekte/SchienenNetz1/Schiene15"));
        Assert.Single(abbild.myFahrwegListe);
    }

    // Eisenbahn2's first train, started, runs along its loco route: the block of 130 it leaves
    // drops out of the route, and the tracks still ahead (131 in the next block first) keep the
    // route's number.
    [Fact]
    public void LocoRouteTracksAheadKeepTheirNumberWhenABlockIsLeft()
    {
        Host h = SandboxSzenarienTests.Szenario(4, 100, 2);
        string m = "click Szenarios/Eisenbahn/Eisenbahn2/MenueEisenbahn2/VerschiebbarerBereich/MenueGross/";
        h.Run(m + "ButtonZugAufsetzen", "frames 1500", m + "GruppeSteuerung/ButtonStart");
        Schienenabbild.FahrwegEintrag fahrweg = h.Get<Schienenabbild>("InstObjekte/SchienenNetz1").myFahrwegListe.Find(f => f.bFahrwegFuerLok);
        Block block = h.Get<RasterObjekte.Schiene>("InstObjekte/SchienenNetz1/Schiene130").myBlock.GetComponent<Block>();
        for (int i = 0; i < 50 && fahrweg.bloeckeFahrweg.Contains(block); i++) h.Run("frames 100");
        Assert.Equal("Schiene131", fahrweg.schienenFahrweg[0].name);
        Assert.All(fahrweg.schienenFahrweg, t => Assert.Equal(fahrweg.iNummerFahrweg, t.iFahrwegnummer));
    }

    // In automatic mode the loco runs up to its block's red exit signal and brakes to a
    // stop before it; when the signal turns green it runs on.
    [Fact]
    public void AutomaticLocoStopsBeforeRedSignal()
    {
        Host host = MitGleisen(8, signal: true);
        Lok lok = MitLok(host);
        Fahren(host);
        host.Run("set " + Panel + "AutomatikEin true", "frames 2", "set " + Panel + "AutomatikEin true", "frames 1800");
        Signal signal = host.Get<Signal>("InstObjekte/ObjekteEventsteuerung/Signale/Signal1");
        Assert.Equal(0f, lok.getSpeed());
        Assert.InRange(lok.transform.position.z + lok.lokLaenge / 2, 60f, signal.transform.position.z);
        signal.OnButtonGruenPressed();
        host.Run("frames 120");
        Assert.True(lok.getSpeed() > 1f);
    }

    // The driver asks for "next points right"; the loco sets the points it reaches to the
    // diverging track and the panel shows the right-hand request.
    [Fact]
    public void LocoSetsNextPointsAsRequested()
    {
        Host host = MitGleisen(4, weiche: true);
        MitLok(host);
        Fahren(host);
        host.Run("click " + Panel + "GruppeWeichensteuerung/nWRechts", "key UpArrow 30");
        Weiche weiche = host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene15");
        for (int i = 0; i < 40 && weiche.myStatus == statusWeiche.none; i++) host.Run("frames 30");
        Assert.Equal(statusWeiche.quer, weiche.myStatus);
        Assert.True(host.Get<Image>(Panel + "Queranzeige/PanelRechts").enabled);
        Assert.False(host.Get<Image>(Panel + "Queranzeige/PanelLinks").enabled);
    }

    // Laying track opens the diagram; it is made big, scaled, focused, switched between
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

    // A click on a track image marks it red, the next its block orange; a click on the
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

    // The plane takes off by itself (the altimeter shows its height), turns on the arrow keys, P freezes it in build mode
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

    // In build mode a ball launcher is placed on the ground (build menu, "Aktoren");
    // its menu picks red and shoots a test ball into the launcher's "Kugeln", then moves it east.
    // At speed slider 10 the ball rises for about 5 s, held, and then is shot and lands on the ground.
    [Fact]
    public void BallLauncherShootsARedTestBall()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        host.Find("Stillstandskamera").transform.position = new Vector3(300f, 20f, 300f);
        host.Run("click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonAktoren",
            "click InaktivierbareObjekte/UntermenueAktoren/VerschiebbarerBereich/ButtonKugelgenerator", "frames 5");
        string menue = "InaktivierbareObjekte/MenueKugelgenerator/VerschiebbarerBereich/";
        host.Run("set " + menue + "SliderGeschwindigkeit 10", "set " + menue + "GruppeFarbe/ToggleRot true", "click " + menue + "ButtonTestkugel", "frames 30");

        GameObject kugeln = host.Find("InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren/Kugelgenerator1/Kugeln");
        Assert.Equal(1, kugeln.transform.childCount);
        Assert.Equal(Color.red, kugeln.transform.GetChild(0).GetComponent<Light>().color);
        Vector3 ort = kugeln.transform.parent.position;
        host.Run("click " + menue + "ButtonOst");
        Assert.Equal(2.5f, Vector3.Distance(ort, kugeln.transform.parent.position), 3);
        host.Run("frames 620");
        Transform kugel = kugeln.transform.GetChild(0);
        Assert.Equal(0.5f, kugel.position.y, 1);
        Assert.True(Vector3.Distance(kugel.position, kugeln.transform.parent.position) > 10f);
    }

    const string Steuerung = "InaktivierbareObjekte/MenueEventsteuerung/VerschiebbarerBereich/";
    const string Events = "InstObjekte/ObjekteEventsteuerung/";

    // "Direktsteuerung": the event control opens a direct control window (numbered on from the
    // last one still open) showing the events of one kind of device, or the keys, each with a
    // button that fires it.
    static void Direkt(Host host, string art, string knopf)
    {
        host.Run("click " + Steuerung + "ButtonDirektsteuerungAn", "frames 1");
        string direkt = Events + host.Find(Events.TrimEnd('/')).GetComponentInChildren<Direktsteuerung>().name + "/MenueDirektsteuerung/VerschiebbarerBereich/";
        host.Run("set " + direkt + "ToggleTyp" + art + " true", "click \"" + direkt + "GruppeAuswahl/Scroll View/Viewport/Content/" + knopf + "\"");
    }

    // The event control, as a user opens it for a signal or points (only a lamp's, launcher's or
    // bomb's object menu has "Eventsteuerung"): laying paused, a key stops the camera's glide, a
    // bomb is set ahead of the camera (build menu "Aktoren", "Bombe"; its menu closed, it waits) and
    // picked with a right click: its object menu's "Eventsteuerung" opens the event control.
    static void EventsteuerungUeberBombe(Host host)
    {
        host.Run(Legen + "ButtonUnterbrechen", "key LeftShift", "click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonAktoren", "frames 2",
            "click InaktivierbareObjekte/UntermenueAktoren/VerschiebbarerBereich/ButtonBombe", "frames 3", "click InaktivierbareObjekte/MenueBombe/VerschiebbarerBereich/ButtonMenueSchliessen",
            "mouse 400 300 1", "mouse 400 300 0", "frames 1", "click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonEventsteuerung");
    }

    // In the open event control, a new event on the device picked in the dropdown opens the
    // device's menu.
    static Event NeuesEvent(Host host, string dropdown, params string[] menue)
    {
        host.Run("frames 1", "set " + Steuerung + "GruppeAuswahl/" + dropdown + " 1", "click " + Steuerung + "ButtonEventNeu", "click " + Steuerung + "ButtonEventNeu/GruppeEventart/ButtonEventSel", "frames 1");
        host.Run(menue);
        return host.Get<Event>(Events + "Events/Event1");
    }

    static void EventAendern(Host host, params string[] menue)
    {
        host.Run("set " + Steuerung + "GruppeAuswahl/DropdownEvents 1", "click " + Steuerung + "ButtonAendern", "frames 1");
        host.Run(menue);
    }

    // An event on the signal (its menu records green) is changed to "off" - the signal
    // itself stays red throughout - and the direct control's event button switches it off; after
    // a reset the replay rebuilds the event, linked to the signal, with its changed status.
    [Fact]
    public void SignalEventIsDefinedChangedAndFired()
    {
        Host host = MitGleisen(2, signal: true);
        Signal signal = host.Get<Signal>(Events + "Signale/Signal1");
        string menue = "click InaktivierbareObjekte/MenueSignal/VerschiebbarerBereich/";
        EventsteuerungUeberBombe(host);
        Event ereignis = NeuesEvent(host, "DropdownSignale", menue + "ButtonGruen", menue + "ButtonSchliessen", "frames 1");
        Assert.Equal(enumSig.gruen, ereignis.myDatensatz.myEventdatensatz.mySignaldatensatz.myStatus);
        EventAendern(host, menue + "ButtonAus", menue + "ButtonSchliessen", "frames 1");
        Assert.Equal(enumSig.aus, ereignis.myDatensatz.myEventdatensatz.mySignaldatensatz.myStatus);
        Assert.Equal(enumSig.rot, signal.myStatus);

        Direkt(host, "Signal", "Signal1/Signalevent Event1/Button Event1");
        Assert.Equal(enumSig.aus, signal.myStatus);

        host.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonReset", "frames 10");
        for (int i = 0; i < 30 && host.Find(Events + "Events/Event1") == null; i++) host.Run("click " + Sandbox.Batch + "ButtonStepForward", "frames 3");
        host.Run("click " + Sandbox.Batch + "ButtonStepForward", "frames 3");
        Event wieder = host.Get<Event>(Events + "Events/Event1");
        Assert.Equal(enumSig.aus, wieder.myDatensatz.myEventdatensatz.mySignaldatensatz.myStatus);
        Assert.Equal(host.Find(Events + "Signale/Signal1"), wieder.GetComponent<LLink>().getLinkObject(0));
    }

    // An event on the points (diverging) is changed to straight - the points themselves
    // stay as they were - and a key fires it; after a reset the replay rebuilds the changed event.
    [Fact]
    public void PointsEventIsDefinedChangedFiredAndReplayed()
    {
        Host host = MitGleisen(3, weiche: true);
        Weiche weiche = host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene14");
        string menue = "click InaktivierbareObjekte/MenueWeiche/VerschiebbarerBereich/";
        EventsteuerungUeberBombe(host);
        Event ereignis = NeuesEvent(host, "DropdownWeichen", menue + "GruppeWeiche/ButtonWeicheQuer", menue + "ButtonSchliessen", "frames 1");
        Assert.Equal(statusWeiche.quer, ereignis.myDatensatz.myEventdatensatz.myWeichendatensatz.myStatus);
        EventAendern(host, menue + "GruppeWeiche/ButtonWeicheGerade", menue + "ButtonSchliessen", "frames 1");
        Assert.Equal(statusWeiche.gerade, ereignis.myDatensatz.myEventdatensatz.myWeichendatensatz.myStatus);
        Assert.Equal(statusWeiche.none, weiche.myStatus);

        host.Run("click " + Steuerung + "ButtonKeyNeu", "frames 1");
        Direkt(host, "Keys", "Keys/GruppeKey1/Key1Ausloesen");
        Assert.Equal(statusWeiche.gerade, weiche.myStatus);

        host.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonReset", "frames 10");
        for (int i = 0; i < 30 && host.Find(Events + "Keys/Key1") == null; i++) host.Run("click " + Sandbox.Batch + "ButtonStepForward", "frames 3");
        Assert.Single(host.Find(Events + "Events").GetComponentsInChildren<Event>());
        Assert.Equal(statusWeiche.gerade, host.Get<Event>(Events + "Events/Event1").myDatensatz.myEventdatensatz.myWeichendatensatz.myStatus);
    }

    // Build mode, the camera above open ground, and a ball launcher placed there (build menu, "Aktoren").
    static Host MitKugelgenerator()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5");
        host.Find("Stillstandskamera").transform.position = new Vector3(300f, 20f, 300f);
        host.Run("click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonAktoren",
            "click InaktivierbareObjekte/UntermenueAktoren/VerschiebbarerBereich/ButtonKugelgenerator", "frames 5");
        return host;
    }

    const string KgMenue = "InaktivierbareObjekte/MenueKugelgenerator/VerschiebbarerBereich/";
    const string Kugeln = Events + "Kugelgeneratoren/Kugelgenerator1/Kugeln";

    // Turned to shoot east (direction slider 90) with blue balls, the started launcher
    // shoots ball after ball; stopped, it shoots no more.
    [Fact]
    public void BallLauncherStartsAndStops()
    {
        Host host = MitKugelgenerator();
        host.Run("set " + KgMenue + "SliderRichtung 90", "set " + KgMenue + "GruppeFarbe/ToggleBlau true", "click " + KgMenue + "ButtonStart", "frames 120");
        Transform kugeln = host.Find(Kugeln).transform;
        Assert.Equal(2, kugeln.childCount);
        Transform kugel = kugeln.GetChild(0);
        Assert.Equal(Color.blue, kugel.GetComponent<Light>().color);
        Assert.True(kugel.GetComponent<Rigidbody>().velocity.x > 5f);
        Assert.Equal(0f, kugel.GetComponent<Rigidbody>().velocity.z, 3);

        host.Run("click " + KgMenue + "ButtonStop", "frames 30");
        int zahl = kugeln.childCount;
        host.Run("frames 120");
        Assert.Equal(zahl, kugeln.childCount);
    }

    // An event on the stopped launcher records "start, red", is changed to green one step east (the
    // launcher itself stays stopped and blue) and fired from the direct control, which starts it
    // green; after a reset the replay rebuilds the launcher and the changed event.
    [Fact]
    public void BallLauncherEventIsDefinedChangedFiredAndReplayed()
    {
        Host host = MitKugelgenerator();
        Kugelgenerator generator = MitEventsteuerung(host);
        Event ereignis = NeuesEvent(host, "DropdownKugelgeneratoren", "set " + KgMenue + "GruppeFarbe/ToggleRot true", "click " + KgMenue + "ButtonStart", "click " + KgMenue + "ButtonMenueSchliessen", "frames 2");
        DatensatzEventKugelgenerator daten = ereignis.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz;
        Assert.Equal(Kugelgenerator.KGModus.start, daten.KGModus);
        Assert.Equal(Kugelgenerator.KugelFarbe.rot, daten.color);
        EventAendern(host, "set " + KgMenue + "GruppeFarbe/ToggleGruen true", "frames 1", "click " + KgMenue + "ButtonOst", "frames 1", "click " + KgMenue + "ButtonMenueSchliessen", "frames 2");
        Assert.Equal(Kugelgenerator.KugelFarbe.gruen, daten.color);
        Vector3 osten = daten.pos;
        Assert.Equal(Kugelgenerator.KGModus.stop, generator.myModus);
        Assert.Equal(Kugelgenerator.KugelFarbe.blau, generator.myKugelFarbe);
        host.Run("frames 150"); // and it does not start by itself once the editing is over
        Assert.Equal(Kugelgenerator.KGModus.stop, generator.myModus);

        Direkt(host, "Kugelgenerator", "Kugelgenerator1/Kugelgeneratorevent Event1/Button Event1");
        Assert.Equal(Kugelgenerator.KGModus.start, generator.myModus);
        Assert.Equal(Kugelgenerator.KugelFarbe.gruen, generator.myKugelFarbe);

        host.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonReset", "frames 10");
        for (int i = 0; i < 5; i++) host.Run("click " + Sandbox.Batch + "ButtonStepForward", "frames 3");
        daten = host.Get<Event>(Events + "Events/Event1").myDatensatz.myEventdatensatz.myKugelgeneratordatensatz;
        Assert.Equal(Kugelgenerator.KugelFarbe.gruen, daten.color);
        Assert.Equal(osten, daten.pos);
        Assert.False(daten.bTuerAuf); // recorded closed
        Assert.Equal(Kugelgenerator.KGModus.start, host.Get<Kugelgenerator>(Events + "Kugelgeneratoren/Kugelgenerator1").myModus);
        // and the replay logs the event's own settings again, not the stopped launcher's
        host.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonAnzeigen");
        string log = Sandbox.Text(host, Sandbox.Batch + "ButtonAnzeigen/Anzeigefenster/Text");
        Assert.Equal("start", System.Text.RegularExpressions.Regex.Match(log.Substring(log.IndexOf("Type=\"Reset\"")), "Type=\"Evt\".*?>(\\w+);</KGModus>", System.Text.RegularExpressions.RegexOptions.Singleline).Groups[1].Value);
        Assert.DoesNotContain(">none;</KGModus>", log);
    }

    // The launcher's menu closed (blue), the event control opened from its object menu.
    static Kugelgenerator MitEventsteuerung(Host host, string pfad = Events + "Kugelgeneratoren/Kugelgenerator1")
    {
        host.Run("set " + KgMenue + "GruppeFarbe/ToggleBlau true", "click " + KgMenue + "ButtonMenueSchliessen", "frames 2");
        host.Get<Eventsteuerung>("InstObjekte/ObjekteEventsteuerung").EventsteuerungAktivierenDeaktivieren(host.Find("InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeKugelgenerator/ButtonEventsteuerung"));
        return host.Get<Kugelgenerator>(pfad);
    }

    // An event that moves the stopped launcher one step east and starts it red is fired, which
    // takes the launcher there, shooting; editing the event (to green) leaves the launcher so.
    [Fact]
    public void BallLauncherMovedByItsEventStaysWhenTheEventIsEdited()
    {
        Host host = MitKugelgenerator();
        Kugelgenerator generator = MitEventsteuerung(host);
        NeuesEvent(host, "DropdownKugelgeneratoren", "click " + KgMenue + "ButtonOst", "set " + KgMenue + "GruppeFarbe/ToggleRot true", "click " + KgMenue + "ButtonStart", "click " + KgMenue + "ButtonMenueSchliessen", "frames 120");
        Direkt(host, "Kugelgenerator", "Kugelgenerator1/Kugelgeneratorevent Event1/Button Event1");
        Vector3 osten = generator.transform.position;
        EventAendern(host, "set " + KgMenue + "GruppeFarbe/ToggleGruen true", "click " + KgMenue + "ButtonMenueSchliessen", "frames 240");
        Assert.Equal(osten, generator.transform.position);
        Assert.Equal(Kugelgenerator.KGModus.start, generator.myModus);
        Assert.Equal(Kugelgenerator.KugelFarbe.rot, generator.myKugelFarbe);
        Assert.Equal("", Sandbox.Text(host, "InaktivierbareObjekte/MessageBoxUI/VerschiebbarerBereich/Infotext"));
    }

    // The launcher's start event, fired again while the launcher shoots, leaves one ball at a time
    // rising (no "launch not synchronised" error).
    [Fact]
    public void StartEventFiredOnTheShootingLauncherKeepsOneStream()
    {
        Host host = MitKugelgenerator();
        MitEventsteuerung(host);
        NeuesEvent(host, "DropdownKugelgeneratoren", "click " + KgMenue + "ButtonStart", "click " + KgMenue + "ButtonMenueSchliessen", "frames 120");
        Direkt(host, "Kugelgenerator", "Kugelgenerator1/Kugelgeneratorevent Event1/Button Event1");
        host.Run("frames 120");
        Direkt(host, "Kugelgenerator", "Kugelgenerator1/Kugelgeneratorevent Event1/Button Event1");
        host.Run("frames 240");
        Assert.Equal("", Sandbox.Text(host, "InaktivierbareObjekte/MessageBoxUI/VerschiebbarerBereich/Infotext"));
    }

    // A group turned a quarter about its house lies off the origin; a launcher placed while it is
    // the active group keeps its place when an event is defined on it.
    [Fact]
    public void BallLauncherInATurnedGroupKeepsItsPlaceWhenAnEventIsDefined()
    {
        Host host = SandboxBauTests.Bauen();
        SandboxBauTests.GruppeMitHaus(host);
        SandboxBauTests.Anwaehlen(host, 2);
        string gr = "InaktivierbareObjekte/MenueGruppen/VerschiebbarerBereichGR/";
        host.Run("click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonGruppe", "frames 2", "set " + gr + "GruppeDrehen/SliderRotate 90", "frames 2", "click " + gr + "ButtonFertig", "frames 5");
        host.Find("Stillstandskamera").transform.position = new Vector3(300f, 20f, 300f);
        host.Run("click InaktivierbareObjekte/MenueBauen/Verschiebebereich/ButtonAktoren", "click InaktivierbareObjekte/UntermenueAktoren/VerschiebbarerBereich/ButtonKugelgenerator", "frames 5");
        Kugelgenerator generator = MitEventsteuerung(host, "InstObjekte/Gruppen/Gruppe1/Kugelgeneratoren/Kugelgenerator1");
        Vector3 ort = generator.transform.position;
        Assert.NotEqual(ort, generator.transform.localPosition);
        NeuesEvent(host, "DropdownKugelgeneratoren", "click " + KgMenue + "ButtonStart", "click " + KgMenue + "ButtonMenueSchliessen", "frames 2");
        Assert.Equal(ort, generator.transform.position);
    }

    // Two houses, a launcher placed on each ceiling (the camera, level with it outside, picks it; its
    // object menu places the launcher, whose menu opens with the doors open). Every launcher's menu
    // is the same object: doors closed in the second launcher's menu are only the second house's.
    // Launcher 1 picked again, its object menu's "Kugelgenerator" then the edit submenu's "Menü"
    // reopen its menu, doors open.
    [Fact]
    public void DoorsSwitchedInABallLaunchersMenuAreOnlyItsOwnHouses()
    {
        Host host = SandboxBauTests.Bauen();
        Transform kamera = host.Find("Stillstandskamera").transform;
        string platte = "click InaktivierbareObjekte/UntermenueBauplatteObjektBearbeiten/VerschiebbarerBereich/";
        foreach (float x in new[] { 0f, 100f })
        {
            kamera.position += x * Vector3.right;
            SandboxBauTests.HausAnfangen(host);
            host.Run("click InaktivierbareObjekte/MenueHaus/VerschiebbarerBereichHaus/ButtonFertig", "frames 120");
        }
        host.Run("mouse 0 0 0", "frames 1"); // a left click ends the mouse look
        foreach (string haus in new[] { "Haus1", "Haus2" })
        {
            kamera.SetPositionAndRotation(host.Find("InstObjekte/Haeuser/" + haus).transform.position + new Vector3(60f, 22f, 0f), Quaternion.Euler(0f, 270f, 0f));
            host.Run("mouse 0 0 1", "frames 1", "mouse 0 0 0", "frames 1",
                "click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonBauplatte", "frames 1", platte + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu", "frames 1",
                platte + "GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonKugelgeneratorNeu", "frames 5");
            if (haus == "Haus2") host.Run("click " + KgMenue + "GruppeTueren/TuerenZu", "frames 1");
            host.Run("click " + KgMenue + "ButtonMenueSchliessen", "frames 1");
        }
        Assert.False(host.Get<Haus>("InstObjekte/Haeuser/Haus2").bTuerenAuf);
        Assert.True(host.Get<Haus>("InstObjekte/Haeuser/Haus1").bTuerenAuf, "the first house's doors were closed from the second launcher's menu");

        kamera.position = host.Find(Events + "Kugelgeneratoren/Kugelgenerator1/RigidObjekt/Sphere").transform.position + 10f * Vector3.right;
        string output = host.Run("mouse 0 0 1", "frames 1", "mouse 0 0 0", "frames 1", "click InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonKugelgenerator", "frames 1",
            "click InaktivierbareObjekte/UntermenueKugelgeneratorObjektBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMenue", "frames 1");
        Assert.DoesNotContain("exception:", output);
        Assert.True(host.Find("InaktivierbareObjekte/MenueKugelgenerator").activeSelf);
        Assert.True(host.Get<Toggle>(KgMenue + "GruppeTueren/TuerenAuf").isOn, "launcher 1's reopened menu shows its doors closed");
    }

    // A closed loop (straight 1Ori, points 11, eight right curves, a straight, points 111,
    // eight right curves meeting 1Ori's open start; each points' diverging branch gets a track).
    // A route from 13 to 113 runs over whole blocks from 12 round to 1Ori; "Fahrweg fortsetzen"
    // from its last track with a click on its first closes the loop over the points 11, set straight.
    [Fact]
    public void RouteClosesALoop()
    {
        Host host = MitGleisen(0);
        string rechts = "click InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/nachRechts";
        string weiche = Legen + "ButtonMehr\n" + Mehr + "ButtonWeicheRechts\nframes 3\n" + Legen + "ButtonSchieneLegen\nframes 2";
        for (int halb = 0; halb < 2; halb++)
        {
            host.Run(halb == 0 ? weiche : Gerade + "\nframes 3\n" + weiche);
            for (int i = 0; i < 8; i++) host.Run(rechts, "frames 3");
        }
        Assert.Equal("Schiene119", host.Get<RasterObjekte.SchieneEmpty>("InstObjekte/SchienenNetz1").mySchienenliste[0].Herkunftsschiene.Schiene.name);
        for (int i = 0; i < 2; i++) host.Run(Legen + "ButtonMehr", Mehr + "ButtonAuswaehlenOffen", Legen + "ButtonSchieneLegen", "frames 2", Gerade, "frames 3");
        Schienenabbild abbild = Fahrweg(Wieder(host), "13", "113");
        Assert.Equal(3, abbild.myFahrwegListe[0].bloeckeFahrweg.Count);

        host.Run("click " + Bilder + "Schiene1OriBild", "click " + Bilder + "Schiene1OriBild", Auswahl + "ButtonFahrwegFortsetzen", "click " + Bilder + "Schiene12Bild");
        Schienenabbild.FahrwegEintrag fahrweg = Assert.Single(abbild.myFahrwegListe);
        Assert.Equal(4, fahrweg.bloeckeFahrweg.Count);
        Assert.Equal("Schiene11", fahrweg.schienenFahrweg[fahrweg.schienenFahrweg.Count - 1].name);
        Assert.Equal(statusWeiche.gerade, host.Get<Weiche>("InstObjekte/SchienenNetz1/Schiene11").getFahrwegWeicheVorwaerts());
    }

    // The heading display and the marker ball follow the plane; the main menu's "Fliegen"
    // ends the intro circling, "Ausblenden" hides the menu (F1 brings
    // it back), "Einstellungen" opens the settings; L lands the plane on the runway and S on the
    // ground puts it back to the start of the runway for a new takeoff.
    [Fact]
    public void PlaneMainMenuAndLandingAndStartKeys()
    {
        Host host = new Host("SzeneMinimiert");
        // the plane turns back at the terrain's edge: the approach to land (z -900) needs a terrain larger than the scene's 1000
        host.Get<Terrain>("Terrain").terrainData.size = new Vector3(4000f, 600f, 4000f);
        host.Run("frames 1500");
        Transform plane = host.Find("Oberflieger").transform;
        float kurs = Vector3.SignedAngle(Vector3.forward, new Vector3(plane.forward.x, 0f, plane.forward.z), Vector3.up);
        Assert.Equal((kurs + 360f) % 360f, float.Parse(host.Get<TextMesh>("Oberflieger/Instrument/Richtung").text, System.Globalization.CultureInfo.InvariantCulture), 1);
        Assert.Equal(host.Find("Oberflieger/Instrument").transform.eulerAngles.y, host.Find("Oberflieger/AusrichtungKugel").transform.eulerAngles.y, 1);

        string haupt = "click InaktivierbareObjekte/MenueHauptmenue/";
        Autopilot autopilot = host.Get<Autopilot>("Oberflieger");
        host.Run(haupt + "ButtonFliegen", "frames 30");
        Assert.False(autopilot.aKreisen);
        host.Run(haupt + "ButtonAusblenden", "frames 2");
        Assert.False(host.Find("InaktivierbareObjekte/MenueHauptmenue").activeSelf);
        host.Run("key F1", "frames 2", haupt + "ButtonEinstellungen");
        Assert.True(host.Find("InaktivierbareObjekte/MenueHauptmenue").activeSelf);
        Assert.True(host.Find("InaktivierbareObjekte/MenueEinstellungen").activeSelf);

        host.Run("key L 3");
        for (int i = 0; i < 50 && autopilot.aFliegen; i++) host.Run("frames 100");
        Assert.False(autopilot.aFliegen);
        Assert.InRange(plane.position.y, 0f, 15f);
        host.Run("key S 3");
        Assert.True(Vector3.Distance(new Vector3(150f, 10f, 0f), plane.position) < 0.1f);
    }

    // In build mode the compass stays level while the camera turns and shows its night dial
    // when the light is turned down (settings); the position display
    // shows the cursor's coordinates, then the view distance; the performance governor, finding only a
    // few frames in half a second of wall clock, drops the view distance, and
    // with many frames again widens the view one step.
    [Fact]
    public void BuildModeCompassPositionDisplayAndGovernor()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 5", "axis \"Mouse X\" 3", "frames 10", "axis \"Mouse X\" 0");
        Transform kamera = host.Find("Stillstandskamera").transform;
        Assert.NotEqual(0f, kamera.eulerAngles.y);
        Assert.Equal(Quaternion.identity, host.Find("Stillstandskamera/KompassHalter/Kompass").transform.rotation);
        host.Run("click " + Sandbox.Bauen + "ButtonEinstellungen", "click " + Sandbox.Einst + "ButtonLicht", "set " + Sandbox.Einst + "ButtonLicht/SliderLight 0.1", "frames 2");
        Assert.Equal("KompassBlattN", host.Get<MeshRenderer>("Stillstandskamera/KompassHalter/Kompass/EbeneOben").sharedMaterial.mainTexture.name);

        string anzeige = "InaktivierbareObjekte/MenuePositionsanzeige/VerschiebbarerBereich/";
        host.Run("set " + anzeige + "GruppeAuswahl/ToggleKamera true", "frames 1");
        Assert.Equal(Mathf.Floor(host.Find("Stillstandskamera/Cursor").transform.position.x).ToString(), host.Get<Text>(anzeige + "GruppeX/WertX").text);

        host.Any<Flusssteuerung>().bFrameRateSupervision = true; // the host switches it off
        host.Run("set " + anzeige + "GruppeAuswahl/ToggleKamera false", "set " + anzeige + "GruppeAuswahl/ToggleQuality true");
        System.Threading.Thread.Sleep(550); // a first half second with many frames
        host.Run("frames 3");
        System.Threading.Thread.Sleep(550);
        host.Run("frames 3");
        Assert.InRange(int.Parse(host.Get<Text>(anzeige + "GruppeQuality/WertFrames").text), 1, 4);
        Assert.Equal("800", host.Get<Text>(anzeige + "GruppeQuality/WertSichtweite").text);
        host.Run("frames 100");
        System.Threading.Thread.Sleep(550);
        host.Run("frames 3");
        Assert.Equal("1000", host.Get<Text>(anzeige + "GruppeQuality/WertSichtweite").text);
    }
}
