/*
 * Creates and sets up a grid-based plate object when it starts, either interactively or from a
 * Batch record, and provides helpers for sizing it and finding its grid value. Start looks up
 * shared scene objects (InaktivierbareObjekte, Vorlagen, the Stillstandskamera with its Raster and
 * DalvoZo components) and chooses a parent. It then takes one of two paths. The interactive path
 * checks for space, sets thickness from the grid value, optionally fits the size with
 * GroesseEinpassen and hooks up the menu. The batch path reads scale, flags, rotation, position
 * and parent path from the record and re-links neighbours with sweep tests. OnGUI repeats the dock
 * checks at intervals while the plate is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;


namespace RasterObjekte 
{
    public partial class Bauplatte : MonoBehaviour
    {
        /// <summary>
        /// Set at the end of Start; when already true, Start neither selects the plate nor removes
        /// its menu.
        /// </summary>
        public bool isAngelaufen;
        public bool isBasis;
        public bool hasRigid;
        public bool bWandNord;
        public bool bWandSued;
        public bool bWandOst;
        public bool bWandWest;
        public bool isInContainer;
        public bool bZusammenVerschieben;
        public bool hasDach;
        public bool batch;
        public bool isInHaus;

        public bool isFirst;
        public ObjektBedienung myObjektBedienung;
        public GameObject myButtonBauplatteObjektG;
        public bool bBefehlDockVert;
        public bool bFundament;
        bool isFestAlt;
        public bool bCopy;
        public bool bZeiger;
        public bool bEinpassen;
        public bool bAufsetzen;
        public bool bAufsetzenInHaus;
        bool bWandNordAlt;
        bool bWandNordSpAlt;
        bool bWandSuedAlt;
        bool bWandSuedSpAlt;
        bool bWandOstAlt;
        bool bWandOstSpAlt;
        bool bWandWestAlt;
        bool bWandWestSpAlt;
        /// <summary>
        /// Cleared in Start; the batch path restores each one from the record, and each true flag
        /// starts a sweep in that direction to re-link a neighbour.
        /// </summary>
        public bool bLinkNorden;
        public bool bLinkSueden;
        public bool bLinkOsten;
        public bool bLinkWesten;
        bool bLinkNordenAlt;
        bool bLinkSuedenAlt;
        bool bLinkOstenAlt;
        bool bLinkWestenAlt;
        bool bDockHor;
        bool bDockVert;

        GameObject myInactive;
        Inaktiv myInactiveScript;
        Batch myBatchScript;
        GameObject myVorlagen;
        GameObject myMenueBauplatte, myMenueBauplatteBearbeiten;
        Raster myRaster;
        GameObject myStillstandskamera;
        DalvoZo myStillstandsScript;
        Rigidbody myRigid;
        /// <summary>
        /// Results of the most recent batch link sweep; overwritten by each direction in turn.
        /// </summary>
        RaycastHit[] hitInfo;
        /// <summary>
        /// bCallback gates the periodic dock checks in OnGUI and is reset in Start; bGrav comes
        /// from the record's "Gravitation" entry, and when false OnGUI removes the rigidbody.
        /// </summary>
        bool bCallback, bGrav;
        /// <summary>
        /// When set before Start runs, Start returns at once and none of the setup below happens.
        /// </summary>
        public bool bFortsetzen;
        GameObject myBauplatteGefunden;
        Bauplatte myBauplScript;
        Button myButtonHochAndocken, myButtonHochVerschieben,  myButtonHochKameraDrehen;
        Button myButtonRunterAndocken, myButtonRunterVerschieben,  myButtonRunterKameraDrehen;
        Button myButtonLinksMinus, myButtonLinksPlus, myButtonLinksDock, myButtonLinksVerschieben, myButtonLinksKameraDrehen;
        Button myButtonRechtsMinus, myButtonRechtsPlus, myButtonRechtsDock, myButtonRechtsVerschieben, myButtonRechtsKameraDrehen;
        Button myButtonVorneMinus, myButtonVornePlus, myButtonVorneDock, myButtonVorneVerschieben, myButtonVorneKameraDrehen;
        Button myButtonHintenMinus, myButtonHintenPlus, myButtonHintenDock, myButtonHintenVerschieben, myButtonHintenKameraDrehen;
        Button myButtonFertig, myButtonAllesLoeschen, myButtonDrehen90;

        Button myButtonPlus, myButtonMinus, myButtonMehr;
        Toggle myToggleGrav;
        InputField myLaenge, myBreite, myDicke;
        InputField myRasterWert;
        GameObject myMultiplikator, myGruppeDrehen;
        Button myButtonMult;
        Text myMultiplikatorText;
        Button myButtonWinkelPlus, myButtonWinkelMinus;
        Text myTextWertWinkel;
        GameObject instObj;
        GameObject myContainerTemplate;
        int myRasterAlt;
        bool bGravAlt;
        matTyp matAlt;
        MatScript myMatScript;
        /// <summary>
        /// Read from the batch record; a nonzero value on a plate that is not bFundament makes
        /// Start rebuild the parent path and re-parent the plate.
        /// </summary>
        int IdBasis;
        
        Button myButtonMenue, myButtonTreppeAuswaehlen, myButtonBauplatteAndocken, myButtonBauplatteAndockenV;
        Button myButtonTeilLoeschen, myButtonContainerLoeschen, myButtonMalen, myButtonNeu, myButtonBauplatteEinpassen;
        Button myButtonTreppeNeu, myButtonLampeNeu, myButtonWandNeu, myButtonDachNeu, myButtonBaumNeu, myButtonStrauchNeu;
        Button myButtonBlumeNeu, myButtonKugelgeneratorNeu, myButtonHausNeu, myButtonSchienensystemNeu;
        bool bMenueToggle;
        List<string> myListTag;
        Auswahl myAuswahl;
        bool bMod;
        RaycastHit[] myHitArray;
        RaycastHit myHitInfo;

        /// <summary>
        /// Holds mRaster while GroesseEinpassen works on grid 1; it is written back at the end of
        /// that method.
        /// </summary>
        int mRasterAlt;

        /// <summary>
        /// True while OnGUI waits for bZaehler to run down; the dock checks run only while it is
        /// false.
        /// </summary>
        bool bFlusssteuerung;

        bool bDiffYGesetzt;

        public int iSichtbarkeitslevel;

        List<DalvoZo.myLookSort> myTestList;
        bool bToggleMehr;
        GameObject myCube;
        bool bDebugE, bDebugSp;

        GameObject gruppeNeu;
        bool bToggleNeu;
        Lampe myLampeScript;
        Wand myWandScript;
        bool myToggleHaeuser, myToggleSchienen;
        GameObject myGame, myEmpty4;
        GameObject myBauplatteTemplate;
        bool bAndock, bAenderung, bGeaendert;
        int iDalt;
        GameObject myContainer;
        Container myContainerScript;
        bool bDoppelaufrufsperre;

        bool bAufrufObjektbedienung, bAufrufStillstandsscript;

        public bool bToggleFortsetzen;
        GameObject bau1Stopf, bau2Stopf, bau3Stopf, bau4Stopf;
        Flusssteuerung myFlusssteuerung;
        bool bUntermenueMalenAktiviert;
        malen myMalen;
        Button myButtonBearbeiten;
        GameObject myUntermenueMalen;
        int iCounter;
        float winkelWert;
        bool bBodenFaellt;
        GameObject myBauplatteAufruf;
        bool bIsRuhig, bRigidActive;
        int iDurchlaufzaehler;
        bool bGefunden;
        RaycastHit[] myHits;
        public bool bBewegungWirdUeberwacht;

        GameObject myUntermenueHaeuser;
        Button myButtonHaus1, myButtonHausRumpf, myButtonBurg, myButtonKapelle, myButtonHaeuserAbbruch;
        LadenSpeichern meinLadenSpeichern;
        GameObject myUntermenueSchienen;
        Button myButtonGeradeSchieneAnlegen, myButtonGebogeneSchieneAnlegen, myButtonSchienenbauFortsetzen, myButtonSchienensystemAbbruch;
        GameObject myEmptySchiene, mySchiene;
        float myPosUntenMin, myPosObenMax, myPosFrontMax, myPosBackMax, myPosRightMax, myPosLeftMax;
        void Start()
        {
            // A continued plate keeps its existing state, so neither the lookups nor the parenting
            // below run.
            if (bFortsetzen)
            {
                return;
            }
            myBauplatteGefunden = null;
            myBauplScript = null;

            // The results of these lookups are used without null checks, so the named objects must
            // exist and be active when Start runs.
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myVorlagen = GameObject.Find("Vorlagen");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();
            bMenueToggle = false;
            bCallback = false;
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;

            myRaster = myStillstandskamera.GetComponent<Raster>();
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
            myStillstandsScript.getAuswahl(ref myAuswahl);
            this.gameObject.name = "Bauplatte" + myInactiveScript.GetBauplatteNummer();
            instObj = GameObject.Find("InstObjekte");
            myContainerTemplate = myVorlagen.transform.Find("Hausteile/EmptyContainer").gameObject;
            // persistMat runs before any scale or parent change below.
            this.gameObject.GetComponent<MatScript>().persistMat();
            GameObject myGruppe;
            myGruppe = myInactiveScript.GetActGruppe();

            // All four links start cleared; only the batch branch sets them again from the record.
            bLinkNorden = false;
            bLinkSueden = false;
            bLinkOsten = false;
            bLinkWesten = false;
           
            hasRigid = true;
            // Foundation plates and plates already placed inside a house keep their current
            // parent.
            if (!bFundament && !bAufsetzenInHaus)
            {
                bool myBearbeiten = false;
                // Int32.MaxValue in IdInnenausbau is treated as "no house"; any other id places
                // the plate under that object's Innenausbau child and skips the group parenting.
                if (batch)
                {
                    int iHausId = myBatchScript.getAttributInt("IdInnenausbau");
                    if (!iHausId.Equals(Int32.MaxValue))
                    {
                        GameObject myGO = myBatchScript.getGOSuchenAlt(iHausId);
                        this.gameObject.transform.SetParent(myGO.transform.Find("Innenausbau"));
                        bAufsetzenInHaus = true;
                        myBearbeiten = true;
                    }
                }
                if (!myBearbeiten)
                {
                    // With no active group the plate goes directly under InstObjekte; otherwise it
                    // goes under InstObjekte/Gruppen/<group name>.
                    if (myGruppe == null)
                    {
                        this.gameObject.transform.SetParent(instObj.transform);
                    }
                    else
                    {
                        // Creation inside a rotated group is aborted: a message is shown, any
                        // ObjektBedienung is released and cleared, and the plate is destroyed;
                        // return stops the rest of Start.
                        if (myStillstandsScript.getRotation(myGruppe))
                        {
                            myInactiveScript.MessageBox("Bauplatte kann in gedrehter Umgebung nicht angelegt werden. Bitte Drehung von Haus oder Gruppe zurücksetzten");
                            if (myObjektBedienung != null)
                            {
                                myObjektBedienung.OnButtonMouseRelPressed(); myObjektBedienung = null;
                            }
                            GameObject.Destroy(this.gameObject); return;
                        }
                        GameObject myGruppeObjekte = instObj.transform.Find("Gruppen/" + myGruppe.name).gameObject;
                        this.gameObject.transform.SetParent(myGruppeObjekte.transform);
                    }
                }
            }
            // The rigidbody is fetched here, before the space check and before the batch sweeps,
            // which both use myRigid.
            myRigidGet(true);
            if (!batch)
            {
                // Same abort pattern as for a rotated group: message, release ObjektBedienung,
                // destroy, return.
                if (!maximalGroessePruefen())
                {
                    myInactiveScript.MessageBox("An Zielposition kein Platz für Bauplatte");
                    if (myObjektBedienung != null)
                    {
                        myObjektBedienung.OnButtonMouseRelPressed(); myObjektBedienung = null;
                    }
                    GameObject.Destroy(this.gameObject); return;
                }
                // Thickness is half the grid value, so grid 4 gives a y scale of 2; bZeiger plates
                // keep their current y scale.
                int iRaster = GetRasterBauplatte();
                if (!bZeiger)
                {
                    thickness = iRaster / 2f;
                    this.transform.localScale = new Vector3(this.transform.localScale.x, thickness, this.transform.localScale.z);
                }
                if (bEinpassen)
                {
                    GroesseEinpassen();
                }
                // mRaster keeps the grid used at creation; GetRasterBauplatte falls back to it
                // when its source reports -1.
                mRaster = iRaster;
                if (!bCopy)
                {
                    // When the Batch component reports a released position, the camera moves to
                    // the plate and Nachfahren45 gets an offset of five grid units against the
                    // camera's forward, for example length 10 at grid 2.
                    if (myBatchScript.setPosReleased())
                    {
                        myStillstandskamera.gameObject.transform.position = this.transform.position;
                        myStillstandsScript.Nachfahren45(-mRaster * 5 * myStillstandskamera.transform.forward);
                    }
                }
                // A fresh plate that is not a vertical-dock command becomes selected and gets its
                // menu and buttons; otherwise it is deselected, and its menu is removed only if it
                // had not started before.
                if (!isAngelaufen && !bBefehlDockVert)
                {
                    bAusgewaehlt = true;
                    BauplattenmenueEinhaengen();
                    KnopffreigabeAktualisieren(2f);
                }
                else
                {
                    bAusgewaehlt = false;
                    if (!isAngelaufen)
                    {
                        BauplattenmenueLoeschen();
                    }
                }
            }
            else
            {
                Quaternion myRotation = Quaternion.identity;
                if (myBatchScript.getRotation(ref myRotation))
                {
                    this.transform.rotation = myRotation;
                }

                // Raster and IdBasis come from the record; Breite, Dicke and Laenge become the x,
                // y and z scale further down.
                int iSet = myBatchScript.getParameterInt("Raster"); mRaster = iSet;
                iSet = myBatchScript.getParameterInt("IdBasis"); IdBasis = iSet;
                float f = myBatchScript.getParameterFloat("Breite");
                float d = myBatchScript.getParameterFloat("Dicke");
                float l = myBatchScript.getParameterFloat("Laenge");
                myBatchScript.getParameterBoolRef("Gravitation", ref bGrav);
                myBatchScript.getParameterBoolRef("isBasis", ref isBasis);
                myBatchScript.getParameterBoolRef("isInContainer", ref isInContainer);
                myBatchScript.getParameterBoolRef("isInHaus", ref isInHaus);
                myBatchScript.getParameterBoolRef("isFest", ref isFest);

                string myPath = myBatchScript.getParameterString("Pfad");
                // The recorded path is first updated with the old base id or, for copies, with the
                // copy id before it is used to find the parent.
                if ((IdBasis != 0) && (!bFundament))
                {
                    if (!bCopy)
                    {
                        myPath = myBatchScript.PfadAktualisierenAlt(myPath, IdBasis);
                    }
                    else
                    {
                        myPath = myBatchScript.PfadAktualisierenNeuC(myPath, myBatchScript.getIdCopy());
                    }
                    string[] sPaths = myPath.Split('/');
                    // Cuts off the last two segments and their two slashes. For example,
                    // "InstObjekte/Haus1/Etage1/Bauplatte3" (35 characters) loses 10 + 6 + 2 = 18
                    // characters and leaves "InstObjekte/Haus1". The path needs at least two
                    // segments.
                    myPath = myPath.Remove(myPath.Length - sPaths[sPaths.GetLength(0) - 1].Length - sPaths[sPaths.GetLength(0) - 2].Length - 2);

                    GameObject myGOObj = GameObject.Find(myPath);
                    // When the copy offset is larger than 0.1, the path is rebuilt: for each index
                    // it takes the segment from the base object's current path where that path is
                    // long enough, and otherwise the segment from the recorded path.
                    if (pDiffCopy.magnitude > 0.1f)
                    {
                        if (!bCopy)
                        {
                            myGOObj = myBatchScript.getGOSuchenAlt(IdBasis);
                        }
                        else
                        {
                            myGOObj = myBatchScript.getGOSuchenNeu(myBatchScript.getIdCopy());
                        }
                        string[] sPathsNeu;
                        sPathsNeu = myBatchScript.getPfadname(myGOObj).Split('/');
                        string sPathNeu = sPathsNeu[0];

                        for (int i = 1; i < sPaths.GetLength(0) - 2; i++)
                        {
                            if (i < sPathsNeu.GetLength(0))
                            {
                                sPathNeu = sPathNeu + "/" + sPathsNeu[i];
                            }
                            else
                            {
                                sPathNeu = sPathNeu + "/" + sPaths[i];
                            }
                        }
                        myPath = sPathNeu;
                        myGOObj = GameObject.Find(myPath);
                        if (myGOObj == null)
                        {
                            // A rebuilt path that finds nothing is shown as a message; myGOObj
                            // stays null, so the re-parenting steps below are skipped.
                            myInactiveScript.MessageBox(myPath);
                        }
                    }
                    // The first child whose name contains "Decke" becomes the parent target
                    // instead of the found object.
                    if (myGOObj != null)
                    {
                        for (int i = 0; i < myGOObj.transform.childCount; i++)
                        {
                            if (myGOObj.transform.GetChild(i).name.Contains("Decke"))
                            {
                                myGOObj = myGOObj.transform.GetChild(i).gameObject; break;
                            }
                        }
                    }

                    // Outside the foundation, a plate in a house without a ceiling object gets a
                    // fresh "Decke<n>" under its storey. This is skipped when no parent object
                    // was found.
                    if ((myGOObj != null) && (sPaths[sPaths.Length - 2] != "Fundament") && (sPaths[sPaths.Length - 3] != "Fundament") && (!myGOObj.name.Contains("Decke")) && isInHaus)
                    {
                        isFest = false;
                        GameObject myGOEtage = myGOObj;
                        GameObject myGOEmpty = GameObject.Instantiate(myVorlagen.transform.Find("Hausteile/EmptyDecke").gameObject);
                        Etage myEtageScript = myGOEtage.GetComponent<Etage>();
                        myGOEmpty.name = "Decke" + myEtageScript.EtagenNummer.ToString();
                        myGOEmpty.transform.SetParent(myGOEtage.transform);
                        myGOEmpty.transform.localPosition = Vector3.zero;
                        myGOEmpty.SetActive(true);
                        myGOObj = myGOEmpty;
                        Vector3 myPos = this.gameObject.transform.position;
                        this.gameObject.transform.SetParent(myGOObj.transform);
                        this.gameObject.transform.position = myPos;
                        // The Decken object is searched four parent levels above the plate. The
                        // link path is built by walking up to InstObjekte, for example
                        // "InstObjekte/.../Decke2/Bauplatte5". The walk needs InstObjekte among
                        // the plate's ancestors.
                        LLink myLinkDecken = this.gameObject.transform.parent.parent.parent.parent.Find("Decken").GetComponent<LLink>();
                        GameObject curTrans = this.gameObject;
                        string s = "";
                        while (curTrans.name != "InstObjekte")
                        {
                            s = "/" + curTrans.name + s;
                            curTrans = curTrans.transform.parent.gameObject;
                        }
                        myLinkDecken.makeLink("InstObjekte" + s, lTyp.isDecke);
                    }
                    // Container parents: an existing first child named "Container…" is reused, and
                    // otherwise ContainerAnlegenVert supplies one; the plate's world position is
                    // kept across the re-parenting.
                    if ((myGOObj != null) && sPaths[sPaths.GetLength(0) - 2].Contains("Container"))
                    {
                        GameObject myCO = GameObject.Find(myPath).transform.GetChild(0).gameObject;
                        if (myCO.name.StartsWith("Container"))
                        {
                            myGOObj = myCO;
                        }
                        else
                        {
                            myGOObj = ContainerAnlegenVert(myPath);
                        }
                        Vector3 myPos = this.gameObject.transform.position;
                        this.gameObject.transform.SetParent(myGOObj.transform);
                        this.gameObject.transform.position = myPos;
                    }
                }
                
                myBatchScript.getParameterBoolRef("bWandNord", ref bWandNord);
                myBatchScript.getParameterBoolRef("bWandSued", ref bWandSued);
                myBatchScript.getParameterBoolRef("bWandOst", ref bWandOst);
                myBatchScript.getParameterBoolRef("bWandWest", ref bWandWest);
                
                // The record position plus the copy offset is applied through the rigidbody's
                // transform when there is one, and through the plate's own transform otherwise.
                if (myRigid != null)
                {
                    myRigid.transform.position = myBatchScript.getPosition() + pDiffCopy;
                }
                else
                {
                    this.gameObject.transform.position = myBatchScript.getPosition() + pDiffCopy;
                }
                Quaternion myQuaternion = Quaternion.identity;
                if (myBatchScript.getRotation(ref myQuaternion))
                {
                    this.gameObject.transform.rotation = myQuaternion;
                }
                this.gameObject.transform.localScale = new Vector3(f, d, l);
                thickness = d;
                myBatchScript.getParameterBoolRef("LinkNorden", ref bLinkNorden);
                myBatchScript.getParameterBoolRef("LinkSueden", ref bLinkSueden);
                myBatchScript.getParameterBoolRef("LinkOsten", ref bLinkOsten);
                myBatchScript.getParameterBoolRef("LinkWesten", ref bLinkWesten);
                // The rigidbody is moved 0.1 back against the sweep direction, swept for half its
                // depth plus 0.2 and then moved back, so a neighbour touching the face is still
                // hit; z scale 4 gives a sweep of 2.2. SweepTestAll returns hits in no guaranteed
                // order; a Bauplatte hit is linked and corrected only if it is nearer than the
                // last accepted one and testFremdbauplatte returns false for it.
                if(bLinkNorden)
                {
                    float fMin = 2000f;
                    myRigid.position = myRigid.position - 0.1f * Vector3.forward;
                    hitInfo = myRigid.SweepTestAll(Vector3.forward, myRigid.gameObject.transform.localScale.z / 2f + 0.1f + 0.1f);
                    myRigid.position = myRigid.position + 0.1f * Vector3.forward;
                    foreach (var myHit in hitInfo)
                    {
                        if (myHit.collider.gameObject.tag == "Bauplatte")
                        {
                            if (myHit.distance < fMin)
                            {
                                if (!testFremdbauplatte(myHit.collider.gameObject.transform))
                                {
                                    fMin = myHit.distance;
                                    linkNorden(myHit.collider.gameObject);
                                    dockKorrigieren(myHit);
                                }
                            }
                        }
                    }
                }
                // Same sweep toward +x, using half the x scale.
                if(bLinkOsten)
                {
                    float fMin = 2000f;
                    myRigid.position = myRigid.position - 0.1f * Vector3.right;
                    hitInfo = myRigid.SweepTestAll(Vector3.right, myRigid.gameObject.transform.localScale.x / 2f + 0.1f + 0.1f);
                    myRigid.position = myRigid.position + 0.1f * Vector3.right;
                    foreach (var myHit in hitInfo)
                    {
                        if (myHit.collider.gameObject.tag == "Bauplatte")
                        {
                            if (myHit.distance < fMin)
                            {
                                if (!testFremdbauplatte(myHit.collider.gameObject.transform))
                                {
                                    fMin = myHit.distance;
                                    linkOsten(myHit.collider.gameObject);
                                    dockKorrigieren(myHit);
                                }
                            }
                        }
                    }
                }
                // Same sweep toward -z, starting 0.1 in front of the plate.
                if(bLinkSueden)
                {
                    float fMin = 2000f;
                    myRigid.position = myRigid.position + 0.1f * Vector3.forward;
                    hitInfo = myRigid.SweepTestAll(-Vector3.forward, myRigid.gameObject.transform.localScale.z / 2f + 0.1f + 0.1f);
                    myRigid.position = myRigid.position - 0.1f * Vector3.forward;
                    foreach (var myHit in hitInfo)
                    {
                        if (myHit.collider.gameObject.tag == "Bauplatte")
                        {
                            if (myHit.distance < fMin)
                            {
                                if (!testFremdbauplatte(myHit.collider.gameObject.transform))
                                {
                                    fMin = myHit.distance;
                                    linkSueden(myHit.collider.gameObject);
                                    dockKorrigieren(myHit);
                                }
                            }
                        }
                    }
                }
                // Same sweep toward -x, starting 0.1 to the right of the plate.
                if(bLinkWesten)
                {
                    float fMin = 2000f;
                    myRigid.position = myRigid.position + 0.1f * Vector3.right;
                    hitInfo = myRigid.SweepTestAll(-Vector3.right, myRigid.gameObject.transform.localScale.x / 2f + 0.1f + 0.1f);
                    myRigid.position = myRigid.position - 0.1f * Vector3.right;
                    foreach (var myHit in hitInfo)
                    {
                        if (myHit.collider.gameObject.tag == "Bauplatte")
                        {
                            if (myHit.distance < fMin)
                            {
                                if (!testFremdbauplatte(myHit.collider.gameObject.transform))
                                {
                                    fMin = myHit.distance;
                                    linkWesten(myHit.collider.gameObject);
                                    dockKorrigieren(myHit);
                                }
                            }
                        }
                    }
                }

                // Base, container, house and fixed plates lose their rigidbody; base and fixed
                // plates also lose gravity, so the container rigidbody below is only fetched for
                // non-base container plates that still have gravity.
                if ((isBasis || isInContainer || isInHaus || isFest))
                {
                    myRigidDel(); if (isBasis || isFest) { bGrav = false; }
                }

                if((isInContainer) && (!isBasis) && (bGrav))
                {
                    myContainerRigidGet();
                }
            }
            // Marks setup as done; the branch below runs at most one follow-up action, and the
            // pointer is destroyed in every case that reaches this point.
            isAngelaufen = true;
         
            // A vertical-dock command docks with dockVert(0), finishes through
            // OnButtonFertigPressed(true) and clears its flag; batch plates without other flags
            // only finish.
            if (bBefehlDockVert)
            {
                dockVert(0);
                OnButtonFertigPressed(true);
                bBefehlDockVert = false;
            }
            else if (bEinpassen)
            {
                bEinpassen = false;
            }
            else if (bAufsetzen)
            {
                bAufsetzen = false;
            }
            else if (batch)
            {
                OnButtonFertigPressed(true);
            }
            myStillstandsScript.destroyZeiger();
        }
        /// <summary>
        /// Returns false, meaning "same context, may be linked", when both plates sit directly
        /// under InstObjekte, when both share the same Gruppe-prefixed parent, or when walking both
        /// parent chains in step (at most 10 levels) reaches a Haus-prefixed ancestor on the hit
        /// side with the same name at the same depth on this side. Example: both under
        /// Haus2/Etage1/Decke1 give false at the third step. Different depths below the house
        /// return true.
        /// </summary>
        bool testFremdbauplatte(Transform myTrans)
        {
            if (myTrans.parent.name == "InstObjekte" && myRigid.transform.parent.name == "InstObjekte")
            {
                return false;
            }
            if (myTrans.parent.name.StartsWith("Gruppe") && myTrans.parent.name == myRigid.transform.parent.name)
            {
                return false;
            }
            Transform myP1 = myTrans.parent;
            Transform myP2 = myRigid.transform.parent;
            for (int i = 0; i < 10; i++)
            {
                if (myP1 == null || myP2 == null)
                {
                    break;
                }
                if (myP1.name.StartsWith("Haus"))
                {
                    if (myP2.name == myP1.name)
                    {
                        return false;
                    }
                    break;
                }
                myP1 = myP1.parent;
                myP2 = myP2.parent;
            }
            return true;
        }
        /// <summary>
        /// Fits the plate to free space. It switches to grid 1, pushes that grid to DalvoZo and
        /// ObjektBedienung, and sweeps a kinematic helper box at the plate's pose (x = grid, z =
        /// half length) along its right and forward axes. It then resizes and recentres the plate
        /// from the nearest hits and finally restores the grid. The plate is lifted 0.1 and the
        /// Stillstandskamera is inactive while the sweeps run.
        /// </summary>
        void GroesseEinpassen()
        {
            mRasterAlt = mRaster;
            mRaster = 1;
            float myHalfLength = this.transform.localScale.z / 2f;
            float myLL = myHalfLength;
            float myLR = myHalfLength;
            float myHalfWidth = this.transform.localScale.x / 2f;
            float myWW = myHalfWidth;
            float myWR = myHalfWidth;

            GameObject myHilf = new GameObject();
            Transform myTrans2Bauplatte = myHilf.transform;
            myTrans2Bauplatte.name = "myTrans2Bauplatte";
            myTrans2Bauplatte.gameObject.SetActive(true);
            myStillstandskamera.SetActive(false);

            myTrans2Bauplatte.localScale = new Vector3(mRaster, this.transform.localScale.y, this.transform.localScale.z / 2f);
            myTrans2Bauplatte.position = this.transform.position;
            myTrans2Bauplatte.rotation = this.transform.rotation;

            myTrans2Bauplatte.gameObject.AddComponent<BoxCollider>();
            myTrans2Bauplatte.gameObject.AddComponent<Rigidbody>();
            Rigidbody myRigid2 = myTrans2Bauplatte.gameObject.GetComponent<Rigidbody>();
            myRigid2.isKinematic = true;
            myStillstandsScript.SetRasterBauplatte(mRaster);
            if (myObjektBedienung != null)
            {
                myObjektBedienung.GetComponent<ObjektBedienung>().SetRasterBauplatte(mRaster);
            }
            this.transform.position = this.transform.position + 0.1f * Vector3.up;
            // A hit gives a half-extent of hit distance plus 0.5 in grid units; no hit keeps the
            // half length. Example: z scale 10 gives half 5. A right hit at 2.5 gives myLL 3 and
            // no left hit gives myLR 5.
            if (myRigid2.SweepTest(myTrans2Bauplatte.right, out myHitInfo, myHalfLength))
            {
                myLL = (myHitInfo.distance + 0.5f) / mRaster;
            }
            else
            {
                myLL = myLL / mRaster;
            }
            if (myRigid2.SweepTest(-myTrans2Bauplatte.right, out myHitInfo, myHalfLength))
            {
                myLR = (myHitInfo.distance + 0.5f) / mRaster;
            }
            else
            {
                myLR = myLR / mRaster;
            }
            myHalfLength = myHalfLength / mRaster;
            // Continuing the example: the shift is ToInt32(2·(3−5)) = −4, halved to −2, which
            // moves the plate 1 unit along −right. The new size is ToInt32(2·7.75) = 16
            // (Convert.ToInt32 rounds half to even), halved to 8, so the x scale becomes 8 and the
            // z scale becomes one grid.
            if ((Mathf.Abs(myLL - myHalfLength) > 0.01f) || (Mathf.Abs(myLR - myHalfLength) > 0.01f))
            {
                if (Mathf.Abs(myLL - myLR) > 0.01f)
                {
                    int myDeltaGanz = Convert.ToInt32(2 * (myLL - myLR));
                    float myDelta = myDeltaGanz / 2;
                    this.transform.position = this.transform.position + myDelta * mRaster / 2 * this.transform.right;
                }
                int myNeuL = Convert.ToInt32(2 * (myLL + myLR - 0.25f));
                myNeuL = myNeuL / 2;
                this.transform.localScale = new Vector3(myNeuL * mRaster, this.transform.localScale.y, mRaster);

            }
            this.transform.localScale = this.transform.localScale - 0.1f * Vector3.right;
            // A hit distance counts from the helper's face, half its depth in front of the centre.
            if(myRigid2.SweepTest(myTrans2Bauplatte.forward, out myHitInfo, myHalfWidth))
            {
                myWW = (myHitInfo.distance + myTrans2Bauplatte.localScale.z / 2f) / mRaster;
            }
            else
            {
                myWW = myWW / mRaster;
            }
            if(myRigid2.SweepTest(-myTrans2Bauplatte.forward, out myHitInfo, myHalfWidth))
            {
                myWR = (myHitInfo.distance + myTrans2Bauplatte.localScale.z / 2f) / mRaster;
            }
            else
            {
                myWR = myWR / mRaster;
            }
            this.transform.localScale = this.transform.localScale + 0.1f * Vector3.right;
            myHalfWidth = myHalfWidth / mRaster;
            // Example: myWW 2 and myWR 3 give a shift of ToInt32(−1.25) = −1, which moves the
            // plate 0.5 along −forward. The new size is ToInt32(2·5.1) = 10, halved to 5, which
            // becomes the z scale.
            if ((Mathf.Abs(myWW - myHalfWidth) > 0.01f) || (Mathf.Abs(myWR - myHalfWidth) > 0.01f))
            {
                if (Mathf.Abs(myWW - myWR) > 0.01f)
                {
                    int myDelta = Convert.ToInt32(myWW - myWR - 0.25f);
                    this.transform.position = this.transform.position + myDelta * mRaster / 2f * this.transform.forward;
                }
                
                int myNeuW = Convert.ToInt32(2 * (myWW + myWR + 0.1));
                myNeuW = myNeuW / 2;
                this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, myNeuW * mRaster);
            }
            else
            {
                // No obstacle on either side keeps the full original width, scaled back from grid
                // units.
                this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, (myHalfWidth + myHalfWidth) * mRaster);
            }
           
            // Undoes the temporary setup in order: lowers the plate, reactivates the camera,
            // destroys the helper and writes the saved grid back to DalvoZo, ObjektBedienung and
            // mRaster.
            this.transform.position = this.transform.position - 0.1f * Vector3.up;
            myStillstandskamera.SetActive(true);
            GameObject.Destroy(myHilf);
            GameObject.Destroy(myTrans2Bauplatte);
            myStillstandsScript.SetRasterBauplatte(mRasterAlt);
            if (myObjektBedienung != null)
            {
                myObjektBedienung.GetComponent<ObjektBedienung>().SetRasterBauplatte(mRasterAlt);
            }
            mRaster = mRasterAlt;

        }
        /// <summary>
        /// Picks the first child that has a Bauplatte component. If none has one, it uses the last
        /// child, and it passes null when there are no children. The choice is handed to
        /// getContainer.
        /// </summary>
        GameObject ContainerAnlegenVert(string myPath)
        {
            GameObject myGO = GameObject.Find(myPath);
            GameObject myFirst = null;
            for (int i = 0; i < myGO.transform.childCount; i++)
            {
                myFirst = myGO.transform.GetChild(i).gameObject;
                if (myFirst.GetComponent<Bauplatte>() != null)
                {
                    break;
                }
            }
            return getContainer(myFirst);
        }


        /// <summary>
        /// Runs only for a selected plate with bCallback set. It runs getDockVert and getDockHor,
        /// removes the rigidbody when there is no gravity, then blocks further checks until
        /// bZaehler, decremented on every OnGUI call, reaches 0 and is reset to 20. OnGUI can run
        /// several times per frame, so the interval counts calls, not frames.
        /// </summary>
        void OnGUI()
        {
            if (!bAusgewaehlt) return;
            if (bCallback)
            {
                if (!bFlusssteuerung)
                {
                    getDockVert();
                    getDockHor();
                    if (!bGrav)
                    {
                        myRigidDel();
                    }
                    bFlusssteuerung = true;
                }
                bZaehler--;
                if (bZaehler <= 0)
                {
                    bZaehler = 20;
                    bFlusssteuerung = false;
                }
            }
        }
        /// <summary>
        /// Returns the constant 2 whatever the plate's state.
        /// </summary>
        public int GetRasterEinpassen()
        {
            
            return 2;
        }

        /// <summary>
        /// The grid comes from ObjektBedienung when one is attached, otherwise from DalvoZo. The
        /// DalvoZo lookup is repeated here when this runs before Start has filled it in.
        /// </summary>
        public int GetRasterBauplatte()
        {
            int myR = 0;
            if (myObjektBedienung != null)
            {
                myR = myObjektBedienung.GetRasterBauplatte();
            }
            else
            {
                if (myStillstandsScript == null)
                {
                    
                    myInactive = GameObject.Find("InaktivierbareObjekte");
                    myInactiveScript = myInactive.GetComponent<Inaktiv>();
                    myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;
                    myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();

                }
                myR = myStillstandsScript.GetRasterBauplatte();
                

            }
            // A source value of -1 means no grid is set, so the creation grid mRaster is used; in
            // both cases the value chosen is also shown in myRasterWert when that field exists.
            if (myR == -1)
            {
                if (myRasterWert != null)
                {
                    myRasterWert.text = mRaster.ToString();
                }
                return mRaster;
            }
            if (myRasterWert != null)
            {
                myRasterWert.text = myR.ToString();
            }
            return myR;
        }
        /// <summary>
        /// Docks with argument 1, while the vertical-dock command in Start uses dockVert(0).
        /// </summary>
        private void OnButtonHochAndockenPressed()
        {
            dockVert(1);
        }
    }
}
