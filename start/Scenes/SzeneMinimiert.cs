// Builds the sandbox scene "SzeneMinimiert": the roots the sandbox code looks up by name
// (InaktivierbareObjekte, Stillstandskamera, Oberflieger, Szenarios, Versionen, InstObjekte,
// Vorlagen, Terrain) with their components and the menus found through Inaktiv.
using UnityEngine;
using UnityEngine.UI;
using RasterObjekte;

public static class SzeneMinimiert
{
    [Scene("SzeneMinimiert")]
    static void Build()
    {
        // Every root is built inactive and switched on at the end in the order Unity's scene load
        // gives: all objects exist before the first Awake runs.
        GameObject versionen = Root("Versionen");
        versionen.AddComponent<VersionenSpiel>();

        // The ground: terrain 1000 x 1000 with a flat collider at y = 0.
        GameObject terrain = Root("Terrain");
        terrain.AddComponent<Terrain>();
        BoxCollider boden = terrain.AddComponent<BoxCollider>();
        boden.center = new Vector3(500f, -0.5f, 500f);
        boden.size = new Vector3(1000f, 1f, 1000f);

        // The built objects and their folders.
        GameObject instObjekte = Root("InstObjekte");
        Child(instObjekte, "Gruppen");
        GameObject pflanzen = Child(instObjekte, "Pflanzen");
        Child(pflanzen, "Baeume");
        Child(pflanzen, "Blumen");
        Child(pflanzen, "Straeucher");
        Child(instObjekte, "Temp");
        Child(instObjekte, "Allgemein").AddComponent<Allgemein>();
        GameObject objekteEvent = Child(instObjekte, "ObjekteEventsteuerung");
        foreach (string ordner in new[] { "Events", "Keys", "Kugelgeneratoren", "Signale", "Bomben", "Weichen" })
            Child(objekteEvent, ordner).AddComponent<LLink>();
        objekteEvent.AddComponent<Eventsteuerung>();
        // Templates: inactive children of Vorlagen, cloned by the code.
        GameObject vorlagen = Root("Vorlagen");
        Vorlage(vorlagen, "GLink").AddComponent<GLink>();
        Vorlage(vorlagen, "LLink").AddComponent<LLink>();
        GameObject szenarios = Root("Szenarios");
        szenarios.AddComponent<Szenarios>();

        // The plane with its cameras and flight instruments.
        GameObject oberflieger = Root("Oberflieger");
        oberflieger.AddComponent<Rigidbody>();
        oberflieger.AddComponent<Animator>();
        Child(oberflieger, "Main Camera").AddComponent<Camera>();
        Child(oberflieger, "Camera2").AddComponent<Camera>();
        Child(oberflieger, "Verschiebung");
        GameObject instrument = Child(oberflieger, "Instrument");
        Child(instrument, "Cylindery");
        GameObject hoehe = Child(instrument, "3D Text");
        hoehe.AddComponent<TextMesh>();
        hoehe.AddComponent<Hoehe>();
        oberflieger.AddComponent<Autopilot>();

        GameObject stillstand = Root("Stillstandskamera");
        stillstand.AddComponent<Camera>();
        stillstand.AddComponent<MouseLook2>();
        stillstand.AddComponent<DalvoZo>();

        GameObject inaktiv = Root("InaktivierbareObjekte");
        Child(inaktiv, "Lichtraumprofil").AddComponent<Materialien>();
        inaktiv.AddComponent<Inaktiv>();
        inaktiv.AddComponent<Batch>();
        inaktiv.AddComponent<Flusssteuerung>();

        foreach (GameObject g in new[] { versionen, terrain, vorlagen, instObjekte, szenarios, oberflieger, stillstand, inaktiv })
            g.SetActive(true);
    }

    static GameObject Root(string name)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    static GameObject Vorlage(GameObject vorlagen, string name)
    {
        GameObject g = Child(vorlagen, name);
        g.SetActive(false);
        return g;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g;
    }
}
