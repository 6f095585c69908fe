// The sandbox scene, issue 6: houses, walls, windows, doors, roofs, stairs, storeys, plants, groups,
// copies and bombs: their templates under Vorlagen, their folders under InstObjekte and their menus
// under InaktivierbareObjekte. What another part may already have built (the main menu, the build
// camera's helpers, message boxes) is only added where it is missing.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RasterObjekte;

public static partial class SzeneMinimiert
{
    static partial void HaeuserUndBau()
    {
        MenueHaus();
        Autopilot autopilot = oberflieger.GetComponent<Autopilot>();
        DalvoZo dalvo = stillstand.GetComponent<DalvoZo>();

        // The UI's event system (a clicked button is the selected object the handlers read).
        bool ereignisse = false;
        foreach (EventSystem e in UnityStub.Engine.Components<EventSystem>(true)) ereignisse = true;
        if (!ereignisse) new GameObject("EventSystem").AddComponent<EventSystem>();

        // The main menu: "Bauen" switches to the build camera (inspector listener).
        GameObject haupt = Menue("MenueHauptmenue");
        Teile(haupt, "", "ButtonEinstellungen:E");
        Ctl<Button>(haupt, "ButtonSzenario");
        Ctl<Button>(haupt, "ButtonBauen").onClick.AddListener(autopilot.OnHauptmenueBauen);
        Ctl<Text>(Menue("MenuePositionsanzeige"), "VerschiebbarerBereich/GruppeQuality/WertFrames");

        // Settings: the gravity switch (Inaktiv.OnChangeGROn through dalvozo).
        GameObject einst = Menue("MenueEinstellungen");
        foreach (string b in new[] { "ButtonLicht", "ButtonLautstaerke", "ButtonRaster", "ButtonGeschwindigkeit", "ButtonSpeichern" })
            Ctl<Button>(einst, "VerschiebbarerBereich/" + b);
        foreach (string b in new[] { "ButtonTasten", "ButtonZeit", "ButtonPlus", "ButtonMinus" })
            Ctl<Button>(einst, "VerschiebbarerBereich/ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeTasten/" + b);
        Ctl<Text>(einst, "VerschiebbarerBereich/ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeZeit/InputField/Placeholder");
        Ctl<Toggle>(einst, "VerschiebbarerBereich/GruppeGravitation/GrEin");
        Ctl<Toggle>(einst, "VerschiebbarerBereich/GruppeGravitation/GrAus");

        // The materials Inaktiv lists by name (Holz, Leinen, Stein, Gras, weiss, ...).
        Materialien mat = inaktiv.transform.Find("Lichtraumprofil").GetComponent<Materialien>();
        foreach (System.Reflection.FieldInfo f in typeof(Materialien).GetFields())
            if (f.GetValue(mat) == null)
            {
                string n = f.Name.Length == 4 || f.Name == "leinen" ? char.ToUpper(f.Name[0]) + f.Name.Substring(1) : f.Name;
                f.SetValue(mat, new Material(Shader.Find("Standard")) { name = n });
            }

        // Message boxes and the busy panel of Inaktiv.
        GameObject mb = Menue("MessageBoxUI");
        Teile(mb, "VerschiebbarerBereich/", "Infotext:T", "MBButton:B");
        Ctl<MBScript>(mb, "");
        GameObject mbs = Menue("MessageBoxUIScroll");
        Teile(mbs, "VerschiebbarerBereich/", "Rahmen2/Infotext2:T", "MBButton:B");
        Ctl<MBScriptScroll>(mbs, "");
        GameObject check = Menue("CheckBoxUI");
        Ctl<Text>(check, "VerschiebbarerBereich/Rahmen/Rahmen2/Infotext2");
        Ctl<Button>(check, "VerschiebbarerBereich/MBButtonJa");
        Ctl<Button>(check, "VerschiebbarerBereich/MBButtonNein");
        GameObject blip = Menue("BlipBlop");
        Ctl<Animator>(blip, "");
        Ctl<Text>(blip, "VerschiebbarerBereich/Infotext");

        // The build camera's parts.
        Pfad(stillstand, "ProjektorStillstandskamera");
        Pfad(stillstand, "ProjektorKopStillstandskamera");
        Pfad(stillstand, "Cursor");
        foreach (System.Type t in new[] { typeof(Raster), typeof(Auswahl), typeof(malen), typeof(ObjektBedienung), typeof(LadenSpeichern) })
            if (stillstand.GetComponent(t) == null) stillstand.AddComponent(t);
        GameObject bauen = Menue("MenueBauen");
        Ctl<RectTransform>(bauen, "Verschiebebereich");
        foreach (string b in new[] { "ButtonBauplatte", "ButtonEinstellungen", "ButtonFertigbau", "ButtonMauerBauen", "ButtonGruppen", "ButtonBatch", "ButtonAktoren" })
            Teile(bauen, "Verschiebebereich/", b + ":E");
        foreach (string b in new[] { "ButtonSchienenLegen", "ButtonSzenarios", "ButtonKopieren" })
            Ctl<Button>(bauen, "Verschiebebereich/" + b);
        GameObject knoepfe = Menue("Verschiebeknoepfe");
        Ctl<Button>(knoepfe, "VerschiebeknopfLinks");
        Ctl<Button>(knoepfe, "VerschiebeknopfRechts");
        Pfad(inaktiv, "CursorNachladen");

        // The build menu's ready-made buildings (house buttons: inspector listeners).
        GameObject fertigbau = Menue("UntermenueFertigbau");
        Teile(fertigbau, "VerschiebbarerBereich/", "ButtonHaeuser:B", "ButtonPflanzen:B", "ButtonSiedlungen:B", "ButtonSelect:B");
        GameObject haeuser = Pfad(fertigbau, "VerschiebbarerBereich/ButtonHaeuser/HaeuserUebersicht");
        Ctl<Button>(haeuser, "VerschiebbarerBereichHaeuser/ButtonHaus1").onClick.AddListener(dalvo.OnButtonHaus1Pressed);
        Ctl<Button>(haeuser, "VerschiebbarerBereichHaeuser/ButtonHausRumpf").onClick.AddListener(dalvo.OnButtonHausRumpfPressed);
        haeuser.SetActive(false);

        // Folders of placed building parts.
        Ctl<LLink>(instObjekte, "Haeuser");
        Ctl<LLink>(instObjekte, "Hausteile/Waende");
        Ctl<LLink>(instObjekte, "Hausteile/Daecher");

        // Templates.
        GameObject platte = Vorlage("Bauplatte", typeof(Bauplatte), typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer), typeof(MatScript), typeof(LLink));
        platte.tag = "Bauplatte";
        GameObject stein = Vorlage("Wuerfel", typeof(Wuerfel2), typeof(BoxCollider), typeof(Rigidbody), typeof(MeshFilter), typeof(MeshRenderer), typeof(MatScript));
        stein.tag = "wandwuerfel";
        GameObject wuerfel = Vorlage("EmptyWuerfel", typeof(Wuerfel));
        Teile(wuerfel, "", "LOD1Wand:-");
        Pfad(vorlagen, "Haeuser");
        Vorlage("Haeuser/Haus1", typeof(Haus1), typeof(MeshGenerieren));
        GameObject haus = Vorlage("Haeuser/HausEmpty", typeof(Haus), typeof(LLink));
        Ctl<Container>(haus, "Fundament");
        Teile(haus, "", "Etagen:-", "Decken:L", "Daecher:-");
        Pfad(vorlagen, "Hausteile/Waende");
        Vorlage("Hausteile/Waende/EmptyWand", typeof(Wand), typeof(LLink));
        Pfad(vorlagen, "Hausteile/Etagen");
        GameObject etage = Vorlage("Hausteile/Etagen/EmptyEtage", typeof(Etage), typeof(LLink));
        Teile(etage, "", "Waende:-", "Innenausbau:-");
        // A storey's clone starts active: its template is on, its folder off.
        etage.transform.parent.gameObject.SetActive(false);
        etage.SetActive(true);
        Pfad(vorlagen, "Hausteile/Daecher/Dachteile");
        // A roof's clone starts active, as a storey's.
        Vorlage("Hausteile/Daecher/EmptyDach", typeof(Dach), typeof(LLink), typeof(MeshGenerieren)).SetActive(true);
        Pfad(vorlagen, "Hausteile/Daecher").SetActive(false);
        GameObject stuhl = Vorlage("Hausteile/Daecher/Dachteile/DachstuhlTemplate", typeof(MeshFilter), typeof(MeshRenderer), typeof(CorrectMesh));
        Ctl<BoxCollider>(stuhl, "Kollider1");
        Ctl<BoxCollider>(stuhl, "Kollider2");
        foreach (string teil in new[] { "Dachflaeche1", "Schornstein" })
            Vorlage("Hausteile/Daecher/Dachteile/" + teil, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider)).tag = "Dachteil";
        stuhl.tag = "Dachteil";
        Vorlage("Hausteile/EmptyDecke", typeof(Etage), typeof(Container), typeof(BoxCollider), typeof(MeshRenderer), typeof(MatScript));
    }

    // The template at path below Vorlagen, switched off, with those components (made where missing).
    static GameObject Vorlage(string path, params System.Type[] typen)
    {
        GameObject g = Pfad(vorlagen, path);
        g.SetActive(false);
        foreach (System.Type t in typen)
            if (g.GetComponent(t) == null) g.AddComponent(t);
        return g;
    }

    // Controls below root: "path:K" with K one of B Button, I InputField, T Text, S Slider, G Toggle,
    // D Dropdown, E EventTrigger, R RectTransform, L LLink, - a plain object.
    static void Teile(GameObject root, string prefix, params string[] teile)
    {
        foreach (string teil in teile)
        {
            int i = teil.LastIndexOf(':');
            string path = prefix + teil.Substring(0, i);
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
                default: Pfad(root, path); break;
            }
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
        GameObject g = Pfad(root, path);
        T c = g.GetComponent<T>();
        return c != null ? c : g.AddComponent<T>();
    }
}
