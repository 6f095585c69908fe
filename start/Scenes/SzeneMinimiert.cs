// Builds the sandbox scene "SzeneMinimiert": the roots the sandbox code looks up by name
// (InaktivierbareObjekte, Stillstandskamera, Oberflieger, Szenarios, Versionen, InstObjekte,
// Vorlagen, Terrain) with their components and the menus found through Inaktiv.
using UnityEngine;
using UnityEngine.UI;
using UnityEditor.Events;
using RasterObjekte;

public static partial class SzeneMinimiert
{
    // The roots, for the parts' builders below (one file each: SzeneMinimiert.<Teil>.cs).
    static GameObject versionen, terrain, instObjekte, vorlagen, szenarios, oberflieger, stillstand, inaktiv;

    // Each part of the sandbox adds what it needs before the roots are switched on.
    static partial void BatchUndKamera();   // menus, batch, build camera, scenarios, events
    static partial void RasterUndPlatten(); // grid, plates, tracks, wall stones
    static partial void ZuegeUndFlug();     // trains, track diagram, flight, marble run
    static partial void HaeuserUndBau();    // houses, walls, roofs, groups, bombs
    static partial void HaftkameraUndFruehe(); // follow camera, two-way links, the early camera scripts
    static partial void BombenUndPflanzen(); // plants, bombs, Beleuchtung1/Tuerme1, instruments
    static partial void DirektUndSzenarien(); // Direktsteuerung panel, railway/flight/marble scenarios

    [Scene("SzeneMinimiert")]
    static void Build()
    {
        // Every root is built inactive and switched on at the end in the order Unity's scene load
        // gives: all objects exist before the first Awake runs.
        GameObject eventSystem = Root("EventSystem");
        eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
        versionen = Root("Versionen");
        versionen.AddComponent<VersionenSpiel>();

        // The ground: a flat collider at y = 0, 4000 x 4000 round the terrain, so the ground is below
        // the circle the plane flies after take-off (where the build camera starts).
        UnityStub.Layers.Set(8, "Floor");
        terrain = Root("Terrain");
        terrain.layer = 8;
        terrain.AddComponent<Terrain>();
        BoxCollider boden = terrain.AddComponent<BoxCollider>();
        boden.center = new Vector3(500f, -0.5f, 500f);
        boden.size = new Vector3(4000f, 1f, 4000f);

        // The built objects and their folders.
        instObjekte = Root("InstObjekte");
        Child(instObjekte, "Gruppen");
        GameObject pflanzen = Child(instObjekte, "Pflanzen");
        Child(pflanzen, "Baeume");
        Child(pflanzen, "Blumen");
        Child(pflanzen, "Straeucher");
        Child(instObjekte, "Temp");
        Child(instObjekte, "Allgemein").AddComponent<Allgemein>();
        GameObject objekteEvent = Child(instObjekte, "ObjekteEventsteuerung");
        foreach (string ordner in new[] { "Events", "Keys", "Kugelgeneratoren", "Signale", "Bomben", "Weichen", "Lampen" })
            Child(objekteEvent, ordner).AddComponent<LLink>();
        objekteEvent.AddComponent<Eventsteuerung>();
        // The scene's base plate, which the code knows by its name only (no plate script, no id, not
        // tagged "Bauplatte"): a 400 x 400 collider at the origin; a copy's batch lowers it with the terrain.
        GameObject bauplatte1 = Child(instObjekte, "Bauplatte1");
        bauplatte1.transform.position = new Vector3(0f, 0.5f, 0f);
        bauplatte1.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
        // Templates: inactive children of Vorlagen, cloned by the code.
        vorlagen = Root("Vorlagen");
        Vorlage(vorlagen, "GLink").AddComponent<GLink>();
        Vorlage(vorlagen, "LLink").AddComponent<LLink>();
        szenarios = Root("Szenarios");
        szenarios.AddComponent<Szenarios>();

        // The plane with its cameras and flight instruments.
        oberflieger = Root("Oberflieger");
        oberflieger.AddComponent<Rigidbody>();
        oberflieger.AddComponent<Animator>();
        Child(oberflieger, "Main Camera").AddComponent<Camera>();
        Child(oberflieger, "Camera2").AddComponent<Camera>();
        Child(oberflieger, "Verschiebung");
        GameObject instrument = Child(oberflieger, "Instrument");
        Child(instrument, "Cylindery");
        GameObject hoehe = Child(instrument, "3D Text");
        hoehe.AddComponent<TextMesh>();
        hoehe.AddComponent<Hoehe>();
        oberflieger.AddComponent<Autopilot>();

        // The build camera: its scripts, its mouse look, the projectors and the cursor.
        stillstand = Root("Stillstandskamera");
        stillstand.AddComponent<Camera>();
        stillstand.AddComponent<MouseLook2>();
        stillstand.AddComponent<Auswahl>();
        stillstand.AddComponent<malen>();
        stillstand.AddComponent<Raster>();
        stillstand.AddComponent<ObjektBedienung>();
        stillstand.AddComponent<LadenSpeichern>();
        stillstand.AddComponent<DalvoZo>();
        Child(stillstand, "ProjektorStillstandskamera");
        Child(stillstand, "ProjektorKopStillstandskamera");
        GameObject cursor = Child(stillstand, "Cursor");
        cursor.AddComponent<MeshRenderer>();
        cursor.AddComponent<CursorStillstand>();

        inaktiv = Root("InaktivierbareObjekte");
        Materialien mat = Child(inaktiv, "Lichtraumprofil").AddComponent<Materialien>();
        foreach (System.Reflection.FieldInfo f in typeof(Materialien).GetFields())
        {
            // the material slots, named as Inaktiv.GetMaterial asks for them (matTyp names)
            string n = f.Name == "holz" || f.Name == "leinen" || f.Name == "stein" || f.Name == "gras" ? char.ToUpper(f.Name[0]) + f.Name.Substring(1) : f.Name;
            f.SetValue(mat, new Material(Shader.Find("Standard")) { name = n });
        }
        Child(inaktiv, "CursorNachladen").SetActive(false);
        inaktiv.AddComponent<Inaktiv>();
        inaktiv.AddComponent<Batch>();
        inaktiv.AddComponent<Flusssteuerung>();
        Menues();

        BatchUndKamera();
        RasterUndPlatten();
        ZuegeUndFlug();
        HaeuserUndBau();
        DirektUndSzenarien();
        BombenUndPflanzen();
        HaftkameraUndFruehe();

        foreach (GameObject g in new[] { eventSystem, versionen, terrain, vorlagen, instObjekte, oberflieger, stillstand, inaktiv, szenarios, Prototyp() })
            g.SetActive(true);
    }

    // The shared menus: canvases under InaktivierbareObjekte that Inaktiv registers by name, each
    // with the controls the code finds by path. Buttons that only the inspector wires get their
    // listener here.
    static void Menues()
    {
        Autopilot autopilot = oberflieger.GetComponent<Autopilot>();
        DalvoZo dalvozo = stillstand.GetComponent<DalvoZo>();

        GameObject haupt = Menue("MenueHauptmenue", "ButtonEinstellungen:EventTrigger+Button", "ButtonSzenario:Button",
            "ButtonBauen:Button", "ButtonFliegen:Button", "ButtonAusblenden:Button");
        Klick(haupt, "ButtonBauen", autopilot.OnHauptmenueBauen);
        Klick(haupt, "ButtonFliegen", autopilot.OnHauptmenueFliegen);
        Klick(haupt, "ButtonAusblenden", autopilot.OnHauptmenueAusblenden);

        GameObject bauen = Menue("MenueBauen", "Verschiebebereich/ButtonBauplatte:EventTrigger+Button",
            "Verschiebebereich/ButtonEinstellungen:EventTrigger+Button", "Verschiebebereich/ButtonFertigbau:EventTrigger+Button",
            "Verschiebebereich/ButtonMauerBauen:EventTrigger+Button", "Verschiebebereich/ButtonGruppen:EventTrigger+Button",
            "Verschiebebereich/ButtonBatch:EventTrigger+Button", "Verschiebebereich/ButtonAktoren:EventTrigger+Button",
            "Verschiebebereich/ButtonSchienenLegen:Button", "Verschiebebereich/ButtonSzenarios:Button",
            "Verschiebebereich/ButtonKopieren:Button", "Verschiebebereich/ButtonSpeichern:Button",
            "Verschiebebereich/ButtonLaden:Button", "Verschiebebereich/ButtonTest:Button",
            "Verschiebebereich/ButtonZurueck:Button", "Verschiebebereich/ButtonAusblenden:Button",
            "Verschiebebereich/ButtonHilfe:Button", "Verschiebebereich/ButtonFahren:Button", "Verschiebebereich/ButtonBeenden:Button",
            "Verschiebebereich/ButtonZugAufsetzen:Button");
        Klick(bauen, "Verschiebebereich/ButtonAusblenden", dalvozo.OnButtonAusblendenPressed);
        Klick(bauen, "Verschiebebereich/ButtonHilfe", dalvozo.OnButtonHelpPressed);
        Klick(bauen, "Verschiebebereich/ButtonFahren", dalvozo.OnButtonFahrenPressed);
        Klick(bauen, "Verschiebebereich/ButtonZugAufsetzen", dalvozo.OnButtonZugAufsetzenPressed);
        Klick(bauen, "Verschiebebereich/ButtonBeenden", dalvozo.OnEndPressed);
        Klick(bauen, "Verschiebebereich/ButtonSpeichern", dalvozo.OnButtonSpeichernPressed);
        Klick(bauen, "Verschiebebereich/ButtonLaden", dalvozo.OnButtonLadenPressed);
        Klick(bauen, "Verschiebebereich/ButtonTest", dalvozo.OnButtonTestPressed);
        Klick(bauen, "Verschiebebereich/ButtonZurueck", autopilot.OnHauptmenueZurueck);
        GameObject knoepfe = Menue("Verschiebeknoepfe", "VerschiebeknopfLinks:Button", "VerschiebeknopfRechts:Button");
        // Both scroll buttons switch the buttons through OnScrollBauMenue too; the game's own listeners come and go.
        foreach (string knopf in new[] { "VerschiebeknopfLinks", "VerschiebeknopfRechts" })
            UnityEventTools.AddPersistentListener(knoepfe.transform.Find(knopf).GetComponent<Button>().onClick, dalvozo.OnScrollBauMenue);
        string p = "VerschiebbarerBereich/";
        Menue("MenuePositionsanzeige", p + "GruppeAuswahl/ToggleKamera:Toggle", p + "GruppeAuswahl/ToggleQuality:Toggle",
            p + "GruppeAuswahl/ToggleObjekt/Label:Text", p + "GruppeAuswahl/ToggleObjekt/Label/TooltipName/Text:Text",
            p + "GruppeX/WertX:Text", p + "GruppeY/Kamera/WertY:Text", p + "GruppeY/Objekt/WertYo:Text", p + "GruppeY/Objekt/WertYu:Text",
            p + "GruppeZ/WertZ:Text", p + "GruppeRichtung/WertRichtung:Text", p + "GruppeNeigung/WertNeigung:Text",
            p + "Gruppenanzeige/NameGruppe:Text", p + "GruppeQuality/WertQuality:Text", p + "GruppeQuality/WertSichtweite:Text",
            p + "GruppeQuality/WertRigidbodies:Text", p + "GruppeQuality/WertKugeln:Text", p + "GruppeQuality/WertFrames:Text")
            .transform.Find("VerschiebbarerBereich").gameObject.AddComponent<Positionsanzeige>();

        string e = "VerschiebbarerBereich/";
        Menue("ObjektMenue", "VerschiebbarerBereich/ButtonMouseRel:Button", "VerschiebbarerBereich/ButtonHorizontal:Button",
            "VerschiebbarerBereich/ButtonVertikal:Button", "VerschiebbarerBereich/ButtonDetails:Button",
            "VerschiebbarerBereich/ButtonZeiger:Button", "VerschiebbarerBereich/GruppeHorizontal",
            "VerschiebbarerBereich/GruppeVertikal", "VerschiebbarerBereich/ToggleKamera:Toggle",
            "VerschiebbarerBereich/ToggleKamera/Background:Image",
            "VerschiebbarerBereich/Aufblendgruppe/Rahmen2/AnzeigeAuswahl/Panel/TextAuswahlObjekt:Text",
            "VerschiebbarerBereich/Aufblendgruppe/Rahmen2/Sperrtext:Text", "VerschiebbarerBereich/ButtonReset:Button",
            "VerschiebbarerBereich/GruppeBauplatte", "VerschiebbarerBereich/GruppeWuerfel", "VerschiebbarerBereich/GruppeDachteil",
            "VerschiebbarerBereich/GruppePflanze", "VerschiebbarerBereich/GruppeLokteil", "VerschiebbarerBereich/GruppeWagenteil",
            "VerschiebbarerBereich/GruppeSchiene", "VerschiebbarerBereich/GruppeKugelgenerator", "VerschiebbarerBereich/GruppeBombe");
        // The object menu's grid submenus for plates and walls (hidden until a plate or wall is edited).
        foreach (string art in new[] { "Bauplatte", "Wand" })
        {
            string u = "VerschiebbarerBereich/Untermenue" + art + "/VBUntermenue" + art + "/";
            Menue("ObjektMenue", u + "ButtonRaster+:Button", u + "ButtonRaster-:Button", u + "RasterPanel/Wert:Text");
        }
        // The object menu's button templates, one group per kind of object; ObjektBedienung clones
        // the ones that fit the picked object into the horizontal or vertical row.
        GameObject objektMenue = inaktiv.transform.Find("ObjektMenue").gameObject;
        foreach (string art in new[] { "Bauplatte", "Wand" })
            objektMenue.transform.Find("VerschiebbarerBereich/Untermenue" + art).gameObject.SetActive(false);
        foreach (string gruppe in new[] {
            "GruppeBauplatte:Treppenstufe,Treppe,Gelaender,Lampe,Eventsteuerung,Bauplatte,Etage,Haus,Gruppe,Container",
            "GruppeWuerfel:Fenster,Tuer,Wuerfel,Wand,Etage,Haus,Gruppe", "GruppeDachteil:Dachteil,Dach,Etage,Haus,Gruppe",
            "GruppePflanze:Pflanze,Gruppe", "GruppeLokteil:Lokteil,Lok,Zug,Schienensystem,Gruppe",
            "GruppeWagenteil:Wagenteil,Wagen,Zug,Schienensystem,Gruppe", "GruppeSchiene:Schiene,Signal,Schienensystem,Gruppe",
            "GruppeKugelgenerator:Kugelgenerator,Kugelgeneratoren,Eventsteuerung,Gruppe", "GruppeBombe:BombeAendern,Eventsteuerung" })
        {
            string[] gk = gruppe.Split(':');
            foreach (string knopf in gk[1].Split(','))
                Ui(objektMenue, "VerschiebbarerBereich/" + gk[0] + "/Button" + knopf + ":Button");
            objektMenue.transform.Find("VerschiebbarerBereich/" + gk[0]).gameObject.SetActive(false);
        }

        // The batch menu (Batch.BatchmenueEinhaengen).
        Menue("MenueBatch", e + "ButtonAnzeigen:Button", e + "ButtonAnzeigen/Anzeigefenster:off", e + "ButtonAnzeigen/Anzeigefenster/Text:Text",
            e + "ButtonSchreiben:Button", e + "ButtonReset:Button", e + "ButtonStepForward:Button", e + "ButtonStepOver:Button",
            e + "ButtonStepBack:Button", e + "ButtonFertig:Button", e + "GruppeNaechsterSchritt/ScrollX/Viewport/Anzeige/Text:Text");

        GameObject einst = Menue("MenueEinstellungen", e + "ButtonLicht:Button", e + "ButtonLicht/SliderLight:Slider", e + "ButtonLicht/SliderLight/Panel/Wert:Text",
            e + "ButtonLautstaerke:Button", e + "ButtonLautstaerke/SliderSound:Slider", e + "ButtonLautstaerke/SliderSound/Panel/Wert:Text",
            e + "ButtonRaster:Button", e + "ButtonRaster/SliderRaster:Slider", e + "ButtonRaster/SliderRaster/Panel/Wert:Text",
            e + "ButtonGeschwindigkeit:Button", e + "ButtonSpeichern:Button",
            e + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/ButtonTasten:Button",
            e + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/ButtonZeit:Button",
            e + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeTasten/SliderGeschwindigkeit:Slider",
            e + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeTasten/Panel/Wert:Text",
            e + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeZeit/ButtonPlus:Button",
            e + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeZeit/ButtonMinus:Button",
            e + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeZeit/InputField:InputField",
            e + "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeZeit/InputField/Placeholder:Text",
            e + "ButtonLautstaerke/SliderSound/ButtonTest:Button", e + "ButtonRaster/SliderRaster/ButtonShowRaster:Button",
            e + "GruppeGravitation/GrEin:Toggle", e + "GruppeGravitation/GrAus:Toggle");
        einst.transform.Find(e + "GruppeGravitation/GrAus").GetComponent<Toggle>().isOn = true; // gravity starts off
        // Each section's controls start hidden: its button shows them (DalvoZo.OnEinstellmenue...).
        foreach (string s in new[] { "ButtonLicht/SliderLight", "ButtonLautstaerke/SliderSound", "ButtonRaster/SliderRaster", "ButtonGeschwindigkeit/GruppeGeschwindigkeit",
            "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeTasten", "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeZeit" })
            einst.transform.Find(e + s).gameObject.SetActive(false);
        // brightness 0..2, as the game's own light slider (DalvoZo.getHelligkeit), standing at the default 1.3
        Slider licht = einst.transform.Find(e + "ButtonLicht/SliderLight").GetComponent<Slider>();
        licht.maxValue = 2f;
        licht.value = 1.3f;
        // The sliders' and test buttons' inspector listeners: volume 0..1, grid and speed in whole steps 1..20.
        einst.transform.Find(e + "ButtonLautstaerke/SliderSound").GetComponent<Slider>().onValueChanged.AddListener(dalvozo.OnValueSoundChanged);
        einst.transform.Find(e + "ButtonLautstaerke/SliderSound/ButtonTest").gameObject.AddComponent<AudioSource>();
        Klick(einst, e + "ButtonLautstaerke/SliderSound/ButtonTest", dalvozo.OnButtonSoundTestPressed);
        Klick(einst, e + "ButtonRaster/SliderRaster/ButtonShowRaster", dalvozo.OnButtonShowRasterPressed);
        foreach (string s in new[] { "ButtonRaster/SliderRaster", "ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeTasten/SliderGeschwindigkeit" })
        {
            Slider stufen = einst.transform.Find(e + s).GetComponent<Slider>();
            stufen.minValue = 1f;
            stufen.maxValue = 20f;
            stufen.wholeNumbers = true;
            stufen.onValueChanged.AddListener(s.EndsWith("Raster") ? dalvozo.OnValueRasterChanged : dalvozo.OnValueGeschwindigkeitChanged);
        }

        Menue("MessageBoxUI", e + "Infotext:Text", e + "MBButton:Button").AddComponent<MBScript>();
        Menue("MessageBoxUIScroll", e + "Infotext:Text", e + "Rahmen2/Infotext2:Text", e + "MBButton:Button").AddComponent<MBScriptScroll>();
        Menue("CheckBoxUI", e + "Rahmen/Rahmen2/Infotext2:Text", e + "MBButtonJa:Button", e + "MBButtonNein:Button");
        Menue("BlipBlop", e + "Infotext:Text").AddComponent<Animator>();
    }

    // The canvas named name under InaktivierbareObjekte (made if missing) with children along the
    // given paths ("A/B/C:Button+Text" adds the components to C).
    static GameObject Menue(string name, params string[] teile)
    {
        Transform da = inaktiv.transform.Find(name);
        GameObject menue = da != null ? da.gameObject : Child(inaktiv, name);
        if (da == null) { menue.AddComponent<RectTransform>(); menue.AddComponent<Canvas>(); }
        foreach (string teil in teile) Ui(menue, teil);
        return menue;
    }

    static GameObject Ui(GameObject parent, string teil)
    {
        string[] pk = teil.Split(':');
        GameObject g = parent;
        foreach (string n in pk[0].Split('/'))
        {
            Transform t = g.transform.Find(n);
            if (t != null) { g = t.gameObject; continue; }
            g = Child(g, n);
            g.AddComponent<RectTransform>();
        }
        if (pk.Length > 1)
            foreach (string k in pk[1].Split('+'))
                switch (k)
                {
                    case "Button": g.AddComponent<Button>(); break;
                    case "EventTrigger": g.AddComponent<UnityEngine.EventSystems.EventTrigger>(); break;
                    case "Text": g.AddComponent<Text>(); break;
                    case "Image": g.AddComponent<Image>(); break;
                    case "Slider": g.AddComponent<Slider>(); break;
                    case "Toggle": g.AddComponent<Toggle>(); break;
                    case "InputField": g.AddComponent<InputField>(); break;
                    case "Dropdown": g.AddComponent<Dropdown>(); break;
                    case "Scrollbar": g.AddComponent<Scrollbar>(); break;
                    case "Canvas": g.AddComponent<Canvas>(); break;
                    case "ScrollRect": g.AddComponent<ScrollRect>(); break;
                    case "off": g.SetActive(false); break;
                    default: throw new System.ArgumentException("unknown UI part " + k);
                }
        return g;
    }

    // A listener the inspector would set on a button.
    static void Klick(GameObject menue, string pfad, UnityEngine.Events.UnityAction aktion)
    {
        menue.transform.Find(pfad).GetComponent<Button>().onClick.AddListener(aktion);
    }

    static GameObject Root(string name)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    static GameObject Vorlage(GameObject vorlagen, string name)
    {
        GameObject g = Child(vorlagen, name);
        g.SetActive(false);
        return g;
    }

    // The object at parent/path, made (with the missing objects on the way) when it is not there yet.
    static GameObject Ort(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string name in path.Split('/'))
        {
            Transform c = t.Find(name);
            if (c == null) c = Child(t.gameObject, name).transform;
            t = c;
        }
        return t.gameObject;
    }

    // The component T on go, added when go has none.
    static T Teil<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g;
    }
}
