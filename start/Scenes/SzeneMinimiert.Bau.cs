// The sandbox scene: houses, walls, windows, doors, roofs, stairs, storeys, plants, groups,
// copies and bombs: their templates under Vorlagen, their folders under InstObjekte and their menus
// under InaktivierbareObjekte. The main menu, the build camera, the settings and message boxes are
// the base file's (SzeneMinimiert.cs); menus another part fills too are found, not made twice.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RasterObjekte;

public static partial class SzeneMinimiert
{
    static partial void HaeuserUndBau()
    {
        DalvoZo dalvo = stillstand.GetComponent<DalvoZo>();
        MenueHaus();
        ObjektMenue();
        MenueHausBearbeiten();
        MenuesWand();
        MenuesAuswahl(dalvo);
        MenuesGruppen();
        MenuesBombe();
        MenuesKopieren();
        SzenarioBeleuchtung1();

        // The build menu's ready-made buildings (house buttons: inspector listeners).
        GameObject fertigbau = Menue("UntermenueFertigbau");
        Teile(fertigbau, "VerschiebbarerBereich/", "ButtonHaeuser:B", "ButtonPflanzen:B", "ButtonSiedlungen:B", "ButtonSelect:B");
        GameObject haeuser = Pfad(fertigbau, "VerschiebbarerBereich/ButtonHaeuser/HaeuserUebersicht");
        Ctl<Button>(haeuser, "VerschiebbarerBereichHaeuser/ButtonHaus1").onClick.AddListener(dalvo.OnButtonHaus1Pressed);
        Ctl<Button>(haeuser, "VerschiebbarerBereichHaeuser/ButtonHausRumpf").onClick.AddListener(dalvo.OnButtonHausRumpfPressed);
        haeuser.SetActive(false);
        GameObject pflanzen = Pfad(fertigbau, "VerschiebbarerBereich/ButtonPflanzen/PflanzenUebersicht");
        Ctl<Button>(pflanzen, "VerschiebbarerBereichPflanzen/ButtonBaum1").onClick.AddListener(dalvo.OnButtonBaum1Pressed);
        Ctl<Button>(pflanzen, "VerschiebbarerBereichPflanzen/ButtonBusch1").onClick.AddListener(dalvo.OnButtonBusch1Pressed);
        Ctl<Button>(pflanzen, "VerschiebbarerBereichPflanzen/ButtonBlume1").onClick.AddListener(dalvo.OnButtonBlume1Pressed);
        pflanzen.SetActive(false);

        // Folders of placed building parts.
        Ctl<LLink>(instObjekte, "Haeuser");
        Ctl<LLink>(instObjekte, "Hausteile/Waende");
        Ctl<LLink>(instObjekte, "Hausteile/Daecher");

        // Templates (the plate's is the grid part's).
        GameObject stein = Vorlage("Wuerfel", typeof(Wuerfel2), typeof(BoxCollider), typeof(Rigidbody), typeof(MeshFilter), typeof(MeshRenderer), typeof(MatScript));
        stein.tag = "wandwuerfel";
        // A wall stone is 20 units at scale 1: Wuerfel scales its clones by fSize / 20 (a half stone to
        // fSize / 20 * 0.49 along the wall).
        stein.GetComponent<BoxCollider>().size = 20f * Vector3.one;
        GameObject wuerfel = Vorlage("EmptyWuerfel", typeof(Wuerfel));
        wuerfel.tag = "wandwuerfel";
        GameObject lod = Pfad(wuerfel, "LOD1Wand");
        foreach (System.Type t in new[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(UnSichtbar) })
            if (lod.GetComponent(t) == null) lod.AddComponent(t);
        // Its box (a unit cube the house scales to the wall) is on at LOD1 and off at LOD0 (UnSichtbar.setLOD);
        // it starts off, as the wall starts at LOD0, so the wall's stones are laid on the plate below it.
        lod.GetComponent<BoxCollider>().enabled = false;
        Farbe(lod);
        Vorlage("WandSchablone", typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer), typeof(Rigidbody));
        // A group: its own folders for what is built (and launchers placed) while it is the active group.
        GameObject gruppe = Vorlage("EmptyGruppe", typeof(Gruppen), typeof(LLink));
        Teile(gruppe, "", "Haeuser:L", "Pflanzen/Baeume:-", "Pflanzen/Straeucher:-", "Pflanzen/Blumen:-", "Hausteile/Waende:L", "Hausteile/Daecher:L", "Kugelgeneratoren:-");
        Vorlage("Kopierobjekt", typeof(Kopieren));

        Vorlage("Hausteile/EmptyContainer", typeof(Container), typeof(MatScript)).tag = "Container";

        // Plants: a trunk or stem with a collider, under their kind's folder, as tall as the code takes them
        // (Pflanze.getSizePflanze: 20, 10, 6). The lower cap's centre is at the pivot, so the straight part starts
        // at the foot: a level look at the foot's height (the camera follows a plant's height change) finds it.
        foreach (string[] p in new[] { new[] { "Baeume", "Baum1", "20" }, new[] { "Straeucher", "Busch1", "10" }, new[] { "Blumen", "Blume1", "6" } })
        {
            Pfad(vorlagen, "Pflanzen/" + p[0]);
            GameObject pflanze = Vorlage("Pflanzen/" + p[0] + "/" + p[1], typeof(Pflanze), typeof(CapsuleCollider), typeof(MeshFilter), typeof(MeshRenderer), typeof(MatScript));
            pflanze.tag = "Pflanze";
            pflanze.GetComponent<Pflanze>().sBaumStrauch = p[0];
            CapsuleCollider stamm = pflanze.GetComponent<CapsuleCollider>();
            stamm.height = float.Parse(p[2]);
            stamm.center = Vector3.up * (stamm.height / 2f - stamm.radius);
        }
        // A placed plant's edit menu (Pflanze.UntermenueAendernObjektEinhaengen): delete, turn, done, move, grid.
        GameObject aendern = Menue("UntermenueAendernObjekt");
        Teile(aendern, "VerschiebbarerBereich/", "Objekttext:T", "ButtonDelete:B", "ButtonFertig:B", "ButtonRotate:B", "ButtonRotate/SliderRotate:S",
            "ButtonRotate/SliderRotate/Panel/Wert:T", "ButtonTranslate:B", "ButtonTranslate/UntermenueVerschieben/ButtonRechts:B",
            "ButtonTranslate/UntermenueVerschieben/ButtonLinks:B", "ButtonTranslate/UntermenueVerschieben/ButtonVorwaerts:B",
            "ButtonTranslate/UntermenueVerschieben/ButtonRueckwaerts:B", "UntermenueRaster/VBUntermenueRaster/ButtonRaster+:B",
            "UntermenueRaster/VBUntermenueRaster/ButtonRaster-:B", "UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert:T");
        Winkel(Ctl<Slider>(aendern, "VerschiebbarerBereich/ButtonRotate/SliderRotate"));
        // Bombs: the placed bomb, the counting one that fires, and the blast (its first child carries
        // the standard-assets explosion force).
        Vorlage("TemplateBombe", typeof(Bombe), typeof(SphereCollider), typeof(MeshFilter), typeof(MeshRenderer));
        GameObject zaehler = Vorlage("BombeVerzoegert", typeof(BombenscriptVerzoegert));
        GameObject zahl = Pfad(zaehler, "Zaehler");
        if (zahl.GetComponent<TextMesh>() == null) { zahl.AddComponent<TextMesh>(); zahl.AddComponent<BombCounter>(); }
        GameObject knall = Vorlage("Bombe", typeof(Bombenscript), typeof(MeshRenderer));
        GameObject wirkung = Pfad(knall, "Explosion");
        foreach (System.Type t in new[] { typeof(UnityStandardAssets.Effects.ExplosionPhysicsForce), typeof(UnityStandardAssets.Effects.ParticleSystemMultiplier), typeof(AudioSource) })
            if (wirkung.GetComponent(t) == null) wirkung.AddComponent(t);
        Pfad(vorlagen, "Haeuser");
        Vorlage("Haeuser/Haus1", typeof(Haus1), typeof(MeshGenerieren));
        GameObject haus = Vorlage("Haeuser/HausEmpty", typeof(Haus), typeof(LLink));
        Ctl<Container>(haus, "Fundament").isBasis = true; // the house's base, as its foundation plate (Haus1 makes it isBasis)
        Teile(haus, "", "Etagen:-", "Decken:L", "Daecher:-");
        Pfad(vorlagen, "Hausteile/Waende");
        Teile(Vorlage("Hausteile/Waende/EmptyWand", typeof(Wand), typeof(LLink)), "", "Fenster:-", "Tueren:-");
        foreach (string art in new[] { "Fenster", "Tueren" })
        {
            Pfad(vorlagen, "Hausteile/" + art);
            System.Type typ = art == "Fenster" ? typeof(Fenster) : typeof(Tuer);
            Vorlage("Hausteile/" + art + "/Empty" + (art == "Fenster" ? "Fenster" : "Tuer"), typ, typeof(LLink), typeof(MeshGenerieren), typeof(MeshFilter),
                typeof(MeshRenderer), typeof(MeshCollider), typeof(BoxCollider), typeof(MatScript));
        }
        Pfad(vorlagen, "Hausteile/Etagen");
        GameObject etage = Vorlage("Hausteile/Etagen/EmptyEtage", typeof(Etage), typeof(LLink));
        Teile(etage, "", "Waende:-", "Innenausbau:-");
        // A storey's clone starts active: its template is on, its folder off.
        etage.transform.parent.gameObject.SetActive(false);
        etage.SetActive(true);
        Pfad(vorlagen, "Hausteile/Daecher/Dachteile");
        // A roof's clone starts active, as a storey's.
        // The roof adds its own MeshFilter when finished; its renderer has the slope, gable and bottom materials.
        GameObject dach = Vorlage("Hausteile/Daecher/EmptyDach", typeof(Dach), typeof(LLink), typeof(MeshGenerieren), typeof(MeshRenderer));
        dach.GetComponent<MeshRenderer>().materials = new[] { Stoff("Holz"), Stoff("rot"), Stoff("weiss") };
        dach.GetComponent<Dach>().selfInit = true; // set in the prefab; the house builder clears it by hand
        dach.SetActive(true);
        Pfad(vorlagen, "Hausteile/Daecher").SetActive(false);
        GameObject stuhl = Vorlage("Hausteile/Daecher/Dachteile/DachstuhlTemplate", typeof(MeshFilter), typeof(MeshRenderer), typeof(CorrectMesh));
        Ctl<BoxCollider>(stuhl, "Kollider1").gameObject.tag = "Dachteil";
        Ctl<BoxCollider>(stuhl, "Kollider2").gameObject.tag = "Dachteil";
        foreach (string teil in new[] { "Dachflaeche1", "Schornstein" })
            Vorlage("Hausteile/Daecher/Dachteile/" + teil, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider)).tag = "Dachteil";
        stuhl.tag = "Dachteil";
        Vorlage("Hausteile/EmptyDecke");
    }

    // The template at path below Vorlagen, switched off, with those components (made where missing).
    static GameObject Vorlage(string path, params System.Type[] typen)
    {
        GameObject g = Pfad(vorlagen, path);
        g.SetActive(false);
        foreach (System.Type t in typen)
            if (g.GetComponent(t) == null) g.AddComponent(t);
        Farbe(g);
        return g;
    }

    static Material Stoff(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

    // A renderer of a template gets a material, and its mesh filter a cube, as in the editor.
    static void Farbe(GameObject g)
    {
        MeshFilter f = g.GetComponent<MeshFilter>();
        if (f != null && f.sharedMesh == null) f.sharedMesh = UnityStub.PrimitiveMeshes.Get("Cube");
        MeshRenderer r = g.GetComponent<MeshRenderer>();
        if (r != null && r.sharedMaterial == null) r.sharedMaterial = new Material(Shader.Find("Standard")) { name = "weiss" };
    }

    // The kind of control a name tells (for "path:A").
    static string Art(string name)
    {
        if (name.StartsWith("Button")) return "B";
        if (name.StartsWith("Toggle")) return "G";
        if (name.StartsWith("Slider")) return "S";
        if (name.StartsWith("InputField")) return "I";
        if (name.StartsWith("Dropdown")) return "D";
        if (name.StartsWith("Wert") || name.StartsWith("Text") || name == "Label" || name == "Auswahltext" || name == "RasterWert") return "T";
        return "-";
    }

    // Controls below root: "path:K" with K one of B Button, I InputField, T Text, S Slider, G Toggle,
    // D Dropdown, E EventTrigger, R RectTransform, L LLink, - a plain object.
    static void Teile(GameObject root, string prefix, params string[] teile)
    {
        foreach (string teil in teile)
        {
            int i = teil.LastIndexOf(':');
            string path = (prefix + teil.Substring(0, i)).TrimEnd('/');
            switch (teil.Substring(i + 1))
            {
                case "B": Ctl<Button>(root, path); break;
                case "I": Ctl<InputField>(root, path); break;
                case "T": Ctl<Text>(root, path); break;
                case "S": Ctl<Slider>(root, path); break;
                case "G": Ctl<Toggle>(root, path); break;
                case "D": Ctl<Dropdown>(root, path); break;
                case "E": Ctl<Button>(root, path); Ctl<EventTrigger>(root, path); break;
                case "R": Ctl<RectTransform>(root, path); break;
                case "L": Ctl<LLink>(root, path); break;
                case "A": Teile(root, "", path + ":" + Art(path.Substring(path.LastIndexOf('/') + 1))); break;
                default: Pfad(root, path); break;
            }
        }
    }

    static void MenueHausBearbeiten()
    {
        GameObject m = Menue("MenueHausBearbeiten");
        Teile(m, "VerschiebbarerBereichHaus/", "ButtonFertig:B", "ButtonFertig/Text:T", "ButtonAllesLoeschen:B", "ButtonHelp:B",
            "GruppeGraviation/ToggleGravEin:G", "GruppeAussenanstrich:-",
            "GruppeVerschieben/ButtonVerschiebenNord:B", "GruppeVerschieben/ButtonVerschiebenSued:B",
            "GruppeVerschieben/ButtonVerschiebenOst:B", "GruppeVerschieben/ButtonVerschiebenWest:B",
            "GruppeDrehen/VBGruppeDrehen/ButtonWinkel+:B", "GruppeDrehen/VBGruppeDrehen/ButtonWinkel-:B",
            "GruppeDrehen/VBGruppeDrehen/RasterPanel/WertWinkel:T",
            "GruppeFenster/FensterAufZu/ToggleFensterAuf:G", "GruppeTueren/TuerenAufZu/ToggleTuerenAuf:G",
            "GruppeKopieren/ButtonAbbrechen:B", "GruppeKopieren/ButtonFertig:B", "GruppeKopieren/ButtonKopieren:B",
            "GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/AbstandPanel/WertAbstand:T",
            "GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand+:B",
            "GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand-:B",
            "UntermenueRaster/VBUntermenueRaster/ButtonRaster+:B", "UntermenueRaster/VBUntermenueRaster/ButtonRaster-:B",
            "UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert:T");
        foreach (string r in new[] { "Nord", "NordOst", "NordWest", "Ost", "Sued", "SuedOst", "SuedWest", "West" })
            Teile(m, "VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/", "Toggle" + r + ":G");
        foreach (string t in new[] { "AussenAnstrich", "Verschieben", "Drehen", "Kopieren", "Tueren", "Fenster" })
            Teile(m, "VerschiebbarerBereichHaus/ToggleGruppeAuswahl/", "Toggle" + t + ":G");
    }

    static void MenuesWand()
    {
        // The wall choice (UntermenueAuswahl) is the grid part's; its "Aendern" button gets a label.
        Teile(Menue("MenueBauen"), "Verschiebebereich/", "ButtonAendern:B", "ButtonAendern/Text:T");

        GameObject m = Menue("MenueWand");
        Teile(m, "VerschiebbarerBereichWand/", "ButtonAllesLoeschen:B", "ButtonFertig:B",
            "GruppeBreite/ButtonBreite+:B", "GruppeBreite/ButtonBreite-:B", "GruppeBreite/InputField:I", "GruppeBreite/InputField/Text:T",
            "GruppeHoehe/InputField:I", "GruppeHoehe/InputField/Text:T", "GruppeHoehe/InputFieldEtage:I", "GruppeHoehe/TextHoeheEtage:-",
            "GruppeDrehen/SliderRotate:S", "GruppeDrehen/SliderRotate/Panel/Wert:T",
            "GruppeHinten/ButtonHintenKameraDrehen:B", "GruppeHinten/ButtonHintenVerschieben:B",
            "GruppeLinks/ButtonLinksAndocken:B", "GruppeLinks/ButtonLinksKameraDrehen:B", "GruppeLinks/ButtonLinksVerschieben:B",
            "GruppeOben/ButtonOben+:B", "GruppeOben/ButtonOben-:B", "GruppeOben/ButtonObenAndocken:B", "GruppeOben/ButtonObenKameraDrehen:B",
            "GruppeRechts/ButtonRechtsAndocken:B", "GruppeRechts/ButtonRechtsKameraDrehen:B", "GruppeRechts/ButtonRechtsVerschieben:B",
            "GruppeUnten/ButtonUntenKameraDrehen:B", "GruppeVorne/ButtonVorneKameraDrehen:B", "GruppeVorne/ButtonVorneVerschieben:B",
            "TextAktWandart:T", "WertAktWand:T", "WertRaster:T", "ToggleRaster:G", "ToggleSenkrecht:G", "ToggleUmrastern:G");
        Ctl<Image>(m, "VerschiebbarerBereichWand/GruppeHoehe/InputField");
        Winkel(Ctl<Slider>(m, "VerschiebbarerBereichWand/GruppeDrehen/SliderRotate"));

        foreach (string name in new[] { "UntermenueWandBearbeiten", "UntermenueWandObjektBearbeiten" })
            Teile(Menue(name), "VerschiebbarerBereich/", "Objekttext:T", "Bedienungselemente/VerschiebbarerBereich/ButtonFenster:B",
                "Bedienungselemente/VerschiebbarerBereich/ButtonTueren:B", "Bedienungselemente/VerschiebbarerBereich/ButtonLoeschen:B",
                "Bedienungselemente/VerschiebbarerBereich/ButtonMalen:B");
        Teile(Menue("MenueFensterUebersicht"), "VerschiebbarerBereich/", "RahmenVerschiebebereich/VerschiebbarerBereichFenster/ButtonFenster1:B");
        Teile(Menue("MenueTuerenUebersicht"), "VerschiebbarerBereich/", "RahmenVerschiebebereich/VerschiebbarerBereichTueren/ButtonTuer1:B");

        // Roof: shape and place; edit. Buttons and toggles are found by name.
        foreach (string name in new[] { "MenueDach", "MenueDachBearbeiten" })
        {
            GameObject dach = Menue(name);
            foreach (string k in new[] { "AllesLoeschen", "AndockenHinten", "AndockenLinks", "AndockenRechts", "AndockenVorne", "BreiteOben+",
                "BreiteOben-", "BreiteUnten+", "BreiteUnten-", "Fertig", "Hoehe+", "Hoehe-", "Laenge+", "Laenge-", "MenueSchliessen",
                "SenkrechtLinks", "SenkrechtRechts", "VerschiebenHinten", "VerschiebenLinks", "VerschiebenRechts", "VerschiebenVorne" })
                Teile(dach, "VerschiebbarerBereich/", "Button" + k + ":B", "Button" + k + "/Text:T");
            Teile(dach, "VerschiebbarerBereich/", "ToggleLaengs:G", "ToggleQuer:G", "ToggleSpitz:G");
            foreach (string a in new[] { "BreiteOben", "BreiteUnten", "Hoehe", "Laenge" })
                Teile(dach, "VerschiebbarerBereich/GruppeAnzeigen/", a + "/InputField/Placeholder:T");
        }

        // The storey's menu: copy on top, finish, undo.
        Teile(Menue("UntermenueEtageObjektBearbeiten"), "VerschiebbarerBereich/", "Objekttext:T",
            "Bedienungselemente/VerschiebbarerBereich/ButtonAbschliessen:B", "Bedienungselemente/VerschiebbarerBereich/ButtonCopy:B",
            "Bedienungselemente/VerschiebbarerBereich/ButtonLoeschen:B", "Bedienungselemente/VerschiebbarerBereich/ButtonMalen:B",
            "Bedienungselemente/VerschiebbarerBereich/ButtonRuecksetzen:B", "Bedienungselemente/VerschiebbarerBereich/TextLaeuft:-");

        // Window and door: size and place (buttons found by name), then their edit menus.
        foreach (string art in new[] { "Fenster", "Tuer" })
        {
            Teile(Menue("Menue" + art), "VerschiebbarerBereich/", "ButtonFertig:B", "ButtonAllesLoeschen:B", "GruppeVerschieben/ButtonLinks:B",
                "GruppeVerschieben/ButtonRechts:B", "GruppeVerschieben/ButtonHoch:B", "GruppeVerschieben/ButtonRunter:B",
                "GruppeBreite/ButtonBreite+:B", "GruppeBreite/ButtonBreite-:B", "GruppeHoehe/ButtonHoehe+:B", "GruppeHoehe/ButtonHoehe-:B",
                "GruppeAnzeigen/Breite/InputField/Placeholder:T", "GruppeAnzeigen/Hoehe/InputField/Placeholder:T");
            Teile(Menue("Untermenue" + art + "ObjektBearbeiten"), "VerschiebbarerBereich/", "Objekttext:T", "Bedienungselemente/ButtonMalen:B",
                "GruppeMalenAbschliessen/ButtonMalenAbschliessen:B", "Bedienungselemente/Toggles" + art + "AufZu/Toggle" + art + "Auf:G");
        }
    }

    // Groups: the build menu's group choice, and the group menu (move, turn, copy, repeat).
    static void MenuesGruppen()
    {
        Teile(Menue("UntermenueGruppenAuswahl"), "VerschiebbarerBereich/", "ButtonGRNeu:B", "ButtonGRSelect:B", "ButtonGRList:B", "ButtonGRSchliessen:B", "ButtonGRList/Auswahlliste/Eintrag:B");
        Teile(Menue("MenueGruppen"), "VerschiebbarerBereichGR/",
            "ButtonAllesLoeschen:B", "ButtonFertig:B", "ButtonMehr:B", "GruppeDrehen/SliderRotate:S", "GruppeDrehen/SliderRotate/InputField:I",
            "GruppeGravitationGruppen/ToggleGravAn:G", "GruppeHinten/ButtonHintenKameraDrehen:B", "GruppeHinten/ButtonHintenVerschieben:B",
            "GruppeHoch/ButtonHochKameraDrehen:B", "GruppeHoch/ButtonHochVerschieben:B", "GruppeLinks/ButtonLinksKameraDrehen:B",
            "GruppeLinks/ButtonLinksVerschieben:B", "GruppeRechts/ButtonRechtsKameraDrehen:B", "GruppeRechts/ButtonRechtsVerschieben:B",
            "GruppeRunter/ButtonRunterKameraDrehen:B", "GruppeRunter/ButtonRunterVerschieben:B", "GruppeVorne/ButtonVorneKameraDrehen:B",
            "GruppeVorne/ButtonVorneVerschieben:B", "WertAktGR:T",
            "GruppeKopieren/ButtonAbbrechen:B", "GruppeKopieren/ButtonFertig:B", "GruppeKopieren/ButtonKopieren:B", "GruppeKopieren/ButtonMehrKop:B",
            "GruppeKopieren/ButtonMehrKop/Text:T",
            "GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/AbstandPanel/WertAbstand:T", "GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand+:B",
            "GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand-:B", "GruppeKopieren/GruppeKopWiederholen/ButtonWiederholen:B",
            "GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/ButtonRaster+:B",
            "GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/ButtonRaster-:B",
            "GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert:T",
            "GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/ButtonHoehe+:B",
            "GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/ButtonHoehe-:B",
            "GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/HoehePanel/WertHoehe:T",
            "GruppeKopieren/GruppeKopWiederholen/GruppeLinear/AbstandPanel/WertAbstand:T",
            "GruppeKopieren/GruppeKopWiederholen/GruppeRotation/InputFieldWinkelZ/Text:T",
            "GruppeKopieren/GruppeKopWiederholen/GruppeRotation/WinkelPanelN/WertWinkel:T",
            "GruppeKopieren/GruppeKopWiederholen/ToggleLinear:G", "GruppeKopieren/GruppeKopWiederholen/ToggleRot:G",
            "GruppeKopieren/UntermenueRaster/VBUntermenueRaster/ButtonRaster+:B", "GruppeKopieren/UntermenueRaster/VBUntermenueRaster/ButtonRaster-:B",
            "GruppeKopieren/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert:T");
        string wz = "VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeRotation/InputFieldWinkelZ";
        Ctl<InputField>(Menue("MenueGruppen"), wz).textComponent = Ctl<Text>(Menue("MenueGruppen"), wz + "/Text");
        foreach (string r in new[] { "Nord", "NordOst", "NordWest", "Ost", "Sued", "SuedOst", "SuedWest", "West" })
            Teile(Menue("MenueGruppen"), "VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/", "Toggle" + r + ":G");
        Winkel(Ctl<Slider>(Menue("MenueGruppen"), "VerschiebbarerBereichGR/GruppeDrehen/SliderRotate"));
    }

    // A turn slider runs from -180 to 180 degrees.
    static void Winkel(Slider s)
    {
        s.minValue = -180f;
        s.maxValue = 180f;
    }

    // Scenario Beleuchtung/Beleuchtung1: its file (recorded with the game) builds the plate Bauplatte2
    // with two lamps; the scenario's menu switches and moves them.
    static void SzenarioBeleuchtung1()
    {
        GameObject menue = Szenario("Beleuchtung", "Beleuchtung1", "Zwei Lampen auf einer Platte: an, aus und verschieben.").transform.GetChild(0).gameObject;
        Teile(menue, "VerschiebbarerBereich/MenueGross/", "ButtonNaechstesSzenario:B", "ButtonNachladen:B", "ButtonSichtPlus:B", "ToggleTime:G",
            "GruppeZeit/ButtonPlus:B", "GruppeZeit/ButtonMinus:B", "GruppeZeit/InputField/Placeholder:T");
        foreach (string n in new[] { "1", "2" })
        {
            Teile(menue, "VerschiebbarerBereich/MenueGross/GruppeLampe" + n + "/", "ButtonLampe:B", "ButtonLampe/Text:T", "Slider:S");
            Ctl<Slider>(menue, "VerschiebbarerBereich/MenueGross/GruppeLampe" + n + "/Slider").minValue = -1f;
        }
        menue.AddComponent<Beleuchtung1>();
    }

    // Copying several picked objects: the pick menu and the copy menu (move, turn, copy, repeat).
    static void MenuesKopieren()
    {
        GameObject aus = Menue("UntermenueKopierenAuswaehlen");
        Teile(aus, "VerschiebbarerBereich/", "Auswahltext:A", "ButtonSelect:A", "ButtonBack:A", "ButtonHelp:A", "ButtonAbbruch:A", "ButtonKopieren:A",
            "ButtonVerschieben:A", "ButtonDrehen:A", "ButtonPivot:A", "DropdownList:E", "DropdownList/Label:T");
        Ctl<Dropdown>(aus, "VerschiebbarerBereich/DropdownList");
        Ctl<Button>(aus, "VerschiebbarerBereich/ButtonKopieren").interactable = false; // the code switches it on at the first pick
        string g = "GruppeKopieren/", w = g + "GruppeKopWiederholen/";
        Teile(Menue("MenueKopieren"), "VerschiebbarerBereich/", "ButtonAllesLoeschen:A", "ButtonBack:A", "ButtonFertig:A", "ButtonMehr:A", "ButtonMehr/Text:T",
            "GruppeDrehen/SliderRotate:A", "GruppeDrehen/SliderRotate/InputField:A", "GruppeGravitationKopieren/ToggleGravAn:A",
            "GruppeHinten/ButtonHintenKameraDrehen:A", "GruppeHinten/ButtonHintenVerschieben:A", "GruppeHoch/ButtonHochKameraDrehen:A", "GruppeHoch/ButtonHochVerschieben:A",
            "GruppeLinks/ButtonLinksKameraDrehen:A", "GruppeLinks/ButtonLinksVerschieben:A", "GruppeRechts/ButtonRechtsKameraDrehen:A", "GruppeRechts/ButtonRechtsVerschieben:A",
            "GruppeRunter/ButtonRunterKameraDrehen:A", "GruppeRunter/ButtonRunterVerschieben:A", "GruppeVorne/ButtonVorneKameraDrehen:A", "GruppeVorne/ButtonVorneVerschieben:A",
            "GruppeOriginal/ToggleKopie:A", "GruppeOriginal/ToggleOriginal:A", "UntermenueRaster/VBUntermenueRaster/ButtonRaster+:A",
            "UntermenueRaster/VBUntermenueRaster/ButtonRaster-:A", "UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert:A",
            g + "ButtonAbbrechen:A", g + "ButtonFertig:A", g + "ButtonKopieren:A", g + "ButtonMehrKop:A", g + "ButtonMehrKop/Text:T", g + "ToggleGruppeAnlegen:A",
            g + "GruppeAbstand/VBUntermenueAbstand/AbstandPanel/WertAbstand:A", g + "GruppeAbstand/VBUntermenueAbstand/ButtonAbstand+:A",
            g + "GruppeAbstand/VBUntermenueAbstand/ButtonAbstand-:A", w + "ButtonWiederholen:A", w + "GruppeHoehe/UntermenueRaster/VBUntermenueRaster/ButtonRaster+:A",
            w + "GruppeHoehe/UntermenueRaster/VBUntermenueRaster/ButtonRaster-:A", w + "GruppeHoehe/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert:A",
            w + "GruppeHoehe/VBUntermenueHoehe/ButtonHoehe+:A", w + "GruppeHoehe/VBUntermenueHoehe/ButtonHoehe-:A", w + "GruppeHoehe/VBUntermenueHoehe/HoehePanel/WertHoehe:A",
            w + "GruppeLinear/AbstandPanel/WertAbstand:A", w + "GruppeRotation/InputFieldWinkelZ/Text:T", w + "GruppeRotation/WinkelPanelN/WertWinkel:A",
            w + "ToggleLinear:A", w + "ToggleRot:A");
        foreach (string r in new[] { "Nord", "NordOst", "NordWest", "Ost", "Sued", "SuedOst", "SuedWest", "West" })
            Teile(Menue("MenueKopieren"), "VerschiebbarerBereich/" + g + "GruppeKopierrichtung/", "Toggle" + r + ":G");
        Winkel(Ctl<Slider>(Menue("MenueKopieren"), "VerschiebbarerBereich/GruppeDrehen/SliderRotate"));
    }

    // Bombs: the build menu's actors, and the bomb's menu (force, grid, move, fire now or on an event).
    static void MenuesBombe()
    {
        Teile(Menue("UntermenueAktoren"), "VerschiebbarerBereich/", "ButtonBombe:B", "ButtonKugelgenerator:B", "ButtonSelect:B");
        GameObject m = Menue("MenueBombe");
        Teile(m, "VerschiebbarerBereich/", "GruppeRaster/RasterPanel/Wert:T", "GruppeSprengkraft/SliderSprengkraft:S");
        Ctl<Image>(m, "VerschiebbarerBereich/Rahmen");
        Ctl<Image>(m, "VerschiebbarerBereich/TextEventbearbeitungLaeuft");
        foreach (string k in new[] { "AllesLoeschen", "BombeEvent", "BombeVerzoegert", "Fertig", "MenueSchliessen", "Zuenden" })
            Teile(m, "VerschiebbarerBereich/", "Button" + k + ":B");
        foreach (string k in new[] { "Hoch", "Runter", "Nord", "Ost", "Sued", "West", "Raster+", "Raster-" })
            Teile(m, "VerschiebbarerBereich/GruppeVerschieben/", "Button" + k + ":B");
        Slider kraft = Ctl<Slider>(m, "VerschiebbarerBereich/GruppeSprengkraft/SliderSprengkraft");
        kraft.minValue = 1f;
        kraft.maxValue = 10f;
    }

    // Clear up and paint from the build menu: pick (camera's line of sight), then act on the selection
    // (inspector listeners on the camera's DalvoZo).
    static void MenuesAuswahl(DalvoZo dalvo)
    {
        GameObject bauen = Menue("MenueBauen");
        Ctl<Button>(bauen, "Verschiebebereich/ButtonAufraeumen").onClick.AddListener(dalvo.OnButtonAufraeumenPressed);
        Ctl<Button>(bauen, "Verschiebebereich/ButtonMalen").onClick.AddListener(dalvo.OnButtonMalenPressed);
        GameObject m = Menue("UntermenueAuswahlBearbeiten");
        Teile(m, "VerschiebbarerBereich/", "Auswahltext:T");
        Ctl<Button>(m, "VerschiebbarerBereich/ButtonSelect").onClick.AddListener(dalvo.OnButtonABSelectPressed);
        Ctl<Button>(m, "VerschiebbarerBereich/ButtonBack").onClick.AddListener(dalvo.OnButtonABBackPressed);
        Ctl<Button>(m, "VerschiebbarerBereich/ButtonPSelektObj").onClick.AddListener(dalvo.OnButtonABDoSelectPressed);
        Ctl<Button>(m, "VerschiebbarerBereich/ButtonPRelatedObj").onClick.AddListener(dalvo.OnButtonABDoAllRelatedPressed);
    }

    // The object menu: fixed buttons, and per object kind a switched-off group of button templates
    // that ObjektBedienung clones into the horizontal or vertical row.
    static void ObjektMenue()
    {
        GameObject m = Menue("ObjektMenue");
        Teile(m, "VerschiebbarerBereich/", "ButtonMouseRel:B", "ButtonHorizontal:B", "ButtonVertikal:B", "ButtonDetails:B",
            "ButtonZeiger:B", "ButtonReset:B", "GruppeHorizontal:-", "GruppeVertikal:-", "ToggleKamera:G",
            "Aufblendgruppe/Rahmen2/AnzeigeAuswahl/Panel/TextAuswahlObjekt:T", "Aufblendgruppe/Rahmen2/Sperrtext:-");
        Ctl<Image>(m, "VerschiebbarerBereich/ToggleKamera/Background");
        foreach (string unter in new[] { "Bauplatte", "Wand" })
        {
            GameObject u = Pfad(m, "VerschiebbarerBereich/Untermenue" + unter);
            Teile(u, "VBUntermenue" + unter + "/", ":B", "RasterPanel/Wert:T", "ButtonDelete:B", "ButtonModify:B",
                "ButtonRaster+:B", "ButtonRaster-:B", "ButtonRotate:B", "ButtonTranslate:B", "Objekttext:T");
            u.SetActive(false);
        }
        string[] knoepfe = { "Bauplatte", "BombeAendern", "Container", "Dach", "Dachteil", "Etage", "Eventsteuerung", "Fenster",
            "Gelaender", "Gruppe", "Haus", "Kugelgenerator", "Kugelgeneratoren", "Lampe", "Lok", "Lokteil", "Pflanze", "Schiene",
            "Schienensystem", "Signal", "Treppe", "Treppenstufe", "Tuer", "Wagen", "Wagenteil", "Wand", "Wuerfel", "Zug" };
        foreach (string gruppe in new[] { "Bauplatte", "Bombe", "Dachteil", "Kugelgenerator", "Lokteil", "Pflanze", "Schiene", "Wagenteil", "Wuerfel" })
        {
            GameObject g = Pfad(m, "VerschiebbarerBereich/Gruppe" + gruppe);
            foreach (string k in knoepfe) Teile(g, "", "Button" + k + ":B");
            g.SetActive(false);
        }
    }

    static void MenueHaus()
    {
        GameObject m = Menue("MenueHaus");
        Teile(m, "VerschiebbarerBereichHaus/", "ButtonFertig:B", "ButtonAllesLoeschen:B",
            "GruppeVerschieben/ButtonVerschiebenHinten:B", "GruppeVerschieben/ButtonVerschiebenLinks:B",
            "GruppeVerschieben/ButtonVerschiebenRechts:B", "GruppeVerschieben/ButtonVerschiebenVorne:B");
        foreach (string g in new[] { "Hoehe", "Breite", "Laenge", "Etagen" })
            Teile(m, "VerschiebbarerBereichHaus/Gruppe" + g + "/", "Button" + g + "+:B", "Button" + g + "-:B", "InputField:I");
    }

    // The menu canvas of that name below InaktivierbareObjekte (made if missing).
    static GameObject Menue(string name)
    {
        GameObject m = Pfad(inaktiv, name);
        if (m.GetComponent<Canvas>() == null) { m.AddComponent<RectTransform>(); m.AddComponent<Canvas>(); }
        return m;
    }

    // The object at path below root, made (active) where missing; "" is root itself. Below a menu
    // every new object gets a RectTransform.
    static GameObject Pfad(GameObject root, string path)
    {
        Transform t = root.transform;
        if (path.Length > 0)
            foreach (string teil in path.Split('/'))
            {
                Transform c = t.Find(teil);
                if (c == null)
                {
                    c = Child(t.gameObject, teil).transform;
                    if (t is RectTransform) c = c.gameObject.AddComponent<RectTransform>();
                }
                t = c;
            }
        return t.gameObject;
    }

    // The component T of the object at path (both made where missing).
    static T Ctl<T>(GameObject root, string path) where T : Component
    {
        return Teil<T>(Pfad(root, path));
    }
}
