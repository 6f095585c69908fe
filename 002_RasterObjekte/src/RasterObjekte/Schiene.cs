/*
 * Controls one track piece in a Unity scene. Start and BatchChange look up scene helpers by name:
 * the "InaktivierbareObjekte" registry, the batch runner, the standstill camera and the parent
 * SchieneEmpty with its Schienenabbild. MenueSchieneEinhaengen connects the single shared
 * "MenueSchiene" menu to this instance, and MenueSchieneLoeschen disconnects it, so the two calls
 * must alternate. SignalAnlegen builds a signal from a template, registers it with the parent
 * track system, places it at one track end and adds a 2D icon. Outside batch mode the change is
 * recorded through BatchEintragen, and BatchChange replays such a record and ends the batch step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RasterObjekte
{
    public class Schiene : MonoBehaviour
    {

        /// <summary>
        /// When true at Start, the pending batch step is finished and the flag cleared.
        /// SignalAnlegen copies it into the new signal, and while it is true buttons stay untouched
        /// and nothing is recorded.
        /// </summary>
        public bool batch;
        public ObjektBedienung myObjektBedienung;
        public GameObject myObjektButton;
        /// <summary>
        /// End 1 position and yaw in degrees, where a backward signal is placed; ende2 and winkel2
        /// serve forward signals the same way.
        /// </summary>
        public Vector3 ende1;
        public float winkel1;
        public bool ori1;
        public Vector3 ende2;
        public float winkel2;
        public bool ori2;
        public Vector3 ende3;
        public float winkel3;
        public bool ori3;
        public float neigung;
        /// <summary>
        /// When true, SetBlickrichtung swaps the computed view direction, so the opposite panel is
        /// shown.
        /// </summary>
        public bool orientierung;
        public bool rueckwaerts;
        public bool links;
        public schieneTyp typSchiene;
        public schieneArt artSchiene = schieneArt.Anfang;
        public float laengeSchiene;
        public int iNumSchiene;
        public int mySuchNummer = -1;
        public int myKreisSuchnummer = -1;
        /// <summary>
        /// Must be assigned before MenueSchieneEinhaengen, which calls GetComponent on it directly;
        /// its Block's iFahrwegnummer decides whether the route-delete button is usable.
        /// </summary>
        public GameObject myBlock;
        public bool bSperreAnschluss1;
        public bool bSperreAnschluss2;
        public bool bSperreAnschluss1Kreis;
        public bool bSperreAnschluss2Kreis;
        public int iFahrwegnummer;
        /// <summary>
        /// Cached by Update; while no MeshCollider exists, Update repeats the lookup every frame.
        /// </summary>
        private MeshCollider myMeshCol;
        private Inaktiv myInactiveScript;
        private Batch myBatchScript;
        private DalvoZo myStillstandskamera;
        private GameObject myInstObj;
        private GameObject myVorlagen;
        private SchieneEmpty mySchienensystem;
        private Schienenabbild mySchienenabbild;
        /// <summary>
        /// Non-null only while the menu is hooked to this track. MenueSchieneLoeschen returns early
        /// on null, and SetBlickrichtung fetches the menu itself when it is null.
        /// </summary>
        private GameObject myMenueSchiene;
        private Weiche myWeiche;
        private Button myButtonSignalVorwaerts;
        private Button myButtonSignalRueckwaerts;
        private Button myButtonSchliessen;
        private Button myButtonWeicheGerade;
        private Button myButtonWeicheQuer;
        private Button myButtonWeicheAus;
        private Button myButtonFahrwegLoeschen;
        private Text myNameSchiene;
        private GameObject myPanelVorwaerts;
        private GameObject myPanelRueckwaerts;
        private GameObject mySignalTemplate;
        private GameObject mySignalNeu;
        private Signal mySignalNeuScript;

        /// <summary>
        /// Every lookup here is by object name and needs a parent carrying SchieneEmpty, since the
        /// track system and its image are read from transform.parent.
        /// </summary>
        void Start()
        {
            GameObject myInactiveGO = GameObject.Find("InaktivierbareObjekte");
            myVorlagen = GameObject.Find("Vorlagen");
            myInactiveScript = myInactiveGO.GetComponent<Inaktiv>();
            myBatchScript = myInactiveGO.GetComponent<Batch>();
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
            mySchienensystem = transform.parent.GetComponent<SchieneEmpty>();
            mySchienenabbild = mySchienensystem.GetComponent<Schienenabbild>();
            myWeiche = gameObject.GetComponent<Weiche>();

            // Batchkommando fertig abarbeiten
            if (batch)
            {
                // Tells the batch runner that the object created by the current step is ready, so
                // the next step can proceed.
                myBatchScript.stepEnd();
            }
            batch = false;
        }

        void Update()
        {
            // Runs its body only until a collider is cached. A collider without a shared mesh gets
            // the MeshFilter's mesh, loaded from Resources by track type if the filter has none;
            // other types keep whatever mesh is present.
            if (myMeshCol == null)
            {
                myMeshCol = gameObject.GetComponent<MeshCollider>();

                if (myMeshCol != null)
                {
                    if (myMeshCol.sharedMesh == null)
                    {
                        MeshFilter myMesh = gameObject.GetComponent<MeshFilter>();
                        if (myMesh.mesh == null)
                        {
                            switch (typSchiene)
                            {
                                case schieneTyp.gerade:
                                    myMesh.mesh = Resources.Load<Mesh>("GeradeSchieneX");
                                    break;
                                case schieneTyp.gebogen:
                                    myMesh.mesh = Resources.Load<Mesh>("SchieneBocenX");
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Because myMeshCol is already cached at this point, this assignment is
                        // attempted once; later frames skip the whole block.
                        myMeshCol.sharedMesh = myMesh.mesh;
                    }
                }
            }
        }

        public void MenueSchieneEinhaengen()
        {

            // Menü aktivieren
            myInactiveScript.activate("MenueSchiene");
            myMenueSchiene = myInactiveScript.GetObject("MenueSchiene");
            Block myBlockScript;

            // Passing true includes inactive children, so buttons inside the hidden switch or rail
            // group are found too; continue skips the remaining name checks once a match is
            // assigned.
            foreach (Button myButton in myMenueSchiene.GetComponentsInChildren<Button>(true))
            {
                if (myButton.name == "ButtonSignalVorwaerts")
                {
                    myButtonSignalVorwaerts = myButton;
                    continue;
                }
                if (myButton.name == "ButtonSignalRueckwaerts")
                {
                    myButtonSignalRueckwaerts = myButton;
                    continue;
                }
                if (myButton.name == "ButtonSchliessen")
                {
                    myButtonSchliessen = myButton;
                    continue;
                }
                if (myButton.name == "ButtonWeicheGerade")
                {
                    myButtonWeicheGerade = myButton;
                    continue;
                }
                if (myButton.name == "ButtonWeicheQuer")
                {
                    myButtonWeicheQuer = myButton;
                    continue;
                }
                if (myButton.name == "ButtonWeicheAus")
                {
                    myButtonWeicheAus = myButton;
                    continue;
                }
                if (myButton.name == "ButtonFahrwegLoeschen")
                {
                    myButtonFahrwegLoeschen = myButton;
                    continue;
                }
            }

            // Each of the seven button names must exist under the menu, otherwise its field stays
            // null and this wiring throws.
            myButtonSignalVorwaerts.onClick.AddListener(OnButtonSignalVorwaertsPressed);
            myButtonSignalRueckwaerts.onClick.AddListener(OnButtonSignalRueckwaertsPressed);
            myButtonSchliessen.onClick.AddListener(OnButtonSchliessenPressed);
            myButtonWeicheGerade.onClick.AddListener(OnButtonWeicheGeradePressed);
            myButtonWeicheQuer.onClick.AddListener(OnButtonWeicheQuerPressed);
            myButtonWeicheAus.onClick.AddListener(OnButtonWeicheAusPressed);
            myButtonSchliessen.onClick.AddListener(OnButtonSchliessenPressed);
            myButtonFahrwegLoeschen.onClick.AddListener(OnButtonFahrwegLoeschenPressed);

            // Switches show only the switch group; the signal buttons are configured only for
            // ordinary track.
            if (typSchiene == schieneTyp.Weiche)
            {
                myMenueSchiene.transform.Find("VerschiebbarerBereich/GruppeSchiene").gameObject.SetActive(false);
                myMenueSchiene.transform.Find("VerschiebbarerBereich/GruppeWeiche").gameObject.SetActive(true);
            }
            else
            {
                myMenueSchiene.transform.Find("VerschiebbarerBereich/GruppeSchiene").gameObject.SetActive(true);
                myMenueSchiene.transform.Find("VerschiebbarerBereich/GruppeWeiche").gameObject.SetActive(false);

                // Signaleinhängebuttons ggf. deaktivieren
                mySchienensystem = transform.parent.GetComponent<SchieneEmpty>();

                // A true marker means a signal already exists in that direction, so the button is
                // disabled to stop a second one being placed.
                if (mySchienensystem.getSignalMarker(gameObject, true) == true)
                {
                    myButtonSignalVorwaerts.interactable = false;
                }
                else
                {
                    myButtonSignalVorwaerts.interactable = true;
                }

                if (mySchienensystem.getSignalMarker(gameObject, false) == true)
                {
                    myButtonSignalRueckwaerts.interactable = false;
                }
                else
                {
                    myButtonSignalRueckwaerts.interactable = true;
                }
            }

            // Name der Schiene eintragen
            myNameSchiene = myMenueSchiene.transform.Find("VerschiebbarerBereich/TextNameSchiene").GetComponent<Text>();
            myNameSchiene.text = base.gameObject.name + ":";

            // Panels für die Blickrichtung
            myPanelVorwaerts = myMenueSchiene.transform.Find("VerschiebbarerBereich/GruppeSchiene/PanelVorwaerts").gameObject;
            myPanelRueckwaerts = myMenueSchiene.transform.Find("VerschiebbarerBereich/GruppeSchiene/PanelRueckwaerts").gameObject;
            // Both panels are hidden first because SetBlickrichtung only activates the matching
            // one and never hides the other.
            myPanelVorwaerts.SetActive(false);
            myPanelRueckwaerts.SetActive(false);
            SetBlickrichtung();

            // im Schienenabbild das Menü aktualisieren
            if (mySchienenabbild != null)
            {
                // getBild returns this track's element in the 2D image; the menu is refreshed only
                // if such an element exists.
                GameObject myGO = mySchienenabbild.getBild(gameObject);

                if (myGO != null)
                {
                    mySchienenabbild.MenueAktualisieren(myGO);
                }
            }

            // Inaktivieren falls kein gültiger Fahrweg existiert: 
            myBlockScript = myBlock.GetComponent<Block>();
            // The route-delete button is enabled only when the block carries a nonzero route
            // number; a block without a Block component counts as having no route.
            if (myBlockScript != null)
            {
                if (myBlockScript.iFahrwegnummer != 0)
                {
                    myButtonFahrwegLoeschen.interactable = true;
                }
                else
                {
                    myButtonFahrwegLoeschen.interactable = false;
                }
            }
            else
            {
                myButtonFahrwegLoeschen.interactable = false;
            }

            // Offset der Buttonpositionierung berechnen
            StartCoroutine(setPos());
        }

        /// <summary>
        /// A second call returns at the guard because myMenueSchiene is cleared at the end.
        /// RemoveAllListeners clears every handler on the shared buttons, not just this track's.
        /// </summary>
        public void MenueSchieneLoeschen()
        {

            // Button Event Handler abhängen
            if (myMenueSchiene == null)
            {
                return;
            }

            myButtonSignalVorwaerts.onClick.RemoveAllListeners();
            myButtonSignalVorwaerts = null;

            myButtonSignalRueckwaerts.onClick.RemoveAllListeners();
            myButtonSignalRueckwaerts = null;

            myButtonWeicheGerade.onClick.RemoveAllListeners();
            myButtonWeicheGerade = null;

            myButtonWeicheQuer.onClick.RemoveAllListeners();
            myButtonWeicheQuer = null;

            myButtonWeicheAus.onClick.RemoveAllListeners();
            myButtonWeicheAus = null;

            myButtonSchliessen.onClick.RemoveAllListeners();
            myButtonSchliessen = null;

            if (myButtonFahrwegLoeschen != null)
            {
                myButtonFahrwegLoeschen.onClick.RemoveAllListeners();
                myButtonFahrwegLoeschen = null;
            }


            myInactiveScript.deActivate("MenueSchiene");
            myMenueSchiene = null;

        }

        IEnumerator setPos()
        {

            // Waiting until end of frame lets the button's RectTransform position be final before
            // it is copied.
            yield return new WaitForEndOfFrame();

            RectTransform myMenueRect = myMenueSchiene.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>();
            // Example: a "ButtonSchiene" at (100, 200, 0) places the menu area at (190, 176, 0);
            // any other button places it exactly at the button.
            if (myObjektButton.name == "ButtonSchiene")
            {
                // SieneMenue um Buttonbreite nach rechts versetzt
                myMenueRect.position = myObjektButton.GetComponent<RectTransform>().position + 90f * Vector3.right - 24f * Vector3.up;

            }
            else
            {
                // SkMenue sitzt direkt am Button
                myMenueRect.position = myObjektButton.GetComponent<RectTransform>().position;
            }


        }

        /// <summary>
        /// Decides whether the camera looks along or against the track and shows the forward or
        /// backward panel accordingly.
        /// </summary>
        public void SetBlickrichtung()
        {
            Vector3 myForward;
            bool myBlickrichtung;

            // When called before the menu is hooked, it activates the menu and fetches the panels
            // and camera itself; myMenueSchiene then stays set afterwards.
            if (myMenueSchiene == null)
            {
                // von außen aufgerufen -> Menue wird noch nicht schon da sein, ggf. holen
                GameObject myInactiveGO = GameObject.Find("InaktivierbareObjekte");
                myInactiveScript = myInactiveGO.GetComponent<Inaktiv>();
                myInactiveScript.activate("MenueSchiene");
                myMenueSchiene = myInactiveScript.GetObject("MenueSchiene");
                myPanelVorwaerts = myMenueSchiene.transform.Find("VerschiebbarerBereich/GruppeSchiene/PanelVorwaerts").gameObject;
                myPanelRueckwaerts = myMenueSchiene.transform.Find("VerschiebbarerBereich/GruppeSchiene/PanelRueckwaerts").gameObject;
                myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
                myPanelVorwaerts.SetActive(false);
                myPanelRueckwaerts.SetActive(false);
            }

            // Blickrichtung im Module versus in die Schienenrichtung, wenn > 90° nach schräg-vorne zeigen ( auch schräges Zurück liefert <90°)
            myForward = new Vector3(myStillstandskamera.transform.forward.x, 0, myStillstandskamera.transform.forward.z);
            myBlickrichtung = false;
            if (Vector3.Angle(myForward, transform.forward) < 90f)
            {
                myBlickrichtung = true;
            }
            if (orientierung == true)
            {
                myBlickrichtung = !myBlickrichtung;
            }
            if (myBlickrichtung == true)
            {
                myPanelVorwaerts.SetActive(true);
            }
            else
            {
                myPanelRueckwaerts.SetActive(true);
            }
        }

        void OnButtonSignalVorwaertsPressed()
        {
            SignalAnlegen(true);
        }

        void OnButtonSignalRueckwaertsPressed()
        {
            SignalAnlegen(false);
        }

        /// <summary>
        /// Steps run in a fixed order: instantiate, link to the block, name, place, update buttons
        /// and batch record, activate, refresh the image, then add the menu icon.
        /// </summary>
        void SignalAnlegen(bool vorwaerts)
        {
            // Vorwärts: neues Signal an Ende2 setzen, rückwärts an Ende1
            mySignalTemplate = myVorlagen.transform.Find("TemplateSignal").gameObject;
            mySignalNeu = Instantiate(mySignalTemplate);
            mySignalNeuScript = mySignalNeu.GetComponent<Signal>();

            #region  Signal in den Blockeintrag verlinken

            mySchienensystem = transform.parent.GetComponent<SchieneEmpty>();
            // The marker set here is what getSignalMarker later reads to disable the signal button
            // for this direction.
            mySchienensystem.SetSignalMarker(gameObject, vorwaerts, true);  // merke das in Schienensytem
            mySchienensystem.BlockeintragSignalMachen(vorwaerts, gameObject, mySignalNeu);
            mySchienenabbild = mySchienensystem.GetComponent<Schienenabbild>();
            mySignalNeuScript.mySchiene = gameObject;   //merke Schiene im Signal

            #endregion

            // The signal receives the same batch flag, so a replayed signal knows it comes from a
            // batch step.
            mySignalNeuScript.batch = batch;

            // Neuer Name des erzeugten Signals
            mySignalNeu.name = "Signal" + myInactiveScript.GetSignalNummer();

            if (vorwaerts)
            {
                mySignalNeu.transform.position = ende2;
                mySignalNeu.transform.rotation = Quaternion.Euler(0f, winkel2, 0f);
            }
            else
            {
                mySignalNeu.transform.position = ende1;
                mySignalNeu.transform.rotation = Quaternion.Euler(0f, winkel1, 0f);
            }

            // --- Signal rotiert +90 Grad
            Quaternion myRotor90 = Quaternion.Euler(0f, 90f, 0f);
            // The end angle is turned a further 90° about Y. The subtraction then moves the signal
            // back along its new forward by myAbstand and to its left by myAbstand2.
            mySignalNeu.transform.rotation *= myRotor90;
            // --- Signal um bisschen Abstand versetzen
            mySignalNeu.transform.position -= mySignalNeu.transform.forward * mySignalNeuScript.myAbstand + mySignalNeu.transform.right * mySignalNeuScript.myAbstand2;

            mySignalNeuScript.vorwaerts = vorwaerts;

            // In batch mode the menu buttons are not touched and no new record is written, so a
            // replayed step is not recorded again.
            if (!batch)
            {
                if (vorwaerts)
                {
                    myButtonSignalVorwaerts.interactable = false;
                }
                else
                {
                    myButtonSignalRueckwaerts.interactable = false;
                }
                BatchEintragen(vorwaerts);
            }

            // Das erzeugte Signal muss als allerletztes noch aktiviert werden
            mySignalNeu.SetActive(true);

            // Schienenabbild updaten
            mySchienenabbild.EbeneAktualisieren(gameObject);

            // 2d-Element im Menü ergänzen
            GameObject myNeuesBild;
            GO myGOScript;

            // The icon is a copy of the "SignalMenue" template, placed inside the scrollable image
            // of the track system's menu.
            myNeuesBild = Instantiate(myVorlagen.transform.Find("SignalMenue").gameObject);
            myNeuesBild.transform.SetParent(mySchienensystem.transform.Find("MenueSchienensystem/VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich"));
            myNeuesBild.name = mySignalNeu.name + "Bild";
            // After SetParent keeps the world transform, the scale is reset so the icon appears at
            // template size.
            myNeuesBild.transform.localScale = Vector3.one;

            // Y = Z in Position umrechnen
            Vector3 myUmrechnungLocalPosition = (mySignalNeu.transform.position - mySchienensystem.GetComponent<SchieneEmpty>().positionOriSchiene1) * 0.4f;
            myNeuesBild.transform.localPosition = new Vector3(myUmrechnungLocalPosition.x, myUmrechnungLocalPosition.z, 0f);

            myNeuesBild.SetActive(true);

            // When present, the GO component links the icon to the real signal and stores the
            // template name used to build it.
            myGOScript = myNeuesBild.GetComponent<GO>();
            if (myGOScript != null)
            {
                myGOScript.myLinkGO = mySignalNeu;
                myGOScript.myBildName = "SignalMenue";
            }
            mySchienenabbild.MenueAktualisieren(myNeuesBild);
        }


        /// <summary>
        /// Closes the menu first, then lets the owning ObjektBedienung reset its track selection if
        /// one is assigned.
        /// </summary>
        void OnButtonSchliessenPressed()
        {
            MenueSchieneLoeschen();

            if(myObjektBedienung != null)
            {
                myObjektBedienung.resetSchiene();
            }
        }
        /// <summary>
        /// Uses the Weiche found in Start; these buttons sit in the switch group, which is shown
        /// only for switch tracks.
        /// </summary>
        void OnButtonWeicheGeradePressed()
        {
            myWeiche.setGerade();
        }

        void OnButtonWeicheQuerPressed()
        {
            myWeiche.setQuer();
        }

        void OnButtonWeicheAusPressed()
        {
            myWeiche.zungeAus();
        }

        /// <summary>
        /// The button is disabled before MenueSchieneLoeschen, because closing the menu clears the
        /// button field.
        /// </summary>
        void OnButtonFahrwegLoeschenPressed()
        {
            mySchienenabbild.FahrwegLoeschen(myBlock.GetComponent<Block>().iFahrwegnummer);
            myButtonFahrwegLoeschen.interactable = false;

            MenueSchieneLoeschen();
        }

        /// <summary>
        /// Repeats Start's lookups, so it works even if Start has not run yet for this object.
        /// </summary>
        public void BatchChange()   // vom Oboject-Control aufgerufen
        {
            GameObject myInactiveGO = GameObject.Find("InaktivierbareObjekte");
            myVorlagen = GameObject.Find("Vorlagen");
            myInactiveScript = myInactiveGO.GetComponent<Inaktiv>();
            myBatchScript = myInactiveGO.GetComponent<Batch>();
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();

            bool myV1 = false;
            bool myV2 = false;
            bool myV3 = false;
            bool myExists;

            // The forward parameter is checked first, and the backward one only if the forward one
            // is absent, so at most one direction is applied per call. The stored value becomes
            // the marker state, myV2 flags that a parameter was found and myV3 holds the
            // direction.
            myExists = myBatchScript.getParameterBoolRef("bHasSignalVorwaerts", ref myV1);
            if (myExists == true)
            {
                // Signal vorwärts wird eingehängt
                transform.parent.gameObject.GetComponent<SchieneEmpty>().SetSignalMarker(gameObject, true, myV1);
                myV2 = true;
                myV3 = true;          // vorwaerts
            }
            if (myExists == false)
            {
                myExists = myBatchScript.getParameterBoolRef("bHasSignalRueckwaerts", ref myV1);
                if (myExists == true)
                {
                    // Signal rückwärts wird eingehängt
                    transform.parent.gameObject.GetComponent<SchieneEmpty>().SetSignalMarker(gameObject, false, myV1);
                    myV2 = true;
                    myV3 = false;    // rückwärts
                }
            }
            if (myExists == true)
            {
                if (myV2 == true)
                {
                    // The direction is recorded as having a signal, regardless of the stored value
                    // passed to SetSignalMarker.
                    BatchEintragen(myV3);
                }
            }
            // The flag is cleared and the step ended even when neither parameter exists, so the
            // batch run continues.
            batch = false;
            myBatchScript.stepEnd();
        }

        /// <summary>
        /// Writes the same parameter names that BatchChange reads, keyed to this object's iDscript
        /// and the old ID attribute from getAttributAltInt.
        /// </summary>
        public void BatchEintragen(bool vorwaerts)
        {
            iDscript myIDscript;
            myIDscript = gameObject.GetComponent<iDscript>();

            if (vorwaerts == true)
            {
                myBatchScript.changeParameter("bHasSignalVorwaerts", true, myIDscript, myBatchScript.getAttributAltInt("ID"));
            }
            else
            {
                myBatchScript.changeParameter("bHasSignalRueckwaerts", true, myIDscript, myBatchScript.getAttributAltInt("ID"));
            }
        }

        /// <summary>
        /// Returns true for straight, curved and switch types. Buffer stops and any type not listed
        /// show a message and return false; this depends on myInactiveScript having been set by
        /// Start, BatchChange or SetBlickrichtung.
        /// </summary>
        public bool isAenderbar()
        {
            switch (typSchiene)
            {
                case schieneTyp.gerade:
                    return true;
                case schieneTyp.geradeV:
                    return true;
                case schieneTyp.gebogen:
                    return true;
                case schieneTyp.gebogenG:
                    return true;
                case schieneTyp.Prellbock:
                    myInactiveScript.MessageBox("Prellböcke können nicht geändert werden");
                    return false;
                case schieneTyp.Weiche:
                    return true;
            }
            myInactiveScript.MessageBox("unbekannter Schienentyp: " + typSchiene.ToString());
            return false;
        }

    }


}
