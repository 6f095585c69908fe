// The scenarios in the sandbox scene (Fliegen1, Kugelbahn1, Eisenbahn1 under
// Szenarios/<category>/<name>, each script on its scenario's menu) and the Direktsteuerung panel.
using UnityEngine;
using UnityEngine.UI;

public static partial class SzeneMinimiert
{
    static partial void DirektUndSzenarien()
    {
        DirektsteuerungBauen();
        // What stands on the ground links to it (a launcher's "stehtAuf" link).
        if (terrain.GetComponent<LLink>() == null) terrain.AddComponent<LLink>();

        // The zeppelins hang under InaktivierbareObjekte, where Fliegen1 switches them on and off.
        foreach (GameObject g in UnityStub.Engine.Roots())
            if (g.name == "Zeppeline") g.transform.SetParent(inaktiv.transform, false);

        // Fliegen/Fliegen1: no scenario file (the plane takes off); the practice course is
        // Szenariodateien/Fliegen/Fliegen1-Nachladen1.xml.
        GameObject fliegen = SzMenue(Szenario("Fliegen", "Fliegen1", "Fliegen mit Zeppelinen und einer Übungsstrecke zum Nachladen."),
            "ButtonZeppeline", "ButtonUebungsstreckeNachladen", "ButtonRuecksetzen", "ButtonHilfe", "ButtonAllesEinfrieren");
        fliegen.AddComponent<Fliegen1>();

        // Kugelbahn/Kugelbahn1: its marble run, a shooting launcher and the groups Gruppe1..7 (launchers
        // 2..7 in groups 2..7) that "Verschieben" and "Kugel folgen" use, comes from
        // Szenariodateien/Kugelbahn/Kugelbahn1.xml.
        GameObject kugelbahn = SzMenue(Szenario("Kugelbahn", "Kugelbahn1", "Eine Kugelbahn: ein Kugelgenerator schießt von einer Platte."),
            "ButtonKugelFolgen", "ButtonVerschieben", "ButtonRuecksetzen");
        Ui(kugelbahn, "VerschiebbarerBereich/MenueGross/GruppeLautstaerke/SliderLautstaerke:Slider").GetComponent<Slider>().maxValue = 100f;
        kugelbahn.AddComponent<Kugelbahn1>();

        // Eisenbahn/Eisenbahn1: a straight line with four signals and buffer stops at both ends, from
        // Szenariodateien/Eisenbahn/Eisenbahn1.xml; the scenery to reload is Nachladen/Eisenbahn1.xml.
        GameObject bahn = SzMenue(Szenario("Eisenbahn", "Eisenbahn1", "Eine Strecke mit vier Signalen: Zug aufsetzen, starten, mitfahren."),
            "ButtonAllesEinfrieren", "ButtonZugAufsetzen", "ButtonMitfahren", "ButtonNaechstesSzenario", "ButtonNachladen",
            "GruppeSteuerung/ButtonStart", "GruppeSteuerung/ButtonEntkuppelnVorne", "GruppeSteuerung/ButtonEntkuppelnHinten",
            "GruppeZeit/ButtonPlus", "GruppeZeit/ButtonMinus");
        string gross = "VerschiebbarerBereich/MenueGross/";
        foreach (string signal in new[] { "1a", "1b", "2a", "2b" })
            Ui(bahn, gross + "Streckenabbild/ButtonSignal" + signal + ":Button+Image").GetComponent<Image>().color = Color.red;
        foreach (string t in new[] { "GruppeSteuerung/ToggleRechts", "GruppeSteuerung/ToggleLinks", "ToggleTime" })
            Ui(bahn, gross + t + ":Toggle");
        Ui(bahn, gross + "GruppeZeit/InputField/Placeholder:Text");
        bahn.AddComponent<Eisenbahn1>();

        // Eisenbahn/Eisenbahn2: a network on a ground plate whose first track lies at (300, 1, -860),
        // from Szenariodateien/Eisenbahn/Eisenbahn2.xml; trains are put on from its train choice.
        GameObject bahn2 = SzMenue(Szenario("Eisenbahn", "Eisenbahn2", "Ein Schienennetz: Züge aufsetzen, die ersten bekommen Fahrwege."),
            "ButtonAllesEinfrieren", "ButtonZugAufsetzen", "ButtonMitfahren", "ButtonNaechstesSzenario", "ButtonNachladen", "ButtonHilfe",
            "GruppeSteuerung/ButtonStart", "GruppeSteuerung/ButtonEntkuppelnVorne", "GruppeSteuerung/ButtonEntkuppelnHinten",
            "GruppeZeit/ButtonPlus", "GruppeZeit/ButtonMinus");
        foreach (string t in new[] { "GruppeSteuerung/ToggleRechts", "GruppeSteuerung/ToggleLinks", "ToggleTime" })
            Ui(bahn2, gross + t + ":Toggle");
        Ui(bahn2, gross + "GruppeZeit/InputField/Placeholder:Text");
        Ui(bahn2, gross + "GruppeSteuerung/DropdownZugauswahl:Dropdown+EventTrigger");
        Ui(bahn2, gross + "GruppeSteuerung/DropdownZugauswahl/Label:Text");
        bahn2.transform.parent.GetComponent<EmptySzenario>().PfadnamenNachladen = new string[0];
        bahn2.AddComponent<Eisenbahn2>();
    }

    // What the Direktsteuerung panel (cloned by the event control menu's "ButtonDirektsteuerungAn"
    // under ObjekteEventsteuerung; the batch part builds its template) needs to list and fire a
    // ball launcher's events.
    static void DirektsteuerungBauen()
    {
        // A ball launcher keeps the links to its events.
        GameObject kugelgenerator = vorlagen.transform.Find("Kugelgenerator").gameObject;
        if (kugelgenerator.GetComponent<LLink>() == null) kugelgenerator.AddComponent<LLink>();
        // Its ball is painted (the look-at highlight recolours it).
        MeshRenderer ball = kugelgenerator.transform.Find("RigidObjekt/Sphere").GetComponent<MeshRenderer>();
        if (ball.sharedMaterial == null) ball.sharedMaterial = new Material(Shader.Find("Standard"));
        // A ball sounds with one of four sounds (KugelScript2.mySound 1..4).
        GameObject kugel = vorlagen.transform.Find("Kugel").gameObject;
        while (kugel.GetComponents<AudioSource>().Length < 4) kugel.AddComponent<AudioSource>();
    }

    // The scenario's menu (child 0) with the buttons under MenueGross, each with its Text.
    static GameObject SzMenue(GameObject szenario, params string[] knoepfe)
    {
        GameObject menue = szenario.transform.GetChild(0).gameObject;
        foreach (string k in knoepfe)
        {
            Text text = Ui(menue, "VerschiebbarerBereich/MenueGross/" + k + "/Text:Text").GetComponent<Text>();
            text.text = k.Substring(k.LastIndexOf('/') + 7);
            text.transform.parent.gameObject.AddComponent<Button>();
        }
        return menue;
    }
}
