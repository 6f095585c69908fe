/*
 * Places a ball launcher on a building plate, a cube or the floor, and then shoots balls from it.
 * The ground is found by a downward sweep or by the camera's view. Each ball is lifted in small
 * steps above the launcher and then pushed off with an impulse inside a fan set by direction and
 * spread. A settings menu and an object submenu are hooked up and torn down at runtime, and their
 * sliders and toggles write straight into the launcher's fields. Every change goes into the Batch
 * script's record, either as a full step or as a diff against the Alt snapshot, and replay reads
 * the same parameters back in Start and BatchChange. For events, defineEvent or changeEvent saves
 * the launcher's state and the menu edits the event data; closing the menu writes the event step
 * and restores the saved state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using RasterObjekte;

/// <summary>
/// Expects the children RigidObjekt (with a Rigidbody and Sphere/Line1 to Line3) and Kugeln. It
/// also expects the scene objects InaktivierbareObjekte, InstObjekte and Vorlagen, and Vorlagen
/// must hold a Kugel template; the Find calls below fail with a null reference without them.
/// </summary>
public class Kugelgenerator : MonoBehaviour {
	/// <summary>
	/// none is the "not given" value: when the batch reader returns none, the current mode is kept.
	/// </summary>
	public enum KGModus : int {none = 0, start = 1, stop = 2};
	/// <summary>
	/// none again means "not given"; bunt gives each ball its own random RGB colour in starteKugel.
	/// </summary>
	public enum KugelFarbe : int {none = 0, weiss = 1, rot = 2, gruen = 3, blau = 4, bunt = 5};
	/// <summary>
	/// Lower bound used by GetHelligkeit, so a ball's light and glow never go below 0.7 / 10 =
	/// 0.07.
	/// </summary>
	public float fHelligkeitBase = 0.7f;
	/// <summary>
	/// Size of the launch impulse; starteKugel splits it into x and z by the sine and cosine of the
	/// launch angle.
	/// </summary>
	private float fForce = 10f;
	public KugelFarbe myKugelFarbe = KugelFarbe.weiss;
	/// <summary>
	/// True while a recorded step is replayed. Menus are then not hooked up, and the parameters
	/// come from the Batch script instead of the UI.
	/// </summary>
	public bool batch;
	public ObjektBedienung myObjectBedienung;
	public GameObject myBauplatteSelect;
	public GameObject myButtonKugelgenerator;
	public GameObject myObjectLook;
	public KGModus myModus;
	public int iNummer;
	/// <summary>
	/// Set for a launcher made as a copy; BatchEintragen then records IdOri, IdBasisC and PfadKopie
	/// along with the normal parameters.
	/// </summary>
	public bool bCopy;
	public int IdOri;
	public Kugelbahn1 myKugelbahnmenue;
	public bool bZeiger;
	public GameObject myBauplatte;
	/// <summary>
	/// Id of the active group, or 0 when there is none; BatchEintragen falls back to it as the base
	/// when neither the plate nor the launcher has an id.
	/// </summary>
	private int IdBasisU;
	/// <summary>
	/// Id of the object the launcher stands on, or 0 when the ground is neither a plate nor a cube;
	/// it is stored as the IdBasisB attribute.
	/// </summary>
	private int IdBasisB;
	public float hoehe;
	/// <summary>
	/// The ...Alt fields hold the last recorded settings. BatchEintragen compares against them to
	/// find what changed, and WerteZurueckstellen copies them back after an event edit.
	/// </summary>
	private KGModus myModusAlt;
	private KugelFarbe myKugelFarbeAlt;
	private Inaktiv myInactiveScript;
	private Batch myBatchScript;
	private DalvoZo myStillstandskamera;
    private GameObject myInstObj;
    private GameObject myVorlagen;
    private GameObject myKugeltemplate;
    private GameObject myKugel;
	private GameObject myMenueKugelgenerator;
	private GameObject myLine1;
	private GameObject myLine2;
	private GameObject myLine3;
	public float fGeschwindigkeit;
	private float fGeschwindigkeitAlt;
	public long iKugelNummer;
	/// <summary>
	/// Applied to the launcher inside a house and to each of its balls. With 0.33 the spawn height
	/// 8.5 becomes 2.805 and the lift of 5 becomes 1.65.
	/// </summary>
	public float fSchrumpfFaktor = 0.33f;
	private Rigidbody myRigid;
    private RaycastHit[] hitInfo;
	public bool bSchrumpf;
	private Button myButtonStart;
	private Button myButtonStop;
	private Button myButtonAllesLoeschen;
	private Button myButtonOstVerschieben;
	private Button myButtonWestVerschieben;
	private Button myButtonNordVerschieben;
	private Button myButtonSuedVerschieben;
	private Button myButtonTestkugel;
	private Button myButtonMenueSchliessen;
	private Slider mySliderRichtung;
	private Slider mySliderWinkel;
	private Slider mySliderGeschwindigkeit;
	private Slider mySliderLautstaerke;
	private Slider mySliderHelligkeit;
	private Toggle myToggleWeiss;
	private Toggle myToggleBunt;
	private Toggle myToggleRot;
	private Toggle myToggleBlau;
	private Toggle myToggleGruen;
	private Toggle myToggleTuerZu;
	private Toggle myToggleTuerAuf;
	private Bauplatte myBauplatteScript;
	public float fRaster;
	private float fRasterAlt = Single.NaN;
    private GameObject myTextEventbearteitungLaeuft;
	private Image myImageBackground;
	public bool isAngelaufen;
	private bool bBlickrichtung = true;
	private float fWinkelZus;
	private GameObject myKugelGenDir;
	private GameObject myKugelGenDirUr;
	private GameObject myObjektGefunden;
	private bool bStartX = false;
	/// <summary>
	/// Stays true until BatchEintragen has written the launcher's full step; while true,
	/// BatchEintragenEvent writes that step first.
	/// </summary>
	private bool bBatchNeuNachzutragen = true;
	/// <summary>
	/// Cyan marks "no frame colour saved yet"; the restore in WerteZurueckstellen only runs once a
	/// real colour has replaced it.
	/// </summary>
	private Color myColorRahmenAlt = Color.cyan;
	private bool bErstdurchlauf;
	/// <summary>
	/// True until the first full record. BatchEintragen writes a complete beginStep while it is
	/// true, and afterwards writes only diffs.
	/// </summary>
	private bool bErstdurchlauf2 = true;
	private bool bDebugTime = true;
	private System.DateTime myTime;
	private System.DateTime myTime2;
	private int iDurchlauf = 0;
	/// <summary>
	/// bSchleife keeps the shooting loop in StartFortsetzen alive. bAbbruch makes starteKugel
	/// destroy the ball it is lifting at its next step.
	/// </summary>
	private bool bSchleife;
	private bool bAbbruch;
    private Material myMaterial;
    private Light myLight;
	/// <summary>
	/// Held by starteKugel for the whole lift, so no second ball can start lifting at the same
	/// time.
	/// </summary>
	private bool bKugelsperre;
	private float fVolume;
	private float fVolumeAlt;
	private float fHelligkeit;
	private float fHelligkeitAlt;
	private float fRichtung;
	private float fRichtungAlt;
	private float fWinkel;
	private float fWinkelAlt;
	private bool bTuerAuf;
	private bool bTuerAufAlt;
	private GameObject myUntermenueKugelgeneratorObjektBearbeiten;
	private GameObject gruppeMalenAbschliessen;
	private Button myButtonMenue;
	private Button myButtonMalen;
	private Button myButtonMalenAbschliessen;
	private malen myMalen;
	private bool bToggleMalen;
	private Event myLastEventUebergeben;
	private bool bCreateEventRunning = false;
	private Eventsteuerung myEventsteuerung;
	private Vector3 posEvAlt;
	/// <summary>
	/// Negative infinity until a snapshot is taken. BatchEintragen compares the local position
	/// against it, so the first comparison before any snapshot always counts as a move.
	/// </summary>
	private Vector3 posAlt = Vector3.negativeInfinity;
	private Quaternion rotAlt = Quaternion.identity;
	private KugelFarbe colEvAlt;
	private KGModus modEvAlt;
	/// <summary>
	/// The ...EvAlt fields hold the event data as loaded by changeEvent. BatchEintragenEvent writes
	/// only the event parameters that differ from them.
	/// </summary>
	private float fRichtungEvAlt;
	private float fWinkelEvAlt;
	private float fGeschwindigkeitEvAlt;
	private float fVolumeEvAlt;
	private float fHelligkeitEvAlt;
	private bool bTuerAufEvAlt;
	private bool bChangeEventRunning = false;
	private int myBasisAlt;
	private float mySliderFarbeMerk;
	private float mySliderHelligkeitMerk;
	private float mySliderSaettigungMerk;
	private iDscript myIdScript;
	private bool bBodenFaellt;
	private Flusssteuerung myFlusssteuerung;

	void Start() {
		// Start runs its placement once. isAngelaufen is set only at the very end, so an early
		// return leaves the launcher unplaced and still not marked as started.
		if (isAngelaufen) {
			return;
		}
        fGeschwindigkeit = 1;
        iKugelNummer = 0;
		bErstdurchlauf = true;
        bErstdurchlauf2 = true;
        bBatchNeuNachzutragen = true;
		// Must come before anything else that uses myInactiveScript, myBatchScript, the lines or
		// the camera.
		iniVar();
        myModus = KGModus.stop;
		// Grid size for the move buttons, which step by half of it: 2.5 units.
		fRaster = 5f;
        GameObject myGruppe = myInactiveScript.GetActGruppe();
		// Without an active group the launcher stays under ObjekteEventsteuerung/Kugelgeneratoren,
		// as set in iniVar. With a group it goes under the group's own Kugelgeneratoren and takes
		// the group's id as IdBasisU.
		if (myGruppe == null) {
			IdBasisU = 0;
		} else {
			myKugelGenDir = myGruppe.transform.Find("Kugelgeneratoren").gameObject;
			iDscript myIDscript = myGruppe.GetComponent<iDscript>();
			IdBasisU = myIDscript.iD;
		}
		// worldPositionStays false keeps the local position and rotation, so the launcher takes
		// its place relative to the new parent.
		gameObject.transform.SetParent(myKugelGenDir.transform, false);
		gameObject.name = "Kugelgenerator"+myInactiveScript.GetKugelgeneratorNummer();
		// This Rigidbody is only used for the sweep tests below and is destroyed once placement
		// succeeds.
		myRigid = gameObject.transform.Find("RigidObjekt").gameObject.GetComponent<Rigidbody>();
		Bauplatte myBauplatteObjekt = null;
		myObjektGefunden = null;
		// Replay: the ground is the preselected plate, the object with the recorded old id, a
		// newly copied object, or, when the recorded id is 0, whatever the downward sweep finds.
		if (batch) {
			bSchrumpf = false;
			// The recorded Schrumpf flag restores the reduced size of a launcher that was built
			// inside a house.
			myBatchScript.getParameterBoolRef("Schrumpf", ref bSchrumpf);
			if (bSchrumpf) {
				gameObject.transform.localScale *= fSchrumpfFaktor;
			}
			if (myBauplatteSelect != null) {
				myObjektGefunden = myBauplatteSelect;
			} else {
				IdBasisB = myBatchScript.getAttributInt("IdBasisB");
				if (!bCopy) {
					if (IdBasisB != 0) {
						myObjektGefunden = myBatchScript.getGameObjectAlt(IdBasisB);
					} else {
						RaycastHit myRaycastHit = new RaycastHit();
                        // Sweeps the launcher's collider 1000 units straight down and collects
                        // every collider it would touch.
                        hitInfo = myRigid.SweepTestAll(-Vector3.up, 1000f);
						if (hitInfo == null || hitInfo.Length == 0) {
							return;
						}
						// Keeps the nearest hit that is not the launcher itself, the camera, the
						// height correction, a roof part or the pointer cursor. The first hit
						// stays chosen when all hits are skipped or none is nearer than 1000.
						float fDist = 1000f;
						myRaycastHit = hitInfo[0];
						foreach (RaycastHit rh in hitInfo) {
							if (rh.collider.gameObject == gameObject || rh.collider.name == gameObject.name || rh.collider.name == "Stillstandskamera" || rh.collider.name == "Hoehenkorrektur" || rh.collider.tag == "Dachteil" || rh.collider.name == "ZeigerCursor") {
								continue;
							}
							if (rh.distance < fDist) {
								fDist = rh.distance;
								myRaycastHit = rh;
							}
						}
						// A hit without a collider means nothing usable was found; the user gets a
						// message and placement stops.
						if (myRaycastHit.collider == null) {
							myInactiveScript.MessageBox("Positionieren ist nur an auf einer Bauplatte in Blickrichtung/noder auf einem unter dem Kugelgenerator liegendes geeignetes Objekt möglich");
							return;
						}
						myObjektGefunden = myRaycastHit.collider.gameObject;
					}
				} else {
					// For a copy, the ground is the copy of the original's ground, looked up by
					// the recorded id.
					myObjektGefunden = myBatchScript.getGameObjectNeuCopy(IdBasisB);
				}
			}
		} else {
			bSchrumpf = false;
			// Interactive placement without the object menu uses whatever the still camera is
			// looking at.
			if (myObjectBedienung == null) {
				GameObject myLookObj = myStillstandskamera.getLookObj();
				RaycastHit myRaycastHit = new RaycastHit();
				Bauplatte lookBauplatte = null;
                // The plate component is only looked for when the looked-at object is not the
                // launcher itself.
                if (myLookObj != null && myLookObj != gameObject) {
                    try {
                        lookBauplatte = myLookObj.GetComponent<Bauplatte>();
                    }
                    catch (Exception e) { };
                }
                // Looking at a plate without pointer mode centres the launcher over the plate
                // horizontally at its current height, then checks with a single sweep that
                // something lies below.
                if (lookBauplatte != null && !bZeiger) {
					myBauplatteObjekt = lookBauplatte;
					myRigid.transform.position = new Vector3(myBauplatteObjekt.transform.position.x, transform.position.y, myBauplatteObjekt.transform.position.z);
					if (!myRigid.SweepTest(-Vector3.up, out myRaycastHit, 1000f)) {
						return;
					}
				}
				// Without a looked-at plate, the nearest suitable collider below the launcher is
				// taken, with the same filter as in replay.
				if (lookBauplatte == null) {
					hitInfo = myRigid.SweepTestAll(-Vector3.up, 1000f);
					if (hitInfo == null || hitInfo.Length == 0) {
                        return;
                    }
					float fDist = 1000f;
					myRaycastHit = hitInfo[0];
					foreach (RaycastHit rh in hitInfo) {
						if (rh.collider.gameObject == gameObject || rh.collider.name == gameObject.name || rh.collider.name == "Stillstandskamera" || rh.collider.name == "Hoehenkorrektur" || rh.collider.tag == "Dachteil" || rh.collider.name == "ZeigerCursor") {
							continue;
						}
						if (rh.distance < fDist) {
							fDist = rh.distance;
							myRaycastHit = rh;
						}
					}
				}
				if (myRaycastHit.collider == null) {
					myInactiveScript.MessageBox("Positionieren ist nur an auf einer Bauplatte in Blickrichtung/noder auf einem unter dem Kugelgenerator liegendes geeignetes Objekt möglich");
					return;
				}
				myObjektGefunden = myRaycastHit.collider.gameObject;
			} else {
				// From the object menu the selected plate is the ground. A plate inside a house
				// shrinks the launcher and its height by fSchrumpfFaktor, and it is kept in
				// myBauplatteScript so the door toggles work.
				myObjektGefunden = myBauplatteSelect;
				myBauplatteScript = myBauplatteSelect.GetComponent<Bauplatte>();
				if (myBauplatteScript.isInHaus) {
					bSchrumpf = true;
					gameObject.transform.localScale *= fSchrumpfFaktor;
                    hoehe *= fSchrumpfFaktor;
                } else {
					bSchrumpf = false;
                    myBauplatteScript = null;
                }
				// Closes the object menus before this launcher's own menu is hooked up further
				// down.
				myObjectBedienung.MenuesLoeschen(myMenue.none);
			}
		}
		// Only plates and cubes give a base id. An object without an iDscript gets one from the
		// Batch script: an algorithmic modification for Bauplatte1 or a Wuerfel child, a plain
		// modification for anything else.
		if (myObjektGefunden.GetComponent<Bauplatte>() != null || myObjektGefunden.GetComponent<Wuerfel>() != null) {
			iDscript myObjIdScript = myObjektGefunden.GetComponent<iDscript>();
			if (myObjIdScript != null) {
				IdBasisB = myObjIdScript.iD;
			} else {
                if (myObjektGefunden.name == "Bauplatte1" || myObjektGefunden.transform.parent.name.StartsWith("Wuerfel")) {
                    myBatchScript.startAlg();
                    if (myObjektGefunden.name == "Bauplatte1") {
                        IdBasisB = myBatchScript.beginModAlg(myObjektGefunden, 1, "Bauplatte");
                    } else {
                        IdBasisB = myBatchScript.beginModAlg(myObjektGefunden, 1, "Wuerfel");
                    }
                } else {
                    IdBasisB = myBatchScript.beginMod(myObjektGefunden, 1, "Bauplatte");
                }
			}
		} else {
			IdBasisB = 0;
		}
	    // On terrain or floor the launcher drops to the ground object's y. Example: launcher at y
	    // 12, terrain at 0, 12 - (12 - 0) gives 0.
	    if (myObjektGefunden.name == "Terrain" || myObjektGefunden.layer == LayerMask.NameToLayer("Floor")) {
		    float diff = gameObject.transform.position.y;
		    gameObject.transform.position -= (diff-myObjektGefunden.transform.position.y)*Vector3.up;
			if (!bCopy) {
				// The camera turns to the launcher and moves to a point 20 units behind it and 10
				// above it, measured along its own axes.
				myStillstandskamera.LookAt(this.transform.position);
				Vector3 myVektorQ = this.transform.position - myStillstandskamera.transform.position;
				myStillstandskamera.Nachfahren(myVektorQ-myStillstandskamera.transform.forward*20+myStillstandskamera.transform.up*10);
			}
		} else if (myObjektGefunden.tag == "Bauplatte" || myObjektGefunden.name == "Bauplatte1") {
		    float diff = gameObject.transform.position.y;
			if (!batch) {
		    	gameObject.transform.position -= (diff-myObjektGefunden.transform.position.y-myObjektGefunden.transform.localScale.y/2f)*Vector3.up;
			}
			if (myObjectBedienung == null && !bCopy) {
				myStillstandskamera.LookAt(this.transform.position);
				Vector3 myVektorQ = this.transform.position - myStillstandskamera.transform.position;
				// The camera only follows when the Batch script allows position changes.
				if (myBatchScript.setPosReleased()) {
					myStillstandskamera.Nachfahren(myVektorQ-myStillstandskamera.transform.forward*20+myStillstandskamera.transform.up*10);
				}
		    }
			// The plate's LLink gets a link to the launcher's full path, so the plate knows which
			// launcher stands on it.
			LLink myLLink = myObjektGefunden.GetComponent<LLink>();
			GameObject myTest = gameObject;
			string sObjName = "";
			// Builds the path from InstObjekte down to the launcher. Example:
			// "InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren/Kugelgenerator3". The launcher
			// must have an ancestor named InstObjekte, or the walk runs past the root.
			while (myTest.name != "InstObjekte") {
				sObjName = "/" + myTest.name + sObjName;
				myTest = myTest.transform.parent.gameObject;
			}
			myLLink.makeLink("InstObjekte" + sObjName, lTyp.isKugelgenerator);
			// Inside a group, the common launcher folder also gets a link, with the path from the
			// Batch script.
			if (myKugelGenDir != myKugelGenDirUr) {
				myLLink = myKugelGenDirUr.GetComponent<LLink>();
				string sPfadname = myBatchScript.getPfadname(gameObject);
				myLLink.makeLink(sPfadname, lTyp.isKugelgenerator);
			}
		} else if (myObjektGefunden.tag == "wandwuerfel") {
		    float diff = gameObject.transform.position.y;
			Wuerfel2 myWuerfel2Script = myObjektGefunden.GetComponent<Wuerfel2>();
		    gameObject.transform.position -= (diff-myObjektGefunden.transform.position.y-myWuerfel2Script.myWuerfelInfo.fRaster/2f)*Vector3.up;
			if (myObjectBedienung == null) {
				positionNachfahren((gameObject.transform.position.y-diff)*Vector3.up);
		    }
		} else {
			myInactiveScript.MessageBox("Das ist kein geeigneter Standort für eienen Kugelgenerator. Bitte woanders probieren.");
			MenueKugelgeneratorLoeschen();
			Destroy(gameObject);
			return;
		}
		// Freezing and then destroying the sweep body leaves the launcher static. BodenFaellt
		// later uses the null myRigid to tell that placement has finished.
		myRigid.constraints = RigidbodyConstraints.FreezeAll;
		Destroy(myRigid);
		myRigid = null;
		// The yaw between the launcher's world and local rotation. Example: world 120°, local 30°
		// gives 90°. starteKugel adds it so a local direction becomes a world direction for the
		// impulse.
		fWinkelZus = transform.rotation.eulerAngles.y-transform.localRotation.eulerAngles.y;
		if (!batch) {
			MenueKugelgeneratorEinhaengen();
			// A new parentless object has equal local and world rotation, so its yaw toward the
			// camera becomes the first launch direction.
			GameObject myDummyObj = new GameObject();
			myDummyObj.transform.position = transform.position;
			myDummyObj.transform.LookAt(myStillstandskamera.transform);
			// All three guide lines start with the launcher's own local rotation until a slider
			// sets them.
			myLine3.transform.localRotation = transform.localRotation;
			myLine2.transform.localRotation = transform.localRotation;
			myLine1.transform.localRotation = transform.localRotation;
			if(!batch) {
				mySliderRichtung.value = myDummyObj.transform.localRotation.eulerAngles.y;
			}
			fRichtung = myDummyObj.transform.localRotation.eulerAngles.y;
			Destroy(myDummyObj);
			myDummyObj = null;
		} else {
			// Replay applies each recorded value only when present: none for the enums, NaN for
			// floats, and the bool return of getParameterBoolRef.
			Quaternion q = Quaternion.identity;
			if (myBatchScript.getRotation(ref q)) {
				gameObject.transform.localRotation = q;
			}
			KGModus myModeQ = myBatchScript.getParameterModusKugelgenerator();
			if (myModeQ != KGModus.none) {
				myModus = myModeQ;
			}
			KugelFarbe myKugelFarbeq = myBatchScript.getParameterFarbeKugel();
			if (myKugelFarbeq != KugelFarbe.none) {
				this.myKugelFarbe = myKugelFarbeq;
			}
			float fWert = myBatchScript.getParameterFloat("fRichtung");
			if (!float.IsNaN(fWert)) {
				fRichtung = fWert;
			}
			fWert = myBatchScript.getParameterFloat("fWinkel");
			if (!float.IsNaN(fWert)) {
				fWinkel = fWert;
			}
			fWert = myBatchScript.getParameterFloat("fGeschwindigkeit");
			if (!float.IsNaN(fWert)) {
				fGeschwindigkeit = fWert;
			}
			fWert = myBatchScript.getParameterFloat("fLautstaerke");
			if (!float.IsNaN(fWert)) {
				fVolume = fWert;
			}
			fWert = myBatchScript.getParameterFloat("fHelligkeit");
			if (!float.IsNaN(fWert)) {
				fHelligkeit = fWert;
			}
			bool bWert = false;
			if (myBatchScript.getParameterBoolRef("bTuerAuf", ref bWert)) {
				bTuerAuf = bWert;
			}
			// Line3 shows the direction, and Line1 and Line2 the edges of the fan. Example:
			// direction 90 with spread 40 puts the lines at 70, 90 and 110.
			myLine3.transform.localRotation = Quaternion.Euler(0f, fRichtung, 0f);
			myLine1.transform.localRotation = Quaternion.Euler(0f, fRichtung - fWinkel / 2, 0f);
			myLine2.transform.localRotation = Quaternion.Euler(0f, fRichtung + fWinkel / 2, 0f);
			// A launcher recorded as running starts at once; passing true lets the start pass the
			// "already running" check.
			if (myModus == KGModus.start) {
				OnButtonStartPressed(true);
			}
			if (!bCopy && myBatchScript.setPosReleased()) {
				myStillstandskamera.Nachfahren(transform.position-myStillstandskamera.transform.position-50*Vector3.forward+20*Vector3.up);
			}
            // The replayed values become the Alt baseline, so the next diff only contains changes
            // made after this point.
            fGeschwindigkeitAlt = fGeschwindigkeit;
			fHelligkeitAlt = fHelligkeit;
			fRichtungAlt = fRichtung;
			fWinkelAlt = fWinkel;
			fVolumeAlt = fVolume;
            myKugelFarbeAlt = myKugelFarbe;
            myModusAlt = myModus;
			bTuerAufAlt = bTuerAuf;
			// bErstdurchlauf2 is still true here, so this writes the launcher's full step.
			BatchEintragen();
			// The ground's LLink gets a stehtAuf link to the launcher's path, with or without the
			// group folder.
			LLink myLLink = myObjektGefunden.GetComponent<LLink>();
			GameObject myGruppeGO = myInactiveScript.GetActGruppe();
			if (myGruppeGO == null) {
				myLLink.makeLink("InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren/"+gameObject.name, lTyp.stehtAuf);
			} else {
				myLLink.makeLink("InstObjekte/Gruppen/"+myGruppeGO.name+"/Kugelgeneratoren/"+gameObject.name, lTyp.stehtAuf);
			}
			// Closes the replayed step in the Batch script.
			myBatchScript.stepEnd();
		}
		isAngelaufen = true;
	}

	/// <summary>
	/// Looks up the shared scene objects, the ball template and the guide lines. The launcher
	/// folder found here is also kept as myKugelGenDirUr, to tell later whether Start moved it into
	/// a group.
	/// </summary>
	private void iniVar() {
		GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
		myInactiveScript = myInactive.GetComponent<Inaktiv>();
		myBatchScript = myInactive.GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myKugeltemplate = myVorlagen.transform.Find("Kugel").gameObject;
		myLine1 = gameObject.transform.Find("RigidObjekt/Sphere/Line1").gameObject;
		myLine2 = gameObject.transform.Find("RigidObjekt/Sphere/Line2").gameObject;
		myLine3 = gameObject.transform.Find("RigidObjekt/Sphere/Line3").gameObject;
		myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        myKugelGenDir = myInstObj.transform.Find("ObjekteEventsteuerung/Kugelgeneratoren").gameObject;
		myKugelGenDirUr = myKugelGenDir;
	}

	private void positionNachfahren(Vector3 korr) {
		myStillstandskamera.Nachfahren(korr);
	}

	void Update() {
	}

	/// <summary>
	/// Removes the launcher's recorded step when it has an id, unhooks its menu, drops all its
	/// links and destroys it. Destroy is deferred to the end of the frame, so the code after it
	/// still runs.
	/// </summary>
	public void OnButtonDeletePressed() {
		iDscript mydscript = null;
		try {
			mydscript = gameObject.GetComponent<iDscript>();
		} catch {};
		if (mydscript!=null) {
			myBatchScript.deleteStep(mydscript.iD, "");
		}
		if (!batch) {
			MenueKugelgeneratorLoeschen();
		}
		gameObject.GetComponent<LLink>().clearLinks();
		Destroy(gameObject);
        if (myObjectBedienung != null) {
            // Calls back into the object menu and then lets go of it.
            myObjectBedienung.OnButtonMouseRelPressed();
			myObjectBedienung = null;
		}
	}

	/// <summary>
	/// Hooks the shared settings menu to this launcher; it returns at once if it is already hooked,
	/// so listeners are never added twice.
	/// </summary>
	private void MenueKugelgeneratorEinhaengen() {
		if (myMenueKugelgenerator != null) {
			return;
		}
        myInactiveScript.activate("MenueKugelgenerator");
        myMenueKugelgenerator = myInactiveScript.GetObject("MenueKugelgenerator");
		// With includeInactive set to true, controls in hidden parts of the menu are found as
		// well.
		Button[] myButtons = myMenueKugelgenerator.GetComponentsInChildren<Button>(true);
		foreach (Button b in myButtons) {
			if (b.name == "ButtonStart") {
				myButtonStart = b;
			}
			if (b.name == "ButtonStop") {
				myButtonStop = b;
			}
			if (b.name == "ButtonAllesLoeschen") {
				myButtonAllesLoeschen = b;
			}
			if (b.name == "ButtonOst") {
				myButtonOstVerschieben = b;
			}
			if (b.name == "ButtonWest") {
				myButtonWestVerschieben = b;
			}
			if (b.name == "ButtonNord") {
				myButtonNordVerschieben = b;
			}
			if (b.name == "ButtonSued") {
				myButtonSuedVerschieben = b;
			}
			if (b.name == "ButtonTestkugel") {
				myButtonTestkugel = b;
			}
			if (b.name == "ButtonMenueSchliessen") {
				myButtonMenueSchliessen = b;
			}
		}
		Slider[] mySliders = myMenueKugelgenerator.GetComponentsInChildren<Slider>(true);
		foreach (Slider s in mySliders) {
			if (s.name == "SliderRichtung") {
				mySliderRichtung = s;
			} else if (s.name == "SliderWinkel") {
				mySliderWinkel = s;
			} else if (s.name == "SliderGeschwindigkeit") {
				mySliderGeschwindigkeit = s;
			} else if (s.name == "SliderLautstaerke") {
				mySliderLautstaerke = s;
			} else if (s.name == "SliderHelligkeit") {
				mySliderHelligkeit = s;
			}
		}
		Toggle[] myToggles = myMenueKugelgenerator.GetComponentsInChildren<Toggle>(true);
		foreach (Toggle t in myToggles) {
			if (t.name == "ToggleWeiss") {
				myToggleWeiss = t;
			} else if (t.name == "ToggleBunt") {
				myToggleBunt = t;
			} else if (t.name == "ToggleRot") {
				myToggleRot = t;
			} else if (t.name == "ToggleBlau") {
				myToggleBlau = t;
			} else if (t.name == "ToggleGruen") {
				myToggleGruen = t;
			} else if (t.name == "TuerenAuf") {
				myToggleTuerAuf = t;
			} else if (t.name == "TuerenZu") {
				myToggleTuerZu = t;
			}
		}
        myTextEventbearteitungLaeuft = myMenueKugelgenerator.transform.Find("VerschiebbarerBereich/TextEventbearbeitungLaeuft").gameObject;
        myImageBackground = myMenueKugelgenerator.transform.Find("VerschiebbarerBereich/Rahmen").gameObject.GetComponent<Image>();
        // The listeners read the slider's own value, which is the same as the value passed in.
        // They are attached before the values are written below, so each write runs its handler.
        mySliderRichtung.onValueChanged.AddListener ((float a) => OnSliderRichtungChanged(mySliderRichtung.value));
        mySliderWinkel.onValueChanged.AddListener((float a) => OnSliderWinkelChanged(mySliderWinkel.value));
        mySliderGeschwindigkeit.onValueChanged.AddListener((float a) => OnSliderGeschwindigkeitChanged(mySliderGeschwindigkeit.value));
        mySliderLautstaerke.onValueChanged.AddListener((float a) => OnSliderLautstaerkeChanged(mySliderLautstaerke.value));
        mySliderHelligkeit.onValueChanged.AddListener((float a) => OnSliderHelligkeitChanged(mySliderHelligkeit.value));
		myButtonAllesLoeschen.onClick.AddListener (OnButtonDeletePressed);
		myButtonOstVerschieben.onClick.AddListener (OnButtonOstVerschiebenPressed);
		myButtonWestVerschieben.onClick.AddListener (OnButtonWestVerschiebenPressed);
		myButtonNordVerschieben.onClick.AddListener (OnButtonNordVerschiebenPressed);
		myButtonSuedVerschieben.onClick.AddListener (OnButtonSuedVerschiebenPressed);
		myButtonTestkugel.onClick.AddListener (OnButtonTestkugelPressed);
		myButtonStart.onClick.AddListener (OnButtonStartPressed);
		myButtonStop.onClick.AddListener (OnButtonStopPressed);
		myButtonMenueSchliessen.onClick.AddListener (OnButtonMenueSchliessenPressed);
		// The door listener is also attached before the door toggle is set, so switching it on
		// below opens the house's doors.
		myToggleTuerAuf.onValueChanged.AddListener ((bool a) => OnValueTuerAufChanged());
		// The door toggles can only be used when the launcher stands on a plate inside a house.
		if (myBauplatteScript != null) {
			myToggleTuerAuf.interactable = true;
			myToggleTuerZu.interactable = true;
		} else {
			myToggleTuerAuf.interactable = false;
			myToggleTuerZu.interactable = false;
		}
        // Inverse of OnSliderGeschwindigkeitChanged. Example: fGeschwindigkeit 1 gives
        // 200·ln(5.995)/ln(1000), about 51.9. The handler turns that back into 1, unless the
        // slider's range clamps the value.
        mySliderGeschwindigkeit.value = 200f * Mathf.Log(fGeschwindigkeit * 999f / 200f + 1f) / Mathf.Log(1000f);
        // Same log scale with top value 100. Example: fVolume 1 gives 100·ln(10.99)/ln(1000),
        // about 34.7.
        mySliderLautstaerke.value = 100f * Mathf.Log(fVolume * 999f / 100f + 1f) / Mathf.Log(1000f);
        mySliderHelligkeit.value = fHelligkeit*10f;
        mySliderRichtung.value = fRichtung;
        mySliderWinkel.value = fWinkel;
        // The colour toggles are set before their listeners are attached, so this only changes the
        // display.
        switch (myKugelFarbe) {
            case KugelFarbe.blau:
                myToggleBlau.isOn = true;
                break;
            case KugelFarbe.bunt:
                myToggleBunt.isOn = true;
                break;
            case KugelFarbe.gruen:
                myToggleGruen.isOn = true;
                break;
            case KugelFarbe.rot:
                myToggleRot.isOn = true;
                break;
            case KugelFarbe.weiss:
                myToggleWeiss.isOn = true;
                break;
        }
        // Doors open switches the open toggle on. Otherwise the closed toggle is switched on only
        // when bTuerAuf differs from the baseline: the event baseline during an event change, the
        // recorded one otherwise. TuerenZu has no listener of its own here.
        if (bTuerAuf) {
			myToggleTuerAuf.isOn = true;
		} else {
			if (bChangeEventRunning) {
				if (bTuerAuf != bTuerAufEvAlt) {
					myToggleTuerZu.isOn = true;
				}
			} else {
				if (bTuerAuf != bTuerAufAlt) {
					myToggleTuerZu.isOn = true;
				}
			}
		}
		myToggleBlau.onValueChanged.AddListener(OnToggleBlauChanged);
		myToggleWeiss.onValueChanged.AddListener(OnToggleWeissChanged);
		myToggleRot.onValueChanged.AddListener(OnToggleRotChanged);
		myToggleGruen.onValueChanged.AddListener(OnToggleGruenChanged);
		myToggleBunt.onValueChanged.AddListener(OnToggleBuntChanged);
		// The menu's position depends on where it was opened from. From the object menu it is
		// placed next to the launcher button one frame later, in setPos.
		if (myObjectBedienung == null) {
			if (myButtonMalenAbschliessen != null) {
				GameObject verschiebBereich = myMenueKugelgenerator.transform.Find("VerschiebbarerBereich").gameObject;
				StartCoroutine(myStillstandskamera.setPos(verschiebBereich, (myButtonKugelgenerator.gameObject.transform.position-Vector3.up*160f)));
			}
		} else {
	        if (myButtonKugelgenerator != null) {
	            StartCoroutine(setPos());
	        }
		}
		// The button of the current mode shows green, and red when hovered; the other button gets
		// default colours.
		myButtonStart.colors = ColorBlock.defaultColorBlock;         
        myButtonStop.colors = ColorBlock.defaultColorBlock;         
		if (myModus == KGModus.start) {
			ColorBlock myBlock = myButtonStart.colors;
			myBlock.highlightedColor = Color.red;
			myBlock.normalColor = Color.green;
			myButtonStart.colors = myBlock;
		} else {
			ColorBlock myBlock = myButtonStop.colors;
			myBlock.highlightedColor = Color.red;
			myBlock.normalColor = Color.green;
			myButtonStop.colors = myBlock;
		}
        myLine3.transform.localRotation = Quaternion.Euler(0f, fRichtung, 0f);
        myLine1.transform.localRotation = Quaternion.Euler(0f, fRichtung - fWinkel / 2, 0f);
        myLine2.transform.localRotation = Quaternion.Euler(0f, fRichtung + fWinkel / 2, 0f);
    }

	/// <summary>
	/// The colour handlers only act on the toggle being switched on and ignore the switch-off of
	/// the previous one. So the last toggle turned on decides myKugelFarbe.
	/// </summary>
	private void OnToggleBlauChanged(bool bOn) {
		if (bOn) {
            myKugelFarbe = KugelFarbe.blau;
		}
	}

	private void OnToggleWeissChanged(bool bOn) {
		if (bOn) {
            myKugelFarbe = KugelFarbe.weiss;
		}
	}
	
	private void OnToggleRotChanged(bool bOn) {
		if (bOn) {
            myKugelFarbe = KugelFarbe.rot;
		}
	}

	private void OnToggleBuntChanged(bool bOn) {
		if (bOn) {
            myKugelFarbe = KugelFarbe.bunt;
		}
	}

	private void OnToggleGruenChanged(bool bOn) {
		if (bOn) {
            myKugelFarbe = KugelFarbe.gruen;
		}
	}

	/// <summary>
	/// Undoes MenueKugelgeneratorEinhaengen. The null check on the slider makes a second call
	/// return at once.
	/// </summary>
	private void MenueKugelgeneratorLoeschen() {
		if (myMenueKugelgenerator == null || mySliderRichtung == null) {
			return;
		}
		mySliderRichtung.onValueChanged.RemoveAllListeners ();
		// The fields are nulled because other methods use them as "menu is hooked" signs:
		// OnButtonStartPressed, OnButtonStopPressed, BatchEintragen, BatchChange and GetVolume.
		mySliderRichtung = null;
		mySliderWinkel.onValueChanged.RemoveAllListeners ();
		mySliderWinkel = null;
		mySliderGeschwindigkeit.onValueChanged.RemoveAllListeners ();
		mySliderGeschwindigkeit = null;
		mySliderLautstaerke.onValueChanged.RemoveAllListeners ();
		mySliderLautstaerke = null;
		mySliderHelligkeit.onValueChanged.RemoveAllListeners ();
		mySliderHelligkeit = null;
		myButtonAllesLoeschen.onClick.RemoveAllListeners ();
		myButtonAllesLoeschen = null;
		myButtonOstVerschieben.onClick.RemoveAllListeners ();
		myButtonOstVerschieben = null;
		myButtonWestVerschieben.onClick.RemoveAllListeners ();
		myButtonWestVerschieben = null;
		myButtonNordVerschieben.onClick.RemoveAllListeners ();
		myButtonNordVerschieben = null;
		myButtonSuedVerschieben.onClick.RemoveAllListeners ();
		myButtonSuedVerschieben = null;
		myButtonTestkugel.onClick.RemoveAllListeners ();
		myButtonTestkugel = null;
		myButtonStart.onClick.RemoveAllListeners ();
		myButtonStart = null;
		myButtonStop.onClick.RemoveAllListeners ();
		myButtonStop = null;
		myButtonMenueSchliessen.onClick.RemoveAllListeners ();
		myButtonMenueSchliessen = null;
		myToggleBlau.onValueChanged.RemoveAllListeners();
		myToggleBlau = null;
		myToggleRot.onValueChanged.RemoveAllListeners();
		myToggleRot = null;
		myToggleWeiss.onValueChanged.RemoveAllListeners();
		myToggleWeiss = null;
		myToggleGruen.onValueChanged.RemoveAllListeners();
		myToggleGruen = null;
		myToggleBunt.onValueChanged.RemoveAllListeners();
		myToggleBunt = null;
		// Only the door listener is removed here; the door toggle fields keep their references.
		myToggleTuerAuf.onValueChanged.RemoveAllListeners();
        myInactiveScript.deActivate("MenueKugelgenerator");
        myMenueKugelgenerator = null;
	}

	public void OnButtonStartPressed() {
		OnButtonStartPressed(false);
	}

	/// <summary>
	/// bStartX lets the start pass the "already running" check only during this call, for restarts
	/// from events and replay.
	/// </summary>
	public void OnButtonStartXPressed() {
        bStartX = true;
		OnButtonStartPressed(false);
		bStartX = false;
	}

	/// <summary>
	/// bKugelsperre blocks a new ball while the previous one is still rising, and bSchleife a
	/// second shooting loop while one runs. A plain button press is ignored when the launcher
	/// already runs.
	/// </summary>
	public void OnButtonStartPressed(bool batch) {
        if (bKugelsperre || bSchleife) {
            return;
        }
		// The parameter hides the batch field: true marks a start from replay, which may also
		// start a launcher already in start mode.
		if (myModus == KGModus.start && !batch && !bStartX) {
			return;
		}
		myModus = KGModus.start;
		bSchleife = true;
        // The first ball is made here and placed 8.5 units above the launcher, or 2.805 when
        // shrunk. StartFortsetzen then lifts and launches it.
        myKugel = Instantiate(myKugeltemplate);
        myKugel.transform.SetParent(gameObject.transform.Find("Kugeln"));
		// GetKugelNummer counts up, so the balls under Kugeln are named Kugel0, Kugel1 and so on.
		myKugel.name = "Kugel"+GetKugelNummer();
		if (bSchrumpf) {
			myKugel.transform.localScale *= fSchrumpfFaktor;
		    myKugel.transform.position = transform.position+8.5f*Vector3.up*fSchrumpfFaktor;
		} else {
		    myKugel.transform.position = transform.position+8.5f*Vector3.up;
    	}
        // Picks a sound number from 1 to 3; a Random.value of exactly 1 would give 4.
        myKugel.GetComponent<KugelScript2>().mySound = 1 + (int)(UnityEngine.Random.value * 3f);
        myKugel.SetActive(true);
		// In replay the camera moves to 50 units up and back from the launcher, or 20·0.33 = 6.6
		// when shrunk, and looks at it.
		if (batch && myBatchScript.setPosReleased()) {
			if (!bSchrumpf) {
				myStillstandskamera.transform.position = transform.position + (transform.up - transform.forward) * 50f;
			} else {
				myStillstandskamera.transform.position = transform.position + (transform.up - transform.forward) * 20f * fSchrumpfFaktor;
			}
			myStillstandskamera.LookAt(transform.position);
		}
		myBatchScript.stepEnd();
		bErstdurchlauf = true;
		if (myButtonStop != null) {
			myButtonStop.colors = ColorBlock.defaultColorBlock;
			ColorBlock myBlock = myButtonStart.colors;
			myBlock.highlightedColor = Color.red;
			myBlock.normalColor = Color.green;
			myButtonStart.colors = myBlock;
		}
		StartCoroutine(StartFortsetzen());
	}

	/// <summary>
	/// Shooting loop. It launches the waiting ball through starteKugel and waits for the lift to
	/// end, then pauses 0.4 s and spawns the next ball. Example: at speed 1 the lift takes 20 ×
	/// 0.02 s, so about one ball every 0.8 s.
	/// </summary>
	IEnumerator StartFortsetzen() {
		myTime = System.DateTime.Now;
		do {
			if (bErstdurchlauf) {
				if (!bSchleife) {
					break;
				}
				bAbbruch = false;
				// yield return on the inner coroutine waits until the ball has been launched or
				// aborted.
				yield return StartCoroutine(starteKugel());
                bErstdurchlauf = false;
                if (bDebugTime) {
				    myTime2 = System.DateTime.Now;
				    myTime2.Subtract(myTime);
				    myTime = myTime2;
                    iDurchlauf++;
				}
			}
			yield return new WaitForSeconds(0.4f);
			// A lock still held means another lift is running, for example a test ball. This round
			// then spawns nothing and checks again after the next 0.4 s.
			if (bKugelsperre) {
                myInactiveScript.MessageBox("Fehler: Kugelausstoß nicht synchronisiert");
                bErstdurchlauf = false;
            } else {
                // A stop during the pause ends the loop before a new ball appears.
                if (!bSchleife) {
                    break;
                }
                myKugel = Instantiate(myKugeltemplate);
                myKugel.transform.SetParent(gameObject.transform.Find("Kugeln"));
                myKugel.name = "Kugel"+GetKugelNummer();
                if (bSchrumpf) {
                    myKugel.transform.localScale *= fSchrumpfFaktor;
                    myKugel.transform.position = transform.position+8.5f*Vector3.up*fSchrumpfFaktor;
                } else {
                    myKugel.transform.position = transform.position+8.5f*Vector3.up;
                }
                myKugel.GetComponent<KugelScript2>().mySound = 1 + (int)(UnityEngine.Random.value * 3f);
                myKugel.SetActive(true);
                if (!bSchleife) {
                    Destroy(myKugel);
                }
                bErstdurchlauf = true;
            }
        } while (bSchleife);
	}

	/// <summary>
	/// Stop only sets the flags. The loop ends at its next check, and a ball being lifted is
	/// destroyed at the next step of starteKugel.
	/// </summary>
	public void OnButtonStopPressed() {
		OnButtonStopPressed(false);
	}

	public void OnButtonStopPressed(bool batch) {
		myModus = KGModus.stop;
		bSchleife = false;
		bAbbruch = true;
		if (myButtonStart != null) {
			myButtonStart.colors = ColorBlock.defaultColorBlock;         
			ColorBlock myBlock = myButtonStop.colors;
			myBlock.highlightedColor = Color.red;
			myBlock.normalColor = Color.green;
			myButtonStop.colors = myBlock;
		}
	}

	public void OnButtonMenueSchliessenPressed() {
		OnButtonMenueSchliessenPressed(false);
	}

	/// <summary>
	/// Closing has three paths. During event creation it fills a new event record; during an event
	/// change it updates the existing record; otherwise it records the launcher's own changes. Both
	/// event paths then restore the launcher through WerteZurueckstellen.
	/// </summary>
	public void OnButtonMenueSchliessenPressed(bool batch) {
	    if (bCreateEventRunning) {
            myLastEventUebergeben.myDatensatz.nameObjekt = gameObject.name;
		    myLastEventUebergeben.myDatensatz.pfadName = myBatchScript.getPfadname(gameObject);
	        myLastEventUebergeben.myDatensatz.eventArt = Eventsteuerung.selectArt.kugelgenerator;
	        myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz = new DatensatzEventKugelgenerator();
	        DatensatzEventKugelgenerator myDatensatzEventKugelgenerator = myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz;
			// From the menu, the event takes the launcher's live values. The colour is the first
			// toggle switched on, checked in the order blue, red, green, white, colourful, and
			// none if no toggle is on.
			if (!batch) {
		        myDatensatzEventKugelgenerator.KGModus = myModus;
		        myDatensatzEventKugelgenerator.pos = transform.position;
		        myDatensatzEventKugelgenerator.rot = transform.localRotation;
		        KugelFarbe Farb = KugelFarbe.none;
		        if (myToggleBlau.isOn) {
                    Farb = KugelFarbe.blau;
		        } else if (myToggleRot.isOn) {
                    Farb = KugelFarbe.rot;
		        } else if (myToggleGruen.isOn) {
                    Farb = KugelFarbe.gruen;
		        } else if (myToggleWeiss.isOn) {
                    Farb = KugelFarbe.weiss;
		        } else if (myToggleBunt.isOn) {
                    Farb = KugelFarbe.bunt;
                }
		        myDatensatzEventKugelgenerator.color = Farb;
		        myDatensatzEventKugelgenerator.fRichtung = fRichtung;
		        myDatensatzEventKugelgenerator.fWinkel = fWinkel;
		        myDatensatzEventKugelgenerator.fGeschwindigkeit = fGeschwindigkeit;
		        myDatensatzEventKugelgenerator.fVolume = fVolume;
		        myDatensatzEventKugelgenerator.fHelligkeit = fHelligkeit;
		        myDatensatzEventKugelgenerator.bTuerAuf = bTuerAuf;
	        } else {
		        // In replay the event data comes from the recorded step. Missing floats stay NaN
		        // and a missing mode stays none.
		        myDatensatzEventKugelgenerator.KGModus = myBatchScript.getParameterModusKugelgenerator();
                myDatensatzEventKugelgenerator.pos = myBatchScript.getPosition();
                Quaternion myQuaternion = Quaternion.identity;
                if (myBatchScript.getRotation(ref myQuaternion)) {
                    myDatensatzEventKugelgenerator.rot = myQuaternion;
		        }
                myDatensatzEventKugelgenerator.color = myBatchScript.getParameterFarbeKugel();
		        myDatensatzEventKugelgenerator.fRichtung = myBatchScript.getParameterFloat("fRichtung");
		        myDatensatzEventKugelgenerator.fWinkel = myBatchScript.getParameterFloat("fWinkel");
                myDatensatzEventKugelgenerator.fGeschwindigkeit = myBatchScript.getParameterFloat("fGeschwindigkeit");
		        myDatensatzEventKugelgenerator.fVolume = myBatchScript.getParameterFloat("fLautstaerke");
		        myDatensatzEventKugelgenerator.fHelligkeit = myBatchScript.getParameterFloat("fHelligkeit");
		        // The recorded door setting is read into bTuerAuf, and the event takes its value.
		        // WerteZurueckstellen then restores bTuerAuf.
		        myBatchScript.getParameterBoolRef("bTuerAuf", ref bTuerAuf);
		        myDatensatzEventKugelgenerator.bTuerAuf = bTuerAuf;
	        }
	        // Writes the event step first, then restores the launcher. The restore coroutine runs
	        // at once up to its first wait.
	        BatchEintragenEvent();
            StartCoroutine(WerteZurueckstellen());
        } else if (bChangeEventRunning) {
			if (!batch) {
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.pos = transform.position;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.rot = transform.localRotation;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.KGModus = myModus;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.color = myKugelFarbe;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fRichtung = fRichtung;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fWinkel = fWinkel;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fGeschwindigkeit = fGeschwindigkeit;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fVolume = fVolume;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fHelligkeit = fHelligkeit;
				myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.bTuerAuf = bTuerAuf;
			} else {
                // Negative infinity from getPosition means the step has no position.
                if (!myBatchScript.getPosition().Equals(Vector3.negativeInfinity)) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.pos = myBatchScript.getPosition();
                }
                Quaternion myQuaternion = Quaternion.identity;
                if (myBatchScript.getRotation(ref myQuaternion)) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.rot = myQuaternion;
                }
				myModus = myBatchScript.getParameterModusKugelgenerator();
				if (myModus != KGModus.none) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.KGModus = myModus;
				}
				myKugelFarbe = myBatchScript.getParameterFarbeKugel();
				if (myKugelFarbe != KugelFarbe.none) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.color = myKugelFarbe;
				}
				fRichtung = myBatchScript.getParameterFloat("fRichtung");
				if (!float.IsNaN(fRichtung)) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fRichtung = fRichtung;
				}
				fWinkel = myBatchScript.getParameterFloat("fWinkel");
				if (!float.IsNaN(fWinkel)) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fWinkel = fWinkel;
				}
				fGeschwindigkeit = myBatchScript.getParameterFloat("fGeschwindigkeit");
				if (!float.IsNaN(fGeschwindigkeit)) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fGeschwindigkeit = fGeschwindigkeit;
				}
				fVolume = myBatchScript.getParameterFloat("fLautstaerke");
				if (!float.IsNaN(fVolume)) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fVolume = fVolume;
				}
				fHelligkeit = myBatchScript.getParameterFloat("fHelligkeit");
				if (!float.IsNaN(fHelligkeit)) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fHelligkeit = fHelligkeit;
				}
				bool bWert = false;
				if (myBatchScript.getParameterBoolRef("bTuerAuf", ref bWert)) {
					myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.bTuerAuf = bWert;
				}
			}
			BatchEintragenEvent();
            StartCoroutine(WerteZurueckstellen());
		} else {
			if (bChangeEventRunning || bCreateEventRunning) {
				BatchEintragenEvent();
			} else {
				BatchEintragen();
				// The position and rotation snapshot is taken only here, after the record is
				// written.
				posAlt = transform.localPosition;
				rotAlt = transform.localRotation;
			}
			fGeschwindigkeitAlt = fGeschwindigkeit;
			fHelligkeitAlt = fHelligkeit;
			fRichtungAlt = fRichtung;
			fWinkelAlt = fWinkel;
			fVolumeAlt = fVolume;
			myKugelFarbeAlt = myKugelFarbe;
			myModusAlt = myModus;
			bTuerAufAlt = bTuerAuf;

			// The menu is removed before the step is closed.
			MenueKugelgeneratorLoeschen();
			myBatchScript.stepEnd();
		}
		// If placement never set the ground object, the selected plate is used, so the stehtAuf
		// link below has a target.
		if (myObjektGefunden == null) {
			if (myBauplatteSelect != null) {
				myObjektGefunden = myBauplatteSelect;
			}
		}
		LLink myLLink = myObjektGefunden.GetComponent<LLink>();
		GameObject myGruppeGo = myInactiveScript.GetActGruppe();
		if (myGruppeGo == null) {
			myLLink.makeLink("InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren/" + gameObject.name, lTyp.stehtAuf);
		} else {
			myLLink.makeLink("InstObjekte/Gruppen/" + myGruppeGo.name + "/Kugelgeneratoren/" + gameObject.name, lTyp.stehtAuf);
		}
		// Both event flags are cleared after every path, so the next close counts as a plain
		// close.
		bChangeEventRunning = false;
		bCreateEventRunning = false;
	}

	/// <summary>
	/// Puts back the position, rotation and settings saved before the event edit, and redraws the
	/// guide lines. The saved mode then decides: a stopped launcher stays stopped, and a running
	/// one is stopped at once and started again 3 s later through the forced start.
	/// </summary>
	IEnumerator WerteZurueckstellen() {
        transform.localPosition = posAlt;
		transform.localRotation = rotAlt;
		myModus = myModusAlt;
		myKugelFarbe = myKugelFarbeAlt;
		fRichtung = fRichtungAlt;
		fWinkel = fWinkelAlt;
		fGeschwindigkeit = fGeschwindigkeitAlt;
		fVolume = fVolumeAlt;
		fHelligkeit = fHelligkeitAlt;
		bTuerAuf = bTuerAufAlt;
        myLine3.transform.localRotation = Quaternion.Euler(0f, fRichtung, 0f);
        myLine1.transform.localRotation = Quaternion.Euler(0f, fRichtung - fWinkel / 2, 0f);
        myLine2.transform.localRotation = Quaternion.Euler(0f, fRichtung + fWinkel / 2, 0f);
		// Without replay, the menu is removed, the event hint is hidden and the frame gets its
		// saved colour back.
		switch (myModus) {
		case KGModus.start:
			bSchleife = false;
			bAbbruch = true;
			if (!batch) {
                MenueKugelgeneratorLoeschen();
                myTextEventbearteitungLaeuft.SetActive(false);
                if (myColorRahmenAlt != Color.cyan) {
                    myImageBackground.color = myColorRahmenAlt;
                }
            }
            // The 3 s wait gives the stopped loop time to end, since the restart is refused while
            // bSchleife or bKugelsperre is still set.
            yield return new WaitForSeconds(3f);
			OnButtonStartXPressed();
			break;
		case KGModus.stop:
			if (!batch) {
				MenueKugelgeneratorLoeschen();
                myTextEventbearteitungLaeuft.SetActive(false);
				if (myColorRahmenAlt != Color.cyan) {
					myImageBackground.color = myColorRahmenAlt;
				}
			}
			OnButtonStopPressed();
			break;
		}
		myBatchScript.stepEnd();
	}

	/// <summary>
	/// The move buttons shift the launcher by half a grid along its own axes. Example: fRaster 5
	/// moves it 2.5 units.
	/// </summary>
	private void OnButtonOstVerschiebenPressed() {
		if (bBlickrichtung) {
			gameObject.transform.position+= fRaster/2f*transform.right;
		} else {
			gameObject.transform.position-= fRaster/2f*transform.right;
		}
	}

	private void OnButtonWestVerschiebenPressed() {
		if (bBlickrichtung) {
			gameObject.transform.position-= fRaster/2f*transform.right;
		} else {
			gameObject.transform.position+= fRaster/2f*transform.right;
		}
	}

	private void OnButtonNordVerschiebenPressed() {
		if (bBlickrichtung) {
			gameObject.transform.position+= fRaster/2f*transform.forward;
		} else {
			gameObject.transform.position-= fRaster/2f*transform.forward;
		}
	}

	private void OnButtonSuedVerschiebenPressed() {
		if (bBlickrichtung) {
			gameObject.transform.position-= fRaster/2f*transform.forward;
		} else {
			gameObject.transform.position+= fRaster/2f*transform.forward;
		}
	}

	/// <summary>
	/// Shoots a single ball without starting the loop. The colour is first taken from whichever
	/// toggle is on while the menu is hooked.
	/// </summary>
	public void OnButtonTestkugelPressed() {
	    if (bKugelsperre) {
	        return;
	    }
	    myKugel = Instantiate(myKugeltemplate);
        myKugel.transform.SetParent(gameObject.transform.Find("Kugeln"));
        myKugel.transform.position = transform.position+8.5f*Vector3.up;
		myKugel.name = "Kugel"+GetKugelNummer();
		if (bSchrumpf) {
			myKugel.transform.localScale *= fSchrumpfFaktor;
		}
        myKugel.GetComponent<KugelScript2>().mySound = 1 + (int)(UnityEngine.Random.value * 3f);
        myKugel.SetActive(true);
        if (myMenueKugelgenerator != null) {
            if (myToggleBlau.isOn) {
                myKugelFarbe = KugelFarbe.blau;
            } else if (myToggleWeiss.isOn) {
                myKugelFarbe = KugelFarbe.weiss;
            } else if (myToggleGruen.isOn) {
                myKugelFarbe = KugelFarbe.gruen;
            } else if (myToggleBunt.isOn) {
                myKugelFarbe = KugelFarbe.bunt;
            } else if (myToggleRot.isOn) {
                myKugelFarbe = KugelFarbe.rot;
            }
        }
        bAbbruch = false;
        StartCoroutine(starteKugel());
	}

	/// <summary>
	/// Lifts the current ball in small steps, then launches it. iGrenze = ceil(20 / speed) steps of
	/// 5 / iGrenze each, so the total lift is always 5 units, or 1.65 when shrunk. Example: speed 1
	/// gives 20 steps of 0.25; speed 3 gives 7 steps of about 0.714.
	/// </summary>
	IEnumerator starteKugel() {
        bKugelsperre = true;
		fWinkelZus = transform.rotation.eulerAngles.y-transform.localRotation.eulerAngles.y;
		float iGrenze;
		float Faktor;
		iGrenze = Mathf.CeilToInt(20/fGeschwindigkeit);
		Faktor = 1;
		if (!bSchrumpf) {
			Faktor = 5/iGrenze;
		} else {
			Faktor = 5*fSchrumpfFaktor/iGrenze;
		}
        KugelScript2 myKugelScript = myKugel.GetComponent<KugelScript2>();
        SphereCollider myCollider = myKugel.GetComponent<SphereCollider>();
        // As a trigger the ball passes through other objects while it is lifted; the collider
        // becomes solid again only at launch.
        myCollider.isTrigger = true;
        myLight = myKugel.GetComponent<Light>();
        // Light intensity is the brightness divided by 10, with the floor from GetHelligkeit.
        // Example: brightness 0.3 is raised to 0.7, giving 0.07.
        myLight.intensity = GetHelligkeit()/10f;
        myMaterial = myKugel.GetComponent<Renderer>().material;
        Rigidbody myRigidAct = myKugel.GetComponent<Rigidbody>();
        if (myKugelFarbe == KugelFarbe.blau) {
            myMaterial.color = Color.blue;
            myMaterial.SetColor("_EmissionColor", myMaterial.color);
            myLight.color = Color.blue;
        } else if (myKugelFarbe == KugelFarbe.gruen) {
            myMaterial.color = Color.green;
            myMaterial.SetColor("_EmissionColor", myMaterial.color);
            myLight.color = Color.green;
        } else if (myKugelFarbe == KugelFarbe.rot) {
            myMaterial.color = Color.red;
            myMaterial.SetColor("_EmissionColor", myMaterial.color);
            myLight.color = Color.red;
        } else if (myKugelFarbe == KugelFarbe.weiss) {
            myMaterial.color = Color.white;
            myMaterial.SetColor("_EmissionColor", myMaterial.color);
            myLight.color = Color.white;
        } else if (myKugelFarbe == KugelFarbe.bunt) {
            // Colourful balls get a random opaque RGB colour; the light takes the same colour.
            myMaterial.color = new Vector4(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1f);
            myMaterial.SetColor("_EmissionColor", myMaterial.color);
            myLight.color = myMaterial.color;
        }
        float fHue;
        float fSaturation;
        float fBrightness;
        // Keeps the colour's hue and saturation and sets its value to the same brightness as the
        // light for the glow.
        Color.RGBToHSV(myMaterial.color, out fHue, out fSaturation, out fBrightness);
        fBrightness = GetHelligkeit()/10f;
        myMaterial.SetColor("_EmissionColor", Color.HSVToRGB(fHue, fSaturation, fBrightness));
        for (int i=1; i<=iGrenze; i++) {
        	// A ball destroyed from outside during the lift ends the loop, and no force is
        	// applied.
        	if (myRigidAct == null) {
        		// Kugel ist zerstört worden möglicherweise beim Batch-Run
        		break;
        	}
        	myRigidAct.transform.position += Vector3.up*Faktor;
			yield return new WaitForSeconds(0.02f);
			// An abort destroys the ball after the current step and frees the lock. bAbbruch is
			// reset so it does not also hit the next ball.
			if (bAbbruch) {
		        Destroy(myRigidAct.gameObject);
		        myRigidAct = null;
                bAbbruch = false;
                bKugelsperre = false;
                break;
			} 
		}
        if (myRigidAct != null) {
            myRigidAct.constraints = RigidbodyConstraints.None;
            // The angle in degrees is direction + fWinkelZus + a random offset within ±spread/2,
            // converted to radians by 2π/360. Example: 90° with spread 0 gives an impulse of (10,
            // 0, 0). The sine and cosine each draw their own offset.
            myRigidAct.AddForce(Mathf.Sin((fRichtung + fWinkelZus + (UnityEngine.Random.value - 0.5f) * fWinkel) * 2 * Mathf.PI / 360) * fForce, 0, Mathf.Cos((fRichtung + fWinkelZus + (UnityEngine.Random.value - 0.5f) * fWinkel) * 2 * Mathf.PI / 360) * fForce, ForceMode.Impulse);
            myKugelScript.bSperre = false;
            myCollider.isTrigger = false;
        }
        // Freed on every path, so a new lift can start.
        bKugelsperre = false;
	}

	public long GetKugelNummer() {
		return iKugelNummer++;
	}

	/// <summary>
	/// With the menu hooked, the launcher's own volume counts; otherwise the volume comes from the
	/// ball track menu or, without one, from the camera.
	/// </summary>
	public float GetVolume() {
		if (myMenueKugelgenerator != null && mySliderRichtung != null) {
			return fVolume;
		}
		if (myKugelbahnmenue != null) {
			return myKugelbahnmenue.getVolume();
		} else {
            return myStillstandskamera.getVolume();
        }
    }

    public float GetHelligkeit() {
	    if (fHelligkeit < fHelligkeitBase) {
	        return fHelligkeitBase;
	    }
	    return fHelligkeit;
	}

	/// <summary>
	/// Moving the direction slider turns all three guide lines. Spread changes turn only the two
	/// edge lines around the same centre.
	/// </summary>
	private void OnSliderRichtungChanged(float fWert) {
		fRichtung = fWert;
		myLine3.transform.localRotation = Quaternion.Euler(0f, fRichtung, 0f);
		myLine1.transform.localRotation = Quaternion.Euler(0f, fRichtung - fWinkel / 2, 0f);
		myLine2.transform.localRotation = Quaternion.Euler(0f, fRichtung + fWinkel / 2, 0f);
	}

	private void OnSliderWinkelChanged(float fWert) {
		fWinkel = fWert;
		myLine1.transform.localRotation = Quaternion.Euler(0f, fRichtung - fWinkel / 2, 0f);
		myLine2.transform.localRotation = Quaternion.Euler(0f, fRichtung + fWinkel / 2, 0f);
	}

	/// <summary>
	/// Log scale: slider 0 gives 0, 200 gives (1000 - 1)·200/999 = 200, and about 51.9 gives 1.
	/// </summary>
	private void OnSliderGeschwindigkeitChanged(float fWert) {
        fGeschwindigkeit = (Mathf.Pow(1000f, fWert / 200f) - 1f) * 200f / 999f;
	}

	/// <summary>
	/// Same scale up to 100. Example: slider 50 gives (31.62 - 1)·100/999, about 3.07.
	/// </summary>
	private void OnSliderLautstaerkeChanged(float fWert) {
        fVolume = (Mathf.Pow(1000f, fWert / 100f) - 1f) * 100f / 999f;
    }

	/// <summary>
	/// The slider works in tenths. Example: slider 7 gives brightness 0.7.
	/// </summary>
	private void OnSliderHelligkeitChanged(float fWert) {
		fHelligkeit = fWert/10f;
	}

	/// <summary>
	/// Walks up from the plate until it finds a Haus component, stopping below InstObjekte. It
	/// opens or closes that house's doors to match the toggle. Without a plate or a house nothing
	/// happens.
	/// </summary>
	private void OnValueTuerAufChanged() {
		if (myBauplatteScript == null) {
			return;
		} else {
			Transform myTr = myBauplatteScript.transform;
			Haus myHaus = null;
			while (myTr.parent != null && myTr.parent.name != "InstObjekte") {
				myHaus = myTr.parent.gameObject.GetComponent<Haus>();
				if (myHaus != null) {
					break;
				}
				myTr = myTr.parent;
			}
			if (myHaus == null) {
				return;
			}
			if (myToggleTuerAuf.isOn) {
				myHaus.TuerenAuf();
				bTuerAuf = true;
			} else {
				myHaus.TuerenZu();
				bTuerAuf = false;
			}
		}
	}

	public void fortsetzen() {
		fortsetzen(true);
	}

	/// <summary>
	/// true resumes the launcher: the saved settings come back, the references are looked up again,
	/// and the menu that fits the caller is hooked. false makes the current settings the baseline
	/// and removes both menus.
	/// </summary>
	public void fortsetzen(bool bOn) {
		iniVar();
		if (bOn) {
            fGeschwindigkeit = fGeschwindigkeitAlt;
            fHelligkeit = fHelligkeitAlt;
            fRichtung = fRichtungAlt;
            fWinkel = fWinkelAlt;
            fVolume = fVolumeAlt;
            myKugelFarbe = myKugelFarbeAlt;
            myModus = myModusAlt;
            bTuerAuf = bTuerAufAlt;
            fWinkelZus = transform.rotation.eulerAngles.y-transform.localRotation.eulerAngles.y;

            GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();
            myInstObj = GameObject.Find("InstObjekte");
            myVorlagen = GameObject.Find("Vorlagen");
            myKugeltemplate = myVorlagen.transform.Find("Kugel").gameObject;
            myLine1 = gameObject.transform.Find("RigidObjekt/Sphere/Line1").gameObject;
            myLine2 = gameObject.transform.Find("RigidObjekt/Sphere/Line2").gameObject;
            myLine3 = gameObject.transform.Find("RigidObjekt/Sphere/Line3").gameObject;
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
            if (myObjectBedienung == null) {
                MenueKugelgeneratorEinhaengen();
            } else {
				UntermenueKugelgeneratorBearbeitenObjektEinhaengen();
			}
		} else {
            fGeschwindigkeitAlt = fGeschwindigkeit;
            fHelligkeitAlt = fHelligkeit;
            fRichtungAlt = fRichtung;
            fWinkelAlt = fWinkel;
            fVolumeAlt = fVolume;
            myKugelFarbeAlt = myKugelFarbe;
            myModusAlt = myModus;
            bTuerAufAlt = bTuerAuf;
            MenueKugelgeneratorLoeschen();
			UntermenueKugelgeneratorBearbeitenObjektLoeschen();
        }
	}

	/// <summary>
	/// Hooks the object submenu once; either a live submenu or an existing menu button counts as
	/// already hooked.
	/// </summary>
	private void UntermenueKugelgeneratorBearbeitenObjektEinhaengen() {
		if (myUntermenueKugelgeneratorObjektBearbeiten) {
			return;
		}
		if (myButtonMenue != null) {
			return;
		}
		myUntermenueKugelgeneratorObjektBearbeiten = myInactiveScript.GetObject("UntermenueKugelgeneratorObjektBearbeiten");
		myInactiveScript.activate("UntermenueKugelgeneratorObjektBearbeiten");
        StartCoroutine(setPos2());
		// The submenu's title shows the launcher's object name.
		myUntermenueKugelgeneratorObjektBearbeiten.transform.Find("VerschiebbarerBereich").gameObject.transform.Find("Objekttext").GetComponent<Text>().text = gameObject.name;
		GameObject myButtonMenueGO = myUntermenueKugelgeneratorObjektBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMenue").gameObject;
		myButtonMenue = myButtonMenueGO.GetComponent<Button>();
		myButtonMenue.onClick.AddListener(OnButtonMenuePressed);
		GameObject myButtonMalenGO = myUntermenueKugelgeneratorObjektBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject;
		myButtonMalen = myButtonMalenGO.GetComponent<Button>();
		myButtonMalen.onClick.AddListener(OnButtonMalenPressed);
		gruppeMalenAbschliessen = myUntermenueKugelgeneratorObjektBearbeiten.transform.Find("VerschiebbarerBereich/GruppeMalenAbschliessen").gameObject;
		// The group with the finish-painting button stays hidden until painting is switched on.
		gruppeMalenAbschliessen.SetActive(false);
		GameObject myButtonMalenAbschliessenGO = myUntermenueKugelgeneratorObjektBearbeiten.transform.Find("VerschiebbarerBereich/GruppeMalenAbschliessen/ButtonMalenAbschliessen").gameObject;
		myButtonMalenAbschliessen = myButtonMalenAbschliessenGO.GetComponent<Button>();
		myButtonMalenAbschliessen.onClick.AddListener(OnButtonMalenAbschliessenPressed);
	}

	/// <summary>
	/// Removes the submenu's listeners and stops a running paint mode before the submenu is
	/// deactivated.
	/// </summary>
	private void UntermenueKugelgeneratorBearbeitenObjektLoeschen() {
		if (myUntermenueKugelgeneratorObjektBearbeiten == null) {
			return;
		}
		if (myButtonMenue == null) {
			return;
		}
		myButtonMenue.onClick.RemoveAllListeners();
		myButtonMenue = null;
		myButtonMalen.onClick.RemoveAllListeners();
		myButtonMalen = null;
		myButtonMalenAbschliessen.onClick.RemoveAllListeners();
		myButtonMalenAbschliessen = null;
		if (myMalen != null) {
			myMalen.mStop();
		}
		myInactiveScript.deActivate("UntermenueKugelgeneratorObjektBearbeiten");
		myUntermenueKugelgeneratorObjektBearbeiten = null;
	}

    /// <summary>
    /// Waiting for the end of the frame lets the newly activated layout settle. Then the submenu
    /// goes 170 units right of and 13 below the launcher button.
    /// </summary>
    private IEnumerator setPos2() {
        yield return new WaitForEndOfFrame();
        GameObject verschiebBereichGO = myUntermenueKugelgeneratorObjektBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;
        verschiebBereichGO.GetComponent<RectTransform>().position = myButtonKugelgenerator.GetComponent<RectTransform>().position + 170f*Vector3.right - 13f*Vector3.up;
    }

    /// <summary>
    /// Places the settings menu 59 units right of and 103 below the finish-painting button when it
    /// exists, otherwise the launcher button.
    /// </summary>
    private IEnumerator setPos() {
        yield return new WaitForEndOfFrame();
        GameObject verschiebBereichGO = myMenueKugelgenerator.transform.Find("VerschiebbarerBereich").gameObject;
		RectTransform myVerschiebRectTransform = verschiebBereichGO.GetComponent<RectTransform>();
		if (myButtonMalenAbschliessen != null) {
			myVerschiebRectTransform.position = myButtonMalenAbschliessen.gameObject.GetComponent<RectTransform>().position + 59*Vector3.right - 103f*Vector3.up;
		} else if (myButtonKugelgenerator != null) {
	        myVerschiebRectTransform.position = myButtonKugelgenerator.gameObject.GetComponent<RectTransform>().position + 59f*Vector3.right - 103f*Vector3.up;
		}
    }

    private void OnButtonMenuePressed() {
		MenueKugelgeneratorEinhaengen();
	}

	/// <summary>
	/// Switches painting on and off with the camera's malen component. Switching on shows the
	/// finish button and hands it to the painter.
	/// </summary>
	private void OnButtonMalenPressed() {
		if (!bToggleMalen) {
			gruppeMalenAbschliessen.SetActive(true);
			myMalen = myStillstandskamera.gameObject.GetComponent<malen>();
			myMalen.myButtonBearbeitenG = myButtonMalenAbschliessen.gameObject;
			myMalen.mInitialize();
			bToggleMalen = true;
		} else {
			gruppeMalenAbschliessen.SetActive(false);
			myMalen.mStop();
			bToggleMalen = false;
			myMalen = null;
		}
	}

	/// <summary>
	/// If mMalenDirekt returns false, paint mode stays on. Otherwise painting is stopped and the
	/// object menus are closed.
	/// </summary>
	private void OnButtonMalenAbschliessenPressed () {
		if (!myMalen.mMalenDirekt(myObjectLook, false)) {
			return;
		}
		gruppeMalenAbschliessen.SetActive(false);
		myMalen.mStop();
		bToggleMalen = false;
		myMalen = null;
		myObjectBedienung.MenuesLoeschen(myMenue.none);
	}

	public void defineEvent(Event myEventAct) {
		defineEvent(myEventAct, false);
	}

	/// <summary>
	/// Starts event creation. The launcher's state is saved, so WerteZurueckstellen can restore it
	/// after the menu closes, and the event's LLink gets the launcher's path.
	/// </summary>
	public void defineEvent(Event myEventAct, bool bBatch) {
		batch = bBatch;
		bCreateEventRunning = true;
		bChangeEventRunning = false;
		myLastEventUebergeben = myEventAct;
		posAlt = transform.localPosition;
		rotAlt = transform.localRotation;
		myModusAlt = myModus;
		myKugelFarbeAlt = myKugelFarbe;
		fRichtungAlt = fRichtung;
		fWinkelAlt = fWinkel;
		fGeschwindigkeitAlt = fGeschwindigkeit;
		fVolumeAlt = fVolume;
		fHelligkeitAlt = fHelligkeit;
		bTuerAufAlt = bTuerAuf;
		LLink myLLink = myEventAct.transform.GetComponent<LLink>();
		GameObject myObj = gameObject;
		string sObjName = "";
		while (myObj.name != "InstObjekte") {
			sObjName = "/" + myObj.name + sObjName;
			myObj = myObj.transform.parent.gameObject;
		}
		myLLink.makeLink("InstObjekte" + sObjName, lTyp.isEvent);
		myEventAct.mySelectArt = Eventsteuerung.selectArt.kugelgenerator;
		myLastEventUebergeben = myEventAct;
		// In replay there is no menu; the event is closed and recorded at once with the recorded
		// parameters.
		if (!batch) {
            MenueKugelgeneratorEinhaengen();
			myTextEventbearteitungLaeuft.SetActive(true);
			myColorRahmenAlt = myImageBackground.material.color;
			myImageBackground.color = Event.myBackgroundEventColor;
		} else {
			OnButtonMenueSchliessenPressed(true);
		}
	}

	public void changeEvent(Event myEventAct) {
		changeEvent(myEventAct, false);
	}

	/// <summary>
	/// Loads an existing event's data into the launcher for editing. The launcher's own state is
	/// saved first, as in defineEvent, so it can be restored after the menu closes. The Ev
	/// snapshot is the baseline for detecting which event parameters changed.
	/// </summary>
	public void changeEvent(Event myEventAct, bool bBatch) {
		batch = bBatch;
		bChangeEventRunning = true;
		bCreateEventRunning = false;
		myLastEventUebergeben = myEventAct;
        // The references are looked up again here, since changeEvent can be called on a launcher
        // whose Start has not run.
        GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        myEventsteuerung = myInstObj.transform.Find("ObjekteEventsteuerung").gameObject.GetComponent<Eventsteuerung>();
		posAlt = transform.localPosition;
		rotAlt = transform.localRotation;
		myModusAlt = myModus;
		myKugelFarbeAlt = myKugelFarbe;
		fRichtungAlt = fRichtung;
		fWinkelAlt = fWinkel;
		fGeschwindigkeitAlt = fGeschwindigkeit;
		fVolumeAlt = fVolume;
		fHelligkeitAlt = fHelligkeit;
		bTuerAufAlt = bTuerAuf;
		// The event's values replace the launcher's while editing; the event's rotation is not
		// applied here.
		transform.position = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.pos;
		myModus = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.KGModus;
		myKugelFarbe = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.color;
		fRichtung = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fRichtung;
		fWinkel = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fWinkel;
		fGeschwindigkeit = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fGeschwindigkeit;
		fVolume = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fVolume;
		fHelligkeit = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fHelligkeit;
		bTuerAuf = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.bTuerAuf;
		posEvAlt = transform.position;
		colEvAlt = myKugelFarbe;
		modEvAlt = myModus;
		fRichtungEvAlt = fRichtung;
		fWinkelEvAlt = fWinkel;
		fGeschwindigkeitEvAlt = fGeschwindigkeit;
		fVolumeEvAlt = fVolume;
		fHelligkeitEvAlt = fHelligkeit;
		bTuerAufEvAlt = bTuerAuf;
		// A running launcher is stopped and restarted after 2 s with the event's settings, if the
		// event is still being changed then.
		if (myModus == KGModus.start) {
			bSchleife = false;
			bAbbruch = true;
			StartCoroutine(startKGdelayed(batch));

		}
		// In the menu, a hint and the event frame colour show that an event is being edited; the
		// previous frame colour is kept for the restore.
		if (!batch) {
            MenueKugelgeneratorEinhaengen();
			myTextEventbearteitungLaeuft.SetActive(true);
			myColorRahmenAlt = myImageBackground.material.color;
			myImageBackground.color = Event.myBackgroundEventColor;
		} else {
			OnButtonMenueSchliessenPressed(batch);
		}
	}

	/// <summary>
	/// The parameter is not used. The restart goes through the forced start, and only while the
	/// event is still being changed; once the menu is closed, WerteZurueckstellen has put the
	/// launcher back.
	/// </summary>
	IEnumerator startKGdelayed(bool batch) {
		yield return new WaitForSeconds(2f);
		if (bChangeEventRunning) {
			OnButtonStartXPressed();
		}
	}

	/// <summary>
	/// Records the launcher in the Batch script. It first chooses the base: a plate inside a house
	/// by its id, else the launcher's own id, else the group id. The first call writes a full step;
	/// later calls write only what differs from the Alt values.
	/// </summary>
	public void BatchEintragen() {
		iDscript myIdScriptAct = gameObject.GetComponent<iDscript>();
		int iBasis = 0;
		// Without a set plate, the ground is looked up again by its recorded id when needed, and
		// its Bauplatte component decides the house case.
		if (myBauplatte == null) {
			if (myObjektGefunden == null) {
			    myObjektGefunden = myBatchScript.getGameObjectAlt(IdBasisB);
			}
			myBauplatteScript = myObjektGefunden.GetComponent<Bauplatte>();
		}
		if (myBauplatteScript != null && myBauplatteScript.isInHaus) {
			iBasis = myBauplatteScript.GetComponent<iDscript>().iD;
			myBatchScript.setBasisChangedNeu(iBasis, bCopy, true);
		} else if (myIdScriptAct != null) {
			iBasis = myIdScriptAct.GetComponent<iDscript>().iD;
			myBatchScript.setBasisChangedNeu(iBasis, bCopy, false);
		} else {
			iBasis = IdBasisU;
			myBatchScript.setBasis(iBasis);
		}
		// The full step holds the ids, the position offset by getNegPos, the path, the shrink flag
		// and every setting.
		if (bErstdurchlauf2) {
			int Int = myBatchScript.beginStep(gameObject.name, 1, "Kugelgenerator");
			int IDalt = myBatchScript.getIDalt();
			myBatchScript.storeIDscript(gameObject, Int, IDalt);
			myBatchScript.addAttribute("IdBasisB", IdBasisB);
			myBatchScript.addParameter("Position", gameObject.transform.position + myBatchScript.getNegPos());
			myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
			myBatchScript.addParameter("Schrumpf", bSchrumpf);
			KugelFarbe Farb = KugelFarbe.none;
			// From the menu the colour is read from the toggles in the order blue, red, green,
			// white, colourful, and it stays none when the menu is gone; in replay the field is
			// used.
			if (!batch) {
				if (myToggleBlau != null) {
					if (myToggleBlau.isOn) {
                        Farb = KugelFarbe.blau;
					} else if (myToggleRot.isOn) {
                        Farb = KugelFarbe.rot;
					} else if (myToggleGruen.isOn) {
                        Farb = KugelFarbe.gruen;
					} else if (myToggleWeiss.isOn) {
                        Farb = KugelFarbe.weiss;
					} else if (myToggleBunt.isOn) {
                        Farb = KugelFarbe.bunt;
					}
				}
			} else {
				Farb = myKugelFarbe;
			}
			myBatchScript.addParameter(Farb);
			myBatchScript.addParameter(myModus);
			myBatchScript.addParameter("fRichtung", fRichtung);
			myBatchScript.addParameter("fWinkel", fWinkel);
			myBatchScript.addParameter("fGeschwindigkeit", fGeschwindigkeit);
			myBatchScript.addParameter("fLautstaerke", fVolume);
			myBatchScript.addParameter("fHelligkeit", fHelligkeit);
			myBatchScript.addParameter("bTuerAuf", bTuerAuf);
			// A copy also records its original's id, its own copy id, and the copy's path.
			if (bCopy) {
				myBatchScript.addAttribute("IdOri", IdOri);
				myBatchScript.setIdCopy(Int);
				myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
				string sNamePfadq = myBatchScript.getPfadname(gameObject);
				myBatchScript.addParameter("PfadKopie", sNamePfadq);
			}
			bErstdurchlauf2 = false;
			bBatchNeuNachzutragen = false;
		} else {
			// Without an id the launcher has no recorded step to change, so nothing is written.
			try {
				myIdScript = gameObject.GetComponent<iDscript>();
			}
			catch {};
			bool bHasBasisChanged = false;
			if (myIdScript==null) {
				return;
			}
			// Position and rotation are compared with Unity's approximate equality, so tiny drifts
			// do not count as changes.
			if (gameObject.transform.localPosition != posAlt) {
				myBatchScript.changeParameter("Position", gameObject.transform.position + myBatchScript.getNegPos(), myIdScript, myBatchScript.getAttributAltInt("ID"));
				myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
				myBatchScript.addParameter("IdBasis", iBasis);
				bHasBasisChanged = true;
			}
			// For each setting that differs, the first change goes through changeParameter
			// together with Pfad and IdBasis. After that, bHasBasisChanged makes each further
			// change a plain addParameter in the same entry.
			if (gameObject.transform.localRotation != rotAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter("Rotation", gameObject.transform.localRotation);
				} else {
					myBatchScript.changeParameter("Rotation", gameObject.transform.localRotation, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			if (myModus != myModusAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter(myModus);
				} else {
					myBatchScript.changeParameter(myModus, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			if (myKugelFarbe != myKugelFarbeAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter(myKugelFarbe);
				} else {
					myBatchScript.changeParameter(myKugelFarbe, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			if (fRichtung != fRichtungAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter("fRichtung", fRichtung);
				} else {
					myBatchScript.changeParameter("fRichtung", fRichtung, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			if (fWinkel != fWinkelAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter("fWinkel", fWinkel);
				} else {
					myBatchScript.changeParameter("fWinkel", fWinkel, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			if (fGeschwindigkeit != fGeschwindigkeitAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter("fGeschwindigkeit", fGeschwindigkeit);
				} else {
					myBatchScript.changeParameter("fGeschwindigkeit", fGeschwindigkeit, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			if (fVolume != fVolumeAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter("fLautstaerke", fVolume);
				} else {
					myBatchScript.changeParameter("fLautstaerke", fVolume, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			if (fHelligkeit != fHelligkeitAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter("fHelligkeit", fHelligkeit);
				} else {
					myBatchScript.changeParameter("fHelligkeit", fHelligkeit, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			if (bTuerAuf != bTuerAufAlt) {
				if (bHasBasisChanged) {
					myBatchScript.addParameter("bTuerAuf", bTuerAuf);
				} else {
					myBatchScript.changeParameter("bTuerAuf", bTuerAuf, myIdScript, myBatchScript.getAttributAltInt("ID"));
					myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
					myBatchScript.addParameter("IdBasis", iBasis);
					bHasBasisChanged = true;
				}
			}
			// When something changed on a copy, the copy attributes are written again.
			if (bHasBasisChanged && bCopy) {
				myBatchScript.addAttribute("IdOri", IdOri);
				myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
				string sPfadnamek = myBatchScript.getPfadname(gameObject);
				myBatchScript.addParameter("PfadKopie", sPfadnamek);
				bHasBasisChanged = true;
			}
		}
	}

	public void BatchEintragenEvent() {
		BatchEintragenEvent(false);
	}

	/// <summary>
	/// Records an event step. b2 true skips creation and only writes differences.
	/// </summary>
	public void BatchEintragenEvent(bool b2) {
        // If the launcher itself was never recorded, its step is written first with the saved
        // values swapped in. The live values are put back afterwards, so only the launcher's
        // pre-event state goes into its step.
        if (bBatchNeuNachzutragen) {
            Vector3 posq = transform.position;
            KugelFarbe myKugelFarbeq = myKugelFarbe;
            KGModus myModq = myModus;
            float fRq = fRichtung;
            float fWiq = fWinkel;
            float fGeq = fGeschwindigkeit;
            float fVoq = fVolume;
            float fHeq = fHelligkeit;
            bool fBaq = bTuerAuf;
            transform.localPosition = posAlt;
            myKugelFarbe = myKugelFarbeAlt;
            myModus = myModusAlt;
            fRichtung = fRichtungAlt;
            fWinkel = fWinkelAlt;
            fGeschwindigkeit = fGeschwindigkeitAlt;
            fVolume = fVolumeAlt;
            fHelligkeit = fHelligkeitAlt;
            bTuerAuf = bTuerAufAlt;
            BatchEintragen();
            transform.position = posq;
            myKugelFarbe = myKugelFarbeq;
            myModus = myModq;
            fRichtung = fRq;
            fWinkel = fWiq;
            fGeschwindigkeit = fGeq;
            fVolume = fVoq;
            fHelligkeit = fHeq;
            bTuerAuf = fBaq;
        }
		myBatchScript.setBasis();
		// Creation writes a new Evt step. It holds the event kind, the event position, the
		// launcher's path and id, and every event parameter.
		if (bCreateEventRunning && !b2) {
			int Bint = myBatchScript.beginStep(myLastEventUebergeben.name, 1, "Evt");
			int Aint = myBatchScript.getIDalt();
			myBatchScript.storeIDscript(myLastEventUebergeben.gameObject, Bint, Aint);
			myBatchScript.addParameter("EventArt", (int)myLastEventUebergeben.mySelectArt);
			myBatchScript.addParameter("Position", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.pos + myBatchScript.getNegPos());
			myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
			iDscript myIDscript = gameObject.GetComponent<iDscript>();
			myBatchScript.addAttribute("IdObj", myIDscript.iD);

			myBatchScript.addParameter(myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.color);
			myBatchScript.addParameter(myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.KGModus);
			myBatchScript.addParameter("fRichtung", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fRichtung);
			myBatchScript.addParameter("fWinkel", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fWinkel);
			myBatchScript.addParameter("fLautstaerke", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fVolume);
			myBatchScript.addParameter("fGeschwindigkeit", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fGeschwindigkeit);
			myBatchScript.addParameter("fHelligkeit", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fHelligkeit);
			myBatchScript.addParameter("bTuerAuf", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.bTuerAuf);
		} else {
			// Otherwise each event parameter that differs from the baseline taken in changeEvent
			// is written as a change; without an id on the event, nothing is written.
			myIdScript = myLastEventUebergeben.GetComponent<iDscript>();
			if (myIdScript != null) {
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.pos != posEvAlt) {
					myBatchScript.changeParameter("Position", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.pos + myBatchScript.getNegPos(), myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.KGModus != modEvAlt) {
					myBatchScript.changeParameter(myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.KGModus, myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.color != colEvAlt) {
					myBatchScript.changeParameter(myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.color, myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fRichtung != fRichtungEvAlt) {
					myBatchScript.changeParameter("fRichtung", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fRichtung, myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fWinkel != fWinkelEvAlt) {
					myBatchScript.changeParameter("fWinkel", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fWinkel, myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fGeschwindigkeit != fGeschwindigkeitEvAlt) {
					myBatchScript.changeParameter("fGeschwindigkeit", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fGeschwindigkeit, myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fVolume != fVolumeEvAlt) {
					myBatchScript.changeParameter("fLautstaerke", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fVolume, myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fHelligkeit != fHelligkeitEvAlt) {
					myBatchScript.changeParameter("fHelligkeit", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fHelligkeit, myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
				if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.bTuerAuf != bTuerAufEvAlt) {
					myBatchScript.changeParameter("bTuerAuf", myLastEventUebergeben.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.bTuerAuf, myIdScript, myBatchScript.getAttributAltInt("ID"));
				}
			}
		}
	}

	public void BatchChange() {
		BatchChange(Vector3.zero);
	}
	
	/// <summary>
	/// Replays a change step. Each recorded value that is present and differs from the launcher's
	/// state is applied; the recorded position is shifted by posDiff. A real change or a copy is
	/// then recorded again; otherwise the step is linked to the launcher's old id only. The step is
	/// closed at the end.
	/// </summary>
	public void BatchChange(Vector3 posDiff) {
		GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
		myVorlagen = GameObject.Find("Vorlagen");
		myInactiveScript = myInactive.GetComponent<Inaktiv>();
		myBatchScript = myInactive.GetComponent<Batch>();
		myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
		bool bChanged = false;
		KugelFarbe myFarbe = myBatchScript.getParameterFarbeKugel();
		// The colour is compared with the current colour, while the floats below are compared with
		// the Alt values.
		if (myFarbe != KugelFarbe.none && myFarbe != myKugelFarbe) {
			myKugelFarbe = myFarbe;
			// Setting the toggle also writes myKugelFarbe through its listener, as long as the
			// menu is hooked up (without the menu the toggles are gone).
			if (myToggleWeiss != null) switch (myKugelFarbe) {
				case KugelFarbe.weiss:
					myToggleWeiss.isOn = true;
					break;
				case KugelFarbe.rot:
					myToggleRot.isOn = true;
					break;
				case KugelFarbe.blau:
					myToggleBlau.isOn = true;
					break;
				case KugelFarbe.gruen:
					myToggleGruen.isOn = true;
					break;
				case KugelFarbe.bunt:
					myToggleBunt.isOn = true;
					break;
			}
			bChanged = true;
		}
		// The local variable hides the field, so this.myModus is the launcher's mode. A changed
		// mode starts the launcher through the forced start or stops it.
		KGModus myModus = myBatchScript.getParameterModusKugelgenerator();
		if (myModus != KGModus.none && myModus != this.myModus) {
			this.myModus = myModus;
			bChanged = true;
			switch (myModus) {
				case KGModus.start:
					OnButtonStartXPressed();
					break;
				case KGModus.stop:
					OnButtonStopPressed();
					break;
			}
		}
		// Negative infinity means the step has no position.
		Vector3 posq = myBatchScript.getPosition();
		if (!posq.Equals(Vector3.negativeInfinity) && posq + posDiff != transform.position) {
			gameObject.transform.position = posq + posDiff;
			bChanged = true;
		}
		float fWert = myBatchScript.getParameterFloat("fRichtung");
		if (!Single.IsNaN(fWert) && fWert != fRichtungAlt) {
			fRichtung = fWert;
			bChanged = true;
		}
		fWert = myBatchScript.getParameterFloat("fWinkel");
		if (!Single.IsNaN(fWert) && fWert != fWinkelAlt) {
			fWinkel = fWert;
			bChanged = true;
		}
		fWert = myBatchScript.getParameterFloat("fGeschwindigkeit");
		if (!Single.IsNaN(fWert) && fWert != fGeschwindigkeitAlt) {
			fGeschwindigkeit = fWert;
			bChanged = true;
		}
		fWert = myBatchScript.getParameterFloat("fLautstaerke");
		if (!Single.IsNaN(fWert) && fWert != fVolumeAlt) {
			fVolume = fWert;
			bChanged = true;
		}
		fWert = myBatchScript.getParameterFloat("fHelligkeit");
		if (!Single.IsNaN(fWert) && fWert != fHelligkeitAlt) {
			fHelligkeit = fWert;
			bChanged = true;
		}
		bool bWert = false;
		if (myBatchScript.getParameterBoolRef("bTuerAuf", ref bWert) && bWert != bTuerAufAlt) {
			bTuerAuf = bWert;
			bChanged = true;
		}
		if (bChanged || bCopy) {
			BatchEintragen();
		} else {
            Debug.Log("leere Änderung");
            iDscript myIDscript = gameObject.GetComponent<iDscript>();
            myIDscript.iDalt = myBatchScript.getAttributAltInt("ID");
			myIDscript.iDChanAlt = myIDscript.iDalt;
		}
		myBatchScript.stepEnd();
	}

	/// <summary>
	/// Applies an event fully: position, rotation, mode, colour and settings. It redraws the guide
	/// lines, starts or stops the launcher, and records the result.
	/// </summary>
	public void activateEvent(Event myEventAct) {
		myLastEventUebergeben = myEventAct;
        myLine1 = gameObject.transform.Find("RigidObjekt/Sphere/Line1").gameObject;
        myLine2 = gameObject.transform.Find("RigidObjekt/Sphere/Line2").gameObject;
        myLine3 = gameObject.transform.Find("RigidObjekt/Sphere/Line3").gameObject;
        transform.position = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.pos;
		transform.localRotation = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.rot;
		myModus = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.KGModus;
		myKugelFarbe = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.color;
		fRichtung = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fRichtung;
		fWinkel = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fWinkel;
		fGeschwindigkeit = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fGeschwindigkeit;
		fVolume = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fVolume;
		fHelligkeit = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fHelligkeit;
        myLine3.transform.localRotation = Quaternion.Euler(0f, fRichtung, 0f);
        myLine1.transform.localRotation = Quaternion.Euler(0f, fRichtung - fWinkel / 2, 0f);
        myLine2.transform.localRotation = Quaternion.Euler(0f, fRichtung + fWinkel / 2, 0f);
        switch (myModus) {
        case KGModus.start:
            OnButtonStartXPressed();
            break;
        case KGModus.stop:
            OnButtonStopPressed();
            break;
        }
        BatchEintragen();
	}

	/// <summary>
	/// Makes the launcher a falling physics body once, when its ground gives way. A launcher whose
	/// sweep body still exists, so not yet placed, is left alone.
	/// </summary>
	public void BodenFaellt() {
		if (bBodenFaellt) {
			return;
		}
        bBodenFaellt = true;
		if (myRigid != null) {
			return;
		}
		myRigid = gameObject.GetComponent<Rigidbody>();
        if (myRigid == null) {
            myRigid = gameObject.AddComponent<Rigidbody>();
        }
        // A body of mass 10 with gravity and slight drag, starting at rest with no constraints.
        myRigid.mass = 10f;
        myRigid.useGravity = true;
        myRigid.angularDrag = 0.05f;
        myRigid.drag = 0.01f;
        myRigid.velocity = Vector3.zero;
        myRigid.constraints = RigidbodyConstraints.None;
		if (myFlusssteuerung == null) {
			GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
			myFlusssteuerung = myInactive.GetComponent<Flusssteuerung>();
		}
		// Adds one to the flow control's count of newly created Rigidbodies.
		myFlusssteuerung.counterNewRigid++;
    }

	/// <summary>
	/// Prepares a copied launcher: both the Alt and EvAlt baselines are set to its current values.
	/// bErstdurchlauf2 is false, so the next BatchEintragen writes only differences instead of a
	/// full step.
	/// </summary>
	public void setVarEbeneKopieren() {
		iniVar();
		posAlt = transform.localPosition;
		rotAlt = transform.localRotation;
		fVolumeAlt = fVolume;
		fHelligkeitAlt = fHelligkeit;
		fWinkelAlt = fWinkel;
		fRichtungAlt = fRichtung;
		fGeschwindigkeitAlt = fGeschwindigkeit;
		fVolumeEvAlt = fVolume;
		fHelligkeitEvAlt = fHelligkeit;
		fGeschwindigkeitEvAlt = fGeschwindigkeit;
		fWinkelEvAlt = fWinkel;
		fRichtungEvAlt = fRichtung;
		myKugelFarbeAlt = myKugelFarbe;
		fRasterAlt = fRaster;
		bErstdurchlauf2 = false;
		bErstdurchlauf = false;
	}
}
