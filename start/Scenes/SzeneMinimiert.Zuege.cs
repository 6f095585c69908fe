// The trains and flight part of the sandbox scene: the plane's instruments, zeppelins, the ball launcher with
// its menu, the track diagram, trains, signals and points menus, and the track-laying menus and
// images (the track pieces and network template are the track part's, SzeneMinimiert.Raster.cs).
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
        Child(instrument, "Richtung").AddComponent<TextMesh>().gameObject.AddComponent<Richtungsanzeige>();
        GameObject kugel = Child(oberflieger, "AusrichtungKugel");
        kugel.AddComponent<Rigidbody>().isKinematic = true;
        kugel.AddComponent<AusrichtungKugel>();
        oberflieger.AddComponent<InLuft>();

        // The compass is a grandchild of the build camera.
        GameObject kompass = Child(Child(stillstand, "KompassHalter"), "Kompass");
        foreach (string ebene in new[] { "EbeneOben", "EbeneUnten" })
            Child(kompass, ebene).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        Kompass kompassBlatt = kompass.AddComponent<Kompass>();
        // its dials by day and by night (N), upper face and lower (Sp)
        kompassBlatt.tKompassBlatt = new Texture2D(4, 4) { name = "KompassBlatt" };
        kompassBlatt.tKompassBlattN = new Texture2D(4, 4) { name = "KompassBlattN" };
        kompassBlatt.tKompassBlattSp = new Texture2D(4, 4) { name = "KompassBlattSp" };
        kompassBlatt.tKompassBlattSpN = new Texture2D(4, 4) { name = "KompassBlattSpN" };

        // Zeppelins: one wanders in the sky, copies follow every 10 s; a hit lets balloons go.
        GameObject zeppeline = Root("Zeppeline");
        GameObject zeppelin = Child(zeppeline, "Zeppelin1");
        zeppelin.AddComponent<Auswahl>();
        Child(zeppelin, "Zeppelinrumpf").AddComponent<MeshRenderer>().gameObject.AddComponent<MatScript>();
        zeppelin.AddComponent<Rigidbody>().isKinematic = true;
        zeppelin.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 60f);
        zeppelin.AddComponent<Zeppelin>();
        GameObject ballons = Vorlage(vorlagen, "Luftballons");
        ballons.AddComponent<MeshRenderer>();
        ballons.AddComponent<MatScript>();
        zeppeline.SetActive(true);

        KugelbahnBauen();
        SchienenVorlagen();
        // A curve's track runs along its local -x (its end is 10 back along x and 1.99 along z),
        // so the template is turned to lay it along the heading, with its body along x.
        Transform bogen = vorlagen.transform.Find("SchieneBogen");
        bogen.rotation = Quaternion.Euler(0f, 90f, 0f);
        bogen.GetComponent<BoxCollider>().size = new Vector3(9.6f, 0.4f, 3f);
        bogen.GetComponent<BoxCollider>().center = new Vector3(-5f, 0f, 1f);
        SchienenabbildBauen();
        ZugVorlagen();
    }

    // Buffers at both ends of a vehicle of half length l (front towards its local -x).
    static void ZPuffer(GameObject fahrzeug, float l)
    {
        foreach (string puffer in new[] { "Puffer/PufferVorne", "Puffer/PufferHinten" })
        {
            GameObject p = Ort(fahrzeug, puffer);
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
        GameObject b = Child(marke, bild);
        b.AddComponent<Image>();
        b.AddComponent<EventTrigger>();
        foreach (string n in nummern) Ort(marke, n + "/Text").AddComponent<Text>();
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
        // Zug.aufsetzen sets a wagon down its template's z along the line's first piece, a loco its z plus half its
        // length and a quarter piece, and pushes the loco 35 on and 25 back onto the wagon (40 on for a later wagon):
        // at 15 and 17.5 the loco and two wagons come to stand on the line, the second wagon at its buffer stop.
        lok.transform.SetPositionAndRotation(new Vector3(0f, 1.4f, 15f), Quaternion.Euler(0f, 90f, 0f));
        Rigidbody lokRigid = lok.AddComponent<Rigidbody>();
        lokRigid.mass = 20f;
        lokRigid.drag = 0.1f;
        lok.AddComponent<BoxCollider>().size = new Vector3(19f, 2f, 2.6f);
        Child(lok, "KameraLok").AddComponent<Camera>();
        Ort(lok, "Anzeige/Cylinder");
        foreach (string blinker in new[] { "Blinker/BlinkerLinks", "Blinker/BlinkerRechts" })
            Ort(lok, blinker).AddComponent<MeshRenderer>().sharedMaterial = ZMaterial();
        Child(lok, "Rad");
        ZPuffer(lok, 9.5f);
        GameObject lokBild = Child(lok, "LokBild");
        lokBild.AddComponent<Image>().sprite = lokSprite;
        lokBild.AddComponent<GO>();
        lok.AddComponent<Lok>();
        ZMarke("LokMenue", "LokBild", "LokNummer", "ZugNummer");

        GameObject wagen = Vorlage(vorlagen, "Wagen");
        wagen.tag = "Zugteil";
        wagen.transform.SetPositionAndRotation(new Vector3(0f, 1.4f, 17.5f), Quaternion.Euler(0f, 90f, 0f));
        Rigidbody wagenRigid = wagen.AddComponent<Rigidbody>();
        wagenRigid.mass = 10f;
        wagenRigid.drag = 0.1f; // as the loco, and Wagen.myRigidDragIni before Start reads it
        wagen.AddComponent<BoxCollider>().size = new Vector3(20f, 2f, 2.6f);
        ZPuffer(wagen, 10f);
        wagen.transform.Find("Puffer/PufferVorne").gameObject.AddComponent<PufferVorne>();
        wagen.transform.Find("Puffer/PufferHinten").gameObject.AddComponent<PufferHinten>();
        foreach (string blinker in new[] { "BlinkerVorne/BlinkerLinks", "BlinkerVorne/BlinkerRechts", "BlinkerHinten/BlinkerLinks", "BlinkerHinten/BlinkerRechts" })
            Ort(wagen, blinker).AddComponent<MeshRenderer>().sharedMaterial = ZMaterial();
        GameObject wagenBild = Child(wagen, "WagenBild");
        wagenBild.AddComponent<Image>().sprite = lokSprite;
        wagenBild.AddComponent<GO>();
        wagen.AddComponent<Wagen>().wagenLaenge = 20f;
        ZMarke("WagenMenue", "WagenBild", "WagenNummer");

        // The group of a wagon left behind is cloned and never switched on by the code: its template is on.
        Child(vorlagen, "Wagengruppe").AddComponent<Wagengruppe>();

        GameObject zug = Vorlage(vorlagen, "Zug");
        Child(zug, "Kamera").AddComponent<Camera>().enabled = false;
        Child(zug, "VerschiebbarerBereichZU").AddComponent<RectTransform>();
        zug.AddComponent<Zug>().enabled = false;

        GameObject menueZug = Ort(Menue("MenueZug"), "VerschiebbarerBereich");
        foreach (string knopf in new[] { "ButtonLok", "ButtonWagen", "ButtonZurueck", "ButtonFertig", "ButtonLoeschen" })
            ZKnopf(menueZug, knopf, knopf.Substring(6));
        Child(menueZug, "ToggleTime").AddComponent<Toggle>().isOn = false;
        GameObject zeit = Child(menueZug, "GruppeZeit");
        ZKnopf(zeit, "ButtonPlus", "+");
        ZKnopf(zeit, "ButtonMinus", "-");
        Ort(zeit, "InputField/Placeholder").AddComponent<Text>();
        Ort(menueZug, "ZugUebersicht").AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 60f);
        Ort(menueZug, "ZugUebersicht/VerschiebbarerBereichZU").AddComponent<RectTransform>();

        // The build camera's train choice: network and train dropdowns, new train, pick, cancel.
        GameObject zugauswahl = Ort(Menue("UntermenueZugauswahl"), "VerschiebbarerBereich");
        zugauswahl.AddComponent<RectTransform>();
        foreach (string knopf in new[] { "ButtonAuswahl", "ButtonNeuenZug", "ButtonAbbrechen" })
            ZKnopf(zugauswahl, knopf, knopf.Substring(6));
        foreach (string liste in new[] { "DropdownSchienensystem", "DropdownZugauswahl" })
            Ort(zugauswahl, liste + "/Label").AddComponent<Text>().transform.parent.gameObject.AddComponent<Dropdown>();

        Vorlage(vorlagen, "EmptyZugsteuerung").AddComponent<Zugsteuerung>();
        GameObject steuer = Ort(Menue("MenueZugsteuerung"), "VerschiebbarerBereich");
        steuer.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 400f);
        foreach (string knopf in new[] { "ButtonSelect", "ButtonList", "GruppeGeschwindigkeit/Button+", "GruppeGeschwindigkeit/Button-", "ButtonFertig", "ButtonAufsetzen",
            "GruppeKuppeln/ButtonEntkuppelnVorne", "GruppeKuppeln/ButtonEntkuppelnHinten", "GruppeKamerasteuerung/ButtonNachVorne", "ButtonList/Auswahlliste/ButtonLeer" })
        {
            GameObject k = Ort(steuer, knopf);
            k.AddComponent<Image>();
            k.AddComponent<Button>();
        }
        foreach (string weiche in new[] { "nWLinks", "nWGeradeaus", "nWRechts" })
        {
            GameObject w = Ort(steuer, "GruppeWeichensteuerung/" + weiche);
            w.AddComponent<Toggle>();
            w.AddComponent<EventTrigger>();
        }
        Ort(steuer, "GruppeWeichensteuerung/PanelFahrweg");
        foreach (string regler in new[] { "GruppeKamerasteuerung/SliderHorizontal", "GruppeKamerasteuerung/SliderVertikal" })
            Ort(steuer, regler).AddComponent<Slider>();
        Ort(steuer, "GruppeGeschwindigkeit/Digitaltacho/DigitaltachoText").AddComponent<Text>();
        Ort(steuer, "GruppeGeschwindigkeit/Tachonadel");
        Ort(steuer, "GruppeGeschwindigkeit/BalkenFahrkraft/ImageTraktion").AddComponent<Image>();
        Ort(steuer, "GruppeGeschwindigkeit/BalkenFahrkraft/ImageBremsen").AddComponent<Image>();
        ToggleGroup richtung = Ort(steuer, "GruppeBremseFahrtrichtung/Fahrtrichtung").AddComponent<ToggleGroup>();
        foreach (string r in new[] { "Vorwaerts", "Rueckwaerts" })
            Ort(steuer, "GruppeBremseFahrtrichtung/Fahrtrichtung/" + r).AddComponent<Toggle>().group = richtung;
        Ort(steuer, "GruppeBremseFahrtrichtung/Feststellbremse").AddComponent<Toggle>();
        Ort(steuer, "AutomatikEin").AddComponent<Toggle>();
        Ort(steuer, "Queranzeige/PanelRechts").AddComponent<Image>();
        Ort(steuer, "Queranzeige/PanelLinks").AddComponent<Image>();
        Ort(steuer, "AnzeigeZugtrennung").SetActive(false);
        GameObject dropdown = Ort(steuer, "DropdownLoks");
        dropdown.AddComponent<Dropdown>();
        dropdown.AddComponent<EventTrigger>();
        Child(dropdown, "Label").AddComponent<Text>();
    }

    // A template under Vorlagen, unless the track part of the scene made it already.
    static GameObject ZVorlage(string name, out bool neu)
    {
        Transform t = vorlagen.transform.Find(name);
        neu = t == null;
        return neu ? Vorlage(vorlagen, name) : t.gameObject;
    }

    // What laying track needs besides the track pieces, the network and the filler (the track part,
    // SzeneMinimiert.Raster.cs, makes those): their diagram images, the block template, and the laying
    // menus (a direction toggle reports its direction to the ClickRegister, as wired in the inspector).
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
            if (name.StartsWith("Schiene")) Child(bild, "Fahrweg").AddComponent<Image>().gameObject.SetActive(false);
        }

        // The clearance profile swept along a new piece.
        GameObject lichtraum = inaktiv.transform.Find("Lichtraumprofil").gameObject;
        if (lichtraum.GetComponent<Rigidbody>() == null)
        {
            lichtraum.AddComponent<Rigidbody>().isKinematic = true;
            BoxCollider profil = lichtraum.AddComponent<BoxCollider>();
            profil.size = new Vector3(3f, 4f, 1f);
            profil.center = new Vector3(0f, 1.5f - 9.41f, 0f); // the laying code lifts it 9.41 above a track end: it reaches from the rails up
        }
        GameObject block = ZVorlage("TemplateBlock", out neu);
        if (neu) block.AddComponent<Block>();

        // The signal: a mast (the part the object menu and the build camera pick, tagged "Signal"
        // right below the Signal component), a housing with a red and a green lamp in front; its menu.
        GameObject signal = ZVorlage("TemplateSignal", out neu);
        if (neu)
        {
            signal.AddComponent<Rigidbody>();
            GameObject mast = Child(signal, "Mast");
            mast.transform.localPosition = new Vector3(0f, 3f, 0f);
            mast.AddComponent<BoxCollider>().size = new Vector3(1f, 6f, 1f);
            mast.tag = "Signal";
            signal.AddComponent<LLink>();
            signal.AddComponent<iDscript>();
            foreach (string licht in new[] { "Gehaeuse/LichtRot", "Gehaeuse/LichtGruen" })
            {
                GameObject lampe = Ort(signal, licht);
                lampe.transform.localPosition = new Vector3(0f, licht.EndsWith("Rot") ? 5.5f : 4.9f, -0.7f);
                lampe.AddComponent<SphereCollider>().radius = 0.25f;
                lampe.AddComponent<Light>();
                lampe.AddComponent<MeshRenderer>().sharedMaterial = ZMaterial();
                lampe.AddComponent<EventTrigger>();
            }
            signal.AddComponent<Signal>();
        }
        GameObject signalMenue = Ort(Menue("MenueSignal"), "VerschiebbarerBereich");
        signalMenue.AddComponent<RectTransform>();
        Child(signalMenue, "Rahmen").AddComponent<Image>();
        Child(signalMenue, "TextEventbearbeitungLaeuft").AddComponent<Text>();
        foreach (string knopf in new[] { "ButtonRot", "ButtonGruen", "ButtonAus", "ButtonSchliessen", "ButtonLoeschen" })
            ZKnopf(signalMenue, knopf, knopf.Substring(6));

        // The points menu.
        GameObject weicheMenue = Ort(Menue("MenueWeiche"), "VerschiebbarerBereich");
        weicheMenue.AddComponent<RectTransform>();
        Child(weicheMenue, "Rahmen").AddComponent<Image>();
        Child(weicheMenue, "TextEventbearbeitungLaeuft").AddComponent<Text>();
        Child(weicheMenue, "TextNameWeiche").AddComponent<Text>();
        GameObject weicheGruppe = Child(weicheMenue, "GruppeWeiche");
        foreach (string knopf in new[] { "ButtonWeicheGerade", "ButtonWeicheQuer", "ButtonWeicheAus" })
            ZKnopf(weicheGruppe, knopf, knopf.Substring(12));
        ZKnopf(weicheMenue, "ButtonSchliessen", "Schließen");

        if (inaktiv.transform.Find("MenueSchienenLegen") == null)
        {
            // The build menu's "Schienen legen" opens the build camera's track window (DalvoZo wires it itself).
            GameObject legen = Ort(Menue("MenueSchienenLegen"), "VerschiebbarerBereich");
            foreach (string knopf in new[] { "ButtonUnterbrechen", "ButtonLoeschen", "ButtonSchieneLegen", "ButtonZurueck", "ButtonFertig", "ButtonMehr" })
                ZKnopf(legen, knopf, knopf.Substring(6));
            GameObject fortsetzen = Menue("MenueSchieneFortsetzen");
            ClickRegister register = fortsetzen.AddComponent<ClickRegister>();
            GameObject richtungen = Ort(fortsetzen, "VerschiebbarerBereich");
            foreach (RasterObjekte.schieneRichtung r in new[] { RasterObjekte.schieneRichtung.nachLinksOben, RasterObjekte.schieneRichtung.hoch, RasterObjekte.schieneRichtung.nachRechtsOben,
                RasterObjekte.schieneRichtung.nachLinks, RasterObjekte.schieneRichtung.geradeaus, RasterObjekte.schieneRichtung.nachRechts,
                RasterObjekte.schieneRichtung.nachLinksUnten, RasterObjekte.schieneRichtung.runter, RasterObjekte.schieneRichtung.nachRechtsUnten })
            {
                int wert = (int)r;
                Child(richtungen, r.ToString()).AddComponent<Toggle>().onValueChanged.AddListener(an => register.OnClick(wert));
            }
            GameObject mehr = Ort(Menue("MenueSchieneMehr"), "VerschiebbarerBereich");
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
            Bilderauswahl b = Child(speicher, satz).AddComponent<Bilderauswahl>();
            foreach (System.Reflection.FieldInfo f in typeof(Bilderauswahl).GetFields())
                f.SetValue(b, Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100f));
            foreach (System.Reflection.FieldInfo f in typeof(Bilderauswahl).GetFields())
                ((Sprite)f.GetValue(b)).name = satz + f.Name;
            // A diagram image starts with its set's black picture.
            Image bild = vorlagen.transform.Find(satz).GetComponent<Image>();
            if (bild.sprite == null) bild.sprite = b.BildSchwarz;
        }
        speicher.SetActive(true);

        GameObject netz = vorlagen.transform.Find("EmptySchiene").gameObject; // the track part's network template
        if (netz.GetComponent<Schienenabbild>() == null) netz.AddComponent<Schienenabbild>();
        if (netz.transform.Find("MenueSchienensystem") != null) return;
        GameObject menue = Child(netz, "MenueSchienensystem");
        menue.AddComponent<Canvas>();
        menue.AddComponent<ScrollRect>();
        menue.SetActive(false);
        GameObject vb = Child(menue, "VerschiebbarerBereich");
        vb.AddComponent<RectTransform>();
        Child(vb, "TextMenueSchienensystem").AddComponent<Text>();
        ZKnopf(vb, "ButtonGrossKlein", ">");
        GameObject gross = Child(vb, "GruppeGross");
        ZKnopf(gross, "ButtonMenueSchliessen", "X");
        ZKnopf(gross, "ButtonTestanzeige", "Testanzeige\nein");
        GameObject test = Child(gross, "GruppeTest");
        foreach (string panel in new[] { "PanelBlocknummerVorne", "PanelBlocknummerHinten", "PanelSelObj", "PanelStatus", "PanelFahrweg" })
            Ort(test, panel + "/Text").AddComponent<Text>();
        Child(test, "ToggleBlockanzeigeDynamisch").AddComponent<Toggle>();
        test.SetActive(false);
        GameObject auswahl = Child(gross, "GruppeAuswahl");
        foreach (string knopf in new[] { "ButtonSchieneAuswahl", "ButtonBlockAuswahl", "ButtonFahrwegStarten", "ButtonFahrwegFortsetzen", "ButtonFahrwegLoeschen", "ButtonFahrwegAuswaehlen" })
            ZKnopf(auswahl, knopf, knopf.Substring(6));
        Child(auswahl, "ToggleFuerLok").AddComponent<Toggle>();
        Child(auswahl, "ToggleRueckwaerts").AddComponent<Toggle>();
        GameObject ebene = Child(gross, "GruppeEbene");
        Ort(ebene, "AnzeigeAktuelleEbene/Text").AddComponent<Text>();
        Ort(ebene, "AnzeigeZahlEbenen/Text").AddComponent<Text>();
        ZKnopf(ebene, "ButtonPlus", "+");
        ZKnopf(ebene, "ButtonMinus", "-");
        ZKnopf(ebene, "ButtonAllesAufblenden", "alles aufblenden");
        GameObject abbild = Child(vb, "GruppeInteraktivesSchienenabbild");
        ZKnopf(abbild, "ButtonFocus", "Focus");
        Slider skalierung = Child(abbild, "SliderSkalierung").AddComponent<Slider>();
        skalierung.minValue = 0.1f;
        skalierung.maxValue = 3f;
        skalierung.value = 1f;
        GameObject view = Ort(abbild, "Scroll View/Viewport");
        view.AddComponent<RectTransform>().sizeDelta = new Vector2(400f, 300f);
        Child(view, "VerschiebbarerBereich").AddComponent<RectTransform>();
    }

    // The ball launcher: its template (a launcher ball with three lines, the folder for shot
    // balls), the ball template, and the launcher's menu and edit submenu.
    static void KugelbahnBauen()
    {
        // a launcher links itself to what it stands on, the ground too
        if (terrain.GetComponent<LLink>() == null) terrain.AddComponent<LLink>();
        GameObject generator = Vorlage(vorlagen, "Kugelgenerator");
        GameObject rigid = Child(generator, "RigidObjekt");
        rigid.transform.localPosition = new Vector3(0f, 1f, 0f); // the ball sits above the base, clear of what it stands on
        rigid.AddComponent<Rigidbody>().isKinematic = true;
        GameObject sphere = Child(rigid, "Sphere");
        sphere.AddComponent<MeshRenderer>();
        sphere.AddComponent<SphereCollider>(); // what the camera looks at: the launcher is two levels up
        sphere.tag = "Kugelgenerator";
        foreach (string linie in new[] { "Line1", "Line2", "Line3" }) Child(sphere, linie).AddComponent<LineRenderer>();
        Child(generator, "Kugeln");
        Child(generator, "Objekttext").AddComponent<TextMesh>();
        generator.AddComponent<iDscript>();
        generator.AddComponent<LLink>();
        generator.AddComponent<Kugelgenerator>();

        GameObject kugel = Vorlage(vorlagen, "Kugel");
        kugel.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        kugel.AddComponent<SphereCollider>().radius = 0.5f;
        kugel.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll; // held while it rises; Kugelgenerator.starteKugel frees it when it shoots it
        kugel.AddComponent<Light>();
        for (int klang = 0; klang < 4; klang++) kugel.AddComponent<AudioSource>(); // a ball plays one of four sounds
        kugel.AddComponent<KugelScript2>();

        GameObject menue = Menue("MenueKugelgenerator");
        GameObject vb = Ort(menue, "VerschiebbarerBereich");
        vb.AddComponent<RectTransform>();
        Child(vb, "Rahmen").AddComponent<Image>();
        Child(vb, "TextEventbearbeitungLaeuft").AddComponent<Text>();
        foreach (string knopf in new[] { "ButtonStart", "ButtonStop", "ButtonAllesLoeschen", "ButtonOst", "ButtonWest", "ButtonNord", "ButtonSued", "ButtonTestkugel", "ButtonMenueSchliessen" })
            ZKnopf(vb, knopf, knopf.Substring(6));
        // the sliders' ranges: direction and spread in degrees, speed and volume on their log scales, brightness in tenths
        foreach (string regler in new[] { "SliderRichtung:-180:180", "SliderWinkel:0:180", "SliderGeschwindigkeit:0:200", "SliderLautstaerke:0:100", "SliderHelligkeit:0:100" })
        {
            string[] r = regler.Split(':');
            Slider slider = Child(vb, r[0]).AddComponent<Slider>();
            slider.minValue = float.Parse(r[1]);
            slider.maxValue = float.Parse(r[2]);
        }
        GameObject farben = Child(vb, "GruppeFarbe");
        ToggleGroup farbGruppe = farben.AddComponent<ToggleGroup>();
        foreach (string farbe in new[] { "ToggleWeiss", "ToggleBunt", "ToggleRot", "ToggleBlau", "ToggleGruen" })
            Child(farben, farbe).AddComponent<Toggle>().group = farbGruppe;
        GameObject tueren = Child(vb, "GruppeTueren");
        ToggleGroup tuerGruppe = tueren.AddComponent<ToggleGroup>();
        foreach (string tuer in new[] { "TuerenAuf", "TuerenZu" })
            Child(tueren, tuer).AddComponent<Toggle>().group = tuerGruppe;

        // The build menu's actor submenu, where a ball launcher (or a bomb) is placed.
        GameObject aktoren = Menue("UntermenueAktoren");
        foreach (string knopf in new[] { "ButtonKugelgenerator", "ButtonBombe", "ButtonSelect" })
            if (aktoren.transform.Find("VerschiebbarerBereich/" + knopf) == null) ZKnopf(Ort(aktoren, "VerschiebbarerBereich"), knopf, knopf.Substring(6));

        GameObject unter = Menue("UntermenueKugelgeneratorObjektBearbeiten");
        GameObject uvb = Ort(unter, "VerschiebbarerBereich");
        uvb.AddComponent<RectTransform>();
        Child(uvb, "Objekttext").AddComponent<Text>();
        GameObject bed = Ort(uvb, "Bedienungselemente/VerschiebbarerBereich");
        ZKnopf(bed, "ButtonMenue", "Menü");
        ZKnopf(bed, "ButtonMalen", "Malen");
        ZKnopf(Child(uvb, "GruppeMalenAbschliessen"), "ButtonMalenAbschliessen", "Malen abschließen");
    }

    static GameObject ZKnopf(GameObject parent, string name, string text)
    {
        GameObject b = Child(parent, name);
        b.AddComponent<Image>();
        b.AddComponent<Button>();
        Child(b, "Text").AddComponent<Text>().text = text;
        return b;
    }
}
