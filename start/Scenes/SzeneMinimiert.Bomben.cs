// The sandbox scene, second half of the building part: the scenario Tuerme1 and the light, sky and speed
// instruments. Plants, bombs and Beleuchtung1 are built with the other building parts
// (SzeneMinimiert.Bau.cs); what another part already built is only added where it is missing.
using UnityEngine;
using UnityEngine.UI;

public static partial class SzeneMinimiert
{
    static partial void BombenUndPflanzen()
    {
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

        // The scenario KreativesChaos/Tuerme1 (three walls as towers, each with a bomb on an event,
        // a plate under the second; recorded with the game): its script sits on the scenario's menu,
        // which Szenarios switches on once the file is replayed.
        string gross = "VerschiebbarerBereich/MenueGross/";
        GameObject tuerme = Szenario("KreativesChaos", "Tuerme1",
            "Drei Türme, vor jedem eine Bombe: zum Turm fahren und zünden.").transform.GetChild(0).gameObject;
        Teile(tuerme, gross, "ButtonSzenarioNeuLaden:B", "ButtonHilfe:B", "ButtonFallen:B", "ToggleTime:G", "GruppeZeit/ButtonPlus:B",
            "GruppeZeit/ButtonMinus:B", "GruppeZeit/InputField:I", "GruppeZeit/InputField/Placeholder:T");
        foreach (string turm in new[] { "GruppeTurm1/", "GruppeTurm2/", "GruppeTurm3/" })
            Teile(tuerme, gross + turm, "ButtonTurm:B", "ButtonTurm/Text:T", "Slider:S");
        tuerme.AddComponent<Tuerme1>();
    }
}
