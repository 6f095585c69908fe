using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Sammelt die Verweise auf die Datensätze der einzelnen Eventarten.
/// </summary>
[Serializable]
    public class zeigerDatensatz
    {  
        /// <summary>
        /// nicht benutzt.
        /// </summary>
        public DatensatzEventLampe myLampendatensatz;
        /// <summary>
        /// nicht benutzt.
        /// </summary>
        public DatensatzEventKugelgenerator myKugelgeneratordatensatz;
        /// <summary>
        /// nicht benutzt.
        /// </summary>
        public DatensatzEventSignal mySignaldatensatz;
        /// <summary>
        /// nicht benutzt.
        /// </summary>
        public DatensatzEventBombe myBombendatensatz;
        /// <summary>
        /// nicht benutzt.
        /// </summary>
        public DatensatzEventWeiche myWeichendatensatz;
    }

/// <summary>
/// Oberklasse der Events. Die Daten des Event stehen im Datensatz myDatensatz und werden
/// mit GetObjectData(SerializationInfo info, StreamingContext context) in die Serialisationsinfo geschrieben.
/// </summary>
[Serializable]
    public class Event : MonoBehaviour
    {   
     public Eventsteuerung.selectArt mySelectArt;               // Art des Event, required von Eventsteuerung
     public DatensatzEvent myDatensatz;                         // Datenfelder innerhalb des Datensatz
     private VersionenSpiel myVersionen;                        // Klasse zur Speicherung der eigenen Version und der aktuellen Version der
                                                                // Scene in Unity und des aktuellen Dateinamens der Batchdatei

     public static Color myBackgroundEventColor = Color.red;   // Hintergrundwert im Inspektor bei diesem Objekt.

    /// <summary>
    /// öffentlicher Konstruktor.
    /// </summary>
    public Event() { }

    /// <summary>
    /// Erzeugt das Event und seinen Datensatz aus der Serialisationsinfo.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialisationscontext</param>
    public Event(SerializationInfo info, StreamingContext myContext)
    {
        this.mySelectArt = Eventsteuerung.selectArt.none;
        // The base record reads its own keys out of the same info object; the event's own
        // "mySelectArt" entry written in GetObjectData is not read back here, so the kind always
        // starts as none.
        myDatensatz = new DatensatzEvent(info, myContext);
        // This lookup needs a scene object named "Versionen" at deserialization time; without one
        // the GetComponent call throws.
        myVersionen = GameObject.Find("Versionen").GetComponent<VersionenSpiel>();
    }

     /// <summary>
     /// Gibt die Art und den Datensatz dieses Events in die Serialisationsinfo des Objekts mit.
     /// </summary>
     /// <param name="info">Serialisationsinfo für den Datensatz</param>
     /// <param name="myContext">Serialisationscontext</param>
     public void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {    
        // The event kind and the record fields go into one shared info object, so no record key
        // may be "mySelectArt".
        info.AddValue("mySelectArt", mySelectArt);
        // Every key written by the record lands in the same info object as the event's own key;
        // key names must stay unique across both.
        myDatensatz.GetObjectData(info, myContext);
    }

    /// <summary>
    /// Geerbte Funktion von MonoBehaviour. Sie gibt die Versionen (Unity, Scene und Batchdatei)
    /// an den Datensatz dieses Event weiter, sobald das Event in der Scene initialisiert wird, also mit Awake().
    /// </summary>
    void Awake()
    {
        // The result of this lookup is discarded; it still throws a NullReferenceException if no
        // object named "InaktivierbareObjekte" exists in the scene.
        GameObject.Find("InaktivierbareObjekte").GetComponent<Batch>();
        // GameObject.Find returns null if no active object is named "Versionen", and the
        // GetComponent call then throws; the scene must contain that object before this event
        // wakes.
        myVersionen = GameObject.Find("Versionen").GetComponent<VersionenSpiel>();
        // Awake replaces the three version strings with the scene's current values, so values
        // restored from serialization data do not outlive the start of the event in a scene.
        this.myDatensatz.versionBatchDatei = myVersionen.VersionBatchdatei;
        this.myDatensatz.versionUnity = myVersionen.VersionUnity;
        this.myDatensatz.versionSzene = myVersionen.VersionScene;
    }
}

/// <summary>
/// Datensatz eines Events zur Steuerung einer Lampe.
/// </summary>
[Serializable]
public class DatensatzEventLampe
{
    public string VersionEventLampe;
    public Lampe.StModus lModus;
    public Vector3 pos;
    public Quaternion rot;
    public Color color;


    /// <summary>
    /// öffentlicher Konstruktor.
    /// </summary>
    public DatensatzEventLampe()
    {
        VersionEventLampe = "0.0.0.1";
        lModus = Lampe.StModus.none;
        // negativeInfinity in every component marks a position that has not been set, since no
        // real placement uses it.
        pos = Vector3.negativeInfinity;
        rot = Quaternion.identity;
        // Magenta serves as the default color of a new lamp record.
        color = Color.magenta;
    }

    /// <summary>
    /// Ausgestellt der Serialisationsinfo.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialisationscontext</param>
    public DatensatzEventLampe(SerializationInfo info, StreamingContext myContext)
    {
      
        // Reading uses the key strings written by GetObjectData below; renaming a key on either
        // side alone makes GetValue throw a SerializationException for that entry, so both sides
        // must change together.
        VersionEventLampe = (string)info.GetValue("VersionEventLampe", typeof(string));
        // lModus.GetType() is called on the field before assignment; this works because an enum
        // field already holds its default value, so the call yields the enum type and not a null
        // reference.
        lModus = (Lampe.StModus)info.GetValue("lModus", lModus.GetType());
        // The key "Position" is also used by the ball-generator and bomb records; this is harmless
        // only because each record writes to its own info object.
        pos = (Vector3)info.GetValue("Position", pos.GetType());
        rot = (Quaternion)info.GetValue("Rotation", rot.GetType());
        color = (Color)info.GetValue("Color", color.GetType());
    }

    /// <summary>
    /// Schreibt den Datensatz in die Serialisationsinfo.
    /// </summary>
    /// <param name="info">SerialisationInfo</param>
    /// <param name="myContext">SerialisationContext</param>
    public void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {

        info.AddValue("VersionEventLampe", VersionEventLampe);
        info.AddValue("lModus", lModus);
        info.AddValue("Position", pos);
        info.AddValue("Rotation", rot);
        info.AddValue("Color", color);

    }

}

/// <summary>
/// Datensatz eines Events zur Steuerung des Kugelgenerators.
/// </summary>
[Serializable]
public class DatensatzEventKugelgenerator
{
    public string VersionEventKugelgenerator = "0.0.0.1";
    public Kugelgenerator.KGModus KGModus;
    public Vector3 pos;
    public Quaternion rot;
    public Kugelgenerator.KugelFarbe color;
    public float fRichtung;
    public float fWinkel;
    public float fGeschwindigkeit;
    public float fVolume;
    public float fHelligkeit;
    public bool bTuerAuf;


    /// <summary>
    /// öffentlicher Konstruktor.
    /// </summary>
    public DatensatzEventKugelgenerator()
    {
        VersionEventKugelgenerator = "0.0.0.1";
        KGModus = Kugelgenerator.KGModus.none;
        pos = Vector3.negativeInfinity;
        rot = Quaternion.identity;
        color = Kugelgenerator.KugelFarbe.none;
        // NaN marks the float settings as unset; any comparison with NaN is false, so code testing
        // these values has to use float.IsNaN.
        fRichtung = float.NaN;
        fWinkel = float.NaN;
        fGeschwindigkeit = float.NaN;
        fVolume = float.NaN;
        fHelligkeit = float.NaN;
        // The door starts closed; unlike the floats, a bool has no value that marks it as unset.
        bTuerAuf = false;
    }

    /// <summary>
    /// Ausstellen des Eventdatensatzes aus der Serialiationsinfo
    /// </summary>
    /// <param name="info">SerialInfo</param>
    /// <param name="myContext">Serialcontext</param>
    public DatensatzEventKugelgenerator(SerializationInfo info, StreamingContext myContext)
    {
        VersionEventKugelgenerator = "0.0.0.1";
        VersionEventKugelgenerator = (string )info.GetValue("VersionEventKugelgenerator", VersionEventKugelgenerator.GetType());

        KGModus = (Kugelgenerator.KGModus)info.GetValue("KGModus", KGModus.GetType());
        pos = (Vector3)info.GetValue("Position", pos.GetType());
        rot = (Quaternion)info.GetValue("Rotation", rot.GetType());
        color = (Kugelgenerator.KugelFarbe)info.GetValue("Color", color.GetType());
        fRichtung = (float)info.GetValue("fRichtung", fRichtung.GetType());
        fWinkel = (float)info.GetValue("fWinkel", fWinkel.GetType());
        fGeschwindigkeit = (float)info.GetValue("fGeschwindigkeit", fGeschwindigkeit.GetType());
        // The field is named fVolume, but it is stored under the key "fLautstaerke"; keep this key
        // in step with the one written in GetObjectData.
        fVolume = (float)info.GetValue("fLautstaerke", fVolume.GetType());
        fHelligkeit = (float)info.GetValue("fHelligkeit", fHelligkeit.GetType());
        bTuerAuf = (bool)info.GetValue("bTuerAuf", bTuerAuf.GetType());
    }

    /// <summary>
    /// Anbindung der Serialisationsinfo und des Serialcontext.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialisationscontext</param>
    public void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {

        info.AddValue("VersionEventKugelgenerator", VersionEventKugelgenerator);
        info.AddValue("KGModus", KGModus);
        info.AddValue("Position", pos);
        info.AddValue("Rotation", rot);
        info.AddValue("Color", color);
        info.AddValue("fRichtung", fRichtung);
        info.AddValue("fWinkel", fWinkel);
        info.AddValue("fGeschwindigkeit", fGeschwindigkeit);
        info.AddValue("fLautstaerke", fVolume);
        info.AddValue("fHelligkeit", fHelligkeit);
        info.AddValue("bTuerAuf", bTuerAuf);
    }
}

/// <summary>
/// Datensatz eines Events zur Steuerung eines Signals.
/// </summary>
[Serializable]
public class DatensatzEventSignal
{
    public string VersionEventSignal = "0.0.0.1";
    public enumSig myStatus;

    /// <summary>
    /// Konstruktoranbindung an die Klasse.
    /// </summary>
    public DatensatzEventSignal()
    {
        VersionEventSignal = "0.0.0.1";
        myStatus = enumSig.none;
    }

    /// <summary>
    /// Ausstellen des Datensatzes aus der Serialisationsinfo.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialcontext</param>
    public DatensatzEventSignal(SerializationInfo info, StreamingContext myContext)
    {
        VersionEventSignal = "0.0.0.1";
        VersionEventSignal = (string)info.GetValue("VersionEventSignal", VersionEventSignal.GetType());
        myStatus = (enumSig)info.GetValue("myStatus", myStatus.GetType());
    }

    /// <summary>
    /// Anbindung des Datensatzes an die Serialisationsinfo und den SerialContext.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialcontext</param>
    public void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {

        info.AddValue("VersionEventSignal", VersionEventSignal);
        info.AddValue("myStatus", myStatus);
    }
}

/// <summary>
/// Datensatz eines Events zur Steuerung einer Weiche.
/// </summary>
[Serializable]
public class DatensatzEventWeiche
{
    public string VersionEventWeiche = "0.0.0.1";
    public statusWeiche myStatus = statusWeiche.none;

    /// <summary>
    /// Konstruktor des Datensatzes.
    /// </summary>
    public DatensatzEventWeiche()
    {
        VersionEventWeiche = "0.0.0.1";
        myStatus = statusWeiche.none;
    }

    /// <summary>
    /// Erzeugung des Datensatzes aus den Serialisationsinfos (Deserialisation).
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialcontext</param>
    public DatensatzEventWeiche(SerializationInfo info, StreamingContext myContext)
    {
        VersionEventWeiche = "0.0.0.1";
        // These defaults are overwritten by the next two reads; a missing key throws instead of
        // falling back to them.
        myStatus = statusWeiche.none;
        VersionEventWeiche = (string)info.GetValue("VersionEventWeiche", VersionEventWeiche.GetType());
        myStatus = (statusWeiche)info.GetValue("myStatus", myStatus.GetType());
    }


    /// <summary>
    /// Anbindung des Datensatzes an die Serialisationsinfo und den SerialContext.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialcontext</param>
    public void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {

        info.AddValue("VersionEventWeiche", VersionEventWeiche);
        info.AddValue("myStatus", myStatus);
    }
}

/// <summary>
/// Datensatz eines Events für die Steuerung der Bomben.
/// </summary>
[Serializable]
    public class DatensatzEventBombe
    {
    public string VersionEventBombe = "0.0.0.1";
        public Vector3 pos;             // Position
        public float fSprengkraft;      // Sprengkraft der Bombe
        public bombenTyp myTyp;         // Typ der Bombe 

        /// <summary>
        /// Konstruktoranbindung an die Klasse.
        /// </summary>
        public DatensatzEventBombe()
    {
        VersionEventBombe = "0.0.0.1";
        pos = Vector3.negativeInfinity;
        // NaN marks the blast strength as unset until a value is assigned.
        fSprengkraft = float.NaN;
        myTyp = bombenTyp.none;
    }

        /// <summary>
        /// Ausstellen des Datensatzes aus der Serialisationsinfo.
        /// </summary>
        /// <param name="info">Serialisationsinfo</param>
        /// <param name="myContext">Serialcontext</param>
        public DatensatzEventBombe(SerializationInfo info, StreamingContext myContext)
    {
        VersionEventBombe = "0.0.0.1";
        VersionEventBombe = (string)info.GetValue("VersionEventBombe", VersionEventBombe.GetType());
            
        pos = (Vector3)info.GetValue("Position", pos.GetType());
        fSprengkraft = (float)info.GetValue("fSprengkraft", fSprengkraft.GetType());
        // The type field is stored under "BombenTyp", not under its field name myTyp.
        myTyp = (bombenTyp)info.GetValue("BombenTyp", myTyp.GetType());
    }

    /// <summary>
    /// Anbindung der Eventdaten an die Serialisationsinfo.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialcontext</param>
    public void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {

        info.AddValue("VersionEventBombe", VersionEventBombe);
        info.AddValue("Position", pos);
        info.AddValue("fSprengkraft", fSprengkraft);
        info.AddValue("BombenTyp", myTyp);
    }
}

/// <summary>
/// Basisdatensatz der Events.
/// </summary>
[Serializable]
    public class DatensatzEvent
    {
         public string nameObjekt;              // Name des Eventobjekts
         public string pfadName;                // Pfadname des Scripts
         public int iD;                         // ID des Objekts
         public string versionUnity;            // Version der Untiy-Engine
         public string versionSzene;            // Version der Scene
         public string versionBatchDatei;       // Version der Batchdatei
         public string nameBatchDatei;          // Name der Batchdatei
         public Eventsteuerung.selectArt eventArt; // Art des Event  

    public zeigerDatensatz myEventdatensatz;  // Zeiger auf die Datensätze der Eventarten
 
        /// <summary>
        /// Konstruktoranbindung an die Basisklasse.
        /// </summary>
        public DatensatzEvent()
    {
        // Every other field keeps its language default, so the strings stay null and iD stays 0
        // until they are assigned.
        this.eventArt = Eventsteuerung.selectArt.none;
    }

    /// <summary>
    /// Ausstellen des Datensatzes aus der Serialisationsinfo.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialcontext</param>
    public DatensatzEvent(SerializationInfo info, StreamingContext myContext)
    {

        // The key is spelled "nameObject" while the field is nameObjekt; stored data depends on
        // this exact spelling, which matches the writer in GetObjectData.
        nameObjekt = (string)info.GetValue("nameObject", typeof(string));
        pfadName = (string)info.GetValue("pfadName", typeof(string));
        // iD.GetType() on the still-default int field yields typeof(int), because a value-type
        // field is never null.
        iD = (int)info.GetValue("iD", iD.GetType());
        versionUnity = (string)info.GetValue("versionUnity", typeof(string));
        versionSzene = (string)info.GetValue("versionSzene", typeof(string));
        versionBatchDatei = (string)info.GetValue("versionBatchDatei", typeof(string));
        nameBatchDatei = (string)info.GetValue("nameBatchDatei", typeof(string));
        this.eventArt = (Eventsteuerung.selectArt)info.GetValue("eventArt", eventArt.GetType());
        // The reference collection is read back as a whole object, so zeigerDatensatz and every
        // record type it points to must stay serializable for this entry to be restored.
        this.myEventdatensatz = (zeigerDatensatz)info.GetValue("myEventdatensatz", typeof(zeigerDatensatz));
    }


    /// <summary>
    /// Anbindung der Eventdaten an die Serialisationsinfo.
    /// </summary>
    /// <param name="info">Serialisationsinfo</param>
    /// <param name="myContext">Serialcontext</param>
    public void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {

        info.AddValue("nameObject", nameObjekt);
        info.AddValue("pfadName", pfadName);
        info.AddValue("iD", iD);
        info.AddValue("versionUnity", versionUnity);
        info.AddValue("versionSzene", versionSzene);
        info.AddValue("versionBatchDatei", versionBatchDatei);
        info.AddValue("nameBatchDatei", nameBatchDatei);
        info.AddValue("eventArt", eventArt);
        // A null reference is written as a null entry and is read back as null by the
        // deserialization constructor.
        info.AddValue("myEventdatensatz", myEventdatensatz);
    }
}
