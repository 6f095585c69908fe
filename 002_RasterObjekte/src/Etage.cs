/*
 * Manages one floor of a building made of walls, ceiling plates and roofs. It can hide or show
 * everything above a floor, turn the parts into falling physics bodies when the building
 * collapses, and copy the floor onto the top of the building. Copying runs in two calls:
 * OnButtonKopierenPressed checks that the top ceiling can carry a copy of this floor and shows a
 * detached preview. OnButtonAbschliessenPressed then builds the new floor from a template, fills
 * it through the recursive LevelKopieren, and rehooks lamps, ball generators and plants. Every
 * copied element is recorded as a step in the Batch script, numbered by kopierZaehler, so that a
 * copy can be replayed with batch set. The handlers rely on the scene references gathered by
 * iniVar and on the submenu and buttons hooked in through fortsetzen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RasterObjekte;
using System;
using System.Globalization;

/// <summary>
/// Floor component. It expects to sit in a container of sibling floors whose parent carries the
/// Haus component and has the children "Daecher" and "Fundament". It also expects to own a "Waende"
/// child and a "Decke&lt;N&gt;" child whose first child is either one Bauplatte or a Container of
/// Bauplatten.
/// </summary>
public class Etage : MonoBehaviour
{
	/// <summary>
	/// Set true by fortsetzen and cleared when the edit submenu is unhooked.
	/// </summary>
	public bool isAngelaufen;
	/// <summary>
	/// 1 for the floor standing on the foundation, counting upward from there; a copy gets the top
	/// floor's number plus one. BodenFaellt finds this floor's ceiling as "Decke" plus this number.
	/// </summary>
	public int EtagenNummer;
	public int EtagenHoehe;
	public int EtagenRaster;
	/// <summary>
	/// True while this floor carries one Rigidbody for the whole floor. OnCollisionEnter clears it
	/// when that body is replaced by separate bodies on walls and ceiling.
	/// </summary>
	public bool bHasRigid = false;
	/// <summary>
	/// Set when OnExplosion gave at least one of this floor's walls its own Rigidbody. Together
	/// with bHasRigid it keeps BodenFaellt and OnExplosion from adding a whole-floor body.
	/// </summary>
	public bool bRigidSp = false;
	/// <summary>
	/// When true, copying skips the preview, the buttons and the camera and goes straight from the
	/// checks to building the floor. It also makes OnCollisionEnter's checks independent of
	/// editing; BatchChange raises it only for the length of its own call.
	/// </summary>
	public bool batch = false;
	/// <summary>
	/// Decides whether the current iD or the stored iDalt of this floor is handed to SetxEleEtage
	/// as the old id, and is passed on to setBasisChangedNeu. Set true by fortsetzen and by the
	/// parameterless copy button.
	/// </summary>
	public bool bLesenNeu = true;
	public GameObject myButtonEtageObjektG;
	public ObjektBedienung myObjektBedienung;
	public bool bCopy = false;            //zeigt an, ob tatsaechlich gerade kopiert wird. Dann darf Iddalt nicht auftauchen
	public int iDalt2;       //iDalt fuer eine eventuelle Kopie

	/// <summary>
	/// Found lazily on the "InaktivierbareObjekte" object the first time a collapse method needs
	/// it; its counterNewRigid is raised for Rigidbodies handed out during a collapse.
	/// </summary>
	private Flusssteuerung myFlusssteuerung;
	/// <summary>
	/// Set once BodenFaellt has run for this floor, or when another floor's BodenFaellt gave this
	/// one a new body. It blocks a second run and makes OnCollisionEnter ignore strong hits from
	/// objects named "Dach...".
	/// </summary>
	private bool bBodenFaellt = false;
	private GameObject myInactive;
	private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private GameObject myVorlagen;
	private GameObject myStillstandskamera;
	private GameObject myInstObj;
	private DalvoZo myStillstandsScript;

	private Button myButtonLoeschen;
	private Button myButtonMalen;
	private Button myButtonKopieren;
	private Button myButtonAbschliessen;
	private Button myButtonRuecksetzen;
	private GameObject myMenueEtageBearbeiten;
	private GameObject myTextLaeuftG;

	/// <summary>
	/// Reference transform values that EintraegeBatchDateiMachen compares the current transform
	/// against to decide which batch parameters to write; bGrav and bGravAlt play the same role for
	/// gravity.
	/// </summary>
	private Vector3 posAlt = Vector3.zero;
	private Quaternion rotAlt = Quaternion.identity;
	private Vector3 scalAlt = Vector3.one;
	/// <summary>
	/// Vertical shift from the copied floor to the new one. OnButtonAbschliessenPressed sets it
	/// before LevelKopieren, KgKop and PflanzeKop add it to the positions they copy; until then it
	/// is negative infinity.
	/// </summary>
	private Vector3 posEtage = Vector3.negativeInfinity;
	/// <summary>
	/// Detached preview clone that exists between pressing the copy button and pressing finish or
	/// reset.
	/// </summary>
	private GameObject myEtageKopiert;
	/// <summary>
	/// Plate of the top floor's ceiling, found by OnButtonKopierenPressed. Its parent is used to
	/// map links onto the plates the new floor stands on.
	/// </summary>
	private Bauplatte myDeckeOben;
	/// <summary>
	/// A plate of the ceiling or foundation this floor stands on. Its local height is subtracted
	/// when placing the preview and when computing posEtage.
	/// </summary>
	private Bauplatte myBPLBoden;
	/// <summary>
	/// The ceiling of the floor below, or the house's "Fundament" for floor 1.
	/// </summary>
	private Transform myTrBoden;
	private bool bGrav = false;
	private bool bGravAlt = false;
	/// <summary>
	/// State of the batch entry being written. bGeaendert marks that a change entry now exists,
	/// bMod that a new modification still has to be opened, and iDChanAlt holds the id of an
	/// earlier change, 0 if there is none.
	/// </summary>
	private bool bGeaendert = false;
	private bool bMod = false;
	private int iDChanAlt = 0;
	private bool batchChange = false;


	/// <summary>
	/// New floor built from the EmptyEtage template during the finish step.
	/// </summary>
	private GameObject myEtageKop;
	/// <summary>
	/// Highest-numbered sibling floor at the moment the copy button was pressed; the new floor is
	/// numbered after it.
	/// </summary>
	private Etage myEtageOben;

	/// <summary>
	/// Running step number over all copied elements. Each element reads the stored value for the
	/// number it is about to take and then records that number with its new id. Elements are
	/// therefore matched to stored values only by their position in the copy order.
	/// </summary>
	private int kopierZaehler;
	/// <summary>
	/// IdEbene keeps the id opened for this floor when it had no iDscript. iDact2 is the batch id
	/// of the new floor, and each wall step makes it the basis again.
	/// </summary>
	private int IdEbene = 0;
	private int iDact2 = 0;
	iDscript myEtagenIdScript = null;


	/// <summary>
	/// Variant that leaves this floor's own ceiling object visible while still hiding its linked
	/// roofs and every higher floor.
	/// </summary>
	public void obenAusblendenTr()
	{
		obenAusblenden (true);
	}

	/// <summary>
	/// Hides this floor's ceiling, the roofs linked from it and every higher floor.
	/// </summary>
	public void obenAusblenden()
	{
	   obenAusblenden (false);
	}

	/// <summary>
	/// Only the first child whose name starts with "Decke" is handled. Roof objects are reached
	/// through GLink children of the ceiling plates whose link type is isDach, and are looked up by
	/// their path with GameObject.Find.
	/// </summary>
	private void obenAusblenden(bool bTreppe)
	{
		GameObject myHaus;
		for (int n = 0; n < gameObject.transform.childCount; n++)
		{
			GameObject myObGO = gameObject.transform.GetChild (n).gameObject;
			// The ceiling's first child is either a single Bauplatte or a Container holding
			// several, and both shapes are searched for roof links.
			if (myObGO.name.StartsWith ("Decke")) {
				Bauplatte myDekel = myObGO.transform.GetChild (0).GetComponent<Bauplatte> ();
				if (myDekel == null) {
					Container myDCont = myObGO.transform.GetChild (0).GetComponent<Container> ();
					for (int k = 0; k < myDCont.transform.childCount; k++) {
						Bauplatte myDeck = myDCont.transform.GetChild (k).GetComponent<Bauplatte>();
						if (myDeck == null)
							continue;
						for (int l = 0; l < myDeck.transform.childCount; l++) {
							GLink myDisch = myDeck.transform.GetChild (l).GetComponent<GLink>();
							if (myDisch != null) {
								if (myDisch.myCLink.myLTyp == lTyp.isDach) {
									GameObject.Find (myDisch.myCLink.pfadNameZiel).SetActive (false);
								}
							}
						}
					}
				} else {
					for (int l = 0; l < myDekel.transform.childCount; l++) {
						GLink myDisch = myDekel.transform.GetChild (l).GetComponent<GLink>();
						if (myDisch != null) {
							if (myDisch.myCLink.myLTyp == lTyp.isDach) {
								GameObject.Find (myDisch.myCLink.pfadNameZiel).SetActive (false);
							}
						}
					}
				}
				// With bTreppe the ceiling object itself stays active; its roof links have already
				// been hidden above.
				if (bTreppe)break;
				myObGO.SetActive (false);
				break;
			}
		}
		// Second pass over the sibling floors: only those with a higher number than this one are
		// switched off, together with the roofs linked from their ceilings. Example: called on
		// floor 2 of a four-floor house, floors 3 and 4 are hidden and floor 1 stays visible.
		myHaus = gameObject.transform.parent.gameObject;
		for (int n = 0; n < myHaus.transform.childCount; n++)
		{
			GameObject myObGO = myHaus.transform.GetChild (n).gameObject;
			Etage myEtage = null;
			try{
				myEtage = myObGO.GetComponent<Etage> ();
			}catch{}
			if ((myEtage != null) && (myEtage.EtagenNummer>EtagenNummer)) {
				myObGO.SetActive (false);   // alle tiefer liegenden Etagen nun inaktiv schalten
				for (int o = 0; o < myObGO.transform.childCount; o++) {
					GameObject myOGO = myObGO.transform.GetChild (o).gameObject;
					if (myOGO.name.StartsWith ("Decke")) {
						Bauplatte myDekel = myOGO.transform.GetChild (0).GetComponent<Bauplatte> ();
						if (myDekel == null) {
							Container myDeckel = myOGO.transform.GetChild (0).GetComponent<Container> ();
							for (int k = 0; k < myDeckel.transform.childCount; k++) {
								Bauplatte myDeck = myDeckel.transform.GetChild (k).GetComponent<Bauplatte>();
								if (myDeck == null)
									continue;
								for (int l = 0; l < myDeck.transform.childCount; l++) {
									GLink myDisch = myDeck.transform.GetChild (l).GetComponent<GLink>();
									if (myDisch != null) {
										if (myDisch.myCLink.myLTyp == lTyp.isDach) {
											GameObject.Find (myDisch.myCLink.pfadNameZiel).SetActive (false);
										}
									}
								}
							}
							// For a Container ceiling, its plates are handled first and then the
							// break leaves this floor's child loop.
							break;
						}
						for (int l = 0; l < myDekel.transform.childCount; l++) {
							GLink myDisch = myDekel.transform.GetChild (l).GetComponent<GLink>();
							if ((myDisch != null) && (myDisch != null)) {
								if (myDisch.myCLink.myLTyp == lTyp.isDach) {
									GameObject.Find (myDisch.myCLink.pfadNameZiel).SetActive (false);
								}
							}
						}
						break;
					}
				}
			}
		}
		GameObject myGOV = myHaus.transform.parent.gameObject;		//Fundament
	}

	/// <summary>
	/// Reverses obenAusblenden. It sets active again this floor's ceiling, every sibling floor
	/// whatever its number, and the roof targets linked from their ceilings.
	/// </summary>
	public void obenEinblenden()
	{
		GameObject myHaus;
		for (int n = 0; n < gameObject.transform.childCount; n++)
		{
			GameObject myObGO = gameObject.transform.GetChild (n).gameObject;
			if (myObGO.name.StartsWith ("Decke")) {
				Bauplatte myDekel = myObGO.transform.GetChild (0).GetComponent<Bauplatte> ();
				if (myDekel == null) {
					Container myDCont = myObGO.transform.GetChild (0).GetComponent<Container> ();
					for (int k = 0; k < myDCont.transform.childCount; k++) {
						Bauplatte myDeck = myDCont.transform.GetChild (k).GetComponent<Bauplatte>();
						if (myDeck == null)
							continue;
						for (int l = 0; l < myDeck.transform.childCount; l++) {
							GLink myDisch = myDeck.transform.GetChild (l).GetComponent<GLink>();
							if (myDisch != null) {
								if (myDisch.myCLink.myLTyp == lTyp.isDach) {
									GameObject.Find (myDisch.myCLink.pfadNameZiel).SetActive (true);
								}
							}
						}
					}
				} else {
					for (int l = 0; l < myDekel.transform.childCount; l++) {
						GLink myDisch = myDekel.transform.GetChild (l).GetComponent<GLink>();
						if (myDisch != null) {
							if (myDisch.myCLink.myLTyp == lTyp.isDach) {
								GameObject.Find (myDisch.myCLink.pfadNameZiel).SetActive (true);
							}
						}
					}
				}
				myObGO.SetActive (true);
				break;
			}
		}

		myHaus = gameObject.transform.parent.gameObject;
		for (int n = 0; n < myHaus.transform.childCount; n++)
		{
			GameObject myObGO = myHaus.transform.GetChild (n).gameObject;
			Etage myEtage = null;
			try{
				myEtage = myObGO.GetComponent<Etage> ();
			}catch{}
			if (myEtage != null) {
				myObGO.SetActive (true);
				for (int o = 0; o < myObGO.transform.childCount; o++) {
					GameObject myOGO = myObGO.transform.GetChild (o).gameObject;
					if (myOGO.name.StartsWith ("Decke")) {
						Bauplatte myDekel = myOGO.transform.GetChild (0).GetComponent<Bauplatte> ();
						if (myDekel == null) {
							Container myDeckel = myOGO.transform.GetChild (0).GetComponent<Container> ();
							for (int k = 0; k < myDeckel.transform.childCount; k++) {
								Bauplatte myDeck = myDeckel.transform.GetChild (k).GetComponent<Bauplatte>();
								if (myDeck == null)
									continue;
								for (int l = 0; l < myDeck.transform.childCount; l++) {
									GLink myDisch = myDeck.transform.GetChild (l).GetComponent<GLink>();
									if (myDisch != null) {
										if (myDisch.myCLink.myLTyp == lTyp.isDach) {
											GameObject.Find (myDisch.myCLink.pfadNameZiel).SetActive (true);
										}
									}
								}
							}
							break;
						}
						for (int l = 0; l < myDekel.transform.childCount; l++) {
							GLink myDisch = myDekel.transform.GetChild (l).GetComponent<GLink>();
							if (myDisch != null) {
								if (myDisch.myCLink.myLTyp == lTyp.isDach) {
									GameObject.Find (myDisch.myCLink.pfadNameZiel).SetActive (true);
								}
							}
						}
						break;
					}
				}
			}
			GameObject myGOV = myHaus.transform.parent.gameObject;		//Fundament
		}
	}

	//....................... setzt die Etage in die Schwerkraft .................................
	public void OnExplosion()
	{
		// Each call starts the house's explosion monitoring. The physics changes below run only
		// while this floor has no whole-floor Rigidbody.
		GameObject myObj;
		Haus myHausScript = gameObject.transform.parent.parent.GetComponent<Haus>();
		myHausScript.StartUeberwachungExplosion ();
		if (!bHasRigid) {
			if (myFlusssteuerung == null) {
				myObj = GameObject.Find ("InaktivierbareObjekte");
				myFlusssteuerung = myObj.GetComponent<Flusssteuerung> ();
			}
			Rigidbody myRB = null;
			//Waende haben Aufschematisierung bekommen =>  LOD1 abschalten
			Transform myTr=transform.Find("Waende");
			// Each wall's simplified mesh is looked up at "WandRohbau" plus the wall name after
			// its first four characters, e.g. "Wand12" gives "WandRohbau12/LOD1Wand". A missing
			// path or a short name ends in the catch and leaves the wall untouched. Otherwise its
			// UnSichtbar is switched off before the object is destroyed.
			for (int n=0;n<myTr.childCount;n++){
				Wand myW=myTr.GetChild(n).gameObject.GetComponent<Wand>();
				GameObject myLOD1=null;
				try {
					myLOD1 = myW.transform.Find ("WandRohbau" + myW.gameObject.name.Substring (4)+"/LOD1Wand").gameObject;
				} catch {
				}
				if (myLOD1!=null){
					UnSichtbar myUnS=myLOD1.GetComponent<UnSichtbar> ();
					if (myUnS!=null)myUnS.abschalten ();
					Destroy (myLOD1);
				}
				// A wall gets a gravity body with density 1 only if none of its three rigid flags
				// is set. The flag set afterwards keeps a later call from adding a second body.
				if ((!myW.bRigidSp) && (!myW.bHasRigid)&&(!myW.bHasRigids)) {
					myRB = myW.gameObject.AddComponent<Rigidbody> ();
					if (myRB != null) {
						bRigidSp = true;
						myRB.useGravity = true;
						myRB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
						myRB.SetDensity (1f);
						myW.bHasRigid = true;
					}
				}
			}
			// Only the first child containing "Decke" is handled. Its Container or single
			// Bauplatte gets a light body (mass 1.5, drag 0.5) unless it is already flagged as
			// having one.
			for (int k = 0; k < transform.childCount; k++) {
				if (transform.GetChild (k).name.Contains ("Decke")) {
					Container myD = transform.GetChild (k).GetChild (0).gameObject.GetComponent<Container>();
					if (myD != null) {
						if (myD.bHasRigid||myD.bHasRigids)
							break;
						myD.bHasRigid = true;
						myRB = myD.gameObject.AddComponent<Rigidbody> ();
						myRB.useGravity = true;
						myRB.mass = 1.5f;
						myRB.drag = 0.5f;
						myRB.constraints = RigidbodyConstraints.None;
						myRB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
					} else {
						Bauplatte myDekel = transform.GetChild (k).GetChild (0).GetComponent<Bauplatte> ();
						if (myDekel.hasRigid)break;
						myDekel.hasRigid = true;
						myRB = myDekel.gameObject.AddComponent<Rigidbody> ();
						myRB.useGravity = true;
						myRB.mass = 1.5f;
						myRB.drag = 0.5f;
						myRB.constraints = RigidbodyConstraints.None;
						myRB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
					}
					break;
				}
			}

			Haus myHaus = gameObject.transform.parent.parent.gameObject.GetComponent<Haus> ();
			// Each higher floor up to the house's last number gets one whole-floor body of mass
			// 100 and loses its wall LODs; floors already flagged are left alone. Example: on
			// floor 2 of a house whose myEtagenNummer is 4, floors 3 and 4 are processed. The
			// counter is raised, and constraints are cleared, even when the floor already had a
			// Rigidbody.
			for (int k = EtagenNummer + 1; k <= myHaus.myEtagenNummer; k++) {            //höhere Etagen bekommen nun alle Wand, Boden und Decke ein Rigidbody
				for (int l=0;l<gameObject.transform.parent.childCount;l++){
					Etage myEt=gameObject.transform.parent.GetChild(l).gameObject.GetComponent<Etage>();
					if (myEt.EtagenNummer==k){
						if (myEt.bHasRigid||myEt.bRigidSp)break;
						myRB = null;
						myRB=myEt.gameObject.GetComponent<Rigidbody>();
						if (myRB==null){
							myEt.bHasRigid=true;
							myRB = myEt.gameObject.AddComponent<Rigidbody> ();
							myRB.useGravity = true;
							myRB.mass = 100;
							myRB.drag = 0.5f;
							myRB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
							myEt.delLOD ();
						}
						myRB.constraints = RigidbodyConstraints.None;
						myFlusssteuerung.counterNewRigid +=1;
					}
				}
			}

			// Every roof under "Daecher" falls too. A roof with its own MeshRenderer gets one
			// body, and a roof without one gets a body on each of its child parts. Objects that
			// already carry a body are skipped and not counted.
			for (int k = 0; k < gameObject.transform.parent.parent.childCount; k++) {          //Daecher bekommen nun alle ein Rigidbody
				if (gameObject.transform.parent.parent.GetChild (k).name == "Daecher") {
					for (int l = 0; l < gameObject.transform.parent.parent.GetChild (k).childCount; l++) {
						Dach myDa = gameObject.transform.parent.parent.GetChild (k).GetChild (l).gameObject.GetComponent<Dach> ();

						myRB = null;
						if (gameObject.transform.parent.parent.GetChild (k).GetChild (l).gameObject.GetComponent<MeshRenderer> () != null) {
							if (myDa == null)
								continue;
							myRB = myDa.gameObject.GetComponent<Rigidbody> ();
							if (myRB == null) {
								myRB = myDa.gameObject.AddComponent<Rigidbody> ();
								myRB.useGravity = true;
								myRB.mass = 100;
								myRB.drag = 0.5f;
								myDa.bHasRigid = true;
								myRB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
								myFlusssteuerung.counterNewRigid+=1;
							}
						} else {    //mixer
							if (myDa == null)
								continue;
							for (int m = 0; m < myDa.transform.childCount; m++) {
								Transform myObGO = myDa.transform.GetChild(m);                              //Dachpart ansprechen
								myRB = myObGO.GetComponent<Rigidbody> ();
								if (myRB == null) {
									myRB = myObGO.gameObject.AddComponent<Rigidbody> ();
									myRB.useGravity = true;
									myRB.mass = 100;
									myRB.drag = 0.5f;
									myDa.bHasRigid = true;
									myRB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
									myFlusssteuerung.counterNewRigid+=1;
								}
							}
						}
					}
				}
			}
		}
	}

	//.............. die Trennelemente (Waende und Decken) bekommen ein Rigidbody .........................

	void OnCollisionEnter(Collision collision){
		// Collisions are ignored while the Inaktiv script is missing or blocks collisions for
		// editing, and while a batch replay is active.
		if ((myInactiveScript == null)||myInactiveScript.getKollisionssperreWegenBearbeitung())return;
		if (myBatchScript.bAktiv)return;
		// Only impacts with an impulse above 100 break the floor apart; weaker contacts leave the
		// whole-floor body in place. A floor set falling by BodenFaellt also ignores strong hits
		// from objects whose name starts with "Dach".
		if (collision.impulse.magnitude>100f){     //....gequietscht
			if (myFlusssteuerung==null){
				GameObject myObj=GameObject.Find ("InaktivierbareObjekte");
				myFlusssteuerung=myObj.GetComponent<Flusssteuerung>();
			}
			//.... aus Etage ist hinunter zur naechste Etage heruntergebrochen

			if (bBodenFaellt&&collision.gameObject.name.StartsWith("Dach"))return;
            //.... eigenes Druchbrechen unterdruecken

            bHasRigid = false;
			// The single floor body is removed and replaced by bodies on the walls and the ceiling
			// so the parts can move separately. Unity carries out Destroy at the end of the frame.
			Destroy (gameObject.GetComponent<Rigidbody> ());
			for (int n = 0; n < transform.childCount; n++) {
				var child = transform.GetChild (n).gameObject;
				if (child.name == "Waende") {                              //Waende haben ein Rigidbody bekommen und angestoßen
					for (int i = 0; i < child.transform.childCount; i++) {
						Wand myWand = null;
						myWand = child.transform.GetChild (i).GetComponent<Wand> ();
						if (myWand == null)
							continue;
						// Walls with no rigid flag that are not yet broken up get a body of mass
						// 20. Broken-up walls instead have setRigid called, and walls already
						// carrying a body are left as they are.
						if ((!myWand.bHasRigids) && (!myWand.bHasRigid)&&(!myWand.bRigidSp) && (!myWand.bWandZerlegt)) {
							myWand.bHasRigid = true;
							myFlusssteuerung.counterNewRigid++;
							Rigidbody myRigidBody = myWand.gameObject.AddComponent<Rigidbody> ();
							if (myRigidBody == null) {
								myRigidBody = gameObject.GetComponent<Rigidbody> ();
								Debug.Log ("Bit myWand.bHasRigid in " + myWand.name + " falsch");
							}
							myRigidBody.constraints = RigidbodyConstraints.None;
							myRigidBody.useGravity = true;
							myRigidBody.mass = 20;
							myRigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
						} else {
							if (myWand.bWandZerlegt){
								myWand.setRigid ();
							}
						}
					}
					continue;
				} else if (child.name.Contains ("Decke")) {
					Container myCont = null;
					// The ceiling's first child, either a Container or a Bauplatte, gets a mass 20
					// body if it has none; its motion watching is started in either case.
					myCont = child.transform.GetChild (0).gameObject.GetComponent<Container> ();
					if (myCont != null) {
						if (!myCont.bHasRigid&&(!myCont.bHasRigids)) {
							myCont.bHasRigid = true;
							myFlusssteuerung.counterNewRigid++;
							Rigidbody myRigidBody = child.transform.GetChild (0).gameObject.AddComponent<Rigidbody> ();
							myRigidBody.constraints = RigidbodyConstraints.None;
							myRigidBody.useGravity = true;
							myRigidBody.mass = 20;
							myRigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
						}
						myCont.BewegungUeberwachen ();
					} else {
						Bauplatte myBP = child.transform.GetChild (0).gameObject.GetComponent<Bauplatte> ();
						if (!myBP.hasRigid) {
							myBP.hasRigid = true;
							myFlusssteuerung.counterNewRigid++;
							Rigidbody myRigidBody = child.transform.GetChild (0).gameObject.AddComponent<Rigidbody> ();
							myRigidBody.constraints = RigidbodyConstraints.None;
							myRigidBody.useGravity = true;
							myRigidBody.mass = 20;
							myRigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
						}
						myBP.BewegungUeberwachen ();
					}
					continue;
				}
			}
		}
	}

	/// <summary>
	/// Removes the simplified mesh of each wall using the same path rule as OnExplosion. The loop
	/// stops at the first child of "Waende" without a Wand component.
	/// </summary>
	public void delLOD(){
		Transform myL = transform.Find ("Waende");
		for (int n = 0; n < myL.childCount; n++) {
			Wand myW = myL.GetChild (n).gameObject.GetComponent<Wand> ();
			if (myW == null)break;
			GameObject myLOD1 = null;
			try {
				myLOD1 = myW.transform.Find ("WandRohbau" + myW.gameObject.name.Substring (4)+"/LOD1Wand").gameObject;
			} catch {
			}
			if (myLOD1 != null) {
				UnSichtbar myUnS = myLOD1.GetComponent<UnSichtbar> ();
				if (myUnS != null)
					myUnS.abschalten ();
				
				Destroy (myLOD1);
			}
		}
	}

	public void BodenFaellt(){
		// Runs at most once per floor, and not while the Inaktiv script blocks collisions for
		// editing.
		if (bBodenFaellt || ((myInactiveScript != null) && myInactiveScript.getKollisionssperreWegenBearbeitung()))return;        //Sperre
		bBodenFaellt = true;
		if (myFlusssteuerung==null){
			GameObject myObj=GameObject.Find ("InaktivierbareObjekte");
			myFlusssteuerung=myObj.GetComponent<Flusssteuerung>();
		}
		Rigidbody myRigidBody = null;
		// Every floor in the same container, this one included, that has no rigid flag is handled.
		// If it has no Rigidbody yet, it gets a whole-floor body of mass 100, loses its wall LODs
		// and is marked as falling, so later roof hits do not break it up. The counter is raised
		// for floors that already had a Rigidbody too.
		for (int n = 0; n < gameObject.transform.parent.childCount; n++) { //in gleicher Ebene, einschließlich eigener, weil ein Rigidbody zu entfernen ist
			Etage myEtage = gameObject.transform.parent.GetChild(n).gameObject.GetComponent<Etage>();
			if (!myEtage.bHasRigid&&(!myEtage.bRigidSp)) {
				myRigidBody = myEtage.gameObject.GetComponent<Rigidbody> ();
				if (myRigidBody == null) {
					myEtage.bHasRigid = true;
					myRigidBody = myEtage.gameObject.AddComponent<Rigidbody> ();
					myRigidBody.useGravity = true;
					myRigidBody.mass=100;
					myRigidBody.drag=0.5f;
					myRigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
					myEtage.delLOD ();
					myEtage.bBodenFaellt = true;
				}
				myRigidBody.constraints = RigidbodyConstraints.None;
				myFlusssteuerung.counterNewRigid += 1;
			}
		}
		// Then each roof in the first "Daecher" child gets one body. Only the roof object itself
		// is checked, not its parts.
		for (int k = 0; k < gameObject.transform.parent.parent.childCount; k++) {			//Daecher bekommen auch Rigidbody
			if (gameObject.transform.parent.parent.GetChild (k).name == "Daecher") {
				for (int l = 0; l < gameObject.transform.parent.parent.GetChild (k).childCount; l++) {
					Dach myDach = gameObject.transform.parent.parent.GetChild (k).GetChild (l).gameObject.GetComponent<Dach> ();
					if ((myDach != null) && !myDach.bHasRigid) {
						myRigidBody = myDach.GetComponent<Rigidbody> ();
						if (myRigidBody == null) {
							myRigidBody = myDach.gameObject.AddComponent<Rigidbody> ();
							if (myRigidBody != null) { 
								myRigidBody.useGravity = true;
								myRigidBody.mass = 100;
								myRigidBody.drag=0.5f;
								myDach.bHasRigid = true;
								myRigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
								myFlusssteuerung.counterNewRigid+=1;
							}
						}
					}
				}
				break;
			}
		}
		// Once the bodies exist, the house's monitoring starts and this floor's own ceiling, found
		// as "Decke" plus EtagenNummer, begins watching its motion.
		gameObject.transform.parent.parent.GetComponent<Haus>().StartUeberwachungExplosion();
		Transform myGOOben = transform.Find ("Decke" + EtagenNummer);

		Container myCont=myGOOben.GetChild (0).GetComponent<Container> ();
		if (myCont != null) {
			myCont.BewegungUeberwachen ();
		} else
			myGOOben.GetChild (0).GetComponent<Bauplatte> ().BewegungUeberwachen ();

	}

	/// <summary>
	/// Looks up the shared scene objects. Setting the current culture to the invariant culture
	/// makes number formatting and parsing use a dot as decimal separator for all code on this
	/// thread, not only this class.
	/// </summary>
	private void iniVar(){
		CultureInfo.CurrentCulture=CultureInfo.InvariantCulture;
		myInactive= GameObject.Find("InaktivierbareObjekte");
		myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
		myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;
		myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo> ();
        myVorlagen = GameObject.Find("Vorlagen");
	}
	
	/// <summary>
	/// Makes sure the shared references exist and resets bLesenNeu, so the next copy treats the
	/// current id as the old one. It then hooks in the edit submenu when bOn is true and unhooks it
	/// otherwise, but only when an ObjektBedienung is assigned.
	/// </summary>
	public void fortsetzen(bool bOn, GameObject myObjectLook)
    {
        if (myInactive==null){
            iniVar();
        }
        bLesenNeu = true;
        myVorlagen = GameObject.Find("Vorlagen");
        myStillstandskamera = GameObject.Find("Stillstandskamera");
        if (myObjektBedienung != null) {
			if (bOn) {
				UntermenueEtageBearbeitenObjektEinhaengen ();
			} else {
				UntermenueEtageBearbeitenObjektAushaengen ();
			}
		}
		isAngelaufen = true;
	}

	/// <summary>
	/// Shows the edit submenu and wires its five buttons to this floor. Each call adds one more
	/// listener per button, so calls have to alternate with
	/// UntermenueEtageBearbeitenObjektAushaengen, whose RemoveAllListeners clears them.
	/// </summary>
	public void UntermenueEtageBearbeitenObjektEinhaengen ()
	{
		myMenueEtageBearbeiten = myInactiveScript.GetObject ("UntermenueEtageObjektBearbeiten");
		myInactiveScript.activate ("UntermenueEtageObjektBearbeiten");
		GameObject myVerschiebbarerBereichGO = myMenueEtageBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;
		GameObject myMenueBauen = myInactiveScript .GetObject ("MenueBauen");
		// The movable area is first put 85 units below and 100 left of the build menu's wall
		// button. The camera script's coroutine then moves it relative to the change button, and
		// the later setPos coroutine places it once more next to this floor's button.
		myVerschiebbarerBereichGO.transform.position = myMenueBauen.transform.Find ("Verschiebebereich/ButtonMauerBauen").gameObject.transform.localPosition -
			85 * Vector3.up - 100 * Vector3.right;
		StartCoroutine (myStillstandsScript.setPos (myVerschiebbarerBereichGO, myMenueBauen.transform.Find ("Verschiebebereich/ButtonAendern").gameObject.transform.position -
			85 * Vector3.up - 100 * Vector3.right));
		myVerschiebbarerBereichGO.transform.Find("Objekttext").GetComponent<Text>().text = gameObject.name;

		GameObject myButtonCopyg = myMenueEtageBearbeiten.transform.Find ("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonCopy").gameObject;
		myButtonKopieren = myButtonCopyg.GetComponent<Button>();
		myButtonKopieren.onClick.AddListener(OnButtonKopierenPressed);

		GameObject myButtonDeleteg = myMenueEtageBearbeiten.transform.Find ("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonLoeschen").gameObject;
		myButtonLoeschen = myButtonDeleteg.GetComponent<Button>();
		myButtonLoeschen.onClick.AddListener(OnButtonLoeschenPressed);

		GameObject myButtonPaintg = myMenueEtageBearbeiten.transform.Find ("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject;
		myButtonMalen = myButtonPaintg.GetComponent<Button>();
		myButtonMalen.onClick.AddListener(OnButtonMalenPressed);

		GameObject myButtonDoneg = myMenueEtageBearbeiten.transform.Find ("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonAbschliessen").gameObject;
		myButtonAbschliessen = myButtonDoneg.GetComponent<Button>();
		myButtonAbschliessen.onClick.AddListener(OnButtonAbschliessenPressed);

		GameObject myButtonBackg = myMenueEtageBearbeiten.transform.Find ("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonRuecksetzen").gameObject;
		myButtonRuecksetzen = myButtonBackg.GetComponent<Button>();
		myButtonRuecksetzen.onClick.AddListener(OnButtonRuecksetzenPressed);

		myTextLaeuftG = myMenueEtageBearbeiten.transform.Find ("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/TextLaeuft").gameObject;
		myTextLaeuftG.SetActive (false);

		// At first only copying is possible; finishing and resetting keep their last state until
		// OnButtonKopierenPressed enables them.
		myButtonKopieren.interactable = true;
		myButtonMalen.interactable = false;
		myButtonLoeschen.interactable = false;

		StartCoroutine(setPos());
	}

	/// <summary>
	/// Returns without effect when no submenu is hooked in. Otherwise it clears all button
	/// listeners, hides the submenu and forgets it, which is the state Einhaengen starts from.
	/// </summary>
	public void UntermenueEtageBearbeitenObjektAushaengen ()
	{
		if (myMenueEtageBearbeiten == null)return;
		myButtonKopieren.onClick.RemoveAllListeners ();
		myButtonLoeschen.onClick.RemoveAllListeners ();
		myButtonMalen.onClick.RemoveAllListeners ();
		myButtonAbschliessen.onClick.RemoveAllListeners ();
		myButtonRuecksetzen.onClick.RemoveAllListeners ();
		myInactiveScript.deActivate ("UntermenueEtageObjektBearbeiten");
		myMenueEtageBearbeiten = null;
		isAngelaufen = false;
	}

	/// <summary>
	/// Waits for the end of the frame, then puts the movable area 219 units right of and 35 units
	/// below this floor's button, after the placements made in Einhaengen.
	/// </summary>
	private IEnumerator setPos(){
		yield return new WaitForEndOfFrame ();
		myMenueEtageBearbeiten.transform.Find ("VerschiebbarerBereich").gameObject.GetComponent<RectTransform> ().position = myButtonEtageObjektG.GetComponent<RectTransform> ().position +
			219 * Vector3.right - 35f * Vector3.up;
	}
	//............ Untermenue OB ....................................

	void OnButtonLoeschenPressed() {
		myInactiveScript.MessageBox ("Das würde sicher funktionieren wenn es programmiert wäre");
	}

	void OnButtonMalenPressed() {
		myInactiveScript.MessageBox ("Das würde sicher funktionieren wenn es programmiert wäre");
	}


	/// <summary>
	/// Button entry: copies with the current ids and an old id of 0.
	/// </summary>
	public void OnButtonKopierenPressed()
	{
		bLesenNeu=true;
		OnButtonKopierenPressed (0);
	}

	/// <summary>
	/// First half of copying. It finds the top floor, checks that its ceiling can carry a copy of
	/// this floor and, in interactive mode, shows a preview; in batch mode it finishes at once with
	/// iDalt. Every failed check shows a message and unhooks the submenu.
	/// </summary>
	public void OnButtonKopierenPressed(int iDalt)
    {
		//......... Benennung der neuen Etage .................
		Transform myTransGouse = transform.parent;
		Transform myTransGouseOben = transform;
		int iq, jq;
		// Floor numbers are parsed from the sibling names after their first five characters, so
		// every sibling must be named "Etage" plus an integer or int.Parse throws. Example: with
		// siblings Etage1, Etage2 and Etage3 and this floor being Etage1, iq ends at 3 and the top
		// floor is Etage3.
		iq = int.Parse (transform.name.Substring (5));
		for (int ir = 0; ir < myTransGouse.childCount; ir++) {     			//obere Etage als Ursprung nehmen, weil diese ein fester Bestandteil ist
			jq = int.Parse (myTransGouse.GetChild (ir).name.Substring (5));
			if (jq > iq) {
				iq = jq;
				myTransGouseOben = myTransGouse.GetChild (ir);
			}
		}
        //......... Pruefungen ob oberste Etage was verhinderndes enthaelt ..........
        myTrBoden = null;
        // The base this floor stands on is the foundation for floor 1 and otherwise the ceiling of
        // the floor below, e.g. "Etage2/Decke2" for floor 3.
        if (EtagenNummer == 1) {												//wenn erste Etage auf dem Fundament           
            myTrBoden = transform.parent.parent.Find("Fundament");
        } else {
            Transform myTransf = transform.parent.Find ("Etage" + (EtagenNummer - 1));
            myTrBoden = myTransf.Find ("Decke" + (EtagenNummer - 1));
        }
        Transform myDeckeG =null;
        // There is no break, so the last child whose name starts with "Decke" is taken.
        for (int n = 0; n < myTransGouseOben.childCount; n++) {
            if (myTransGouseOben.GetChild(n).name.StartsWith("Decke")) {
                myDeckeG = myTransGouseOben.GetChild(n);
            }
        }
        bool bPlattenFrei = false;
		bool bDachFrei = false;
		myDeckeOben = null;
		Bauplatte myBPL = null;
        myBPLBoden = null;
        // A top plate carrying a roof blocks the copy. For a Container ceiling, plates are counted
        // up to the first one with a roof, and the base's first Container is counted in full.
        // Different counts, or no Container in the base, mean the ceilings do not match: a top and
        // base of 4 plates each pass, while a top of 4 and a base of 6 are refused.
        if (myDeckeG != null) {
			Container myCont = null;
			for (int n = 0; n < myDeckeG.childCount; n++) {
				myBPL = myDeckeG.GetChild(n).GetComponent<Bauplatte>();
				if (myBPL != null) {
					myDeckeOben = myBPL;
					if (myBPL.hasDach) {
						bPlattenFrei = true;
						break;
					}
				}
				myCont = myDeckeG.GetChild(n).GetComponent<Container>();
				if (myCont != null) {
					int anzPlattenOben = 0, anzPlattenUnten = 0;
					for (int j = 0; j < myCont.transform.childCount; j++) {
						myBPL = myCont.transform.GetChild(j).GetComponent<Bauplatte>();
						if (myBPL != null) {
							if (myDeckeOben==null){
								myDeckeOben = myBPL;
							}
							if (myBPL.hasDach) {
								bPlattenFrei = true;
								anzPlattenOben++;
								break;
							}
							anzPlattenOben++;
						}
					}
					Container myContainerUnten = null;
					for (int j = 0; j < myTrBoden.childCount; j++){
						myContainerUnten=myTrBoden.GetChild(j).GetComponent<Container>();
						if (myContainerUnten!=null){
							for (int k = 0; k < myContainerUnten.transform.childCount; k++) {
								myBPLBoden = myContainerUnten.transform.GetChild(k).GetComponent<Bauplatte>();
								if (myBPLBoden != null) {
									anzPlattenUnten++;
								}
							}
							if (anzPlattenOben == anzPlattenUnten)break;
							bDachFrei=true;
							break;
						}
					}
					if (myContainerUnten==null)bDachFrei=true;
                } else if (myBPLBoden == null) {
                    myBPLBoden = myTrBoden.GetChild(0).GetComponent<Bauplatte>();
                }
                if (bPlattenFrei) break;
            }
        } else {
            myInactiveScript.MessageBox("Oberste Etage hat keine Decke. Bitte erst Decke aufsetzen.");
            UntermenueEtageBearbeitenObjektAushaengen();
            return;
        }
        if (bPlattenFrei) {
			myInactiveScript.MessageBox ("Dach in oberster Etage gefunden. Bitte erst Dach löschen.");
			UntermenueEtageBearbeitenObjektAushaengen ();
			return;
		}

			
		if (bDachFrei){
			myInactiveScript.MessageBox ("Decke oben passt nicht zu Decke der zu kopierenden Etage.");
			UntermenueEtageBearbeitenObjektAushaengen ();
			return;
		}
        // Interactive mode: the whole floor is cloned as a detached preview while the camera
        // script's look handling is suspended. The preview sits at the top ceiling plate's
        // position minus the base plate's local height; e.g. a ceiling plate at y 9 and a base
        // plate at local y 3 put it at y 6.
        if (!batch) {
            myStillstandsScript.lookSuspend();
		    myEtageKopiert = Instantiate(gameObject) as GameObject;
            myStillstandsScript.lookResume();
            myEtageKopiert.name = "TempEtage";
            myEtageKopiert.transform.parent = null;

            myEtageKopiert.transform.position = myDeckeOben.transform.position - myBPLBoden.transform.localPosition.y * Vector3.up;
            // Only finishing and resetting stay enabled until one of them is pressed.
            myButtonAbschliessen.interactable = true;
            myButtonRuecksetzen.interactable = true;
            myButtonMalen.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKopieren.interactable = false;
            myTextLaeuftG.SetActive(true);
            myObjektBedienung.selectKopGameObject(myEtageKopiert ,true);
            myStillstandsScript.adjustCameraForCopy (gameObject.transform.position, myBPL.transform.position);
        }
        // Kept for the finish step, which numbers the new floor after this one.
        myEtageOben = myTransGouseOben.GetComponent<Etage>();

        if (batch) OnButtonAbschliessenPressed(iDalt);
	}

    /// <summary>
    /// Opens a batch entry for this floor and returns its id. With an iDscript, it starts a change
    /// from the stored earlier change id, or from iD and iDalt when that id is 0; an iD of 0 shows
    /// a message and returns -1. Without an iDscript, it opens a new modification, stores an
    /// iDscript on the object and sets bMod.
    /// </summary>
    private int BeginnBatchChange()
    {
        if (myBatchScript == null)
        {
            iniVar();
        }
        bGeaendert = false;
        bMod = false;
        iDChanAlt = 0;
        if (gameObject.GetComponent<iDscript>() != null)
        {
            iDChanAlt = gameObject.GetComponent<iDscript>().iDChanAlt;
            if (iDChanAlt == 0)
            {
                int iDU = gameObject.GetComponent<iDscript>().iD;
                int iDaltU = gameObject.GetComponent<iDscript>().iDalt;
                if (iDU == 0)
                {
                    myInactiveScript.MessageBox("keine gültige Identifikation gefunden. Objekt: " + gameObject.name);
                    return -1;
                }
                else
                {
                    return myBatchScript.beginChan(iDU, iDaltU);
                }
            }
            else
            {
                return myBatchScript.beginChan(gameObject.GetComponent<iDscript>().iD, iDChanAlt);
            }
        }
        else
        {
            bMod = true;
            iDChanAlt = myBatchScript.getAttributInt("IDchanU");
            int iDneu = myBatchScript.beginMod(gameObject, 1, "Etage");
            myBatchScript.storeIDscript(gameObject, iDneu, iDChanAlt);
            return iDneu;
        }
    }

    /// <summary>
    /// Writes the differences between the current transform or gravity flag and the reference
    /// values as batch parameters. bGeaendert starts from the batchChange flag set by BatchChange.
    /// </summary>
    private void EintraegeBatchDateiMachen()
    {
        bGeaendert = batchChange;
        iDscript myiDscript = gameObject.GetComponent<iDscript>();
        //............  Position ................................................
        if (gameObject.transform.position != posAlt)
        {
            // Position: if a modification is pending, it is opened and the position added.
            // Otherwise, with an open change or no earlier id, changeParameter writes the position
            // against the old ID. With an earlier id and nothing open yet, the position is simply
            // added. The last two cases set bGeaendert.
            if (bGeaendert || (iDChanAlt == 0))
            {
                if (bMod)
                {
                    iDChanAlt = myBatchScript.beginMod(gameObject, 1, "Bauplatte");
                    myiDscript = gameObject.GetComponent<iDscript>();
                    bMod = false;
                    myBatchScript.addParameter("Position", gameObject.transform.position);
                }
                else
                {
                    iDChanAlt = myBatchScript.changeParameter("Position", gameObject.transform.position, myiDscript, myBatchScript.getAttributAltInt("ID"));
                    bGeaendert = true;
                }
            }
            else
            {
                myBatchScript.addParameter("Position", gameObject.transform.position);
                bGeaendert = true;
            }
        }
        //............. Rotation ................................................
        if (gameObject.transform.rotation != rotAlt)
        {
            // Rotation: with an open change or no earlier id, a pending modification is opened and
            // the rotation added; otherwise changeParameter writes it and sets bGeaendert.
            if (bGeaendert || (iDChanAlt == 0))
            {
                if (bMod)
                {
                    iDChanAlt = myBatchScript.beginMod(gameObject, 1, "Bauplatte");
                    myiDscript = gameObject.GetComponent<iDscript>();
                    bMod = false;
                }
                myBatchScript.addParameter("Rotation", gameObject.transform.rotation);
            }
            else
            {
                iDChanAlt = myBatchScript.changeParameter("Rotation", gameObject.transform.rotation, myiDscript, myBatchScript.getAttributAltInt("ID"));
                bGeaendert = true;
            }
        }
        //............... Scale ..............................................
        if (gameObject.transform.localScale != scalAlt)
        {
            // Each scale axis that differs only opens a pending modification or sets bGeaendert.
            if (gameObject.transform.localScale.x != scalAlt.x)
            {
                if (bGeaendert || (iDChanAlt == 0))
                {
                    if (bMod)
                    {
                        iDChanAlt = myBatchScript.beginMod(gameObject, 1, "Bauplatte");
                        myiDscript = gameObject.GetComponent<iDscript>();
                        bMod = false;
                    }
                }
                else
                {
                    bGeaendert = true;
                }
            }
            if (gameObject.transform.localScale.y != scalAlt.y)
            {
                if (bGeaendert || (iDChanAlt == 0))
                {
                    if (bMod)
                    {
                        iDChanAlt = myBatchScript.beginMod(gameObject, 1, "Bauplatte");
                        myiDscript = gameObject.GetComponent<iDscript>();
                        bMod = false;
                    }
                }
                else
                {
                    bGeaendert = true;
                }
            }
            if (gameObject.transform.localScale.z != scalAlt.z)
            {
                if (bGeaendert || (iDChanAlt == 0))
                {
                    if (bMod)
                    {
                        iDChanAlt = myBatchScript.beginMod(gameObject, 1, "Bauplatte");
                        myiDscript = gameObject.GetComponent<iDscript>();
                        bMod = false;
                    }
                }
                else
                {
                    bGeaendert = true;
                }
            }
        }
        //.......... Gravitation .................
        if (bGrav != bGravAlt)
        {
            // Gravity is handled in the same way as rotation.
            if (bGeaendert || (iDChanAlt == 0))
            {
                if (bMod)
                {
                    iDChanAlt = myBatchScript.beginMod(gameObject, 1, "Bauplatte");
                    myiDscript = gameObject.GetComponent<iDscript>();
                    bMod = false;
                }
                myBatchScript.addParameter("Gravitation", bGrav);
            }
            else
            {
                iDChanAlt = myBatchScript.changeParameter("Gravitation", bGrav, myiDscript, myBatchScript.getAttributAltInt("ID"));
                bGeaendert = true;
            }
        }
        
    }

    /// <summary>
    /// Shortcut for a change that is not a copy and has no offset.
    /// </summary>
    public void BatchChange(bool bChan)
    {
        BatchChange(bChan, false, Vector3.zero);
    }

    /// <summary>
    /// Replays a change of this floor in batch mode. batch is raised for the length of the call,
    /// the basis is marked through setBasisChangedNeu with the copy flag taken from the field
    /// bCopy, and the batch step is closed. The object must carry an iDscript.
    /// </summary>
    public void BatchChange(bool bChan, bool bCopyU, Vector3 posDiffU)
    {
        batchChange = bChan;
        batch = true;
        if (myBatchScript == null)
        {
            iniVar();
        }
        if (bCopy)
        {
            iDscript myiDscript = gameObject.GetComponent<iDscript>();
            bool bChanged = false;

            myBatchScript.setBasisChangedNeu(myiDscript.iD, true, false, ref bChanged);

        }
        else
        {
            iDscript myiDscript = gameObject.GetComponent<iDscript>();
            bool bChanged = false;
            myBatchScript.setBasisChangedNeu(myiDscript.iD, false, false, ref bChanged);
        }
        myBatchScript.stepEnd();

        batch = false;
    }


    /// <summary>
    /// Finish button: builds the copy with an old id of 0.
    /// </summary>
    void OnButtonAbschliessenPressed() {
		OnButtonAbschliessenPressed (0);
	}

	/// <summary>
	/// Second half of copying. It needs either a preview from OnButtonKopierenPressed or batch
	/// mode; without either it only shows a message. Both paths end by closing the batch step and
	/// sub-step.
	/// </summary>
	void OnButtonAbschliessenPressed(int iDalt) {
        if ((myEtageKopiert != null) || batch)
        {
            if (!batch)
            {
                // The preview is destroyed and then deselected; Unity removes it only at the end
                // of the frame, so the reference is still valid for this call.
                Destroy(myEtageKopiert);
                myObjektBedienung.selectKopGameObject(myEtageKopiert, false);
                
            }
			// With an iDscript, the floor's existing id is marked as the changed basis; without
			// one, a new modification is opened and its id stored on the object.
			myEtagenIdScript = gameObject.GetComponent<iDscript>();
			bool bImportiert = false;

            //........... Identifikation herstellen / holen ...............................
            if (myEtagenIdScript != null)
            {
                bMod = false;
                iDChanAlt = gameObject.GetComponent<iDscript>().iDChanAlt;
                myBatchScript.setBasisChangedNeu(gameObject.GetComponent<iDscript>().iD, bLesenNeu, true, ref bImportiert);
            }
            else
            {
                bMod = true;
                int iDEtage = myBatchScript.beginMod(gameObject, 1, "Etage");
                IdEbene = iDEtage;
                myBatchScript.storeIDscript(gameObject, iDEtage, 0);
                myEtagenIdScript = gameObject.GetComponent<iDscript>();
            }
            //................... neue Etage aufbauen ...................................
            GameObject myVorlageEtage = myVorlagen.transform.Find("Hausteile/Etagen/EmptyEtage").gameObject;
            // The new floor starts from the empty template at the container's local origin. Its
            // contents are shifted upward later by posEtage, while the floor object itself stays
            // at that origin.
            myEtageKop = Instantiate(myVorlageEtage);

            myEtageKop.transform.SetParent(transform.parent);
			myEtageKop.name = "Etage" + (myEtageOben.EtagenNummer+1);
            myEtageKop.transform.localScale = Vector3.one;
            myEtageKop.transform.localPosition = Vector3.zero;

            Etage myEtage = null;
            try
            {
                myEtage = myEtageKop.GetComponent<Etage>();
            }
            catch { }

            // The template must carry an Etage component. The new floor takes the top number plus
            // one and this floor's height and grid, and the house's floor count follows it: top
            // floor 3 gives "Etage4" and myEtagenNummer 4.
            if (myEtage != null)
            {
                myEtage.EtagenNummer = myEtageOben.EtagenNummer + 1;
                myEtage.EtagenHoehe = EtagenHoehe;
                myEtage.EtagenRaster = EtagenRaster;
                myEtageKop.transform.parent.parent.gameObject.GetComponent<Haus>().myEtagenNummer = myEtage.EtagenNummer;
            }
            else
            {
                myInactiveScript.MessageBox("Etage ohne Etage");
                return;
            }
            // The template's id is dropped; the id for the new batch step is stored below.
            Destroy(myEtageKop.GetComponent<iDscript>());

            int iDaltEtage = 0;
            // With bLesenNeu the current id counts as the old one, otherwise the stored iDalt
            // does.
            if (bLesenNeu)
            {
                iDaltEtage = myEtagenIdScript.iD;
            }
            else
            {
                iDaltEtage = myEtagenIdScript.iDalt;
            }

            myBatchScript.SetxEleEtage(bLesenNeu, iDaltEtage, myEtagenIdScript.iD);

            // The new floor is recorded as a step under this floor's id. Its stored step value is
            // looked up by the current counter, with negatives treated as 0, and its step record
            // pairs the counter with the new id. When this floor is itself a copy, the original's
            // id and the copy basis are recorded too.
            myBatchScript.setBasis(myBatchScript.getIDG(gameObject));
            iDact2 = myBatchScript.beginStep(myEtageKop.name, 1, "Etage");
            int iStored = 0;
            iStored = myBatchScript.getParameterKopierschrittEtage(kopierZaehler);
            if (iStored < 0) iStored = 0;
            myBatchScript.storeIDscript(myEtageKop, iDact2, iStored);
            myBatchScript.addParameter("IdOri2", myEtagenIdScript.iD);
            kopierschrittEtage schrittEtage;
            schrittEtage = new kopierschrittEtage();
            schrittEtage.schrittnummer = kopierZaehler;
            schrittEtage.iDalt = iDact2;
            myBatchScript.addParameter(schrittEtage);
            if (bCopy)
            {
                myBatchScript.addAttribute("IdOri", myBatchScript.getKopSchr0(iDalt));
                myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                myBatchScript.SetxEleEtageOri(true, iDalt);
            }
            string myPfadname = myBatchScript.getPfadname(myEtageKop);
            myBatchScript.addParameter("PfadKopie", myPfadname);
            // Shift applied to every copied element: the top ceiling plate's local height minus
            // the base plate's local height, e.g. 6 − 3 gives 3 units up. A plate at local height
            // 0 uses its parent's local height instead.
            if (myDeckeOben.transform.transform.localPosition.y != 0)
            {
                posEtage = (myDeckeOben.transform.transform.localPosition.y - myBPLBoden.transform.localPosition.y) * Vector3.up;
            }
            else
            {
                posEtage = myDeckeOben.transform.parent.localPosition.y * Vector3.up;
            }
            // Look handling stays suspended and this floor stays deselected while the contents are
            // cloned; both are restored after the lamps are done.
            myStillstandsScript.lookSuspend();

            if (myObjektBedienung != null)
            {
                myObjektBedienung.selectGameObject(gameObject, false);
            }


            // The new floor's id becomes the basis for the steps LevelKopieren records; wall steps
            // set it again themselves.
            myBatchScript.setBasis(iDact2);
            LevelKopieren (transform, myEtageKop.transform);


//.............. Links wieder herstellen
			string[] hilfe = myBatchScript.getPfadname (gameObject).Split (new char [] { '/' });
			// Links whose target path starts with this house's path prefix are inner links and are
			// not followed. The prefix is the first three path segments, or five when the second
			// segment is "Gruppen", which also sets ebene; for "a/b/c/d/e" the prefix is "a/b/c".
			// The null start value concatenates as empty.
			string vergleich = null;
			int a = -1;
			bool ebene = false;
			if (hilfe [1]=="Gruppen"){
				a = 5;
				ebene = true;
			}else 
				a = 3;
			for (int i = 0; i < a; i++) {
				vergleich += hilfe [i];
				if (i < a - 1) {
					vergleich += "/";
				}
			}

			// Finds the top floor's ceiling. When its first child is a Container, both this
			// ceiling and the base descend into their first child, so plates are paired at the
			// same level.
			Transform myDeckeOb = null;
			for (int i = 0; i < myEtageOben.transform.childCount; i++){
				if (myEtageOben.transform.GetChild (i).name.StartsWith ("Decke")) {
					myDeckeOb = myEtageOben.transform.GetChild (i);
					if (myDeckeOb.transform.GetChild (0).name.StartsWith ("Container")) {
						myDeckeOb = myDeckeOb.transform.GetChild (0);
						myTrBoden = myTrBoden.GetChild (0);
					}
				}
			}
			// Each base plate is paired with the top-ceiling child at the same index, so both must
			// list their plates in the same order. The plates the new floor stands on thereby get
			// the wall flags of the plates this floor stands on.
			for (int n = 0; n < myTrBoden.childCount; n++) {
				Transform myTr = myTrBoden.GetChild (n);
				if (myTr.tag != "Bauplatte")continue;
				Transform myObGO = myDeckeOb.GetChild(n);
				Bauplatte myBPLOld=myTr.GetComponent<Bauplatte> ();
				Bauplatte myBPLNew=myObGO.GetComponent<Bauplatte> ();
				myBPLNew.bWandNord = myBPLOld.bWandNord;
				myBPLNew.bWandSued = myBPLOld.bWandSued;
				myBPLNew.bWandOst = myBPLOld.bWandOst;
				myBPLNew.bWandWest = myBPLOld.bWandWest;
				myBPLNew.setVarEbeneKopieren ();
				LLink myLLNew = myObGO.GetComponent<LLink>();
				LLink myLLOld=myTr.GetComponent<LLink> ();
				// Outside links of a base plate lead to ball generators and plants, which are
				// cloned onto the new level. With the group layout the fourth path segment names
				// the kind; otherwise the third segment decides for ball generators and the second
				// for plants.
				if (myLLOld != null) {
					for (int i = 0, j = myLLOld.linkCount; i < j; i++) {
						if (!myLLOld.linkListe [i].pfadNameZiel.StartsWith (vergleich)) {
							string[] pfadName = myLLOld.linkListe [i].pfadNameZiel.Split (new char [] { '/' });
							if (ebene) {
								if (pfadName [3] == "Kugelgeneratoren") {
									GameObject myKugelgeneratorQuelle = GameObject.Find (myLLOld.linkListe [i].pfadNameZiel);
									KgKop (myKugelgeneratorQuelle, myObGO.gameObject);
								} else if (pfadName [3] == "Pflanzen") {
									GameObject myPflanzeQuelle = GameObject.Find (myLLOld.linkListe [i].pfadNameZiel);
									PflanzeKop (myPflanzeQuelle);
								}
							} else {
								if (pfadName [2] == "Kugelgeneratoren") {
									GameObject myKugelgeneratorQuelle = GameObject.Find (myLLOld.linkListe [i].pfadNameZiel);
									KgKop (myKugelgeneratorQuelle, myObGO.gameObject);
								} else if (pfadName [1] == "Pflanzen") {
									GameObject myPflanzeQuelle = GameObject.Find (myLLOld.linkListe [i].pfadNameZiel);
									PflanzeKop (myPflanzeQuelle);
								}
							}
						}
					}
				}

				//Lampen
				for (int i=0;i<myTr.childCount;i++){
					// Each lamp on a base plate is cloned onto the paired top-ceiling plate with
					// the same local transform and a fresh number. It is recorded as a level-2
					// step under that plate's id, using the same counter rule as the other
					// elements.
					Lampe myLampe = myTr.GetChild (i).GetComponent<Lampe>();
					if (myLampe != null) {
						GameObject myLampeKop = Instantiate (myLampe.gameObject) as GameObject;
						myLampeKop.transform.SetParent (myObGO);
						myLampeKop.transform.localPosition = myLampe.transform.localPosition;
						myLampeKop.transform.localRotation = myLampe.transform.localRotation;
						myLampeKop.transform.localScale = myLampe.transform.localScale;
						myLampeKop.name = "Lampe" + myInactiveScript.GetLampeNummer ();
						var lampe = myLampeKop.GetComponent<Lampe> ();
						lampe.GibBauplatte (myObGO.GetComponent<Bauplatte> ());
						lampe.setVarEbeneKopieren ();
						iDscript myiDscript = myLampeKop.GetComponent<iDscript> ();
						iDscript myiDscriptol = myObGO.GetComponent<iDscript> ();
						myBatchScript.setBasis (myiDscriptol.iD);
						int iDLampe = myBatchScript.beginStep (myLampeKop.name, 2, "Lampe",true);
						int iStore = 0;
						iStore = myBatchScript.getParameterKopierschrittEtage (kopierZaehler + 1);
						if (iStore < 0)
							iStore = 0;
						myBatchScript.storeIDscript (myLampeKop.gameObject, iDLampe,iStore);
						myiDscript.iDobs = 0;
						myBatchScript.addParameter ("IdOri2", myLampe.GetComponent<iDscript> ().iD);
						schrittEtage = new kopierschrittEtage ();
						schrittEtage.schrittnummer = ++kopierZaehler;
						schrittEtage.iDalt = myiDscript.iD;
						myBatchScript.addParameter (schrittEtage);
						if (bCopy) {
							int iDoriLampe = myBatchScript.getParameterKopierschrittEtageOri (kopierZaehler);
							myBatchScript.addAttribute ("IdOri", iDoriLampe);
							myBatchScript.addParameter("IdBasisC",myBatchScript.iDCopy);
						}

						for (int k = 0; k < myLampeKop.transform.childCount; k++) {
							GLink myGLi = myLampeKop.transform.GetChild (k).GetComponent<GLink> ();
							if (myGLi != null) {
								Destroy (myGLi.gameObject);
							}
						}
						LLink myLLLK = myLampeKop.GetComponent<LLink> ();
						string[] ziel=new string[myLLLK.linkCount];
						lTyp[] lyp=new lTyp[myLLLK.linkCount];
						int azz = myLLLK.linkCount;
						for (int j=0;j<myLLLK.linkCount;j++){
							ziel [j]=myLLLK.linkListe[j].pfadNameZiel;
							lyp [j] = myLLLK.linkListe[j].myLTyp;
						}

						// The link list is emptied first so that makeLink re-creates every saved
						// target and type on the clone.
						myLLLK.linkCount=0;
                        myLLLK.linkListe = null;
                        for (int j=0;j<azz;j++){
							myLLLK.makeLink (ziel [j], lyp [j]);
						}
					}
				}
			}
			myStillstandsScript.lookResume();
            if (myObjektBedienung != null)
            {
                myObjektBedienung.selectGameObject(gameObject, true);
                myObjektBedienung.MenuesLoeschen(myMenue.none);
            }
        } else {
            myInactiveScript.MessageBox("Bitte erst Knopf \"Etage kopieren\" drücken");
        }
        // The buttons return to the copy-only state; in batch mode they are not touched.
        if (!batch) {
            myButtonAbschliessen.interactable = false;
            myButtonRuecksetzen.interactable = false;
            myButtonMalen.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKopieren.interactable = true;
            myTextLaeuftG.SetActive(false);
        }
        // Closed on every path, including the one that only shows the message.
        myBatchScript.stepEnd();
        myBatchScript.subStepEnd();
    }


	/// <summary>
	/// Clones a ball generator next to its source, shifted up by posEtage, and gives it a fresh
	/// number. It binds the clone to the plate it stands on in the new level, records a step under
	/// the copy basis and rebuilds its links.
	/// </summary>
	private void KgKop(GameObject myKugelgeneratorQuelle,GameObject myBPL){
		GameObject myKugelgenerator = Instantiate (myKugelgeneratorQuelle.gameObject) as GameObject;
		myKugelgenerator.transform.SetParent (myKugelgeneratorQuelle.transform.parent);

		myKugelgenerator.transform.localPosition = myKugelgeneratorQuelle.transform.localPosition + posEtage;
		myKugelgenerator.transform.localRotation = myKugelgeneratorQuelle.transform.localRotation;
		myKugelgenerator.transform.localScale = myKugelgeneratorQuelle.transform.localScale;
		myKugelgenerator.name = "Kugelgenerator" + myInactiveScript.GetKugelgeneratorNummer ();
		Kugelgenerator myKu = myKugelgenerator.GetComponent<Kugelgenerator> ();
		myKu.setVarEbeneKopieren ();
		myKu.myBauplatteSelect = myBPL;
		iDscript myiDscript = myKugelgenerator.GetComponent<iDscript> ();
		myBatchScript.setBasisC ();
		int idAct = myBatchScript.beginStep (myKugelgenerator.name, 1, "Kugelgenerator",true);
		int iStore = 0;
		iStore = myBatchScript.getParameterKopierschrittEtage (kopierZaehler + 1);
		if (iStore < 0)
			iStore = 0;
		myBatchScript.storeIDscript (myKugelgenerator.gameObject, idAct,iStore);
		myiDscript.iDobs = 0;
		myBatchScript.addParameter ("IdOri2", myKugelgeneratorQuelle.GetComponent<iDscript> ().iD);
		kopierschrittEtage schrittEtage;
		schrittEtage = new kopierschrittEtage ();
		schrittEtage.schrittnummer = ++kopierZaehler;
		if (bCopy) {
			int iDoriKG = myBatchScript.getParameterKopierschrittEtageOri (kopierZaehler);
			myBatchScript.addAttribute ("IdOri", iDoriKG);
			myBatchScript.addParameter("IdBasisC",myBatchScript.iDCopy);
		}
		schrittEtage.iDalt = myiDscript.iD;
		myBatchScript.addParameter (schrittEtage);
		for (int k = 0; k < myKugelgenerator.transform.childCount; k++) {
			GLink myGLi = myKugelgenerator.transform.GetChild (k).GetComponent<GLink> ();
			if (myGLi != null) {
				Destroy (myGLi.gameObject);
			}
		}
		LLink myLLKK = myKugelgenerator.GetComponent<LLink> ();
		string[] ziel=new string[myLLKK.linkCount];
		lTyp[] lyp=new lTyp[myLLKK.linkCount];
		int azz = myLLKK.linkCount;
		for (int j=0;j<myLLKK.linkCount;j++){
			// Links of type stehtAuf or isKugelgenerator are moved to the matching top-ceiling
			// plate. The target's index among its siblings is found through its last path segment,
			// and the child with the same index under myDeckeOben's parent becomes the new target.
			// If no sibling name matches, myPos stays int.MinValue and GetChild fails.
			if ((myLLKK.linkListe [j].myLTyp == lTyp.stehtAuf)||(myLLKK.linkListe [j].myLTyp == lTyp.isKugelgenerator)) {
				string pfadName = myLLKK.linkListe [j].pfadNameZiel;
				string[] hilfe = pfadName.Split(new char[] { '/' });
				Transform myTrP = GameObject.Find (pfadName).transform.parent;
				int myPos = int.MinValue;
				for (int k = 0; k < myTrP.childCount; k++) {
					if (myTrP.GetChild(k).name == hilfe [hilfe.Length - 1]) {
						myPos = k;
						break;
					}
				}
				GameObject myBplatte = myDeckeOben.transform.parent.GetChild(myPos).gameObject;
				ziel [j] = myBatchScript.getPfadname (myBplatte);
			} else {
				ziel [j] = myLLKK.linkListe [j].pfadNameZiel;
			}
			lyp [j] = myLLKK.linkListe [j].myLTyp;
		}
		myLLKK.linkCount=0;
        myLLKK.linkListe = null;
        for (int j=0;j<azz;j++){
			myLLKK.makeLink (ziel [j], lyp [j]);
		}
	}

	/// <summary>
	/// Does for a plant what KgKop does for a ball generator. The name prefix and step type follow
	/// typ; for any typ other than Baum1, Busch1 or Blume1, the clone keeps its Instantiate name
	/// and int.MinValue is stored as its id.
	/// </summary>
	private void PflanzeKop(GameObject myPflanzeQuelle)
    {
		//--------------------Flora einhaengen
		GameObject myFlora = Instantiate (myPflanzeQuelle.gameObject) as GameObject;
		myFlora.transform.SetParent (myPflanzeQuelle.transform.parent);

		myFlora.transform.localPosition = myPflanzeQuelle.transform.localPosition + posEtage;
		myFlora.transform.localRotation = myPflanzeQuelle.transform.localRotation;
		myFlora.transform.localScale = myPflanzeQuelle.transform.localScale;
		Pflanze myP = myFlora.GetComponent<Pflanze>();
        switch (myP.typ)
        {
            case "Baum1":
                myFlora.name = "Baum" + myInactiveScript.GetBaumNummer();
                break;
            case "Busch1":
                myFlora.name = "Strauch" + myInactiveScript.GetStrauchNummer();
                break;
            case "Blume1":
                myFlora.name = "Blume" + myInactiveScript.GetBlumeNummer();
                break;
            default:
                break;
        }
        myP.setVarEbeneKopieren();

		iDscript myiDscript = myFlora.GetComponent<iDscript> ();
		myBatchScript.setBasisC ();
		int idAct = int.MinValue;
        switch (myP.typ)
        {
            case "Baum1":
                idAct = myBatchScript.beginStep(myFlora.name, 1, "Baum1",true);
                break;
            case "Busch1":
                idAct = myBatchScript.beginStep(myFlora.name, 1, "Busch1",true);
                break;
            case "Blume1":
                idAct = myBatchScript.beginStep(myFlora.name, 1, "Blume1",true);
                break;
            default:
                break;
        }
		int iStore = 0;
		iStore = myBatchScript.getParameterKopierschrittEtage (kopierZaehler + 1);
		if (iStore < 0)
			iStore = 0;
		myBatchScript.storeIDscript (myFlora.gameObject, idAct,iStore);
		myiDscript.iDobs = 0;
		myBatchScript.addParameter ("IdOri2", myPflanzeQuelle.GetComponent<iDscript> ().iD);
		kopierschrittEtage schrittEtage;
		schrittEtage = new kopierschrittEtage ();
		schrittEtage.schrittnummer = ++kopierZaehler;
		if (bCopy) {
			int iDoriG = myBatchScript.getParameterKopierschrittEtageOri (kopierZaehler);
			myBatchScript.addAttribute ("IdOri", iDoriG);
			myBatchScript.addParameter("IdBasisC",myBatchScript.iDCopy);
		}
		schrittEtage.iDalt = myiDscript.iD;
		myBatchScript.addParameter (schrittEtage);
		for (int k = 0; k < myFlora.transform.childCount; k++) {
			GLink myGLi = myFlora.transform.GetChild (k).GetComponent<GLink> ();
			if (myGLi != null) {
				Destroy (myGLi.gameObject);
			}
		}
		LLink myLLKG = myFlora.GetComponent<LLink> ();
		string[] ziel=new string[myLLKG.linkCount];
		lTyp[] lyp=new lTyp[myLLKG.linkCount];
		int azz = myLLKG.linkCount;
		for (int j=0;j<myLLKG.linkCount;j++){
			// Only stehtAuf links are moved to the top ceiling, with the same index mapping as in
			// KgKop.
			if (myLLKG.linkListe [j].myLTyp == lTyp.stehtAuf) {
				string pfadName = myLLKG.linkListe [j].pfadNameZiel;
				string[] hilfe = pfadName.Split(new char[] { '/' });
				Transform myTrP = GameObject.Find (pfadName).transform.parent;
				int myPos = int.MinValue;
				for (int k = 0; k < myTrP.childCount; k++) {
					if (myTrP.GetChild(k).name == hilfe [hilfe.Length - 1]) {
						myPos = k;
						break;
					}
				}
				GameObject myBplatte = myDeckeOben.transform.parent.GetChild(myPos).gameObject;
				ziel [j] = myBatchScript.getPfadname (myBplatte);
			} else {
				ziel [j] = myLLKG.linkListe [j].pfadNameZiel;
			}
			lyp [j] = myLLKG.linkListe [j].myLTyp;
		}
		myLLKG.linkCount=0;
        myLLKG.linkListe = null;
        for (int j=0;j<azz;j++){
			myLLKG.makeLink (ziel [j], lyp [j]);
		}
	}



	 /// <summary>
	 /// Walks the source's children recursively and fixes up the matching objects in the target.
	 /// Ceilings and walls are cloned whole, and Instantiate keeps the names of their children.
	 /// Deeper levels therefore find each counterpart by the source name, then rename it with a
	 /// fresh number and, where needed, shift it by posEtage. Every plate, wall, door and window
	 /// becomes one batch step in traversal order.
	 /// </summary>
	 private void LevelKopieren(Transform myTransQuelle, Transform myTransZiel)
    {
        // Set when a SicherungUrsprung child is met. The next plate handled at this level names
        // that object's first child after itself and clears it again.
        Transform myBPL = null;
        for (int n = 0; n < myTransQuelle.transform.childCount; n++)
        {
            Transform myObGO = myTransQuelle.GetChild(n);
            // The template already has a "Waende" child, so walls are cloned into it one by one.
            if (myObGO.name == "Waende")
            {
                LevelKopieren(myObGO, myTransZiel.transform.Find("Waende"));
                continue;
            }
            else if (myObGO.name.StartsWith("Decke")) {         //ist entweder 1. Dckplatte oder Container mit den Platten
                // The whole ceiling is cloned to the new floor's origin and named after the new
                // number, e.g. "Decke4"; the recursion then renames its containers and plates.
                GameObject myDCont = Instantiate(myTransQuelle.GetChild(n).gameObject) as GameObject;
                myDCont.transform.SetParent(myTransZiel);
                myDCont.transform.localPosition = Vector3.zero;
                myDCont.transform.localRotation = Quaternion.identity;
                myDCont.transform.localScale = Vector3.one;
                myDCont.name = "Decke" + (myEtageOben.EtagenNummer + 1);
                LevelKopieren(myObGO, myDCont.transform);
                continue;
            } else {
                // A Container is shifted as a whole, which carries its plates along.
                Container myC = myObGO.GetComponent<Container>();
                if (myC != null)
                {
                    Transform myDCont = myTransZiel.Find(myC.name);
                    myDCont.name = "Container" + myInactiveScript.GetContainerNummer();
                    myDCont.transform.position += posEtage;
                    LevelKopieren(myObGO, myDCont);
                    continue;
                }
                else if (myObGO.name.StartsWith("Bauplatte"))
                {
                    Transform myDeck = myTransZiel.Find(myObGO.name);
                    // Plates inside a Container are only renamed. A single plate is shifted
                    // itself, and so is its SicherungUrsprung child.
                    if (myDeck.transform.parent.name.StartsWith("Container"))
                    {
                        myDeck.name = "Bauplatte" + myInactiveScript.GetBauplatteNummer();
                        if (myBPL != null)
                        {
                            Transform myBPLChild = myBPL.GetChild(0);
                            myBPLChild.name = myDeck.name;
                            myBPLChild.localPosition = Vector3.zero;
                            myBPL = null;
                        }
                    }
                    else
                    {
                        myDeck.name = "Bauplatte" + myInactiveScript.GetBauplatteNummer();
                        myDeck.transform.position += posEtage;
                        myDeck.GetComponent<Bauplatte>().setVarEbeneKopieren();
                        if (myBPL != null)
                        {
                            Transform myBPLChild = myBPL.GetChild(0);
                            myBPLChild.name = myDeck.name;
                            myBPLChild.position = myBPLChild.position + posEtage;
                            Bauplatte myB = myBPLChild.GetComponent<Bauplatte>();
                            myBPL = null;
                        }
                    }
                    myDeck.GetComponent<Bauplatte>().setVarEbeneKopieren();
                    // GLink children copied along with the plate are removed, and the plate's
                    // links are rebuilt through makeLink from a saved list.
                    for (int k = 0; k < myDeck.childCount; k++)
                    {
                        GLink myGLi = myDeck.GetChild(k).GetComponent<GLink>();
                        if (myGLi != null)
                        {
                            Destroy(myGLi.gameObject);
                        }
                    }
                    LLink myLLNe = myDeck.GetComponent<LLink>();
                    string[] ziel = new string[myLLNe.linkCount];
                    lTyp[] lyp = new lTyp[myLLNe.linkCount];
                    int azz = myLLNe.linkCount;
                    for (int i = 0; i < myLLNe.linkCount; i++)
                    {
                        ziel[i] = myLLNe.linkListe[i].pfadNameZiel;
                        lyp[i] = myLLNe.linkListe[i].myLTyp;
                    }
                    myLLNe.linkCount = 0;
                    myLLNe.linkListe = null;
                    for (int i = 0; i < azz; i++)
                    {
                        myLLNe.makeLink(ziel[i], lyp[i]);
                    }
                    iDscript myiDscript = myDeck.GetComponent<iDscript>();
                    // A plate reads the stored value for the number it is about to take, with
                    // negatives treated as 0, and then records that number with its new id.
                    // Example: with kopierZaehler at 4 it reads entry 5 and records step 5.
                    int idAct = myBatchScript.beginStep(myDeck.name, 1, "Bauplatte",true);
                    int iStore = 0;
                    iStore = myBatchScript.getParameterKopierschrittEtage(kopierZaehler + 1);
                    if (iStore < 0) iStore = 0;
                    myBatchScript.storeIDscript(myDeck.gameObject, idAct, iStore);
                    myiDscript.iDobs = 0;
                    myBatchScript.addParameter("IdOri2", myTransQuelle.GetChild(n).GetComponent<iDscript>().iD);
                    kopierschrittEtage schrittEtage;
                    schrittEtage = new kopierschrittEtage();
                    schrittEtage.schrittnummer = ++kopierZaehler;
                    schrittEtage.iDalt = myiDscript.iD;
                    myBatchScript.addParameter(schrittEtage);
                    // When this floor is itself a copy, the original element with the same step
                    // number is recorded as IdOri.
                    if (bCopy)
                    {
                        int iDoriBP = myBatchScript.getParameterKopierschrittEtageOri(kopierZaehler);
                        myBatchScript.addAttribute("IdOri", iDoriBP);
                        myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                    }
                    LevelKopieren(myObGO, myDeck);
                    continue;
                }
                else if (myObGO.name.StartsWith("SicherungUrsprung"))
                {
                    myBPL = myTransZiel.Find(myObGO.name);
                }
                else if (myObGO.parent.name == "Waende")
                {
                    // A wall is cloned into the new floor's "Waende" at the local origin with a
                    // fresh number. Its step is recorded under the new floor's id, and then its
                    // parts are fixed up by the recursion.
                    GameObject myWandKop = Instantiate(myTransQuelle.GetChild(n).gameObject) as GameObject;
                    myWandKop.transform.SetParent(myTransZiel);
                    myWandKop.transform.localPosition = Vector3.zero;
                    myWandKop.transform.localRotation = Quaternion.identity;
                    myWandKop.transform.localScale = Vector3.one;
                    myWandKop.name = "Wand" + myInactiveScript.GetWandNummer();
                    Wand myWand = myWandKop.GetComponent<Wand>();
                    myWand.setVarEbeneKopieren();
                    myBatchScript.setBasis(iDact2);
                    iDscript myiDscript = myWandKop.GetComponent<iDscript>();
                    int idAct = myBatchScript.beginStep(myWandKop.name, 1, "Wand",true);
                    int iStore = 0;
                    iStore = myBatchScript.getParameterKopierschrittEtage(kopierZaehler + 1);
                    if (iStore < 0) iStore = 0;
                    myBatchScript.storeIDscript(myWandKop.gameObject, idAct, iStore);
                    myiDscript.iDobs = 0;
                    myBatchScript.addParameter("IdOri2", myTransQuelle.GetChild(n).GetComponent<iDscript>().iD);
                    kopierschrittEtage schrittEtage;
                    schrittEtage = new kopierschrittEtage();
                    schrittEtage.schrittnummer = ++kopierZaehler;
                    schrittEtage.iDalt = myiDscript.iD;
                    myBatchScript.addParameter(schrittEtage);
                    if (bCopy)
                    {
                        int iDoriWa = myBatchScript.getParameterKopierschrittEtageOri(kopierZaehler);
                        myBatchScript.addAttribute("IdOri", iDoriWa);
                        myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                    }
                    LevelKopieren(myObGO, myWandKop.transform);
                    continue;
                }
				else if (myObGO.name == "Tueren") {
					// Doors already exist in the cloned wall. Each one is shifted, bound to the
					// new wall with its 1-based position and recorded as a level-2 step under the
					// wall's id, taking IdOri2 from the source door at the same index.
					Transform myTue = myTransZiel.Find (myObGO.name);
					Transform myNeueTuer=null;
					for (int iTuer = 0; iTuer < myTue.childCount; iTuer++) {
						myNeueTuer = myTue.GetChild (iTuer);
						myNeueTuer.position += posEtage;
						Tuer myNeuTr = myNeueTuer.GetComponent<Tuer> ();
						myNeuTr.setVarEbeneKopieren ();
						myNeuTr.GibWand (myTransZiel.GetComponent<Wand> (),iTuer+1);
						iDscript myiDscript = myNeueTuer.GetComponent<iDscript> ();
						iDscript myiDscriptol = myTransZiel.GetComponent<iDscript> ();
						myBatchScript.setBasis (myiDscriptol.iD);
						int iDTuer = myBatchScript.beginStep (myNeueTuer.name, 2, "Tuer1",true);
						int iStore = 0;
						iStore = myBatchScript.getParameterKopierschrittEtage (kopierZaehler + 1);
						if (iStore < 0)
							iStore = 0;
						myBatchScript.storeIDscript (myNeueTuer.gameObject, iDTuer,iStore);
						myiDscript.iDobs = 0;
						myBatchScript.addParameter ("IdOri2", myTransQuelle.GetChild (n).GetChild (iTuer).GetComponent<iDscript> ().iD);
						kopierschrittEtage schrittEtage;
						schrittEtage = new kopierschrittEtage ();
						schrittEtage.schrittnummer = ++kopierZaehler;
						schrittEtage.iDalt = myiDscript.iD;
						myBatchScript.addParameter (schrittEtage);
						if (bCopy) {
							int iDoriTuer = myBatchScript.getParameterKopierschrittEtageOri (kopierZaehler);
							myBatchScript.addAttribute ("IdOri", iDoriTuer);
							myBatchScript.addParameter("IdBasisC",myBatchScript.iDCopy);
						}
					}
					continue;
				} else if (myObGO.name == "Fenster") {
					// Windows go through the same steps as doors.
					Transform myFenster = myTransZiel.Find (myObGO.name);
					for (int iFenster = 0; iFenster < myFenster.childCount; iFenster++) {
						Transform myNeuFenster = myFenster.GetChild (iFenster);
						myNeuFenster.position += posEtage;
						Fenster myNeuTr = myNeuFenster.GetComponent<Fenster> ();
						myNeuTr.setVarEbeneKopieren ();
						myNeuTr.GibWand (myTransZiel.GetComponent<Wand> (), iFenster + 1);
						iDscript myiDscript = myNeuFenster.GetComponent<iDscript> ();
						iDscript myiDscriptol = myTransZiel.GetComponent<iDscript> ();
						myBatchScript.setBasis (myiDscriptol.iD);
						int iDFenster = myBatchScript.beginStep (myNeuFenster.name, 2, "Fenster1",true);
						int iStore = 0;
						iStore = myBatchScript.getParameterKopierschrittEtage (kopierZaehler + 1);
						if (iStore < 0)
							iStore = 0;
						myBatchScript.storeIDscript (myNeuFenster.gameObject, iDFenster,iStore);
						myiDscript.iDobs = 0;
						myBatchScript.addParameter ("IdOri2", myTransQuelle.GetChild (n).GetChild (iFenster).GetComponent<iDscript> ().iD);
						kopierschrittEtage schrittEtage;
						schrittEtage = new kopierschrittEtage ();
						schrittEtage.schrittnummer = ++kopierZaehler;
						schrittEtage.iDalt = myiDscript.iD;
						myBatchScript.addParameter (schrittEtage);
						if (bCopy) {
							int iDoriFens = myBatchScript.getParameterKopierschrittEtageOri (kopierZaehler);
							myBatchScript.addAttribute ("IdOri", iDoriFens);
							myBatchScript.addParameter("IdBasisC",myBatchScript.iDCopy);
						}
					}
					continue;
				}
				else if ((myObGO.name.StartsWith("WandRohbau")) && (!myObGO.parent.tag.Equals("wandwuerfel")))
                {
                    // The wall body is renamed after the new wall, e.g. wall "Wand37" gets
                    // "WandRohbau37", which is the path OnExplosion and delLOD look up. The wall's
                    // copied GLink children are removed and its links rebuilt, with stehtAuf links
                    // moved to the top ceiling's plates as in KgKop.
                    Transform myWandCopy = myTransZiel.Find(myObGO.name);
                    myWandCopy.name = "WandRohbau" + myTransZiel.name.Substring(4);
                    myWandCopy.GetComponent<Wuerfel>().setVarEbeneKopieren();

                    for (int j = 0; j < myTransZiel.childCount; j++)
                    {
                        GLink myGLi = myTransZiel.GetChild(j).GetComponent<GLink>();
                        if (myGLi != null)
                        {
                            Destroy(myGLi.gameObject);
                        }
                    }
                    LLink myLLWr = myWandCopy.parent.GetComponent<LLink>();
                    string[] ziel = new string[myLLWr.linkCount];
                    lTyp[] lyp = new lTyp[myLLWr.linkCount];
                    int azz = myLLWr.linkCount;
                    for (int j = 0; j < myLLWr.linkCount; j++)
                    {
                        if (myLLWr.linkListe[j].myLTyp == lTyp.stehtAuf)
                        {
                            string pfadName = myLLWr.linkListe[j].pfadNameZiel;
                            string[] hilfe = pfadName.Split(new char[] { '/' });
                            Transform myTrP = GameObject.Find(pfadName).transform.parent;
                            int myPos = int.MinValue;
                            for (int k = 0; k < myTrP.childCount; k++)
                            {
                                if (myTrP.GetChild(k).name == hilfe[hilfe.Length - 1])
                                {
                                    myPos = k;
                                    break;
                                }
                            }
                            GameObject myBplatte = myDeckeOben.transform.parent.GetChild(myPos).gameObject;
                            ziel[j] = myBatchScript.getPfadname(myBplatte);
                        }
                        else
                        {
                            ziel[j] = myLLWr.linkListe[j].pfadNameZiel;
                        }
                        lyp[j] = myLLWr.linkListe[j].myLTyp;
                    }
                    myLLWr.linkCount = 0;
                    myLLWr.linkListe = null;
                    for (int j = 0; j < azz; j++)
                    {
                        myLLWr.makeLink(ziel[j], lyp[j]);
                    }
                    LevelKopieren(myObGO, myWandCopy);
                    continue;
                }
                else if (myObGO.tag == "wandwuerfel"){
                    // Cubes tagged wandwuerfel are only shifted; one named like a wall body takes
                    // its parent's new name.
                    Transform myWandCopy = myTransZiel.Find(myObGO.name);
                    myWandCopy.position += posEtage;
                    if (myWandCopy.name.StartsWith("WandRohbau"))
                    {
                        myWandCopy.name = myWandCopy.parent.name;
                    }
                    continue;
                }
                else if (myObGO.name == "LOD1Wand")
                {
                    // The LOD mesh is shifted and takes over the material remembered by its
                    // source.
                    Transform myKop2 = myTransZiel.Find(myObGO.name);
                    myKop2.position = myKop2.position + posEtage;
                    UnSichtbar myKop = myObGO.GetComponent<UnSichtbar>();
                    myKop2.GetComponent<UnSichtbar>().myMaterialCopy = myKop.getMaterialMerk();
                    continue;
                }
                else if (myObGO.GetComponent<GLink>() != null) {
					// Link markers are skipped here, because links are rebuilt through makeLink
					// instead.
					continue;
				}
			}
		}
	}

	/// <summary>
	/// Discards the preview and returns the buttons to the copy-only state. In interactive mode
	/// nothing is written to the batch before finishing, so nothing else has to be undone.
	/// </summary>
	void OnButtonRuecksetzenPressed() {
		Destroy (myEtageKopiert);
		myButtonAbschliessen.interactable = false;
		myButtonRuecksetzen.interactable = false;
		myButtonMalen.interactable = false;
		myButtonLoeschen.interactable = false;
		myButtonKopieren.interactable = true;
		myTextLaeuftG.SetActive (false);
	}

    /// <summary>
    /// Pairs a copy step number with the id created in that step; one is passed to addParameter for
    /// each copied element.
    /// </summary>
    public class kopierschrittEtage{
       public int schrittnummer;
        public int iDalt;
    }
}
