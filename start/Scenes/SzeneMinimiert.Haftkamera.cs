// The follow camera in the sandbox scene (issue 3): the camera "Haftkamera" with its spotlight and
// its menu "MenueHaftkamera" (ObjektBedienung, Kugelbahn1 and EmptySzenario start it through Inaktiv).
using UnityEngine;

public static partial class SzeneMinimiert
{
    static partial void HaftkameraUndFruehe()
    {
        // A root camera; switched on here so that Inaktiv.Awake finds it among the cameras (and switches it off).
        GameObject haft = Root("Haftkamera");
        haft.AddComponent<Camera>();
        haft.AddComponent<Haftkamera>();
        Child(haft, "Spotlight").AddComponent<Light>().type = LightType.Spot; // child 0: on in the dark
        haft.SetActive(true);

        string v = "VerschiebbarerBereich/";
        GameObject menue = Menue("MenueHaftkamera", v + "Rahmen:Image", v + "ButtonMenueSchliessen:Button", v + "ButtonFertig:Button",
            v + "GruppePosition/ButtonVor:Button", v + "GruppePosition/ButtonZurueck:Button",
            v + "GruppePosition/ButtonRechts:Button", v + "GruppePosition/ButtonLinks:Button",
            v + "GruppeDrehen/ButtonRechts:Button", v + "GruppeDrehen/ButtonLinks:Button",
            v + "GruppeKamerasteuerung/SliderHorizontal:Slider", v + "GruppeKamerasteuerung/SliderVertikal:Slider",
            v + "GruppeKamerasteuerung/ButtonZielFixieren:Button", v + "GruppeGroesse/SliderGroesse:Slider");
        menue.tag = "MenueUntenLinks";
        UnityEngine.UI.Slider s = menue.transform.Find(v + "GruppeKamerasteuerung/SliderHorizontal").GetComponent<UnityEngine.UI.Slider>();
        s.minValue = -180f; // degrees of yaw
        s.maxValue = 180f;
        s = menue.transform.Find(v + "GruppeKamerasteuerung/SliderVertikal").GetComponent<UnityEngine.UI.Slider>();
        s.minValue = -90f; // degrees of tilt
        s.maxValue = 90f;
        s = menue.transform.Find(v + "GruppeGroesse/SliderGroesse").GetComponent<UnityEngine.UI.Slider>();
        s.maxValue = 5f;
        s.value = Mathf.Log(10f); // fGroesse = 0.1 * e^value starts at 1
        // The object menu's camera toggle is on while the build camera looks; switched off, the follow camera starts.
        inaktiv.transform.Find("ObjektMenue/" + v + "ToggleKamera").GetComponent<UnityEngine.UI.Toggle>().isOn = true;
    }
}
