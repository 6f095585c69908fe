// Sandbox scene, the part for grid, building plates, track networks and wall stones: the templates
// under Vorlagen that plates, tracks and stones are cloned from, and the menus their code finds by name.
// Shared objects another part may already have made are found, not made twice (Ort, Teil).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RasterObjekte;

public static partial class SzeneMinimiert
{
    static partial void RasterUndPlatten()
    {
        // DalvoZo's plate submenu of the build menu, and the build menu buttons the plate menus sit by.
        RMenue("UntermenueAuswahl", "VerschiebbarerBereich/Button{Neu,Select,List,Leer,Raster+,Raster-}:B", "VerschiebbarerBereich/RasterPanel/Wert:X");
        RMenue("MenueBauen", "Verschiebebereich/ButtonAendern:B");
        // The object menu's buttons for a plate and its parts, cloned into the menu when one is picked.
        RMenue("ObjektMenue", "VerschiebbarerBereich/GruppeBauplatte/Button{Bauplatte,Container,Etage,Haus,Gruppe}:B",
            "VerschiebbarerBereich/GruppeWuerfel/Button{Fenster,Tuer,Wuerfel,Wand,Etage}:B", "VerschiebbarerBereich/GruppeSchiene/Button{Schiene,Schienensystem,Gruppe}:B",
            "VerschiebbarerBereich/UntermenueBauplatte/VBUntermenueBauplatte/ButtonRaster{+,-}:B", "VerschiebbarerBereich/UntermenueBauplatte/VBUntermenueBauplatte/RasterPanel/Wert:X");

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
        // A track piece's menu: signals, the switch's setting, the route, close.
        RMenue("MenueSchiene", "VerschiebbarerBereich/TextNameSchiene:X", "VerschiebbarerBereich/GruppeSchiene/Button{SignalVorwaerts,SignalRueckwaerts}:B",
            "VerschiebbarerBereich/GruppeSchiene/Panel{Vorwaerts,Rueckwaerts}", "VerschiebbarerBereich/GruppeWeiche/Button{WeicheGerade,WeicheQuer,WeicheAus}:B",
            "VerschiebbarerBereich/Button{Schliessen,FahrwegLoeschen}:B");
        // A wall stone's edit menu (paint, delete) and the paint submenu it opens.
        RMenue("UntermenueWuerfelObjektBearbeiten", "VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/Button{Malen,Delete}:B");
        RMenue("UntermenueAuswahlObjektBearbeiten", "VerschiebbarerBereich/ButtonPSelektObj:B");
        RMenue("MenueFarbauswahl", "VerschiebbarerBereichMalen/Button{Bunt,Weiss,Schwarz,Rot,Blau,Gruen,Gelb,Holz,Rosa,Stein,Gras}:B");
        // The placement menu of a reloaded house file (LadenSpeichern), found if made already.
        RMenue("MenueNachladen", "VerschiebbarerBereich/Gruppe{Hoch,Runter,Links,Rechts,Vorne,Hinten}/Button{Hoch,Runter,Links,Rechts,Vorne,Hinten}{Verschieben,KameraDrehen}:B",
            "VerschiebbarerBereich/Button{AllesLoeschen,Fertig,Mehr}:B", "VerschiebbarerBereich/GruppeDrehen/SliderRotate:S", "VerschiebbarerBereich/GruppeDrehen/SliderRotate/InputField:I", "VerschiebbarerBereich/WertTyp:X",
            "VerschiebbarerBereich/UntermenueRaster/VBUntermenueRaster/ButtonRaster{+,-}:B", "VerschiebbarerBereich/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert:X");
        RMenue("UntermenueSchienensystem", "VerschiebbarerBereich/SchienensystemUebersicht/VerschiebbarerBereichSchienensystem/Button{GeradeSchiene,GebogeneSchiene,SchienenbauFortsetzen,Abbruch}:B");
        GameObject container = RVorlage("Hausteile/EmptyContainer");
        Teil<Container>(container);
        Ort(container, "SicherungUrsprung").SetActive(false);

        // The stair the plate's "Treppe neu" clones (it cuts the plate's hole): its hole and ramp
        // markers, the clearance box it sweeps, and its dialog; step, ramp and railing parts.
        GameObject treppe = RVorlage("Hausteile/EmptyTreppe");
        Teil<Treppe>(treppe);
        Teil<LLink>(treppe);
        GameObject loch = Ort(treppe, "Lochmarkierung");
        Teil<MeshFilter>(loch);
        Teil<MeshRenderer>(loch);
        Teil<MeshGenerieren>(loch);
        // The ramp marker's length is its local x; turned so that it runs down along the stair.
        Ort(treppe, "Rampenmarkierung").transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
        RKoerper(Ort(treppe, "Rampenmarkierung/Rampenmarkierung2"), Vector3.one);
        GameObject lichtraum = Ort(treppe, "Rampenmarkierung/Lichtraum");
        if (lichtraum.GetComponent<BoxCollider>() == null) RKoerper(lichtraum, Vector3.one);
        Teil<Rigidbody>(lichtraum).isKinematic = true;
        lichtraum.SetActive(false);
        Teil<MeshFilter>(Ort(treppe, "Aussenmarkierung")).gameObject.SetActive(false);
        Ort(treppe, "Treppenteile");
        foreach (string teil in new[] { "Stufen/Stufe", "Rampe/Platte", "Gelaender/Gelaender1" })
            if (Ort(RVorlage("Hausteile/Treppenvorlagen"), teil).GetComponent<BoxCollider>() == null)
                RKoerper(Ort(vorlagen, "Hausteile/Treppenvorlagen/" + teil), Vector3.one);
        RMenue("MenueTreppe", "VerschiebbarerBereich/Button{Fertig,AllesLoeschen,Breite+,Breite-,Laenge+,Laenge-}:B",
            "VerschiebbarerBereich/GruppeVerschieben/Button{Links,Rechts,Vor,Zurueck}:B", "VerschiebbarerBereich/GruppeLaengeLuft/ButtonLaengeLuft{+,-}:B",
            "VerschiebbarerBereich/{Undurchsichtig,Transparent,LochAuswahl,RampenAuswahl,Loch,Rampe,Treppe,TreppeGe,ToggleObenEinblenden,ToggleLuftTreppe}:T",
            "VerschiebbarerBereich/GruppeAnzeigen/{Breite,Laenge,Winkel}/InputField/Placeholder:X");

        // The track network (tagged "Schiene" as its pieces: the code's lists of networks look for that
        // tag) and its pieces: 10 long, 3 wide boxes from the piece's start; signals link to a piece (LLink).
        GameObject netz = RVorlage("EmptySchiene");
        netz.tag = "Schiene";
        netz.AddComponent<iDscript>();
        netz.AddComponent<SchieneEmpty>().enabled = false;
        Ort(netz, "Bloecke");
        foreach (string name in new[] { "SchieneGerade", "SchieneGeradeV", "SchieneBogen", "SchienePrellbock", "SchieneWeiche" })
        {
            GameObject stueck = RKoerper(RVorlage(name), Vector3.one);
            stueck.tag = "Schiene";
            stueck.GetComponent<BoxCollider>().size = new Vector3(3f, 0.4f, 9.6f);
            stueck.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 5f);
            stueck.AddComponent<LLink>();
            Schiene schiene = stueck.AddComponent<Schiene>();
            schiene.typSchiene = name == "SchieneBogen" ? schieneTyp.gebogen : name == "SchieneGerade" ? schieneTyp.gerade
                : name == "SchieneGeradeV" ? schieneTyp.geradeV : name == "SchieneWeiche" ? schieneTyp.Weiche : schieneTyp.Prellbock;
            schiene.laengeSchiene = name == "SchieneGeradeV" ? 12f : name == "SchienePrellbock" ? 3f : 10f;
        }
        // A buffer stop is laid at a line's open end, its +z pointing off the line: at its closed end (z 3) a solid
        // stop at buffer height, which an end wagon's buffer meets (Wagen.KollisionVorne/Hinten), and before it a
        // trigger in which an automatic loco turns (Lok.OnTriggerEnter); both on the piece, which the code asks for
        // its tag and Schiene.
        GameObject prellbock = vorlagen.transform.Find("SchienePrellbock").gameObject;
        BoxCollider bock = prellbock.AddComponent<BoxCollider>();
        bock.size = new Vector3(3f, 2.3f, 0.5f);
        bock.center = new Vector3(0f, 1.35f, 2.75f);
        BoxCollider wende = prellbock.AddComponent<BoxCollider>();
        wende.isTrigger = true;
        wende.size = new Vector3(3f, 2.3f, 2f);
        wende.center = new Vector3(0f, 1.35f, 1.5f);
        // The switch shows its pivot and arrow canvas when set; at buffer stops a filler cylinder.
        GameObject weiche = vorlagen.transform.Find("SchieneWeiche").gameObject;
        weiche.AddComponent<Weiche>();
        Ort(weiche, "Drehpunkt");
        Ort(weiche, "Canvas");
        GameObject weicheBild = RVorlage("SchieneWeicheMenue");
        Teil<Image>(weicheBild);
        Teil<GO>(weicheBild);
        Teil<EventTrigger>(weicheBild);
        // The filler is only seen (nothing reads a collider of it): no box at rail height in the trains' way.
        GameObject fuell = Ort(RVorlage("Fuellzylinder"), "Fuellzylinder");
        fuell.AddComponent<MeshFilter>().sharedMesh = UnityStub.PrimitiveMeshes.Get("Cube");
        fuell.AddComponent<MeshRenderer>().sharedMaterial = UnityStub.PrimitiveMeshes.DefaultMaterial;
    }

    // An inactive template at Vorlagen/path (the folders on the way made when missing).
    static GameObject RVorlage(string path)
    {
        GameObject g = Ort(vorlagen, path);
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

    // A menu panel under InaktivierbareObjekte (Inaktiv registers every Canvas there) with its controls:
    // each entry is a path, ending in ":B" for a Button, ":T" a Toggle, ":I" an InputField,
    // ":X" a Text, ":E" an EventTrigger, ":S" a Slider, or nothing for a plain object; "a{b,c}d" stands for "abd" and "acd",
    // the same "{b,c}" twice for "ab..b" and "ac..c".
    static GameObject RMenue(string name, params string[] controls)
    {
        GameObject m = Ort(inaktiv, name);
        Teil<Canvas>(m);
        Teil<RectTransform>(m);
        foreach (string c in controls) RElement(m, c);
        return m;
    }

    static GameObject RElement(GameObject parent, string spec)
    {
        int auf = spec.IndexOf('{'), zu = spec.IndexOf('}');
        if (auf >= 0)
        {
            GameObject last = null;
            string satz = spec.Substring(auf, zu - auf + 1);
            foreach (string teil in satz.Substring(1, satz.Length - 2).Split(','))
                last = RElement(parent, spec.Replace(satz, teil));
            return last;
        }
        int i = spec.LastIndexOf(':');
        GameObject g = Ort(parent, i < 0 ? spec : spec.Substring(0, i));
        for (Transform t = g.transform; t != parent.transform; t = t.parent) Teil<RectTransform>(t.gameObject);
        switch (i < 0 ? ' ' : spec[i + 1])
        {
            case 'B': Teil<Button>(g).targetGraphic = Teil<Image>(g); break;
            case 'T': Teil<Toggle>(g); break;
            case 'I': Teil<InputField>(g); break;
            case 'X': Teil<Text>(g); break;
            case 'E': Teil<EventTrigger>(g); break;
            case 'S': Teil<Slider>(g); break;
        }
        return g;
    }
}
