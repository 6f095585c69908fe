// Issue 5's scenarios in the sandbox scene (Eisenbahn1, Eisenbahn2, Fliegen1, Kugelbahn1 under
// Szenarios/<category>/<name>, each script on its scenario's menu) and the Direktsteuerung panel.
using UnityEngine;
using UnityEngine.UI;

public static partial class SzeneMinimiert
{
    static partial void DirektUndSzenarien()
    {
        // The zeppelins hang under InaktivierbareObjekte, where Fliegen1 switches them on and off.
        foreach (GameObject g in UnityStub.Engine.Roots())
            if (g.name == "Zeppeline") g.transform.SetParent(inaktiv.transform, false);

        // Fliegen/Fliegen1: no scenario file (the plane takes off); the practice course is
        // Szenariodateien/Fliegen/Fliegen1-Nachladen1.xml.
        GameObject fliegen = SzMenue(Szenario("Fliegen", "Fliegen1", "Fliegen mit Zeppelinen und einer Übungsstrecke zum Nachladen."),
            "ButtonZeppeline", "ButtonUebungsstreckeNachladen", "ButtonRuecksetzen", "ButtonHilfe", "ButtonAllesEinfrieren");
        fliegen.AddComponent<Fliegen1>();

        // Kugelbahn/Kugelbahn1: its marble run (the groups Gruppe1..7, launcher 7 in group 7) comes
        // from Szenariodateien/Kugelbahn/Kugelbahn1.xml.
        GameObject kugelbahn = SzMenue(Szenario("Kugelbahn", "Kugelbahn1", "Eine Kugelbahn aus sieben Gruppen."),
            "ButtonKugelFolgen", "ButtonVerschieben", "ButtonRuecksetzen");
        Ui(kugelbahn, "VerschiebbarerBereich/MenueGross/GruppeLautstaerke/SliderLautstaerke:Slider").GetComponent<Slider>().maxValue = 100f;
        kugelbahn.AddComponent<Kugelbahn1>();

        // The build menu's actor submenu (bomb, ball launcher), where the marble run's launcher is placed.
        if (inaktiv.transform.Find("UntermenueAktoren") == null)
            Menue("UntermenueAktoren", "VerschiebbarerBereich/ButtonBombe:Button", "VerschiebbarerBereich/ButtonKugelgenerator:Button",
                "VerschiebbarerBereich/ButtonSelect:Button");
    }

    // The scenario's menu (child 0) with the buttons under MenueGross, each with its Text.
    static GameObject SzMenue(GameObject szenario, params string[] knoepfe)
    {
        GameObject menue = szenario.transform.GetChild(0).gameObject;
        foreach (string k in knoepfe)
        {
            Text text = Ui(menue, "VerschiebbarerBereich/MenueGross/" + k + "/Text:Text").GetComponent<Text>();
            text.text = k.Substring(6);
            text.transform.parent.gameObject.AddComponent<Button>();
        }
        return menue;
    }
}
