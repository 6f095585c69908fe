using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Skript muss anhängen an jedes Objekt, auf dem Links gelegt werden können ( auch instanziiert )

public class LLink : MonoBehaviour
{
    GameObject myInact = null;
    public int linkCount;


    private Inaktiv myInactScript;
    // Zielpfadliste. bei jedem neuen Link angelegt
    public List<cLink> linkListe;

    private GameObject myVorlagen;
    private GameObject myInst;
    private GameObject mySzenarios;
    private GameObject bDir;

    private GameObject myGLinkTemplate;
    // vor und Zustand der aktuellen GameObjektumschaltung
    private GameObject gameActAlt = null;
    private GameObject gameActNeu = null;

	// Use this for initialization
	void Start () {
        // These scene objects and the "GLink" child of "Vorlagen" must exist by name, otherwise
        // the calls below throw.
        myInact = GameObject.Find("InaktivierbareObjekte");
        myInactScript = myInact.GetComponent<Inaktiv>();

        myVorlagen = GameObject.Find("Vorlagen");
        myInst = GameObject.Find("InstObjekte");
        myGLinkTemplate = myVorlagen.transform.Find("GLink").gameObject;

        // Linkliste besorgen
        if (linkListe == null)
        {
            // The list may already be filled from serialized data; it is only created when
            // missing.
            linkListe = new List<cLink>();
        }
    }

    // Umwandlung für Aufrufe wegen Übergabe GameObject der an sich so
    public GLink makeLinkG(GameObject myGame, lTyp myLTyp)
    {
        return makeLink(ePfad(myGame), myLTyp);
    }

    // Link aufbauen eigenes Objekt ist Browser
    // pfadName ist der relative Pfad zum Link, also von diesem ständigen LinkBrowser dorthin
    public GLink makeLink(string pfadName, lTyp myLTyp)
    {
        return makeLink(this, pfadName, myLTyp);
    }

    // meist vom Zielpunkt initiiert für Rückziellink
    // hängt dabei an ein GLink am eigenen browser und ein neuer cLink auf links.
    // die Verlinkungen gehen in beide Richtungen und zweimal, für die DArstellung
    // einmal für den naturgemäßen Gehrbereich auf den Links
    public GLink makeLink(LLink myLinkScript, string pfadName, lTyp myLTyp)
    {
        if (myLinkScript.linkListe == null)
        {
            myLinkScript.linkListe = new List<cLink>();
        }

        // The scene roots and template are resolved again here, so this call does not depend on
        // Start having run on this component.
        myInact = GameObject.Find("InaktivierbareObjekte");
        myInactScript = myInact.GetComponent<Inaktiv>();

        myVorlagen = GameObject.Find("Vorlagen");
        myInst = GameObject.Find("InstObjekte");
        mySzenarios = GameObject.Find("Szenarios");
        myGLinkTemplate = myVorlagen.transform.Find("GLink").gameObject;

        // ein Ziel-Link
        int zaehler = 1;
        string[] mySplit = pfadName.Split('/');
        // Links innerhalb der Vorlage sollen nicht wirken auf instanzen
        // gibt jedoch Links auf die instanzen innerhalb der Vorlage
        bool isVorl = false;
        bool isInst = false;
        bool isInakt = false;
        // Only the first segment that matches one of the four roots sets the flags and bDir. After
        // that, zaehler becomes 2 and later segments are only counted. Szenarios counts as an
        // instance here.
        foreach (string item in mySplit)
        {
            if (zaehler == 1)
            {
                string x = item;
                switch (x)
                {
                    case "InstObjekte":
                        isInst = true;
                        // bDir is a field; if no root matches it is set to the first segment's
                        // object below.
                        bDir = myInst;
                        zaehler = 2;
                        break;
                    case "Vorlagen":
                        isVorl = true;
                        bDir = myVorlagen;
                        zaehler = 2;
                        break;
                    case "Szenarios":
                        isInst = true;
                        bDir = mySzenarios;
                        zaehler = 2;
                        break;
                    case "InaktivierbareObjekte":
                        isInakt = true;
                        bDir = myInact;
                        zaehler = 2;
                        break;
                }
            }
            else
            {
                zaehler++;
            }
        }
        // wurzel im ziel - prüfung besser vorhanden ?
        GameObject leer = GameObject.Find(mySplit[0]);
        if (zaehler == 1)
        {
            bDir = leer;
        }
        // Rest Pfad zur Wurzel hin im ziel
        string reservePfad = "";
        if (mySplit.Length > 1)
        {
            // This strips the root and its slash. Example: "InstObjekte/Haus/Tür" becomes
            // "Haus/Tür", which is then searched below bDir.
            reservePfad = pfadName.Substring(mySplit[0].Length + 1);
        }

        // This duplicate check also ends the mutual call at 186. The new entry is added at 166
        // before the target is asked for its back link, so when the target calls back, this object
        // already holds the path and returns null.
        if (myLinkScript.linkListe.Find(x => x.pfadNameZiel == pfadName) != null)
        {
            return null;
        }

        // Eigener Pfad  dient zum Abgleich der cLInks in der Gegenrichtung
        // der stärker aktuelle & vorhandene pfad wird der neue bofrettpfad
        string myPfad = ePfad(this.gameObject);

        // gameobject in ziel
        GameObject flink = null;
        if (reservePfad != "")
        {
            // Find uses the path relative to the root object found by name above. It throws if the
            // child is missing, because .gameObject is read on null.
            flink = bDir.transform.Find(reservePfad).gameObject;
        }
        else
        {
            // A single-segment path is looked up globally by name.
            flink = GameObject.Find(pfadName);
        }


        // index, gameobject link in ziel
        GameObject myLinkInst = Instantiate(myGLinkTemplate);
        GLink myLink = myLinkInst.GetComponent<GLink>();

        // The list entry and the marker's own cLink carry the same data but are separate objects.
        // Later path changes must update both.
        cLink newLink = new cLink
        {
            pfadNameZiel = pfadName,
            myPfad = myPfad,
            myLTyp = myLTyp,
            isLinkInstanz = isInst,
            isLinkVorlage = isVorl,
            isLinkInakt = isInakt,
            myLinkObject = flink,
            myGLinkTarget = myLink
        };
        // This must stay before the back-link call at 186. Otherwise the two objects keep asking
        // each other for links without end.
        myLinkScript.linkListe.Add(newLink);

        // GLink am Objekt
        myLinkInst.transform.SetParent(this.gameObject.transform, true);

        // innerhalb des gLInksCrpits wird der cLink angehängt
        myLink.myCLink.pfadNameZiel = pfadName;
        myLink.myCLink.myPfad = myPfad;
        myLink.myCLink.isLinkVorlage = isVorl;
        myLink.myCLink.isLinkInstanz = isInst;
        myLink.myCLink.isLinkInakt = isInakt;
        myLink.myCLink.myLTyp = myLTyp;
        myLink.myCLink.myLinkObject = flink;

        myLinkScript.linkCount++;

        // Pfad-Richtung besorgen am Ziel Link zurück
        LLink myTargetScript = flink.GetComponent<LLink>();
        if (myTargetScript != null)
        {
            // The target creates its own marker pointing back at myPfad. Its reply to us returns
            // null, so only one pair of markers is created.
            GLink myLinkT = myTargetScript.makeLink(myPfad, myLTyp);
            myLink.myCLink.myGLinkTarget = myLinkT;
            // The result is null when the target already held a link to myPfad. In that case the
            // back reference stays unset on that side.
            if (myLinkT != null)
            {
                myLinkT.myCLink.myGLinkTarget = myLink;
            }

        }

        return myLink;
    }

    // auf dem Ziellink muss auch eine rückläufige Verbindung bestehen
    private string ePfad(GameObject myOb)
    {
        // This builds the full scene path from the root down. Example: root "Welt", child "Haus",
        // grandchild "Tür" gives "Welt/Haus/Tür".
        if (myOb.transform.parent == null)
        {
            return myOb.name;
        }
        else
        {
            return ePfad(myOb.transform.parent.gameObject) + "/" + myOb.name;
        }
    }

    // Links nur noch anderweitig verlinkt (Umhängung?)
    public void changeLink(string pfadNameAlt, string pfadnameNeu)
    {
    }

    // ersten gibts immer /////
    public GameObject getFirstLinkObject()
    {
        // This throws when the list is empty.
        return linkListe[0].myLinkObject;
    }

    public int getLinkCount()
    {
        return linkListe.Count;
    }

    public GameObject getLinkObject(int i)
    {
        // Indices outside 0..Count-1 return null instead of throwing.
        if (i >= 0 && i < linkListe.Count)
        {
            return linkListe[i].myLinkObject;
        }
        else
        {
            return null;
        }
    }
    private cLink getListObject(int i)
    {
        if (i > 0 && i < linkListe.Count)
        {
            return linkListe[i];
        }
        else
        {
            return null;
        }
    }

    // Ziel muss auch rückbezüglich sein
    public void delLink(string pfadName)
    {
        delLink(this, pfadName);
    }

    public void delLink(LLink myLinkScript, string pfadName)
    {
        // wenn der Link zum Ziel in der Hand vorhanden ist
        cLink currLink = myLinkScript.linkListe.Find(x => x.pfadNameZiel == pfadName);
        if (currLink != null)
        {
            // obsolete Gameobject des Links löschen
            for (int i = 0; i < this.gameObject.transform.childCount; i++)
            {
                GLink currGLink = this.gameObject.transform.GetChild(i).GetComponent<GLink>();
                if (currGLink != null)
                {
                    if (currGLink.myCLink.pfadNameZiel == currLink.pfadNameZiel)
                    {
                        Destroy(currGLink.gameObject);
                        break;
                    }
                }
            }
            // The list entry is removed even if no matching marker child was found.
            myLinkScript.linkListe.Remove(currLink);
            myLinkScript.linkCount--;
        }
    }

    // der Rechtsklick setzt alle links in din Objekte und in dieses obsolet
    // dabei Löschung in der Hand und in den Objekten
    // und auch den Gameobjects von den links ( ebenfalls in beiden Richtungen !!!  )
    public void clearLinks()
    {
        foreach (cLink myLink in linkListe)
        {
            // in den GAmeobjects die dieser kannte
            GameObject.Find(myLink.pfadNameZiel).GetComponent<LLink>().delLink(this.ePfad(this.gameObject));
        }
        // den eigenen list dann löschen
        linkListe.Clear();
        linkCount = 0;

        // und das Gameobject...
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            GLink currGLink = this.gameObject.transform.GetChild(i).GetComponent<GLink>();
            if (currGLink != null)
            {
                Destroy(currGLink.gameObject);
            }
        }
    }

    // myLTyp belassen, Links koennen nicht geändert werden
    // dieser cLink enthält aber myLinkObjekt, das muss im link bleiben, aber 
    // die Links innerhalb des Gameobject hies diss GameObjekt dann auch aktualisiert werden
    public void actualizeLinks(GameObject gameAlt, GameObject gameNeu)
    {
        // These are stored in fields because actualizeOneLLink reads the old and new names from
        // them during the recursion.
        gameActAlt = gameAlt;
        gameActNeu = gameNeu;

        // vom Hauptobjekt nach unten rekursiv gehen
        // Start
        proceedLevelLink(gameNeu);

    }

    // eine ebene weiter unten aber auch in den CHildren kontrolliert
    private void proceedLevelLink(GameObject gameActNeu)
    {
        // The parameter hides the field of the same name. Inside this method it is the current
        // level being walked.
        for (int i = 0; i < gameActNeu.transform.childCount; i++)
        {
            Transform y = gameActNeu.transform.GetChild(i);

            LLink myLinkScript = y.gameObject.GetComponent<LLink>();
            if (myLinkScript != null)
            {
                // dem MyLinkscript die richtung übergeben MyLink = y.gameObject, die ändern
                // der aktuelle neue myLLink wird nun bearbeitet
                actualizeOneLLink(myLinkScript, y.gameObject);
            }
            // noch unter ebenen ?
            if (y.childCount > 0)
            {
                proceedLevelLink(y.gameObject);
            }
        }
    }

    // LLink/ zugehöriges Gameobject mit dem LLink MyLink
    private void actualizeOneLLink(LLink myLLink, GameObject gameActX)
    {
        // Objects without links are skipped, so a missing list on them is never read.
        if (myLLink.linkCount == 0)
        {
            return;
        }
        // alle seine Links
        // wenn die hier in der Hand sind, gehts aus, die 
        // anderen Seiten arbeiten dann auch noch diese links ab
        foreach (cLink currLink in myLLink.linkListe)
        {
            // eigener Pfad heißt das der pfad Ziel von diesem
            // einzelLinkObjekt wo die Links liegen
            string currPfad = currLink.pfadNameZiel;
            // verlinktes eigenes GLink
            GLink myGLink = currLink.myGLinkTarget;



            // zuerst für den eigenen Pfad des LLink
            bool isChanged = false;
            string[] mySplit = currPfad.Split('/');
            int zaehler = 0;

            for (int i = 0; i < mySplit.Length; i++)
            {
                if (mySplit[i] == gameActAlt.name)
                {
                    string neuerTestString;

                    // This replaces the first path segment equal to the old name and keeps the
                    // rest. Example: "A/B/C" with old "B" and new "X" gives zaehler 2, then "A/" +
                    // "X" + "/C" = "A/X/C".
                    neuerTestString = currPfad.Remove(zaehler) + gameActNeu.name +
                          currPfad.Substring(zaehler + gameActAlt.name.Length);
                    currLink.pfadNameZiel = neuerTestString;
                    // The marker's copy is updated together with the list entry, to keep both
                    // equal.
                    myGLink.myCLink.pfadNameZiel = neuerTestString;

                    isChanged = true;
                    break;
                }
                else
                {
                    // zaehler is the character offset of the next segment, so each segment adds
                    // its length plus 1 for the slash.
                    zaehler = zaehler + mySplit[i].Length + 1;
                }
            }

            // für den myTarget, immer dann wenn das Ziel dieses verlinkten GLinks hier dran ist
            // dabei der myCLink.myTarget, angepasst werden 
            #region
            string myTargetName = currLink.myPfad;
            string[] xSplit = myTargetName.Split('/');
            int zX = 0;
            for (int i = 0; i < xSplit.Length; i++)
            {
                if (xSplit[i] == gameActAlt.name)
                {
                    string neuerTestString;

                    // This is the same segment replacement as above, applied to the stored own
                    // path.
                    neuerTestString = myTargetName.Remove(zX) + gameActNeu.name +
                          myTargetName.Substring(zX + gameActAlt.name.Length);
                    currLink.myPfad = neuerTestString;
                    myGLink.myCLink.myPfad = neuerTestString;

                    // drüber hinaus
                    break;
                }
                else
                {
                    zX = zX + xSplit[i].Length + 1;
                }
            }
            #endregion
            // nur wenn kein links in der Hand war wird auf den Zielobjekten nachgesehen
            if (!isChanged)
            {
                // genalt das Ziellink object erfragen als script von LLink
                LLink pushedLLink = myGLink.myCLink.myLinkObject.GetComponent<LLink>();

                // losgelöst vom dortigen LLink.Link kann die Rückrichtung rasch angelegt werden
                cLink newCLink = new cLink();
                //umkehren und ändern:  GameObject mit dem Target ist das GameObject des verursachenden Glinks
                // es hängt rückläufig und ist daher der myLinkObject, der die Links ursächlich aufbaut
                // beim vertauschen der Links der this also myLinkScript wird erneuert, beim prozedure call nachfolgend
                // wird an einem Objekt ein link geändert und hier müssen nun gegebenenflls die anderen
                // im GLink und im link die Pfade aktualisiert werden
                newCLink.myLinkObject = gameActX;
                // The new reverse entry swaps the two paths: its own path is our target path and
                // its target is our own path.
                newCLink.myLTyp = currLink.myLTyp;
                newCLink.myPfad = myGLink.myCLink.pfadNameZiel;
                newCLink.isLinkInstanz = true;
                newCLink.isLinkVorlage = false;
                newCLink.myRichtung = myGLink.myCLink.myRichtung;

                // die rückangelegte Richtung ist gleich der myGLinkTarget, weil das sein Gegenteil hier hinlegt;
                newCLink.pfadNameZiel = myGLink.myCLink.myPfad;
                // anlegen
                pushedLLink.linkCount++;

                // The reverse marker is attached to the target object, not to this one.
                GameObject myLinkInst = Instantiate(myGLinkTemplate);
                GLink myLink = myLinkInst.GetComponent<GLink>();

                // GLink am Objekt
                myLinkInst.transform.SetParent(pushedLLink.gameObject.transform, true);

                myLink.myCLink = new cLink();
                myLink.myCLink.isLinkInstanz = newCLink.isLinkInstanz;
                myLink.myCLink.isLinkVorlage = newCLink.isLinkVorlage;
                myLink.myCLink.myLinkObject = newCLink.myLinkObject;
                myLink.myCLink.myLTyp = newCLink.myLTyp;
                myLink.myCLink.myPfad = newCLink.myPfad;

                myLink.myCLink.myRichtung = newCLink.myRichtung;
                myLink.myCLink.pfadNameZiel = newCLink.pfadNameZiel;
                myLink.myCLink.myGLinkTarget = myGLink;

                linkCount++;
                // Both markers now point at each other, as in makeLink.
                myGLink.myCLink.myGLinkTarget = myLink;
                newCLink.myGLinkTarget = myLink;
                // den Link dort hinlegen 
                pushedLLink.linkListe.Add(newCLink);
            }

        }
    }

    // einmal das ganze Level der Links korrigieren also ein mal alles durchgehen
    // go-Gameobject mit alten links Namen im pfad

    public void correctLinks(Transform myTrans)
    {
        // namen vom letzten im pfad besorgen, jetzt noch der alte
        string myNameAlt = myTrans.name;

        // The current name is passed along because the children still hold paths built with it.
        correctLinkLevel(myTrans, myNameAlt);
    }

    // recursiv größer linkLevel
    // immer von der ebenenunterschiebenden mit multigangpfad gehen
    private void correctLinkLevel(Transform myTrans, string myNameAlt)
    {
        // auf den Kindern Vater-Kind Links heraussuchen
        for (int i = 0; i < myTrans.childCount; i++)
        {
            // Deeper levels are corrected first, depth-first, before this child's own marker is
            // handled.
            if (myTrans.GetChild(i).childCount > 0)
            {
                correctLinkLevel(myTrans.GetChild(i), myNameAlt);
            }
            // wir sind am link selbst angelangt

            // den Glink dieses Kinds besorgen
            GLink myGLinkAct = myTrans.GetChild(i).gameObject.GetComponent<GLink>();
            if (myGLinkAct == null)
            {
                // Children without a marker are only descended into, not changed.
                continue;
            }

            // den Pfad des neuen Vaters besorgen, zur Grundlage neuer Pfade
            string myNeuerPfad = ePfad(myTrans.gameObject);

            // das Ziel ist das Vatergameobject in das die Links eingehängt wurden
            LLink myLLinkTarget = GameObject.Find(myGLinkAct.myCLink.pfadNameZiel).GetComponent<LLink>();

            // der Pfad dort haber einen vorhandenen namen, es geht um genau die links vom Kind, die gemapt werden müssen
            // innerhalb des LLinkTarget wird nun aus dem pfad wo der neue Vater gehalten ist der Rückbezug auf das Kind richtig gestellt
            // vorher alter pfad, nachher im Kind dann den neuen Pfad

            if (myLLinkTarget != null)
            {
                // Links anpassen an Rückbezug Ziel im myLLinkTarget
                // Die LLinks müssen upgedated werden, der GLink auf das Kind bekommt im form von myCLink das Target aktualisiert
                cLink myCLink = myLLinkTarget.linkListe.Find(x => x.pfadNameZiel == myGLinkAct.myCLink.myPfad);
                // The partner entry is matched by our old path. If none matches, only our own
                // marker is updated.
                if (myCLink != null)
                {
                    myCLink.pfadNameZiel = myNeuerPfad;

                    // im GLink des Links wird der Target-Parameter aktualisiert
                    for (int k = 0; k < myLLinkTarget.transform.childCount; k++)
                    {
                        GLink myGLink = myLLinkTarget.transform.GetChild(k).GetComponent<GLink>();
                        // Only the first partner marker with the old path is updated.
                        if (myGLink != null && myGLink.myCLink.pfadNameZiel == myGLinkAct.myCLink.myPfad)
                        {
                            myGLink.myCLink.pfadNameZiel = myNeuerPfad;
                            break;
                        }
                    }
                }


                // der Glink = Pfad nun anpassen an den Vater
                myGLinkAct.myCLink.myPfad = myNeuerPfad;

            }
        }
    }

}
