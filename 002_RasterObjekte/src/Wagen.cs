/*
 * Simulates one rail car as a Unity physics body that couples to others through SpringJoints on
 * its two buffer children and, as a train's end car, drives block occupancy, switch setting and
 * signal stops. Start caches the buffers, blinker materials and scene objects, finds the rail
 * below by raycast and registers the car with the grandparent Schienenabbild. Once bFixed is set
 * and a Lok script is known, FixedUpdate probes the rail under the leading end each physics step,
 * keeps a short rail history and, on a rail change, runs block, switch and signal handling in that
 * order. Buffer collisions enter through KollisionVorne and KollisionHinten, which work out the
 * car's orientation and then call Kollision to add the joint, reparent the car and let Taufe
 * renumber and rewire a coupled car chain. Uncoupling, lost couplings and Wagengruppe creation
 * undo this, while 5-second coroutines keep a car from recoupling or reversing again at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class Wagen : MonoBehaviour
{
	/// <summary>
	/// Overwritten in Start with the Rigidbody's own drag; signal braking and WagenInZugHaengen
	/// restore drag to this value after raising it to 100.
	/// </summary>
	public float myRigidDragIni = 0.1f;

	/// <summary>
	/// Copied onto every coupling SpringJoint this car creates; Unity breaks the joint once this
	/// force is exceeded.
	/// </summary>
	public float breakForce = 100f;

	public float breakTorque = 100f;

	/// <summary>
	/// Set true for both ends in Start and cleared for both once a coupling succeeds; an end only
	/// couples while its flag is true.
	/// </summary>
	public bool kuppelnVorne;

	public bool kuppelnHinten;

	public float Querverschiebung = 6.5f;

	public float weichenDrehmoment = 0.5f;

	public float weichenQuerkraft = 0.5f;

	public bool kuppelRichtung;

	private Vector3 weichenPosition = Vector3.zero;

	[HideInInspector]
	public float wagenLaenge;

	/// <summary>
	/// Local axis treated as the car's length direction; TransformDirection turns it into world
	/// space for the raycast offset, the rolling-back test and the braking direction.
	/// </summary>
	private Vector3 dir = new Vector3(-1f, 0f, 0f);

	/// <summary>
	/// Assigned in Taufe; when both cars share a parent, Kollision couples only if this number is
	/// exactly one above the partner's, e.g. car 4 couples to car 3 and not to car 5.
	/// </summary>
	public int wagenNummer;

	/// <summary>
	/// True while a SpringJoint on that buffer links this car to a neighbour; set in Kollision and
	/// Taufe, cleared in entKuppeln and PufferAbgehaengt.
	/// </summary>
	public bool gekuppeltVorne;

	public bool gekuppeltHinten;

	/// <summary>
	/// Makes the next FixedUpdate run NeueSchieneBearbeiten even if the rail has not changed; that
	/// method resets it.
	/// </summary>
	private bool bNeugekuppelt;

	/// <summary>
	/// Becomes true after the first coupling; only then do hits on objects tagged "Schiene" count
	/// as rail contacts in the collision handlers.
	/// </summary>
	private bool inZug;

	private GameObject myInactive;

	private Inaktiv myInactiveScript;

	private GameObject myVorlagen;

	private Lok myLokScript;

	/// <summary>
	/// Next car along the coupled chain; Taufe walks and relinks it, and notifications,
	/// FahrtrichtungWechseln and WagenUmhaengenWagengruppe recurse through it.
	/// </summary>
	public Wagen myKoppelWagenScript;

	private Zug myZugScript;

	private GameObject myPufferVorne;

	private SpringJoint myPufferVorneFeder;

	private GameObject myPufferHinten;

	private SpringJoint myPufferHintenFeder;

	private bool bLetzterWagen;

	private bool bErsterWagen;

	private Rigidbody myRigid;

	private Rigidbody myRigidHinten;

	private Rigidbody myRigidVorne;

	/// <summary>
	/// Vector3.negativeInfinity marks "no stop position recorded"; otherwise it holds where the car
	/// came to rest before a red signal.
	/// </summary>
	private Vector3 vPosition = Vector3.negativeInfinity;

	private Material myBlinkerLinksVorne;

	private Material myBlinkerRechtsVorne;

	private Material myBlinkerLinksHinten;

	private Material myBlinkerRechtsHinten;

	/// <summary>
	/// Read once in Start from one blinker; every reset paints all four blinkers back to this
	/// colour.
	/// </summary>
	private Color myBlinkerColorAlt;

	public float myMaxForce = 100f;

	public bool mLinks;

	public bool mRechts;

	private GameObject mWeiche;

	private GameObject mWeicheAlt;

	private GameObject aWeiche;

	/// <summary>
	/// Only when true does weichenQuerkraftAufbringen apply the turning impulse; WeicheSteuern sets
	/// it only while a preselected switch direction is being used.
	/// </summary>
	private bool bTorsion;

	/// <summary>
	/// World travel direction computed by rigDir; all signal braking and hold forces act along it.
	/// </summary>
	private Vector3 direction;

	private RaycastHit[] myHits;

	/// <summary>
	/// Whether the car runs against the rail's own orientation; set when a new Weiche is entered,
	/// toggled when leaving a Weiche onto a rail of differing orientation and by
	/// FahrtrichtungWechseln, and used to choose forward or backward block occupancy.
	/// </summary>
	public bool gegenSchienenrichtung;

	/// <summary>
	/// The three preselection flags for the next Weiche; nWLinks, nWGeradeaus and nWRechts keep at
	/// most one of them true.
	/// </summary>
	public bool nWLinksM;

	public bool nWGeradeausM;

	public bool nWRechtsM;

	private GameObject FahrzeugVorne;

	private GameObject FahrzeugHinten;

	private GameObject myInstObj;

	private Zugsteuerung myZugsteuerung;

	public ObjektBedienung myObjektbedienung;

	public GameObject myObjektButton;

	/// <summary>
	/// bBremsenSignal marks an active stop for a red signal, bBremsenSignalVerzoegert keeps
	/// AbbremsenVorSignalTeil2 running in FixedUpdate, and bBremsenSignalAlt detects the first step
	/// of a new stop.
	/// </summary>
	private bool bBremsenSignal;

	private bool bBremsenSignalVerzoegert;

	private bool bBremsenSignalAlt;

	/// <summary>
	/// Distance before the signal at which braking is meant to end; the forward or backward value
	/// is picked by the Lok's rueckwaerts flag.
	/// </summary>
	private float fSignalAbstandEndeVorwaerts = 35f;

	private float fSignalAbstandEndeRueckwaerts = 35f;

	/// <summary>
	/// While true, rigDir keeps the last direction and constraints; cleared when the signal turns
	/// green or while the car is still rolling toward it.
	/// </summary>
	private bool bSperreRichtung;

	public WagenStatus myStatus;

	private Schienenabbild mySchienenabbild;

	public GameObject myWagenMenue;

	/// <summary>
	/// True when the car hangs in the train turned round; it is XORed with direction and end flags
	/// throughout, so logical front and back swap onto the other physical buffers and blinkers.
	/// </summary>
	public bool bUmgedrehtAngekuppelt;

	private RasterObjekte.Schiene mySchiene;

	private RasterObjekte.Schiene mySchieneAlt;

	private RasterObjekte.Schiene mySchieneVorher;

	private RasterObjekte.Schiene mySchieneVorVorher;

	private GameObject myBlock;

	public Block myBlockScript;

	/// <summary>
	/// Remembers from which of the two outer ends a Weiche was entered against its direction; true
	/// sends the Weiche to quer, false to straight.
	/// </summary>
	private bool bSetQuer;

	/// <summary>
	/// FixedUpdate does nothing until this is set, which happens when the car couples behind a Lok
	/// or behind the train's first car.
	/// </summary>
	public bool bFixed;

	/// <summary>
	/// Starting distance and speed of a signal stop, captured on its first step and used for the
	/// proportional braking curve.
	/// </summary>
	private float fSignalabstandAnfang;

	private float fGeschwindigkeitAnfang;

	private Signal signalMerk;

	/// <summary>
	/// Rail at the block end where the car stopped; lets the signal check keep working after the
	/// probe has moved past that rail.
	/// </summary>
	private GameObject mySchieneStillstand;

	public bool bStehtVorSignal;

	/// <summary>
	/// Set by a rail collision while in a train; while non-null, buffer collisions are ignored, and
	/// the next BlockbelegungAktualisieren call only clears it and does nothing else.
	/// </summary>
	private RasterObjekte.Schiene mySchieneScript;

	private bool bUmgedrehtAngekuppeltAlt;

	/// <summary>
	/// Set in Taufe once the new end car has been announced; while true, Kollision and the
	/// notifications do not announce the car to the Lok again. KollisionVorne and KollisionHinten
	/// reset it at their end.
	/// </summary>
	private bool bSperreAnhaengen;

	private bool bPufferHerkunftVorneLok;

	private int myWagengruppenNummer = -1;

	/// <summary>
	/// Each of these locks is cleared by its own coroutine 5 seconds after being set.
	/// </summary>
	private bool bSperreFahrtrichtungsumkehr;

	private bool bSperreWiederanhaengen;

	/// <summary>
	/// True for the 3 seconds a coupling colour is shown; weichenQuerkraftAufbringen then leaves
	/// the blinkers alone instead of resetting them.
	/// </summary>
	private bool bAnzeigeGesetzt;

	/// <summary>
	/// Set by FahrtrichtungWechseln so the next AbbremsenVorSignalTeil1 call only clears it and
	/// skips one signal check.
	/// </summary>
	private bool bSignalEntsperren;

	private GameObject myWG;

	private Transform myVerschiebbarerBereichWG;

	private bool bUmgedrehtAngekuppeltGeaendert;

	/// <summary>
	/// Set by Taufe when the car being coupled was already an end car of its group; the group is
	/// then numbered, listed and rewired from the other end.
	/// </summary>
	public bool bEndeAnzukuppeln;

	/// <summary>
	/// Number of siblings under the car's parent minus one; Taufe uses it to find the last car
	/// index when bEndeAnzukuppeln is set.
	/// </summary>
	private int iZahlDerAnzukuppelndenWagen;

	private List<Transform> wagenInGruppe;

	private void Start()
	{
		// These scene objects are looked up by name; if one is missing, the following GetComponent
		// or Find call throws.
		myInactive = GameObject.Find("InaktivierbareObjekte");
		myInactiveScript = myInactive.GetComponent<Inaktiv>();
		myVorlagen = GameObject.Find("Vorlagen");
		myInstObj = GameObject.Find("InstObjekte");
		// A car without a parent leaves myZugScript null instead of failing.
		try
		{
			myZugScript = base.gameObject.transform.parent.gameObject.GetComponent<Zug>();
		}
		catch
		{
		}
		// The buffer and blinker children must exist under these exact paths, or Start throws
		// here.
		myPufferVorne = base.transform.Find("Puffer/PufferVorne").gameObject;
		myPufferHinten = base.transform.Find("Puffer/PufferHinten").gameObject;
		myRigidVorne = myPufferVorne.GetComponent<Rigidbody>();
		myRigidHinten = myPufferHinten.GetComponent<Rigidbody>();
		myRigid = base.gameObject.GetComponent<Rigidbody>();
		// Renderer.material returns a material instance for this renderer, so recolouring one
		// car's blinkers leaves other cars unchanged.
		myBlinkerRechtsVorne = base.gameObject.transform.Find("BlinkerVorne/BlinkerRechts").gameObject.GetComponent<Renderer>().material;
		myBlinkerLinksVorne = base.gameObject.transform.Find("BlinkerVorne/BlinkerLinks").gameObject.GetComponent<Renderer>().material;
		myBlinkerRechtsHinten = base.gameObject.transform.Find("BlinkerHinten/BlinkerRechts").gameObject.GetComponent<Renderer>().material;
		myBlinkerLinksHinten = base.gameObject.transform.Find("BlinkerHinten/BlinkerLinks").gameObject.GetComponent<Renderer>().material;
		myBlinkerColorAlt = myBlinkerLinksVorne.color;
		kuppelnVorne = true;
		kuppelnHinten = true;
		// Fills mySchiene so coupling code can read the block later; the status below depends on
		// end flags that Kollision may already have set when it calls Start itself.
		GetSchiene();
		if (bErsterWagen)
		{
			myStatus = WagenStatus.ersterWagenVorne;
		}
		else if (bLetzterWagen)
		{
			myStatus = WagenStatus.letzterWagenHinten;
		}
		else
		{
			myStatus = WagenStatus.Mittelwagen;
		}
		// Only a car with a Rigidbody gets its own menu copy and is registered with the
		// Schienenabbild found on its grandparent.
		if (!(myRigid == null))
		{
			myRigidDragIni = myRigid.drag;
			GameObject vorlage = myVorlagen.transform.Find("WagenMenue").gameObject;
			myWagenMenue = Object.Instantiate(vorlage);
			myWagenMenue.name = "Bild" + base.gameObject.name;
			mySchienenabbild = base.transform.parent.parent.gameObject.GetComponent<Schienenabbild>();
			mySchienenabbild.WagenAnmelden(base.gameObject);
		}
	}

	/// <summary>
	/// Casts down 200 units from 5 units above the car's centre and keeps the nearest hit whose
	/// collider, or the collider's parent, has a Schiene; mySchiene stays null when nothing
	/// matches. Example: Schiene hits at distances 4.8 and 5.2 give the one at 4.8.
	/// </summary>
	private void GetSchiene()
	{
		myHits = Physics.RaycastAll(base.transform.position + 5f * base.transform.up, Vector3.down, 200f);
		float minAbstand = 10000f;
		RasterObjekte.Schiene schiene = null;
		mySchiene = null;
		RaycastHit[] hits = myHits;
		foreach (RaycastHit raycastHit in hits)
		{
			if (!(raycastHit.collider != null))
			{
				continue;
			}
			schiene = raycastHit.collider.gameObject.GetComponent<RasterObjekte.Schiene>();
			if (schiene == null && raycastHit.collider.gameObject.transform.parent != null)
			{
				schiene = raycastHit.collider.gameObject.transform.parent.gameObject.GetComponent<RasterObjekte.Schiene>();
			}
			if (!(schiene == null) && raycastHit.distance < minAbstand)
			{
				mySchiene = schiene;
				minAbstand = raycastHit.distance;
			}
		}
	}

	private void FixedUpdate()
	{
		// Inactive until coupled to a Lok-led train.
		if (!bFixed || myLokScript == null)
		{
			return;
		}
		// Probes under the end that currently leads: XOR of the Lok's delayed reverse flag with
		// the turned-round flag picks minus or plus half the length along dir. Example:
		// wagenLaenge 10 places the probe 5 units from the centre.
		if (myLokScript.rueckwaertsVerzoegert ^ bUmgedrehtAngekuppelt)
		{
			myHits = Physics.RaycastAll(base.transform.position - wagenLaenge / 2f * base.transform.TransformDirection(dir) + 5f * base.transform.up, Vector3.down, 200f);
		}
		else
		{
			myHits = Physics.RaycastAll(base.transform.position + wagenLaenge / 2f * base.transform.TransformDirection(dir) + 5f * base.transform.up, Vector3.down, 200f);
		}
		float minAbstand = 10000f;
		RasterObjekte.Schiene schiene = null;
		mySchiene = null;
		RaycastHit[] hits = myHits;
		foreach (RaycastHit raycastHit in hits)
		{
			if (!(raycastHit.collider != null))
			{
				continue;
			}
			schiene = raycastHit.collider.gameObject.GetComponent<RasterObjekte.Schiene>();
			if (schiene == null && raycastHit.collider.gameObject.transform.parent != null)
			{
				schiene = raycastHit.collider.gameObject.transform.parent.gameObject.GetComponent<RasterObjekte.Schiene>();
			}
			if (!(schiene == null) && raycastHit.distance < minAbstand)
			{
				mySchiene = schiene;
				minAbstand = raycastHit.distance;
			}
		}
		// Squared distances are compared only with each other, so the roots are not needed.
		if (mySchiene != null)
		{
			float abstand1 = (base.transform.position - mySchiene.ende1).sqrMagnitude;
			float abstand2 = (base.transform.position - mySchiene.ende2).sqrMagnitude;
			float abstand3 = (base.transform.position - mySchiene.ende3).sqrMagnitude;
			// On entering a Weiche not seen just before, the nearest end decides the approach:
			// nearest to ende1 means with the rail direction; otherwise against it, and ende2
			// versus ende3 sets bSetQuer. Example: squared distances 4, 9 and 16 give
			// gegenSchienenrichtung false.
			if (mySchiene.typSchiene == RasterObjekte.schieneTyp.Weiche)
			{
				mWeiche = mySchiene.gameObject;
				_ = mySchiene.GetComponent<Weiche>();
				if (mWeiche != mWeicheAlt)
				{
					if (abstand1 < abstand2 && abstand1 < abstand3)
					{
						gegenSchienenrichtung = false;
					}
					else
					{
						gegenSchienenrichtung = true;
						if (abstand2 < abstand3)
						{
							bSetQuer = false;
						}
						else
						{
							bSetQuer = true;
						}
					}
					mWeicheAlt = mWeiche;
				}
			}
			else if (mySchieneAlt != null && mySchiene.typSchiene != RasterObjekte.schieneTyp.Weiche && mySchieneAlt.typSchiene == RasterObjekte.schieneTyp.Weiche)
			{
				float abstandAlt1 = (base.transform.position - mySchieneAlt.ende1).sqrMagnitude;
				float abstandAlt2 = (base.transform.position - mySchieneAlt.ende2).sqrMagnitude;
				float abstandAlt3 = (base.transform.position - mySchieneAlt.ende3).sqrMagnitude;
				if (abstandAlt1 < abstandAlt2 && abstandAlt1 < abstandAlt3)
				{
					if (mySchieneAlt.orientierung ^ mySchieneAlt.ori1 ^ mySchiene.orientierung)
					{
						gegenSchienenrichtung = !gegenSchienenrichtung;
					}
				}
				else if (abstandAlt2 < abstandAlt3)
				{
					bSetQuer = false;
					if (mySchieneAlt.orientierung ^ mySchieneAlt.ori2 ^ mySchiene.orientierung)
					{
						gegenSchienenrichtung = !gegenSchienenrichtung;
					}
				}
				else
				{
					bSetQuer = true;
					if (mySchieneAlt.orientierung ^ mySchieneAlt.ori3 ^ mySchiene.orientierung)
					{
						gegenSchienenrichtung = !gegenSchienenrichtung;
					}
				}
				// Cleared so the same Weiche counts as new if it is entered again.
				mWeicheAlt = null;
			}
			// Shifts the history. On the first step onto a new rail B after X then A, the call
			// below receives B and A while mySchieneVorVorher still holds X.
			if (mySchieneVorher != mySchieneAlt)
			{
				mySchieneVorVorher = mySchieneVorher;
			}
			mySchieneVorher = mySchieneAlt;
			mySchieneAlt = mySchiene;
		}
		// Runs exactly on the first physics step on a new rail, or once after a coupling.
		if (mySchieneAlt != mySchieneVorher || (bNeugekuppelt && mySchieneAlt != null))
		{
			NeueSchieneBearbeiten(mySchieneAlt, mySchieneVorher);
		}
		else if (bStehtVorSignal)
		{
			AbbremsenVorSignalTeil1(mySchiene);
		}
		if (bBremsenSignalVerzoegert)
		{
			AbbremsenVorSignalTeil2(mySchieneAlt);
		}
	}

	/// <summary>
	/// Only the train's first and last cars manage blocks, switches and signals; a middle car just
	/// clears bNeugekuppelt. Block occupancy is updated before the switch is set and before the
	/// signal is checked.
	/// </summary>
	private void NeueSchieneBearbeiten(RasterObjekte.Schiene mySchiene, RasterObjekte.Schiene mySchieneVorher)
	{
		if (myStatus != WagenStatus.ersterWagenVorne && myStatus != WagenStatus.letzterWagenHinten)
		{
			bNeugekuppelt = false;
			return;
		}
		// The first block comes from the current rail.
		if (myBlock == null)
		{
			myBlock = mySchiene.myBlock;
			myBlockScript = myBlock.GetComponent<Block>();
		}
		BlockbelegungAktualisieren(mySchiene, mySchieneVorher);
		WeicheSteuern(mySchiene, mySchieneVorher);
		AbbremsenVorSignalTeil1(mySchiene);
		bNeugekuppelt = false;
	}

	private void BlockbelegungAktualisieren(RasterObjekte.Schiene mySchiene, RasterObjekte.Schiene mySchieneVorher)
	{
		// A pending rail collision uses up this call.
		if (mySchieneScript != null)
		{
			mySchieneScript = null;
			return;
		}
		bool bBlockWechsel = false;
		if (myBlock == null)
		{
			return;
		}
		// Looks for the current rail by name among the rails of the block the car is registered
		// in; no match means the car has left that block.
		Block.BlockSchiene blockSchiene = myBlockScript.myBlockSchienen.Find((Block.BlockSchiene x) => x.mySchiene.name == mySchieneAlt.name);
		// For a car not at the Lok's front, leaving a rail that has a route number for one with a
		// different number deletes the route.
		if (!myLokScript.getVorne(base.gameObject) && mySchieneVorher != null && mySchieneVorher.iFahrwegnummer != 0 && mySchiene.iFahrwegnummer != mySchieneVorher.iFahrwegnummer)
		{
			mySchienenabbild.FahrwegLokLoeschen(mySchieneVorher.iFahrwegnummer);
		}
		if (blockSchiene == null && myBlock != null)
		{
			// As the block's registered first car it unregisters itself. At the front with
			// automatic running it sets the block's exit signal to red, the rear one if the block
			// is occupied backwards and the front one otherwise, unless that signal is aus. At the
			// rear it clears the occupancy.
			if (myBlockScript.GetErsterWagen() == base.gameObject)
			{
				myBlockScript.ErsterWagenSetzen(null);
				if (myLokScript.getVorne(base.gameObject) && myLokScript.getAutomatik())
				{
					if (myBlockScript.GetBelegtRueckwaerts())
					{
						if (myBlockScript.mySignalHinten != null)
						{
							Signal signal = myBlockScript.mySignalHinten.GetComponent<Signal>();
							if (signal != null && signal.myStatus != enumSig.aus)
							{
								signal.OnButtonRotPressed();
							}
						}
					}
					else if (myBlockScript.mySignalVorne != null)
					{
						Signal signal = myBlockScript.mySignalVorne.GetComponent<Signal>();
						if (signal != null && signal.myStatus != enumSig.aus)
						{
							signal.OnButtonRotPressed();
						}
					}
				}
				if (!myLokScript.getVorne(base.gameObject))
				{
					myBlockScript.BelegtLoeschen();
				}
			}
			else if (myBlockScript.GetLetzterWagen() == base.gameObject && !RolltZurueck())
			{
				myBlockScript.LetzterWagenSetzen(null);
				if (myLokScript.getVorne(base.gameObject) && myLokScript.getAutomatik())
				{
					if (myBlockScript.GetBelegtRueckwaerts())
					{
						if (myBlockScript.mySignalHinten != null)
						{
							Signal signal = myBlockScript.mySignalHinten.GetComponent<Signal>();
							if (signal != null && signal.myStatus != enumSig.aus)
							{
								signal.OnButtonRotPressed();
							}
						}
					}
					else if (myBlockScript.mySignalVorne != null)
					{
						Signal signal = myBlockScript.mySignalVorne.GetComponent<Signal>();
						if (signal != null && signal.myStatus != enumSig.aus)
						{
							signal.OnButtonRotPressed();
						}
					}
				}
				if (!myLokScript.getVorne(base.gameObject))
				{
					// A different route number on the new rail deletes the whole route, while the
					// same number removes only this block from it.
					if (mySchieneVorher != null && mySchieneVorher.iFahrwegnummer != 0)
					{
						if (mySchiene.iFahrwegnummer != mySchieneVorher.iFahrwegnummer)
						{
							mySchienenabbild.FahrwegLokLoeschen(mySchieneVorher.iFahrwegnummer);
						}
						else
						{
							mySchienenabbild.BlockAusFahrwegLoeschen(myBlockScript, mySchieneVorher.iFahrwegnummer);
						}
					}
					myBlockScript.BelegtLoeschen();
					myBlockScript.BelegtStillLoeschen();
				}
			}
			bBlockWechsel = true;
		}
		if (bBlockWechsel)
		{
			// Registers in the block of the new rail.
			myBlock = mySchieneAlt.myBlock;
			myBlockScript = myBlock.GetComponent<Block>();
			if (bErsterWagen)
			{
				myBlockScript.ErsterWagenSetzen(base.gameObject);
			}
			else if (bLetzterWagen)
			{
				myBlockScript.LetzterWagenSetzen(base.gameObject);
			}
			// The front car, or any car entering a standing-occupied block, sets the direction of
			// occupancy. A one-rail block uses gegenSchienenrichtung; entering at mySchieneHinten,
			// or on a rail named "Schiene1Ori", means forward, and entering at mySchieneVorne
			// means backward.
			if (myLokScript.getVorne(base.gameObject) || myBlockScript.GetBelegtStill())
			{
				if (myLokScript.getVorne(base.gameObject))
				{
					myBlockScript.bVorne = true;
				}
				else
				{
					myBlockScript.bVorne = false;
				}
				myBlockScript.BelegtStillLoeschen();
				if (myBlockScript.mySchieneHinten.name == myBlockScript.mySchieneVorne.name)
				{
					if (!gegenSchienenrichtung)
					{
						myBlockScript.BelegtVorwaertsSetzen();
					}
					else
					{
						myBlockScript.BelegtRueckwaertsSetzen();
					}
				}
				else if (myBlockScript.mySchieneHinten.name == mySchieneAlt.name || mySchieneAlt.name == "Schiene1Ori")
				{
					myBlockScript.BelegtVorwaertsSetzen();
				}
				else if (myBlockScript.mySchieneVorne.name == mySchieneAlt.name)
				{
					myBlockScript.BelegtRueckwaertsSetzen();
				}
			}
			else
			{
				// A rear car entering a block that is not standing-occupied only refreshes the
				// block display.
				myBlockScript.bVorne = false;
				myBlockScript.AnzeigeAktualisieren();
			}
		}
	}

	/// <summary>
	/// Returns false unless the train reports standing. It then compares the sign of the velocity
	/// along dir with the Lok's direction XOR the turned-round flag. Example: velocity against dir,
	/// Lok not reversing, car not turned gives true. A velocity of exactly zero along dir counts as
	/// the positive case.
	/// </summary>
	private bool RolltZurueck()
	{
		if (!myZugScript.GetZugSteht())
		{
			return false;
		}
		if (Vector3.Dot(myRigid.velocity, base.transform.TransformDirection(dir)) < 0f)
		{
			if (!myLokScript.getRueckwaerts() ^ bUmgedrehtAngekuppelt)
			{
				return true;
			}
			return false;
		}
		if (myLokScript.getRueckwaerts() ^ bUmgedrehtAngekuppelt)
		{
			return true;
		}
		return false;
	}

	private void WeicheSteuern(RasterObjekte.Schiene mySchiene, RasterObjekte.Schiene mySchieneVorher)
	{
		// When the Lok's delayed reverse flag, XORed with the orientation flags, selects this end
		// car, the Weiche two rails back is unlocked.
		if ((bErsterWagen && myLokScript.rueckwaertsVerzoegert ^ (bUmgedrehtAngekuppelt || bEndeAnzukuppeln)) || (bLetzterWagen && myLokScript.rueckwaertsVerzoegert ^ (!bUmgedrehtAngekuppelt && !bEndeAnzukuppeln)))
		{
			WeicheFreigeben(mySchieneVorVorher);
		}
		bool bFahrwegGesetzt = false;
		// The front car on a route without manual switching sets the Weiche from the route entry,
		// using the previous rail as the entry side.
		if (myLokScript.getVorne(base.gameObject) && myLokScript.GetLokAufFahrweg() && !myLokScript.GetHandbedienungWeiche())
		{
			mWeiche = mySchiene.gameObject;
			Weiche weiche = mySchiene.GetComponent<Weiche>();
			if (weiche != null)
			{
				Block block = mySchiene.myBlock.GetComponent<Block>();
				if (block.iFahrwegnummer > 0)
				{
					Schienenabbild.FahrwegEintrag fahrweg = mySchienenabbild.getFahrweg(block.iFahrwegnummer);
					weiche.SetFahrwegZug(mySchieneVorher, fahrweg.myLokVorwaerts);
					bFahrwegGesetzt = true;
				}
			}
		}
		// The front car locks every Weiche it enters; without a route, or with manual switching,
		// it chooses the setting itself.
		if (myLokScript.getVorne(base.gameObject))
		{
			if (mySchiene.typSchiene == RasterObjekte.schieneTyp.Weiche)
			{
				mWeiche = mySchiene.gameObject;
				Weiche weiche = mySchiene.GetComponent<Weiche>();
				weiche.SetWeicheGesperrt(true);
				if (!bFahrwegGesetzt || myLokScript.GetHandbedienungWeiche())
				{
					// A Weiche with no setting is first put straight.
					if (weiche.myStatus == statusWeiche.none)
					{
						weiche.setGerade();
					}
					if (myZugsteuerung == null)
					{
						if (myInstObj == null)
						{
							myInstObj = GameObject.Find("InstObjekte");
						}
						try
						{
							myZugsteuerung = myInstObj.transform.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
						}
						catch
						{
						}
					}
					// Entering with the rail direction, the car can take either way. A preselected
					// side that matches mySchiene.links sends the Weiche to quer, uses up the
					// preselection and resets the Zugsteuerung. Any other choice sets it straight,
					// with setGerade(true) only when straight was preselected.
					if (!gegenSchienenrichtung)
					{
						if (nWLinksM || nWRechtsM || nWGeradeausM)
						{
							bTorsion = true;
							if (mySchiene.links)
							{
								if (nWLinksM)
								{
									mLinks = true;
									mRechts = false;
									myLokScript.nWLoeschen();
									weiche.setQuer(true);
									if (myZugsteuerung != null)
									{
										myZugsteuerung.resetNWeiche();
									}
								}
								else
								{
									mLinks = false;
									mRechts = true;
									if (nWGeradeausM)
									{
										weiche.setGerade(true);
									}
									else
									{
										weiche.setGerade();
									}
								}
							}
							else if (nWRechtsM)
							{
								mLinks = false;
								mRechts = true;
								myLokScript.nWLoeschen();
								weiche.setQuer(true);
								if (myZugsteuerung != null)
								{
									myZugsteuerung.resetNWeiche();
								}
							}
							else
							{
								mLinks = true;
								mRechts = false;
								if (nWGeradeausM)
								{
									weiche.setGerade(true);
								}
								else
								{
									weiche.setGerade();
								}
							}
							myLokScript.lokAnzeigeAktualisieren();
							weichenQuerkraftAufbringen();
							myLokScript.bHandbedienungWeiche = false;
						}
						else
						{
							// Without a preselection the Weiche is set straight, and the blinker
							// flags are set opposite to the Weiche's links side.
							bTorsion = false;
							if (mySchiene.links)
							{
								mLinks = false;
								mRechts = true;
							}
							else
							{
								mLinks = true;
								mRechts = false;
							}
							weiche.setGerade(true);
							weichenQuerkraftAufbringen();
						}
					}
					else if (bSetQuer)
					{
						weiche.setQuer(true);
					}
					else
					{
						weiche.setGerade(true);
					}
				}
				mWeicheAlt = mySchiene.gameObject;
			}
			else
			{
				mLinks = false;
				mRechts = false;
				weichenQuerkraftAufbringen();
			}
		}
		else
		{
			Weiche weiche = mySchiene.GetComponent<Weiche>();
			if (weiche != null)
			{
				if (weiche.myStatus == statusWeiche.quer)
				{
					if (mySchiene.links)
					{
						mLinks = true;
						mRechts = false;
					}
					else
					{
						mLinks = false;
						mRechts = true;
					}
					weichenQuerkraftAufbringen();
				}
				else if (!gegenSchienenrichtung)
				{
					if (mySchiene.links)
					{
						mLinks = false;
						mRechts = true;
					}
					else
					{
						mLinks = true;
						mRechts = false;
					}
					weichenQuerkraftAufbringen();
				}
				else
				{
					mLinks = false;
					mRechts = false;
					weichenQuerkraftAufbringen();
				}
			}
			else
			{
				mLinks = false;
				mRechts = false;
				weichenQuerkraftAufbringen();
			}
		}
	}

	/// <summary>
	/// Ignores a null rail and any rail that is not a Weiche.
	/// </summary>
	private void WeicheFreigeben(RasterObjekte.Schiene mySchieneVorVorher)
	{
		if (!(mySchieneVorVorher == null) && mySchieneVorVorher.typSchiene == RasterObjekte.schieneTyp.Weiche)
		{
			Weiche weiche = mySchieneVorVorher.GetComponent<Weiche>();
			if (weiche != null)
			{
				weiche.SetWeicheGesperrtBlock(false);
			}
		}
	}

	private void AbbremsenVorSignalTeil1(RasterObjekte.Schiene mySchiene)
	{
		// After a direction change one check is skipped.
		if (bSignalEntsperren)
		{
			bSignalEntsperren = false;
		}
		else
		{
			// Only the front car under automatic control stops at signals; otherwise the
			// remembered stop rail is dropped.
			if (!myLokScript.myAutomatik || !myLokScript.getVorne(base.gameObject))
			{
				mySchieneStillstand = null;
				return;
			}
			if (mySchiene != null)
			{
				Block block = mySchiene.myBlock.GetComponent<Block>();
				// For a block occupied forwards, or standing and not backwards, the car checks the
				// block's front signal while on the front end rail or stopped there. Red starts a
				// stop and remembers the signal and rail; green clears the stop and lets the train
				// move; any other state changes nothing.
				if ((block.GetBelegtVorwaerts() || (block.GetBelegtStill() && !block.GetBelegtRueckwaerts())) && (mySchiene.gameObject == block.mySchieneVorne || mySchieneStillstand == block.mySchieneVorne) && block.mySignalVorne != null)
				{
					Signal signalVorne = block.mySignalVorne.GetComponent<Signal>();
					if (signalVorne.myStatus == enumSig.rot)
					{
						signalMerk = signalVorne;
						bBremsenSignal = (bBremsenSignalVerzoegert = true);
						myLokScript.BremseSignal(true);
						mySchieneStillstand = block.mySchieneVorne;
					}
					else if (signalVorne.myStatus == enumSig.gruen)
					{
						bBremsenSignal = (bSperreRichtung = (bStehtVorSignal = false));
						myZugScript.SetZugSteht(false);
						myLokScript.BremseSignal(false);
						mySchieneStillstand = null;
					}
				}
				// The same check mirrored for backward occupancy, the rear end rail and the rear
				// signal.
				if ((block.GetBelegtRueckwaerts() || (block.GetBelegtStill() && !block.GetBelegtVorwaerts())) && (mySchiene.gameObject == block.mySchieneHinten || mySchieneStillstand == block.mySchieneHinten) && block.mySignalHinten != null)
				{
					Signal signalHinten = block.mySignalHinten.GetComponent<Signal>();
					if (signalHinten.myStatus == enumSig.rot)
					{
						signalMerk = signalHinten;
						bBremsenSignal = (bBremsenSignalVerzoegert = true);
						myLokScript.BremseSignal(true);
						mySchieneStillstand = block.mySchieneHinten;
					}
					else if (signalHinten.myStatus == enumSig.gruen)
					{
						bBremsenSignal = (bSperreRichtung = (bStehtVorSignal = false));
						myZugScript.SetZugSteht(false);
						myLokScript.BremseSignal(false);
						mySchieneStillstand = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs each physics step while a stop is pending; without automatic control it cancels
	/// everything and releases the Lok's signal brake.
	/// </summary>
	private void AbbremsenVorSignalTeil2(RasterObjekte.Schiene mySchiene)
	{
		if (myLokScript.myAutomatik)
		{
			// Drag goes back to normal each step and is raised again below only where a stop needs
			// it.
			myRigid.drag = myRigidDragIni;
			if (bStehtVorSignal)
			{
				AbbremsenVorSignalTeil1(mySchiene);
			}
			if (bBremsenSignal)
			{
				// On the first step of a stop the starting speed and distance are recorded for the
				// braking curve.
				if (bBremsenSignal != bBremsenSignalAlt)
				{
					fGeschwindigkeitAnfang = myRigid.velocity.magnitude;
					fSignalabstandAnfang = (signalMerk.transform.position - myRigid.position).magnitude;
				}
				// Under the Lok's vGrenze speed the car counts as stopped: the position is
				// recorded once, drag rises to 100 and the train is marked standing.
				if (myRigid.velocity.magnitude < myLokScript.vGrenze && !bStehtVorSignal)
				{
					if (vPosition.Equals(Vector3.negativeInfinity))
					{
						vPosition = base.transform.position;
					}
					myRigid.drag = 100f;
					bStehtVorSignal = true;
					myZugScript.SetZugSteht(true);
				}
				else
				{
					bSperreRichtung = false;
					if (bStehtVorSignal)
					{
						myRigid.drag = 100f;
						if ((base.transform.position - vPosition).magnitude > 0.1f)
						{
							myRigid.drag = myRigidDragIni * 5f;
							if (Vector3.Dot(base.transform.position - vPosition, direction) > 1f)
							{
								myRigid.AddForce((0f - myMaxForce) * 1.5f * direction);
							}
							else if (Vector3.Dot(base.transform.position - vPosition, direction) < -1f)
							{
								myRigid.AddForce(myMaxForce * 1.5f * direction);
							}
						}
					}
					else
					{
						// Brakes while the remaining distance beyond the end margin is less than
						// the starting distance scaled by current speed over starting speed.
						// Example: start 135 away at speed 10, margin 35, now speed 5 and 80 away:
						// 80 - 35 = 45 is less than 100 × 5 / 10 = 50, so force is applied.
						float fSignalAbstandEnde = 0f;
						fSignalAbstandEnde = ((!myLokScript.rueckwaerts) ? fSignalAbstandEndeVorwaerts : fSignalAbstandEndeRueckwaerts);
						if ((signalMerk.transform.position - myRigid.position).magnitude - fSignalAbstandEnde < (fSignalabstandAnfang - fSignalAbstandEnde) * myRigid.velocity.magnitude / fGeschwindigkeitAnfang)
						{
							if (vPosition.Equals(Vector3.negativeInfinity))
							{
								// Before any stop point exists the braking force grows with speed
								// but is capped at myMaxForce.
								myRigid.AddForce((0f - myMaxForce) * Mathf.Min(myRigid.velocity.magnitude, 1f) * direction);
							}
							else
							{
								// After a stop point exists, movement above a tenth of vGrenze
								// meets five times myMaxForce against its sign, and drag is held
								// at 100.
								if (myRigid.velocity.magnitude > myLokScript.vGrenze / 10f)
								{
									if (Vector3.Dot(myRigid.velocity, direction) > 0f)
									{
										myRigid.AddForce((0f - myMaxForce) * 5f * direction);
									}
									else
									{
										myRigid.AddForce(myMaxForce * 5f * direction);
									}
								}
								myRigid.drag = 100f;
							}
						}
					}
				}
				bBremsenSignalAlt = bBremsenSignal;
			}
			else
			{
				// With no signal stop active, the stop point, drag and the delayed pass are reset.
				vPosition = Vector3.negativeInfinity;
				myRigid.drag = myRigidDragIni;
				bBremsenSignalVerzoegert = false;
			}
		}
		else
		{
			vPosition = Vector3.negativeInfinity;
			bBremsenSignal = (bBremsenSignalAlt = false);
			myRigid.drag = myRigidDragIni;
			bBremsenSignalVerzoegert = false;
			myLokScript.BremseSignal(false);
		}
	}

	/// <summary>
	/// Handles a hit on the front buffer; the lock, a pending rail hit or a middle car with both
	/// ends closed all end it at once.
	/// </summary>
	public void KollisionVorne(Collision myCollision)
	{
		if (bSperreWiederanhaengen)
		{
			return;
		}
		if (mySchieneScript != null)
		{
			return;
		}
		if (myStatus == WagenStatus.Mittelwagen && !kuppelnHinten && !kuppelnVorne)
		{
			return;
		}
		GameObject partner = myCollision.gameObject;
		bUmgedrehtAngekuppeltGeaendert = false;
		// A free car or an end car works out its orientation from the partner buffer's name.
		// Example: hitting a partner's PufferVorne when the partner is not turned round makes this
		// car turned round; a turned-round partner inverts the result, and a partner without Wagen
		// counts as not turned round.
		if ((!gekuppeltVorne && !gekuppeltHinten) || myStatus == WagenStatus.letzterWagenHinten || myStatus == WagenStatus.ersterWagenVorne)
		{
			bUmgedrehtAngekuppeltAlt = bUmgedrehtAngekuppelt;
			if (myCollision.gameObject.transform.parent == null || myCollision.gameObject.transform.parent.parent == null)
			{
				return;
			}
			// A hit from the car it is already linked to is ignored.
			if (myKoppelWagenScript != null)
			{
				if (myCollision.gameObject.transform.parent.parent == myKoppelWagenScript.gameObject)
				{
					return;
				}
			}
			Wagen partnerWagen = myCollision.gameObject.transform.parent.parent.GetComponent<Wagen>();
			if (partnerWagen == null)
			{
				if (myCollision.gameObject.name.StartsWith("PufferVorne"))
				{
					bUmgedrehtAngekuppelt = true;
				}
				else
				{
					bUmgedrehtAngekuppelt = false;
				}
			}
			else if (!partnerWagen.bUmgedrehtAngekuppelt)
			{
				if (myCollision.gameObject.name.StartsWith("PufferVorne"))
				{
					bUmgedrehtAngekuppelt = true;
				}
				else
				{
					bUmgedrehtAngekuppelt = false;
				}
			}
			else if (myCollision.gameObject.name.StartsWith("PufferVorne"))
			{
				bUmgedrehtAngekuppelt = false;
			}
			else
			{
				bUmgedrehtAngekuppelt = true;
			}
			// Records whether the orientation flipped, so Taufe can flip the other cars of the
			// group too.
			bUmgedrehtAngekuppeltGeaendert = bUmgedrehtAngekuppelt ^ bUmgedrehtAngekuppeltAlt;
		}
		// In a train, a rail hit is remembered; at a Prellbock, an end car whose Zug is missing or
		// inactive calls Kollision, which may reverse direction.
		if (partner.tag == "Schiene" && inZug)
		{
			mySchieneScript = partner.GetComponent<RasterObjekte.Schiene>();
			if ((bErsterWagen || bLetzterWagen) && mySchieneScript.typSchiene == RasterObjekte.schieneTyp.Prellbock && (myZugScript == null || !myZugScript.bAktive))
			{
				Kollision(myCollision, vorne: true);
			}
			return;
		}
		// A car whose parent is not a "Wagen" group only reacts to partners whose buffer sits
		// three levels below that same parent.
		if (!base.transform.parent.name.StartsWith("Wagen") && !(myCollision.collider.transform.parent == null) && !(myCollision.collider.transform.parent.parent == null) && !(base.transform.parent == myCollision.collider.transform.parent.parent.parent))
		{
			return;
		}
		// With the front end closed or already coupled, no new coupling is made; a car hit by
		// another Wagen while coupled behind with its rear closed is in the middle, so it drops
		// its end flags and block registration.
		if (!kuppelnVorne || gekuppeltVorne)
		{
			if (partner.transform.parent == null || partner.transform.parent.parent == null)
			{
				return;
			}
			if (partner.transform.parent.parent.gameObject.GetComponent<Wagen>() != null && gekuppeltHinten && !kuppelnHinten)
			{
				bErsterWagen = false;
				bLetzterWagen = false;
				if (myBlockScript != null)
				{
					if (myBlockScript.GetLetzterWagen() == base.gameObject)
					{
						myBlockScript.LetzterWagenSetzen(null);
					}
					if (myBlockScript.GetErsterWagen() == base.gameObject)
					{
						myBlockScript.ErsterWagenSetzen(null);
					}
				}
				myBlock = null;
				myBlockScript = null;
			}
			return;
		}
		Kollision(myCollision, vorne: true);
		// Unless bEndeAnzukuppeln was set, the car's end role follows its orientation.
		if (!bEndeAnzukuppeln)
		{
			if (bUmgedrehtAngekuppelt)
			{
				bErsterWagen = true;
				bLetzterWagen = false;
			}
			else
			{
				bErsterWagen = false;
				bLetzterWagen = true;
			}
		}
		kuppelnVorne = false;
		kuppelnHinten = false;
		if (myCollision.collider.transform.parent != null && myCollision.transform.parent.parent != null)
		{
			// Coupling to a Lok, unless the announcement is locked, or to the current first car
			// makes this car the first one: the Lok is told, the block registers it, the partner
			// Wagen becomes a Mittelwagen and bFixed switches FixedUpdate on.
			if ((!bSperreAnhaengen && myCollision.collider.transform.parent.parent.name.StartsWith("Lok")) || (myCollision.collider.transform.parent.parent.name.StartsWith("Wagen") && myCollision.collider.transform.parent.parent.GetComponent<Wagen>().myStatus == WagenStatus.ersterWagenVorne))
			{
				bLetzterWagen = false;
				bErsterWagen = true;
				if (myLokScript != null)
				{
					myLokScript.letzterWagenAngehaengt(base.gameObject, bUmgedrehtAngekuppelt ^ bEndeAnzukuppeln);
				}
				myStatus = WagenStatus.ersterWagenVorne;
				if (myBlockScript == null)
				{
					// Falls back to the rail found in Start, which must not be null here.
					myBlock = mySchiene.myBlock;
					myBlockScript = myBlock.GetComponent<Block>();
				}
				myBlockScript.ErsterWagenSetzen(base.gameObject);
				if (myBlockScript.GetLetzterWagen() == base.gameObject)
				{
					myBlockScript.LetzterWagenSetzen(null);
				}
				if (myCollision.collider.transform.parent.parent.name.StartsWith("Wagen"))
				{
					myCollision.collider.transform.parent.parent.GetComponent<Wagen>().myStatus = WagenStatus.Mittelwagen;
				}
				bFixed = true;
			}
		}
		bSperreAnhaengen = false;
	}

	/// <summary>
	/// Mirror of KollisionVorne for the rear buffer, with a null check on the rail component. It
	/// couples only while kuppelnHinten is still open.
	/// </summary>
	public void KollisionHinten(Collision myCollision)
	{
		if (bSperreWiederanhaengen)
		{
			return;
		}
		if (myStatus == WagenStatus.Mittelwagen && !kuppelnHinten && !kuppelnVorne)
		{
			return;
		}
		if (mySchieneScript != null)
		{
			return;
		}
		GameObject partner = myCollision.gameObject;
		bUmgedrehtAngekuppeltGeaendert = false;
		if ((!gekuppeltHinten && !gekuppeltVorne) || myStatus == WagenStatus.letzterWagenHinten || myStatus == WagenStatus.ersterWagenVorne)
		{
			bUmgedrehtAngekuppeltAlt = bUmgedrehtAngekuppelt;
			if (myCollision.gameObject.transform.parent == null || myCollision.gameObject.transform.parent.parent == null)
			{
				return;
			}
			Wagen partnerWagen = myCollision.gameObject.transform.parent.parent.GetComponent<Wagen>();
			if (partnerWagen == null)
			{
				if (myCollision.gameObject.name.StartsWith("PufferHinten"))
				{
					bUmgedrehtAngekuppelt = true;
				}
				else
				{
					bUmgedrehtAngekuppelt = false;
				}
			}
			else if (!partnerWagen.bUmgedrehtAngekuppelt)
			{
				if (myCollision.gameObject.name.StartsWith("PufferHinten"))
				{
					bUmgedrehtAngekuppelt = true;
				}
				else
				{
					bUmgedrehtAngekuppelt = false;
				}
			}
			else if (myCollision.gameObject.name.StartsWith("PufferHinten"))
			{
				bUmgedrehtAngekuppelt = false;
			}
			else
			{
				bUmgedrehtAngekuppelt = true;
			}
			bUmgedrehtAngekuppeltGeaendert = bUmgedrehtAngekuppelt ^ bUmgedrehtAngekuppeltAlt;
		}
		if (partner.tag == "Schiene" && inZug)
		{
			mySchieneScript = partner.GetComponent<RasterObjekte.Schiene>();
			if (mySchieneScript == null)
			{
				return;
			}
			if ((bLetzterWagen || bErsterWagen) && mySchieneScript.typSchiene == RasterObjekte.schieneTyp.Prellbock && (myZugScript == null || !myZugScript.bAktive))
			{
				Kollision(myCollision, vorne: false);
			}
			return;
		}
		// Only a car with a parent, either a "Wagen" group or the same parent as the partner's
		// great-grandparent, continues.
		if (base.transform.parent != null && (base.transform.parent.name.StartsWith("Wagen") || base.transform.parent == myCollision.collider.transform.parent.parent.parent))
		{
			if (!kuppelnHinten || gekuppeltHinten)
			{
				if (partner.transform.parent == null || partner.transform.parent.parent == null)
				{
					Debug.Log(partner.name);
				}
				else
				{
					if (partner.transform.parent.parent.gameObject.GetComponent<Wagen>() != null && gekuppeltVorne && !kuppelnVorne)
					{
						bErsterWagen = false;
						bLetzterWagen = false;
						if (myBlockScript != null)
						{
							if (myBlockScript.GetLetzterWagen() == base.gameObject)
							{
								myBlockScript.LetzterWagenSetzen(null);
							}
							if (myBlockScript.GetErsterWagen() == base.gameObject)
							{
								myBlockScript.ErsterWagenSetzen(null);
							}
						}
						myBlock = null;
						myBlockScript = null;
					}
					return;
				}
			}
			if (!kuppelnHinten)
			{
				Debug.Log("Kollision ohne Kuppeln");
				return;
			}
			Kollision(myCollision, vorne: false);
			if (!bEndeAnzukuppeln)
			{
				if (bUmgedrehtAngekuppelt)
				{
					bLetzterWagen = true;
					bErsterWagen = false;
				}
				else
				{
					bLetzterWagen = false;
					bErsterWagen = true;
				}
			}
			kuppelnHinten = false;
			kuppelnVorne = false;
			if (myCollision.collider.transform.parent != null && myCollision.transform.parent.parent != null)
			{
				// Same promotion as the front case, but the end flags are set the other way and
				// the Lok is told through ersterWagenAngehaengt.
				if ((!bSperreAnhaengen && myCollision.collider.transform.parent.parent.name.StartsWith("Lok")) || (myCollision.collider.transform.parent.parent.name.StartsWith("Wagen") && myCollision.collider.transform.parent.parent.GetComponent<Wagen>().myStatus == WagenStatus.ersterWagenVorne))
				{
					bErsterWagen = false;
					bLetzterWagen = true;
					if (myLokScript != null)
					{
						myLokScript.ersterWagenAngehaengt(base.gameObject, bUmgedrehtAngekuppelt ^ bEndeAnzukuppeln);
					}
					myStatus = WagenStatus.ersterWagenVorne;
					if (myBlockScript == null)
					{
						myBlock = mySchiene.myBlock;
						myBlockScript = myBlock.GetComponent<Block>();
					}
					myBlockScript.ErsterWagenSetzen(base.gameObject);
					if (myBlockScript.GetLetzterWagen() == base.gameObject)
					{
						myBlockScript.LetzterWagenSetzen(null);
					}
					if (myCollision.collider.transform.parent.parent.name.StartsWith("Wagen"))
					{
						myCollision.collider.transform.parent.parent.GetComponent<Wagen>().myStatus = WagenStatus.Mittelwagen;
					}
					bFixed = true;
				}
			}
			bSperreAnhaengen = false;
		}
	}

	/// <summary>
	/// Does the actual coupling once the caller has chosen the end; vorne names the buffer that was
	/// hit.
	/// </summary>
	private void Kollision(Collision myCollision, bool vorne)
	{
		if (bSperreWiederanhaengen)
		{
			return;
		}
		GameObject partner = myCollision.gameObject;
		if (partner.tag == "Schiene")
		{
			RasterObjekte.Schiene schiene = partner.GetComponent<RasterObjekte.Schiene>();
			if (schiene == null)
			{
				return;
			}
			// At a Prellbock, a car in a train whose hit end is free and whose Lok is absent or
			// automatic reverses the Lok, at most once every 5 seconds.
			if (schiene.typSchiene == RasterObjekte.schieneTyp.Prellbock && !bSperreFahrtrichtungsumkehr)
			{
				if (inZug && ((!gekuppeltHinten && !vorne) || (!gekuppeltVorne && vorne)) && (myLokScript == null || myLokScript.getAutomatik()))
				{
					if (myLokScript != null)
					{
						bSperreFahrtrichtungsumkehr = true;
						myLokScript.FahrtrichtungUmdrehen(true);
						StartCoroutine(ResetSperreFahrtrichtungsumkehr());
					}
					mWeicheAlt = null;
					mLinks = false;
					mRechts = false;
				}
			}
		}
		else
		{
			// Only partners tagged "Zugteil" are coupled.
			if (!(partner.tag == "Zugteil"))
			{
				return;
			}
			// Forces rail processing on the next step and shows yellow at the coupled end for 3
			// seconds.
			bNeugekuppelt = true;
			Anzeige(Color.yellow, vorne);
			if (vorne)
			{
				// Kollision can run before Start; calling Start then caches the buffers and
				// materials used below.
				if (myInactive == null)
				{
					Start();
				}
				// Partner is a Lok. Taufe first renumbers the car's old group, then a spring of 40
				// with a maximum distance of 2 ties the front buffer to the partner buffer's
				// Rigidbody. The group moves into the train, the car is reparented under the Lok's
				// parent and the chain is told.
				myLokScript = partner.transform.parent.parent.gameObject.GetComponent<Lok>();
				if (myLokScript != null)
				{
					if (myBlockScript == null)
					{
						myBlockScript = myLokScript.myBlockScript;
					}
					bPufferHerkunftVorneLok = partner.name == "PufferVorne";
					myZugScript = myLokScript.transform.parent.GetComponent<Zug>();
					if (base.transform.parent.name.StartsWith("Wagen"))
					{
						Taufe(base.transform, bPufferHerkunftVorneLok, vorne);
					}
					myPufferVorneFeder = myPufferVorne.AddComponent<SpringJoint>();
					myPufferVorneFeder.enableCollision = true;
					myPufferVorneFeder.connectedAnchor = Vector3.zero;
					myPufferVorneFeder.spring = 40f;
					myPufferVorneFeder.connectedBody = partner.GetComponent<Rigidbody>();
					myPufferVorneFeder.breakForce = breakForce;
					myPufferVorneFeder.breakTorque = breakTorque;
					myPufferVorneFeder.maxDistance = 2f;
					if (!bSperreAnhaengen)
					{
						myLokScript.WagenAngehaengt(base.gameObject, !vorne ^ bUmgedrehtAngekuppelt, wagenNummer);
					}
					WagenInZugHaengen(myLokScript, ref myWG, vorne);
					base.transform.SetParent(myLokScript.transform.parent);
					gekuppeltVorne = true;
					inZug = true;
					kupplungAnGekoppeltesFahrzeugMitteilen(myLokScript, bSperreAnhaengen);
					return;
				}
				// Otherwise the partner Wagen is the buffer's grandparent or the buffer itself,
				// and Zug and Lok come from its parent.
				Wagen koppelWagen = partner.transform.parent.parent.gameObject.GetComponent<Wagen>();
				if (koppelWagen == null)
				{
					koppelWagen = partner.GetComponent<Wagen>();
				}
				myZugScript = koppelWagen.transform.parent.GetComponent<Zug>();
				myLokScript = myZugScript.getLokScript();
				if (koppelWagen != null)
				{
					if (myBlockScript == null)
					{
						myBlockScript = koppelWagen.myBlockScript;
					}
					if (koppelWagen.transform.parent.name.StartsWith("Wagen"))
					{
						Taufe(base.transform, partner.name == "PufferVorne", vorne);
					}
					// Within the same parent only the next number couples, as wagenNummer
					// requires.
					if (base.transform.parent == koppelWagen.transform.parent)
					{
						if (wagenNummer - koppelWagen.wagenNummer != 1)
						{
							return;
						}
					}
					myKoppelWagenScript = koppelWagen;
					if (myLokScript == null)
					{
						myLokScript = myKoppelWagenScript.getLokScript();
					}
					// The partner now has a car behind it, so it is no longer last.
					myKoppelWagenScript.bLetzterWagen = false;
					myPufferVorneFeder = myPufferVorne.AddComponent<SpringJoint>();
					myPufferVorneFeder.enableCollision = true;
					myPufferVorneFeder.connectedAnchor = Vector3.zero;
					myPufferVorneFeder.spring = 40f;
					myPufferVorneFeder.connectedBody = partner.GetComponent<Rigidbody>();
					myPufferVorneFeder.breakForce = breakForce;
					myPufferVorneFeder.breakTorque = breakTorque;
					myPufferVorneFeder.maxDistance = 2f;
					WagenInZugHaengen(myLokScript, ref myWG, vorne);
					if (!bSperreAnhaengen)
					{
						myKoppelWagenScript.WagenAngehaengt(base.gameObject, !vorne);
					}
					base.transform.SetParent(myKoppelWagenScript.transform.parent);
					gekuppeltVorne = true;
					inZug = true;
				}
				else
				{
					myInactiveScript.MessageBox("Falsches Zugteil gefunden: " + partner.name);
				}
				kupplungAnGekoppeltesFahrzeugMitteilen(myLokScript, bSperreAnhaengen);
				return;
			}
			// Rear-buffer coupling mirrors the front case but uses a spring of 20 and sets
			// gekuppeltHinten.
			if (myInactive == null)
			{
				Start();
			}
			myLokScript = partner.transform.parent.parent.gameObject.GetComponent<Lok>();
			if (myLokScript != null)
			{
				bPufferHerkunftVorneLok = partner.name == "PufferVorne";
				myZugScript = myLokScript.transform.parent.GetComponent<Zug>();
				if (base.transform.parent.name.StartsWith("Wagen"))
				{
					Taufe(base.transform, bPufferHerkunftVorneLok, vorne);
				}
				myPufferHintenFeder = myPufferHinten.AddComponent<SpringJoint>();
				myPufferHintenFeder.enableCollision = true;
				myPufferHintenFeder.connectedAnchor = Vector3.zero;
				myPufferHintenFeder.spring = 20f;
				myPufferHintenFeder.connectedBody = partner.GetComponent<Rigidbody>();
				myPufferHintenFeder.breakForce = breakForce;
				myPufferHintenFeder.breakTorque = breakTorque;
				myPufferHintenFeder.maxDistance = 2f;
				WagenInZugHaengen(myLokScript, ref myWG, vorne);
				if (!bSperreAnhaengen)
				{
					myLokScript.WagenAngehaengt(base.gameObject, !vorne ^ bUmgedrehtAngekuppelt, wagenNummer);
				}
				base.transform.SetParent(myLokScript.transform.parent);
				gekuppeltHinten = true;
				inZug = true;
				kupplungAnGekoppeltesFahrzeugMitteilen(myLokScript, bSperreAnhaengen);
				return;
			}
			Wagen koppelWagenHinten = partner.transform.parent.parent.gameObject.GetComponent<Wagen>();
			if (koppelWagenHinten == null)
			{
				koppelWagenHinten = partner.GetComponent<Wagen>();
			}
			myZugScript = koppelWagenHinten.transform.parent.GetComponent<Zug>();
			if (koppelWagenHinten != null)
			{
				if (koppelWagenHinten.transform.parent.name.StartsWith("Wagen"))
				{
					Taufe(base.transform, partner.name == "PufferVorne", vorne);
				}
				if (base.transform.parent == koppelWagenHinten.transform.parent && wagenNummer - koppelWagenHinten.wagenNummer != 1)
				{
					return;
				}
				myKoppelWagenScript = koppelWagenHinten;
				if (myLokScript == null)
				{
					myLokScript = myKoppelWagenScript.getLokScript();
				}
				myKoppelWagenScript.bLetzterWagen = false;
				myPufferHintenFeder = myPufferHinten.AddComponent<SpringJoint>();
				myPufferHintenFeder.enableCollision = true;
				myPufferHintenFeder.connectedAnchor = Vector3.zero;
				myPufferHintenFeder.spring = 20f;
				myPufferHintenFeder.connectedBody = partner.GetComponent<Rigidbody>();
				myPufferHintenFeder.breakForce = breakForce;
				myPufferHintenFeder.breakTorque = breakTorque;
				myPufferHintenFeder.maxDistance = 2f;
				WagenInZugHaengen(myLokScript, ref myWG, vorne);
				if (!bSperreAnhaengen)
				{
					myKoppelWagenScript.WagenAngehaengt(base.gameObject, !vorne);
				}
				base.transform.SetParent(myKoppelWagenScript.transform.parent);
				gekuppeltHinten = true;
				inZug = true;
			}
			else
			{
				myInactiveScript.MessageBox("Falsches Zugteil gefunden");
			}
			kupplungAnGekoppeltesFahrzeugMitteilen(myLokScript, bSperreAnhaengen);
		}
	}

	private IEnumerator ResetSperreFahrtrichtungsumkehr()
	{
		yield return new WaitForSeconds(5f);
		bSperreFahrtrichtungsumkehr = false;
	}

	/// <summary>
	/// Opens both ends; the final status is Mittelwagen, not the abgekuppelt left by entKuppeln.
	/// </summary>
	public void entKuppelnAlle()
	{
		entKuppeln(bVorne: true);
		entKuppeln(bVorne: false);
		myStatus = WagenStatus.Mittelwagen;
	}

	/// <summary>
	/// The logical end XOR the turned-round flag selects the physical joint. Example: bVorne true
	/// on a turned car removes the rear joint and reopens kuppelnHinten. A 5-second lock then
	/// blocks immediate recoupling.
	/// </summary>
	public void entKuppeln(bool bVorne)
	{
		if (bVorne ^ bUmgedrehtAngekuppelt)
		{
			if (myPufferVorneFeder != null)
			{
				Object.Destroy(myPufferVorneFeder);
				FahrzeugVorne = null;
				gekuppeltVorne = false;
			}
		}
		else if (myPufferHintenFeder != null)
		{
			Object.Destroy(myPufferHintenFeder);
			FahrzeugHinten = null;
			gekuppeltHinten = false;
		}
		Anzeige(Color.green, bVorne);
		if (bVorne ^ !bUmgedrehtAngekuppelt)
		{
			kuppelnHinten = true;
		}
		else
		{
			kuppelnVorne = true;
		}
		bSperreWiederanhaengen = true;
		myStatus = WagenStatus.abgekuppelt;
		StartCoroutine(SperreWiederanhaengenRuecksetzen());
	}

	/// <summary>
	/// Reopens the logical end, with the same XOR mapping as entKuppeln, and forgets the Lok.
	/// </summary>
	public void kuppelnFreigeben(bool bVorne)
	{
		if (!bVorne ^ bUmgedrehtAngekuppelt)
		{
			kuppelnHinten = true;
		}
		else
		{
			kuppelnVorne = true;
		}
		myLokScript = null;
	}

	private IEnumerator SperreWiederanhaengenRuecksetzen()
	{
		yield return new WaitForSeconds(5f);
		bSperreWiederanhaengen = false;
	}

	/// <summary>
	/// Updates the Zugsteuerung, refreshes direction and shows the blinker side for mLinks or
	/// mRechts, swapped by the delayed reverse XOR the turned-round flag. With bTorsion set it also
	/// gives a turning impulse of weichenDrehmoment about the up axis. If both flags are set, the
	/// right-side branch runs last and wins.
	/// </summary>
	private void weichenQuerkraftAufbringen()
	{
		if (myZugsteuerung != null)
		{
			myZugsteuerung.setQueranzeige(mLinks, myLokScript);
		}
		rigDir();
		if (mLinks)
		{
			if (myZugsteuerung != null)
			{
				myZugsteuerung.setQueranzeige(mLinks, myLokScript);
			}
			if (bTorsion)
			{
				myRigid.AddTorque(Vector3.up * weichenDrehmoment, ForceMode.Impulse);
			}
			if (myLokScript.rueckwaertsVerzoegert ^ bUmgedrehtAngekuppelt)
			{
				myBlinkerRechtsVorne.color = Color.yellow;
				myBlinkerRechtsHinten.color = Color.yellow;
				myBlinkerLinksVorne.color = myBlinkerColorAlt;
				myBlinkerLinksHinten.color = myBlinkerColorAlt;
			}
			else
			{
				myBlinkerLinksVorne.color = Color.yellow;
				myBlinkerLinksHinten.color = Color.yellow;
				myBlinkerRechtsVorne.color = myBlinkerColorAlt;
				myBlinkerRechtsHinten.color = myBlinkerColorAlt;
			}
		}
		if (mRechts)
		{
			if (myZugsteuerung != null)
			{
				myZugsteuerung.setQueranzeige(mLinks, myLokScript);
			}
			if (bTorsion)
			{
				myRigid.AddTorque(Vector3.up * (0f - weichenDrehmoment), ForceMode.Impulse);
			}
			if (myLokScript.rueckwaertsVerzoegert ^ bUmgedrehtAngekuppelt)
			{
				myBlinkerLinksVorne.color = Color.yellow;
				myBlinkerLinksHinten.color = Color.yellow;
				myBlinkerRechtsVorne.color = myBlinkerColorAlt;
				myBlinkerRechtsHinten.color = myBlinkerColorAlt;
			}
			else
			{
				myBlinkerRechtsVorne.color = Color.yellow;
				myBlinkerRechtsHinten.color = Color.yellow;
				myBlinkerLinksVorne.color = myBlinkerColorAlt;
				myBlinkerLinksHinten.color = myBlinkerColorAlt;
			}
		}
		// With no side set and no coupling colour showing, all blinkers and the Zugsteuerung side
		// display are cleared.
		if (!mLinks && !mRechts && !bAnzeigeGesetzt)
		{
			myBlinkerRechtsVorne.color = myBlinkerColorAlt;
			myBlinkerRechtsHinten.color = myBlinkerColorAlt;
			myBlinkerLinksVorne.color = myBlinkerColorAlt;
			myBlinkerLinksHinten.color = myBlinkerColorAlt;
			if (myZugsteuerung != null)
			{
				myZugsteuerung.deleteQueranzeige();
			}
		}
	}

	/// <summary>
	/// Reports the separation to the Lok before clearing state, then removes the joint on the
	/// physical end given by vorne, shows red there and forgets the Lok.
	/// </summary>
	public void PufferAbgehaengt(bool vorne)
	{
		if (myLokScript != null)
		{
			myLokScript.ungewollteZugtrennung(wagenNummer, vorne, bUmgedrehtAngekuppelt);
		}
		if (vorne)
		{
			if (myPufferVorneFeder != null)
			{
				Object.Destroy(myPufferVorneFeder);
				myPufferVorneFeder = null;
			}
			FahrzeugVorne = null;
			gekuppeltVorne = false;
		}
		else
		{
			if (myPufferHintenFeder != null)
			{
				Object.Destroy(myPufferHintenFeder);
				myPufferHintenFeder = null;
			}
			FahrzeugHinten = null;
			gekuppeltHinten = false;
		}
		Anzeige(Color.red, vorne);
		myLokScript = null;
	}

	/// <summary>
	/// Colours the physical blinker pair for the logical end; each call starts its own 3-second
	/// reset of all four blinkers.
	/// </summary>
	private void Anzeige(Color myColor, bool vorne)
	{
		if (vorne ^ bUmgedrehtAngekuppelt)
		{
			myBlinkerRechtsVorne.color = myColor;
			myBlinkerLinksVorne.color = myColor;
		}
		else
		{
			myBlinkerRechtsHinten.color = myColor;
			myBlinkerLinksHinten.color = myColor;
		}
		bAnzeigeGesetzt = true;
		StartCoroutine(AnzeigeLoeschen());
	}

	private IEnumerator AnzeigeLoeschen()
	{
		yield return new WaitForSeconds(3f);
		myBlinkerLinksVorne.color = myBlinkerColorAlt;
		myBlinkerLinksHinten.color = myBlinkerColorAlt;
		myBlinkerRechtsVorne.color = myBlinkerColorAlt;
		myBlinkerRechtsHinten.color = myBlinkerColorAlt;
		bAnzeigeGesetzt = false;
		yield return 0;
	}

	/// <summary>
	/// Records the neighbour on that side; a car with a neighbour in front is no longer first, one
	/// with a neighbour behind is no longer last.
	/// </summary>
	public void WagenAngehaengt(GameObject wagen, bool vorne)
	{
		if (vorne)
		{
			FahrzeugVorne = wagen;
			bErsterWagen = false;
		}
		else
		{
			FahrzeugHinten = wagen;
			bLetzterWagen = false;
		}
	}

	/// <summary>
	/// Only end cars accept a preselection; any other car shows a message instead. Turning one on
	/// clears the other two, and turning it off clears only this one.
	/// </summary>
	public void nWLinks(bool wOn)
	{
		if (!bLetzterWagen && !bErsterWagen)
		{
			myInactive = GameObject.Find("InaktivierbareObjekte");
			myInactiveScript = myInactive.GetComponent<Inaktiv>();
			myInactiveScript.MessageBox("nWLinks falsch angesprungen");
			return;
		}
		nWLinksM = wOn;
		if (nWLinksM)
		{
			nWRechtsM = false;
		}
		if (nWLinksM)
		{
			nWGeradeausM = false;
		}
	}

	public void nWGeradeaus(bool wOn)
	{
		if (!bLetzterWagen && !bErsterWagen)
		{
			myInactive = GameObject.Find("InaktivierbareObjekte");
			myInactiveScript = myInactive.GetComponent<Inaktiv>();
			myInactiveScript.MessageBox("nWGeradeaus falsch angesprungen");
			return;
		}
		nWGeradeausM = wOn;
		if (nWGeradeausM)
		{
			nWLinksM = false;
		}
		if (nWGeradeausM)
		{
			nWRechtsM = false;
		}
	}

	public void nWRechts(bool wOn)
	{
		if (!bLetzterWagen && !bErsterWagen)
		{
			myInactive = GameObject.Find("InaktivierbareObjekte");
			myInactiveScript = myInactive.GetComponent<Inaktiv>();
			myInactiveScript.MessageBox("nWRechts falsch angesprungen");
			return;
		}
		nWRechtsM = wOn;
		if (nWRechtsM)
		{
			nWLinksM = false;
		}
		if (nWRechtsM)
		{
			nWGeradeausM = false;
		}
	}

	/// <summary>
	/// Passes the Lok along FahrzeugVorne to the end of the chain, where the last car announces
	/// itself by orientation unless announcing is locked. An exception further along silently ends
	/// the pass.
	/// </summary>
	public void kupplungAnFahrzeugVorneMitteilen(Lok myLokScript2, bool bSperreAnhaengenU)
	{
		myLokScript = myLokScript2;
		if (FahrzeugVorne != null)
		{
			try
			{
				FahrzeugVorne.GetComponent<Wagen>().kupplungAnFahrzeugVorneMitteilen(myLokScript2, bSperreAnhaengenU);
				return;
			}
			catch
			{
				return;
			}
		}
		if (!bUmgedrehtAngekuppelt)
		{
			if (myLokScript != null && !bSperreAnhaengenU)
			{
				myLokScript.ersterWagenAngehaengt(base.gameObject, bUmgedrehtAngekuppelt ^ bEndeAnzukuppeln);
			}
		}
		else if (myLokScript != null && !bSperreAnhaengenU)
		{
			myLokScript.letzterWagenAngehaengt(base.gameObject, bUmgedrehtAngekuppelt ^ bEndeAnzukuppeln);
		}
	}

	/// <summary>
	/// Same walk along FahrzeugHinten, but the end car announces itself even when bSperreAnhaengenU
	/// is set.
	/// </summary>
	public void kupplungAnFahrzeugHintenMitteilen(Lok myLokScript2, bool bSperreAnhaengenU)
	{
		myLokScript = myLokScript2;
		if (FahrzeugHinten != null)
		{
			try
			{
				FahrzeugHinten.GetComponent<Wagen>().kupplungAnFahrzeugHintenMitteilen(myLokScript2, bSperreAnhaengenU);
				return;
			}
			catch
			{
				return;
			}
		}
		if (!bUmgedrehtAngekuppelt)
		{
			if (myLokScript != null)
			{
				myLokScript.letzterWagenAngehaengt(base.gameObject, bUmgedrehtAngekuppelt ^ bEndeAnzukuppeln);
			}
		}
		else if (myLokScript != null)
		{
			myLokScript.ersterWagenAngehaengt(base.gameObject, bUmgedrehtAngekuppelt ^ bEndeAnzukuppeln);
		}
	}

	/// <summary>
	/// Walks myKoppelWagenScript to the chain's end. Without bEndeAnzukuppeln that car announces
	/// itself as last; with it, the choice depends on whether its front joint connects to the Lok.
	/// </summary>
	public void kupplungAnGekoppeltesFahrzeugMitteilen(Lok myLokScript2, bool bSperreAnhaengenU)
	{
		myLokScript = myLokScript2;
		if (myKoppelWagenScript != null)
		{
			try
			{
				myKoppelWagenScript.GetComponent<Wagen>().kupplungAnGekoppeltesFahrzeugMitteilen(myLokScript2, bSperreAnhaengenU);
				return;
			}
			catch
			{
				return;
			}
		}
		if (!bEndeAnzukuppeln)
		{
			if (myLokScript != null && !bSperreAnhaengenU)
			{
				myLokScript.letzterWagenAngehaengt(base.gameObject, true);
			}
		}
		else if (myPufferVorne.GetComponent<SpringJoint>() != null && !(myLokScript2.getRueckwaerts() ^ (myPufferVorne.GetComponent<SpringJoint>().connectedBody.transform.parent.parent == myLokScript2.transform)))
		{
			if (myLokScript != null)
			{
				myLokScript.letzterWagenAngehaengt(base.gameObject, bUmgedrehtAngekuppelt ^ bEndeAnzukuppeln);
			}
		}
		else if (myLokScript != null)
		{
			myLokScript.ersterWagenAngehaengt(base.gameObject, bUmgedrehtAngekuppelt ^ bEndeAnzukuppeln);
		}
	}

	public Lok getLokScript()
	{
		return myLokScript;
	}

	public void setLokScript(Lok myLok)
	{
		myLokScript = myLok;
	}

	public bool getNWLinks()
	{
		return nWLinksM;
	}

	public bool getNWGeradeaus()
	{
		return nWGeradeausM;
	}

	public void resetNWGeradeaus()
	{
		nWGeradeausM = false;
	}

	public bool getNWRechts()
	{
		return nWRechtsM;
	}

	/// <summary>
	/// Recurses down the chain first, then flips this car's running direction, frees the Weiche two
	/// rails back, swaps the first and last roles and skips the next signal check.
	/// </summary>
	public void FahrtrichtungWechseln()
	{
		if (myLokScript == null)
		{
			return;
		}
		if (myKoppelWagenScript != null)
		{
			myKoppelWagenScript.FahrtrichtungWechseln();
		}
		gegenSchienenrichtung = !gegenSchienenrichtung;
		WeicheFreigeben(mySchieneVorVorher);
		mySchieneVorVorher = null;
		if (myStatus == WagenStatus.ersterWagenVorne)
		{
			myStatus = WagenStatus.letzterWagenHinten;
			bErsterWagen = false;
			bLetzterWagen = true;
		}
		else if (myStatus == WagenStatus.letzterWagenHinten)
		{
			myStatus = WagenStatus.ersterWagenVorne;
			bErsterWagen = true;
			bLetzterWagen = false;
		}
		bSignalEntsperren = true;
	}

	/// <summary>
	/// Unless locked, frees all Rigidbody constraints and points direction along dir, negated when
	/// the Lok's rueckwaerts XOR the turned-round flag is true.
	/// </summary>
	private void rigDir()
	{
		if (bSperreRichtung)
		{
			return;
		}
		try
		{
			myRigid.constraints = RigidbodyConstraints.None;
			if (myLokScript.rueckwaerts ^ bUmgedrehtAngekuppelt)
			{
				direction = -myRigid.transform.TransformDirection(dir).normalized;
			}
			else
			{
				direction = myRigid.transform.TransformDirection(dir).normalized;
			}
		}
		catch
		{
			base.gameObject.AddComponent<Rigidbody>();
			myRigid = base.gameObject.GetComponent<Rigidbody>();
			myRigid.mass = 20f;
			myRigid.useGravity = true;
			myRigid.angularDrag = 0.05f;
			myRigid.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Does nothing if the car already has a group. Otherwise it builds a numbered group from the
	/// template under the car's grandparent, links it with the block both ways, adds a holder child
	/// and moves the whole chain into it.
	/// </summary>
	public void WagengruppeAnlegen()
	{
		if (myWG != null)
		{
			return;
		}
		myWagengruppenNummer = myInactiveScript.GetWagengruppeNummer();
		Transform parent = base.transform.parent.parent;
		myWG = Object.Instantiate(myVorlagen.transform.Find("Wagengruppe").gameObject);
		myWG.name = "Wagengruppe" + myWagengruppenNummer;
		myWG.GetComponent<Wagengruppe>().myBlock = myBlockScript;
		myBlockScript.WagenGruppe = myWG;
		myWG.transform.SetParent(parent);
		myVerschiebbarerBereichWG = new GameObject("VerschiebbarerBereichWG").transform;
		myVerschiebbarerBereichWG.SetParent(myWG.transform);
		WagenUmhaengenWagengruppe(myWG, myVerschiebbarerBereichWG);
	}

	/// <summary>
	/// Each car in the chain is put first among its siblings, so the chain ends up in reverse
	/// order. Drag is set to 100, the WagenBild link object goes to the holder, the Lok is dropped
	/// and the block is marked standing-occupied. The last car refreshes the Schienenabbild
	/// display.
	/// </summary>
	private void WagenUmhaengenWagengruppe(GameObject myWGU, Transform myVBWG)
	{
		if (myWG == null)
		{
			myWG = myWGU;
		}
		base.transform.SetParent(myWGU.transform);
		base.transform.SetAsFirstSibling();
		myRigid.drag = 100f;
		base.transform.Find("WagenBild").GetComponent<GO>().myLinkGO.transform.SetParent(myVBWG);
		if (myKoppelWagenScript != null)
		{
			myKoppelWagenScript.WagenUmhaengenWagengruppe(myWGU, myVBWG);
		}
		else if (mySchienenabbild != null)
		{
			mySchienenabbild.AnzeigeWagengruppe(myWGU);
		}
		myLokScript = null;
		if (myBlockScript != null)
		{
			myBlockScript.BelegtStillSetzen();
		}
		myVBWG.SetAsFirstSibling();
	}

	/// <summary>
	/// Renumbers and rewires a coupled car chain before the new coupling joint is added. The
	/// numbering starts from the Zug's front or rear number and runs from the chain's start car.
	/// The rewiring destroys old springs and rebuilds them pointing toward the new coupling,
	/// reversing the myKoppelWagenScript links and giving one car its end role and block occupancy.
	/// </summary>
	private void Taufe(Transform myTrans, bool bPufferGefundenVorne, bool bPufferHerkunftVorne)
	{
		if (myZugsteuerung == null)
		{
			if (myInstObj == null)
			{
				myInstObj = GameObject.Find("InstObjekte");
			}
			try
			{
				myZugsteuerung = myInstObj.transform.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
			}
			catch
			{
			}
		}
		Wagen startWagen = myTrans.GetComponent<Wagen>();
		iZahlDerAnzukuppelndenWagen = myTrans.parent.childCount - 1;
		bEndeAnzukuppeln = false;
		// When this car is not an end car, the first sibling that is one becomes the start car; an
		// end car that is coupled directly sets bEndeAnzukuppeln.
		if (startWagen.myStatus != WagenStatus.ersterWagenVorne && startWagen.myStatus != WagenStatus.letzterWagenHinten)
		{
			for (int i = 0; i < myTrans.parent.childCount; i++)
			{
				Wagen kandidat = myTrans.parent.GetChild(i).GetComponent<Wagen>();
				if (!(kandidat == null) && (kandidat.myStatus == WagenStatus.ersterWagenVorne || kandidat.myStatus == WagenStatus.letzterWagenHinten))
				{
					if (startWagen.gameObject == this)
					{
						bEndeAnzukuppeln = true;
					}
					startWagen = kandidat;
					break;
				}
			}
		}
		else
		{
			bEndeAnzukuppeln = true;
		}
		int nummer = 0;
		nummer = (bPufferGefundenVorne ? myZugScript.getWagenNummerVorne() : myZugScript.getWagenNummerHinten());
		Wagen nummerWagen = startWagen;
		// Starting from this car the numbers rise along the chain. Example: start number 3 gives
		// 3, 4, 5.
		if (nummerWagen.transform == myTrans)
		{
			for (int j = 0; j < 50; j++)
			{
				nummerWagen.name = "Wagen" + nummer;
				nummerWagen.wagenNummer = nummer;
				nummerWagen.myWagenMenue.transform.Find("WagenNummer/Text").GetComponent<Text>().text = nummerWagen.wagenNummer.ToString();
				nummerWagen.myWagenMenue.gameObject.name = "BildWagen" + nummer;
				// When this car's orientation flipped, every other car's flag is XORed with it.
				if (nummerWagen.transform != myTrans && bUmgedrehtAngekuppeltGeaendert)
				{
					nummerWagen.bUmgedrehtAngekuppelt = bUmgedrehtAngekuppelt ^ nummerWagen.bUmgedrehtAngekuppelt;
				}
				nummerWagen.FahrzeugVorne = null;
				nummerWagen.FahrzeugHinten = null;
				nummerWagen.myZugsteuerung = myZugsteuerung;
				nummer++;
				if (nummerWagen.myKoppelWagenScript == null)
				{
					break;
				}
				nummerWagen = nummerWagen.myKoppelWagenScript;
			}
		}
		else
		{
			// From another start car the numbers fall, because nummer rises by one while 2i is
			// taken away. Example: start 3, four children: 5, 4, 3.
			for (int i = 0; i < 50; i++)
			{
				nummerWagen.name = "Wagen" + (nummer + myTrans.parent.childCount - 2 - i - i);
				nummerWagen.wagenNummer = nummer + myTrans.parent.childCount - 2 - i - i;
				nummerWagen.myWagenMenue.transform.Find("WagenNummer/Text").GetComponent<Text>().text = nummerWagen.wagenNummer.ToString();
				nummerWagen.myWagenMenue.gameObject.name = "BildWagen" + (nummer + myTrans.parent.childCount - 2 - i - i);
				if (nummerWagen.transform != myTrans && bUmgedrehtAngekuppeltGeaendert)
				{
					nummerWagen.bUmgedrehtAngekuppelt = bUmgedrehtAngekuppelt ^ nummerWagen.bUmgedrehtAngekuppelt;
				}
				nummer++;
				nummerWagen.FahrzeugVorne = null;
				nummerWagen.FahrzeugHinten = null;
				nummerWagen.myZugsteuerung = myZugsteuerung;
				if (nummerWagen.myKoppelWagenScript == null)
				{
					break;
				}
				nummerWagen = nummerWagen.myKoppelWagenScript;
			}
		}
		Wagen naechsterWagen = startWagen.myKoppelWagenScript;
		Wagen aktWagen = startWagen;
		Transform aktTrans = myTrans;
		Wagen vorherWagen = null;
		// Walks at most 50 cars, marking each for rail processing and with the group's
		// bEndeAnzukuppeln.
		for (int j = 0; j < 50; j++)
		{
			Transform puffer = null;
			aktWagen.bEndeAnzukuppeln = bEndeAnzukuppeln;
			aktWagen.bNeugekuppelt = true;
			// At the chain's last car, without bEndeAnzukuppeln the spring on the buffer away from
			// the coupling is removed. With it, the front springs are removed and the car is tied
			// to the previous car instead.
			if (naechsterWagen == null)
			{
				if (!bEndeAnzukuppeln)
				{
					puffer = ((!bPufferHerkunftVorne) ? aktTrans.Find("Puffer/PufferVorne") : aktTrans.Find("Puffer/PufferHinten"));
					Object.Destroy(puffer.GetComponent<SpringJoint>());
				}
				else
				{
					SpringJoint alteFeder = aktTrans.Find("Puffer/PufferVorne").GetComponent<SpringJoint>();
					if (alteFeder != null)
					{
						Object.Destroy(alteFeder);
					}
					alteFeder = aktTrans.Find("Puffer/PufferVorne").GetComponent<SpringJoint>();
					if (alteFeder != null)
					{
						Object.Destroy(alteFeder);
					}
					gekuppeltVorne = false;
					gekuppeltHinten = false;
					if (bPufferHerkunftVorne)
					{
						puffer = aktTrans.Find("Puffer/PufferVorne");
						aktWagen.gekuppeltVorne = true;
						aktWagen.FahrzeugVorne = vorherWagen.gameObject;
					}
					else
					{
						puffer = aktTrans.Find("Puffer/PufferHinten");
						aktWagen.gekuppeltHinten = true;
						aktWagen.FahrzeugHinten = vorherWagen.gameObject;
					}
					Transform gegenPuffer = ((bPufferHerkunftVorne ^ !aktWagen.bUmgedrehtAngekuppelt ^ vorherWagen.bUmgedrehtAngekuppelt) ? vorherWagen.transform.Find("Puffer/PufferVorne") : vorherWagen.transform.Find("Puffer/PufferHinten"));
					SpringJoint feder = puffer.gameObject.AddComponent<SpringJoint>();
					feder.enableCollision = true;
					feder.connectedAnchor = Vector3.zero;
					feder.spring = 40f;
					feder.connectedBody = gegenPuffer.GetComponent<Rigidbody>();
					feder.breakForce = breakForce;
					feder.breakTorque = breakTorque;
					feder.maxDistance = 2f;
					if (bPufferHerkunftVorne)
					{
						myPufferVorneFeder = puffer.gameObject.GetComponent<SpringJoint>();
						if (myPufferHintenFeder != null)
						{
							Object.Destroy(myPufferHintenFeder);
							myPufferHintenFeder = null;
						}
					}
					else
					{
						myPufferHintenFeder = puffer.gameObject.GetComponent<SpringJoint>();
						if (myPufferVorneFeder != null)
						{
							Object.Destroy(myPufferVorneFeder);
							myPufferVorneFeder = null;
						}
					}
				}
			}
			else
			{
				// Both old springs of the next car are removed before new ones are built.
				Object.Destroy(naechsterWagen.transform.Find("Puffer/PufferVorne").GetComponent<SpringJoint>());
				Object.Destroy(naechsterWagen.transform.Find("Puffer/PufferHinten").GetComponent<SpringJoint>());
				naechsterWagen.myPufferHintenFeder = null;
				naechsterWagen.gekuppeltHinten = false;
				naechsterWagen.myPufferVorneFeder = null;
				naechsterWagen.gekuppeltVorne = false;
				naechsterWagen.gekuppeltHinten = false;
				puffer = ((!bPufferHerkunftVorne) ? aktWagen.transform.Find("Puffer/PufferHinten") : aktWagen.transform.Find("Puffer/PufferVorne"));
			}
			// Every visited car is reset to Mittelwagen under the new Lok before one of them is
			// given an end role.
			aktWagen.myStatus = WagenStatus.Mittelwagen;
			aktWagen.myLokScript = myLokScript;
			// The car at the coupling, on the first pass, becomes first or last from the Lok's
			// direction, registers in its rail's block with matching occupancy and is announced to
			// the Lok. A stop at a signal is carried over, and further announcements are locked.
			if (j == 0 && !bEndeAnzukuppeln)
			{
				if ((bPufferHerkunftVorne && myLokScript.getRueckwaerts() ^ bUmgedrehtAngekuppelt) || (!bPufferHerkunftVorne && !myLokScript.getRueckwaerts() ^ bUmgedrehtAngekuppelt))
				{
					aktWagen.myStatus = WagenStatus.ersterWagenVorne;
					aktWagen.bErsterWagen = true;
					aktWagen.bLetzterWagen = false;
					aktWagen.myBlock = aktWagen.mySchiene.myBlock;
					aktWagen.myBlockScript = aktWagen.myBlock.GetComponent<Block>();
					aktWagen.myBlockScript.ErsterWagenSetzen(aktWagen.gameObject);
					aktWagen.myBlockScript.LetzterWagenSetzen(null);
					BlockBelegen(aktWagen);
				}
				else
				{
					aktWagen.myStatus = WagenStatus.letzterWagenHinten;
					aktWagen.bLetzterWagen = true;
					aktWagen.bErsterWagen = false;
					aktWagen.myBlock = aktWagen.mySchiene.myBlock;
					aktWagen.myBlockScript = aktWagen.myBlock.GetComponent<Block>();
					aktWagen.myBlockScript.LetzterWagenSetzen(aktWagen.gameObject);
					aktWagen.myBlockScript.ErsterWagenSetzen(null);
					BlockBelegen(aktWagen);
				}
				if (bPufferHerkunftVorneLok)
				{
					aktWagen.myLokScript.ersterWagenAngehaengt(aktWagen.gameObject, false);
				}
				else
				{
					aktWagen.myLokScript.letzterWagenAngehaengt(aktWagen.gameObject, false);
				}
				if (aktWagen.bStehtVorSignal)
				{
					aktWagen.myLokScript.BremseSignal(true);
				}
				bSperreAnhaengen = true;
			}
			else if (j == iZahlDerAnzukuppelndenWagen - 1 && bEndeAnzukuppeln)
			{
				if ((bPufferHerkunftVorne && !myLokScript.getRueckwaerts() ^ bUmgedrehtAngekuppelt) || (!bPufferHerkunftVorne && myLokScript.getRueckwaerts() ^ bUmgedrehtAngekuppelt))
				{
					aktWagen.myStatus = WagenStatus.letzterWagenHinten;
					aktWagen.bLetzterWagen = true;
					aktWagen.bErsterWagen = false;
					aktWagen.myBlock = aktWagen.mySchiene.myBlock;
					aktWagen.myBlockScript = aktWagen.myBlock.GetComponent<Block>();
					aktWagen.myBlockScript.LetzterWagenSetzen(aktWagen.gameObject);
					aktWagen.myBlockScript.ErsterWagenSetzen(null);
					BlockBelegen(aktWagen);
				}
				else
				{
					aktWagen.myStatus = WagenStatus.ersterWagenVorne;
					aktWagen.bErsterWagen = true;
					aktWagen.bLetzterWagen = false;
					aktWagen.myBlock = aktWagen.mySchiene.myBlock;
					aktWagen.myBlockScript = aktWagen.myBlock.GetComponent<Block>();
					aktWagen.myBlockScript.ErsterWagenSetzen(aktWagen.gameObject);
					aktWagen.myBlockScript.LetzterWagenSetzen(null);
					BlockBelegen(aktWagen);
				}
				if (bPufferHerkunftVorneLok)
				{
					aktWagen.myLokScript.ersterWagenAngehaengt(aktWagen.gameObject, false);
				}
				else
				{
					aktWagen.myLokScript.letzterWagenAngehaengt(aktWagen.gameObject, false);
				}
				if (aktWagen.bStehtVorSignal)
				{
					aktWagen.myLokScript.BremseSignal(true);
				}
				bSperreAnhaengen = true;
			}
			else
			{
				myBlock = null;
				myBlockScript = null;
			}
			if (naechsterWagen == null)
			{
				break;
			}
			// With bEndeAnzukuppeln the first step only moves on. Otherwise the current car's ends
			// are closed, its old link is dropped, and a spring of 40 ties it to the chosen
			// counter buffer, with the neighbour references set for both cars.
			if (bEndeAnzukuppeln && j == 0)
			{
				vorherWagen = aktWagen;
				aktWagen = naechsterWagen;
				aktTrans = aktWagen.transform;
			}
			else
			{
				aktWagen.kuppelnVorne = false;
				aktWagen.kuppelnHinten = false;
				aktWagen.myKoppelWagenScript = null;
				if (bPufferHerkunftVorne)
				{
					aktWagen.gekuppeltVorne = true;
				}
				else
				{
					aktWagen.gekuppeltHinten = true;
				}
				Wagen vorVorherWagen = vorherWagen;
				vorherWagen = aktWagen;
				aktWagen = naechsterWagen;
				aktTrans = aktWagen.transform;
				Transform gegenPuffer = null;
				if (!bEndeAnzukuppeln)
				{
					gegenPuffer = ((bPufferHerkunftVorne ^ !aktWagen.bUmgedrehtAngekuppelt ^ vorherWagen.bUmgedrehtAngekuppelt) ? aktTrans.Find("Puffer/PufferVorne") : aktTrans.Find("Puffer/PufferHinten"));
				}
				else
				{
					gegenPuffer = ((bPufferHerkunftVorne ^ !vorVorherWagen.bUmgedrehtAngekuppelt ^ vorherWagen.bUmgedrehtAngekuppelt) ? vorVorherWagen.transform.Find("Puffer/PufferVorne") : vorVorherWagen.transform.Find("Puffer/PufferHinten"));
				}
				vorherWagen.FahrzeugVorne = aktWagen.gameObject;
				SpringJoint feder = puffer.gameObject.AddComponent<SpringJoint>();
				feder.enableCollision = true;
				feder.connectedAnchor = Vector3.zero;
				feder.spring = 40f;
				feder.connectedBody = gegenPuffer.GetComponent<Rigidbody>();
				feder.breakForce = breakForce;
				feder.breakTorque = breakTorque;
				feder.maxDistance = 2f;
				if (bPufferHerkunftVorne)
				{
					myPufferVorneFeder = puffer.gameObject.GetComponent<SpringJoint>();
					vorherWagen.FahrzeugVorne = aktWagen.gameObject;
					aktWagen.FahrzeugHinten = vorherWagen.gameObject;
					if (myPufferHintenFeder != null)
					{
						Object.Destroy(myPufferHintenFeder);
						myPufferHintenFeder = null;
					}
				}
				else
				{
					myPufferHintenFeder = puffer.gameObject.GetComponent<SpringJoint>();
					vorherWagen.FahrzeugHinten = aktWagen.gameObject;
					aktWagen.FahrzeugVorne = vorherWagen.gameObject;
					if (myPufferVorneFeder != null)
					{
						Object.Destroy(myPufferVorneFeder);
						myPufferVorneFeder = null;
					}
				}
			}
			// Moves on via the old link, then points the previous car's link at the current car,
			// reversing the chain.
			naechsterWagen = aktWagen.myKoppelWagenScript;
			vorherWagen.myKoppelWagenScript = aktWagen;
		}
	}

	/// <summary>
	/// A car outside the Lok's block marks that block occupied in its running direction; inside the
	/// Lok's block it marks it standing-occupied.
	/// </summary>
	private void BlockBelegen(Wagen myWagenAct2)
	{
		if (myLokScript.myBlockScript != myWagenAct2.myBlockScript)
		{
			if (myWagenAct2.gegenSchienenrichtung)
			{
				myWagenAct2.myBlockScript.BelegtRueckwaertsSetzen();
			}
			else
			{
				myWagenAct2.myBlockScript.BelegtVorwaertsSetzen();
			}
		}
		else
		{
			myWagenAct2.myBlockScript.BelegtStillSetzen();
		}
	}

	/// <summary>
	/// Finds the rail on demand and returns null when there is none.
	/// </summary>
	public Block GetBlock()
	{
		if (mySchiene == null)
		{
			GetSchiene();
		}
		if (mySchiene == null)
		{
			return null;
		}
		return mySchiene.myBlock.GetComponent<Block>();
	}

	/// <summary>
	/// Acts only with a Lok and a "Wagen" parent. It detaches the group from its block, collects
	/// the group's Wagen children, reversed when bEndeAnzukuppeln is set, and announces the first
	/// one. All of them are moved under the Lok's parent with drag restored.
	/// </summary>
	private void WagenInZugHaengen(Lok myLokScriptU, ref GameObject myWGU, bool vorne)
	{
		if (!(myLokScriptU == null) && base.transform.parent.name.StartsWith("Wagen"))
		{
			myWGU.GetComponent<Wagengruppe>().myBlock.WagenGruppe = null;
			wagenInGruppe = new List<Transform>();
			for (int i = 0; i < myWGU.transform.childCount; i++)
			{
				if (!(myWGU.transform.GetChild(i).GetComponent<Wagen>() == null))
				{
					wagenInGruppe.Add(myWGU.transform.GetChild(i));
				}
			}
			if (bEndeAnzukuppeln)
			{
				wagenInGruppe.Reverse();
			}
			for (int j = 0; j < wagenInGruppe.Count; j++)
			{
				Wagen wagen = wagenInGruppe[j].GetComponent<Wagen>();
				if (j == 0)
				{
					myLokScriptU.WagenAngehaengt(wagen.gameObject, !vorne ^ bUmgedrehtAngekuppelt, wagen.wagenNummer);
				}
				wagen.transform.SetParent(myLokScriptU.transform.parent);
				wagen.transform.Find("WagenBild").GetComponent<GO>().myLinkGO.transform.SetParent(myLokScriptU.transform.parent.Find("VerschiebbarerBereichZU"));
				wagen.myRigid.drag = myRigidDragIni;
			}
			// The holder child from WagengruppeAnlegen stays behind, so at most one child left
			// means the group is empty and is destroyed.
			if (myWGU != null && myWGU.transform.childCount <= 1)
			{
				Object.Destroy(myWGU);
				myWGU = null;
			}
		}
	}
}
