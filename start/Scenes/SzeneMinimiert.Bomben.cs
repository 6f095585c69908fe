// The sandbox scene, issue 6 (second half): plants, bombs with their explosion, the wall's level of
// detail near the camera, the scenarios Beleuchtung1 and Tuerme1 and the light, sky and speed
// instruments. What another part already built is only added where it is missing.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
using RasterObjekte;

public static partial class SzeneMinimiert
{
    static partial void BombenUndPflanzen()
    {
        DalvoZo dalvo = stillstand.GetComponent<DalvoZo>();

        // Plants: the ready-made menu's plant overview (inspector listeners) and one template each.
        GameObject uebersicht = Pfad(Menue("UntermenueFertigbau"), "VerschiebbarerBereich/ButtonPflanzen/PflanzenUebersicht");
        Ctl<Button>(uebersicht, "VerschiebbarerBereichPflanzen/ButtonBaum1").onClick.AddListener(dalvo.OnButtonBaum1Pressed);
        Ctl<Button>(uebersicht, "VerschiebbarerBereichPflanzen/ButtonBusch1").onClick.AddListener(dalvo.OnButtonBusch1Pressed);
        Ctl<Button>(uebersicht, "VerschiebbarerBereichPflanzen/ButtonBlume1").onClick.AddListener(dalvo.OnButtonBlume1Pressed);
        uebersicht.SetActive(false);
        foreach (string pflanze in new[] { "Baeume/Baum1:8", "Straeucher/Busch1:3", "Blumen/Blume1:1" })
        {
            string[] pt = pflanze.Split(':');
            GameObject g = Vorlage("Pflanzen/" + pt[0], typeof(Pflanze), typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer));
            g.tag = "Pflanze";
            Pflanze p = g.GetComponent<Pflanze>();
            p.sBaumStrauch = pt[0].Split('/')[0];
            p.typ = pt[0].Split('/')[1];
            p.hoehe = float.Parse(pt[1]);
            p.yKorr = p.hoehe / 2f; // the pivot is the plant's middle
            g.transform.localScale = new Vector3(p.hoehe / 2f, p.hoehe, p.hoehe / 2f);
        }

        // Bombs: the actors' menu (build menu "Aktoren"), the bomb's menu, the placed bomb's
        // template, the counting bomb (its first child shows the count) and the explosion effect
        // (its first child pushes bodies away).
        string v = "VerschiebbarerBereich/";
        GameObject aktoren = Menue("UntermenueAktoren");
        Teile(aktoren, v, "ButtonBombe:B", "ButtonKugelgenerator:B", "ButtonSelect:B");
        GameObject bombe = Menue("MenueBombe");
        Teile(bombe, v, "ButtonBombeEvent:B", "ButtonBombeVerzoegert:B", "ButtonFertig:B", "ButtonZuenden:B", "ButtonAllesLoeschen:B",
            "ButtonMenueSchliessen:B", "GruppeSprengkraft/SliderSprengkraft:S", "TextEventbearbeitungLaeuft:-", "Rahmen:-",
            "GruppeRaster/ButtonRaster+:B", "GruppeRaster/ButtonRaster-:B", "GruppeRaster/RasterPanel/Wert:T");
        foreach (string r in new[] { "Ost", "West", "Nord", "Sued", "Hoch", "Runter" })
            Teile(bombe, v + "GruppeVerschieben/", "Button" + r + ":B");
        Ctl<Image>(bombe, v + "Rahmen").material = Stoff("Rahmen");
        Slider kraft = Ctl<Slider>(bombe, v + "GruppeSprengkraft/SliderSprengkraft");
        kraft.minValue = 1f;
        kraft.maxValue = 10f;
        Pfad(bombe, v + "TextEventbearbeitungLaeuft").SetActive(false);
        Vorlage("TemplateBombe", typeof(Bombe), typeof(SphereCollider), typeof(MeshFilter), typeof(MeshRenderer));
        GameObject verzoegert = Vorlage("BombeVerzoegert", typeof(BombenscriptVerzoegert));
        Ctl<TextMesh>(verzoegert, "Zaehler").gameObject.AddComponent<BombCounter>();
        GameObject effekt = Vorlage("Bombe", typeof(Bombenscript), typeof(MeshFilter), typeof(MeshRenderer));
        Ctl<ExplosionPhysicsForce>(effekt, "Explosion").gameObject.AddComponent<ParticleSystemMultiplier>();
        Ctl<AudioSource>(effekt, "Explosion");

        // The light: the build camera's sun follows the light setting (HelligkeitsScript2) with the
        // area light and the skyboxes it picks by name; the plane's speed bars (Zylinder x/y/z)
        // beside the instrument's ball.
        foreach (string himmel in new[] { "SkyNightStarry", "SkyMoonShine", "SkyDawn", "SkyOvercast01", "Sunny 01A" })
            UnityStub.Engine.RegisterResource("Skyboxes/" + himmel, Stoff(himmel)); // project assets, found by name
        GameObject sonne = Pfad(stillstand, "Directional Light");
        Ctl<Light>(stillstand, "Directional Light").type = LightType.Directional;
        sonne.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        GameObject flaeche = Root("Area Light");
        flaeche.AddComponent<Light>().type = LightType.Area;
        flaeche.SetActive(true);
        sonne.AddComponent<HelligkeitsScript2>();
        GameObject instrument = oberflieger.transform.Find("Instrument").gameObject;
        Pfad(instrument, "KugelInstrumentxyz");
        Ctl<Zylinderx>(instrument, "Cylinderx");
        Ctl<Zylindery>(instrument, "Cylindery");
        Ctl<Zylinderz>(instrument, "Cylinderz");

        // The joined wall (a wall's level of detail far away or out of sight) is a box scaled to the
        // wall, as in the prefab.
        Transform lod = vorlagen.transform.Find("EmptyWuerfel/LOD1Wand");
        if (lod != null && lod.GetComponent<MeshFilter>().sharedMesh == null)
            lod.GetComponent<MeshFilter>().sharedMesh = UnityStub.PrimitiveMeshes.Get("Cube");

        // The scenarios: Beleuchtung/Beleuchtung1 (two lamps on a plate, recorded with the game)
        // and KreativesChaos/Tuerme1 (three towers, each with a bomb on an event); their scripts
        // sit on the scenario's menu, which Szenarios switches on once the file is replayed.
        string gross = "VerschiebbarerBereich/MenueGross/";
        GameObject beleuchtung = Szenario("Beleuchtung", "Beleuchtung1",
            "Zwei Lampen auf einer Platte: ein- und ausschalten und verschieben.").transform.GetChild(0).gameObject;
        Teile(beleuchtung, gross, "ButtonNaechstesSzenario:B", "ButtonNachladen:B", "ButtonSichtPlus:B");
        SzenarioZeit(beleuchtung);
        foreach (string lampe in new[] { "GruppeLampe1/", "GruppeLampe2/" })
        {
            Teile(beleuchtung, gross + lampe, "ButtonLampe:B", "ButtonLampe/Text:T", "Slider:S");
            Ctl<Slider>(beleuchtung, gross + lampe + "Slider").minValue = -1f; // the lamp's shift from the plate's middle, in half widths
        }
        beleuchtung.AddComponent<Beleuchtung1>();
        GameObject tuerme = Szenario("KreativesChaos", "Tuerme1",
            "Drei Türme, vor jedem eine Bombe: zum Turm fahren und zünden.").transform.GetChild(0).gameObject;
        Teile(tuerme, gross, "ButtonSzenarioNeuLaden:B", "ButtonHilfe:B", "ButtonFallen:B");
        SzenarioZeit(tuerme);
        foreach (string turm in new[] { "GruppeTurm1/", "GruppeTurm2/", "GruppeTurm3/" })
            Teile(tuerme, gross + turm, "ButtonTurm:B", "ButtonTurm/Text:T", "Slider:S");
        tuerme.AddComponent<Tuerme1>();
    }

    // The speed part of a scenario menu: the toggle that shows it, plus and minus and the factor.
    static void SzenarioZeit(GameObject menue)
    {
        Teile(menue, "VerschiebbarerBereich/MenueGross/", "ToggleTime:G", "GruppeZeit/ButtonPlus:B", "GruppeZeit/ButtonMinus:B",
            "GruppeZeit/InputField:I", "GruppeZeit/InputField/Placeholder:T");
    }
}
