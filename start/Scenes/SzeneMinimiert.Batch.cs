// The batch, build camera, scenario and event part of the sandbox scene (issue 3): the scenario
// picker and the scenarios under Szenarios.
using UnityEngine;
using UnityEngine.UI;

public static partial class SzeneMinimiert
{
    static partial void BatchUndKamera()
    {
        // The scenario picker (Szenarios.MenueEinhaengen): category and name dropdowns, description, load.
        string v = "VerschiebbarerBereich/", c = v + "GruppeAuswahl/Scroll View/Viewport/Content/";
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
        drehen.minValue = -180f; // the turn in degrees
        drehen.maxValue = 180f;
        Transform fb = inaktiv.transform.Find("UntermenueFertigbau");
        GameObject fertigbau = fb != null ? fb.gameObject : Menue("UntermenueFertigbau");
        Ui(fertigbau, v + "ButtonSiedlungen/SiedlungenUebersicht:off");
        ObjektNachladen platte = Ui(fertigbau, v + "ButtonSiedlungen/SiedlungenUebersicht/ButtonPlatte:Button").AddComponent<ObjektNachladen>();
        platte.myPfadNachladen = "Nachladen/Siedlungen/Platte.xml"; // a plate, recorded with the game
        platte.myTyp = "Platte";
        platte.myScale = new Vector3(20f, 10f, 20f);
        platte.myPosOri = new Vector3(40f, 245f, 1420f);

        // The scenarios: Szenarios/<category>/<name> with EmptySzenario and its description; child 0
        // is the scenario's menu (the parts EmptySzenario.MenueSzenarioEinhaengen wires).
        // Beleuchtung/Nacht replays Szenariodateien/Beleuchtung/Nacht.xml (the light set to night).
        Szenario("Beleuchtung", "Nacht", "Die Welt bei Nacht: das Licht ist auf 0.1 gedimmt.");
    }

    static GameObject Szenario(string kategorie, string name, string beschreibung)
    {
        Transform k = szenarios.transform.Find(kategorie);
        GameObject art = k != null ? k.gameObject : Child(szenarios, kategorie);
        GameObject szenario = Child(art, name);
        szenario.AddComponent<Text>().text = beschreibung;
        EmptySzenario leer = szenario.AddComponent<EmptySzenario>();
        leer.Pfadname = kategorie + "/" + name;
        string g = "VerschiebbarerBereich/MenueGross/";
        GameObject menue = Child(szenario, "Menue" + name);
        menue.AddComponent<RectTransform>();
        menue.AddComponent<Canvas>();
        foreach (string teil in new[] { g + "ToggleBedienung:Toggle", g + "ButtonMenueKlein:Button", g + "ButtonBeleuchtungAuswaehlen:Button",
            g + "GruppeBeleuchtung/ButtonTag:Button", g + "GruppeBeleuchtung/ButtonNacht:Button", "VerschiebbarerBereich/MenueKlein:off",
            "VerschiebbarerBereich/MenueKlein/ButtonMenueGross:Button" })
            Ui(menue, teil);
        menue.SetActive(false);
        leer.MenueSzenario = menue;
        return szenario;
    }
}
