// The sandbox's grid, building plates, track networks and wall stones, through the start's commands.
using UnityEngine;
using Xunit;

public class SandboxRasterTests
{
    const string Bauen = "InaktivierbareObjekte/MenueBauen/Verschiebebereich/";
    const string Auswahl = "InaktivierbareObjekte/UntermenueAuswahl/VerschiebbarerBereich/";
    const string Platte = "InaktivierbareObjekte/MenueBauplatte/VerschiebbarerBereichBPL/";
    const string Batch = "InaktivierbareObjekte/MenueBatch/VerschiebbarerBereich/";
    const string Objekt = "InaktivierbareObjekte/ObjektMenue/VerschiebbarerBereich/";
    const string Bearbeiten = "InaktivierbareObjekte/UntermenueBauplatteObjektBearbeiten/VerschiebbarerBereich/";

    // After take-off: build mode, the plate submenu of the build menu open.
    static Host ImBaumodus()
    {
        Host host = new Host("SzeneMinimiert");
        host.Run("frames 1500", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 1", "click " + Bauen + "ButtonBauplatte");
        return host;
    }

    // On a grid of 5 a new plate lands on the grid line nearest the camera; it turns in 22.5° steps.
    [Fact]
    public void NewPlateSnapsToTheNearestGridLineAndTurnsInSteps()
    {
        Host host = ImBaumodus();
        host.Run("click " + Auswahl + "ButtonRaster-", "click " + Auswahl + "ButtonRaster-", "click " + Auswahl + "ButtonRaster-", "click " + Auswahl + "ButtonRaster-");
        Vector3 kamera = host.Find("Stillstandskamera").transform.position;
        host.Run("click " + Auswahl + "ButtonNeu", "frames 2");

        Transform platte = host.Find("InstObjekte").GetComponentInChildren<RasterObjekte.Bauplatte>().transform;
        Assert.Equal(0f, platte.position.x % 5f, 3);
        Assert.Equal(0f, platte.position.z % 5f, 3);
        Assert.InRange(platte.position.x - kamera.x, -2.5f, 2.5f);
        Assert.InRange(platte.position.z - kamera.z, -2.5f, 2.5f);

        host.Run("click " + Platte + "ButtonMehr", "click " + Platte + "GruppeDrehen/VBGruppeDrehen/ButtonWinkel+", "click " + Platte + "GruppeDrehen/VBGruppeDrehen/ButtonWinkel+");
        Assert.Equal(45f, platte.eulerAngles.y, 2);
    }

    static Transform NeuePlatte(Host host)
    {
        host.Run("click " + Auswahl + "ButtonNeu", "frames 2");
        RasterObjekte.Bauplatte[] platten = host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>();
        return platten[platten.Length - 1].transform;
    }

    // The plate submenu opened again after a new plate: one Raster- click steps the grid once (b to a).
    [Fact]
    public void ReopenedPlateSubmenuStepsTheGridOnce()
    {
        Host host = ImBaumodus();
        NeuePlatte(host);
        host.Run("click " + Platte + "ButtonFertig", "frames 2", "click " + Bauen + "ButtonBauplatte", "frames 1", "click " + Auswahl + "ButtonRaster-");
        Assert.Equal("a", Sandbox.Text(host, Auswahl + "RasterPanel/Wert"));
    }

    // A plate made from the build menu becomes a batch step; after a reset the step rebuilds it.
    [Fact]
    public void PlateFromTheBuildMenuIsRebuiltFromTheBatchLog()
    {
        Host host = ImBaumodus();
        Transform platte = NeuePlatte(host);
        host.Run("click " + Platte + "GruppeLinks/ButtonLinks+", "click " + Platte + "ButtonFertig", "frames 2");
        Vector3 pos = platte.position;
        host.Run("click " + Bauen + "ButtonBatch", "click " + Batch + "ButtonReset", "frames 10");
        Assert.Null(host.Find("InstObjekte").GetComponentInChildren<RasterObjekte.Bauplatte>(true));

        host.Run("click " + Batch + "ButtonStepForward", "frames 2");
        Transform neu = host.Find("InstObjekte").GetComponentInChildren<RasterObjekte.Bauplatte>(true).transform;
        Assert.Equal(pos, neu.position);
        Assert.Equal(40f, neu.localScale.x, 3);
    }

    // A plate picked by look gets a neighbour beside it; the plate menu moves, widens and
    // turns that one and turns the camera onto it; a separate plate docks to another's side.
    [Fact]
    public void PlateGetsANeighbourThatMovesResizesAndTurns()
    {
        Host host = ImBaumodus();
        Transform platte = NeuePlatte(host);
        host.Run("click " + Platte + "ButtonFertig", "frames 2", "click " + Bauen + "ButtonBauplatte", "click " + Auswahl + "ButtonSelect", "frames 2",
            "click InaktivierbareObjekte/UntermenueBauplatteBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonBauplatteAndocken");
        RasterObjekte.Bauplatte[] platten = host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>();
        Assert.Equal(2, platten.Length);
        Transform nachbar = platten[1].transform;
        Assert.Equal(20f, Vector3.Distance(platte.position, nachbar.position), 3);
        Assert.Equal(platte.position.y, nachbar.position.y, 3);

        Vector3 pos = nachbar.position;
        host.Run("click " + Platte + "GruppeHoch/ButtonHochVerschieben", "click " + Platte + "GruppeLinks/ButtonLinks+", "click " + Platte + "ButtonDrehen90");
        Assert.Equal(pos.y + 20f, nachbar.position.y, 3);
        Assert.Equal(40f, nachbar.localScale.x, 3);
        Assert.Equal(90f, nachbar.eulerAngles.y, 2);
        host.Run("click " + Platte + "GruppeRunter/ButtonRunterKameraDrehen");
        Transform kamera = host.Find("Stillstandskamera").transform;
        Assert.Equal(nachbar.position.x, kamera.position.x, 2);
        Assert.True(kamera.position.y > nachbar.position.y + 50f);

        // Docking: a second plate made while the first is in view, moved off to the left, docks
        // to the first's west side once the dock button comes free.
        host = ImBaumodus();
        platte = NeuePlatte(host);
        host.Run("click " + Platte + "ButtonFertig", "click " + Bauen + "ButtonBauplatte", "frames 100");
        Transform zweite = NeuePlatte(host);
        host.Run("click " + Platte + "GruppeLinks/ButtonLinksVerschieben", "click " + Platte + "GruppeLinks/ButtonLinksVerschieben",
            "click " + Platte + "GruppeLinks/ButtonLinksVerschieben", "frames 30", "click " + Platte + "GruppeRechts/ButtonRechtsAndocken");
        Assert.Equal(platte.position.x - 20f, zweite.position.x, 3);
        Assert.Equal(platte.position.z, zweite.position.z, 3);
    }

    // A house's ceiling shrunk at the front leaves the front wall's top free; a new plate moved over
    // that wall, picked itself (no plate in view), docks down into the ceiling with the floor's size.
    // A wall then built on that ceiling (now a container) opens storey 2, and a plate docked onto it
    // the same way takes the size of a ceiling plate below.
    [Fact]
    public void PlatesDockedOntoStoreyWallsTakeTheSizeFromBelow()
    {
        Host host = SandboxBauTests.MitHaus();
        string output = SandboxBauTests.Anwaehlen(host, 1); // the roof, taken off
        output += host.Run("click " + Objekt + "GruppeVertikal/ButtonDach", "frames 2",
            "click InaktivierbareObjekte/MenueDachBearbeiten/VerschiebbarerBereich/ButtonAllesLoeschen", "frames 5", "key UpArrow 30");
        output += SandboxBauTests.Anwaehlen(host, 1); // the ceiling
        output += host.Run("click " + Objekt + "GruppeVertikal/ButtonBauplatte", "frames 130",
            "click " + Bearbeiten + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonMenue", "frames 2");
        for (int i = 0; i < 6; i++) output += host.Run("click " + Platte + "GruppeVorne/ButtonVorne-", "frames 1");
        output += host.Run("click " + Platte + "GruppeRunter/ButtonRunterKameraDrehen", "frames 1", "click " + Platte + "ButtonFertig", "frames 2",
            "click " + Bauen + "ButtonBauplatte", "frames 1");
        Transform platte = NeuePlatte(host);
        output += host.Run("frames 100", "click " + Platte + "GruppeVorne/ButtonVorneVerschieben", "frames 1", "click " + Platte + "GruppeVorne/ButtonVorneVerschieben", "frames 1",
            "click " + Platte + "GruppeRunter/ButtonRunterKameraDrehen", "frames 2", "mouse 0 0 1", "frames 100", "click " + Platte + "GruppeRunter/ButtonRunterAndocken", "frames 2");

        Assert.DoesNotContain("exception:", output);
        Assert.Equal("Decke1", platte.parent.parent.name); // in the ceiling's new container
        Assert.Equal(host.Find("InstObjekte/Haeuser/Haus1/Fundament/BauplatteFundament").transform.localScale, platte.localScale);

        output += host.Run("click " + Platte + "ButtonFertig", "frames 2", "mouse 0 0 0", "click " + Bauen + "ButtonMauerBauen", "frames 2", "click " + Auswahl + "ButtonNeu", "frames 5",
            "set InaktivierbareObjekte/MenueWand/VerschiebbarerBereichWand/GruppeBreite/InputField 4",
            "click InaktivierbareObjekte/MenueWand/VerschiebbarerBereichWand/ButtonFertig", "frames 150", "click " + Bauen + "ButtonBauplatte", "frames 1");
        Transform zweite = NeuePlatte(host);
        output += host.Run("frames 100", "click " + Platte + "GruppeVorne/ButtonVorneVerschieben", "frames 1",
            "click " + Platte + "GruppeRunter/ButtonRunterKameraDrehen", "frames 2", "mouse 0 0 1", "frames 100", "click " + Platte + "GruppeRunter/ButtonRunterAndocken", "frames 2");
        Assert.DoesNotContain("exception:", output);
        Assert.Equal("Decke2", zweite.parent.name);
        Assert.Equal(host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage1/Decke1/Container1/BauplatteDecke1").transform.localScale, zweite.localScale);
    }

    // A new plate, done, picked with the right mouse button from in front and a little above, the
    // pointer set on its top, and its edit menu opened from the object menu.
    static Transform PlatteImObjektmenue(Host host)
    {
        Transform platte = NeuePlatte(host);
        host.Run("frames 100", "click " + Platte + "GruppeVorne/ButtonVorneKameraDrehen", "click " + Platte + "ButtonFertig",
            "axis Mouse Y -2.7", "frames 1", "axis Mouse Y 0", "mouse 0 0 1", "mouse 0 0 0",
            "click " + Objekt + "ButtonZeiger", "click " + Objekt + "GruppeVertikal/ButtonBauplatte", "frames 2");
        return platte;
    }

    const string Einpassen = "click " + Bearbeiten + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonBauplatteEinpassen";

    // Fitting: a plate is fitted onto a picked one at the pointer (grid 2), in full size
    // where nothing is beside it; moved off to the front, a second one fitted behind it fills the
    // gap up to it.
    [Fact]
    public void FittedPlateFillsTheGapUpToItsNeighbour()
    {
        Host host = ImBaumodus();
        Transform platte = PlatteImObjektmenue(host);
        Vector3 zeiger = host.Get<DalvoZo>("Stillstandskamera").GetZeiger();
        host.Run(Einpassen, "frames 5");
        Transform erste = host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>()[1].transform;
        Assert.Equal(new Vector3(Mathf.Round(zeiger.x / 2f) * 2f, erste.position.y, Mathf.Round(zeiger.z / 2f) * 2f), erste.position);
        Assert.True(erste.position.y - erste.localScale.y / 2f >= platte.position.y + platte.localScale.y / 2f);
        Assert.Equal(platte.localScale, erste.localScale);

        host.Run("click " + Platte + "GruppeVorne/ButtonVorneVerschieben", "click " + Platte + "GruppeVorne/ButtonVorneVerschieben",
            "click " + Platte + "GruppeVorne/ButtonVorneVerschieben", "click " + Platte + "ButtonFertig", "frames 100",
            "mouse 0 0 1", "mouse 0 0 0", "click " + Objekt + "ButtonZeiger", "mouse 0 0 1", "mouse 0 0 0",
            "click " + Objekt + "GruppeVertikal/ButtonBauplatte", "frames 2", Einpassen, "frames 5");
        Transform zweite = host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>()[2].transform;
        Assert.True(zweite.position.z < erste.position.z);
        Assert.Equal(erste.position.z - erste.localScale.z / 2f, zweite.position.z + zweite.localScale.z / 2f, 2);
    }

    // From the plate's edit menu the castle house file is loaded at the pointer on the
    // plate, and (on a fresh plate) a straight rail network is started on the plate's top.
    [Fact]
    public void HouseAndRailNetworkArePlacedOnThePlate()
    {
        Host host = ImBaumodus();
        PlatteImObjektmenue(host);
        Vector3 zeiger = host.Get<DalvoZo>("Stillstandskamera").GetZeiger();
        host.Run("click " + Bearbeiten + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu",
            "click " + Bearbeiten + "GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonHausNeu",
            "click InaktivierbareObjekte/UntermenueHaeuseruebersicht/VerschiebbarerBereich/HaeuserUebersicht/VerschiebbarerBereichHaeuser/ButtonBurg",
            "click InaktivierbareObjekte/MenueNachladen/VerschiebbarerBereich/ButtonFertig", "frames 30");
        RasterObjekte.Bauplatte[] platten = host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>();
        Assert.Equal(2, platten.Length);
        Transform haus = platten[1].transform;
        Assert.Equal(new Vector3(40f, 10f, 60f), haus.localScale);
        Assert.Equal(zeiger.x, haus.position.x, 2);
        Assert.Equal(zeiger.z, haus.position.z, 2);

        host = ImBaumodus();
        Transform platte = PlatteImObjektmenue(host);
        host.Run("click " + Bearbeiten + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu",
            "click " + Bearbeiten + "GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonSchienensystemNeu",
            "click InaktivierbareObjekte/UntermenueSchienensystem/VerschiebbarerBereich/SchienensystemUebersicht/VerschiebbarerBereichSchienensystem/ButtonGeradeSchiene", "frames 2");
        RasterObjekte.Schiene schiene = host.Find("InstObjekte/SchienenNetz1").GetComponentInChildren<RasterObjekte.Schiene>();
        Assert.Equal(platte.position.x, schiene.transform.position.x, 3);
        Assert.Equal(platte.position.z, schiene.transform.position.z, 3);
        Assert.Equal(platte.position.y + platte.localScale.y / 2 + 1f, schiene.transform.position.y, 3);
    }

    const string Legen = "InaktivierbareObjekte/MenueSchienenLegen/VerschiebbarerBereich/";
    const string Richtung = "InaktivierbareObjekte/MenueSchieneFortsetzen/VerschiebbarerBereich/";
    const string Mehr = "InaktivierbareObjekte/MenueSchieneMehr/VerschiebbarerBereich/";

    // A click on a track menu, then the frame in which the network acts on it.
    static string K(string pfad) { return "click " + pfad + "\nframes 1"; }

    // A new plate seen from above, done; the build menu's rail window starts a straight network there.
    static Transform NetzAufPlatte(Host host)
    {
        Transform platte = NeuePlatte(host);
        host.Run("frames 100", "click " + Platte + "GruppeRunter/ButtonRunterKameraDrehen", "click " + Platte + "ButtonFertig", "frames 2",
            "mouse 0 0 0", "click " + Bauen + "ButtonSchienenLegen", "frames 1", "gui Gerade Schiene legen", "frames 2", K(Legen + "ButtonSchieneLegen"));
        return platte;
    }

    static RasterObjekte.Schiene[] Stuecke(Host host)
    {
        return host.Find("InstObjekte/SchienenNetz1").GetComponentsInChildren<RasterObjekte.Schiene>();
    }

    // A plate's edit menu is opened again by look, the plate moved up and the change
    // committed; a second plate falls once its gravity is on and is deleted; after a reset the log
    // rebuilds the first plate and replays its change, and nothing of the deleted one; a plate is
    // painted red.
    [Fact]
    public void PlateChangeIsReplayedGravityDropsDeleteRemovesAndPaintColours()
    {
        Host host = ImBaumodus();
        Transform platte = NeuePlatte(host);
        host.Run("click " + Platte + "ButtonFertig", "click " + Bauen + "ButtonBauplatte", "click " + Auswahl + "ButtonSelect",
            "click InaktivierbareObjekte/UntermenueBauplatteBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMenue",
            "click " + Platte + "GruppeHoch/ButtonHochVerschieben", "click " + Platte + "ButtonFertig");
        float y = platte.position.y;

        host.Run("click " + Bauen + "ButtonBauplatte", "frames 100");
        Transform zweite = NeuePlatte(host);
        Assert.NotSame(platte, zweite);
        float y2 = zweite.position.y;
        host.Run("set " + Platte + "GravitationEin true", "frames 60");
        Assert.True(zweite.position.y < y2 - 2f);
        host.Run("click " + Platte + "ButtonAllesLoeschen", "frames 2");
        Assert.Single(host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>());

        host.Run("click " + Bauen + "ButtonBatch", "click " + Batch + "ButtonReset", "frames 10", "click " + Batch + "ButtonStepForward", "frames 2");
        Transform neu = host.Find("InstObjekte").GetComponentInChildren<RasterObjekte.Bauplatte>().transform;
        Assert.Equal(y - 20f, neu.position.y, 3);
        host.Run("click " + Batch + "ButtonStepForward", "frames 2", "click " + Batch + "ButtonStepForward", "frames 2", "click " + Batch + "ButtonStepForward", "frames 2");
        Assert.Equal(y, neu.position.y, 3);
        Assert.Single(host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>());

        // Painting, from the edit menu opened through the object menu: red, then the plate.
        host = ImBaumodus();
        platte = PlatteImObjektmenue(host);
        host.Run("click " + Bearbeiten + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonMalen", "frames 2",
            "click InaktivierbareObjekte/MenueFarbauswahl/VerschiebbarerBereichMalen/ButtonRot",
            "click InaktivierbareObjekte/UntermenueAuswahlObjektBearbeiten/VerschiebbarerBereich/ButtonPSelektObj");
        Assert.Equal(matTyp.rot, platte.GetComponent<MatScript>().getMatAct());
    }

    // Stair hole: a new stair from the plate's edit menu cuts its hole, the plate split into
    // four around it; the stair runs into the plate's own strip in front (no floor), and declining to
    // build anyway closes the hole again.
    [Fact]
    public void StairHoleSplitsThePlateAndDecliningClosesIt()
    {
        Host host = ImBaumodus();
        Transform platte = PlatteImObjektmenue(host);
        Vector3 pos = platte.position, groesse = platte.localScale;
        host.Run("click " + Bearbeiten + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu",
            "click " + Bearbeiten + "GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonTreppeNeu", "frames 3",
            "click InaktivierbareObjekte/MenueTreppe/VerschiebbarerBereich/ButtonFertig", "frames 3");
        RasterObjekte.Bauplatte[] teile = host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>();
        Assert.Equal(4, teile.Length);
        float flaeche = 0f;
        foreach (RasterObjekte.Bauplatte t in teile) flaeche += t.transform.localScale.x * t.transform.localScale.z;
        Assert.Equal(groesse.x * groesse.z - 8f * 10f, flaeche, 2); // a hole of 4 x 5 grid cells of 2
        Assert.Equal("Boden nicht gefunden. Soll die Treppe dennoch gebaut werden?",
            host.Get<UnityEngine.UI.Text>("InaktivierbareObjekte/CheckBoxUI/VerschiebbarerBereich/Rahmen/Rahmen2/Infotext2").text);

        host.Run("click InaktivierbareObjekte/CheckBoxUI/VerschiebbarerBereich/MBButtonNein", "frames 3");
        Assert.Single(host.Find("InstObjekte").GetComponentsInChildren<RasterObjekte.Bauplatte>());
        Assert.Equal(pos, platte.position);
        Assert.Equal(groesse, platte.localScale);
    }

    // Above a plate the build menu's rail window starts a straight network; pieces follow
    // straight, in a curve, up and down; the last is taken back; a switch, a straight and a signal
    // follow; laying jumps to the next open end; it pauses and resumes from the rail window; buffer
    // stops close every open end and the network is finished. A second network is deleted.
    [Fact]
    public void TrackNetworkIsLaidSwitchedSignalledClosedAndFinished()
    {
        Host host = ImBaumodus();
        Transform platte = NetzAufPlatte(host);
        Assert.Equal(platte.position.y + platte.localScale.y / 2 + 1f, Stuecke(host)[0].transform.position.y, 3);

        host.Run(K(Richtung + "geradeaus"), K(Richtung + "nachRechts"), K(Richtung + "hoch"), K(Richtung + "runter"));
        RasterObjekte.Schiene[] s = Stuecke(host);
        Assert.Equal(5, s.Length);
        Assert.Equal(RasterObjekte.schieneTyp.gebogen, s[2].typSchiene);
        Assert.True(s[4].transform.position.y > s[2].transform.position.y);
        host.Run(K(Legen + "ButtonZurueck"), K(Legen + "ButtonMehr"), K(Mehr + "ButtonWeicheRechts"),
            K(Legen + "ButtonSchieneLegen"), K(Richtung + "geradeaus"), K(Legen + "ButtonMehr"), K(Mehr + "ButtonSignalVorwaerts"));
        s = Stuecke(host);
        Assert.Equal(6, s.Length);
        Assert.Equal(RasterObjekte.schieneTyp.Weiche, s[4].typSchiene);
        Assert.Single(Object.FindObjectsOfType<Signal>());
        host.Run(K(Mehr + "ButtonAuswaehlenOffen"), K(Legen + "ButtonSchieneLegen"), K(Richtung + "geradeaus"));
        s = Stuecke(host);
        Assert.True(Vector3.Distance(s[6].transform.position, s[5].transform.position) > 15f);

        host.Run(K(Legen + "ButtonUnterbrechen"), "click " + Bauen + "ButtonSchienenLegen", "frames 1", "gui Schienenbau fortsetzen", "frames 1",
            "gui SchienenNetz1", "frames 1", K(Legen + "ButtonMehr"), K(Mehr + "ButtonAbschliessen"));
        Assert.Equal(3, System.Array.FindAll(Stuecke(host), x => x.typSchiene == RasterObjekte.schieneTyp.Prellbock).Length);
        host.Run(K(Legen + "ButtonFertig"), "frames 2");
        Assert.False(host.Find("InaktivierbareObjekte/MenueSchienenLegen").activeSelf);

        host = ImBaumodus();
        NetzAufPlatte(host);
        host.Run(K(Legen + "ButtonLoeschen"));
        Assert.Null(host.Find("InstObjekte/SchienenNetz1"));
    }

    // A wall from the build menu is stacked of stones on the half-stone grid, seated on the ground; a
    // stone picked by look opens its menu, which paints it red, and again, which deletes it.
    [Fact]
    public void WallStonesSitOnTheGridAndAStoneIsDeletedFromItsMenu()
    {
        Host host = SandboxBauTests.Bauen();
        host.Run("click " + Bauen + "ButtonMauerBauen", "frames 2", "click " + Auswahl + "ButtonNeu", "frames 5",
            "click InaktivierbareObjekte/MenueWand/VerschiebbarerBereichWand/ButtonFertig", "frames 120");
        RasterObjekte.Wuerfel2[] steine = host.Find("InstObjekte/Wand2").GetComponentsInChildren<RasterObjekte.Wuerfel2>();
        float unten = float.MaxValue;
        foreach (RasterObjekte.Wuerfel2 w in steine)
        {
            Assert.Equal(Mathf.Round(w.transform.position.x / 10f) * 10f, w.transform.position.x, 2); // rows in half-stone bond
            unten = Mathf.Min(unten, w.transform.position.y);
        }
        Assert.Equal(10f, unten, 3);

        SandboxBauTests.Anwaehlen(host, 5);
        DalvoZo kamera = host.Get<DalvoZo>("Stillstandskamera");
        Physics.Raycast(kamera.transform.position, kamera.transform.forward, out RaycastHit blick);
        GameObject stein = blick.collider.gameObject;
        string menue = "click InaktivierbareObjekte/UntermenueWuerfelObjektBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/";
        host.Run("click " + Objekt + "GruppeVertikal/ButtonWuerfel", "frames 2", menue + "ButtonMalen", "frames 2",
            "click InaktivierbareObjekte/MenueFarbauswahl/VerschiebbarerBereichMalen/ButtonRot",
            "click InaktivierbareObjekte/UntermenueAuswahlObjektBearbeiten/VerschiebbarerBereich/ButtonPSelektObj", "frames 2");
        Assert.Equal(matTyp.rot, stein.GetComponent<MatScript>().getMatAct());
        host.Run("click " + Objekt + "GruppeVertikal/ButtonWuerfel", "frames 2", menue + "ButtonDelete", "frames 2");
        Assert.Equal(steine.Length - 1, host.Find("InstObjekte/Wand2").GetComponentsInChildren<RasterObjekte.Wuerfel2>().Length);
        Assert.True(stein == null);
    }

    // Stone physics: a wall built on a plate in the air; once the plate's gravity is on, the
    // falling plate gives every stone a body, the stones fall onto the ground, the plate and each
    // other, rest there (not inside one another) and, asleep, lose it.
    [Fact]
    public void StonesOfAWallOnAFallingPlateFallAndSettle()
    {
        Host host = ImBaumodus();
        NeuePlatte(host);
        host.Run("click " + Platte + "ButtonFertig", "frames 2", "click " + Bauen + "ButtonMauerBauen", "frames 2", "click " + Auswahl + "ButtonNeu", "frames 5",
            "click InaktivierbareObjekte/MenueWand/VerschiebbarerBereichWand/ButtonFertig", "frames 120");
        RasterObjekte.Wuerfel2[] steine = host.Find("InstObjekte/Wand2").GetComponentsInChildren<RasterObjekte.Wuerfel2>();
        Assert.True(steine[0].transform.position.y > 200f);
        host.Run("click " + Bauen + "ButtonBauplatte", "click " + Auswahl + "ButtonSelect",
            "click InaktivierbareObjekte/UntermenueBauplatteBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMenue", "frames 2",
            "set " + Platte + "GravitationEin true", "frames 100");
        Assert.All(steine, x => Assert.NotNull(x.GetComponent<Rigidbody>()));
        host.Run("frames 600");
        Assert.All(steine, x => Assert.InRange(x.transform.position.y, 9.9f, 210f));
        Bounds[] kisten = System.Array.ConvertAll(steine, x => { Bounds b = x.GetComponent<Collider>().bounds; b.Expand(-0.1f); return b; });
        Assert.All(kisten, a => Assert.Single(kisten, b => a.Intersects(b)));
        Assert.All(steine, x => Assert.Null(x.GetComponent<Rigidbody>()));
    }

    // A piece of a paused network, picked by look (mouse released, tilted down), opens its
    // track menu, which puts a signal on it; after a reset the log's steps bring the signal back.
    [Fact]
    public void TrackPieceMenuSetsASignalThatIsReplayed()
    {
        Host host = ImBaumodus();
        NetzAufPlatte(host);
        host.Run(K(Richtung + "geradeaus"), K(Legen + "ButtonUnterbrechen"),
            "click " + Objekt + "ButtonMouseRel", "frames 300", "axis Mouse Y -9", "frames 2", "axis Mouse Y 0", "mouse 0 0 1", "mouse 0 0 0",
            "click " + Objekt + "GruppeVertikal/ButtonSchiene");
        Assert.Equal("Schiene1Ori:", host.Get<UnityEngine.UI.Text>("InaktivierbareObjekte/MenueSchiene/VerschiebbarerBereich/TextNameSchiene").text);
        host.Run(K("InaktivierbareObjekte/MenueSchiene/VerschiebbarerBereich/GruppeSchiene/ButtonSignalVorwaerts"),
            K("InaktivierbareObjekte/MenueSchiene/VerschiebbarerBereich/ButtonSchliessen"));
        Assert.Single(Object.FindObjectsOfType<Signal>());

        host.Run("click " + Bauen + "ButtonBatch", "click " + Batch + "ButtonReset", "frames 10");
        Assert.Empty(Object.FindObjectsOfType<Signal>());
        for (int i = 0; i < 6; i++) host.Run(K(Batch + "ButtonStepForward"));
        Assert.Single(Object.FindObjectsOfType<Signal>());
    }
}
