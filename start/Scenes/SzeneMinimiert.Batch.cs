// The batch, build camera, scenario and event part of the sandbox scene: the scenario
// picker and the scenarios under Szenarios.
using UnityEngine;
using UnityEngine.UI;

public static partial class SzeneMinimiert
{
    /// <summary>
    /// Builds, in one pass, the scenario picker, the insertion menu, the debug and bug-report
    /// menus, the follow camera and its menu, the lamp, event and key templates, the direct-control
    /// template and the Nacht scenario. Each transform.Find further down reads a path that an
    /// earlier call in this method has already named, so the order of these steps matters.
    /// </summary>
    static partial void BatchUndKamera()
    {
        // The scenario picker (Szenarios.MenueEinhaengen): category and name dropdowns, description, load.
        string v = "VerschiebbarerBereich/", c = v + "GruppeAuswahl/Scroll View/Viewport/Content/";
        // Each entry is a path below the menu, then a colon, then the components it lists, with
        // "+" joining several; v and c are shared prefixes, so c expands to
        // VerschiebbarerBereich/GruppeAuswahl/Scroll View/Viewport/Content/.
        Menue("MenueSzenario", v + "ButtonMenueSchliessen:Button", v + "ButtonLaden:Button",
            c + "GruppeArt/DropdownArt:Dropdown+EventTrigger", c + "GruppeArt/DropdownArt/Label:Text",
            c + "GruppeAuswahlName/DropdownName:Dropdown+EventTrigger", c + "GruppeAuswahlName/DropdownName/Label:Text",
            v + "GruppeBeschreibung/InputField:InputField", v + "GruppeBeschreibung/InputField/Placeholder:Text");

        // Inserting a saved design (LadenSpeichern): the placing menu, and in the ready-made menu's
        // settlements overview a button per design (ObjektNachladen, as set in the inspector).
        Slider drehen = Menue("MenueNachladen", v + "WertTyp:Text", v + "ButtonAllesLoeschen:Button", v + "ButtonFertig:Button", v + "ButtonMehr:Button",
            v + "GruppeHoch/ButtonHochVerschieben:Button", v + "GruppeHoch/ButtonHochKameraDrehen:Button",
            v + "GruppeRunter/ButtonRunterVerschieben:Button", v + "GruppeRunter/ButtonRunterKameraDrehen:Button",
            v + "GruppeLinks/ButtonLinksVerschieben:Button", v + "GruppeLinks/ButtonLinksKameraDrehen:Button",
            v + "GruppeRechts/ButtonRechtsVerschieben:Button", v + "GruppeRechts/ButtonRechtsKameraDrehen:Button",
            v + "GruppeVorne/ButtonVorneVerschieben:Button", v + "GruppeVorne/ButtonVorneKameraDrehen:Button",
            v + "GruppeHinten/ButtonHintenVerschieben:Button", v + "GruppeHinten/ButtonHintenKameraDrehen:Button",
            v + "GruppeDrehen/SliderRotate:Slider", v + "GruppeDrehen/SliderRotate/InputField:InputField",
            v + "UntermenueRaster/VBUntermenueRaster/ButtonRaster+:Button", v + "UntermenueRaster/VBUntermenueRaster/ButtonRaster-:Button",
            v + "UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert:Text").transform.Find(v + "GruppeDrehen/SliderRotate").GetComponent<Slider>();
        // The slider is found through the returned menu at the same path listed in the call above,
        // so the two strings must stay identical; the range matches the one Winkel gives the other
        // turn sliders.
        drehen.minValue = -180f; // the turn in degrees
        drehen.maxValue = 180f;
        // If UntermenueFertigbau already exists below inaktiv, that object is used as it is;
        // otherwise Menue makes it.
        Transform fb = inaktiv.transform.Find("UntermenueFertigbau");
        GameObject fertigbau = fb != null ? fb.gameObject : Menue("UntermenueFertigbau");
        Ui(fertigbau, v + "ButtonSiedlungen/SiedlungenUebersicht:off");
        // ObjektNachladen is added to the plate button, and the four fields set below are all this
        // setup gives it.
        ObjektNachladen platte = Ui(fertigbau, v + "ButtonSiedlungen/SiedlungenUebersicht/ButtonPlatte:Button").AddComponent<ObjektNachladen>();
        platte.myPfadNachladen = "Nachladen/Siedlungen/Platte.xml"; // a plate, recorded with the game
        platte.myTyp = "Platte";
        // The scale is 20 by 10 by 20.
        platte.myScale = new Vector3(20f, 10f, 20f);
        platte.myPosOri = new Vector3(40f, 245f, 1420f);

        // The debug menu (Fehler, opened by the build menu's test button) and the bug report form
        // (Fehlermeldung; the registered menu is the template the debug menu copies).
        string t = v + "GruppeTest/", i = v + "GruppeInfo/VerschiebbarerBereich/";
        // t and i are prefixes for the test group and the info group's scroll area; Fehler is
        // added to the menu that Menue returns, after all of these parts are listed.
        Menue("MenueFehler", v + "ButtonAllesLoeschen:Button", v + "ButtonFehlermeldung:Button", v + "ButtonInfo:Button",
            t + "ButtonPrefabs:Button", t + "ButtonLOD0sperren:Button", t + "ButtonLOD0sperren/Text:Text", t + "ButtonTest:Button",
            t + "ButtonInkr:Button", t + "ButtonTestfunktionenEinAus:Button", t + "ButtonTestfunktionenEinAus/Text:Text",
            t + "ToggleFrameSuperv:Toggle", t + "InputFieldCounterMax:InputField", t + "InputFieldCounterMax/Placeholder:Text",
            v + "GruppeInfo:ScrollRect+off", i + "WertVersionSzene:Text", i + "WertPlattform:Text", i + "WertDatumBereitstellung:Text",
            i + "WertVersionUnity:Text", i + "WertVersionBatchdatei:Text", i + "Rahmen").AddComponent<Fehler>();
        // The path expands to MenueFehler/VerschiebbarerBereich/GruppeTest/ToggleFrameSuperv,
        // which is the toggle listed in the call above.
        inaktiv.transform.Find("MenueFehler/" + t + "ToggleFrameSuperv").GetComponent<Toggle>().isOn = true; // the supervision starts on (Flusssteuerung)
        // The returned menu is kept so its input field can be wired, and its component added,
        // after the call.
        GameObject meldung = Menue("MenueFehlermeldung", v + "Scroll View/Viewport/InputField:InputField", v + "Scroll View/Viewport/InputField/Text:Text",
            v + "Scroll View/Scrollbar Vertical:Scrollbar", v + "GruppeFehlerklasse/Dropdown:Dropdown", v + "GruppeFehlerklasse/Dropdown/Label:Text",
            v + "GruppeFehlernummer/TextFehlernummerAusgabe:Text", v + "ButtonAllesLoeschen:Button", v + "ButtonFertig:Button");
        // The input field's textComponent is pointed at its child Text by hand; both paths are
        // entries of the Menue call above.
        meldung.transform.Find(v + "Scroll View/Viewport/InputField").GetComponent<InputField>().textComponent =
            meldung.transform.Find(v + "Scroll View/Viewport/InputField/Text").GetComponent<Text>();
        // Fehlermeldung is added only after the input field has its text component.
        meldung.AddComponent<Fehlermeldung>();

        // The follow camera: registered by Inaktiv with the other cameras (child 0 is its spot light),
        // and its menu.
        GameObject haft = Child(oberflieger, "Haftkamera");
        // The follow camera is a child of oberflieger and gets its Camera before anything else.
        haft.AddComponent<Camera>();
        // The Spot child is made right after the Camera, before any other child of haft.
        Child(haft, "Spot").AddComponent<Light>().type = LightType.Spot;
        // Haftkamera is added last, once its Camera and its Spot child both exist.
        haft.AddComponent<Haftkamera>();
        // k is the prefix of the camera control group that holds the two direction sliders and the
        // fix-target button.
        string k = v + "GruppeKamerasteuerung/";
        Menue("MenueHaftkamera", v + "ButtonMenueSchliessen:Button", v + "ButtonFertig:Button", v + "Rahmen:Image",
            v + "GruppePosition/ButtonVor:Button", v + "GruppePosition/ButtonZurueck:Button", v + "GruppePosition/ButtonRechts:Button",
            v + "GruppePosition/ButtonLinks:Button", v + "GruppeDrehen/ButtonRechts:Button", v + "GruppeDrehen/ButtonLinks:Button",
            k + "SliderHorizontal:Slider", k + "SliderVertikal:Slider", k + "ButtonZielFixieren:Button", v + "GruppeGroesse/SliderGroesse:Slider");
        // the object menu's camera toggle is on: the fixed camera
        inaktiv.transform.Find("ObjektMenue/VerschiebbarerBereich/ToggleKamera").GetComponent<Toggle>().isOn = true;

        // Events and keys (Eventsteuerung): the lamp template the plates place, the lamp's menu,
        // the event control menu and the templates of a new event and key.
        GameObject lampen = Child(vorlagen, "Lampen");
        // The lamp template sits in the Lampen folder under vorlagen.
        GameObject lampe = Vorlage(lampen, "Lampe");
        // Both the template root and its sphere carry the tag Lampe.
        lampe.tag = "Lampe";
        lampe.AddComponent<LLink>();
        GameObject kugel = Child(Child(lampe, "Lampe1"), "Sphere");
        kugel.tag = "Lampe";
        // The sphere sits 1.5 above Lampe1, and with a radius of 0.5 its collider spans heights
        // 1.0 to 2.0 relative to Lampe1.
        kugel.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        kugel.AddComponent<SphereCollider>().radius = 0.5f;
        // Each template build makes a fresh material from the Standard shader for the sphere.
        kugel.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        kugel.AddComponent<Light>().type = LightType.Point;
        // Lampe is added after the whole child chain Lampe1/Sphere, with its light, is in place.
        lampe.AddComponent<Lampe>();
        Menue("MenueLampe", v + "ButtonMenueSchliessen:Button", v + "ButtonLoeschen:Button", v + "SliderFarbe:Slider",
            v + "SliderSaettigung:Slider", v + "SliderHelligkeit:Slider", v + "ToggleAn:Toggle", v + "ToggleAus:Toggle",
            v + "ToggleSporadisch:Toggle", v + "ToggleDaemmerung:Toggle", v + "ToggleBewegung:Toggle", v + "Anzeigefeld:Image",
            v + "TextEventbearbeitungLaeuft:Text");
        // The returned menu is kept as ereignis so that the dropdown loop below can add its seven
        // selection lists.
        GameObject ereignis = Menue("MenueEventsteuerung", v + "ButtonMenueSchliessen:Button", v + "ButtonZeitsteuerungAnAus:Button",
            v + "ButtonEventNeu:Button", v + "ButtonEventNeu/GruppeEventart/ButtonEventSel:Button", v + "ButtonKeyNeu:Button",
            v + "ButtonKeyNeu/GruppeKeyBeschreibung/InputField:InputField", v + "ButtonKeyNeu/GruppeKeyBeschreibung/InputField/Text:Text",
            v + "ButtonKamerafahrt:Button", v + "ButtonDirektsteuerungAn:Button", v + "ButtonAendern:Button", v + "ButtonLoeschen:Button",
            v + "GruppeKeyAendern/ButtonKeyAendernFertig:Button", v + "GruppeKeyAendern/DropdownEventLoeschen:Dropdown+EventTrigger",
            v + "GruppeKeyAendern/DropdownEventLoeschen/Label:Text", v + "GruppeKeyAendern/DropdownEventHinzufuegen:Dropdown+EventTrigger",
            v + "GruppeKeyAendern/DropdownEventHinzufuegen/Label:Text", v + "GruppeAnzeigenSelect/TextObjektname:Text",
            v + "GruppeLampe/SliderFarbe:Slider", v + "GruppeLampe/SliderSaettigung:Slider", v + "GruppeLampe/SliderHelligkeit:Slider",
            v + "GruppeLampe/ToggleStehend:Toggle", v + "GruppeLampe/ToggleHaengend:Toggle", v + "GruppeLampe/ToggleAn:Toggle",
            v + "GruppeLampe/ToggleAus:Toggle", v + "GruppeLampe/ToggleSporadisch:Toggle", v + "GruppeLampe/ToggleDaemmerung:Toggle",
            v + "GruppeLampe/ToggleBewegung:Toggle");
        // Each name gives two entries; for example, Bomben gives GruppeAuswahl/DropdownBomben with
        // Dropdown and EventTrigger, and its Label with Text, so seven names make fourteen
        // entries.
        foreach (string liste in new[] { "Lampenauswahl", "Kugelgeneratoren", "Bomben", "Signale", "Weichen", "Events", "Keys" })
        {
            Ui(ereignis, v + "GruppeAuswahl/Dropdown" + liste + ":Dropdown+EventTrigger");
            Ui(ereignis, v + "GruppeAuswahl/Dropdown" + liste + "/Label:Text");
        }
        // The direct control window (Direktsteuerung) the event menu opens: a toggle per kind, and
        // templates of the rows it fills with event and key buttons.
        GameObject direkt = Vorlage(vorlagen, "TemplateDirektsteuerung");
        // dc nests under dv, and dh nests under dc, so every row-template path lies inside the
        // scroll view's content.
        string dv = "MenueDirektsteuerung/VerschiebbarerBereich/", dc = dv + "GruppeAuswahl/Scroll View/Viewport/Content/", dh = dc + "GruppeHorizontalTemplate/";
        // The template's root object is the MenueDirektsteuerung canvas itself.
        Ui(direkt, "MenueDirektsteuerung:Canvas");
        // The six TextKeine entries carry +off; the loop after this one writes their texts.
        foreach (string teil in new[] { dv + "ButtonMenueSchliessen:Button", dv + "TextBitteTypAuswaehlen:Text", dv + "GruppeAuswahl/Scroll View/Scrollbar Vertical:Scrollbar",
            dc + "TextKeineLampenEv:Text+off", dc + "TextKeineKugelgeneratorEv:Text+off", dc + "TextKeineSignalEv:Text+off", dc + "TextKeineWeichenEv:Text+off",
            dc + "TextKeineBombenEv:Text+off", dc + "TextKeineKeys:Text+off", dc + "GruppeHorizontalTemplate2/GruppeObjekt/ButtonObjekt/Text:Text",
            dc + "GruppeHorizontalTemplateKey/GruppeKey/InputField:InputField", dc + "GruppeHorizontalTemplateKey/GruppeKey/InputField/Text:Text",
            dc + "GruppeHorizontalTemplateKey/GruppeKey/ButtonKeyAusloesen:Button", dc + "GruppeHorizontalTemplateKey/GruppeKey/ButtonKeyAusloesen/Text:Text" })
            Ui(direkt, teil);
        // What each list shows while it has nothing to list.
        foreach (string[] keine in new[] { new[] { "LampenEv", "Lampenevents" }, new[] { "KugelgeneratorEv", "Kugelgeneratorevents" },
            new[] { "SignalEv", "Signalevents" }, new[] { "WeichenEv", "Weichenevents" }, new[] { "BombenEv", "Bombenevents" }, new[] { "Keys", "Keys" } })
            direkt.transform.Find(dc + "TextKeine" + keine[0]).GetComponent<Text>().text = "Keine " + keine[1];
        // For each of the five kinds, this makes a type toggle, a label in the object group, and
        // an event template button with a ButtonEvent child and its Text; for example, Signal
        // gives ToggleTypSignal and EventSignalTemplate/ButtonEvent/Text.
        foreach (string art in new[] { "Lampe", "Kugelgenerator", "Signal", "Weiche", "Bombe" })
        {
            Ui(direkt, dv + "ToggleTyp" + art + ":Toggle");
            Ui(direkt, dh + "GruppeObjekt/GruppeObjektVertikal/TemplateBeschriftung" + art + ":Text");
            Ui(direkt, dh + "Event" + art + "Template:Button");
            Ui(direkt, dh + "Event" + art + "Template/ButtonEvent:Button");
            Ui(direkt, dh + "Event" + art + "Template/ButtonEvent/Text:Text");
        }
        // each kind's event template shows the event's values beside its fire button
        foreach (string feld in new[] { "Lampe:Farbfeld", "Lampe:TextLampenModus", "Lampe:TextLampenPosition", "Lampe:TextLampenDrehung", "Kugelgenerator:Farbfeld",
            "Kugelgenerator:TextKGModus", "Kugelgenerator:TextPosition", "Kugelgenerator:TextRichtung", "Kugelgenerator:TextWinkel", "Kugelgenerator:TextGeschwindigkeit",
            "Kugelgenerator:TextLautstaerke", "Kugelgenerator:TextHelligkeit", "Kugelgenerator:TextTueren", "Signal:TextSignalStatus", "Weiche:TextWeicheStatus",
            "Bombe:TextBombeTyp", "Bombe:TextBombePosition", "Bombe:TextBombeSprengkraft" })
        {
            // "Lampe:Farbfeld" splits into af[0] Lampe and af[1] Farbfeld.
            string[] af = feld.Split(':');
            // That pair becomes dh + EventLampeTemplate/GruppeEventVertikal/Farbfeld with an
            // Image; every other field name gets a Text, under the template made for its kind in
            // the loop above.
            Ui(direkt, dh + "Event" + af[0] + "Template/GruppeEventVertikal/" + af[1] + (af[1] == "Farbfeld" ? ":Image" : ":Text"));
        }
        // Keys have no per-kind event template, so only their type toggle is made here.
        Ui(direkt, dv + "ToggleTypKeys:Toggle");
        // The three row templates are switched off only after all their children have been made.
        foreach (string vorlage in new[] { "GruppeHorizontalTemplate", "GruppeHorizontalTemplate2", "GruppeHorizontalTemplateKey" })
            direkt.transform.Find(dc + vorlage).gameObject.SetActive(false);
        // Direktsteuerung is added last, once every part of the template exists.
        direkt.AddComponent<Direktsteuerung>();
        // Both the event and the key template get LLink first and then their own component.
        GameObject ev = Vorlage(vorlagen, "EmptyEvent");
        ev.AddComponent<LLink>();
        ev.AddComponent<Event>();
        GameObject key = Vorlage(vorlagen, "EmptyKey");
        key.AddComponent<LLink>();
        key.AddComponent<Key>();

        // The scenarios: Szenarios/<category>/<name> with EmptySzenario and its description; child 0
        // is the scenario's menu (the parts EmptySzenario.MenueSzenarioEinhaengen wires).
        // Beleuchtung/Nacht replays Szenariodateien/Beleuchtung/Nacht.xml (the light set to night).
        Szenario("Beleuchtung", "Nacht", "Die Welt bei Nacht: das Licht ist auf 0.1 gedimmt.");
    }

    // The early prototype's cameras (switched on after InaktivierbareObjekte, so Inaktiv leaves them
    // alone): the main camera with MivevoErstesScript, read by the light (HelligkeitsScript) and the
    // spot (SpotScript), and the lamp camera with MivevoLampenKamera.
    static GameObject Prototyp()
    {
        // The prototype root is placed at 500, 20, 500, and every child below is made relative to
        // it.
        GameObject prototyp = Root("Prototyp");
        prototyp.transform.position = new Vector3(500f, 20f, 500f);
        GameObject kamera = Child(prototyp, "Main Camera");
        // Camera.main looks cameras up by the MainCamera tag, so this camera is the one it
        // returns.
        kamera.tag = "MainCamera";
        kamera.AddComponent<Camera>();
        // MouseLook is added to both cameras of the prototype.
        kamera.AddComponent<MouseLook>();
        kamera.AddComponent<MivevoErstesScript>();
        // The Light is added first, and HelligkeitsScript goes on the same object through the
        // light's gameObject.
        Child(prototyp, "Licht").AddComponent<Light>().gameObject.AddComponent<HelligkeitsScript>();
        GameObject spot = Child(prototyp, "Spot");
        spot.AddComponent<Light>().type = LightType.Spot;
        spot.AddComponent<SpotScript>();
        GameObject lampenkamera = Child(prototyp, "Lampenkamera");
        lampenkamera.AddComponent<Camera>();
        lampenkamera.AddComponent<MouseLook>();
        lampenkamera.AddComponent<MivevoLampenKamera>();
        // The root is returned to the caller, which decides when it is switched on.
        return prototyp;
    }

    /// <summary>
    /// Makes Szenarios/&lt;kategorie&gt;/&lt;name&gt;, which holds the description as a Text, an
    /// EmptySzenario and a switched-off menu, and returns the scenario object.
    /// </summary>
    static GameObject Szenario(string kategorie, string name, string beschreibung)
    {
        Transform k = szenarios.transform.Find(kategorie);
        // An existing category object is reused, so Nacht and Beleuchtung1 both end up under one
        // Beleuchtung object.
        GameObject art = k != null ? k.gameObject : Child(szenarios, kategorie);
        GameObject szenario = Child(art, name);
        // The description is kept in a Text component on the scenario object itself.
        szenario.AddComponent<Text>().text = beschreibung;
        EmptySzenario leer = szenario.AddComponent<EmptySzenario>();
        // For Szenario("Beleuchtung", "Nacht", …) this gives the Pfadname Beleuchtung/Nacht.
        leer.Pfadname = kategorie + "/" + name;
        string g = "VerschiebbarerBereich/MenueGross/";
        // The menu is the first child made under the new scenario, and SzenarioBeleuchtung1
        // reaches it through GetChild(0).
        GameObject menue = Child(szenario, "Menue" + name);
        menue.AddComponent<RectTransform>();
        menue.AddComponent<Canvas>();
        // g is the large menu's prefix; the small menu is listed with off, and it holds only the
        // button that switches back to the large one.
        foreach (string teil in new[] { g + "ToggleBedienung:Toggle", g + "ButtonMenueKlein:Button", g + "ButtonBeleuchtungAuswaehlen:Button",
            g + "GruppeBeleuchtung/ButtonTag:Button", g + "GruppeBeleuchtung/ButtonNacht:Button", "VerschiebbarerBereich/MenueKlein:off",
            "VerschiebbarerBereich/MenueKlein/ButtonMenueGross:Button" })
            Ui(menue, teil);
        // The menu is switched off only after all its parts exist, and only then is it handed to
        // EmptySzenario.
        menue.SetActive(false);
        leer.MenueSzenario = menue;
        return szenario;
    }
}
