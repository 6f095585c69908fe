// Issue 5's part of the sandbox scene: the plane's instruments, zeppelins, the ball launcher with
// its menu, the track diagram, trains, signals and points menus, and (where the track part has not
// made them) the track-laying templates and menus.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class SzeneMinimiert
{
    static partial void ZuegeUndFlug()
    {
        oberflieger.AddComponent<AudioSource>();

        // Flight instruments on the plane: heading and the marker ball.
        GameObject instrument = oberflieger.transform.Find("Instrument").gameObject;
        ZKind(instrument, "Richtung").AddComponent<TextMesh>().gameObject.AddComponent<Richtungsanzeige>();
        GameObject kugel = ZKind(oberflieger, "AusrichtungKugel");
        kugel.AddComponent<Rigidbody>().isKinematic = true;
        kugel.AddComponent<AusrichtungKugel>();
        oberflieger.AddComponent<InLuft>();

        // The compass is a grandchild of the build camera.
        GameObject kompass = ZKind(ZKind(stillstand, "KompassHalter"), "Kompass");
        foreach (string ebene in new[] { "EbeneOben", "EbeneUnten" })
            ZKind(kompass, ebene).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        kompass.AddComponent<Kompass>();

        // Zeppelins: one wanders in the sky, copies follow every 10 s; a hit lets balloons go.
        GameObject zeppeline = Root("Zeppeline");
        GameObject zeppelin = ZKind(zeppeline, "Zeppelin1");
        zeppelin.AddComponent<Auswahl>();
        ZKind(zeppelin, "Zeppelinrumpf").AddComponent<MeshRenderer>().gameObject.AddComponent<MatScript>();
        zeppelin.AddComponent<Rigidbody>().isKinematic = true;
        zeppelin.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 60f);
        zeppelin.AddComponent<Zeppelin>();
        GameObject ballons = Vorlage(vorlagen, "Luftballons");
        ballons.AddComponent<MeshRenderer>();
        ballons.AddComponent<MatScript>();
        zeppeline.SetActive(true);

        KugelbahnBauen();
        SchienenVorlagen();
        SchienenabbildBauen();
        ZugVorlagen();
    }

    // Buffers at both ends of a vehicle of half length l (front towards its local -x).
    static void ZPuffer(GameObject fahrzeug, float l)
    {
        foreach (string puffer in new[] { "Puffer/PufferVorne", "Puffer/PufferHinten" })
        {
            GameObject p = ZPfad(fahrzeug, puffer);
            p.transform.localPosition = new Vector3(puffer.EndsWith("Vorne") ? -l - 0.3f : l + 0.3f, 0f, 0f);
            p.tag = "Zugteil";
            p.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1f, 2f);
            Rigidbody r = p.AddComponent<Rigidbody>();
            r.mass = 0.5f;
            r.useGravity = false;
            p.AddComponent<FixedJoint>().connectedBody = fahrzeug.GetComponent<Rigidbody>();
        }
    }

    static Material ZMaterial() { return new Material(Shader.Find("Standard")); }

    // A marker image of the diagram (loco or wagon): the picture with its click trigger, the
    // number labels, and the GO linking it to the vehicle.
    static GameObject ZMarke(string name, string bild, params string[] nummern)
    {
        GameObject marke = Vorlage(vorlagen, name);
        marke.AddComponent<RectTransform>();
        marke.AddComponent<GO>();
        GameObject b = ZKind(marke, bild);
        b.AddComponent<Image>();
        b.AddComponent<EventTrigger>();
        foreach (string n in nummern) ZPfad(marke, n + "/Text").AddComponent<Text>();
        return marke;
    }

    // Loco, wagon and train templates, their diagram markers, the train menu and the driving
    // panel (Zugsteuerung) with its menu. Vehicles run along their local -x axis, so the
    // templates are turned 90 degrees to run along a track's +z.
    static void ZugVorlagen()
    {
        Sprite lokSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100f);
        lokSprite.name = "SchieneGeradeMenue";

        GameObject lok = Vorlage(vorlagen, "Lok");
        lok.tag = "Zugteil";
        lok.transform.SetPositionAndRotation(new Vector3(0f, 1.4f, 0f), Quaternion.Euler(0f, 90f, 0f));
        Rigidbody lokRigid = lok.AddComponent<Rigidbody>();
        lokRigid.mass = 20f;
        lokRigid.drag = 0.1f;
        lok.AddComponent<BoxCollider>().size = new Vector3(19f, 2f, 2.6f);
        ZKind(lok, "KameraLok").AddComponent<Camera>();
        ZPfad(lok, "Anzeige/Cylinder");
        foreach (string blinker in new[] { "Blinker/BlinkerLinks", "Blinker/BlinkerRechts" })
            ZPfad(lok, blinker).AddComponent<MeshRenderer>().sharedMaterial = ZMaterial();
        ZKind(lok, "Rad");
        ZPuffer(lok, 9.5f);
        GameObject lokBild = ZKind(lok, "LokBild");
        lokBild.AddComponent<Image>().sprite = lokSprite;
        lokBild.AddComponent<GO>();
        lok.AddComponent<Lok>();
        ZMarke("LokMenue", "LokBild", "LokNummer", "ZugNummer");

        GameObject wagen = Vorlage(vorlagen, "Wagen");
        wagen.tag = "Zugteil";
        wagen.transform.SetPositionAndRotation(new Vector3(0f, 1.4f, 2.5f), Quaternion.Euler(0f, 90f, 0f));
        wagen.AddComponent<Rigidbody>().mass = 10f;
        wagen.AddComponent<BoxCollider>().size = new Vector3(20f, 2f, 2.6f);
        ZPuffer(wagen, 10f);
        wagen.transform.Find("Puffer/PufferVorne").gameObject.AddComponent<PufferVorne>();
        wagen.transform.Find("Puffer/PufferHinten").gameObject.AddComponent<PufferHinten>();
        foreach (string blinker in new[] { "BlinkerVorne/BlinkerLinks", "BlinkerVorne/BlinkerRechts", "BlinkerHinten/BlinkerLinks", "BlinkerHinten/BlinkerRechts" })
            ZPfad(wagen, blinker).AddComponent<MeshRenderer>().sharedMaterial = ZMaterial();
        GameObject wagenBild = ZKind(wagen, "WagenBild");
        wagenBild.AddComponent<Image>().sprite = lokSprite;
        wagenBild.AddComponent<GO>();
        wagen.AddComponent<Wagen>().wagenLaenge = 20f;
        ZMarke("WagenMenue", "WagenBild", "WagenNummer");

        Vorlage(vorlagen, "Wagengruppe").AddComponent<Wagengruppe>();

        GameObject zug = Vorlage(vorlagen, "Zug");
        ZKind(zug, "Kamera").AddComponent<Camera>().enabled = false;
        ZKind(zug, "VerschiebbarerBereichZU").AddComponent<RectTransform>();
        zug.AddComponent<Zug>().enabled = false;

        GameObject menueZug = ZPfad(ZMenue("MenueZug"), "VerschiebbarerBereich");
        foreach (string knopf in new[] { "ButtonLok", "ButtonWagen", "ButtonZurueck", "ButtonFertig", "ButtonLoeschen" })
            ZKnopf(menueZug, knopf, knopf.Substring(6));
        ZKind(menueZug, "ToggleTime").AddComponent<Toggle>().isOn = false;
        GameObject zeit = ZKind(menueZug, "GruppeZeit");
        ZKnopf(zeit, "ButtonPlus", "+");
        ZKnopf(zeit, "ButtonMinus", "-");
        ZPfad(zeit, "InputField/Placeholder").AddComponent<Text>();
        ZPfad(menueZug, "ZugUebersicht").AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 60f);
        ZPfad(menueZug, "ZugUebersicht/VerschiebbarerBereichZU").AddComponent<RectTransform>();

        // The build camera's train choice: network and train dropdowns, new train, pick, cancel.
        GameObject zugauswahl = ZPfad(ZMenue("UntermenueZugauswahl"), "VerschiebbarerBereich");
        zugauswahl.AddComponent<RectTransform>();
        foreach (string knopf in new[] { "ButtonAuswahl", "ButtonNeuenZug", "ButtonAbbrechen" })
            ZKnopf(zugauswahl, knopf, knopf.Substring(6));
        foreach (string liste in new[] { "DropdownSchienensystem", "DropdownZugauswahl" })
            ZPfad(zugauswahl, liste + "/Label").AddComponent<Text>().transform.parent.gameObject.AddComponent<Dropdown>();

        Vorlage(vorlagen, "EmptyZugsteuerung").AddComponent<Zugsteuerung>();
        GameObject steuer = ZPfad(ZMenue("MenueZugsteuerung"), "VerschiebbarerBereich");
        steuer.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 400f);
        foreach (string knopf in new[] { "ButtonSelect", "ButtonList", "GruppeGeschwindigkeit/Button+", "GruppeGeschwindigkeit/Button-", "ButtonFertig", "ButtonAufsetzen",
            "GruppeKuppeln/ButtonEntkuppelnVorne", "GruppeKuppeln/ButtonEntkuppelnHinten", "GruppeKamerasteuerung/ButtonNachVorne", "ButtonList/Auswahlliste/ButtonLeer" })
        {
            GameObject k = ZPfad(steuer, knopf);
            k.AddComponent<Image>();
            k.AddComponent<Button>();
        }
        foreach (string weiche in new[] { "nWLinks", "nWGeradeaus", "nWRechts" })
        {
            GameObject w = ZPfad(steuer, "GruppeWeichensteuerung/" + weiche);
            w.AddComponent<Toggle>();
            w.AddComponent<EventTrigger>();
        }
        ZPfad(steuer, "GruppeWeichensteuerung/PanelFahrweg");
        foreach (string regler in new[] { "GruppeKamerasteuerung/SliderHorizontal", "GruppeKamerasteuerung/SliderVertikal" })
            ZPfad(steuer, regler).AddComponent<Slider>();
        ZPfad(steuer, "GruppeGeschwindigkeit/Digitaltacho/DigitaltachoText").AddComponent<Text>();
        ZPfad(steuer, "GruppeGeschwindigkeit/Tachonadel");
        ZPfad(steuer, "GruppeGeschwindigkeit/BalkenFahrkraft/ImageTraktion").AddComponent<Image>();
        ZPfad(steuer, "GruppeGeschwindigkeit/BalkenFahrkraft/ImageBremsen").AddComponent<Image>();
        ToggleGroup richtung = ZPfad(steuer, "GruppeBremseFahrtrichtung/Fahrtrichtung").AddComponent<ToggleGroup>();
        foreach (string r in new[] { "Vorwaerts", "Rueckwaerts" })
            ZPfad(steuer, "GruppeBremseFahrtrichtung/Fahrtrichtung/" + r).AddComponent<Toggle>().group = richtung;
        ZPfad(steuer, "GruppeBremseFahrtrichtung/Feststellbremse").AddComponent<Toggle>();
        ZPfad(steuer, "AutomatikEin").AddComponent<Toggle>();
        ZPfad(steuer, "Queranzeige/PanelRechts").AddComponent<Image>();
        ZPfad(steuer, "Queranzeige/PanelLinks").AddComponent<Image>();
        ZPfad(steuer, "AnzeigeZugtrennung").SetActive(false);
        GameObject dropdown = ZPfad(steuer, "DropdownLoks");
        dropdown.AddComponent<Dropdown>();
        dropdown.AddComponent<EventTrigger>();
        ZKind(dropdown, "Label").AddComponent<Text>();
    }

    // A template under Vorlagen, unless the track part of the scene (issue 4) made it already.
    static GameObject ZVorlage(string name, out bool neu)
    {
        Transform t = vorlagen.transform.Find(name);
        neu = t == null;
        return neu ? Vorlage(vorlagen, name) : t.gameObject;
    }

    // What laying track needs besides the track pieces, the network and the filler (the track part,
    // SzeneMinimiert.Raster.cs, makes those): their diagram images, the block template, and the laying menus (a direction
    // toggle reports its direction to the ClickRegister, as wired in the inspector).
    static void SchienenVorlagen()
    {
        bool neu;
        foreach (string name in new[] { "SchieneGeradeMenue", "SchieneBogenMenue", "SchienePrellbockMenue", "SignalMenue", "SchieneWeicheMenue" })
        {
            GameObject bild = ZVorlage(name, out neu);
            if (!neu) continue;
            bild.AddComponent<Image>();
            bild.AddComponent<GO>();
            bild.AddComponent<EventTrigger>();
            // A track's image carries its route overlay as first child, shown while it is booked.
            if (name.StartsWith("Schiene")) ZKind(bild, "Fahrweg").AddComponent<Image>().gameObject.SetActive(false);
        }

        // The clearance profile swept along a new piece.
        GameObject lichtraum = inaktiv.transform.Find("Lichtraumprofil").gameObject;
        if (lichtraum.GetComponent<Rigidbody>() == null)
        {
            lichtraum.AddComponent<Rigidbody>().isKinematic = true;
            BoxCollider profil = lichtraum.AddComponent<BoxCollider>();
            profil.size = new Vector3(3f, 4f, 1f);
            profil.center = new Vector3(0f, 2.5f, 0f);
        }
        GameObject block = ZVorlage("TemplateBlock", out neu);
        if (neu) block.AddComponent<Block>();

        // The signal: a housing with a red and a green lamp; its menu.
        GameObject signal = ZVorlage("TemplateSignal", out neu);
        if (neu)
        {
            signal.AddComponent<Rigidbody>();
            signal.AddComponent<BoxCollider>().size = new Vector3(1f, 6f, 1f);
            signal.AddComponent<LLink>();
            signal.AddComponent<iDscript>();
            foreach (string licht in new[] { "Gehaeuse/LichtRot", "Gehaeuse/LichtGruen" })
            {
                GameObject lampe = ZPfad(signal, licht);
                lampe.AddComponent<Light>();
                lampe.AddComponent<MeshRenderer>().sharedMaterial = ZMaterial();
                lampe.AddComponent<EventTrigger>();
            }
            signal.AddComponent<Signal>();
        }
        GameObject signalMenue = ZPfad(ZMenue("MenueSignal"), "VerschiebbarerBereich");
        signalMenue.AddComponent<RectTransform>();
        ZKind(signalMenue, "Rahmen").AddComponent<Image>();
        ZKind(signalMenue, "TextEventbearbeitungLaeuft").AddComponent<Text>();
        foreach (string knopf in new[] { "ButtonRot", "ButtonGruen", "ButtonAus", "ButtonSchliessen", "ButtonLoeschen" })
            ZKnopf(signalMenue, knopf, knopf.Substring(6));

        // The points menu.
        GameObject weicheMenue = ZPfad(ZMenue("MenueWeiche"), "VerschiebbarerBereich");
        weicheMenue.AddComponent<RectTransform>();
        ZKind(weicheMenue, "Rahmen").AddComponent<Image>();
        ZKind(weicheMenue, "TextEventbearbeitungLaeuft").AddComponent<Text>();
        ZKind(weicheMenue, "TextNameWeiche").AddComponent<Text>();
        GameObject weicheGruppe = ZKind(weicheMenue, "GruppeWeiche");
        foreach (string knopf in new[] { "ButtonWeicheGerade", "ButtonWeicheQuer", "ButtonWeicheAus" })
            ZKnopf(weicheGruppe, knopf, knopf.Substring(12));
        ZKnopf(weicheMenue, "ButtonSchliessen", "Schließen");

        if (inaktiv.transform.Find("MenueSchienenLegen") == null)
        {
            // The build menu's "Schienen legen" opens the build camera's track window (inspector listener).
            inaktiv.transform.Find("MenueBauen/Verschiebebereich/ButtonSchienenLegen").GetComponent<Button>().onClick.AddListener(stillstand.GetComponent<DalvoZo>().OnButtonSchienenLegenPressed);
            GameObject legen = ZPfad(ZMenue("MenueSchienenLegen"), "VerschiebbarerBereich");
            foreach (string knopf in new[] { "ButtonUnterbrechen", "ButtonLoeschen", "ButtonSchieneLegen", "ButtonZurueck", "ButtonFertig", "ButtonMehr" })
                ZKnopf(legen, knopf, knopf.Substring(6));
            GameObject fortsetzen = ZMenue("MenueSchieneFortsetzen");
            ClickRegister register = fortsetzen.AddComponent<ClickRegister>();
            GameObject richtungen = ZPfad(fortsetzen, "VerschiebbarerBereich");
            foreach (RasterObjekte.schieneRichtung r in new[] { RasterObjekte.schieneRichtung.nachLinksOben, RasterObjekte.schieneRichtung.hoch, RasterObjekte.schieneRichtung.nachRechtsOben,
                RasterObjekte.schieneRichtung.nachLinks, RasterObjekte.schieneRichtung.geradeaus, RasterObjekte.schieneRichtung.nachRechts,
                RasterObjekte.schieneRichtung.nachLinksUnten, RasterObjekte.schieneRichtung.runter, RasterObjekte.schieneRichtung.nachRechtsUnten })
            {
                int wert = (int)r;
                ZKind(richtungen, r.ToString()).AddComponent<Toggle>().onValueChanged.AddListener(an => register.OnClick(wert));
            }
            GameObject mehr = ZPfad(ZMenue("MenueSchieneMehr"), "VerschiebbarerBereich");
            foreach (string knopf in new[] { "ButtonAbschliessen", "ButtonAuswaehlenOffen", "ButtonAuswaehlenGeschlossen", "ButtonAbbruch", "ButtonWeicheLinks", "ButtonWeicheRechts",
                "ButtonWeicheLinksR", "ButtonWeicheRechtsR", "ButtonWeicheKLinks", "ButtonWeicheKRechts", "ButtonSignalRueckwaerts", "ButtonSignalVorwaerts" })
                ZKnopf(mehr, knopf, knopf.Substring(6));
        }
    }

    // The track diagram: sprite sets in "Bilderspeicher" and, on the network template, the
    // diagram menu with its scrollable image area, and the folder of blocks.
    static void SchienenabbildBauen()
    {
        GameObject speicher = Root("Bilderspeicher");
        foreach (string satz in new[] { "SchieneGeradeMenue", "SchieneBogenMenue", "SchieneWeicheMenue", "SignalMenue", "SchienePrellbockMenue" })
        {
            Bilderauswahl b = ZKind(speicher, satz).AddComponent<Bilderauswahl>();
            foreach (System.Reflection.FieldInfo f in typeof(Bilderauswahl).GetFields())
                f.SetValue(b, Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100f));
            foreach (System.Reflection.FieldInfo f in typeof(Bilderauswahl).GetFields())
                ((Sprite)f.GetValue(b)).name = satz + f.Name;
        }
        speicher.SetActive(true);

        GameObject netz = vorlagen.transform.Find("EmptySchiene").gameObject; // the track part's network template
        if (netz.GetComponent<Schienenabbild>() == null) netz.AddComponent<Schienenabbild>();
        if (netz.transform.Find("MenueSchienensystem") != null) return;
        GameObject menue = ZKind(netz, "MenueSchienensystem");
        menue.AddComponent<Canvas>();
        menue.AddComponent<ScrollRect>();
        menue.SetActive(false);
        GameObject vb = ZKind(menue, "VerschiebbarerBereich");
        vb.AddComponent<RectTransform>();
        ZKind(vb, "TextMenueSchienensystem").AddComponent<Text>();
        ZKnopf(vb, "ButtonGrossKlein", ">");
        GameObject gross = ZKind(vb, "GruppeGross");
        ZKnopf(gross, "ButtonMenueSchliessen", "X");
        ZKnopf(gross, "ButtonTestanzeige", "Testanzeige\nein");
        GameObject test = ZKind(gross, "GruppeTest");
        foreach (string panel in new[] { "PanelBlocknummerVorne", "PanelBlocknummerHinten", "PanelSelObj", "PanelStatus", "PanelFahrweg" })
            ZPfad(test, panel + "/Text").AddComponent<Text>();
        ZKind(test, "ToggleBlockanzeigeDynamisch").AddComponent<Toggle>();
        test.SetActive(false);
        GameObject auswahl = ZKind(gross, "GruppeAuswahl");
        foreach (string knopf in new[] { "ButtonSchieneAuswahl", "ButtonBlockAuswahl", "ButtonFahrwegStarten", "ButtonFahrwegFortsetzen", "ButtonFahrwegLoeschen", "ButtonFahrwegAuswaehlen" })
            ZKnopf(auswahl, knopf, knopf.Substring(6));
        ZKind(auswahl, "ToggleFuerLok").AddComponent<Toggle>();
        ZKind(auswahl, "ToggleRueckwaerts").AddComponent<Toggle>();
        GameObject ebene = ZKind(gross, "GruppeEbene");
        ZPfad(ebene, "AnzeigeAktuelleEbene/Text").AddComponent<Text>();
        ZPfad(ebene, "AnzeigeZahlEbenen/Text").AddComponent<Text>();
        ZKnopf(ebene, "ButtonPlus", "+");
        ZKnopf(ebene, "ButtonMinus", "-");
        ZKnopf(ebene, "ButtonAllesAufblenden", "alles aufblenden");
        GameObject abbild = ZKind(vb, "GruppeInteraktivesSchienenabbild");
        ZKnopf(abbild, "ButtonFocus", "Focus");
        Slider skalierung = ZKind(abbild, "SliderSkalierung").AddComponent<Slider>();
        skalierung.minValue = 0.1f;
        skalierung.maxValue = 3f;
        skalierung.value = 1f;
        GameObject view = ZPfad(abbild, "Scroll View/Viewport");
        view.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 300f);
        ZKind(view, "VerschiebbarerBereich").AddComponent<RectTransform>();
    }

    // The ball launcher: its template (a launcher ball with three lines, the folder for shot
    // balls), the ball template, and the launcher's menu and edit submenu.
    static void KugelbahnBauen()
    {
        GameObject generator = Vorlage(vorlagen, "Kugelgenerator");
        GameObject rigid = ZKind(generator, "RigidObjekt");
        rigid.AddComponent<Rigidbody>().isKinematic = true;
        GameObject sphere = ZKind(rigid, "Sphere");
        sphere.AddComponent<MeshRenderer>();
        sphere.AddComponent<SphereCollider>(); // what the camera looks at: the launcher is two levels up
        sphere.tag = "Kugelgenerator";
        foreach (string linie in new[] { "Line1", "Line2", "Line3" }) ZKind(sphere, linie).AddComponent<LineRenderer>();
        ZKind(generator, "Kugeln");
        ZKind(generator, "Objekttext").AddComponent<TextMesh>();
        generator.AddComponent<iDscript>();
        generator.AddComponent<Kugelgenerator>();

        GameObject kugel = Vorlage(vorlagen, "Kugel");
        kugel.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        kugel.AddComponent<SphereCollider>().radius = 0.5f;
        kugel.AddComponent<Rigidbody>();
        kugel.AddComponent<Light>();
        kugel.AddComponent<AudioSource>();
        kugel.AddComponent<AudioSource>();
        kugel.AddComponent<KugelScript2>();

        GameObject menue = ZMenue("MenueKugelgenerator");
        GameObject vb = ZPfad(menue, "VerschiebbarerBereich");
        vb.AddComponent<RectTransform>();
        ZKind(vb, "Rahmen").AddComponent<Image>();
        ZKind(vb, "TextEventbearbeitungLaeuft").AddComponent<Text>();
        foreach (string knopf in new[] { "ButtonStart", "ButtonStop", "ButtonAllesLoeschen", "ButtonOst", "ButtonWest", "ButtonNord", "ButtonSued", "ButtonTestkugel", "ButtonMenueSchliessen" })
            ZKnopf(vb, knopf, knopf.Substring(6));
        foreach (string regler in new[] { "SliderRichtung", "SliderWinkel", "SliderGeschwindigkeit", "SliderLautstaerke", "SliderHelligkeit" })
            ZKind(vb, regler).AddComponent<Slider>();
        GameObject farben = ZKind(vb, "GruppeFarbe");
        ToggleGroup farbGruppe = farben.AddComponent<ToggleGroup>();
        foreach (string farbe in new[] { "ToggleWeiss", "ToggleBunt", "ToggleRot", "ToggleBlau", "ToggleGruen" })
            ZKind(farben, farbe).AddComponent<Toggle>().group = farbGruppe;
        GameObject tueren = ZKind(vb, "GruppeTueren");
        ToggleGroup tuerGruppe = tueren.AddComponent<ToggleGroup>();
        foreach (string tuer in new[] { "TuerenAuf", "TuerenZu" })
            ZKind(tueren, tuer).AddComponent<Toggle>().group = tuerGruppe;

        // The build menu's actor submenu, where a ball launcher (or a bomb) is placed.
        GameObject aktoren = ZMenue("UntermenueAktoren");
        foreach (string knopf in new[] { "ButtonKugelgenerator", "ButtonBombe", "ButtonSelect" })
            if (aktoren.transform.Find("VerschiebbarerBereich/" + knopf) == null) ZKnopf(ZPfad(aktoren, "VerschiebbarerBereich"), knopf, knopf.Substring(6));

        GameObject unter = ZMenue("UntermenueKugelgeneratorObjektBearbeiten");
        GameObject uvb = ZPfad(unter, "VerschiebbarerBereich");
        uvb.AddComponent<RectTransform>();
        GameObject bed = ZPfad(uvb, "Bedienungselemente/VerschiebbarerBereich");
        ZKnopf(bed, "ButtonMenue", "Menü");
        ZKnopf(bed, "ButtonMalen", "Malen");
        ZKnopf(ZKind(uvb, "GruppeMalenAbschliessen"), "ButtonMalenAbschliessen", "Malen abschließen");
    }

    // The object at path "a/b/c" under parent, made where missing.
    static GameObject ZPfad(GameObject parent, string path)
    {
        GameObject g = parent;
        foreach (string teil in path.Split('/'))
        {
            Transform t = g.transform.Find(teil);
            g = t != null ? t.gameObject : ZKind(g, teil);
        }
        return g;
    }

    // A menu: a canvas under InaktivierbareObjekte, registered by Inaktiv under its name.
    static GameObject ZMenue(string name)
    {
        return Menue(name);
    }

    static GameObject ZKind(GameObject parent, string name)
    {
        return Child(parent, name);
    }

    static GameObject ZKnopf(GameObject parent, string name, string text)
    {
        GameObject b = ZKind(parent, name);
        b.AddComponent<Image>();
        b.AddComponent<Button>();
        ZKind(b, "Text").AddComponent<Text>().text = text;
        return b;
    }
}
