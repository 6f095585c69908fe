using UnityEngine;
using System.Runtime.Serialization;
[System.Serializable]
public class cLink {
    // Attribute:  
    //     Mindestens eines von beiden muss true sein
    //     Wenn instantiert isLinkInstanz wird direkt auf true gesetzt          
    //              geladen wird geladen         
    //     Wenn kopiert wird Instantiate transportiert und  isLinkVorlage, isLinkInakt auf false gesetzt
    public bool isLinkVorlage;                  // false: To be copied, true: no more to be copied
    public bool isLinkInstanz;                  // false: not instantiated, true: instantiated
    public bool isLinkInakt;                 

    // 2. pfadNameZiel wird automatisch beim Erstellen belegt. Jedes anklickbare 
    //    GameObject besitzt ein zum Erstellungszeitpunkt evtl. auch inaktives Child "Links".

    // 3. myPfad ist das Spiegelbild des Pfads im Hierarchy-Tree.
    //    Wird evtl. durch myPfadpunkt unterstrichen.
    public string pfadNameZiel;
    public string         myPfad;

    // 4. Richtung wird automatisch beim Erstellen belegt und wird durch Anklicken
    //    eines der sechs Richtungsknöpfe gesetzt. Geringste Speicherplatzreservierung
    //    durch lT
    public Richtung myRichtung;

    // 1. myTyp wird automatisch beim Erstellen auf lTObject gesetzt. Diese ist der
    //    normale Typ
    public lTyp myLTyp;

    public GameObject myLinkObject;

    public GLink myGLinkTarget;

    public cLink()
    {
        // isLinkInakt is not set here and keeps the default false.
        isLinkVorlage = false;
        isLinkInstanz = false;
        pfadNameZiel = "";
        myPfad = "";
        myRichtung = Richtung.none;
        myLTyp = lTyp.none;
        myLinkObject = null;
    }
    // wird beim Laden benoetigt
    public cLink(SerializationInfo info, StreamingContext myContext)
    {
        isLinkVorlage = (bool)info.GetValue("isLinkVorlage", isLinkVorlage.GetType());
        isLinkInstanz = (bool)info.GetValue("isLinkInstanz", isLinkInstanz.GetType());
        isLinkInakt = (bool)info.GetValue("isLinkInakt", isLinkInakt.GetType());
        pfadNameZiel = info.GetString("pfadNameZiel");
        myPfad = info.GetString("myPfad");
        myRichtung = (Richtung)info.GetValue("myRichtung", myRichtung.GetType());
        myLTyp = (lTyp)info.GetValue("myLTyp", myLTyp.GetType());
        myLinkObject = null;
        myGLinkTarget = null;
    }
    // wird beim Speichern benoetigt
    public void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {
        info.AddValue("isLinkVorlage", isLinkVorlage);
        info.AddValue("isLinkInstanz", isLinkInstanz);
        info.AddValue("isLinkInakt", isLinkInakt);
        info.AddValue("pfadNameZiel", pfadNameZiel);
        info.AddValue("myPfad", myPfad);
        info.AddValue("myRichtung", myRichtung);
        info.AddValue("myLTyp", myLTyp);
        // For the object references, only whether they are set is stored, not the objects
        // themselves.
        info.AddValue("myLinkObject", myLinkObject != null);
        info.AddValue("myGLinkTarget", myGLinkTarget != null);
    }
} 
