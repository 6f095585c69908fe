/*
 * Keeps the graph of laid track pieces and the list of open track ends up to date while track is
 * being laid. KorrekturSchienenliste records a newly placed piece as a SchienenStruct and links it
 * to the piece it was attached to. SchlussbehandlungWeicheMitAnschluss then picks the next laying
 * position from the new piece's open ends, moves the cursor and camera there, and drops a filler
 * cylinder. OpenEnde and CloseEnde maintain offeneEnden; OpenEnde walks back through the
 * Herkunftsschiene/Folgeschiene links to find which starting end in offeneEndenAnfang an end came
 * from. The serializable classes at the bottom hold the per-piece and per-end records, and their
 * key names must match between constructor and GetObjectData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.UI;


namespace RasterObjekte
{
    public partial class SchieneEmpty : MonoBehaviour
    {
        private Vector2 myPos0 = Vector2.zero;
        private Vector3 myPos0d = Vector3.zero;
        public Vector3 positionOriSchiene1= Vector3.negativeInfinity;

        private float hoeheSchiene = 2.0f;
        private bool myFocusActive = true;
        private Vector3 myDirection = Vector3.forward;
        private float fWertNeigungStandard=3.0f;
        private float fWinkelbogen = 22.5f;    // Bogenwinkel eines Bogenstücks, wie beim Legen vorwärts
        private Vector3 posKorrekturRechts = 0.1f*Vector3.up;
        private Vector3 posKorrekturLinks = -0.1f*Vector3.up;
        private Vector3 posKorrekturGeradeaus=0.07f*Vector3.up;
        private Vector3 posKorrektur = 0.1f*Vector3.up;
        /// <summary>
        /// Handed out by getRestzugnummer, which returns the current value and then decrements, so
        /// callers receive -1, -2, -3 and so on.
        /// </summary>
        private int iRestzugNummer=-1;
        private int iBlocknummer=1;

        /// <summary>
        /// Builds the SchienenStruct for the piece just placed (mySchiene2, number
        /// iNumFolgeschienen) and appends it to mySchienenliste. The link back to the previous
        /// piece uses herkunftsSchiene, or folgeSchiene if that is null. It then marks the matching
        /// end of the previous piece's struct (mySchienenStruct2) as connected. The ends are tied
        /// to links as ende1 to Herkunftsschiene, ende2 to Folgeschiene1 and ende3 to
        /// Folgeschiene2.
        /// </summary>
        private void KorrekturSchienenliste(bool bOri,bool bRueckwaerts,bool sperreAnschluss,bool bKurve, GameObject gAbschluss, GameObject gAbschluss2)
        {
            // A fresh instance is needed: the previous one is already in the list and stays
            // referenced by its neighbours.
            mySchienenStruct = new SchienenStruct();
            mySchienenStruct.ende3 = endeTyp.offen;
            mySchienenStruct.iNumSchiene = iNumFolgeschienen;
            mySchienenStruct.SchieneBild = mySchieneBildInst;
            // Curve case: the predecessor always goes on the third end. The other two ends count
            // as connected only when their closing object (gAbschluss for ende1, gAbschluss2 for
            // ende2) exists, and both then point to mySchienenStruct3.
            if(bKurve) {
                if(herkunftsSchiene!=null) {
                    mySchienenStruct.Folgeschiene2 = herkunftsSchiene;
                }
                else {
                    mySchienenStruct.Folgeschiene2 = folgeSchiene;
                }
                mySchienenStruct.ende3 = endeTyp.anschluss;
                if(gAbschluss2!=null) {
                    mySchienenStruct.Folgeschiene1 = mySchienenStruct3;
                    mySchienenStruct.ende2=endeTyp.anschluss;
                }
                else {
                    mySchienenStruct.ende2=endeTyp.offen;
                }
                if(gAbschluss!=null) {
                    mySchienenStruct.Herkunftsschiene = mySchienenStruct3;
                    mySchienenStruct.ende1 = endeTyp.anschluss;
                }
                else {
                    mySchienenStruct.ende1 = endeTyp.offen;
                }
            }
            else if(bRueckwaerts^bOri) {
                if(herkunftsSchiene!=null) {
                    mySchienenStruct.Folgeschiene1 = herkunftsSchiene;
                }
                else {
                    mySchienenStruct.Folgeschiene1 = folgeSchiene;
                }
                mySchienenStruct.ende2 = endeTyp.anschluss;
                if(sperreAnschluss) {
                    mySchienenStruct.ende1=endeTyp.offen;
                }
                else {
                    mySchienenStruct.Herkunftsschiene = mySchienenStruct3;
                    mySchienenStruct.ende1 = endeTyp.anschluss;
                }
            }
            else {
                if(herkunftsSchiene!=null) {
                    mySchienenStruct.Herkunftsschiene = herkunftsSchiene;
                }
                else {
                    mySchienenStruct.Herkunftsschiene = folgeSchiene;
                }
                mySchienenStruct.ende1 = endeTyp.anschluss;
                if(sperreAnschluss) {
                    mySchienenStruct.ende2=endeTyp.offen;
                }
                else {
                    mySchienenStruct.Folgeschiene1 = mySchienenStruct3;
                    mySchienenStruct.ende2 = endeTyp.anschluss;
                }
            }
            // Uses the same XOR as above, so with bOri=true and bRueckwaerts=true the piece is
            // stored as vorwaerts.
            if(bRueckwaerts^bOri) {
                mySchienenStruct.legerichtung = legerichtung.rueckwaerts;
            }
            else {
                mySchienenStruct.legerichtung = legerichtung.vorwaerts;
            }
            mySchienenStruct.emptySchiene = emptySchiene;
            mySchienenStruct.Schiene = mySchiene2;
            mySchienenStruct.iNumSchiene = iNumFolgeschienen;
            mySchienenliste.Add(mySchienenStruct);
            // Copies the list number into the piece's Schiene component as well, so the component
            // and the struct share the same number.
            myScript2= mySchienenStruct.Schiene.GetComponent<Schiene>();
            myScript2.iNumSchiene = iNumFolgeschienen;
            // Checks the previous piece's ends in the order ende1, ende2, ende3. The first
            // still-open end lying within about 0.71 units of posLast (squared distance below 0.5)
            // is linked to the new struct, and only that one end is changed before returning.
            if(mySchienenStruct2.ende1==endeTyp.offen) {
                if((myScript3.ende1-posLast).sqrMagnitude<0.5f) {
                    mySchienenStruct2.ende1=endeTyp.anschluss;
                    // Find returns the first struct carrying this number; with unique numbers that
                    // is the struct added just above.
                    mySchienenStruct2.Herkunftsschiene = mySchienenliste.Find(x => x.iNumSchiene==iNumFolgeschienen);
                    return;
                }
            }
            if(mySchienenStruct2.ende2==endeTyp.offen) {
                if((myScript3.ende2-posLast).sqrMagnitude<0.5f) {
                    mySchienenStruct2.ende2=endeTyp.anschluss;
                    mySchienenStruct2.Folgeschiene1 = mySchienenliste.Find(x => x.iNumSchiene==iNumFolgeschienen);
                    return;
                }
            }
            if(mySchienenStruct2.ende3==endeTyp.offen) {
                if((myScript3.ende3-posLast).sqrMagnitude<0.5f) {
                    mySchienenStruct2.ende3=endeTyp.anschluss;
                    mySchienenStruct2.Folgeschiene2 = mySchienenliste.Find(x => x.iNumSchiene==iNumFolgeschienen);
                    return;
                }
            }
            // Reached only when none of the previous piece's open ends lies near posLast, so no
            // back link was set.
            myScript.MessageBox("Inkonsistenz Schienenliste");
        }

        /// <summary>
        /// Final step after a switch has been attached. It reports the result, records the batch
        /// entry, makes the new piece the tip, chooses where to continue, places a filler cylinder
        /// and updates the laying direction oRueckwaerts.
        /// </summary>
        private void SchlussbehandlungWeicheMitAnschluss(bool bOri,bool bRueckwaerts,bool links, bool bKurve)
        {
            myScript.deActivate("MenueSchieneFortsetzen");
            // Outside batch mode the Fertig button becomes usable once no open ends are listed,
            // whether the list is null or empty.
            if(!batch) {
                if(offeneEnden==null||offeneEnden.Count==0) {
                    myFertigButton.interactable=true;
                }
                myScript.MessageBox("Schiene angeschlossen");
            }
            BatchEintragWeicheMachen(bOri,bRueckwaerts,links,bKurve);
            // The new piece becomes the tip that Fortsetzen later resumes from.
            iNumSpitze=myScript2.iNumSchiene;
            // Continues at the first open end of the new piece. The stored end angle is turned by
            // 180 degrees so the cursor faces away from the piece, for example winkel1 = 30 gives
            // 210, which justWinkel maps to -150.
            if(mySchienenStruct.ende1==endeTyp.offen) {
                posLast2=myScript2.ende1;
                winkelLast2=justWinkel(myScript2.winkel1+180f);
            }
            else if(mySchienenStruct.ende2==endeTyp.offen) {
                posLast2=myScript2.ende2;
                winkelLast2=justWinkel(myScript2.winkel2+180f);
            }
            else if(mySchienenStruct.ende3==endeTyp.offen) {
                posLast2=myScript2.ende3;
                winkelLast2=justWinkel(myScript2.winkel3+180f);
            }
            else if(offeneEnden.Count==0) {
                myScript.MessageBox("Keine offenen Enden mehr vorhanden. Weiter über \"zurueck\" oder \"fertig\".");
                myMehrButton.interactable=false;
                mySchienenLegenButton.interactable=false;
                posLast2=Vector3.zero;
                winkelLast2=0f;
            }
            else { OnButtonAuswahlPressed(batch); }
            // Uses oRueckwaerts from before the toggle at the end of this method. The new piece
            // becomes the link the next piece attaches to: the back link when laying forward, the
            // forward link when laying backward.
            if(!oRueckwaerts) {
                herkunftsSchiene = mySchienenStruct;
                folgeSchiene=null;
            }
            else {
                folgeSchiene = mySchienenStruct;
                herkunftsSchiene=null;
            }
            // Vector3.zero marks no next position, so in that case the cursor and camera keep
            // their current place.
            if(posLast2!=Vector3.zero) {
                myTrans.position = posLast2;
                myTrans.rotation = Quaternion.Euler(0.0f,winkelLast2,0.0f);
                // Camera goes 10 units above the end and 30 units behind it along the cursor's
                // forward direction, looking with the cursor's rotation.
                myStillstandsKamera.setCameraPosition(posLast2+Vector3.up*10.0f-myTrans.forward.normalized*30.0f,myTrans.rotation);
            }
            GameObject myFuellzylinder2 = Instantiate(myFuellzylinder);
            Transform myFuellzTrans = myFuellzylinder2.transform.Find("Fuellzylinder");
            Quaternion oriQuat = myFuellzTrans.transform.rotation;
            // The filler cylinder goes on ende1 or ende2 of the new piece, turned about the
            // vertical axis by that end's angle on top of its prefab rotation. This must run
            // before oRueckwaerts is toggled below, because the toggle changes this XOR.
            if(bRueckwaerts^bOri^oRueckwaerts) {
                myFuellzylinder2.transform.position =myScript2.ende1;
                myFuellzTrans.localPosition= Vector3.zero;
                myFuellzTrans.transform.rotation = Quaternion.Euler(0.0f,myScript2.winkel1,0.0f)*oriQuat;
            }
            else {
                myFuellzylinder2.transform.position =myScript2.ende2;
                myFuellzTrans.localPosition= Vector3.zero;
                myFuellzTrans.transform.rotation = Quaternion.Euler(0.0f,myScript2.winkel2,0.0f)*oriQuat;

            }
            // Parents to the new piece so the cylinder moves with it, falling back to
            // mySchieneScript's transform when there is no piece object.
            if(mySchiene2==null) {
                myFuellzylinder2.transform.SetParent(mySchieneScript.transform, true);
            }
            else {
                myFuellzylinder2.transform.SetParent(mySchiene2.transform, true);
            }
            myFuellzylinder2.SetActive(true);
            bMerkerFuellzylinder2 = true;
            // Same three-way XOR as for the cylinder. For example oRueckwaerts=false,
            // bRueckwaerts=true, bOri=false gives true, so laying continues backward from here.
            if(oRueckwaerts^bRueckwaerts^bOri) { // Die XOR-Verknüpfung ist auf die Nebenbahn bezogen
                oRueckwaerts=!oRueckwaerts;
            }
        }

        public int SchienenGelegt()
        {
            return iSchienenGelegt;
        }
        public bool Abbruch()
        {
            return bAbbruch;
        }

        /// <summary>
        /// Resumes laying at the tip piece iNumSpitze. It refuses while any train is registered
        /// through EnterZug; otherwise it resets the abort, finished and count state.
        /// </summary>
        public void Fortsetzen()
        {
            // myScript may not be set yet on this path, so it is looked up before showing the
            // message.
            if(iZug>0) {
                if(myScript==null) {
                    GameObject myInaktivierbareObjekteGO = GameObject.Find("InaktivierbareObjekte");
                    myScript = myInaktivierbareObjekteGO.GetComponentInChildren<Inaktiv>();
                }
                myScript.MessageBox("Bitte erst Zug/Züge löschen!");
                return;
            }
            bAbbruch=false;
            bFertig = false;
            bAktive=true;
            iSchienenGelegt=0;
            GameObject myInaktivierbareObjekte = GameObject.Find("InaktivierbareObjekte");
            myScript = myInaktivierbareObjekte.GetComponentInChildren<Inaktiv>();
            if(!batch) {
                mySchienenMenue = myScript.GetObject("MenueSchienenLegen");
                myScript.activate("MenueSchienenLegen");
                if(mySchienenabbild==null) {
                    mySchienenabbild = this.transform.GetComponent<Schienenabbild>();
                }
                // The tip piece is taken by list index iNumSpitze, and its image is shown in the
                // menu.
                mySchienenabbild.MenueAktualisieren(mySchienenliste[iNumSpitze].SchieneBild);
            }
            // The cursor objects are created only once. On that first call the tip piece also
            // becomes the back link for the next piece and the forward link is cleared.
            if(myEmpty==null) {
                myEmpty= new GameObject();
                myEmpty.name="xxx2";
                myEmpty2= new GameObject();
                myEmpty2.name="xxx3";
                myEmpty2.SetActive(false);
                herkunftsSchiene = mySchienenliste[iNumSpitze];
                folgeSchiene=null;
                myTrans= myEmpty.transform;
            }
        }

        /// <summary>
        /// Closes the open end at myPos. It returns true only if an entry in offeneEnden lay within
        /// about 0.71 units (squared distance below 0.5) and was removed.
        /// </summary>
        public bool CloseEnde(Vector3 myPos)
        {
            // Starting ends are not removed but flagged del, which OpenEnde can undo. Only the
            // first match within range is flagged.
            for(int a = 0;a<offeneEndenAnfang.Count;a++) {
                if((offeneEndenAnfang[a].Ende-myPos).sqrMagnitude<0.5f) {
                    offeneEndenAnfang[a].del=true;
                    break;
                }
            }

            // Removes only the first matching open end; any further entries at the same spot stay.
            for(int zz = 0;zz < offeneEnden.Count;zz++) {
                if(offeneEnden[zz]!=null) {
                    if((offeneEnden[zz].Ende-myPos).sqrMagnitude<0.5f) {
                        try {
                            offeneEnden.RemoveAt(zz);
                        }
                        catch(ArgumentOutOfRangeException) {
                            myScript.MessageBox("Close Ende: Kann Index "+zz+" nicht entfernen");
                            return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Registers an open end at myPos belonging to piece nSchiene, together with the starting
        /// end it descends from (nSchieneOri, EndeOri). It returns false for a duplicate, for an
        /// unknown piece, or when no origin can be found; in the last case the entry is still
        /// added, with origin piece 0 and negative infinity as position.
        /// </summary>
        private bool OpenEnde(Vector3 myPos,int nSchiene)
        {
            bool bGefunden=true;
            // The very first entry is its own origin and the method returns true without any
            // search.
            if(offeneEnden==null) {
                iNumOffeneEnden++;
                offeneEnden = new List<OffeneEndenStruct> { new OffeneEndenStruct() { Ende = myPos, nSchiene=nSchiene,nSchieneOri=nSchiene,EndeOri=myPos,numEnde=iNumOffeneEnden } };
            }
            else {
                // Any listed end closer than 1 unit counts as the same end, so nothing is added.
                for(int zz =0;zz<offeneEnden.Count;zz++) {
                    if((offeneEnden[zz].Ende-myPos).magnitude<1f) {
                        return false;
                    }
                }
                bool myOri=false;
                // An end lying on a starting end is its own origin. Those starting ends are also
                // un-flagged as deleted, which skips the back-walk below.
                for(int zz = 0;zz < offeneEndenAnfang.Count;zz++) {
                    if((offeneEndenAnfang[zz].Ende-myPos).magnitude<1f) {
                        offeneEndenAnfang[zz].del=false;
                        myOri=true;
                    }
                }
                // The counter advances before the piece lookup, so a failed lookup still consumes
                // a number.
                iNumOffeneEnden++;
                Vector3 oEnde = myPos;
                int oNSchiene = nSchiene;
                SchienenStruct mySt = mySchienenliste.Find(myStr => myStr.iNumSchiene==nSchiene);
                if(mySt==null) {
                    Debug.Log("Schienenliste inkonsistent Anlage offenes Ende");
                    return false;
                }
                // Walks back toward piece 0. A forward-laid piece steps to its Herkunftsschiene; a
                // backward-laid piece steps to whichever of Folgeschiene1, then Folgeschiene2, has
                // the lower number.
                while(mySt.iNumSchiene!=0&&!myOri) {
                    int AltSchiene = mySt.iNumSchiene;
                    if(mySt.legerichtung==legerichtung.vorwaerts) {
                        mySt = mySt.Herkunftsschiene;
                    }
                    else {
                        // If neither forward link has a lower number, no way back exists and the
                        // origin is set to unknown.
                        SchienenStruct mySt2 = null;
                        int myNr = mySt.iNumSchiene;
                        mySt2 = mySt.Folgeschiene1;
                        bool myBool = false;
                        if(mySt2!=null) {
                            if(mySt2.iNumSchiene < myNr) {
                                myBool=true;
                            }
                        }
                        if(!myBool) {
                            mySt2 = mySt.Folgeschiene2;
                            if(mySt2.iNumSchiene < myNr) {
                                myBool=true;
                            }
                        }
                        if(!myBool) {
                            Debug.Log("OriOffenesEnde nicht gefunden. Schienennummer "+mySt.iNumSchiene);
                            oNSchiene=0;
                            oEnde = Vector3.negativeInfinity;
                            break;
                        }
                        mySt=mySt2;
                    }

                    // Starting ends are checked only where the number jumps instead of falling by
                    // one, or on reaching piece 0. For example a step from 3 to 2 is skipped,
                    // while a step from 7 to 3 checks for an undeleted starting end on piece 3.
                    if(AltSchiene!=mySt.iNumSchiene+1||mySt.iNumSchiene==0) {
                        for(int zz = 0;zz < offeneEndenAnfang.Count;zz++) {
                            if(!offeneEndenAnfang[zz].del) {
                                if(offeneEndenAnfang[zz].nSchiene==mySt.iNumSchiene) {
                                    oNSchiene=mySt.iNumSchiene;
                                    oEnde = offeneEndenAnfang[zz].Ende;
                                    myOri=true;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Also reached after the break above, so every failed search returns false.
                if(!myOri) {
                    Debug.Log("Fehler bei Anlage offenes Ende. Schienennummer: "+mySt.iNumSchiene);
                    oNSchiene=0;
                    oEnde = Vector3.negativeInfinity;
                    bGefunden=false;
                }
                // The entry is stored even when the search failed, carrying the unknown-origin
                // values.
                OffeneEndenStruct EintragOE = new OffeneEndenStruct() { Ende = myPos,nSchiene=nSchiene,numEnde=iNumOffeneEnden,nSchieneOri=oNSchiene,EndeOri=oEnde };
                offeneEnden.Add(EintragOE);
            }
            return bGefunden;
        }

        /// <summary>
        /// Counts registered trains. A non-null train increases iZug and null decreases it, never
        /// below zero; myZug always takes the argument, null included.
        /// </summary>
        public void EnterZug(GameObject zug)
        {
            myZug=zug;
            if(zug!=null) {
                iZug++;
            }
            else {
                if(iZug>0) {
                    iZug--;
                }
            }
        }

        /// <summary>
        /// Wraps an angle once into the range -180 (exclusive) to 180 (inclusive). For example 190
        /// becomes -170 and -180 becomes 180; inputs beyond ±540 stay outside the range after one
        /// wrap.
        /// </summary>
        private float justWinkel(float winkel)
        {
            if(winkel>180.0f) {
                winkel -= 360.0f;
            }
            else if(winkel<=-180.0f) { winkel+=360.0f; }
            return winkel;
        }

        /// <summary>
        /// Finds the struct by GameObject reference, so mySchiene must be the Schiene of a struct
        /// in mySchienenliste. vorwaerts selects which of the two direction flags is set.
        /// </summary>
        public void SetSignalMarker(GameObject mySchiene, bool vorwaerts, bool value)
        {
            SchienenStruct myStruct = mySchienenliste.Find(mySt => mySt.Schiene==mySchiene);
            if(vorwaerts) {
                myStruct.bHasSignalVorwaerts= value;
            }
            else {
                myStruct.bHasSignalRueckwaerts = value;
            }
        }

        public bool getSignalMarker(GameObject mySchiene,bool vorwaerts)
        {

            SchienenStruct myStruct = mySchienenliste.Find(mySt => mySt.Schiene==mySchiene);
            if(vorwaerts) {
                return myStruct.bHasSignalVorwaerts;
            }
            else {
                return myStruct.bHasSignalRueckwaerts;
            }
        }
        /// <summary>
        /// The post-decrement returns the value before lowering it, so successive calls give
        /// distinct negative numbers.
        /// </summary>
        public int getRestzugnummer()
        {
            return iRestzugNummer--;
        }

        public GameObject getBlock()
        {
            return myBlock;
        }
        /// <summary>
        /// Caches the Block component together with the object, so myBlockScript always matches
        /// myBlock after this call.
        /// </summary>
        public void setBlock(GameObject myBUeber)
        {
            myBlock=myBUeber;
            myBlockScript = myBlock.GetComponent<Block>();
        }
    }


    /// <summary>
    /// Record of one open end: its position and piece, the starting end and piece it traces back
    /// to, and its sequence number. The serialization constructor and GetObjectData use the same
    /// five key names, so a key must be renamed in both places together.
    /// </summary>
    [Serializable]
    public class OffeneEndenStruct
    {
        public Vector3 Ende;
        public int nSchiene;
        public Vector3 EndeOri;
        public int nSchieneOri;
        public int numEnde;

        public OffeneEndenStruct()
        {
        }

        public OffeneEndenStruct(SerializationInfo info,StreamingContext myContext)
        {
            Ende = (Vector3)info.GetValue("Ende",typeof(Vector3));
            nSchiene = (int)info.GetValue("nSchiene",typeof(int));
            EndeOri = (Vector3)info.GetValue("EndeOri",typeof(Vector3));
            nSchieneOri = (int)info.GetValue("nSchieneOri",typeof(int));
            numEnde = (int)info.GetValue("numEnde",typeof(int));
        }

        public void GetObjectData(SerializationInfo info,StreamingContext myContext)
        {
            info.AddValue("Ende",Ende);
            info.AddValue("nSchiene",nSchiene);
            info.AddValue("EndeOri",EndeOri);
            info.AddValue("nSchieneOri",nSchieneOri);
            info.AddValue("numEnde",numEnde);
        }

    }

    /// <summary>
    /// Record of a starting end. The del flag marks it as closed without removing it: CloseEnde
    /// sets it and OpenEnde clears it again, and OpenEnde's origin search skips flagged entries.
    /// </summary>
    [Serializable]
    public class OffeneEndenAnfangStruct
    {
        public Vector3 Ende;
        public int nSchiene;
        public int numEnde;
        public bool del;
        public OffeneEndenAnfangStruct()
        {
            del = false;
        }

        public OffeneEndenAnfangStruct(SerializationInfo info,StreamingContext myContext)
        {
            Ende = (Vector3)info.GetValue("Ende",typeof(Vector3));
            nSchiene = (int)info.GetValue("nSchiene",typeof(int));
            numEnde = (int)info.GetValue("numEnde",typeof(int));
            del = (bool)info.GetValue("del",typeof(bool));
        }

        public void GetObjectData(SerializationInfo info,StreamingContext myContext)
        {
            info.AddValue("Ende",Ende);
            info.AddValue("nSchiene",nSchiene);
            info.AddValue("numEnde",numEnde);
            info.AddValue("del",del);
        }

    }

    /// <summary>
    /// Same five fields and key names as OffeneEndenStruct, read and written by the same pattern.
    /// </summary>
    public class GeschlosseneEndenStruct
    {
        public Vector3 Ende;
        public int nSchiene;
        public Vector3 EndeOri;
        public int nSchieneOri;
        public int numEnde;

        public GeschlosseneEndenStruct()
        {
        }

        public GeschlosseneEndenStruct(SerializationInfo info,StreamingContext myContext)
        {
            Ende = (Vector3)info.GetValue("Ende",typeof(Vector3));
            nSchiene = (int)info.GetValue("nSchiene",typeof(int));
            EndeOri = (Vector3)info.GetValue("EndeOri",typeof(Vector3));
            nSchieneOri = (int)info.GetValue("nSchieneOri",typeof(int));
            numEnde = (int)info.GetValue("numEnde",typeof(int));
        }

        public void GetObjectData(SerializationInfo info,StreamingContext myContext)
        {
            info.AddValue("Ende",Ende);
            info.AddValue("nSchiene",nSchiene);
            info.AddValue("EndeOri",EndeOri);
            info.AddValue("nSchieneOri",nSchieneOri);
            info.AddValue("numEnde",numEnde);
        }

    }

    /// <summary>
    /// One node of the track graph. The three link fields point to neighbouring nodes, and ende1 to
    /// ende3 record whether the matching end is open, connected or absent.
    /// </summary>
    [Serializable]
    public class SchienenStruct
    {
        public int iNumSchiene;
        public GameObject Schiene;
        public GameObject SchieneBild;
        /// <summary>
        /// The links reference other list entries directly, so the graph can contain cycles, and
        /// serializing a node also serializes the nodes it links to.
        /// </summary>
        public SchienenStruct Herkunftsschiene;
        public SchienenStruct Folgeschiene1;
        public SchienenStruct Folgeschiene2;
        public GameObject emptySchiene;
        public endeTyp ende1;
        public endeTyp ende2;
        public endeTyp ende3;
        public legerichtung legerichtung;
        public bool bHasSignalVorwaerts;
        public bool bHasSignalRueckwaerts;
        /// <summary>
        /// Defaults describe a plain piece laid forward: two open ends, no third end, and no
        /// signals in either direction.
        /// </summary>
        public SchienenStruct()
        {
            ende1 = endeTyp.offen;
            ende2 = endeTyp.offen;
            ende3 = endeTyp.nichtVorhanden;
            legerichtung = legerichtung.vorwaerts;
            bHasSignalVorwaerts= false;
            bHasSignalRueckwaerts= false;
        }
        /// <summary>
        /// iNumSchiene is read with GetInt32 and everything else with GetValue. The key names must
        /// match those written in GetObjectData.
        /// </summary>
        public SchienenStruct(SerializationInfo info,StreamingContext myContext)
        {
            iNumSchiene = info.GetInt32("iNumSchiene");
            Schiene = (GameObject)info.GetValue("Schiene",typeof(GameObject));
            SchieneBild = (GameObject)info.GetValue("SchieneBild",typeof(GameObject));
            Herkunftsschiene = (SchienenStruct)info.GetValue("Herkunftsschiene",typeof(SchienenStruct));
            Folgeschiene1 = (SchienenStruct)info.GetValue("Folgeschiene1",typeof(SchienenStruct));
            Folgeschiene2 = (SchienenStruct)info.GetValue("Folgeschiene2",typeof(SchienenStruct));
            emptySchiene = (GameObject)info.GetValue("emptySchiene",typeof(GameObject));
            ende1 = (endeTyp)info.GetValue("ende1",typeof(endeTyp));
            ende2 = (endeTyp)info.GetValue("ende2",typeof(endeTyp));
            ende3 = (endeTyp)info.GetValue("ende3",typeof(endeTyp));
            legerichtung = (legerichtung)info.GetValue("legerichtung",typeof(legerichtung));
            bHasSignalVorwaerts = (bool)info.GetValue("bHasSignalVorwaerts",typeof(bool));
            bHasSignalRueckwaerts = (bool)info.GetValue("bHasSignalRueckwaerts",typeof(bool));
        }
        public void GetObjectData(SerializationInfo info,StreamingContext myContext)
        {
            info.AddValue("iNumSchiene",iNumSchiene);
            info.AddValue("Schiene",Schiene);
            info.AddValue("SchieneBild",SchieneBild);
            info.AddValue("Herkunftsschiene",Herkunftsschiene);
            info.AddValue("Folgeschiene1",Folgeschiene1);
            info.AddValue("Folgeschiene2",Folgeschiene2);
            info.AddValue("emptySchiene",emptySchiene);
            info.AddValue("ende1",ende1);
            info.AddValue("ende2",ende2);
            info.AddValue("ende3",ende3);
            info.AddValue("legerichtung",legerichtung);
            info.AddValue("bHasSignalVorwaerts",bHasSignalVorwaerts);
            info.AddValue("bHasSignalRueckwaerts",bHasSignalRueckwaerts);
        }
    }
}
