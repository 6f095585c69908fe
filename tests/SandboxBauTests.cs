// The sandbox's building part: houses, walls, roofs, storeys, plants, groups, bombs and the
// Inaktiv registry, each through the build camera's menus as a user works them.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test makes its own Host, so nothing carries over between tests. The internal static helpers
/// build on one another: Bauen boots into the build camera, HausAnfangen opens the house menu,
/// MitHaus finishes a default house, and Anwaehlen selects whatever the camera now sees.
/// GruppeMitHaus adds a group around a house.
/// </summary>
public class SandboxBauTests
{
    /// <summary>
    /// Every menu path given to click or set starts with this root object's name, so a renamed root
    /// would break every command in the file.
    /// </summary>
    const string Menues = "InaktivierbareObjekte/";
    /// <summary>
    /// The house menu's scroll area, where tests press the storey button and Fertig; HausAnfangen
    /// must have opened the menu first.
    /// </summary>
    const string HausMenue = Menues + "MenueHaus/VerschiebbarerBereichHaus/";

    // Boot, take off (the main menu comes once the plane flies level), then "Bauen": the build camera.
    internal static Host Bauen()
    {
        // Only a scene name is given here; the scenario test further down also passes a directory,
        // which the Host reads Szenario.txt from.
        Host host = new Host("SzeneMinimiert");
        // The three commands run in order within one call. The short wait after the click gives
        // the switch to the build camera a few frames before the caller sends its next commands.
        host.Run("frames 3000", "click " + Menues + "MenueHauptmenue/ButtonBauen", "frames 5");
        return host;
    }

    // Build menu → ready-made → houses → house 1: the house menu opens.
    internal static string HausAnfangen(Host host)
    {
        // This path serves both as a button and as the prefix of the house overview, since that
        // overview sits beneath the houses button.
        string fertigbau = Menues + "UntermenueFertigbau/VerschiebbarerBereich/ButtonHaeuser";
        // The Run output is returned so callers can append it to their own and check it once for
        // "exception:" at the end.
        return host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonFertigbau", "frames 2",
            "click " + fertigbau, "frames 2",
            "click " + fertigbau + "/HaeuserUebersicht/VerschiebbarerBereichHaeuser/ButtonHaus1", "frames 3");
    }

    // A house of one storey, built with the menu's defaults.
    internal static Host MitHaus()
    {
        Host host = Bauen();
        HausAnfangen(host);
        // 120 frames pass after Fertig before the helper returns; callers then look up
        // InstObjekte/Haeuser/Haus1 directly, so the house must exist by then.
        host.Run("click " + HausMenue + "ButtonFertig", "frames 120");
        return host;
    }

    // The camera looks at what was just built: tilt it down a few frames, pick the first object on
    // its line of sight (right click) and open that object's menu (left click).
    internal static string Anwaehlen(Host host, int neigen)
    {
        // neigen is the number of frames Mouse Y is held at -1, so a larger value tilts further
        // down: tests pass 1 to reach the roof or ceiling, 2 for a wall stone of the house and 5
        // for a freestanding wall. The axis goes back to 0 before the clicks, so the view stops
        // moving while the pick is made.
        return host.Run("axis Mouse Y -1", "frames " + neigen, "axis Mouse Y 0", "mouse 0 0 1", "mouse 0 0 0", "frames 2");
    }

    [Fact]
    public void HouseMenuBuildsStoreysWallsCeilingsAndRoof()
    {
        Host host = Bauen();
        string output = HausAnfangen(host);
        // Pressing Etagen+ once before Fertig gives the house a second storey, which is the Etage2
        // the asserts below look up.
        output += host.Run("click " + HausMenue + "GruppeEtagen/ButtonEtagen+", "click " + HausMenue + "ButtonFertig", "frames 120");

        // Every test checks the whole collected output this way, so an exception logged at any
        // step of the sequence fails it.
        Assert.DoesNotContain("exception:", output);
        // Each storey is expected to have four walls as children of its Waende object.
        Assert.Equal(4, host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage2/Waende").transform.childCount);
        Assert.NotNull(host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage2/Decke2/BauplatteDecke2"));
        Assert.NotNull(host.Find("InstObjekte/Haeuser/Haus1/Daecher/Dach1/Dachstuhl"));
        Assert.Null(host.Find("InstObjekte/Haeuser/___Haus1"));
    }

    [Fact]
    public void PlacedHouseMovesTurnsAndIsCopiedEast()
    {
        Host host = MitHaus();
        string bearbeiten = Menues + "MenueHausBearbeiten/VerschiebbarerBereichHaus/";
        // The Transform is read once before editing and checked again afterwards, so the asserts
        // prove that the same house was moved and turned rather than rebuilt.
        Transform haus = host.Find("InstObjekte/Haeuser/Haus1").transform;
        Vector3 vorher = haus.position;
        // Two frames of tilt bring a wall stone of the house into view, so the object menu offers
        // ButtonHaus.
        string output = Anwaehlen(host, 2);
        // The order is turn, choose east, copy, confirm the copy and wait 200 frames, then move
        // north and finish. The copy is therefore made before the move north.
        output += host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonHaus", "frames 2",
            "click " + bearbeiten + "GruppeDrehen/VBGruppeDrehen/ButtonWinkel+", "frames 2",
            "set " + bearbeiten + "GruppeKopieren/GruppeKopierrichtung/ToggleOst true",
            "click " + bearbeiten + "GruppeKopieren/ButtonKopieren", "frames 2",
            "click " + bearbeiten + "GruppeKopieren/ButtonFertig", "frames 200",
            "click " + bearbeiten + "GruppeVerschieben/ButtonVerschiebenNord", "frames 2",
            "click " + bearbeiten + "ButtonFertig", "frames 5");

        Assert.DoesNotContain("exception:", output);
        // Moving north shows up as a larger z.
        Assert.True(haus.position.z > vorher.z);
        Assert.NotEqual(0f, haus.eulerAngles.y);
        Transform kopie = host.Find("InstObjekte/Haeuser/Haus2").transform;
        // The copy is expected exactly 100 units east of the house's starting x, to two decimals:
        // a house starting at x = 10 must have its copy at x = 110.00.
        Assert.Equal(vorher.x + 100f, kopie.position.x, 2);
        // The copy must carry full walls, not just an empty shell: four on its first storey.
        Assert.Equal(4, kopie.Find("Etagen/Etage1/Waende").childCount);
    }

    [Fact]
    public void WallFromTheBuildMenuTakesAWindowCutIntoItsStones()
    {
        Host host = Bauen();
        // Creates a new wall with the wall menu's defaults; no width or height is set here.
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonMauerBauen", "frames 2",
            "click " + Menues + "UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 5",
            "click " + Menues + "MenueWand/VerschiebbarerBereichWand/ButtonFertig", "frames 120");
        // The new wall is looked up as Wand2, so the test depends on that name being the first
        // free one in this scene.
        Transform wand = host.Find("InstObjekte/Wand2").transform;
        // Stones are counted before the window goes in so they can be compared with the count
        // afterwards.
        int steine = wand.GetComponentsInChildren<RasterObjekte.Wuerfel2>().Length;

        // Five frames of tilt are needed to bring this freestanding wall into view, more than for
        // the house.
        output += Anwaehlen(host, 5);
        output += host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonWand", "frames 2",
            "click " + Menues + "UntermenueWandObjektBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonFenster", "frames 2",
            "click " + Menues + "MenueFensterUebersicht/VerschiebbarerBereich/RahmenVerschiebebereich/VerschiebbarerBereichFenster/ButtonFenster1", "frames 3",
            "click " + Menues + "MenueFenster/VerschiebbarerBereich/ButtonFertig", "frames 5");

        Assert.DoesNotContain("exception:", output);
        // A wall of more than 100 stones makes sure the drop checked below comes from the window
        // and not from an almost empty wall.
        Assert.True(steine > 100);
        Assert.NotNull(wand.Find("Fenster/Fenster1"));
        // Fewer Wuerfel2 after placing the window shows that the cut took stones out of the wall.
        Assert.True(wand.GetComponentsInChildren<RasterObjekte.Wuerfel2>().Length < steine);
    }

    // "Alles löschen" while the window is still being placed takes it away, closes its menu and gives
    // the mouse back: the camera turns with it again.
    [Fact]
    public void WindowDeletedWhilePlacedGivesTheMouseBack()
    {
        Host host = Bauen();
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonMauerBauen", "frames 2",
            "click " + Menues + "UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 5",
            "click " + Menues + "MenueWand/VerschiebbarerBereichWand/ButtonFertig", "frames 120");
        output += Anwaehlen(host, 5);
        output += host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonWand", "frames 2",
            "click " + Menues + "UntermenueWandObjektBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonFenster", "frames 2",
            "click " + Menues + "MenueFensterUebersicht/VerschiebbarerBereich/RahmenVerschiebebereich/VerschiebbarerBereichFenster/ButtonFenster1", "frames 3",
            "click " + Menues + "MenueFenster/VerschiebbarerBereich/ButtonAllesLoeschen", "frames 2");
        // The yaw is read only after the window is deleted, so the comparison below measures the
        // mouse turn alone.
        Transform kamera = host.Find("Stillstandskamera").transform;
        float winkel = kamera.eulerAngles.y;
        // Mouse X is held at 36 for a single frame and then reset. If the mouse were still bound
        // to placing the window, the yaw would stay the same and the last assert would fail.
        output += host.Run("axis Mouse X 36", "frames 1", "axis Mouse X 0", "frames 1");

        Assert.DoesNotContain("exception:", output);
        Assert.Null(host.Find("InstObjekte/Wand2/Fenster/Fenster1"));
        Assert.False(host.Find(Menues + "MenueFenster").activeSelf);
        // The angles must differ when rounded to one decimal.
        Assert.NotEqual(winkel, kamera.eulerAngles.y, 1);
    }

    // A wall 9 wide and 6 high steps in by half a stone a side each row (9, 8 .. 4 stones:
    // the wall code's stepped wall) unless "Senkrecht" is on: then its rows alternate 9 whole stones
    // and 8 with a half stone at each end, all as wide as the first.
    [Fact]
    public void WallWithSenkrechtIsBuiltStraightUpInABond()
    {
        Host host = Bauen();
        string wand = Menues + "MenueWand/VerschiebbarerBereichWand/";
        // Width 9 and height 6 are typed into the input fields as text, and the Senkrecht toggle
        // is switched on before Fertig.
        host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonMauerBauen", "frames 2",
            "click " + Menues + "UntermenueAuswahl/VerschiebbarerBereich/ButtonNeu", "frames 5",
            "set " + wand + "GruppeBreite/InputField 9", "set " + wand + "GruppeHoehe/InputField 6", "set " + wand + "ToggleSenkrecht true",
            "click " + wand + "ButtonFertig", "frames 150");
        // Colliders are grouped by their centre height rounded to a whole number, so each row of
        // stones becomes one group, ordered from the bottom up. The LOD1Wand collider is left out
        // so that only stones are counted.
        System.Linq.IGrouping<float, BoxCollider>[] reihen = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.GroupBy(
            System.Linq.Enumerable.Where(host.Find("InstObjekte/Wand2/WandRohbau2").GetComponentsInChildren<BoxCollider>(), c => c.name != "LOD1Wand"), // the stones
            c => Mathf.Round(c.bounds.center.y)), g => g.Key));

        // Counting colliders: a row of 9 whole stones gives 9, and a row of 8 whole stones plus
        // two half stones gives 10. The bottom row is expected to be a 9.
        Assert.Equal(new[] { 9, 10, 9, 10, 9, 10 }, System.Array.ConvertAll(reihen, r => System.Linq.Enumerable.Count(r)));
        // Each row is compared with the bottom row, so a row that steps in by half a stone would
        // fail either the min or the max check.
        foreach (var reihe in reihen)
        {
            // A precision of 0 means the left edges must agree when rounded to whole units; the
            // next line checks the right edges the same way.
            Assert.Equal(System.Linq.Enumerable.Min(reihen[0], c => c.bounds.min.x), System.Linq.Enumerable.Min(reihe, c => c.bounds.min.x), 0);
            Assert.Equal(System.Linq.Enumerable.Max(reihen[0], c => c.bounds.max.x), System.Linq.Enumerable.Max(reihe, c => c.bounds.max.x), 0);
        }
    }

    [Fact]
    public void RoofComesOffAStoreyIsCopiedOnTopAndARoofGoesOnAPlate()
    {
        Host host = MitHaus();
        string objekt = Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/";
        string etage = Menues + "UntermenueEtageObjektBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/";
        string platte = Menues + "UntermenueBauplatteObjektBearbeiten/VerschiebbarerBereich/";
        string output = Anwaehlen(host, 1); // the roof
        // Alles Löschen on the roof menu removes the whole roof; the UpArrow command follows
        // before the next pick.
        output += host.Run("click " + objekt + "ButtonDach", "frames 2",
            "click " + Menues + "MenueDachBearbeiten/VerschiebbarerBereich/ButtonAllesLoeschen", "frames 5", "key UpArrow 30");
        Transform haus = host.Find("InstObjekte/Haeuser/Haus1").transform;
        // Daecher has no children left, so the roof really went away before the storey is copied.
        Assert.Equal(0, haus.Find("Daecher").childCount);

        output += Anwaehlen(host, 1); // now the ceiling below
        // The storey is copied and confirmed with a 200 frame wait. The plate menu then opens on
        // the same selection, and a new roof is placed from it.
        output += host.Run("click " + objekt + "ButtonEtage", "frames 2", "click " + etage + "ButtonCopy", "frames 5",
            "click " + etage + "ButtonAbschliessen", "frames 200",
            "click " + objekt + "ButtonBauplatte", "frames 130", // its buttons come free after 2 s
            "click " + platte + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu", "frames 2",
            "click " + platte + "GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonDachNeu", "frames 3",
            "click " + Menues + "MenueDach/VerschiebbarerBereich/ButtonFertig", "frames 10");

        Assert.DoesNotContain("exception:", output);
        // The copied storey, Etage2, keeps four walls like the original.
        Assert.Equal(4, haus.Find("Etagen/Etage2/Waende").childCount);
        // The new storey's ceiling plate lies more than 10 units above the first one's, which
        // shows the copy sits on top of it.
        Assert.True(haus.Find("Etagen/Etage2/Decke2").GetChild(0).position.y > haus.Find("Etagen/Etage1/Decke1").GetChild(0).position.y + 10f);
        // The new roof must have a mesh assigned, not just an empty object.
        Assert.NotNull(haus.Find("Daecher").GetChild(0).GetComponent<MeshFilter>().sharedMesh);
    }

    [Fact]
    public void ObjectMenuOfAStoneThenTheWallIsPaintedAndTheStoneClearedAway()
    {
        Host host = MitHaus();
        string bauen = "click " + Menues + "MenueBauen/Verschiebebereich/";
        string auswahl = "click " + Menues + "UntermenueAuswahlBearbeiten/VerschiebbarerBereich/";
        string output = Anwaehlen(host, 2);
        // The object menu's buttons are expected in this order, from the stone itself out to the
        // house that contains it.
        Transform knoepfe = host.Find(Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal").transform;
        Assert.Equal(new[] { "ButtonWuerfel", "ButtonWand", "ButtonEtage", "ButtonHaus" },
            new[] { knoepfe.GetChild(0).name, knoepfe.GetChild(1).name, knoepfe.GetChild(2).name, knoepfe.GetChild(3).name });
        DalvoZo kamera = host.Get<DalvoZo>("Stillstandskamera");
        // A ray cast along the camera's view finds the stone the selection hit; its parent is
        // taken to be the wall.
        Physics.Raycast(kamera.transform.position, kamera.transform.forward, out RaycastHit blick);
        GameObject stein = blick.collider.gameObject;
        Transform wand = stein.transform.parent;

        // Malen opens the shared selection menu. Select, then red, then PRelatedObj paint the
        // selection.
        output += host.Run(bauen + "ButtonMalen", "frames 2", auswahl + "ButtonSelect", "frames 2",
            "click " + Menues + "MenueFarbauswahl/VerschiebbarerBereichMalen/ButtonRot", "frames 2", auswahl + "ButtonPRelatedObj", "frames 3");
        // Every stone of the wall must end up with the material named "rot", not just the stone
        // that was hit.
        foreach (RasterObjekte.Wuerfel2 w in wand.GetComponentsInChildren<RasterObjekte.Wuerfel2>())
            Assert.Equal("rot", w.GetComponent<Renderer>().sharedMaterial.name);

        // the shared selection menu is still open from painting: the first press closes it
        output += host.Run(bauen + "ButtonAufraeumen", "frames 2", bauen + "ButtonAufraeumen", "frames 2",
            auswahl + "ButtonSelect", "frames 2", auswahl + "ButtonPSelektObj", "frames 3");
        Assert.DoesNotContain("exception:", output);
        // This uses Unity's overloaded == on the destroyed object, which is true even though the
        // C# reference still exists. Assert.Null would not see the destruction.
        Assert.True(stein == null);
    }

    // Build menu → groups → new group, then a house: it goes into the new group.
    internal static string GruppeMitHaus(Host host)
    {
        // The group is created before the house, so the house is placed inside it.
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonGruppen", "frames 2",
            "click " + Menues + "UntermenueGruppenAuswahl/VerschiebbarerBereich/ButtonGRNeu", "frames 5");
        output += HausAnfangen(host);
        // The output of all three steps is returned joined together, so the caller can check it
        // once.
        return output + host.Run("click " + HausMenue + "ButtonFertig", "frames 120");
    }

    [Fact]
    public void NewGroupTakesTheNextHouseAndMovesAndTurnsWithIt()
    {
        Host host = Bauen();
        string gr = Menues + "MenueGruppen/VerschiebbarerBereichGR/";
        string output = GruppeMitHaus(host);
        // The path shows the house nested under Gruppe1, not directly under InstObjekte/Haeuser.
        Transform haus = host.Find("InstObjekte/Gruppen/Gruppe1/Haeuser/Haus1").transform;
        Vector3 vorher = haus.position;

        output += Anwaehlen(host, 2);
        // The forward and upward moves are clicked without frames in between. The slider is then
        // set to 90 before Fertig.
        output += host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonGruppe", "frames 2",
            "click " + gr + "GruppeVorne/ButtonVorneVerschieben", "click " + gr + "GruppeHoch/ButtonHochVerschieben", "frames 2",
            "set " + gr + "GruppeDrehen/SliderRotate 90", "frames 2", "click " + gr + "ButtonFertig", "frames 5");

        Assert.DoesNotContain("exception:", output);
        // The registry is expected to report Gruppe1 as the active group once the group menu is
        // finished.
        Assert.Equal("Gruppe1", host.Get<Inaktiv>("InaktivierbareObjekte").GetActGruppe().name);
        // Moving the group up raises the house inside it, and moving it forward changes the
        // house's z.
        Assert.True(haus.position.y > vorher.y);
        Assert.NotEqual(vorher.z, haus.position.z);
        // The 90 degree turn is checked on the group's own Transform, to one decimal.
        Assert.Equal(90f, host.Find("InstObjekte/Gruppen/Gruppe1").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void GroupIsCopiedEastThenRepeatedInALine()
    {
        Host host = Bauen();
        string gr = Menues + "MenueGruppen/VerschiebbarerBereichGR/GruppeKopieren/";
        string output = GruppeMitHaus(host);
        // Only the first house's x is kept; both later houses are measured from it.
        float x = host.Find("InstObjekte/Gruppen/Gruppe1/Haeuser/Haus1").transform.position.x;

        output += Anwaehlen(host, 2);
        // Mehr opens the further options. An east copy is made first; then ButtonMehrKop with the
        // Linear toggle repeats it.
        output += host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonGruppe", "frames 2",
            "click " + Menues + "MenueGruppen/VerschiebbarerBereichGR/ButtonMehr", "frames 2", "set " + gr + "GruppeKopierrichtung/ToggleOst true",
            "click " + gr + "ButtonKopieren", "frames 2", "click " + gr + "ButtonFertig", "frames 100",
            "click " + gr + "ButtonMehrKop", "frames 2", "set " + gr + "GruppeKopWiederholen/ToggleLinear true",
            "click " + gr + "GruppeKopWiederholen/ButtonWiederholen", "frames 2", "click " + gr + "ButtonFertig", "frames 100");

        Assert.DoesNotContain("exception:", output);
        Transform kopie = host.Find("InstObjekte/Gruppen/Gruppe2/Haeuser/Haus2").transform;
        // Numbering goes on from the original, so the copy is Gruppe2/Haus2 and the repeat is
        // Gruppe3/Haus3.
        Assert.True(kopie.position.x > x + 50f);
        Assert.Equal(4, kopie.Find("Etagen/Etage1/Waende").childCount);
        // The repeat must lie more than 50 units further east than the copy: if the copy is at x =
        // 60, the third house must be beyond x = 110.
        Assert.True(host.Find("InstObjekte/Gruppen/Gruppe3/Haeuser/Haus3").transform.position.x > kopie.position.x + 50f);
    }

    [Fact]
    public void GroupIsCopiedEastThenRepeatedInARing()
    {
        Host host = Bauen();
        string gr = Menues + "MenueGruppen/VerschiebbarerBereichGR/GruppeKopieren/";
        string output = GruppeMitHaus(host);
        Vector3 haus = host.Find("InstObjekte/Gruppen/Gruppe1/Haeuser/Haus1").transform.position;

        output += Anwaehlen(host, 2);
        // The same east copy as in the linear test, but the repeat uses the Rot toggle with 90
        // typed into the angle field.
        output += host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonGruppe", "frames 2",
            "click " + Menues + "MenueGruppen/VerschiebbarerBereichGR/ButtonMehr", "frames 2", "set " + gr + "GruppeKopierrichtung/ToggleOst true",
            "click " + gr + "ButtonKopieren", "frames 2", "click " + gr + "ButtonFertig", "frames 100",
            "click " + gr + "ButtonMehrKop", "frames 2", "set " + gr + "GruppeKopWiederholen/ToggleRot true",
            "set " + gr + "GruppeKopWiederholen/GruppeRotation/InputFieldWinkelZ 90",
            "click " + gr + "GruppeKopWiederholen/ButtonWiederholen", "frames 2", "click " + gr + "ButtonFertig", "frames 100");

        Assert.DoesNotContain("exception:", output);
        // the east copy plus a 90 degree step puts the third house due south of the first, turned a quarter
        Vector3 ring = host.Find("InstObjekte/Gruppen/Gruppe3/Haeuser/Haus3").transform.position;
        // Precision 0: the third house's x must match the first one's when rounded to whole units.
        Assert.Equal(haus.x, ring.x, 0);
        Assert.True(ring.z < haus.z - 50f);
        // The third group's own Transform carries the quarter turn, checked to one decimal.
        Assert.Equal(90f, host.Find("InstObjekte/Gruppen/Gruppe3").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void TreeAndFlowerArePlantedOnTheGroundInTheirFolders()
    {
        Host host = Bauen();
        string pflanzen = "click " + Menues + "UntermenueFertigbau/VerschiebbarerBereich/ButtonPflanzen";
        string fertigbau = "click " + Menues + "MenueBauen/Verschiebebereich/ButtonFertigbau";
        // The Fertigbau and Pflanzen buttons are pressed again before the flower, and 30 frames
        // pass after each plant is placed.
        string output = host.Run(fertigbau, "frames 2", pflanzen, "frames 2",
            pflanzen + "/PflanzenUebersicht/VerschiebbarerBereichPflanzen/ButtonBaum1", "frames 30",
            fertigbau, "frames 2", pflanzen, "frames 2",
            pflanzen + "/PflanzenUebersicht/VerschiebbarerBereichPflanzen/ButtonBlume1", "frames 30");

        Assert.DoesNotContain("exception:", output);
        // GetChild(0) throws if a folder is empty, so this line also checks that each plant landed
        // in its own folder.
        Transform baum = host.Find("InstObjekte/Pflanzen/Baeume").transform.GetChild(0);
        Transform blume = host.Find("InstObjekte/Pflanzen/Blumen").transform.GetChild(0);
        // A y of 0, to one decimal, means standing on the ground.
        Assert.Equal(0f, baum.position.y, 1);
        Assert.Equal(0f, blume.position.y, 1);
        Assert.Equal("Baum1", baum.name);
        Assert.Equal("Blume1", blume.name);
    }

    [Fact]
    public void BombFiredNowCountsDownAndLoosensTheCeiling()
    {
        Host host = MitHaus();
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonAktoren", "frames 2",
            "click " + Menues + "UntermenueAktoren/VerschiebbarerBereich/ButtonBombe", "frames 5");
        Transform bomben = host.Find("InstObjekte/ObjekteEventsteuerung/Bomben").transform;
        // Pressing ButtonBombe places exactly one bomb in the Bomben folder.
        Assert.Equal(1, bomben.childCount);
        Transform decke = host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage1/Decke1/BauplatteDecke1").transform;
        // Before the bomb goes off the ceiling plate has no Rigidbody, so the Rigidbody checked at
        // the end must come from the blast.
        Assert.Null(decke.GetComponent<Rigidbody>());

        // 420 frames are given for the countdown and the explosion.
        output += host.Run("click " + Menues + "MenueBombe/VerschiebbarerBereich/ButtonBombeVerzoegert", "frames 420");
        Assert.DoesNotContain("exception:", output);
        // The bomb removes itself once it has gone off.
        Assert.Equal(0, bomben.childCount);
        Assert.NotNull(decke.GetComponent<Rigidbody>());
    }

    [Fact]
    public void ScenarioBeleuchtung1SwitchesOffOneLampAndMovesTheOther()
    {
        // A directory unique to this run is made from a GUID's first 12 hex characters, so
        // separate runs don't share a Szenario.txt.
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N").Substring(0, 12));
        System.IO.Directory.CreateDirectory(dir);
        // The file names the scenario to load; the Host is given this directory below.
        System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "Szenario.txt"), "Beleuchtung/Beleuchtung1");
        Host host = new Host("SzeneMinimiert", dir);
        string menue = "Szenarios/Beleuchtung/Beleuchtung1/MenueBeleuchtung1/VerschiebbarerBereich/MenueGross/";
        string output = host.Run("frames 30"); // the scenario file builds the plate with two lamps
        Assert.True(host.Find("Szenarios/Beleuchtung/Beleuchtung1/MenueBeleuchtung1").activeSelf);

        // Lamp 1's button is clicked and lamp 2's slider is set to -0.5 before two frames pass.
        output += host.Run("click " + menue + "GruppeLampe1/ButtonLampe", "set " + menue + "GruppeLampe2/Slider -0.5", "frames 2");
        Assert.DoesNotContain("exception:", output);
        // Only lamp 1's light goes out; lamp 2's stays on.
        Assert.False(host.Get<Light>("InstObjekte/Bauplatte2/Lampe1/Lampe1/Sphere").enabled);
        Assert.True(host.Get<Light>("InstObjekte/Bauplatte2/Lampe2/Lampe1/Sphere").enabled);
        // After the slider change, lamp 2 is expected at x = 35, to two decimals.
        Assert.Equal(35f, host.Find("InstObjekte/Bauplatte2/Lampe2").transform.position.x, 2);
        // The button's label reads "ein" while lamp 1 is off.
        Assert.Equal("ein", host.Get<UnityEngine.UI.Text>(menue + "GruppeLampe1/ButtonLampe/Text").text);
    }

    [Fact]
    public void StairwellCutsTheCeilingIntoPlatesRoundAHoleAndStepsGoDown()
    {
        Host host = MitHaus();
        string objekt = Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/";
        string platte = Menues + "UntermenueBauplatteObjektBearbeiten/VerschiebbarerBereich/";
        string output = Anwaehlen(host, 1); // the roof, taken off to reach the ceiling
        output += host.Run("click " + objekt + "ButtonDach", "frames 2",
            "click " + Menues + "MenueDachBearbeiten/VerschiebbarerBereich/ButtonAllesLoeschen", "frames 5", "key UpArrow 30");
        // The same one-frame tilt now reaches the ceiling, because the roof above it is gone.
        output += Anwaehlen(host, 1);
        // After the plate menu's wait, a new stair is chosen, its Treppe toggle is set on, and the
        // stair is finished.
        output += host.Run("click " + objekt + "ButtonBauplatte", "frames 130",
            "click " + platte + "GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu", "frames 2",
            "click " + platte + "GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonTreppeNeu", "frames 3",
            "set " + Menues + "MenueTreppe/VerschiebbarerBereich/Treppe true", "frames 2",
            "click " + Menues + "MenueTreppe/VerschiebbarerBereich/ButtonFertig", "frames 30");

        Assert.DoesNotContain("exception:", output);
        Transform container = host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage1/Decke1/Container1").transform;
        Transform stufen = container.Find("Treppen/Treppe1/Treppenteile/Stufen");
        // The last step lies above y = 15 and the second step below y = 2, so the stair reaches
        // from the ground floor up to the ceiling.
        Assert.True(stufen.GetChild(stufen.childCount - 1).position.y > 15f);
        Assert.True(stufen.GetChild(1).position.y < 2f); // the steps run down to the ground floor
        int platten = 0;
        // Only active children that carry a Bauplatte count, so inactive plates left in the
        // container are ignored.
        foreach (Transform t in container) if (t.gameObject.activeSelf && t.GetComponent<RasterObjekte.Bauplatte>() != null) platten++;
        Assert.Equal(4, platten); // the plates round the hole
    }

    [Fact]
    public void StoreyIsNotCopiedThroughARoof()
    {
        Host host = MitHaus();
        string etage = Menues + "UntermenueEtageObjektBearbeiten/VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/";
        Anwaehlen(host, 2); // a wall stone
        // Copy is pressed while the roof still sits on the top storey.
        host.Run("click " + Menues + "ObjektMenue/VerschiebbarerBereich/GruppeVertikal/ButtonEtage", "frames 2", "click " + etage + "ButtonCopy", "frames 5");

        // The refusal is shown in the message box, word for word.
        Assert.Equal("Dach in oberster Etage gefunden. Bitte erst Dach löschen.", host.Get<MBScript>(Menues + "MessageBoxUI").text);
        Assert.Null(host.Find("InstObjekte/Haeuser/Haus1/Etagen/Etage2"));
        // Besides showing the message, the storey menu closes and no Etage2 is created.
        Assert.False(host.Find(Menues + "UntermenueEtageObjektBearbeiten").activeSelf);
    }

    // The copy tool a second time in a game: a first session moves nothing (its tool is destroyed
    // at "Fertig"), the second picks the house and moves it. In a third that picks nothing its
    // "Kopieren" takes no click, and the build menu's "Kopieren" closes the tool.
    [Fact]
    public void PickedObjectsAreMovedWithTheCopyToolUsedASecondTime()
    {
        Host host = MitHaus();
        Transform haus = host.Find("InstObjekte/Haeuser/Haus1").transform;
        Vector3 vorher = haus.position;
        string aus = "click " + Menues + "UntermenueKopierenAuswaehlen/VerschiebbarerBereich/";
        // The same tilt as Anwaehlen(host, 2), but without its clicks, so nothing is selected
        // through the object menu. The first session presses Verschieben without Select and
        // finishes; the second selects, moves forward and finishes.
        string output = host.Run("axis Mouse Y -1", "frames 2", "axis Mouse Y 0", // a wall stone of the house in sight
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonKopieren", "frames 2", aus + "ButtonVerschieben", "frames 2",
            "click " + Menues + "MenueKopieren/VerschiebbarerBereich/ButtonFertig", "frames 5",
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonKopieren", "frames 2", aus + "ButtonSelect", "frames 2",
            aus + "ButtonVerschieben", "frames 2", "click " + Menues + "MenueKopieren/VerschiebbarerBereich/GruppeVorne/ButtonVorneVerschieben", "frames 2",
            "click " + Menues + "MenueKopieren/VerschiebbarerBereich/ButtonFertig", "frames 5");

        Assert.DoesNotContain("exception:", output);
        // Moving forward shows up as a larger z.
        Assert.True(haus.position.z > vorher.z);
        Assert.False(host.Find(Menues + "MenueKopieren").activeSelf);

        // The third session presses Kopieren with nothing selected, and then the build menu's
        // Kopieren again.
        output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonKopieren", "frames 2", aus + "ButtonKopieren", "frames 2",
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonKopieren", "frames 5");
        // The Host reports a click that nothing handled with this text; the test expects it for
        // the tool's Kopieren button.
        Assert.Contains("ButtonKopieren' reached no handler", output);
        Assert.DoesNotContain("exception:", output);
        Assert.False(host.Find(Menues + "MenueKopieren").activeSelf);
        // Both the copy menu and its selection submenu must be closed afterwards.
        Assert.False(host.Find(Menues + "UntermenueKopierenAuswaehlen").activeSelf);
    }

    // The copy tool's "Auswahl zurücknehmen" takes back the only picked object: the list shows
    // "keine" again, and a second press finds nothing to take back.
    [Fact]
    public void OnlyPickedObjectIsTakenBackAndTheListShowsNone()
    {
        Host host = MitHaus();
        string aus = "click " + Menues + "UntermenueKopierenAuswaehlen/VerschiebbarerBereich/";
        // Back is pressed twice with a frame after each; the second press has nothing left to take
        // back.
        string output = host.Run("axis Mouse Y -1", "frames 2", "axis Mouse Y 0",
            "click " + Menues + "MenueBauen/Verschiebebereich/ButtonKopieren", "frames 2", aus + "ButtonSelect", "frames 2",
            aus + "ButtonBack", "frames 1", aus + "ButtonBack", "frames 1");

        Assert.DoesNotContain("exception:", output);
        // The label is read through the Sandbox class's Text helper.
        Assert.Equal("keine", Sandbox.Text(host, Menues + "UntermenueKopierenAuswaehlen/VerschiebbarerBereich/DropdownList/Label"));
    }

    [Fact]
    public void GravitySwitchGivesLooseSlabsABodyAndTakesItAway()
    {
        Host host = MitHaus();
        // The gravity toggle is addressed by path, and set to true and then to false below.
        string einst = Menues + "MenueEinstellungen/VerschiebbarerBereich/GruppeGravitation/GrEin";
        string decke = "InstObjekte/Haeuser/Haus1/Etagen/Etage1/Decke1/BauplatteDecke1";
        string output = host.Run("click " + Menues + "MenueBauen/Verschiebebereich/ButtonEinstellungen", "frames 2",
            "set " + einst + " true", "frames 2");

        // Switching gravity on gives the loose ceiling plate a Rigidbody.
        Assert.NotNull(host.Find(decke).GetComponent<Rigidbody>());
        Assert.Equal("Gravitation Ein", host.Get<MBScript>(Menues + "MessageBoxUI").text);
        // The settings menu is still reported as enabled after the toggle.
        Assert.True(host.Get<Inaktiv>("InaktivierbareObjekte").isEnabled("MenueEinstellungen"));

        output += host.Run("set " + einst + " false", "frames 2");
        Assert.DoesNotContain("exception:", output);
        // Switching gravity off removes the Rigidbody again.
        Assert.Null(host.Find(decke).GetComponent<Rigidbody>());
        Assert.Equal("Gravitation Aus", host.Get<MBScript>(Menues + "MessageBoxUI").text);
    }
}
