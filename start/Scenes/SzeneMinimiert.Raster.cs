// Sandbox scene, part of issue 4 (grid, building plates, track networks, wall stones): the templates
// under Vorlagen that plates, tracks and stones are cloned from, and the menus their code finds by name.
// Shared objects another part may already have made are found, not made twice (Teil).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RasterObjekte;

public static partial class SzeneMinimiert
{
    static partial void RasterUndPlatten()
    {
        Teil<Raster>(stillstand);

        Menue("MenueBauen", "Verschiebebereich/ButtonBauplatte:E", "Verschiebebereich/ButtonEinstellungen:E", "Verschiebebereich/ButtonFertigbau:E",
            "Verschiebebereich/ButtonMauerBauen:E", "Verschiebebereich/ButtonGruppen:E", "Verschiebebereich/ButtonSchienenLegen:B", "Verschiebebereich/ButtonBatch:E",
            "Verschiebebereich/ButtonAktoren:E", "Verschiebebereich/ButtonSzenarios:B", "Verschiebebereich/ButtonKopieren:B", "Verschiebebereich/ButtonAendern:B", "Verschiebebereich/ButtonMalen:B");
        Menue("Verschiebeknoepfe", "VerschiebeknopfLinks:B", "VerschiebeknopfRechts:B");
        Menue("UntermenueAuswahl", "VerschiebbarerBereich/ButtonNeu:B", "VerschiebbarerBereich/ButtonSelect:B", "VerschiebbarerBereich/ButtonList:B", "VerschiebbarerBereich/ButtonLeer:B",
            "VerschiebbarerBereich/ButtonRaster+:B", "VerschiebbarerBereich/ButtonRaster-:B", "VerschiebbarerBereich/RasterPanel/Wert:X", "VerschiebbarerBereich/ButtonList/Auswahlliste");
        Menue("MenueBatch", "VerschiebbarerBereich/Button{Anzeigen,Schreiben,Reset,StepForward,StepOver,StepBack,Fertig}:B",
            "VerschiebbarerBereich/ButtonAnzeigen/Anzeigefenster/Text:X", "VerschiebbarerBereich/GruppeNaechsterSchritt/ScrollX/Viewport/Anzeige/Text:X");
        Pfad(stillstand, "ProjektorStillstandskamera");
        Pfad(stillstand, "ProjektorKopStillstandskamera");
        Teil<Auswahl>(stillstand);
        Teil<malen>(stillstand);
        Teil<ObjektBedienung>(stillstand);

        // The plate template DalvoZo clones: a 20 x 1 x 20 box.
        GameObject platte = Koerper(VorlageAn("Bauplatte"), new Vector3(20f, 1f, 20f));
        platte.tag = "Bauplatte";
        platte.AddComponent<MatScript>();
        platte.AddComponent<LLink>();
        platte.AddComponent<Bauplatte>();
        Menue("MenueBauplatte", "VerschiebbarerBereichBPL/Gruppe{Hoch,Runter}/Button{Hoch,Runter}{Andocken,Verschieben,KameraDrehen}:B",
            "VerschiebbarerBereichBPL/Gruppe{Links,Rechts,Vorne,Hinten}/Button{Links,Rechts,Vorne,Hinten}{-,+,Andocken,Verschieben,KameraDrehen}:B",
            "VerschiebbarerBereichBPL/Button{Fertig,AllesLoeschen,Drehen90,Plus,Minus,Mehr}:B", "VerschiebbarerBereichBPL/GravitationEin:T",
            "VerschiebbarerBereichBPL/GruppeAnzeige/{Breite,Laenge,Dicke,Raster}:I", "VerschiebbarerBereichBPL/GruppeAnzeige/MultiplikationsFaktor/ButtonMult:B",
            "VerschiebbarerBereichBPL/GruppeAnzeige/MultiplikationsFaktor/ButtonMult/Text:X", "VerschiebbarerBereichBPL/GruppeDrehen/VBGruppeDrehen/ButtonWinkel{+,-}:B",
            "VerschiebbarerBereichBPL/GruppeDrehen/VBGruppeDrehen/RasterPanel/WertWinkel:X");
        Menue("UntermenueBauplatteBearbeiten", "VerschiebbarerBereich/Objekttext:X",
            "VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/Button{Menue,TreppeNeu,TreppeAuswaehlen,BauplatteAndocken,TeilLoeschen,ContainerLoeschen,Malen}:B");
        Menue("UntermenueBauplatteObjektBearbeiten", "VerschiebbarerBereich/GruppeOben/Objekttext:X",
            "VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/Button{Menue,Neu,BauplatteEinpassen,Malen,BauplatteAndocken,BauplatteAndockenV}:B",
            "VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/Button{TreppeNeu,LampeNeu,WandNeu,DachNeu,Blume1Neu,Strauch1Neu,Baum1Neu,KugelgeneratorNeu,HausNeu,SchienensystemNeu}:B");
        Menue("UntermenueHaeuseruebersicht", "VerschiebbarerBereich/HaeuserUebersicht/VerschiebbarerBereichHaeuser/Button{Haus1,HausRumpf,Burg,Kapelle,HausAbbruch}:B");
        Menue("UntermenueSchienensystem", "VerschiebbarerBereich/SchienensystemUebersicht/VerschiebbarerBereichSchienensystem/Button{GeradeSchiene,GebogeneSchiene,SchienenbauFortsetzen,Abbruch}:B");
        GameObject container = VorlageAn("Hausteile/EmptyContainer");
        Teil<Container>(container);
        Pfad(container, "SicherungUrsprung").SetActive(false);
        VorlageAn("Hausteile/EmptyDecke");
    }

    // An inactive template at Vorlagen/path (the folders on the way made when missing).
    static GameObject VorlageAn(string path)
    {
        GameObject g = Pfad(vorlagen, path);
        g.SetActive(false);
        return g;
    }

    // A box body of that size: a cube mesh, its renderer and a box collider.
    static GameObject Koerper(GameObject g, Vector3 size)
    {
        g.transform.localScale = size;
        g.AddComponent<MeshFilter>().sharedMesh = UnityStub.PrimitiveMeshes.Get("Cube");
        g.AddComponent<MeshRenderer>().sharedMaterial = UnityStub.PrimitiveMeshes.DefaultMaterial;
        g.AddComponent<BoxCollider>();
        return g;
    }

    // The object at parent/path, made (with the missing objects on the way) when it is not there yet.
    static GameObject Pfad(GameObject parent, string path)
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
    static T Teil<T>(GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    // A menu panel under InaktivierbareObjekte (Inaktiv registers every Canvas there) with its controls:
    // each entry is a path, ending in ":B" for a Button, ":T" a Toggle, ":I" an InputField,
    // ":X" a Text, ":E" an EventTrigger, or nothing for a plain object; "a{b,c}d" stands for "abd" and "acd".
    static GameObject Menue(string name, params string[] controls)
    {
        GameObject m = Pfad(inaktiv, name);
        Teil<Canvas>(m);
        Teil<RectTransform>(m);
        foreach (string c in controls) Bedienelement(m, c);
        return m;
    }

    static GameObject Bedienelement(GameObject parent, string spec)
    {
        int auf = spec.IndexOf('{'), zu = spec.IndexOf('}');
        if (auf >= 0)
        {
            GameObject last = null;
            foreach (string teil in spec.Substring(auf + 1, zu - auf - 1).Split(','))
                last = Bedienelement(parent, spec.Substring(0, auf) + teil + spec.Substring(zu + 1));
            return last;
        }
        int i = spec.LastIndexOf(':');
        GameObject g = Pfad(parent, i < 0 ? spec : spec.Substring(0, i));
        for (Transform t = g.transform; t != parent.transform; t = t.parent) Teil<RectTransform>(t.gameObject);
        switch (i < 0 ? ' ' : spec[i + 1])
        {
            case 'B': Teil<Button>(g).targetGraphic = Teil<Image>(g); break;
            case 'T': Teil<Toggle>(g); break;
            case 'I': Teil<InputField>(g); break;
            case 'X': Teil<Text>(g); break;
            case 'E': Teil<EventTrigger>(g); break;
        }
        return g;
    }
}
