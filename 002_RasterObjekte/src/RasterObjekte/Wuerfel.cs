using UnityEngine;
using System.Collections;

namespace RasterObjekte
{
    [System.Serializable]
    public class Wuerfel : MonoBehaviour
    {
        //==========================================================================================================================
        //==============    Membervariablen    =====================================================================================
        //==========================================================================================================================
        //--- Der erste Würfel der Wand ---
        public bool gerastert = false;        //true falls der Würfel gerastert ist
        public GameObject w0;                 //Pointer auf den ersten Würfel der die anderen Würfel als Array enthält
        public int numberLines = 10;          //Anzahl Würfelreihen
        public int numberCubes = 20;          //Anzahl Würfel in einer Reihe
        public int nCubeOri;                  //Anzahl Würfel in einer Reihe zu Beginn
        public Vector2 richtungMauer = Vector2.right; //Angabe zur Richtung in der die Wand errichtet wird
        public float fSize = 20f;              //Würfelgröße, default 1.0
        public bool senkrecht = false;        //Falls Mauer senkrecht errichtet wird, d.h. keine Treppe. Erreichbar nur aus der Konsole.
        public Vector3 positionFirst = Vector3.zero;   //ansonsten muss wg. Raster bereits auf etwas über Naturgetreu geändert werden
        public matTyp myDefMat;               //Standardmaterial

        public bool umrasternSperren = false; //Test
        public bool halbRaster = false;       //Test
        public bool batch = false;            //Erstellen aus Skript
        public bool bOdd = false;             //Erstellen aus Skript
        public bool bHalbsteinUnten = false;  //Erstellen aus Skript
        public bool pExakt = false;           //Erstellen aus Skript
        public bool bVerschoben = false;      //Erstellen aus Skript
        public wuerfelInfo myWuerfelInfo;     //Struktur wuerfelInfo
        //--- Aktiv ---
        public bool isAngelaufen = false;     //Merker ob Start schon gelaufen ist
        public bool bFertig = false;          //Bin fertig, kann anderen helfen
        //--- lokale Variablen ---
        private GameObject myActualObject;    //der aktuelle angelegte Würfel
        private int numberCubes2;             //Variable braucht in Update neu initialisiert wird
        private Wuerfel2 myScript;            //Script des Würfels
        private Rigidbody myRigid;            //Physics Eigenschaft des Würfels
        private Vector2 richtungMauerNormalisiert; //normalisierte Vektorangabe
        private Object[,] myArray;            //Array der angelegten Würfel
        private int grLeft;                   //Grenze rechte Seite
        private int grRight;                  //Grenze linke Seite
        private static RaycastHit hitInfo2;   //Raycast entlang der Wand
        private static RaycastHit hitInfo3;   //Raycast für den von Richtung Mauer gesehen rechten Block
        private int iLin;                     //Reihennummer in der Höhe
        private int iCubes;                   //Würfelnummer in der Reihe der Wand
        private float myCorr;                 //Korrektur, Projektion der Blockbreite auf die Waagrechte
        private int myHeight;                 //Durchführung eines Deletes
        private int myWidth;                  //Durchführung eines Deletes
        //--- Merker für rasterorientiertes Bauen der Wand-----
        private bool merkerAnschlussLinks;       //auf der linken Seite ist ein Wandpunkt
        private bool merkerEckeLinksLinks;       //auf der linken Seite ist ein 90° Eckpunkt
        private bool merkerEckeLinksRechts;      //auf der linken Seite ist ein um 90° um innen versetzter Eckpunkt
        private bool merkerAnschlussRechts;      //auf der rechten Seite ist oder wird ein Wandpunkt sein
        private bool merkerEckeRechtsRechts;     //auf der rechten Seite ist ein 90° Eckpunkt
        private bool merkerEckeRechtsLinks;      //auf der rechten Seite ist ein um 90° um innen versetzter Eckpunkt
        private bool merkerHalbsteinLinks;       //ein Würfel mit 0.5 Rasterbreite links anlegen
        private bool merkerHalbsteinRechts;      //ein Würfel mit 0.5 Rasterbreite rechts anlegen
        private bool merkerHalbsteinLinksLeer;   //Würfel links darf in der Breite halbiert werden
        private bool merkerHalbsteinRechtsLeer;  //Würfel rechts darf in der Breite halbiert werden
        private bool merkerSkalierungX;          //true, falls die halben Würfel in X skaliert werden, sonst in Z
        private Vector3 myVector;                //Vektor bei Rasterung zur Projektion auf die Richtung der Wand als ganze
        private int korr;                           //Korrektur korr 1=+1, 2=+2, 0=0, -1=-1 
        private int korrUr;                       //Urkorrektur für die Treppenverschiebung
        private bool mUmrasterQuer;                 //true falls ein Umrastern stattgefunden hat
        private bool mUmrasterRückw;                //true falls ein Scheitelpunkt des Würfel ausgerichtet wurde
        //--- globale temporäre Variablen für diverse Funktionen
        private Wuerfel2 myWuerfelScript;         //Skript Variable
        private Raster myRaster;
        private GameObject myEmpty;
        private GameObject myEmpty2;
        private Transform myTrans;
        private Transform myTrans2;
        private bool rasterGefunden;              //Zur Übergabe bei Raster (nicht setzen die Funktion macht das schon)
        private GameObject myFirstWuerfel;        //für Instantiate() des ersten Würfels
        private int iGetChild;                    //nur für GetChild
        private int jGetChild;                    //nur für GetChild
        private float _limLeft;                   //Sperrung linke Seite
        private float _limRight;                  //Sperrung rechte Seite
        private bool bLimitSet;                   //Einschaltung Sperren
        private GameObject myInactive;
        private Inaktiv myInactiveScript;
        private GameObject myStillstandskamera;
        private DalvoZo myStillstandsScript;
        private bool bDebug = false;              //Test
        private int iNumWuerfel = 0;
        private bool bReset = false;
        private Object[,] myArray2;               //Array für zusätzliche Würfel
        private RaycastHit myHitInfo5;
        //==========================================================================================================================
        //============  Funktionen  ================================================================================================
        //==========================================================================================================================

        //--- allgemeingültige Variablenzuweisungen
        void iniVar()
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");              //das ist ein übergeordnetes Arbeitsobjekt
            myInactiveScript = myInactive.GetComponent<Inaktiv>();              //Script mit den Funktionen
            myStillstandskamera = myInactiveScript.getCam("Stillstandskamera").gameObject; //die Stillstandskamera ist ein Klon
            myRaster = myStillstandskamera.GetComponent<Raster>();              //und besitzt ihre eigenen Variablen
        }
        //---------------------------------------------------------------------------
        void Start()
        {

            iniVar();
            //--- Arrays enstehen
            myArray = new Object[numberLines, numberCubes + 4];                                //Reihenanzahl, Würfelanzahl
            richtungMauerNormalisiert = richtungMauer.normalized;                              //Richtungsvektor normalisieren
            // numberCubes2 is the working count that shrinks row by row for a stepped wall and is
            // trimmed for half stones, so numberCubes keeps the size the wall was requested with.
            numberCubes2 = numberCubes;                                                        //numberCubes nicht worden wird
            //--- der 1. Würfel wird erzeugt ---
            GameObject myEmptyTemp = GameObject.Find("Vorlagen").gameObject;                   //das Objekt mit den Vorlagen
            Transform trans = myEmptyTemp.transform;                                           //muss immer ein Transform besitzen
            Transform myTransVorlage = trans.Find("Wuerfel");                                  //direkte Untergliederung mit der Vorlage
            GameObject myVorlage = myTransVorlage.gameObject;                                  //wegen Instantiate() wird ein GameObject erzeugt
            myFirstWuerfel = Instantiate(myVorlage);                                           //Instanz wird von der Vorlage angelegt
            myFirstWuerfel.name = gameObject.name;                                             //der Würfel erhält einen sinnvollen Namen
            // The first cube is parented to this component's object, and the instance stays the
            // template for every later cube, which is why its scale set below carries over to all
            // of them.
            myFirstWuerfel.transform.SetParent(gameObject.transform, true);                    //der Würfel wird an das Script angehängt
            myFirstWuerfel.GetComponent<MatScript>().ChangeMaterial(myDefMat);                 //der Default Material erhält einen Namen
            myWuerfelScript = myFirstWuerfel.GetComponent<Wuerfel2>();                         //Daten des 1. Würfels gehören zum 1. Würfel
            // Each cube points back to this wall object through w0, so any cube can find the wall
            // that owns it.
            myWuerfelScript.w0 = gameObject;                                                   //jeder Würfel enthält an dieser Stelle den Pointer auf den 1. Würfel
            w0 = myFirstWuerfel;                                                               //um zu unterscheiden vom Würfel in der Wand
            myFirstWuerfel.SetActive(true);                                                    //der 1. Würfel wird sichtbar 
            myRigid = myFirstWuerfel.GetComponent<Rigidbody>();                                //greift auf Rigidbody zu
            //--- Variablen in Funktion angelegt, die allgemein benutzt werden
            myEmpty = new GameObject();                                                        //wird für die Prüfungsvorgänge benötigt
            myEmpty.name = "xxx2";                                                             //ein Name zur Erkennung im Inspektor
            myEmpty2 = new GameObject();                                                       //wird für die Prüfungsvorgänge benötigt
            myEmpty2.name = "xxx3";                                                            //ein Name zur Erkennung im Inspektor
            myEmpty2.SetActive(false);                                                         //nur für die Prüfungsvorgänge
            myInactive = GameObject.Find("InaktivierbareObjekte");                             //das Objekt mit den inaktiven Objekten
            myInactiveScript = myInactive.GetComponent<Inaktiv>();                             //muss ständig benutzt werden => eigene Variable anlegen
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera");             //Pointer auf die Stillstandskamera
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>(); //und ihr Script
            //--- die Würfel können unterschiedlich skaliert sein. myRigid.transform.localScale ist aktuelle deshalb die Referenz
            float fTemp = fSize / 20f;
            myFirstWuerfel.transform.localScale = myFirstWuerfel.transform.localScale * fTemp; //Skalierung auf fSize und Annahme, dass x=y=z
            //--- für Raycasts, inits, da sonst immer neue angelegt werden ---
            hitInfo2 = new RaycastHit();
            hitInfo3 = new RaycastHit();
            myTrans = myEmpty.transform;                                                      //wird für die Prüfungsvorgänge benötigt
            merkerSkalierungX = false;                                                        //Skalierung der magischen Steine mit 0.5 in Z-Koordinate
            //--- prüft ob auf das Raster geklickt wird ---
            myTrans.position = positionFirst;                                                 //auf das Raster wird gewartet
            // Rotation looks along the wall direction with y set to zero, so the grid alignment
            // below sees a level direction and myVector stays horizontal.
            myTrans.rotation = Quaternion.LookRotation(new Vector3(richtungMauerNormalisiert.x, 0, richtungMauerNormalisiert.y)); //Rotation ebenfalls auf das Raster berechnen lassen
            myVector = new Vector3(myTrans.forward.x, 0, myTrans.forward.z);                  //Vektor hat nurnoch die Richtung der Wand als ganze 
            //--- wird die Mauer auf das Raster gelegt ---
            if (!batch)                                                                        //batch=false muss gesetzt sein, falls von außen gesteuert
            {
                // In batch mode the grid alignment and the lift by half a cube are skipped, so a
                // caller that sets batch must already pass an aligned positionFirst.
                myRaster.alignMeWuerfelR(ref myTrans, gerastert, out rasterGefunden, Mathf.CeilToInt(fSize), halbRaster, false, out myEmptyTemp);
                // The lift by half a cube height puts the cube centre above ground level; with
                // fSize = 20 the first row centre sits at y = 10.
                myTrans.position += Vector3.up * (fSize / 2);                       //Grundlinie liegt auf 0 deshalb fangen alle Wände auch auf 0.5 an
            }
            //--- Transformation zurück initialisieren ---
            positionFirst = myTrans.position;
            //--- nun Vektorangabe für die Richtung der Mauer setzen ---
            richtungMauer.x = -myTrans.right.z;                                              //Umwandlung in x- und y-Parameter mit Projektion auf waagrechte Ebene
            richtungMauer.y = myTrans.right.x;                                                //Umwandlung in x- und y-Parameter mit Projektion auf waagrechte Ebene
            richtungMauerNormalisiert = richtungMauer.normalized;                             //normalisiert die Laenge auf 1
            richtungMauer = richtungMauerNormalisiert;
            //--- weil die Mauer eher nord-süd verläuft wie ost-west, muss die Drehung gegen 90 Grad oder gegen null laufen je nach Richtung
            float myDreh = Vector2.Angle(new Vector2(myTrans.forward.x, myTrans.forward.z), Vector2.up); //Winkel zwischen y-Achse und der Normalen der Wand
            if (myDreh < 0)
                myDreh = -myDreh;
            while (myDreh > 45)
                myDreh -= 90;
            //--- Korrekturwert wegen der Drehung berechnen y/cos(myDreh)
            myCorr = 1 / Mathf.Cos(Mathf.Deg2Rad * myDreh);                            //hier wird myCorr berechnet
            myVector = new Vector3(myTrans.forward.x, 0, myTrans.forward.z);           //Vektor hat nurnoch die Richtung der Wand als ganze 
            //--- Platzierung der Startsteine ---
            float fTempMerker;
            if (!batch)
            {
                //--- wenn senkrecht gesetzt ist, darf ein halber Magischer Würfel nur errichtet werden, falls mittig anfängt und Rasterung an ist
                fTempMerker = Mathf.Abs(Vector3.Dot(myTrans.position, myVector) % fSize);
                if ((fTempMerker > 0.45f * fSize) && (fTempMerker < 0.55f * fSize))
                {
                    //--- der erste Würfel um die Mitte ist auf dem Raster halbiert
                    bOdd = true;
                    fTempMerker = 0.5f;
                    // Only a vertical wall with an even cube count moves its lower half stones
                    // inwards; one cube fewer is planned so the half stones on both ends make up
                    // the full width.
                    if ((numberCubes2 % 2 == 0) && senkrecht == true)
                    {
                        //--- bei einer senkrechten Wand wird der gerade Halbstein unten auf 0.5 gehoben, falls auf der Mitte der Wand gestartet wird
                        merkerHalbsteinLinks = true;
                        merkerHalbsteinLinksLeer = true;
                        merkerHalbsteinRechts = true;
                        merkerHalbsteinRechtsLeer = true;
                        numberCubes2--;                                        //damit der Würfel ganz rechts nicht angelegt wird
                        bHalbsteinUnten = true;
                    }
                }
                else
                {
                    fTempMerker = 1f;
                }
                // An even count has no centre cube, so the start is moved back half a cube along
                // the wall and the seam falls on the wall centre; bReset skips this because a
                // rebuild starts from positionFirst, which was already moved.
                if ((numberCubes2 % 2 == 0) && (!bReset))	//falls er gerade ist sind aber keine ganzen sondern nur halbe pro Reihe vorhanden
                {
                    //--- jetzt noch halbraster verschieben damit unsichtbare halbraster in der Mitte liegen
                    myTrans.position = myTrans.position - myVector * fSize / 2;
                    bVerschoben = true;
                }
            }
            else
            {
                if (bOdd == true)
                {
                    fTempMerker = 0.5f;
                    if (bHalbsteinUnten == true)
                    {
                        //--- verhindert immer den magischen rechten Würfel der normal unten wäre ---
                        merkerHalbsteinLinks = true;
                        merkerHalbsteinLinksLeer = true;
                        merkerHalbsteinRechts = true;
                        merkerHalbsteinRechtsLeer = true;
                        numberCubes2--;
                    }
                }
                else
                {
                    fTempMerker = 1f;
                }
            }

            //--- Anzahl Würfel wird ermittelt ---
            grLeft = numberCubes2;           //bei zwei Teilwänden könnte der 1. mit dem 2. Würfel anfangen
            grRight = 0;							//Beginn auf null
            Vector3 myScale = myRigid.transform.localScale;
            // The probe cube is shrunk by 0.1 grid units on each axis so the sweeps below do not
            // report contact with stones that only touch at a shared face or edge.
            myRigid.transform.localScale -= 0.1f * fTemp * Vector3.up + 0.1f * fTemp * Vector3.forward + 0.1f * fTemp * Vector3.right; //etwas kleiner damit die Ecke nicht anstößt
            //--- Sonderfall bei Lückenfüllung ---
            if (bLimitSet)
            {
                myRigid.transform.position = myTrans.position;                                          //Start Pos vor Raster(nicht relevant)
                merkerAnschlussRechts = false;                                                        //Anschluß rechts liegt immer vor
                merkerEckeRechtsRechts = false;
                merkerEckeRechtsLinks = false;
                mUmrasterQuer = false;
                mUmrasterRückw = false;
                //--- die Größe der Lücke ist bereits berechnet worden ---
                grRight = System.Convert.ToInt16((numberCubes2 / 2) - System.Math.Floor(_limRight / (fSize * myCorr)));
            }
            else
            {
                myRigid.transform.position = myTrans.position;                                          //Start Pos vor Raster(nicht relevant)
                // Sweep toward the right end with a length of half the wall plus the start offset;
                // a hit means an existing stone within the new wall's span on that side.
                if (SweepTestW(myVector, out hitInfo2, (numberCubes2 + fTempMerker) * fSize / 2))      //der erste Wandpunkt wenig mehr als die Hälfte
                {                                                                                      //weil if auch den 2. Strahl enthält je nach Rasterung
                                                                                                       //--- Raster/Anschluß begehbar ändern falls schon Raster vorhanden ist ---
                    if (gerastert)
                    {
                        merkerAnschlussRechts = false;                                                        //Anschluß rechts liegt immer vor
                        merkerEckeRechtsRechts = false;
                        merkerEckeRechtsLinks = false;
                        mUmrasterQuer = false;
                        mUmrasterRückw = false;
                        // The distance is reduced by the 0.1-unit shrink of the probe, so a stone
                        // that touches directly reads as a whole number of grid steps.
                        hitInfo2.distance -= 0.1f * fTemp;                                                      //Korrektur, da wir gleich eine stets verbundene Ecke erwarten
                                                                                                                //--- Test ob die Ecke auf der rechten Seite ist und halbiert werden darf ---
                        if ((hitInfo2.distance % fSize > fSize * 0.45f) && (hitInfo2.distance % fSize < fSize * 0.60f))
                        {
                            merkerHalbsteinRechts = true;
                            merkerHalbsteinRechtsLeer = true;
                        }
                        else
                        {
                            merkerHalbsteinRechts = false;
                            merkerHalbsteinRechtsLeer = false;
                        }
                        // norm is the horizontal direction across the wall, used to look for
                        // neighbours in front of and behind the hit stone.
                        Vector3 norm = Vector3.Cross(Vector3.up, myVector).normalized;
                        if (hitInfo2.collider.gameObject.tag == "wandwuerfel")
                        {
                            // Offset of the hit stone across the wall, reduced modulo the grid;
                            // about ±fSize/2 means it is part of a wall running across this one,
                            // so it is a corner or joint stone and not a stone behind.
                            float distanz1 = Vector3.Dot(norm, hitInfo2.transform.position - myTrans.position) % fSize;           //Testwert bei evtl. Umlegen
                            if (Mathf.Abs(Mathf.Abs(Mathf.Round(distanz1 * 2) / 2) - fSize / 2) < 0.01f)                                     //also rechter Block der evtl. Ecke, oder hinterer?
                            {
                                //--- genaue Rückrutschung erfolgt nochmals verbessert auf den Hitpoint des Blockes ---
                                myRigid.transform.position = hitInfo2.collider.transform.position;                               //damit nicht zwei mal gesucht werden muss
                                // The sign of the cross offset decides on which side the existing
                                // wall continues, and so which of the four corner cases applies.
                                if (distanz1 <= 0)
                                {
                                    if (SweepTestW(norm, out hitInfo3, fSize))
                                    {
                                        // Stones on both sides across the wall on the same grid
                                        // mean a continuing wall, which is a straight joint; with
                                        // no stone on the opposite side it becomes an inward
                                        // corner.
                                        if ((hitInfo3.collider.gameObject.tag == "wandwuerfel") && rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                        {
                                            merkerAnschlussRechts = true;
                                            if (!SweepTestW(-norm, out hitInfo3, fSize))
                                            {
                                                merkerAnschlussRechts = false;
                                                merkerEckeRechtsLinks = true;
                                            }
                                        }
                                        myRigid.transform.position = myTrans.position;                                                  //nochmal zurück ohne korr gestimmte distance
                                    }
                                    else
                                    {
                                        if (SweepTestW(-norm, out hitInfo3, fSize))
                                        {
                                            if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                            {
                                                merkerEckeRechtsLinks = true;                                                            //distanz2: links Block knapp unter fsize?
                                                // The probe is moved one cube across to check that
                                                // building there does not cut into stones further
                                                // back along the wall.
                                                myRigid.transform.position = myRigid.transform.position + norm * fSize;
                                                if (!SweepTestW(-myVector, out hitInfo3, hitInfo2.distance + fSize))
                                                {
                                                    if (!umrasternSperren)                                                                  //erweitert für mehrere Ebenen
                                                    {
                                                        // Move the whole wall half a cube across so its face
                                                        // lines up with the crossing wall; umrasternSperren
                                                        // blocks any shift of the wall.
                                                        myTrans.position = myTrans.position - norm * (fSize / 2f);
                                                        mUmrasterQuer = true;
                                                    }
                                                    myRigid.transform.position = myTrans.position;
                                                    // This flag is set here even when the shift above
                                                    // was blocked, so later checks on the left side
                                                    // treat the cross shift as already spent.
                                                    mUmrasterQuer = true;
                                                    if (!umrasternSperren)
                                                    {
                                                        // When the distance is a whole number of grid steps,
                                                        // the wall is also moved back half a cube so the end
                                                        // stone interlocks with the corner; the recorded
                                                        // distance grows by the same half cube to stay
                                                        // consistent.
                                                        if (Mathf.Round(hitInfo2.distance * 2) / 2 % fSize == 0)
                                                        {
                                                            myTrans.position = myTrans.position - myVector * (fSize / 2f);
                                                            myRigid.transform.position = myTrans.position;
                                                            hitInfo2.distance += (fSize / 2f);
                                                            mUmrasterRückw = true;
                                                        }
                                                    }
                                                }
                                                else
                                                    myRigid.transform.position = myTrans.position;
                                            }
                                            else
                                                myRigid.transform.position = myTrans.position;
                                        }
                                        else
                                            myRigid.transform.position = myTrans.position;
                                    }

                                }
                                else
                                {
                                    if (SweepTestW(-norm, out hitInfo3, fSize))
                                    {
                                        if ((hitInfo3.collider.gameObject.tag == "wandwuerfel") && rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                        {
                                            // Only with wall stones on both sides across is the
                                            // neighbour treated as a running wall; otherwise it is
                                            // an outer corner.
                                            if (SweepTestW(norm, out hitInfo3, fSize) && (hitInfo3.collider.gameObject.tag == "wandwuerfel"))
                                            {
                                                merkerAnschlussRechts = true;
                                            }
                                            else
                                            {
                                                merkerEckeRechtsRechts = true;
                                            }

                                        }
                                        myRigid.transform.position = myTrans.position;
                                    }
                                    else
                                    {

                                        if (SweepTestW(norm, out hitInfo3, fSize))                                                        //direkt feststehend rechts angrenzend
                                        {
                                            if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                            {
                                                merkerEckeRechtsRechts = true;                                                           //distanz2: links Block knapp unter 2*fSize?
                                                // The 1.01 factor gives a small margin, so a stone
                                                // lying exactly one cube further back still counts
                                                // as a hit.
                                                if (!SweepTestW(-myVector, out hitInfo3, hitInfo2.distance + fSize * 1.01f))
                                                {
                                                    if (!umrasternSperren)                                                                     //erweitert für mehrere Ebenen                                            
                                                    {
                                                        myTrans.position = myTrans.position + norm * (fSize / 2f);
                                                        mUmrasterQuer = true;
                                                    }
                                                    myRigid.transform.position = myTrans.position;
                                                    if (!umrasternSperren)
                                                    {
                                                        if (Mathf.Round(hitInfo2.distance * 2) / 2 % fSize == 0)
                                                        {
                                                            myTrans.position = myTrans.position - myVector * (fSize / 2f);
                                                            merkerHalbsteinRechts = false;
                                                            merkerHalbsteinRechtsLeer = false;
                                                            myRigid.transform.position = myTrans.position;
                                                            hitInfo2.distance += (fSize / 2f);
                                                            mUmrasterRückw = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    myRigid.transform.position = myTrans.position;
                                                    merkerAnschlussRechts = true;
                                                }
                                            }
                                            else
                                                myRigid.transform.position = myTrans.position;
                                        }
                                        else
                                            myRigid.transform.position = myTrans.position;
                                    }
                                }
                            }
                            //--- diverse Komibinationen mit dem hinteren Block ---
                            else  //hinterer Block
                            {
                                // A stone behind the wall line: the probe goes to the far side of
                                // the hit stone and is shrunk to 0.8 so the cross sweeps do not
                                // touch the stones beside it.
                                myRigid.transform.position = myRigid.transform.position + myVector * (hitInfo2.distance + fSize);       //an alte Position schieben
                                myRigid.transform.localScale = fTemp * new Vector3(0.8f, 0.8f, 0.8f);                                    //Skalierung auf 0.8, um Überlappung mit rechten Blöcken zu vermeiden
                                if (SweepTestW(norm, out hitInfo3, fSize))
                                {
                                    if (hitInfo3.collider.gameObject.tag == "wandwuerfel")
                                    {
                                        if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))                      //distanz1 scheint in einem Abstand von 2*fsize zu sein
                                        {
                                            // bCheck marks that no usable stone was found on the
                                            // far side, and the code then falls back to an outer
                                            // corner.
                                            bool bCheck = false;                                                                      //zu fehleranfällig falls die Blöcke anderer Rasterung knapp an der Wand sind
                                            if (SweepTestW(-norm, out hitInfo3, fSize))
                                            {
                                                if (hitInfo3.collider.gameObject.tag == "wandwuerfel")
                                                {
                                                    myRigid.transform.position = myRigid.transform.position + norm * (fSize / 2f);   //damit links Wandsteine nicht angeschnitten werden
                                                    if (!SweepTestW(-myVector, out hitInfo3, hitInfo2.distance + fSize))
                                                    {
                                                        if (!umrasternSperren)
                                                        {
                                                            myTrans.position = myTrans.position + norm * (fSize / 2f);                      //ist kein Sonderfall da kein halber Block benötigt wird 
                                                            mUmrasterQuer = true;                                                   //reserviert für mehrere Ebenen
                                                        }
                                                        myRigid.transform.position = myTrans.position;
                                                        merkerAnschlussRechts = true;                                                //sollte hinterer Block vor dem rechten liegen
                                                    }
                                                    else
                                                    {
                                                        myRigid.transform.position = myRigid.transform.position - norm * fSize;   //sicherheitshalber eine Reihe vorher prüfen
                                                        if (!SweepTestW(-myVector, out hitInfo3, hitInfo2.distance + fSize))     //falls dort equal aufhört
                                                        {
                                                            // This branch shifts only when umrasternSperren is
                                                            // set, the reverse of the sibling branches.
                                                            if (umrasternSperren)                                               //steht eh alles
                                                            {
                                                                myTrans.position = myTrans.position - norm * (fSize / 2f);  //nur der Rigid besonders anordnen
                                                                mUmrasterQuer = true;                                        //reserviert für mehrere Ebenen
                                                            }
                                                            myRigid.transform.position = myTrans.position;
                                                            merkerAnschlussRechts = true;  //sollte hinterer Block vor dem rechten liegen
                                                        }
                                                        else                                                                //Block links ist woanders
                                                            myRigid.transform.position = myTrans.position;
                                                    }
                                                }
                                                else
                                                    bCheck = true;                                                    //Block ist nicht anwesend
                                            }
                                            else
                                                bCheck = true;

                                            if (bCheck)
                                            {
                                                //--- Block links ist woanders ---
                                                merkerEckeRechtsRechts = true;                                                   //ist eins weiter hinten, da Umlegen nun versaut
                                                myRigid.transform.position = myTrans.position;
                                                if (!umrasternSperren)
                                                {
                                                    if (Mathf.Round(hitInfo2.distance * 2) / 2 % fSize == 0)
                                                    {
                                                        myTrans.position = myTrans.position - myVector * (fSize / 2f); //min. erreicht
                                                        myRigid.transform.position = myTrans.position;

                                                        merkerHalbsteinRechtsLeer = false;
                                                        hitInfo2.distance += (fSize / 2f);
                                                        mUmrasterRückw = true;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                            myRigid.transform.position = myTrans.position;
                                    }
                                    else
                                        myRigid.transform.position = myTrans.position;
                                }
                                else if (SweepTestW(-norm, out hitInfo3, fSize))
                                {
                                    // The probe is reset before the flags change so later sweeps
                                    // start from the wall origin again.
                                    myRigid.transform.position = myTrans.position;                                            //sicherheitshalber zurück, da merkerHalbsteinRechts verändert wird
                                    if ((hitInfo3.collider.gameObject.tag == "wandwuerfel") && rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                    {
                                        //--- Block links ist woanders ---
                                        merkerEckeRechtsLinks = true;                                                   //ist eins weiter hinten, da Umlegen nun versaut
                                        if (!umrasternSperren)
                                        {
                                            if (Mathf.Round(hitInfo2.distance * 2) / 2 % fSize == 0)
                                            {
                                                myTrans.position = myTrans.position - myVector * (fSize / 2f);   //min. erreicht da Ecke nur hinten relevant ist
                                                myRigid.transform.position = myTrans.position;
                                                merkerHalbsteinRechtsLeer = false;
                                                merkerHalbsteinRechts = false;
                                                hitInfo2.distance += (fSize / 2f);
                                                mUmrasterRückw = true;
                                            }
                                        }
                                    }
                                }
                                else
                                    myRigid.transform.position = myTrans.position;
                            }
                        }
                    }


                    //--- Prüfung der Entfernung hinter dem Element ---
                    float grT = numberCubes2 / 2 - (hitInfo2.distance / (fSize * myCorr));          //Anzahl der Würfel im Schnitt
                    if (grT % 1 > 0.4f)
                    {
                        grT = grT + 0.5f;                                                                 //in diesem Bereich wird die Anzahl im Allgemeinen aufgerundet
                    }
                    grRight = System.Convert.ToInt16(grT);                                            //ganzzahlig
                }

                // The raster shift can push the boundary past the wall centre or below zero; both
                // ends are clamped to 0..numberCubes2/2.
                if (grRight < 0)                                                                        //falls out of wall, due to raster
                    grRight = 0;
                if (grRight > numberCubes2 / 2)                                                         //temporary variable numberCubes wird verkleinert
                    grRight = numberCubes2 / 2;
            }
            //--- Grenze nach links, Anzahl Würfel ---
            int myCorrCounter = 0;
            if (bLimitSet)
            {
                merkerAnschlussRechts = false;                                                        //Anschluß rechts liegt immer vor
                merkerEckeRechtsRechts = false;
                merkerEckeRechtsLinks = false;
                mUmrasterQuer = false;
                mUmrasterRückw = false;
                //--- Anzahl ganzer Würfel, 1 hinzurechnen, weil rechts einer berechnet wurde ---
                //--- die Größe der Lücke ist bereits berechnet worden ---
                grLeft = System.Convert.ToInt16(System.Math.Ceiling(_limLeft / (myCorr * fSize))) + (numberCubes2 / 2) + 1; //1 kommt dazu, weil der Block rechts schon angelegt wird
                bLimitSet = false;                                                                      //BoolEnd
            }
            else
            {
                // The left sweep is shorter by the start offset because the start half stone lies
                // on the right side of centre.
                if (SweepTestW(-myVector, out hitInfo2, (numberCubes2 - fTempMerker) * fSize / 2))
                {
                    //--- umrastern bei beschränktem winkel möglich ---
                    if (gerastert)
                    {
                        merkerAnschlussLinks = false;                                                        //Anschluß rechts liegt immer vor
                        merkerEckeLinksRechts = false;
                        merkerEckeLinksLinks = false;

                        if ((hitInfo2.distance % fSize > fSize * 0.45f) && (hitInfo2.distance % fSize < fSize * 0.60f))
                        {
                            merkerHalbsteinLinks = true;
                            merkerHalbsteinLinksLeer = true;
                        }
                        else
                        {
                            merkerHalbsteinLinks = false;
                            merkerHalbsteinLinksLeer = false;
                        }

                        Vector3 norm = Vector3.Cross(Vector3.up, myVector).normalized;
                        if (hitInfo2.collider.gameObject.tag == "wandwuerfel")
                        {
                            // Same cross-offset test as for the right side, mirrored along the
                            // wall.
                            float distanz1 = Vector3.Dot(norm, hitInfo2.transform.position - myTrans.position) % fSize;           //Testwert bei evtl. Umlegen
                            if (Mathf.Abs(Mathf.Abs(Mathf.Round(distanz1 * 2) / 2) - fSize / 2) < 0.01f)                                     //also rechter Block der evtl. Ecke, oder hinterer?
                            {
                                //--- genaue Rückrutschung erfolgt nochmals verbessert auf den Hitpoint des Blockes ---
                                myRigid.transform.position = hitInfo2.collider.transform.position;                               //damit nicht zwei mal gesucht werden muss
                                if (distanz1 < 0)
                                {
                                    if (SweepTestW(norm, out hitInfo3, fSize))
                                    {
                                        if (hitInfo3.collider.gameObject.tag == "wandwuerfel")
                                        {
                                            if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                            {
                                                merkerAnschlussLinks = true;
                                                if (!SweepTestW(-norm, out hitInfo3, fSize))
                                                {
                                                    merkerAnschlussLinks = false;
                                                    merkerEckeLinksRechts = true;
                                                }
                                            }
                                            else
                                                myCorrCounter = 1;
                                        }
                                        myRigid.transform.position = myTrans.position;                                                  //nochmal zurück ohne korr gestimmte distance
                                    }
                                    else
                                    {
                                        if (SweepTestW(-norm, out hitInfo3, fSize))
                                        {
                                            if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                            {
                                                myRigid.transform.position = myRigid.transform.position - norm * fSize;                    //Probe ob er sich nicht wo anders reinschmiert
                                                if (!SweepTestW(myVector, out hitInfo3, hitInfo2.distance + fSize))
                                                {
                                                    //--- erste Veränderung voran, da eine Sitzung mehrerer Ebenen geplant ist ---
                                                    if (!mUmrasterQuer && !merkerEckeRechtsLinks && !merkerEckeRechtsRechts)
                                                    {
                                                        if (!umrasternSperren)                                           //erweitert für mehrere Ebenen
                                                        {
                                                            myTrans.position = myTrans.position - norm * fSize / 2;     //Probe ob er sich nicht wo anders reinschmiert
                                                            mUmrasterQuer = true;
                                                        }
                                                        myRigid.transform.position = myTrans.position;
                                                        merkerEckeLinksRechts = true;
                                                        if (!umrasternSperren)
                                                        {
                                                            if (!mUmrasterRückw)
                                                            {
                                                                // This test uses the grid step of the still camera
                                                                // and not fSize, unlike the other half-step tests.
                                                                if (Mathf.Round(hitInfo2.distance * 2) / 2 % myStillstandsScript.GetRasterMauer() == 0)  //Raster am Mauervektor
                                                                {
                                                                    myTrans.position = myTrans.position + myVector * fSize / 2;
                                                                    myRigid.transform.position = myTrans.position;
                                                                    hitInfo2.distance += (fSize / 2f);
                                                                    mUmrasterRückw = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                        myRigid.transform.position = myTrans.position;
                                                }
                                                else
                                                    myRigid.transform.position = myTrans.position;
                                            }
                                            else
                                                myRigid.transform.position = myTrans.position;
                                        }
                                        else
                                            myRigid.transform.position = myTrans.position;
                                    }
                                }
                                else
                                {
                                    //--- Sonderfall der links mit rechts in Wirklichkeit getauscht ist ---
                                    if (SweepTestW(-norm, out hitInfo3, fSize))                                                        //direkt feststehend rechts angrenzend
                                    {
                                        //--- Sonderfall beim Hineinschieben auf der rechten Seite ---
                                        if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject) && (hitInfo3.collider.gameObject.tag == "wandwuerfel"))
                                        {
                                            merkerAnschlussLinks = true;
                                        }
                                        myRigid.transform.position = myTrans.position;
                                    }
                                    else
                                    {
                                        if (SweepTestW(norm, out hitInfo3, fSize))
                                        {
                                            if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                            {
                                                merkerEckeLinksLinks = true;                                                            //distanz2: links Block knapp unter fsize?
                                                myRigid.transform.position = myRigid.transform.position + norm * fSize;
                                                if (!SweepTestW(myVector, out hitInfo3, hitInfo2.distance + fSize))
                                                {
                                                    //--- wenn nicht in einem Sitz einmal umgerastert wurde ---
                                                    if (rasterGleich(hitInfo2.collider.gameObject))
                                                    {
                                                        if (!mUmrasterQuer && !merkerEckeRechtsLinks && !merkerEckeRechtsRechts)
                                                        {
                                                            if (!umrasternSperren)  //erweitert für mehrere Ebenen
                                                            {
                                                                myTrans.position = myTrans.position + norm * fSize / 2;
                                                                mUmrasterQuer = true;
                                                            }
                                                            myRigid.transform.position = myTrans.position;
                                                            if (!umrasternSperren)
                                                            {
                                                                if (!mUmrasterRückw)
                                                                {
                                                                    if (Mathf.Round(hitInfo2.distance * 2) / 2 % fSize == 0)
                                                                    {
                                                                        myTrans.position = myTrans.position + myVector * fSize / 2;
                                                                        myRigid.transform.position = myTrans.position;
                                                                        merkerHalbsteinLinksLeer = false;
                                                                        merkerHalbsteinLinks = false;
                                                                        hitInfo2.distance += (fSize / 2f);
                                                                        mUmrasterRückw = true;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                            myRigid.transform.position = myTrans.position;
                                                    }
                                                    else
                                                        myRigid.transform.position = myTrans.position;
                                                }
                                                else
                                                    myRigid.transform.position = myTrans.position;
                                            }
                                            else
                                                myRigid.transform.position = myTrans.position;
                                        }
                                        else
                                            myRigid.transform.position = myTrans.position;
                                    }
                                }
                            }
                            else  //hinterer Block wobei eher daran gedacht wird dass vielleicht der halbe Frontstein ist
                            {
                                // Mirror of the right side: the probe goes past the stone behind
                                // and is shrunk to 0.8 for the cross sweeps.
                                myRigid.transform.position = myRigid.transform.position - myVector * (hitInfo2.distance + fSize);       //an alte Position schieben
                                myRigid.transform.localScale = fTemp * new Vector3(0.8f, 0.8f, 0.8f);                                    //den hinteren Block etwas verkleinern
                                if (SweepTestW(norm, out hitInfo3, fSize))
                                {
                                    if (hitInfo3.collider.gameObject.tag == "wandwuerfel")
                                    {
                                        if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))          //checken ob valides Raster
                                        {
                                            bool bKillIt = false;
                                            if (SweepTestW(-norm, out hitInfo3, fSize))                                      //Prüfen ob da wo anders ein anderer blockt
                                            {
                                                if (hitInfo3.collider.gameObject.tag == "wandwuerfel")
                                                {
                                                    if (!mUmrasterQuer && !merkerEckeRechtsLinks && !merkerEckeRechtsRechts)
                                                    {
                                                        myRigid.transform.position = myRigid.transform.position + norm * fSize / 2;       //damit links Wandsteine nicht angeschnitten werden
                                                        if (!SweepTestW(myVector, out hitInfo3, hitInfo2.distance + fSize))                          //kollidiert auch nicht weiter hinten?
                                                        {
                                                            if (!umrasternSperren)    //erweitert für mehrere Ebenen
                                                            {
                                                                myTrans.position = myTrans.position + norm * fSize / 2;
                                                                mUmrasterQuer = true;
                                                            }
                                                            myRigid.transform.position = myTrans.position;
                                                            merkerAnschlussLinks = true;                                                //sollte hinterer Block vor dem rechten liegen
                                                        }
                                                        else
                                                        {
                                                            myRigid.transform.position = myRigid.transform.position - norm * fSize;   //sicherheitshalber eine Reihe vorher prüfen
                                                            if (!SweepTestW(myVector, out hitInfo3, hitInfo2.distance + fSize))     //kollidiert auch nicht weiter hinten?
                                                            {
                                                                if (!umrasternSperren)
                                                                {
                                                                    myTrans.position = myTrans.position + norm * fSize / 2;
                                                                    mUmrasterQuer = true;
                                                                }
                                                                myRigid.transform.position = myTrans.position;
                                                                merkerAnschlussLinks = true;                                                //sollte hinterer Block vor dem rechten liegen
                                                            }
                                                            else                                                                //Block links ist woanders
                                                                myRigid.transform.position = myTrans.position;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A cross shift was already used, so this is treated
                                                        // as a plain joint at the current position.
                                                        merkerAnschlussLinks = true;                                                    //wäre an sich eine Ecke die eins weiter vorne sein muss
                                                        myRigid.transform.position = myTrans.position;

                                                    }
                                                }
                                                else
                                                    bKillIt = true;                                                    //Block ist nicht anwesend
                                            }
                                            else
                                                bKillIt = true;

                                            // bKillIt: no matching stone on the far side, so an
                                            // inward corner is assumed, and the wall moves half a
                                            // step along when the distance is a whole grid step.
                                            if (bKillIt)
                                            {
                                                myRigid.transform.position = myTrans.position;                                          //sicherheitshalber zurück
                                                if (Mathf.Round(hitInfo2.distance * 2) / 2 % fSize == 0)
                                                {
                                                    if (!mUmrasterRückw)
                                                    {
                                                        if (!umrasternSperren)
                                                        {
                                                            myTrans.position = myTrans.position + myVector * fSize / 2;
                                                            hitInfo2.distance += (fSize / 2f);
                                                            mUmrasterRückw = true;
                                                        }
                                                        myRigid.transform.position = myTrans.position;
                                                        merkerEckeLinksRechts = true;
                                                    }
                                                }
                                                else
                                                    merkerEckeLinksRechts = true;
                                            }
                                        }
                                        else
                                            myRigid.transform.position = myTrans.position;
                                    }
                                    else
                                        myRigid.transform.position = myTrans.position;
                                }
                                else if (SweepTestW(-norm, out hitInfo3, fSize))
                                {
                                    myRigid.transform.position = myTrans.position;                                              //sicherheitshalber zurück, da merkerHalbstein verändert wird
                                    if (hitInfo3.collider.gameObject.tag == "wandwuerfel")
                                    {
                                        if (rasterGleich(hitInfo2.collider.gameObject, hitInfo3.collider.gameObject))
                                        {
                                            //--- Notlösung: wir liegen mit dem Halbstein auf dem Raster ---                        
                                            if (Mathf.Round(hitInfo2.distance * 2) / 2 % fSize == 0)
                                            {
                                                if (!mUmrasterRückw)
                                                {
                                                    if (!umrasternSperren)
                                                    {
                                                        myTrans.position = myTrans.position + myVector * fSize / 2;
                                                        hitInfo2.distance += (fSize / 2f);
                                                        mUmrasterRückw = true;
                                                    }
                                                    myRigid.transform.position = myTrans.position;
                                                    merkerEckeLinksLinks = true;
                                                }
                                            }
                                            else
                                                merkerEckeLinksLinks = true;
                                        }
                                        else
                                            myRigid.transform.position = myTrans.position;
                                    }
                                    else
                                        myRigid.transform.position = myTrans.position;
                                }
                                else
                                    myRigid.transform.position = myTrans.position;
                            }
                        }
                    }

                    //--- Verschiebung der Würfel und den Schnitt im Raster ---
                    float grT = hitInfo2.distance / (myCorr * fSize) + (numberCubes2 / 2f);
                    if (grT % 1 > 0.4f)
                    {
                        grT = grT + 0.5f;                                                // in diesem Bereich wird die Anzahl im Allgemeinen aufgerundet
                    }
                    grLeft = System.Convert.ToInt16(grT) + myCorrCounter;                //ganzzahlig
                    // When half the width is odd the rows alternate differently, so without half
                    // stones on either end one more cube is needed to close the left end.
                    if ((numberCubes2 % 2 == 0) && (numberCubes2 / 2) % 2 == 1)      //falls er gerade ist sind aber keine ganzen sondern nur halbe pro Reihe vorhanden
                    {
                        if (!merkerHalbsteinLinksLeer && !merkerHalbsteinRechtsLeer)
                        {
                            grLeft++;
                        }
                    }
                }
                //--- falls dieser zu weit noch links aufhört korrigiert damit es nicht verschoben wird, da visuelle anderer Abstand par soll beibehalten werden
                if (grLeft > numberCubes)
                    grLeft = numberCubes;
                if (grLeft < numberCubes2 / 2)
                    grLeft = numberCubes2 / 2;
            }
            //--- Konstante wieder sichern ---
            myRigid.transform.localScale = myScale;                                               //zurück bezogen
            myRigid.constraints = RigidbodyConstraints.FreezeAll;                                    //Zugeständnis
            //--- delete myRigid ---
            if (pExakt)
            {
                // In exact mode the first cube keeps no Rigidbody; myRigid is nulled so later code
                // does not use a destroyed component.
                DelRigid(myRigid);
                myRigid = null;
            }
            //--- Veränderte Situation die Variablen sichern ---
            myWuerfelInfo.transform = myTrans;
            positionFirst = myTrans.position;
            myWuerfelInfo.grRight = grRight;
            myWuerfelInfo.grLeft = grLeft;
            myWuerfelInfo.gerastert = gerastert;
            myWuerfelInfo.hoehe = numberLines;
            myWuerfelInfo.iLin = 0;
            myWuerfelInfo.fRaster = fSize;
            //--- hier Verschiebung der geraden Anzahl ---
            korr = 0;
            korrUr = 0;
            // An odd count has a centre cube, so positions are taken from numberCubes2 - 1 (korr =
            // 1); korrUr keeps the starting parity for the vertical offset logic.
            if (System.Convert.ToInt64(numberCubes2) % 2 == 1)
            {
                korr = 1;
                korrUr = 1;
            }

            // At 90° or 270° yaw the wall runs along world Z in local terms, so half stones are
            // halved on local X instead of Z.
            short grAlpha = System.Convert.ToInt16(myTrans.rotation.eulerAngles.y);
            if ((grAlpha == 90) || (grAlpha == 270))
            {
                merkerSkalierungX = true;
            }
            myWuerfelScript.myWuerfelInfo.gerastert = gerastert;
            myWuerfelScript.myWuerfelInfo.iLin = 0;
            // nCube counts half the width plus the front stone, which is the first cube itself.
            myWuerfelScript.myWuerfelInfo.nCube = numberCubes2 / 2 + 1;                                                      //da Frontwürfel zusätzlich vorhanden ist
            nCubeOri = numberCubes2 / 2 + 1;
            myWuerfelScript.myWuerfelInfo.fRaster = fSize;

            Debug.Log("Beginn: " + myFirstWuerfel.name);
            // fEnd is the row width in cubes, with 0.5 for each half stone; the first row value is
            // kept for the LOD box below.
            float fEnd = (float)(grLeft - grRight);
            if (merkerHalbsteinRechts == true)
                fEnd += 0.5f;
            if (merkerHalbsteinLinks == true)
                fEnd += 0.5f;
            float fBreiteUrsprung = fEnd;

            // Rows are built from bottom to top; for a stepped wall the boundaries shrink after
            // every row.
            for (iLin = 0; iLin < numberLines; iLin++)                                                                       //jede Reihe von unten nach oben
            {


                fEnd = (float)(grLeft - grRight);
                if (merkerHalbsteinRechts == true)
                    fEnd += 0.5f;
                if (merkerHalbsteinLinks == true)
                    fEnd += 0.5f;

                for (iCubes = grRight; iCubes < grLeft; iCubes++)                                                           //jeder Würfel der Reihe
                {
                    //--- linken Anschluß
                    if (iCubes == grRight)
                    {
                        if (merkerAnschlussRechts == true)
                        {
                            anmauern(0);
                        }
                        else if (merkerEckeRechtsLinks)
                        {
                            ecke(0);
                        }
                        else if (merkerEckeRechtsRechts)
                        {
                            ecke(1);
                        }

                        if ((merkerHalbsteinRechts == true) && (bDebug == false))
                        {
                            mCube(0);
                            myScript.myWuerfelInfo.bHalbstein = true;
                            if (merkerSkalierungX)
                                myRigid.transform.localScale = fSize / 20f * new Vector3(0.49f, 1.00f, 1.00f);
                            else
                                myRigid.transform.localScale = fSize / 20f * new Vector3(1.00f, 1.00f, 0.49f);
                            // The half stone sits 0.75 of a cube outside the current index: half a
                            // cube to the edge plus a quarter to the centre of the half stone.
                            myRigid.transform.position = myTrans.position + new Vector3(myTrans.forward.x * myCorr * fSize * ((numberCubes2 - korr) / 2f - iCubes + 0.75f), fSize * iLin, myTrans.forward.z * fSize * myCorr * ((numberCubes2 - korr) / 2f - iCubes + 0.75f));
                            // The flag is cleared once the stone is placed, so it gives one half
                            // stone per row unless the vertical logic sets it again.
                            merkerHalbsteinRechts = false;                                                     //Merker loeschen, da abgearbeitet wurde            
                            if (pExakt)
                            {
                                DelRigid(myRigid);
                                myRigid = null;
                            }
                        }
                    }
                    //--ganz normale Position des Würfels---
                    if ((iLin != 0) || (iCubes != numberCubes2 / 2))                                                          //Frontstein wurde nicht angelegt!!
                    {
                        mCube(1);
                        // Position along the wall from the wall origin: ((numberCubes2 - korr)/2 -
                        // iCubes) cubes, times myCorr for diagonals, and one cube of height per
                        // row.
                        myRigid.transform.position = myTrans.position + new Vector3(myTrans.forward.x * myCorr * fSize * ((numberCubes2 - korr) / 2f - iCubes)//Position neu bestimmen
                            , fSize * iLin, myTrans.forward.z * fSize * myCorr * ((numberCubes2 - korr) / 2f - iCubes));
                        if (gerastert == true)
                        {
                            myTrans2 = myRigid.transform;
                            // On a gridded wall each cube is snapped by the still camera's grid
                            // after it is placed.
                            myRaster.SetRaster45(ref myTrans2);
                            myRigid.transform.position = myTrans2.position;
                            if (pExakt)
                            {
                                DelRigid(myRigid);
                                myRigid = null;
                            }
                        }
                    }

                    //--- rechterAnschlussHorizontal
                    if (iCubes == grLeft - 1)
                    {
                        if (merkerAnschlussLinks == true)
                        {
                            anmauern(1);
                        }
                        else if (merkerEckeLinksLinks)
                        {
                            ecke(2);
                        }
                        else if (merkerEckeLinksRechts)
                        {
                            ecke(3);
                        }
                        if ((merkerHalbsteinLinks == true) && (bDebug == false))
                        {
                            mCube(2);
                            // Mirrored offset: -0.75 of a cube for the half stone past the last
                            // regular cube.
                            myRigid.transform.position = myTrans.position + new Vector3(myTrans.forward.x * myCorr * fSize * ((numberCubes2 - korr) / 2f - iCubes - 0.75f), fSize * iLin, myTrans.forward.z * fSize * myCorr * ((numberCubes2 - korr) / 2f - iCubes - 0.75f));     //Position neu bestimmen
                            myScript.myWuerfelInfo.bHalbstein = true;
                            if (merkerSkalierungX)
                                myRigid.transform.localScale = fSize / 20f * new Vector3(0.49f, 1.00f, 1.00f);
                            else
                                myRigid.transform.localScale = fSize / 20f * new Vector3(1.00f, 1.00f, 0.49f);
                            merkerHalbsteinLinks = false;                                                    //Merker loeschen, da abgearbeitet wurde
                            if (pExakt)
                            {
                                DelRigid(myRigid);
                                myRigid = null;
                            }
                        }
                    }
                    else if ((iCubes == grLeft - 2) && (merkerAnschlussLinks == true)) //dieser Cube wurde versenkt aufgrund einer Kollision im Raycast
                    {
                        anmauernWeit();
                    }
                }

                // Stepped wall: each row is one cube narrower and the ends move inwards by turns,
                // which gives the stair pattern.
                if (senkrecht == false)						    												//beim Umrasterrn anpassen
                {
                    if (numberCubes2 > 1)
                    {
                        numberCubes2--;                                                                         //schrumpft gerade Reihen
                    }
                    // grLeft must never exceed the shrunk width, or positions would run past the
                    // end.
                    if (grLeft > numberCubes2)
                        grLeft--;

                    else if ((iLin % 2 == 0) && ((grLeft - grRight) > 1))
                            grLeft--;                                                                   //Neuanpassung des linken Wandanfangs aufgrund kleiner Würfel
                    if ((grRight > iLin) && (iLin % 2 == 1))                                                    //Korrektur, da immer mehr im Raster werden, sogar an den Rändern
                        grRight--;
                }
                else
                {
                    // Vertical wall: to make a running bond, rows alternate between a whole stone
                    // and half stones on the ends.
                    if (((grLeft - grRight) > 1) || (merkerHalbsteinLinksLeer == true) || (merkerHalbsteinRechtsLeer == true))
                    {
                        if (merkerHalbsteinLinksLeer == merkerHalbsteinRechtsLeer)
                        {
                            // Even rows and the empty-slot flag together pick whether this row is
                            // one cube wider with whole ends or one narrower with half stones.
                            if ((iLin % 2 == 0) ^ !merkerHalbsteinLinksLeer)                                //drei Fälle bemerkenswert, Abweichung der Rasterung 1 Fall
                            {
                                numberCubes2++;
                                grLeft ++;                                                                  //hier an ehesten kontrollieren ansonsten
                                merkerHalbsteinRechts = false;                                              //delete merkerHalbstein(bei Abweichung von Rasterung), sichert Halbsteine
                                merkerHalbsteinLinks = false;                                               //delete merkerHalbstein(bei Einhaltung von Rasterung)
                            }
                            else
                            {
                                //--- bei Rasterangleich ist eh nur ein Element vorhanden ---
                                numberCubes2--;
                                grLeft --;                                                                  //hier an ehesten kontrollieren ansonsten
                                merkerHalbsteinRechts = true;                                               //sichert Halbsteine
                                merkerHalbsteinLinks = true;                                                //sichert Halbsteine
                            }
                        }
                        else
                        {
                            if (merkerHalbsteinRechtsLeer)
                            {
                                //--- ungleiche angleichen oder libelle ---
                                if ((iLin % 2 == 0) ^ (korrUr == 0))                         //sonst extreme klaffende Lücken links
                                {
                                    if (korrUr == 1)
                                    {
                                        korr = 0;                                           //sonst extreme klaffende Lücken links
                                        //--- Zahnweite irregular auf der linken Seite ---
                                        if (!merkerHalbsteinLinksLeer)
                                            merkerHalbsteinLinks = true;
                                        if (!merkerHalbsteinRechtsLeer)
                                            merkerHalbsteinRechts = true;
                                    }
                                    else
                                    {
                                        korr = 0;
                                        //--- Zahnweite irregular auf der rechten Seite, kann so nicht sein da nur rechts einer vorhanden in Libelle
                                        if (merkerHalbsteinLinksLeer)
                                            merkerHalbsteinLinks = true;
                                        if (merkerHalbsteinRechtsLeer)
                                            merkerHalbsteinRechts = true;
                                    }
                                }
                                else        //evtl. eh unnötig, da dann physikalisch 0.5f ist
                                {
                                    if (korrUr == 1)
                                    {
                                        korr = 1;
                                        //--- korrekte Zahnweite auf der rechten Seite ---
                                        if (merkerHalbsteinLinksLeer)
                                            merkerHalbsteinLinks = true;
                                        if (merkerHalbsteinRechtsLeer)
                                            merkerHalbsteinRechts = true;
                                    }
                                    else
                                    {
                                        korr = -1;
                                        //--- Zahnweite irregular auf der linken Seite ---
                                        if (!merkerHalbsteinLinksLeer)
                                            merkerHalbsteinLinks = true;
                                        if (!merkerHalbsteinRechtsLeer)
                                            merkerHalbsteinRechts = true;
                                    }
                                }
                            }
                            else
                            {
                                if ((iLin % 2 == 0) ^ (korrUr == 0))                                  //sonst extreme klaffende Lücken links
                                {
                                    if (korrUr == 0)
                                    {
                                        korr = 0;                                                     //sonst extreme klaffende Lücken links
                                        //--- Zahnweite irregular auf der linken Seite ---
                                        if (merkerHalbsteinLinksLeer)
                                            merkerHalbsteinLinks = true;
                                        if (merkerHalbsteinRechtsLeer)
                                            merkerHalbsteinRechts = true;
                                    }
                                    else
                                    {
                                        korr = 2;
                                        //--- korrekte Zahnweite auf der rechten Seite ---
                                        if (!merkerHalbsteinLinksLeer)
                                            merkerHalbsteinLinks = true;
                                        if (!merkerHalbsteinRechtsLeer)
                                            merkerHalbsteinRechts = true;
                                    }
                                }
                                else                                                          				//rechten Anfang abweichender Würfel mitplanen keine merkerHalbsteinsetzungen
                                {
                                    if (korrUr == 1)
                                    {
                                        korr = 1;
                                        //--- korrekte Zahnweite auf der linken Seite ---
                                        if (merkerHalbsteinLinksLeer)
                                            merkerHalbsteinLinks = true;
                                        if (merkerHalbsteinRechtsLeer)
                                            merkerHalbsteinRechts = true;
                                    }
                                    else
                                    {
                                        korr = 1;
                                        //--- Zahnweite irregular auf der linken Seite ---
                                        if (!merkerHalbsteinLinksLeer)
                                            merkerHalbsteinLinks = true;
                                        if (!merkerHalbsteinRechtsLeer)
                                            merkerHalbsteinRechts = true;
                                    }
                                }
                            }
                        }
                    }
                }


            }
            //--- Hilfsobjekte entfernen ---
            Destroy(myEmpty);
            Destroy(myEmpty2);
            Transform lod1 = transform.Find("LOD1Wand");
            if(lod1 != null)
            {
                GameObject goLod1 = lod1.gameObject;
                // The LOD box is fitted only while it is still at the origin, so a box already
                // placed is not moved on a rebuild.
                if(goLod1.transform.position == Vector3.zero)
                {
                    float corr = 1;
                    // A diagonal wall is √2 longer per grid step, so the LOD box length is
                    // stretched by that factor.
                    if (Mathf.Abs(richtungMauer.x) > 0.1f && Mathf.Abs(richtungMauer.y) > 0.1f)
                        corr = Mathf.Sqrt(2);
                    goLod1.transform.localScale = new Vector3(myWuerfelInfo.fRaster, myWuerfelInfo.hoehe * myWuerfelInfo.fRaster, fBreiteUrsprung * corr * myWuerfelInfo.fRaster);
                    goLod1.transform.position = positionFirst 
                        + Vector3.up * (myWuerfelInfo.hoehe * myWuerfelInfo.fRaster / 2 - myWuerfelInfo.fRaster /2);
                    // With an even width the wall centre lies half a cube off positionFirst, so
                    // the LOD box is moved by half a step.
                    if (fBreiteUrsprung % 2 == 0)
                        goLod1.transform.position += new Vector3(richtungMauer.x, 0, richtungMauer.y) * myWuerfelInfo.fRaster /2;
                    goLod1.transform.rotation = Quaternion.Euler(0.0f, Vector2.SignedAngle(richtungMauer, Vector2.up), 0.0f);
                }
            }
        
           //--- Physics aktivieren falls Rasterung aus ist ---
            if ((!merkerAnschlussRechts) && (!merkerAnschlussLinks) && (!merkerEckeLinksLinks) &&
                (!merkerEckeLinksRechts) && (!merkerEckeRechtsLinks) && (!merkerEckeRechtsRechts))
            {
                ReleaseRigids();
            }
            // Under "InstObjekte" the stones lose their Rigidbodies altogether.
            if (transform.parent.name == "InstObjekte")
            {
                DelRigids();
                //--- Steinmassen sind latent im Arbeitsraum, physikalisch sperren ---
            }
            isAngelaufen = true;                                                                     //hier wird auf reset geprüft
            bFertig = true;
            // The component disables itself after one build; Reset starts it again by calling
            // Start through the coroutine.
            enabled = false;  //Akzeptanz nur in Eigenschaft setzen
        }
        //==========================================================================================================================
        //=============================================================================================
        //---------------------------------------------------------------------------
        //Prüfung ob der Würfel gleiche Rasterung hat, oder noch gar nicht ausgerichtet ist
        private bool rasterGleich(GameObject myHitInfo2)
        {

            // Only the grid size is compared; a cube without Wuerfel2 would throw here.
            Wuerfel2 myWuerfel2 = myHitInfo2.gameObject.GetComponent<Wuerfel2>();
            if (myWuerfel2.myWuerfelInfo.fRaster != fSize)
                return false;
            return true;
        }
        //---------------------------------------------------------------------------
        //Prüfung ob der Würfel gleiche Rasterung hat, oder noch gar nicht ausgerichtet ist, (2 Würfel)
        //Umgruppierung ohne Raycast-Collider
        private bool rasterGleich(GameObject myHitInfo2, GameObject myHitInfo3)
        {

            Wuerfel2 myWuerfel2 = myHitInfo2.gameObject.GetComponent<Wuerfel2>();
            if (myWuerfel2.myWuerfelInfo.fRaster != fSize)
                return false;
            myWuerfel2 = myHitInfo3.gameObject.GetComponent<Wuerfel2>();
            if (myWuerfel2.myWuerfelInfo.fRaster != fSize)
                return false;
            return true;
        }
        //---------------------------------------------------------------------------
        //ein Würfel wird angelegt, eher Standardwürfel im Sinne von normal aBlock   
        private void mCube(int korr2)
        {
            // The new cube is copied from the first cube, so it inherits its scale and components.
            myActualObject = Instantiate(myFirstWuerfel);                                               // Arbeitswürfel erzeugen
            iNumWuerfel++;
            myActualObject.name = "Wuerfel_" + iNumWuerfel.ToString();
            myActualObject.transform.SetParent(gameObject.transform, true);
            myActualObject.transform.position = Vector3.zero;                                           //Sicherheitshalber auf 0, bevor wer weg geht
            myActualObject.GetComponent<MatScript>().ChangeMaterial(myDefMat);                          //Material setzen nach Wahl

            // Slot index = iCubes + korr2, so korr2 = 0, 1, 2, 3 moves the cube into a side slot;
            // the array keeps one more width than needed for this.
            myArray[iLin, iCubes + korr2] = myActualObject;                                             //im Array erhaelt der geschaffenen Wuerfel seinen Platz

            myScript = myActualObject.GetComponent<Wuerfel2>();                                         //Datenstruktur wird mitgegeben
            myScript.w0 = gameObject;
            myScript.myWuerfelInfo.gerastert = gerastert;
            myScript.myWuerfelInfo.iLin = iLin;
            // nCube is stored one less than the slot, so setVarEbeneKopieren restores the slot
            // with nCube + 1.
            myScript.myWuerfelInfo.nCube = iCubes + korr2 - 1;
            myScript.myWuerfelInfo.fRaster = fSize;

            myActualObject.GetComponent<MatScript>().enabled = false;                                    //Skript kann speichernveraendern derzeit aus!
            myRigid = myActualObject.GetComponent<Rigidbody>();                                         //aus inactiveRigid
            // Cubes start frozen so sweeps and repositioning are not disturbed by physics.
            myRigid.constraints = RigidbodyConstraints.FreezeAll;                                       //dann auf freeze für den Zugriff

        }
        //---------------------------------------------------------------------------
        //---ein Würfel wird angelegt, für die senkrechte Richtung---
        public GameObject mCubeZ(int iCubesZ, int iLinZ)
        {
            //--- Anlegen falls noch keiner erzeugt wurde ---
            if(myArray2 == null)
            {
                // The extra-cube array is created on first use with the same size as the main
                // array.
                myArray2 = new Object[numberLines, numberCubes + 4];
            }
            myActualObject = Instantiate(myFirstWuerfel);                                               // Arbeitswürfel erzeugen
            iNumWuerfel++;
            myActualObject.name = "Wuerfel_" + iNumWuerfel.ToString();
            myActualObject.transform.SetParent(gameObject.transform, true);
            myActualObject.transform.position = Vector3.zero;                                           //Sicherheitshalber auf 0, bevor wer weg geht
            myActualObject.GetComponent<MatScript>().ChangeMaterial(myDefMat);                          //Material setzen nach Wahl

            myArray2[iLinZ, iCubesZ] = myActualObject;                                             //im Array erhaelt der geschaffenen Wuerfel seinen Platz

            myScript = myActualObject.GetComponent<Wuerfel2>();                                         //Datenstruktur wird mitgegeben
            myScript.w0 = gameObject;
            myScript.myWuerfelInfo.gerastert = gerastert;
            myScript.myWuerfelInfo.iLin = iLinZ;
            myScript.myWuerfelInfo.nCube = iCubesZ - 1;
            myScript.myWuerfelInfo.fRaster = fSize;
            myScript.myWuerfelInfo.bZusatz = true;

            myActualObject.GetComponent<MatScript>().enabled = false;                                    //Skript kann speichernveraendern derzeit aus!

            // No Rigidbody setup is done here; the caller must handle physics for the extra cube.
            return myActualObject;                                                                       //Bei Rigid nachrüsten in Wuerfel2
        }
        //---------------------------------------------------------------------------
        //--- der eben angelegte Würfel muss wieder gelöscht werden ---
        private void dCube(int korr2)
        {
            // Must use the same korr2 as the mCube call, or the wrong slot is cleared and the cube
            // stays referenced.
            myArray[iLin, iCubes + korr2] = null;                          //Platz im Array wird freigegeben
            Destroy(myActualObject);
            myActualObject = null;
            myRigid = null;
            myScript = null;
        }
        //---------------------------------------------------------------------------
        //--- Anmauerung der Wand am linken Anschluß ---
        private void anmauern(int par)
        {

            float fPosZuObenTemp = 0;            //fPos vor Korrektur
            int iZaehler;                          //Zähler = Anzahl der Blöcke hinter mir
            RaycastHit myHitInfo5 = new RaycastHit();           //Info zum getroffenen Block
            Wuerfel2 myTestScript;                 //Skript des getroffenen Würfels
            //--- Konstanter Parameter, Position --- 
            switch (par)
            {
                //--- Sonderbehandlung Position rechts unten vorne impliziert, dass mCube aus dem Update-Zyklus vor der Kante aufgerufen wird ---
                case 0:                                             //wird unmittelbar nach dem Anlegen des ersten angelegt
                    #region rechtsAbteilung                        //position rechts vorne impliziert, dass dieses mCube unmittelbar nach dem Frontblock liegt
                    mCube(0);                                       //anlegen
                    myRigid.transform.position = myTrans.position + new Vector3(
                        myTrans.forward.x * myCorr * fSize * ((numberCubes2 - korr) / 2f - iCubes) //Vektor ist eins zu weit vorne wenn Rotation gleichzeitig
                        , fSize * iLin, myTrans.forward.z * fSize * myCorr * ((numberCubes2 - korr) / 2f - iCubes)); //und kann mit SweepTestAll nicht ausgeschlossen werden
                    // The probe starts 0.1 units back, so the sweep also registers a stone that
                    // touches the cube face.
                    myRigid.transform.position = myRigid.transform.position - myVector * 0.1f; //Korrektur um den aktuellen Würfel von hinten zu prüfen

                    // A wall along Z (myVector.x almost zero) shrinks the probe across, not along;
                    // 0.8 keeps neighbours out of the sweep.
                    if (Mathf.Abs(myVector.x) < fSize / 50)
                    {
                        myRigid.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 1.0f);
                    }
                    else
                    {
                        myRigid.transform.localScale = fSize / 20 * new Vector3(1.0f, 0.8f, 0.8f);
                    }



                    RaycastHit[] myRaycastHitA = SweepTestAllW(myVector, 2 * fSize);   //wer liegt hinter mir
                    myRigid.transform.position = myRigid.transform.position + myVector * 0.1f;  //Rückkorrektur
                    iZaehler = myRaycastHitA.Length;
                    // No stones within two cubes: the probe moves one cube further forward and
                    // sweeps three; fPosZuObenTemp records the -fSize offset so distances stay
                    // comparable.
                    if (iZaehler == 0)
                    {
                        //--- nichts gefunden, eine Würfelbreite weiter vorne erneut prüfen ---
                        myRigid.transform.position = myRigid.transform.position - myVector * fSize;
                        myRaycastHitA = SweepTestAllW(myVector, 3 * fSize);
                        iZaehler = myRaycastHitA.Length;
                        fPosZuObenTemp = -fSize;
                        myRigid.transform.position = myRigid.transform.position + myVector * fSize;
                    }

                    // The component is added to a helper object only as a placeholder; it is
                    // overwritten as soon as a hit is checked.
                    myTestScript = myEmpty2.AddComponent<Wuerfel2>(); //Skript wird für Zwischenspeicher angelegt
                    myHitInfo5.distance = -1f;                      //kennen wir noch nicht
                    int iTemp = -100;

                    #region verifySweep
                    for (int ii = 0; ii < myRaycastHitA.Length; ii++)
                    {
                        GameObject myGo = myRaycastHitA[ii].collider.gameObject;
                        if (myGo.tag == "wandwuerfel")                                  //nur ein Wandwürfel und keine magischer Würfel
                        {
                            myTestScript = myGo.GetComponent<Wuerfel2>();            //sichere das Skript des getroffenen Würfels
                                                                                 //---Vorgabe: der Würfel muss mit mir in der gleichen Höhe sein und die gleiche Rasterung besitzen sonst verwirft er der Hinterwurf---
                            if (myTestScript.myWuerfelInfo.iLin != iLin || !Mathf.Approximately(myTestScript.myWuerfelInfo.fRaster, fSize) || Mathf.Abs(myGo.transform.position.y - myActualObject.transform.position.y) >= 0.1f)
                            {
                                System.Array.Clear(myRaycastHitA, ii, 1);
                                iZaehler--;
                            }
                            else
                            {
                                if (myHitInfo5.distance < 0)
                                {
                                    myHitInfo5 = myRaycastHitA[ii];
                                    iTemp = ii;                                         //ich merke mir den Index für die Löschung
                                }
                                else
                                {
                                    // Of hits within 0.1 units only the nearest one is kept;
                                    // further ones are cleared and counted off.
                                    if (myRaycastHitA[ii].distance < myHitInfo5.distance - 0.1f)
                                    {
                                        myHitInfo5 = myRaycastHitA[ii];
                                        System.Array.Clear(myRaycastHitA, iTemp, 1);
                                        iZaehler--;
                                        iTemp = ii;
                                    }
                                    else if (myRaycastHitA[ii].distance > myHitInfo5.distance + 0.1f)
                                    {
                                        System.Array.Clear(myRaycastHitA, ii, 1);
                                        iZaehler--;
                                    }
                                }
                            }

                        }
                        else
                        {
                            System.Array.Clear(myRaycastHitA, ii, 1);
                            iZaehler--;
                        }
                    }
                    #endregion verifySweep

                    myRigid.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.0f, 0.99f);  //fTemp zurück auf 1
                    // Several matching stones behind: the nearest distance decides between a whole
                    // cube, half a cube or removing the cube.
                    if (iZaehler > 1)//ein kl. Steinanschnitt dürfte 0.8f hinten noch schaffen, der hintere test erfolgt im raycaststest
                    {                                                              //mehr als just ein Block hinter dem Würfel 
                        float pStart = 1000;
                        foreach (RaycastHit myInfo in myRaycastHitA)
                        {
                            if (myInfo.distance < pStart + 0.1f)
                                pStart = myInfo.distance - 0.1f;
                            //--- dann halber Block ist im Weg ---
                            if ((myInfo.distance + fPosZuObenTemp - 0.1f > fSize / 2f * 0.9f) && (myInfo.distance + fPosZuObenTemp - 0.1f < fSize / 2f * 1.1f))
                            {
                                merkerHalbsteinRechts = true;                                     //damit dieser halbe Block unten angelegt wird
                                dCube(0);                                                         //Update des nächsten Blockes, nutzlos angelegt
                                return;
                            }
                        }
                        if (fPosZuObenTemp != 0)
                            pStart += fPosZuObenTemp;

                        // At least a whole cube of space: the cube stays at full size.
                        if (pStart >= fSize - 0.01f)
                        {
                            Rigidbody p3r = myActualObject.GetComponent<Rigidbody>();
                            p3r.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.0f, 0.99f);
                            merkerHalbsteinRechts = false;
                            return;
                        }


                        // Half a cube of space: the cube is halved and moved a quarter cube back
                        // so it fills just the gap.
                        if ((pStart > fSize / 2f * 0.9f) && (pStart < fSize / 2f * 1.1f))
                        {
                            if (merkerSkalierungX)
                                myActualObject.GetComponent<Rigidbody>().transform.localScale = fSize / 20f * new Vector3(0.49f, 1.00f, 0.99f);
                            else
                                myActualObject.GetComponent<Rigidbody>().transform.localScale = fSize / 20f * new Vector3(0.99f, 1.00f, 0.49f);
                            myActualObject.GetComponent<Rigidbody>().transform.position -= fSize * 0.25f * myVector;
                            merkerHalbsteinRechts = false;

                            // The cube took the place of the next index, so iCubes moves on to
                            // skip it.
                            iCubes++;
                            return;
                        }
                        //--- ansonsten alles weg ---
                        dCube(0);
                        merkerHalbsteinRechts = false;
                    }
                    else if (iZaehler == 1)  //genau ein passender Block hinter dem Würfel
                    {
                        #region mind 1 Stein am Anfang
                        myHitInfo5.distance -= 0.1f;
                        if (fPosZuObenTemp != 0)
                        {
                            myHitInfo5.distance += fPosZuObenTemp;
                        }

                        // A gap under 0.4 units: the stones touch, and the cube takes the next
                        // index.
                        if (myHitInfo5.distance < 0.4f && fPosZuObenTemp == 0) //graue Box sehr unwahrscheinlich!
                        {
                            Color newColor = Color.black;
                            myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;          //B: Block quer in den ersten gelegt
                            merkerHalbsteinRechts = false;
                            iCubes++;
                        }
                        else if (((myHitInfo5.distance > fSize * 0.95f) && (myHitInfo5.distance < fSize * 1.05f))         //wieder hack, bei klemmabweichung
                            || ((myHitInfo5.distance > fSize * (-0.05f)) && (myHitInfo5.distance < fSize * 0.05f)))      
                        {
                            Color newColor = Color.black;
                            myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;             //A: Block im alten ersten gelegt
                            GameObject myGO2 = myHitInfo5.collider.gameObject;
                            Rigidbody p3r = myGO2.GetComponent<Rigidbody>();
                            Wuerfel2 myWuerfel2script = myGO2.GetComponent<Wuerfel2>();
                            myWuerfel2script.myWuerfelInfo.bHalbstein = true;
                            if (merkerSkalierungX)
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.8f);
                            else
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.49f);
                            myGO2.transform.position += fSize * 0.25f * myVector;
                            // 5/4 of a cube: one whole cube plus the quarter by which the widened
                            // stone reaches past its centre.
                            myActualObject.GetComponent<Rigidbody>().transform.position += fSize * 5f / 4f * myVector + fPosZuObenTemp * myVector; //verschiebe block nur links
                            myScript.myWuerfelInfo.bHalbstein = true;
                            if (merkerSkalierungX)
                            {
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 1.00f, 0.99f);
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(1.47f, 1.00f, 0.99f);
                            }
                            else
                            {
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.49f);
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 1.47f);
                            }
                            // The widened stone is released to physics, unlike the other
                            // placements.
                            myActualObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

                            merkerHalbsteinRechts = false;
                            if (fPosZuObenTemp != 0)
                            {
                                iCubes++;
                            }
                        }
                        else if ((myHitInfo5.distance > fSize / 2f * 0.9f) && (myHitInfo5.distance < fSize / 2f * 1.1f))
                        {
                            Color newColor = Color.black;
                            myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;  //C: Block den 2. oben skaliert
                            GameObject myGO2 = myHitInfo5.collider.gameObject;
                            Rigidbody p3r = myGO2.GetComponent<Rigidbody>();
                            Wuerfel2 myWuerfel2script = myGO2.GetComponent<Wuerfel2>();
                            myWuerfel2script.myWuerfelInfo.bHalbstein = true;
                            if (merkerSkalierungX)
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.8f);
                            else
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.49f);
                            myGO2.transform.position += fSize * 0.25f * myVector;
                            myActualObject.GetComponent<Rigidbody>().transform.position += fSize * myVector; //verschiebe block nur links
                            if (merkerSkalierungX)
                            {
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 1.00f, 0.99f);
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                            }
                            else
                            {
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.49f);
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                            }

                            merkerHalbsteinRechts = false;
                        }
                        else
                        {
                            dCube(0);
                        }
                        #endregion mind 1 Stein am Anfang
                    }
                    else
                    {
                        dCube(0);
                    }
                    #endregion rechtsAbteilung
                    break;
                // Left side mirror of case 0: all directions are reversed and slot 2 is used.
                case 1:
                    #region linksAbteilung
                    mCube(2);
                    myRigid.transform.position = myTrans.position + new Vector3(
                        myTrans.forward.x * myCorr * fSize * ((numberCubes2 - korr) / 2f - iCubes) //Vektor ist eins zu weit vorne wenn Rotation gleichzeitig
                        , fSize * iLin, myTrans.forward.z * fSize * myCorr * ((numberCubes2 - korr) / 2f - iCubes)); //und kann mit SweepTestAll nicht ausgeschlossen werden
                    // The probe moves 0.1 units toward the wall so the trigger box stays inside
                    // it.
                    myRigid.transform.position = myRigid.transform.position + myVector * 0.1f;     //Triggerbox ist sonst außerhalb der Wand

                    if (Mathf.Abs(myVector.x) < (fSize / 50))
                    {
                        myRigid.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 1.0f);
                    }
                    else
                    {
                        myRigid.transform.localScale = fSize / 20 * new Vector3(1.0f, 0.8f, 0.8f);
                    }

                    myRaycastHitA = SweepTestAllW(-myVector, 2 * fSize);
                    myRigid.transform.position = myRigid.transform.position - myVector * 0.1f;       //Rückkorrektur
                    iZaehler = myRaycastHitA.Length;
                    if (iZaehler == 0)
                    {
                        //--- nichts gefunden, eine Würfelbreite weiter vorne erneut prüfen ---
                        myRigid.transform.position = myRigid.transform.position + myVector * fSize;
                        myRaycastHitA = SweepTestAllW(-myVector, 3 * fSize);
                        iZaehler = myRaycastHitA.Length;
                        fPosZuObenTemp = -fSize;
                        myRigid.transform.position = myRigid.transform.position - myVector * fSize;
                    }

                    myHitInfo5.distance = -1f;                      //kennen wir noch nicht

                    iTemp = -100;
                    #region verifySweep
                    for (int ii = 0; ii < myRaycastHitA.Length; ii++)
                    {
                        GameObject myGo = myRaycastHitA[ii].collider.gameObject;
                        if (myGo.tag == "wandwuerfel")                                  //nur ein Wandwürfel und keine magischer Würfel
                        {
                            myTestScript = myGo.GetComponent<Wuerfel2>();            //sichere das Skript des getroffenen Würfels
                            if (myTestScript.myWuerfelInfo.iLin != iLin || !Mathf.Approximately(myTestScript.myWuerfelInfo.fRaster, fSize) || Mathf.Abs(myGo.transform.position.y - myActualObject.transform.position.y) >= 0.1f)
                            {
                                System.Array.Clear(myRaycastHitA, ii, 1);
                                iZaehler--;
                            }
                            else
                            {
                                if (myHitInfo5.distance < 0)
                                {
                                    myHitInfo5 = myRaycastHitA[ii];
                                    iTemp = ii;                                         //ich merke mir den Index für die Löschung
                                }
                                else
                                {
                                    if (myRaycastHitA[ii].distance < myHitInfo5.distance - 0.1f)
                                    {
                                        myHitInfo5 = myRaycastHitA[ii];
                                        System.Array.Clear(myRaycastHitA, iTemp, 1);
                                        iZaehler--;
                                        iTemp = ii;
                                    }
                                    else if (myRaycastHitA[ii].distance > myHitInfo5.distance + 0.1f)
                                    {
                                        System.Array.Clear(myRaycastHitA, ii, 1);
                                        iZaehler--;
                                    }
                                }
                            }

                        }
                        else
                        {
                            System.Array.Clear(myRaycastHitA, ii, 1);
                            iZaehler--;
                        }
                    }
                    #endregion verifySweep

                    myRigid.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.0f, 0.99f);  //fTemp zurück auf 1
                    if (iZaehler > 1)//ein kl. Steinanschnitt dürfte 0.8f hinten noch schaffen, der hintere test erfolgt im raycaststest
                    {                                                              //mehr als just ein Block hinter dem Würfel 
                        float pStart = 1000;
                        foreach (RaycastHit myInfo in myRaycastHitA)
                        {
                            if (myInfo.distance < pStart + 0.1f)
                                pStart = myInfo.distance - 0.1f;

                            //--- dann halber Block ist im Weg ---
                            if ((myInfo.distance + fPosZuObenTemp - 0.1f > fSize / 2f * 0.9f) && (myInfo.distance + fPosZuObenTemp - 0.1f < fSize / 2f * 1.1f))
                            {
                                merkerHalbsteinLinks = true;                                //damit dieser halbe Block unten angelegt wird
                                dCube(2);                                                    //Update des nächsten Blockes, nutzlos angelegt
                                return;
                            }
                        }
                        if (fPosZuObenTemp != 0)
                            pStart += fPosZuObenTemp;

                        if (pStart >= fSize - 0.01f)
                        {
                            Rigidbody p3r = myActualObject.GetComponent<Rigidbody>();
                            p3r.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.0f, 0.99f);
                            p3r.transform.position -= fSize * myVector;
                            iCubes++;
                            // When there is less than half a cube of extra space, no half stone is
                            // needed on the left.
                            if (pStart - fSize < 0.49f * fSize)
                                merkerHalbsteinLinks = false;
                            if (pExakt)
                            {
                                if (myRigid != null)
                                {
                                    DelRigid(myRigid);
                                    myRigid = null;
                                }
                            }
                            return;
                        }
                        if ((pStart > fSize / 2f * 0.9f) && (pStart < fSize / 2f * 1.1f))
                        {
                            if (merkerSkalierungX)
                                myActualObject.GetComponent<Rigidbody>().transform.localScale = fSize / 20f * new Vector3(0.49f, 1.00f, 0.99f);
                            else
                                myActualObject.GetComponent<Rigidbody>().transform.localScale = fSize / 20f * new Vector3(0.99f, 1.00f, 0.49f);
                            myActualObject.GetComponent<Rigidbody>().transform.position += fSize * 0.25f * myVector;
                            merkerHalbsteinLinks = false;

                            iCubes++;
                            if (pExakt)
                            {
                                if (myRigid != null)
                                {
                                    DelRigid(myRigid);
                                    myRigid = null;
                                }
                            }
                            return;
                        }
                        //--- ansonsten alles weg ---
                        dCube(2);
                        merkerHalbsteinLinks = false;
                    }
                    else if (iZaehler == 1)                 //genau ein passender Block hinter dem Würfel
                    {
                        #region mind 1 Stein am Anfang
                        myHitInfo5.distance -= 0.1f;
                        if (fPosZuObenTemp != 0)
                        {
                            myHitInfo5.distance += fPosZuObenTemp;
                        }

                        if ((myHitInfo5.distance + fPosZuObenTemp < 0.4f) && fPosZuObenTemp == 0) //graue Box sehr unwahrscheinlich!
                        {
                            Color newColor = Color.black;
                            myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;          //B: Block quer in den ersten gelegt
                            merkerHalbsteinLinks = false;
                            //--- Block kommt mehrfach vor, deshalb hier das gesamte Wiederherstellen ---
                            myActualObject = (GameObject)myArray[iLin, iCubes + 2];

                            iCubes++;
                            dCube(2);
                        }
                        else if (((myHitInfo5.distance > fSize * 0.95f) && (myHitInfo5.distance < fSize * 1.10f)) || ((myHitInfo5.distance > fSize * -0.05f) && (myHitInfo5.distance < fSize * 0.05f)))      //wieder hack, bei klemmabweichung
                        {
                            Color newColor = Color.black;
                            myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;             //A: Block im alten ersten gelegt
                            GameObject myGO2 = myHitInfo5.collider.gameObject;
                            Rigidbody p3r = myGO2.GetComponent<Rigidbody>();
                            Wuerfel2 myWuerfel2script = myGO2.GetComponent<Wuerfel2>();
                            myWuerfel2script.myWuerfelInfo.bHalbstein = true;
                            if (merkerSkalierungX)
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.8f);
                            else
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.49f);
                            myGO2.transform.position -= fSize * 0.25f * myVector;
                            myActualObject.GetComponent<Rigidbody>().transform.position -= fSize * 5f / 4f * myVector + fPosZuObenTemp * myVector; //verschiebe block nur rechts
                            myScript.myWuerfelInfo.bHalbstein = true;
                            if (merkerSkalierungX)
                            {
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 1.00f, 0.99f);
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(1.47f, 1.00f, 0.99f);
                            }
                            else
                            {
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.49f);
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 1.47f);
                            }

                            merkerHalbsteinLinks = false;
                        }
                        else if ((myHitInfo5.distance > fSize / 2f * 0.9f) && (myHitInfo5.distance < fSize / 2f * 1.1f))
                        {
                            Color newColor = Color.black;
                            myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;  //C: Würfel den 2. unten skaliert
                            GameObject myGO2 = myHitInfo5.collider.gameObject;
                            Rigidbody p3r = myGO2.GetComponent<Rigidbody>();
                            Wuerfel2 myWuerfel2script = myGO2.GetComponent<Wuerfel2>();
                            myWuerfel2script.myWuerfelInfo.bHalbstein = true;
                            if (merkerSkalierungX)
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.8f);
                            else
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.99f, 0.8f, 0.49f);
                            //--- von Ecke klauen ---
                            myGO2.transform.position -= fSize * 0.25f * myVector;
                            myActualObject.GetComponent<Rigidbody>().transform.position -= fSize * myVector; //verschiebe block nur rechts
                            if (merkerSkalierungX)
                            {
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 1.00f, 0.99f);
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                            }
                            else
                            {
                                myGO2.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.49f);
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                            }

                            merkerHalbsteinLinks = false;
                        }
                        else
                        {
                            dCube(2);
                        }
                        #endregion mind 1 Stein am Anfang
                    }
                    else
                    {
                        dCube(2);
                    }
                    #endregion linksAbteilung
                    break;
            }

            if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
            {
                if (myRigid != null)
                {
                    DelRigid(myRigid);
                    myRigid = null;
                }
            }
            return;
        }
        //---------------------------------------------------------------------------
        //--- Anmauerung der Wand am linken Anschluß wider der Erwartung ---
        private void anmauernWeit()
        {
            float fPosZuObenTemp = 0;            //fPos vor Korrektur
            RaycastHit myHitInfo5 = new RaycastHit();           //Info zum getroffenen Block

            // The second to last left cube is tested against exactly one stone behind; anything
            // else removes it.
            mCube(2);
            myRigid.transform.position = myTrans.position + new Vector3(
                myTrans.forward.x * myCorr * fSize * ((numberCubes2 - korr) / 2f - iCubes) //Vektor ist eins zu weit vorne wenn Rotation gleichzeitig
                , fSize * iLin, myTrans.forward.z * fSize * myCorr * ((numberCubes2 - korr) / 2f - iCubes)); //und kann mit SweepTestAll nicht ausgeschlossen werden

            if (Mathf.Abs(myVector.x) < (fSize / 50))
            {
                myRigid.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 1.0f);
            }
            else
            {
                myRigid.transform.localScale = fSize / 20 * new Vector3(1.0f, 0.8f, 0.8f);
            }

            RaycastHit[] myRaycastHitA = SweepTestAllW(-myVector, 2 * fSize);
            if (myRaycastHitA.Length != 1)
            {
                dCube(2);
                return;
            }
            else
            {
                myHitInfo5 = myRaycastHitA[0];

                if (myHitInfo5.collider.gameObject.tag == "wandwuerfel")
                {
                    myRigid.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.0f, 0.99f);
                    // Only a stone about one cube behind leads to the half and widened stone
                    // joint.
                    if ((myHitInfo5.distance > fSize * 0.95f) && (myHitInfo5.distance < fSize * 1.10f))
                    {
                        Color newColor = Color.black;
                        myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;          //B: Block quer in den ersten gelegt
                        GameObject myGO2 = myHitInfo5.collider.gameObject;
                        Rigidbody p3r = myGO2.GetComponent<Rigidbody>();
                        Wuerfel2 myWuerfel2script = myGO2.GetComponent<Wuerfel2>();
                        myWuerfel2script.myWuerfelInfo.bHalbstein = true;
                        if (merkerSkalierungX)
                            myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.8f);
                        else
                            myGO2.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.49f);
                        myGO2.transform.position -= fSize * 0.25f * myVector;
                        myActualObject.GetComponent<Rigidbody>().transform.position -= fSize * 5f / 4f * myVector + fPosZuObenTemp * myVector; //verschiebe block nur rechts
                        myScript.myWuerfelInfo.bHalbstein = true;
                        if (merkerSkalierungX)
                        {
                            myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 1.00f, 0.99f);
                            myActualObject.transform.localScale = fSize / 20 * new Vector3(1.47f, 1.00f, 0.99f);
                        }
                        else
                        {
                            myGO2.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.49f);
                            myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 1.47f);
                        }

                        merkerHalbsteinLinks = false;
                        iCubes++;
                    }
                    else
                    {
                        dCube(2);
                    }
                }
                else
                {
                    dCube(2);
                }
            }
            if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
            {
                if (myRigid != null)
                {
                    DelRigid(myRigid);
                    myRigid = null;
                }
            }
        }
        //---------------------------------------------------------------------------
        //--- Funktionen, die für eine Ecke benötigt werden ---
        //--- Es gibt 4 Fälle zu behandeln, ganz rechts, links davon, ganz links und rechts davon ---
        private void ecke(int par)
        {

            myHitInfo5 = new RaycastHit();           //Info zum getroffenen Block
            int iZaehler;
            Wuerfel2 myWuerfelScriptLoc;
            // par/2 picks the side (0 right, 1 left); par%2 picks the slot for the test cube on
            // the right.
            switch (par / 2)
            {
                case 0: //--- Ecke rechts ---
                    if ((par % 2) != 0)
                    {
                        mCube(0);                                           //Triggerbox vorher auf der Stelle anlegen links davon
                    }
                    else
                    {
                        mCube(1);                                           //Triggerbox vorher auf der Stelle anlegen 0.5 links davon
                    }
                    myRigid.transform.position = myTrans.position + new Vector3(
                        myTrans.forward.x * myCorr * fSize * ((numberCubes2 - korr) / 2f - iCubes) //Vektor ist eins zu weit vorne wenn Rotation gleichzeitig
                        , fSize * iLin, myTrans.forward.z * fSize * myCorr * ((numberCubes2 - korr) / 2f - iCubes)); //und kann mit SweepTestAll nicht ausgeschlossen werden

                    if (Mathf.Abs(myVector.x) < (fSize / 50)) //Z-Richtung
                    {
                        myRigid.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.99f);
                    }
                    else  //X-Richtung
                    {
                        myRigid.transform.localScale = fSize / 20 * new Vector3(0.99f, 0.8f, 0.49f);
                    }

                    // The sweep runs 2.5 cubes to reach a corner stone lying half a cube out.
                    RaycastHit[] myRaycastHitA = SweepTestAllW(myVector, 2 * fSize + 0.5f * fSize);
                    // The test cube is turned off after the sweep so it does not show up in later
                    // sweeps.
                    myActualObject.SetActive(false);
                    iZaehler = myRaycastHitA.Length;
                    myHitInfo5.distance = -1f;
                    myWuerfelScriptLoc = myEmpty2.AddComponent<Wuerfel2>(); //Skript sonst immer auf dem vorhandenen gespeichert

                    #region verifieySweep
                    for (int ii = 0; ii < myRaycastHitA.Length; ii++)
                    {
                        GameObject myGo = myRaycastHitA[ii].collider.gameObject;
                        if (myGo.tag == "wandwuerfel")                                  //nur ein Wandwürfel und keine magischer Würfel
                        {
                            myWuerfelScriptLoc = myGo.GetComponent<Wuerfel2>();            //sichere das Skript des getroffenen Würfels
                            if (myWuerfelScriptLoc.myWuerfelInfo.iLin != iLin || !Mathf.Approximately(myWuerfelScriptLoc.myWuerfelInfo.fRaster, fSize) || Mathf.Abs(myGo.transform.position.y - myActualObject.transform.position.y) >= fSize / 50)
                            {
                                System.Array.Clear(myRaycastHitA, ii, 1);
                                iZaehler--;
                            }
                            else
                            {
                                myHitInfo5 = myRaycastHitA[ii];
                            }

                        }
                        else
                        {
                            System.Array.Clear(myRaycastHitA, ii, 1);
                            iZaehler--;
                        }
                    }
                    #endregion verifieySweep

                    myRigid.transform.localScale = fSize / 20 * new Vector3(0.99f, 0.99f, 0.99f);  //fTemp zurück auf 1
                    if (iZaehler > 1)//ein kl. Steinanschnitt dürfte 0.8f hinten noch schaffen, der hintere test erfolgt im raycaststest
                    {                                                              //mehr als just ein Block hinter dem Würfel
                        foreach (RaycastHit myInfo in myRaycastHitA)
                        {
                            if ((myInfo.distance > fSize / 2 * 0.9f) && (myInfo.distance < fSize / 2 * 1.1f))
                            {
                                merkerHalbsteinRechts = true;                                       //damit dieser halbe Block unten angelegt wird
                                if ((par % 2) != 0)
                                {
                                    dCube(0);                                                           //Update des nächsten Blockes, nutzlos angelegt
                                }
                                else
                                {
                                    dCube(1);
                                }
                                if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
                                {
                                    if (myRigid != null)
                                    {
                                        DelRigid(myRigid);
                                        myRigid = null;
                                    }
                                }
                                return;
                            }
                            // Any stone at one cube: the cube moves one cube on and shows at full
                            // size.
                            if (myHitInfo5.distance > fSize * (0.95f) && (myHitInfo5.distance < fSize * 1.05f))
                            {
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.8f);
                                myActualObject.GetComponent<Rigidbody>().transform.position += fSize * myVector;
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);

                                merkerHalbsteinRechts = false;
                                myActualObject.SetActive(true);
                                if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
                                {
                                    if (myRigid != null)
                                    {
                                        DelRigid(myRigid);
                                        myRigid = null;
                                    }
                                }
                                return;
                            }
                        }
                    }
                    if (iZaehler == 1)  //genau ein passender Block
                    {                      //--- double, da libelle oder um Ecke herum
                        Vector3 norm = Vector3.Cross(myVector, Vector3.up);
                        Wuerfel2 myCol = myHitInfo5.collider.gameObject.GetComponent<Wuerfel2>();
                        // A hit stone off the wall line by more than 0.4 units, or already a half
                        // stone, is a crossing wall, so the corner is rebuilt by eckeSpezial.
                        if ((Mathf.Abs(Vector3.Dot(myActualObject.transform.position - myHitInfo5.collider.transform.position, norm)) > 0.4f) || myCol.myWuerfelInfo.bHalbstein)
                        {
                            Vector3 iPos = myActualObject.transform.position;
                            if ((par % 2) == 0)
                            {
                                dCube(1);
                                mCube(0);
                            }
                            myActualObject.transform.position = iPos;
                            myActualObject.SetActive(true);
                            eckeSpezial(par);
                            return;

                        }
                        // Stones touching closely: only even rows mark them.
                        if (myHitInfo5.distance < (fSize / 40))
                        {
                            // Even rows carry the bond at the corner; odd rows leave it alone.
                            if ((iLin % 2) == 0)
                            {
                                Color newColor = Color.black;
                                myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;
                            }
                        }
                        else if ((myHitInfo5.distance > fSize / 2 * 0.9f) && (myHitInfo5.distance < fSize / 2 * 1.1f))
                        {
                            if ((iLin % 2) == 0)
                            {
                                Color newColor = Color.black;
                                myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;  //C: Block in den 2. unten skaliert
                                GameObject myGO2 = myHitInfo5.collider.gameObject;
                                Rigidbody p3r = myGO2.GetComponent<Rigidbody>();
                                Wuerfel2 myWuerfel2script = myGO2.GetComponent<Wuerfel2>();
                                myWuerfel2script.myWuerfelInfo.bHalbstein = true;
                                if (Mathf.Abs(myVector.x) > (fSize / 50))
                                    myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.8f);
                                else
                                    myGO2.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.49f);
                                myGO2.transform.position += fSize * 0.25f * myVector;
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.8f);
                                myActualObject.GetComponent<Rigidbody>().transform.position += fSize * myVector;     //verschiebe block nur links
                                myScript.myWuerfelInfo.bHalbstein = true;
                                if (Mathf.Abs(myVector.x) > (fSize / 50))
                                {
                                    myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 1.00f, 0.99f);
                                    myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                                }
                                else
                                {
                                    myGO2.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.49f);
                                    myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                                }

                                merkerHalbsteinRechts = false;


                                myActualObject.SetActive(true);
                                return;
                            }
                        }
                        else if (myHitInfo5.distance > fSize * (0.95f) && (myHitInfo5.distance < fSize * 1.05f))
                        {
                            myActualObject.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.8f);
                            myActualObject.GetComponent<Rigidbody>().transform.position += fSize * myVector;
                            myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                            merkerHalbsteinRechts = false;
                            myActualObject.SetActive(true);
                            if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
                            {
                                if (myRigid != null)
                                {
                                    DelRigid(myRigid);
                                    myRigid = null;
                                }
                            }
                            return;
                        }
                    }
                    else if (iZaehler > 0)
                    {
                        merkerHalbsteinRechts = false;
                    }
                    // Nothing fit: the test cube is removed from the slot it was made in.
                    if ((par % 2) != 0)
                    {
                        dCube(0);
                    }
                    else
                    {
                        dCube(1);
                    }
                    break;
                case 1:
                    #region Ecke links
                    mCube(2);
                    //--- hierbei korrekte Größe 0.99f anvisieren ---
                    myRigid.transform.position = myTrans.position + new Vector3(
                        myTrans.forward.x * myCorr * fSize * ((numberCubes2 - korr) / 2f - iCubes) //Vektor ist eins zu weit vorne wenn Rotation gleichzeitig
                        , fSize * iLin, myTrans.forward.z * fSize * myCorr * ((numberCubes2 - korr) / 2f - iCubes)); //und kann mit SweepTestAll nicht ausgeschlossen werden

                    if (Mathf.Abs(myVector.x) < (fSize / 50))  //Z-Richtung
                    {
                        myRigid.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.99f);  //magerer Wert für senkrechte möglich ca 0.46f
                    }
                    else  //X-Richtung
                    {
                        myRigid.transform.localScale = fSize / 20 * new Vector3(0.99f, 0.8f, 0.49f);
                    }

                    //--- diese Raycastgröße ist kritisch, da Grenzübergreifend ---
                    //--- hier erlaubt der 2.5f, da sonst die Rahmenbreite vergessen wird
                    myRaycastHitA = SweepTestAllW(-myVector, 2 * fSize + 0.5f * fSize);
                    myActualObject.SetActive(false);
                    iZaehler = myRaycastHitA.Length;
                    myHitInfo5.distance = -1f;
                    myWuerfelScriptLoc = myEmpty2.AddComponent<Wuerfel2>(); //Skript sonst immer auf dem vorhandenen gespeichert

                    #region verifieySweep
                    for (int ii = 0; ii < myRaycastHitA.Length; ii++)
                    {
                        GameObject myGo = myRaycastHitA[ii].collider.gameObject;
                        if (myGo.tag == "wandwuerfel")                                  //nur ein Wandwürfel und keine magischer Würfel
                        {
                            myWuerfelScriptLoc = myGo.GetComponent<Wuerfel2>();            //sichere das Skript des getroffenen Würfels
                            if (myWuerfelScriptLoc.myWuerfelInfo.iLin != iLin || !Mathf.Approximately(myWuerfelScriptLoc.myWuerfelInfo.fRaster, fSize) || Mathf.Abs(myGo.transform.position.y - myActualObject.transform.position.y) >= fSize / 50)
                            {
                                System.Array.Clear(myRaycastHitA, ii, 1);
                                iZaehler--;
                            }
                            else
                            {
                                myHitInfo5 = myRaycastHitA[ii];
                            }

                        }
                        else
                        {
                            System.Array.Clear(myRaycastHitA, ii, 1);
                            iZaehler--;
                        }
                    }
                    if (iZaehler > 0)
                    {
                        // A hit this close counts as touching and is only logged.
                        if (myHitInfo5.distance < 0.002f)
                            Debug.Log("Name: " + myHitInfo5.collider.name + " Abstand: " + myHitInfo5.distance);
                    }

                    #endregion verifieySweep

                    myRigid.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);  //fTemp zurück auf 1
                    if (iZaehler > 1)
                    {
                        foreach (RaycastHit myInfo in myRaycastHitA)
                        {
                            if ((myInfo.distance > fSize / 2 * 0.9f) && (myInfo.distance < fSize / 2 * 1.1f))       //raus damit, geht eh nicht
                            {
                                merkerHalbsteinLinks = true;
                                dCube(2);
                                return;
                            }

                            if (myHitInfo5.distance > fSize * (0.95f) && (myHitInfo5.distance < fSize * 1.05f))     //ablegbar
                            {
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.8f);
                                myActualObject.GetComponent<Rigidbody>().transform.position -= fSize * myVector;
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                                iCubes++;
                                merkerHalbsteinLinks = false;
                                myActualObject.SetActive(true);
                                if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
                                {
                                    if (myRigid != null)
                                    {
                                        DelRigid(myRigid);
                                        myRigid = null;
                                    }
                                }
                                return;
                            }
                            // Distance of 1.5 cubes: the cube moves 1.25 cubes and is widened to
                            // 1.49 to fill the gap.
                            if (myHitInfo5.distance > fSize * (1.45f) && (myHitInfo5.distance < fSize * 1.55f))
                            {
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.8f);
                                myActualObject.GetComponent<Rigidbody>().transform.position -= fSize * myVector * 1.25f;
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(1.49f, 1.00f, 0.99f);
                                merkerHalbsteinLinks = false;
                                myActualObject.SetActive(true);
                                iCubes++;
                                if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
                                {
                                    if (myRigid != null)
                                    {
                                        DelRigid(myRigid);
                                        myRigid = null;
                                    }
                                }
                                return;
                            }
                        }
                    }
                    if (iZaehler == 1)                 //genau ein passender Block
                    {
                        Vector3 norm = Vector3.Cross(myVector, Vector3.up);
                        Wuerfel2 myCol = myHitInfo5.collider.gameObject.GetComponent<Wuerfel2>();
                        if ((Mathf.Abs(Vector3.Dot(myActualObject.transform.position - myHitInfo5.collider.transform.position, norm)) > 0.4f) || myCol.myWuerfelInfo.bHalbstein)//Libelle oder um Ecke herum                                                                                                                                                 
                        {
                            Vector3 iPos = myActualObject.transform.position;
                            dCube(2);
                            // Slot 3 is used because slot 2 was just freed by dCube.
                            mCube(3); //38.49998.. verhängnisvoll wegen 38.5 Abrundungserror
                            myActualObject.transform.position = iPos;
                            eckeSpezial(par);   //myhitInfo5 unverändert
                            if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
                            {
                                if (myRigid != null)
                                {
                                    DelRigid(myRigid);
                                    myRigid = null;
                                }
                            }
                            return;

                        }
                        if (myHitInfo5.distance < (fSize / 40))
                        {
                            if ((iLin % 2) == 0)
                            {
                                Color newColor = Color.black;
                                myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor;
                            }
                        }
                        else if ((myHitInfo5.distance > fSize / 2 * 0.9f) && (myHitInfo5.distance < fSize / 2 * 1.1f))
                        {
                            if ((iLin % 2) == 0)
                            {
                                Color newColor = Color.black;
                                myHitInfo5.collider.GetComponent<Renderer>().material.color = newColor; //C: Würfel den 2. unten skaliert
                                GameObject myGO2 = myHitInfo5.collider.gameObject;
                                Rigidbody p3r = myGO2.GetComponent<Rigidbody>();
                                Wuerfel2 myWuerfel2script = myGO2.GetComponent<Wuerfel2>();
                                myWuerfel2script.myWuerfelInfo.bHalbstein = true;
                                if (Mathf.Abs(myVector.x) > (fSize / 50))
                                    myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.8f, 0.8f);
                                else
                                    myGO2.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.49f);
                                myGO2.transform.position -= fSize * 0.25f * myVector; //von Ecke klauen
                                myActualObject.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.8f);
                                myScript.myWuerfelInfo.bHalbstein = true;
                                myActualObject.transform.position -= fSize * myVector; //verschiebe block nur rechts
                                if (Mathf.Abs(myVector.x) > (fSize / 50))
                                {
                                    myGO2.transform.localScale = fSize / 20 * new Vector3(0.49f, 0.99f, 0.99f);
                                    myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 0.99f, 0.99f);
                                }
                                else
                                {
                                    myGO2.transform.localScale = fSize / 20 * new Vector3(0.99f, 0.99f, 0.49f);
                                    myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 0.99f, 0.99f);
                                }

                                iCubes++;
                                merkerHalbsteinLinks = false;


                                myActualObject.SetActive(true);
                                if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
                                {
                                    if (myRigid != null)
                                    {
                                        DelRigid(myRigid);
                                        myRigid = null;
                                    }
                                }
                                return;
                            }
                        }
                        else if (myHitInfo5.distance > fSize * (0.95f) && (myHitInfo5.distance < fSize * 1.05f))
                        {
                            myActualObject.transform.localScale = fSize / 20 * new Vector3(0.8f, 0.8f, 0.8f);
                            myActualObject.GetComponent<Rigidbody>().transform.position -= fSize * myVector;
                            myActualObject.transform.localScale = fSize / 20 * new Vector3(0.99f, 1.00f, 0.99f);
                            iCubes++;
                            merkerHalbsteinLinks = false;


                            myActualObject.SetActive(true);
                            if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
                            {
                                if (myRigid != null)
                                {
                                    DelRigid(myRigid);
                                    myRigid = null;
                                }
                            }
                            return;
                        }

                    }
                    else if (iZaehler > 0)
                    {
                        merkerHalbsteinLinks = false;
                    }
                    dCube(2);
                    #endregion Ecke links
                    break;
                // Only par 0 to 3 are valid.
                default:
                    Debug.Log("Interner Fehler 55");
                    break;

            }

            if (pExakt)                                             //100%ig Exaktheit für diesen umrasterten Stein erforderlich
            {
                if (myRigid != null)
                {
                    DelRigid(myRigid);
                    myRigid = null;
                }
            }
            return;
        }
        //---------------------------------------------------------------------------
        //--- Funktionen, die für eine Ecke mit Austausch benötigt werden ---
        //--- Es gibt zwei Fälle zu behandeln, ganz rechts und ganz links ...
        private void eckeSpezial(int par)
        {

            Vector3 myVector2 = Vector3.Cross(myVector, Vector3.up); //norm

            // The sign of the cross offset tells on which side of the corner the hit stone lies.
            float distanz1 = Vector3.Dot(myActualObject.transform.position - myHitInfo5.collider.transform.position, myVector2);           //Testwert bei evtl. Umlegen
            Wuerfel2 myCol = myHitInfo5.collider.gameObject.GetComponent<Wuerfel2>();
            // A half stone already on the corner is widened back to a whole stone and moved a
            // quarter cube toward the side it grew on.
            if (myCol.myWuerfelInfo.bHalbstein == true)  //d.h. Libelle
            {
                myCol.myWuerfelInfo.bHalbstein = false;
                // The scale grows along norm by its own extent on that axis, which doubles the
                // halved side.
                myHitInfo5.collider.transform.localScale = myHitInfo5.collider.transform.localScale + (Mathf.Abs(Vector3.Dot(myHitInfo5.collider.transform.localScale, myVector2))) * myVector2;
                if (distanz1 > 0)
                    myHitInfo5.collider.transform.position = myHitInfo5.collider.transform.position + (fSize / 4) * myVector2;
                else
                    myHitInfo5.collider.transform.position = myHitInfo5.collider.transform.position - (fSize / 4) * myVector2;
            }
            else if (Mathf.Abs(myHitInfo5.distance) < 0.55 * fSize && Mathf.Abs(myHitInfo5.distance) > 0.45 * fSize)
            {
                //--- halben Block angelegt ---
                myActualObject.transform.localScale = myActualObject.transform.localScale - Mathf.Abs(Vector3.Dot(myHitInfo5.collider.transform.localScale, myVector2)) * myVector2 / 2;
                myScript.myWuerfelInfo.bHalbstein = true;
                Color newColor = Color.black;
                myActualObject.GetComponent<Renderer>().material.color = newColor;  //C: schwarzer Block, der neue nun halbiert

                if (distanz1 < 0)
                {
                    myActualObject.GetComponent<Rigidbody>().transform.position += -myVector2 * 0.5f * fSize; //andere Mauerseite weg ohne Eckpunkt
                    if ((par / 2) == 0)
                    {
                        myActualObject.GetComponent<Rigidbody>().transform.position += myVector * 1.5f * fSize; //Eckpunkt erstes System
                    }
                    else
                    {
                        myActualObject.GetComponent<Rigidbody>().transform.position += -myVector * 1.5f * fSize; //Eckpunkt entgegen dem 1. System                        
                    }

                    myActualObject.GetComponent<Rigidbody>().transform.position += (myVector2) * 0.25f * fSize;
                }
                else
                {
                    myActualObject.GetComponent<Rigidbody>().transform.position += myVector2 * 0.5f * fSize; //andere Mauerseite weg ohne Eckpunkt
                    if ((par / 2) == 0)
                    {
                        myActualObject.GetComponent<Rigidbody>().transform.position += myVector * 1.5f * fSize; //Eckpunkt erstes System
                    }
                    else
                    {
                        myActualObject.GetComponent<Rigidbody>().transform.position += -myVector * 1.5f * fSize; //Eckpunkt entgegen dem 1. System                        
                    }

                    myActualObject.GetComponent<Rigidbody>().transform.position += -(myVector2) * 0.25f * fSize;
                }
                return;
            }
            // Otherwise the test cube is removed; the slot matches the mCube used in ecke.
            switch (par / 2)
            {
                case 0: dCube(0);                           //alter Block wird gelöscht
                    break;
                case 1: dCube(3);
                    break;
            }
        }
        //---------------------------------------------------------------------------
        //fragt Rasterinfo des Wuerfels der ersten Reihe ab
        public bool infoRaster()
        {
            return myWuerfelInfo.gerastert;
        }
        //---------------------------------------------------------------------------
        //liefert den Pointer auf den ersten Wuerfel
        public GameObject infoWuerfel()
        {
            return w0;
        }
        //---------------------------------------------------------------------------
        //deleting the Wall after deleting child wuerfel
        public bool deleteChild()
        {
            //--- erste Priorität muss wandWuerfel haben, falls vorhanden ---
            if (myArray != null && myArray.Length > 0)
            {
                myHeight = myArray.GetLength(0);                   //Prüfung Objekt vorhanden
                myWidth = myArray.GetLength(1);
                // Removes one cube per call from the top row down; the caller repeats until it
                // returns false.
                for (int ii = myHeight - 1; ii >= 0; ii--)
                {
                    for (int jj = 0; jj < myWidth; jj++)
                    {
                        if (myArray[ii, jj] != null)
                        {
                            Destroy(myArray[ii, jj]);
                            myArray[ii, jj] = null;
                            return true;
                        }
                        else if ((myArray2 != null) && (myArray2[ii, jj] != null))
                        {
                            Destroy(myArray2[ii, jj]);
                            myArray2[ii, jj] = null;
                            return true;
                        }

                    }
                }
                return false;
            }
            return false;
        }
        //---------------------------------------------------------------------------
        //deleting the Wall, und auch nur die Mauer
        public void destroy(GameObject myObject2)
        {
            // Without an array the object is not part of a built wall and is destroyed directly.
            if (myArray == null)
            {
                Destroy(myObject2);
                return;
            }
            // The first cube is handled apart because it is not in myArray.
            if (myObject2 == w0)
            {
                Destroy(w0);
                w0 = null;
                return;
            }

            if (myArray != null && myArray.Length > 0)
            {
                myHeight = myArray.GetLength(0);                   //Prüfung Objekt vorhanden
                myWidth = myArray.GetLength(1);
                for (int ii = myHeight - 1; ii >= 0; ii--)
                {
                    for (int jj = 0; jj < myWidth; jj++)
                    {
                        if (myArray[ii, jj] != null && myObject2 == myArray[ii, jj])
                        {
                            Destroy(myArray[ii, jj]);
                            myArray[ii, jj] = null;
                            return;
                        }
                        else if ((myArray2 != null) && (myArray2[ii, jj] != null) && myObject2 == myArray2[ii, jj])
                        {
                            Destroy(myArray2[ii, jj]);
                            myArray2[ii, jj] = null;
                            return;
                        }
                    }
                }
            }
        }
        //---------------------------------------------------------------------------
        //deleting the Wall in an area
        public void deleteRange(float fLeft, float fRight, float fTop, float fBottom, Vector2 cMitte)
        {
            RangeDel myRange;
            myRange.fLeft = fLeft;
            myRange.fRight = fRight;
            myRange.fTop = fTop;
            myRange.fBottom = fBottom;
            myRange.wPosx = positionFirst.x;
            myRange.wPosy = positionFirst.z;                                 // muss bei Raytrace richtig übergeben sein

            // The first cube's range is checked with its own position, not positionFirst.
            if (w0 != null)                                         //falls der 1. Würfel im gültigen Bereich liegt
            {
                myRange.wPosx = w0.transform.position.x;
                myRange.wPosy = w0.transform.position.z;
                if (isInRange(w0, myRange, cMitte))                 //der 1. Würfel wird nur gelöscht wenn in der Range
                {
                    Destroy(w0);
                    w0 = null;
                }
            }
            Object[,] myArray = this.myArray;
            if (myArray != null && myArray.Length > 0)
            {
                myHeight = myArray.GetLength(0);                   //Prüfung Objekt vorhanden
                myWidth = myArray.GetLength(1);
                for (int ii = myHeight - 1; ii >= 0; ii--)
                {
                    for (int jj = 0; jj < myWidth; jj++)
                    {
                        if (myArray[ii, jj] != null)
                        {
                            GameObject myGameObject = (GameObject)myArray[ii, jj];
                            myRange.wPosx = myGameObject.transform.position.x;
                            myRange.wPosy = myGameObject.transform.position.z;
                            // Only myArray cells that are not null reach here, so the myArray2
                            // branch below never runs.
                            if (isInRange(myGameObject, myRange, cMitte))                 //die Würfel der Wand werden nur gelöscht wenn in der Range
                            {
                                if (myArray[ii, jj] != null)
                                {
                                    Destroy(myArray[ii, jj]);
                                    myArray[ii, jj] = null;
                                }
                                else if ((myArray2 != null) && (myArray2[ii, jj] != null))
                                {
                                    Destroy(myArray2[ii, jj]);
                                    myArray2[ii, jj] = null;
                                }
                            }
                        }
                        if ((myArray2 != null) && (myArray2[ii, jj] != null))
                        {
                            GameObject myGameObject2 = (GameObject)myArray2[ii, jj];
                            myRange.wPosx = myGameObject2.transform.position.x;
                            myRange.wPosy = myGameObject2.transform.position.z;
                            if (isInRange(myGameObject2, myRange, cMitte))
                            {
                                Destroy(myArray2[ii, jj]);
                                myArray2[ii, jj] = null;
                            }
                        }
                    }
                }
            }
        }
        //---------------------------------------------------------------------------
        //--- Struct benutzt mit der Position des 1. Würfels der Wand ---
        struct RangeDel
        {
            public float fLeft;
            public float fRight;
            public float fTop;
            public float fBottom;
            public float wPosx;                                             //positionFirst von Einzelobjekt
            public float wPosy;
        }
        //---------------------------------------------------------------------------
        //--- Funktion ob Würfel im Bereich ist, ansonsten nichts moven ---
        private bool isInRange(GameObject myGame, RangeDel myRange, Vector2 cMitte)
        {
            Wuerfel2 myWuerfelL = myGame.GetComponent<Wuerfel2>();
            // Rows count from the bottom; fTop is exclusive with half a row of margin, fBottom is
            // inclusive.
            if ((myWuerfelL.myWuerfelInfo.iLin < myRange.fTop - 0.001f - 0.5f) && (myWuerfelL.myWuerfelInfo.iLin >= myRange.fBottom - 0.001f))
            {
                //--- Fläche in der Echtheit vorhanden
                float dWandL = (myRange.fRight - myRange.fLeft) / 2 * myWuerfelInfo.fRaster;
                float dWandR = (myRange.fLeft - myRange.fRight) / 2 * myWuerfelInfo.fRaster;
                Vector2 vAbstandMitte = new Vector2(myRange.wPosx, myRange.wPosy) - cMitte;
                // The sign along the wall decides which half width applies; 5% of a grid step is a
                // margin so cubes on the edge are kept.
                if (Vector2.Dot(vAbstandMitte, richtungMauerNormalisiert) > 0)
                {
                    if (vAbstandMitte.magnitude < dWandL - (myWuerfelInfo.fRaster * 0.05f))        //tolerance
                        return true;
                }
                else if (vAbstandMitte.magnitude < -dWandR - (myWuerfelInfo.fRaster * 0.05f))
                    return true;
            }
            return false;
        }
        //---------------------------------------------------------------------------
        //--- Recursive Function, but only in one direction, Start with InitializeChildLoop();
        public bool InitializeChildLoop()
        {
            if (myArray == null)
                return false;
            // -2 marks the first call so GetChild starts at the top row.
            iGetChild = -2;                                 //-2 as marker for height-- first call 
            jGetChild = 0;
            myHeight = myArray.GetLength(0);                //The Height
            myWidth = myArray.GetLength(1);                 //The Width
            return true;
        }

        /// <summary>
        /// Returns the next cube top-down and left-right, or null when no cube is left; iGetChild
        /// and jGetChild carry the cursor between calls.
        /// </summary>
        public Object GetChild()                            //not to call with self built thread, even not with Invoke
        {
            if (myArray != null && myArray.Length > 0)
            {
                if (iGetChild == -2)                         //the first call
                {
                    iGetChild = myHeight - 1;
                }
                if (iGetChild < 0)                           //Ende erreicht
                    return null;
                while (true)
                {
                    if (myArray[iGetChild, jGetChild] != null)//falls Würfel vorhanden, ansonsten
                    {
                        int jRet = jGetChild;                    //jGetChild, das am Ende für die nächste Suche benötigt wird
                        jGetChild++;                             //setze vielleicht die korrekt nächste Reihe
                        int iRet = iGetChild;
                        // When the column runs past the end, the cursor goes to the next row down
                        // before returning.
                        if (jGetChild == myWidth)                //also doch nicht einfach jGetChild mit jRet erhöhen
                        {                                        //im Fall, dass genau der Index überschritten wird.
                            iGetChild--;
                            jGetChild = 0;
                        }
                        return myArray[iRet, jRet];
                    }
                    else
                    {                                           // nächster Anlauf
                        jGetChild++;
                    }
                    if (jGetChild >= myWidth)                   //Überlauf
                    {
                        jGetChild = 0;
                        iGetChild--;                            //also erst fortsetzen wenn der alte Wert nicht mehr benötigt wird
                        if (iGetChild < 0)                      //unterste Reihe abgearbeitet
                        {
                            break;
                        }
                    }
                }
                return null;
            }
            return null;
        }
        //---------------------------------------------------------------------------
        //--- Erstellen von Lücken, neue Funktionen weil so umständlich ---
        public void SetLimits(float limRight, float limLeft)
        {
            _limLeft = limLeft;
            _limRight = limRight;
            bLimitSet = true;
        }
        public void ResetLimits()
        {
            bLimitSet = false;
        }

        //---------------------------------------------------------------------------
        //--- Bewegungsstart
        public bool FreezeRigids()
        {
            if (!InitializeChildLoop()) return false;
            GameObject myGO;
            do
            {
                myGO = GetChild() as GameObject;
                if (myGO == null)
                    break;
                Rigidbody myRigid = myGO.GetComponent<Rigidbody>();
                myRigid.constraints = RigidbodyConstraints.FreezeAll;
            } while (myGO != null);

            // This object's own Rigidbody, if any, is frozen as well.
            Rigidbody myCentralRigid = gameObject.GetComponent<Rigidbody>();   //und den mittleren redundant nochmal um gewissheit
            if (myCentralRigid != null)
            {
                myCentralRigid.constraints = RigidbodyConstraints.FreezeAll;
            }
            return true;
        }
        public bool ReleaseRigids()
        {
            if (!InitializeChildLoop()) return false;
            GameObject myGO;
            do
            {
                myGO = GetChild() as GameObject;
                if (myGO == null)
                    break;
                Rigidbody myRigid = myGO.GetComponent<Rigidbody>();
                myRigid.constraints = RigidbodyConstraints.None;
            } while (myGO != null);

            Rigidbody myCentralRigid = gameObject.GetComponent<Rigidbody>();   //und den mittleren redundant nochmal um gewissheit
            if (myCentralRigid != null)
            {
                myCentralRigid.constraints = RigidbodyConstraints.None;
            }
            return true;
        }
        /// <summary>
        /// The first cube is not in myArray, so its Rigidbody is removed separately.
        /// </summary>
        public bool DelRigids()
        {
            if (!InitializeChildLoop()) return false;
            GameObject myGO;
            do
            {
                myGO = GetChild() as GameObject;
                if (myGO == null)
                    break;
                Rigidbody myRigid = myGO.GetComponent<Rigidbody>();
                DelRigid(myRigid);
            } while (myGO != null);
            //--- wegen des mittleren und manchmal unverknüpften Würfels ---
            if (w0 != null)
            {
                Rigidbody myCentralRigid = w0.GetComponent<Rigidbody>();   //und den mittleren redundant nochmal um gewissheit
                DelRigid(myCentralRigid);
            }
            return true;
        }
        public bool AddRigids()
        {
            if (!InitializeChildLoop()) return false;
            GameObject myGO;
            do
            {
                myGO = GetChild() as GameObject;
                if (myGO == null)
                    break;
                // The continuous mode stops fast stones from passing through others.
                Rigidbody myRigid = myGO.AddComponent<Rigidbody>();
                myGO.GetComponent<Wuerfel2>().bHasRigid = true;
                myRigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
            } while (myGO != null);
            //--- auch für den nichtverknüpften Würfel ---
            if (w0 != null)
            {
                Rigidbody myCentralRigid = w0.AddComponent<Rigidbody>();   //und den mittleren redundant nochmal um gewissheit
                w0.GetComponent<Wuerfel2>().bHasRigid = true;
                if (myCentralRigid != null)
                    myCentralRigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
            }
            return true;
        }

        private void DelRigid(Rigidbody myRigid)
        {
            if (myRigid == null)
                return;
            // bHasRigid is cleared before Destroy, which takes effect only at the end of the
            // frame.
            myRigid.gameObject.GetComponent<Wuerfel2>().bHasRigid = false;
            Destroy(myRigid);
        }
        //--------------------------------------------------------------
        //--- SweepTest Prüfung auf x,y Koordinate ---
        private bool SweepTestW(Vector3 myVector, out RaycastHit hitInfo, float fLength)  //myVector = Richtungsvektor der Wand, hitInfo = ausgegebene Wand
        {
            RaycastHit[] myRigidHitInfo;
            bool bRichtig = false;
            // The sweep uses the probe Rigidbody in myRigid, so myRigid must be set; this is why
            // Start keeps the first cube's Rigidbody during the probes.
            myRigidHitInfo = myRigid.SweepTestAll(myVector, fLength);    //ein Würfel mit Rigid wird aufgespannt und auf Kollisionen geprüft, Ergebnis ist ein Array
            hitInfo = new RaycastHit();                              //falls nichts im Array ist
            float fMin = 10000;
            for (int i = 0; i < myRigidHitInfo.Length; i++)
            {
                // The still camera's collider is ignored in every sweep.
                if (myRigidHitInfo[i].collider.gameObject.name == "Stillstandskamera")
                    continue;
                if (myRigidHitInfo[i].distance < fMin)
                {
                    // Only wall cubes and objects named with "Dach" count; other walls' cubes are
                    // accepted too.
                    if (myRigidHitInfo[i].collider.gameObject.tag == "wandwuerfel" || myRigidHitInfo[i].collider.name.StartsWith("Dach"))            //Test ob wir mit einem Würfel der selben Wand kontaktieren
                    {                                                       //kann auch ein Wandwürfel einer fremden Wand sein, so what
                        fMin = myRigidHitInfo[i].distance;                  //Minimum suchen, geht sonst kaputt
                        hitInfo = myRigidHitInfo[i];                       //RaycastHit zurückgeben
                        bRichtig = true;
                    }
                }
            }
            if (bRichtig)
                return true;//mit Rückgabe
            else
            {
                return false;
            }
        }
        //--------------------------------------------------------------
        //--- SweepTestAll Test auf Kollision des myVector mit allen Gegenständen entlang myRigid ---
        private RaycastHit[] SweepTestAllW(Vector3 myVector, float fLength)  //myVector = Richtungsvektor der Wand
        {
            RaycastHit[] myRigidHitInfo;
            myRigidHitInfo = myRigid.SweepTestAll(myVector, fLength);    //ein Würfel mit Rigid wird aufgespannt und auf Kollisionen geprüft, Ergebnis ist ein Array
            for (int i = 0; i < myRigidHitInfo.Length; i++)
            {
                if (myRigidHitInfo[i].collider.gameObject.name == "Stillstandskamera")
                {
                    // The still camera and base plates are pushed out of range by a huge distance
                    // instead of being removed, so the array length stays the same.
                    myRigidHitInfo[i].distance = 100000;                    //jedenfalls größer als fLength*0.9f
                    continue;
                }
                if (myRigidHitInfo[i].collider.gameObject.tag == "Bauplatte")
                {
                    if (myRigidHitInfo[i].collider.gameObject.GetComponent<Bauplatte>().isBasis)
                        myRigidHitInfo[i].distance = 100000;                //jedenfalls größer als fLength*0.9f
                    continue;
                }
            }
            return myRigidHitInfo;
        }
        //--- Löschung der Wand und Neuaufbau ---
        public void Reset()
        {
            // Child cubes are destroyed only at the end of the frame, so Start runs again after a
            // WaitForEndOfFrame.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }

            //--- because Libelle is circulary referenced so it may bring up the Wall again ---
            isAngelaufen = false;               //Sicherung gegen Wiederherstellung falls kaputt
            bReset = true;
            // The rebuild uses exact mode, so new cubes keep no Rigidbody.
            pExakt = true;
            StartCoroutine(ResetFortsetzen());
        }
        private IEnumerator ResetFortsetzen()
        {
            yield return new WaitForEndOfFrame();
            Start();
        }
        //--- Besonderheit bei der Ebenenfortsetzung ---
        public void setVarEbeneKopieren()
        {
            iniVar();
            // The array is rebuilt from the children's stored row and nCube; nCube + 1 undoes the
            // -1 set in mCube.
            myArray = new Object[numberLines, numberCubes + 4];
            for (int i = 0; i < transform.childCount; i++)
            {
                Wuerfel2 xx = transform.GetChild(i).GetComponent<Wuerfel2>();
                if (xx != null && xx.gameObject != w0)
                {
                    wuerfelInfo yy = xx.myWuerfelInfo;
                    if (yy.bZusatz)
                    {
                        if (myArray2 == null)
                            myArray2 = new Object[numberLines, numberCubes + 4];
                        myArray2[yy.iLin, yy.nCube + 1] = xx.gameObject;
                    }
                    else
                        myArray[yy.iLin, yy.nCube + 1] = xx.gameObject;
                }
            }
        }
    }
}
