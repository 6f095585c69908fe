// Issue 5's part of the sandbox scene: the plane's main menu and instruments, zeppelins, the ball
// launcher with its menu, and the track diagram, trains, signals and points menus.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class SzeneMinimiert
{
    static partial void ZuegeUndFlug()
    {
        Autopilot autopilot = oberflieger.GetComponent<Autopilot>();
        oberflieger.AddComponent<AudioSource>();

        // The main menu of the flight. Its buttons other than "Einstellungen" and "Szenario" were
        // wired in the inspector to the plane's handlers.
        GameObject haupt = ZMenue("MenueHauptmenue");
        ZKnopf(haupt, "ButtonEinstellungen", "Einstellungen").AddComponent<EventTrigger>();
        ZKnopf(haupt, "ButtonSzenario", "Szenario");
        ZKnopf(haupt, "ButtonBauen", "Bauen").GetComponent<Button>().onClick.AddListener(autopilot.OnHauptmenueBauen);
        ZKnopf(haupt, "ButtonFliegen", "Fliegen").GetComponent<Button>().onClick.AddListener(autopilot.OnHauptmenueFliegen);
        ZKnopf(haupt, "ButtonZurueck", "Zurück").GetComponent<Button>().onClick.AddListener(autopilot.OnHauptmenueZurueck);
        ZKnopf(haupt, "ButtonAusblenden", "Ausblenden").GetComponent<Button>().onClick.AddListener(autopilot.OnHauptmenueAusblenden);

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
        // The materials the hull colours are drawn from, named as Inaktiv looks them up.
        Materialien materialien = inaktiv.GetComponentInChildren<Materialien>(true);
        foreach (System.Reflection.FieldInfo f in typeof(Materialien).GetFields())
            if (f.FieldType == typeof(Material) && f.GetValue(materialien) == null)
                f.SetValue(materialien, new Material(Shader.Find("Standard")) { name = f.Name });

        // The position panel (coordinates, heading, tilt, group, quality) and the frame counter
        // of the performance governor.
        GameObject posMenue = ZMenue("MenuePositionsanzeige");
        GameObject pos = ZPfad(posMenue, "VerschiebbarerBereich");
        foreach (string t in new[] { "GruppeAuswahl/ToggleKamera", "GruppeAuswahl/ToggleQuality" })
            ZPfad(pos, t).AddComponent<Toggle>();
        foreach (string t in new[] { "GruppeAuswahl/ToggleObjekt/Label", "GruppeAuswahl/ToggleObjekt/Label/TooltipName/Text", "GruppeX/WertX",
            "GruppeY/Kamera/WertY", "GruppeY/Objekt/WertYo", "GruppeY/Objekt/WertYu", "GruppeZ/WertZ", "GruppeRichtung/WertRichtung",
            "GruppeNeigung/WertNeigung", "Gruppenanzeige/NameGruppe", "GruppeQuality/WertQuality", "GruppeQuality/WertSichtweite",
            "GruppeQuality/WertRigidbodies", "GruppeQuality/WertKugeln", "GruppeQuality/WertFrames" })
            ZPfad(pos, t).AddComponent<Text>();
        pos.AddComponent<Positionsanzeige>();
        foreach (string kind in new[] { "Cursor", "ProjektorStillstandskamera", "ProjektorKopStillstandskamera" })
            if (stillstand.transform.Find(kind) == null) ZKind(stillstand, kind);

        KugelbahnBauen();
    }

    // The ball launcher: its template (a launcher ball with three lines, the folder for shot
    // balls), the ball template, and the launcher's menu and edit submenu.
    static void KugelbahnBauen()
    {
        GameObject generator = Vorlage(vorlagen, "Kugelgenerator");
        GameObject rigid = ZKind(generator, "RigidObjekt");
        rigid.AddComponent<Rigidbody>().isKinematic = true;
        rigid.AddComponent<SphereCollider>();
        GameObject sphere = ZKind(rigid, "Sphere");
        sphere.AddComponent<MeshRenderer>();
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
        GameObject m = ZKind(inaktiv, name);
        m.AddComponent<Canvas>();
        return m;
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
