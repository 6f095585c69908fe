// Builds the sandbox scene "SzeneMinimiert": the roots the sandbox code looks up by name
// (InaktivierbareObjekte, Stillstandskamera, Oberflieger, Szenarios, Versionen, InstObjekte,
// Vorlagen, Terrain) with their components and the menus found through Inaktiv.
using UnityEngine;
using UnityEngine.UI;
using RasterObjekte;

public static partial class SzeneMinimiert
{
    // The roots, for the parts' builders below (one file each: SzeneMinimiert.<Teil>.cs).
    static GameObject versionen, terrain, instObjekte, vorlagen, szenarios, oberflieger, stillstand, inaktiv;

    // Each part of the sandbox adds what its jobs need before the roots are switched on.
    static partial void BatchUndKamera();   // issue 3: menus, batch, build camera, scenarios, events
    static partial void RasterUndPlatten(); // issue 4: grid, plates, tracks, wall stones
    static partial void ZuegeUndFlug();     // issue 5: trains, track diagram, flight, marble run
    static partial void HaeuserUndBau();    // issue 6: houses, walls, roofs, groups, bombs

    [Scene("SzeneMinimiert")]
    static void Build()
    {
        // Every root is built inactive and switched on at the end in the order Unity's scene load
        // gives: all objects exist before the first Awake runs.
        versionen = Root("Versionen");
        versionen.AddComponent<VersionenSpiel>();

        // The ground: a flat collider at y = 0, 4000 x 4000 round the terrain, so the ground is below
        // the circle the plane flies after take-off (where the build camera starts).
        terrain = Root("Terrain");
        terrain.AddComponent<Terrain>();
        BoxCollider boden = terrain.AddComponent<BoxCollider>();
        boden.center = new Vector3(500f, -0.5f, 500f);
        boden.size = new Vector3(4000f, 1f, 4000f);

        // The built objects and their folders.
        instObjekte = Root("InstObjekte");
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
        vorlagen = Root("Vorlagen");
        Vorlage(vorlagen, "GLink").AddComponent<GLink>();
        Vorlage(vorlagen, "LLink").AddComponent<LLink>();
        szenarios = Root("Szenarios");
        szenarios.AddComponent<Szenarios>();

        // The plane with its cameras and flight instruments.
        oberflieger = Root("Oberflieger");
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

        stillstand = Root("Stillstandskamera");
        stillstand.AddComponent<Camera>();
        stillstand.AddComponent<MouseLook2>();
        stillstand.AddComponent<DalvoZo>();

        inaktiv = Root("InaktivierbareObjekte");
        Child(inaktiv, "Lichtraumprofil").AddComponent<Materialien>();
        inaktiv.AddComponent<Inaktiv>();
        inaktiv.AddComponent<Batch>();
        inaktiv.AddComponent<Flusssteuerung>();

        BatchUndKamera();
        RasterUndPlatten();
        ZuegeUndFlug();
        HaeuserUndBau();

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
