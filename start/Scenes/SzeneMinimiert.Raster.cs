// Sandbox scene, part of issue 4 (grid, building plates, track networks, wall stones): the templates
// under Vorlagen that plates, tracks and stones are cloned from, and the menus their code finds by name.
// Shared objects another part may already have made are found, not made twice (RPfad, RTeil).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RasterObjekte;

public static partial class SzeneMinimiert
{
    static partial void RasterUndPlatten()
    {
        // DalvoZo's plate submenu of the build menu, and the build menu buttons the plate menus sit by.
        RMenue("UntermenueAuswahl", "VerschiebbarerBereich/Button{Neu,Select,List,Leer,Raster+,Raster-}:B", "VerschiebbarerBereich/RasterPanel/Wert:X",
            "VerschiebbarerBereich/ButtonList/Auswahlliste");
        RMenue("MenueBauen", "Verschiebebereich/Button{Aendern,Malen}:B");

        // The plate template DalvoZo clones: a 20 x 1 x 20 box.
        GameObject platte = RKoerper(RVorlage("Bauplatte"), new Vector3(20f, 1f, 20f));
        platte.tag = "Bauplatte";
        platte.AddComponent<MatScript>();
        platte.AddComponent<LLink>();
        platte.AddComponent<Bauplatte>();
        RMenue("MenueBauplatte", "VerschiebbarerBereichBPL/Gruppe{Hoch,Runter}/Button{Hoch,Runter}{Andocken,Verschieben,KameraDrehen}:B",
            "VerschiebbarerBereichBPL/Gruppe{Links,Rechts,Vorne,Hinten}/Button{Links,Rechts,Vorne,Hinten}{-,+,Andocken,Verschieben,KameraDrehen}:B",
            "VerschiebbarerBereichBPL/Button{Fertig,AllesLoeschen,Drehen90,Plus,Minus,Mehr}:B", "VerschiebbarerBereichBPL/GravitationEin:T",
            "VerschiebbarerBereichBPL/GruppeAnzeige/{Breite,Laenge,Dicke,Raster}:I", "VerschiebbarerBereichBPL/GruppeAnzeige/MultiplikationsFaktor/ButtonMult:B",
            "VerschiebbarerBereichBPL/GruppeAnzeige/MultiplikationsFaktor/ButtonMult/Text:X", "VerschiebbarerBereichBPL/GruppeDrehen/VBGruppeDrehen/ButtonWinkel{+,-}:B",
            "VerschiebbarerBereichBPL/GruppeDrehen/VBGruppeDrehen/RasterPanel/WertWinkel:X");
        RMenue("UntermenueBauplatteBearbeiten", "VerschiebbarerBereich/Objekttext:X",
            "VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/Button{Menue,TreppeNeu,TreppeAuswaehlen,BauplatteAndocken,TeilLoeschen,ContainerLoeschen,Malen}:B");
        RMenue("UntermenueBauplatteObjektBearbeiten", "VerschiebbarerBereich/GruppeOben/Objekttext:X",
            "VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/Button{Menue,Neu,BauplatteEinpassen,Malen,BauplatteAndocken,BauplatteAndockenV}:B",
            "VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/Button{TreppeNeu,LampeNeu,WandNeu,DachNeu,Blume1Neu,Strauch1Neu,Baum1Neu,KugelgeneratorNeu,HausNeu,SchienensystemNeu}:B");
        RMenue("UntermenueHaeuseruebersicht", "VerschiebbarerBereich/HaeuserUebersicht/VerschiebbarerBereichHaeuser/Button{Haus1,HausRumpf,Burg,Kapelle,HausAbbruch}:B");
        RMenue("UntermenueSchienensystem", "VerschiebbarerBereich/SchienensystemUebersicht/VerschiebbarerBereichSchienensystem/Button{GeradeSchiene,GebogeneSchiene,SchienenbauFortsetzen,Abbruch}:B");
        GameObject container = RVorlage("Hausteile/EmptyContainer");
        RTeil<Container>(container);
        RPfad(container, "SicherungUrsprung").SetActive(false);
        RVorlage("Hausteile/EmptyDecke");
    }

    // An inactive template at Vorlagen/path (the folders on the way made when missing).
    static GameObject RVorlage(string path)
    {
        GameObject g = RPfad(vorlagen, path);
        g.SetActive(false);
        return g;
    }

    // A box body of that size: a cube mesh, its renderer and a box collider.
    static GameObject RKoerper(GameObject g, Vector3 size)
    {
        g.transform.localScale = size;
        g.AddComponent<MeshFilter>().sharedMesh = UnityStub.PrimitiveMeshes.Get("Cube");
        g.AddComponent<MeshRenderer>().sharedMaterial = UnityStub.PrimitiveMeshes.DefaultMaterial;
        g.AddComponent<BoxCollider>();
        return g;
    }

    // The object at parent/path, made (with the missing objects on the way) when it is not there yet.
    static GameObject RPfad(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string name in path.Split('/'))
        {
            Transform c = t.Find(name);
            if (c == null) c = Child(t.gameObject, name).transform;
            t = c;
        }
        return t.gameObject;
    }

    // The component T on go, added when go has none.
    static T RTeil<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    // A menu panel under InaktivierbareObjekte (Inaktiv registers every Canvas there) with its controls:
    // each entry is a path, ending in ":B" for a Button, ":T" a Toggle, ":I" an InputField,
    // ":X" a Text, ":E" an EventTrigger, or nothing for a plain object; "a{b,c}d" stands for "abd" and "acd".
    static GameObject RMenue(string name, params string[] controls)
    {
        GameObject m = RPfad(inaktiv, name);
        RTeil<Canvas>(m);
        RTeil<RectTransform>(m);
        foreach (string c in controls) RElement(m, c);
        return m;
    }

    static GameObject RElement(GameObject parent, string spec)
    {
        int auf = spec.IndexOf('{'), zu = spec.IndexOf('}');
        if (auf >= 0)
        {
            GameObject last = null;
            foreach (string teil in spec.Substring(auf + 1, zu - auf - 1).Split(','))
                last = RElement(parent, spec.Substring(0, auf) + teil + spec.Substring(zu + 1));
            return last;
        }
        int i = spec.LastIndexOf(':');
        GameObject g = RPfad(parent, i < 0 ? spec : spec.Substring(0, i));
        for (Transform t = g.transform; t != parent.transform; t = t.parent) RTeil<RectTransform>(t.gameObject);
        switch (i < 0 ? ' ' : spec[i + 1])
        {
            case 'B': RTeil<Button>(g).targetGraphic = RTeil<Image>(g); break;
            case 'T': RTeil<Toggle>(g); break;
            case 'I': RTeil<InputField>(g); break;
            case 'X': RTeil<Text>(g); break;
            case 'E': RTeil<EventTrigger>(g); break;
        }
        return g;
    }
}
