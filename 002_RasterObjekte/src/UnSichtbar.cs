using UnityEngine;
using UnityEngine.Networking;
using System;


public class UnSichtbar : MonoBehaviour
{
    bool bLOD1 = true;
    public Material myMaterialCopy;
    Inaktiv myInaktivScript;
    MeshRenderer myRenderer;
    float myDistance0;
    RasterObjekte.Wuerfel myWuerfel;
    Batch myBatchScript;


    Material myMaterialMerk;
    Boolean bIsAngelaufen = false;
    Flusssteuerung myFlusssteuerung;  // Zum Bearbeiten der Testdaten
    Boolean bIsGesperrt = false;
    Boolean bSperreLOD1 = false;
    Boolean bIsAbgeschaltet = false;

    void Start()
    {
        iniZeiger();
    }

    void iniZeiger()   // Wird beim Start meist bereits aus Hauptscript aufgerufen und hier nur für diesen Fall ein weiteres mal aufgerufen.
    {
        // bIsGesperrt guards against re-entry while initialising; bIsAngelaufen makes later calls
        // return at once.
        if (bIsAngelaufen || bIsGesperrt)  // Vermutlich nicht notwendig. Verhindert Doppelaufruf von Start 
        {
            return;
        }
        bIsGesperrt = true;

        myInaktivScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
        myFlusssteuerung = myInaktivScript.gameObject.GetComponent<Flusssteuerung>();

        myRenderer = gameObject.GetComponent<MeshRenderer>();
        myWuerfel = transform.parent.GetComponent<RasterObjekte.Wuerfel>();   // Liefert Raster 2 oder 20 mit Wuerfeln und normale Wände mit Raster ½
        // The cast truncates the grid size, so only exactly 2 or 20 select their own threshold.
        switch ((int)myWuerfel.myWuerfelInfo.fRaster)
        {
            case 2: myDistance0 = 1.0f; break;
            case 20: myDistance0 = 10.0f; break;
            default: myDistance0 = 2.0f; break;   // Aus Testgründen gesetzt. Müsste eigentlich ½
        }
        myBatchScript = myInaktivScript.GetComponent<Batch>();

        // A material assigned in advance takes priority over the renderer's shared material as the
        // one restored at level 1.
        if (myMaterialCopy == null)
        {
            myMaterialMerk = this.gameObject.GetComponent<MeshRenderer>().sharedMaterial; // Speichere das zuerst mal initiale Material ab.
        }
        else
        {
            myMaterialMerk = myMaterialCopy;
        }
        // Initialisation always starts at level 0, unless the global level-0 lock is set.
        setLOD(0);   //Alle Wandarten auf Material schalten 
        bIsAngelaufen = true;
        bIsGesperrt = false;
    }


    void Update()
    {

        Camera mcam = myInaktivScript.getCam();
        if (mcam == null) return;

        // The camera is read from the Inaktiv component every frame, so a changed camera is picked
        // up without re-initialising.
        if (myBatchScript == null || myBatchScript.bAktiv || mcam == null || !gameObject.activeInHierarchy || mcam.name == "SceneCamera") return;  // Wenn Immersive ausgeschaltet wird bleiben einige Objekte im Laufzeitfenster, aber den Kontakt zur Kamera haben sie trotzdem verloren

        if (myRenderer.isVisible)
        {
            // Threshold example: grid 20 with myDistanceMult 1.5 makes walls see-through within 15
            // units of the camera.
            if (Vector3.Magnitude(mcam.transform.position - transform.position) < (myDistance0 * myFlusssteuerung.myDistanceMult))
            {
                if (bLOD1)
                {
                    setLOD(0);
                }
            }
            else
            {
                if (!bLOD1)
                {
                    setLOD(1);
                }
            }
        }
    }

    void OnBecameInvisible()  // Kann auch aufgerufen werden bei noch nicht initierter Kamera z.B bei Testrun direkt im Editor
    {
        if (!bIsAngelaufen) iniZeiger();  // Dieser Fall kommt bei Unity5.X vor. Bei 2017.3 wird aber die Wand zuerst doch im initalen Zustand (Material sichtbar) geladen.
        // The switch back happens even though Update no longer runs while invisible.
        if (bIsAbgeschaltet || myBatchScript.bAktiv || !gameObject.activeInHierarchy) return;

        // Update is switched off while the object is invisible; OnBecameVisible switches it on
        // again.
        this.enabled = false;
        setLOD(1);

    }

    void OnBecameVisible()  //hat Unity Bug:=> Kamera noch immer nicht init. Dagegen tut wohl auch bIsAngelaufen nichts 
    {
        if (!bIsAngelaufen) iniZeiger();

        if (bIsAbgeschaltet || myBatchScript.bAktiv || !gameObject.activeInHierarchy) return;
        this.enabled = true;

    }

    /// <summary>
    /// After this, level 1 stays blocked until resetLOD0 is called.
    /// </summary>
    public void setLOD0()   // Setze Lod0 und Sperre 
    {
        setLOD(0);
        bSperreLOD1 = true;
    }

    public void resetLOD0()  // Aufheben der LODO-Sperre (bei FreeCam)
    {
        bSperreLOD1 = false;
    }
    /// <summary>
    /// Level 0 makes this object see-through and without collider and shows its siblings; level 1
    /// restores the kept material, enables the collider and hides the siblings. Both locks are
    /// checked before anything changes, so a blocked call leaves bLOD1 untouched.
    /// </summary>
    void setLOD(int level)
    {
        // Hier immer setzen mit this.material
        if (bSperreLOD1 && level == 1) return;  // Für Schalter Immersive an/aus
        if (myInaktivScript.GetLOD0sperren() && level == 0) return;  // Lockere die Frequenz der LOD0 bei Immersive ON gegenüber Immersive OFF

        GameObject mgo;
        int iChildCount = transform.parent.childCount;
        for (int i = 0; i < iChildCount; i++)
        {
            mgo = transform.parent.GetChild(i).gameObject;
            if (this.gameObject.Equals(mgo))
            {
                BoxCollider myBox = mgo.GetComponent<BoxCollider>();
                switch (level)
                {

                    case 0:
                        mgo.GetComponent<MeshRenderer>().material = myInaktivScript.GetMaterial("durchsichtig");
                        if (myBox != null)
                            myBox.enabled = false;
                        break;
                    case 1:
                        mgo.GetComponent<MeshRenderer>().material = myMaterialMerk;
                        if (myBox != null)
                            myBox.enabled = true;
                        break;
                }
            }
            else
            {
                switch (level)
                {
                    case 0: mgo.SetActive(true); break;
                    case 1: mgo.SetActive(false); break;
                }
            }
        }
        // bLOD1 is only updated after a switch really ran, so Update retries on the next frame if
        // a lock blocked it.
        if (level == 1)
            bLOD1 = true;
        else
            bLOD1 = false;
    }

    void OnDestroy()
    {
        // Restores the siblings to active before this object goes away, unless the global level-0
        // lock is set.
        setLOD(0);

    }

    public void SetMaterial(Material myMat)
    {
        // Only changes the material used at level 1; the current look stays until the next switch.
        myMaterialMerk = myMat;  // Beim Laden der Platform 262 alle SampleMaterial richtig setzen, sonst wird immer noch das sichtbare genommen
    }

    /// <summary>
    /// Leaves the wall at level 0 and stops further distance checks.
    /// </summary>
    public void abschalten()
    {
        setLOD(0);
        enabled = false;
        bIsAbgeschaltet = true;
    }

    public Material getMaterialMerk()
    {
        return myMaterialMerk;
    }

    void OnCollisionEnter(Collision collision)
    {

        Wand myWandleiste = this.transform.parent.parent.GetComponent<Wand>(); // Ist keine Wand sondern Decke oder Boden
        // Lifts the global level-0 lock first, so the following setLOD(0) is not blocked by it.
        myInaktivScript.ResetLOD0sperren();
        if (myWandleiste != null)
        {
            myWandleiste.OnCollisionFlieger(collision, this.gameObject);
        }
        this.setLOD(0);            // Ab jetzt zu Sichtbarkeit
    }
}
