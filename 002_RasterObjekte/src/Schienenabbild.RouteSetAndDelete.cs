/*
 * Manages train routes on the track diagram. It stores each route as a serializable entry. A
 * continued route is finished by switching block signals green, setting switch positions and their
 * sprites, and folding the continuation's saved sprites into the current route. Routes can be
 * removed whole or one leading block at a time, and their rails, blocks, signals and highlight
 * images are reset. The batch entry points run search, then entry, then setting on the shared
 * start rail, current route and flag fields, and always end with SuchnummernLoeschen so that the
 * next search starts from clean rail state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RasterObjekte;


public partial class Schienenabbild : MonoBehaviour {
    private Vector3 myPosKorr = Vector3.zero;
    private float diffBasisY = 0.2f;
    private float diffEbeneY = 21.0f;
	private Vector3 posOri = Vector3.negativeInfinity;
	private float myPosAnfang = Int32.MinValue;
	private bool bAlleEbenenAusgewaehlt = true;
	private Vector2 myPos0 = Vector2.negativeInfinity;
	private Vector3 myPos0d = Vector3.negativeInfinity;
	private int iSuchnumAct = Int32.MaxValue;
	private string sNameSuch = "Schiene";

	/// <summary>
	/// One route. bloeckeFahrweg and bBloeckeFahrwegVorwaerts are index-aligned, because a block's
	/// position from FindIndex is used to read its direction. schienenFahrweg and
	/// schienenBildFahrwegAlt are also index-aligned, because FahrwegLoeschen restores the sprite
	/// at the same index as the rail.
	/// </summary>
	[System.Serializable]
	public class FahrwegEintrag {
		public List<Block> bloeckeFahrweg;
		public int iNummerFahrweg;
		public List<bool> bBloeckeFahrwegVorwaerts;
		public List<Schiene> schienenFahrweg;
		public List<Sprite> schienenBildFahrwegAlt;
		public bool bFahrwegFuerLok;
		public Lok myLok;
		public bool myLokVorwaerts = true;

		public FahrwegEintrag(){
			bloeckeFahrweg = new List<Block> ();
			bBloeckeFahrwegVorwaerts = new List<bool> ();
			schienenFahrweg = new List<Schiene> ();
			schienenBildFahrwegAlt = new List<Sprite> ();
		}
		/// <summary>
		/// Deserialization constructor that reads back every value under the same keys that
		/// GetObjectData writes, so a key renamed in one method must be renamed in the other.
		/// </summary>
		public FahrwegEintrag(SerializationInfo info, StreamingContext myContext){
			iNummerFahrweg = (int)info.GetValue ("iNummerFahrweg", iNummerFahrweg.GetType ());
			bloeckeFahrweg = (List<Block>)info.GetValue ("bloeckeFahrweg", bloeckeFahrweg.GetType ());
			bBloeckeFahrwegVorwaerts = (List<bool>)info.GetValue ("bBloeckeFahrwegVorwaerts", bBloeckeFahrwegVorwaerts.GetType ());
			schienenFahrweg = (List<Schiene>)info.GetValue ("schienenFahrweg", schienenFahrweg.GetType ());
			schienenBildFahrwegAlt = (List<Sprite>)info.GetValue ("schienenBildFahrwegAlt", schienenBildFahrwegAlt.GetType ());
			bFahrwegFuerLok = (bool)info.GetValue ("bFahrwegFuerLok", bFahrwegFuerLok.GetType ());
			myLok = (Lok)info.GetValue ("myLok", myLok.GetType ());
			myLokVorwaerts = (bool)info.GetValue ("myLokVorwaerts", myLokVorwaerts.GetType ());
		}
		/// <summary>
		/// Writes all eight fields under string keys that match the reading constructor.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext myContext){
			info.AddValue ("iNummerFahrweg", iNummerFahrweg);
			info.AddValue ("bloeckeFahrweg", bloeckeFahrweg);
			info.AddValue ("bBloeckeFahrwegVorwaerts", bBloeckeFahrwegVorwaerts);
			info.AddValue ("schienenFahrweg", schienenFahrweg);
			info.AddValue ("schienenBildFahrwegAlt", schienenBildFahrwegAlt);
			info.AddValue ("bFahrwegFuerLok", bFahrwegFuerLok);
			info.AddValue ("myLok", myLok);
			info.AddValue ("myLokVorwaerts", myLokVorwaerts);
		}
	}

	/// <summary>
	/// Completes a continuation once FahrwegSuchenFortsetzen and FahrwegFortsetzen have filled
	/// myFahrwegActFortsetzen. It releases signals at the joint and along the new part, sets every
	/// switch on it, then empties the continuation so that only myFahrwegAct remains.
	/// </summary>
	private void FahrwegEinstellenFortsetzen(){
		
		if (myLok != null) {
			myLok.SetLokAufFahrweg (true);
		}
		// The block of the continuation's start rail is looked up in the current route; its index
		// then selects that block's direction flag.
		Block myBlockActErst = myFahrwegAct.bloeckeFahrweg.Find(el=>el == mySchieneAnfangFortsetzen.myBlock.GetComponent<Block>());
		int jBlock = myFahrwegAct.bloeckeFahrweg.FindIndex(el=>el == myBlockActErst);
		// When the joint block runs backwards and the continuation starts at its rear rail, the
		// rear signal goes green. When it runs forwards, only the front rail and front signal
		// count.
		if (!myFahrwegAct.bBloeckeFahrwegVorwaerts [jBlock]) {
			if (mySchieneAnfangFortsetzen == myBlockActErst.mySchieneHinten.GetComponent<Schiene> ()) {
				GameObject mySignalHinten = myBlockActErst.mySignalHinten; // dazugehoeriges Zielsignal
				if (mySignalHinten != null) {
					mySignalHinten.GetComponent<Signal> ().OnButtonGruenPressed ();
				}
			}
		} else {
			if (mySchieneAnfangFortsetzen == myBlockActErst.mySchieneVorne.GetComponent<Schiene> ()) {
				GameObject mySignalVorne = myBlockActErst.mySignalVorne; // dazugehoeriges Zielsignal
				if (mySignalVorne != null) {
					mySignalVorne.GetComponent<Signal> ().OnButtonGruenPressed ();
				}
			}
		}

		// The end rail's block is handled with the opposite pairing. A forward block releases its
		// rear signal when the end is its rear rail, and a backward block releases its front
		// signal when the end is its front rail. A block not in the current route is skipped.
		Block myBlockActLast = myFahrwegAct.bloeckeFahrweg.Find(el=>el == mySchieneEndeFortsetzen.myBlock.GetComponent<Block>());
		if (myBlockActLast != null) {
			int lBlock = myFahrwegAct.bloeckeFahrweg.FindIndex(el=>el == myBlockActLast);
			if (myFahrwegAct.bBloeckeFahrwegVorwaerts [lBlock]) {
				if (mySchieneEndeFortsetzen == myBlockActLast.mySchieneHinten.GetComponent<Schiene> ()) {
					GameObject mySignalHinten = myBlockActLast.mySignalHinten; // dazugehoeriges Zielsignal
					if (mySignalHinten != null) {
						mySignalHinten.GetComponent<Signal> ().OnButtonGruenPressed ();
					}
				}
			} else {
				if (mySchieneEndeFortsetzen == myBlockActLast.mySchieneVorne.GetComponent<Schiene> ()) {
					GameObject mySignalVorne = myBlockActLast.mySignalVorne; // dazugehoeriges Zielsignal
					if (mySignalVorne != null) {
						mySignalVorne.GetComponent<Signal> ().OnButtonGruenPressed ();
					}
				}
			}
		}

		// For a continuation of three blocks, blocks 0 and 1 get their travel-direction signal
		// released and block 2 does not. The second check releases the opposite signal on all
		// three blocks, but only when no locomotive is tied to the continuation.
		for (int kBlockFahrweg = 0;kBlockFahrweg < myFahrwegActFortsetzen.bloeckeFahrweg.Count; kBlockFahrweg++) {
			Block myBlockAct=myFahrwegActFortsetzen.bloeckeFahrweg [kBlockFahrweg];
			// Signal hinter der jeweiligen Lok freischalten, falls Lok auf Fahrweg.   Zumindest auf der Fahrwegstrecke
			// das Signal am Ende des Fahrweges wird nicht freigeschaltet, macht aber keinen Unterschied
			if (kBlockFahrweg != myFahrwegActFortsetzen.bloeckeFahrweg.Count - 1) {
				// auf Blocks, die nicht der letzte Block sind, also alle ausser letztem Block
				if (myBlockAct.bFahrwegVorwaerts) {
					GameObject mySignalVorne = myBlockAct.mySignalVorne; // dazugehoeriges Zielsignal
					if (mySignalVorne != null) {
						mySignalVorne.GetComponent<Signal> ().OnButtonGruenPressed ();
					}
				} else {
					GameObject mySignalHinten = myBlockAct.mySignalHinten; // dazugehoeriges Zielsignal
					if (mySignalHinten != null) {
						mySignalHinten.GetComponent<Signal> ().OnButtonGruenPressed ();
					}
				}
			}
			// altes Zielsignal (vom anderen Fahrwegende kommend) schalten, aber nur falls es keine Lok auf dem Weg gibt, die eig auf Signal schauen müsste
			if (!myFahrwegActFortsetzen.bFahrwegFuerLok) {
				if (myBlockAct.bFahrwegVorwaerts) {
					GameObject mySignalHinten = myBlockAct.mySignalHinten; // dazugehoeriges Zielsignal
					if (mySignalHinten != null) {
						mySignalHinten.GetComponent<Signal> ().OnButtonGruenPressed ();
					}
				} else {
					GameObject mySignalVorne = myBlockAct.mySignalVorne; // dazugehoeriges Zielsignal
					if (mySignalVorne != null) {
						mySignalVorne.GetComponent<Signal> ().OnButtonGruenPressed ();
					}
				}
			}
			
			
		}

		// The start rail of the continuation is also a rail of the current route, so a switch
		// there is reset against myFahrwegAct and its index in that route's sprite list.
		Weiche myWeiche;
		myWeiche=mySchieneAnfangFortsetzen.GetComponent<Weiche>();
		if (myWeiche != null) {
			int iSchienenAltisFahrweg = myFahrwegAct.schienenFahrweg.FindIndex (el=>el == mySchieneAnfangFortsetzen);

			SchienenStruct myStructAct=mySchienensystem.mySchienenliste.Find(el=>el.iNumSchiene==mySchieneAnfangFortsetzen.iNumSchiene);
			Schiene mySchienePruef = myStructAct.Folgeschiene2.Schiene.GetComponent<Schiene> ();
			// The branch is found from whichever follower rail carries the same route number. A
			// match on Folgeschiene2 sets the crossing position forwards and straight backwards. A
			// match on Folgeschiene1 sets straight in both directions. With no match, the switch
			// is left unchanged.
			if (mySchieneAnfangFortsetzen.iFahrwegnummer == mySchienePruef.iFahrwegnummer) {
				myWeiche.setFahrwegWeicheVorwaerts (statusWeiche.quer);
				myWeiche.setFahrwegWeicheRueckwaerts (statusWeiche.gerade);
				Sprite mySpriteAlt= myStructAct.SchieneBild.GetComponent<Image> ().sprite;
				// The saved sprite becomes the black image, so clearing the route later shows
				// black rather than the pre-route picture. The switch then shows the green curve.
				myFahrwegAct.schienenBildFahrwegAlt[iSchienenAltisFahrweg] = myBilderspeicherG.transform.Find ("SchieneWeicheMenue").GetComponent<Bilderauswahl> ().BildSchwarz;
				getBild (mySchieneAnfangFortsetzen.gameObject).GetComponent<UnityEngine.UI.Image> ().sprite = myBilderspeicherG.transform.Find ("SchieneWeicheMenue").GetComponent<Bilderauswahl> ().BildBogenGruen;
			} else {
				mySchienePruef = myStructAct.Folgeschiene1.Schiene.GetComponent<Schiene> ();
				if (mySchieneAnfangFortsetzen.iFahrwegnummer == mySchienePruef.iFahrwegnummer) {
					myWeiche.setFahrwegWeicheRueckwaerts (statusWeiche.gerade);
					myWeiche.setFahrwegWeicheVorwaerts (statusWeiche.gerade);
					Sprite mySpriteAlt= myStructAct.SchieneBild.GetComponent<Image> ().sprite;
					// The saved sprite is replaced by black only when the current sprite is
					// neither of the two green switch images named here.
					if ((mySpriteAlt.name != "SchieneWeicheTransGeradeGruen") && (mySpriteAlt.name != "SchieneWeicheTransBogenGruen")) { 
						myFahrwegAct.schienenBildFahrwegAlt[iSchienenAltisFahrweg] = myBilderspeicherG.transform.Find ("SchieneWeicheMenue").GetComponent<Bilderauswahl> ().BildSchwarz;
					}
					getBild (mySchieneAnfangFortsetzen.gameObject).GetComponent<UnityEngine.UI.Image> ().sprite = myBilderspeicherG.transform.Find ("SchieneWeicheMenue").GetComponent<Bilderauswahl> ().BildGeradeGruen;
				}
			}
		}
		

		// Ansteuern der Schienenteile fuer den Fahrweg
		for(int kSchieneFahrweg = 0;kSchieneFahrweg < myFahrwegActFortsetzen.schienenFahrweg.Count; kSchieneFahrweg++) {
			Schiene mySchieneAct=myFahrwegActFortsetzen.schienenFahrweg [kSchieneFahrweg];
			Weiche myWCulp;
			myWCulp=mySchieneAct.GetComponent<Weiche>();
			if (myWCulp != null) {
				SchienenStruct myStructAct=mySchienensystem.mySchienenliste.Find(el=>el.iNumSchiene==mySchieneAct.iNumSchiene);
				Schiene mySchienePruef = myStructAct.Folgeschiene2.Schiene.GetComponent<Schiene> ();
				if (mySchieneAct.iFahrwegnummer == mySchienePruef.iFahrwegnummer) {
					myWCulp.setFahrwegWeicheVorwaerts (statusWeiche.quer);
					Sprite mySpriteAlt= myStructAct.SchieneBild.GetComponent<Image> ().sprite;
					myFahrwegActFortsetzen.schienenBildFahrwegAlt[kSchieneFahrweg] = myBilderspeicherG.transform.Find ("SchieneWeicheMenue").GetComponent<Bilderauswahl> ().BildSchwarz;
					getBild (mySchieneAct.gameObject).GetComponent<UnityEngine.UI.Image> ().sprite = myBilderspeicherG.transform.Find ("SchieneWeicheMenue").GetComponent<Bilderauswahl> ().BildBogenGruen;
					// If the backward position now equals the new forward position, the backward
					// position is cleared to none. For example, straight-straight becomes
					// straight-none.
					if (myWCulp.getFahrwegWeicheRueckwaerts() == myWCulp.getFahrwegWeicheVorwaerts()) myWCulp.setFahrwegWeicheRueckwaerts(statusWeiche.none);
				} else {
					mySchienePruef = myStructAct.Folgeschiene1.Schiene.GetComponent<Schiene> ();
					if (mySchieneAct.iFahrwegnummer == mySchienePruef.iFahrwegnummer) {
						myWCulp.setFahrwegWeicheVorwaerts (statusWeiche.gerade);
						Sprite mySpriteAlt= myStructAct.SchieneBild.GetComponent<Image> ().sprite;
						if ((mySpriteAlt.name != "SchieneWeicheTransGeradeGruen") && (mySpriteAlt.name != "SchieneWeicheTransBogenGruen")) { 
							myFahrwegActFortsetzen.schienenBildFahrwegAlt[kSchieneFahrweg] = myBilderspeicherG.transform.Find ("SchieneWeicheMenue").GetComponent<Bilderauswahl> ().BildSchwarz;
						}
						getBild (mySchieneAct.gameObject).GetComponent<UnityEngine.UI.Image> ().sprite = myBilderspeicherG.transform.Find ("SchieneWeicheMenue").GetComponent<Bilderauswahl> ().BildGeradeGruen;
						if (myWCulp.getFahrwegWeicheRueckwaerts() == myWCulp.getFahrwegWeicheVorwaerts()) myWCulp.setFahrwegWeicheRueckwaerts(statusWeiche.none);
					}
				}
			}

		}
		// The continuation's saved sprites are appended in order to the current route's list, so
		// that later clearing of myFahrwegAct can restore them.
		foreach (var spEl in myFahrwegActFortsetzen.schienenBildFahrwegAlt) {
			myFahrwegAct.schienenBildFahrwegAlt.Add (spEl);
		}

		// The continuation is emptied and released, so FahrwegContinue data cannot leak into the
		// next continuation.
		myFahrwegActFortsetzen.schienenFahrweg.Clear ();
		myFahrwegActFortsetzen.bloeckeFahrweg.Clear ();
		myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts.Clear ();
		myFahrwegActFortsetzen = null;	
	}
	/// <summary>
	/// Resets the search state on every direct child that has a Schiene: search numbers go to -1
	/// and all four connection locks are released. It then drops the block list and lowers the
	/// batch flag. The whole reset is skipped while bDebugLoeschsperre is set.
	/// </summary>
	private void SuchnummernLoeschen()
	{
		if (bDebugLoeschsperre) {
			return;
		}
		for (int i = 0; i < transform.childCount; i++) {
			Schiene mySchieneAct = transform.GetChild (i).GetComponent<Schiene> ();
			if (mySchieneAct != null) {
				mySchieneAct.mySuchNummer = -1;
				mySchieneAct.myKreisSuchnummer = -1;
				mySchieneAct.bSperreAnschluss1 = false;
				mySchieneAct.bSperreAnschluss2 = false;
				mySchieneAct.bSperreAnschluss1Kreis = false;
				mySchieneAct.bSperreAnschluss2Kreis = false;
			}
		}
		if (myBloeckeFahrweg != null) {	
			myBloeckeFahrweg.Clear ();
		}
		myBloeckeFahrweg = null;
		bLokAusgewaehltBatch = false;
	}
	/// <summary>
	/// Removes the route only if it is marked as a locomotive route; otherwise nothing happens.
	/// </summary>
	public void FahrwegLokLoeschen(int iFahrwegnummer){
		FahrwegLoeschen (iFahrwegnummer, true);
	}
	/// <summary>
	/// Removes the route whatever its locomotive flag.
	/// </summary>
	public void FahrwegLoeschen(int iFahrwegnummer){
		FahrwegLoeschen (iFahrwegnummer, false);
	}
	/// <summary>
	/// Route number 0 stands for no route and returns at once, as does a number with no entry. With
	/// bLok set, a route that is not a locomotive route is also kept.
	/// </summary>
	public void FahrwegLoeschen(int iFahrwegnummer, bool bLok){
		if (iFahrwegnummer == 0) {
			return;
		}
		FahrwegEintrag myFahrwegBearb=myFahrwegListe.Find (el => el.iNummerFahrweg == iFahrwegnummer);
		if (myFahrwegBearb == null) {
			return;
		}
		if ((bLok)&&(!myFahrwegBearb.bFahrwegFuerLok)) {
			return;
		}
		// The batch flag is raised for the clearing itself and dropped again at the end.
		bLokAusgewaehltBatch = true;
		// For each rail of the route, any child link to a signal switches that signal red. Then
		// the first matching VBZiel entry has its highlight child hidden, and the rail gets back
		// the sprite saved at the same index, if one was saved. Finally, the rail's route number
		// is reset to 0.
		for (int kFahrweg = 0; kFahrweg < myFahrwegBearb.schienenFahrweg.Count; kFahrweg++) {
			Schiene mySchieneAct = myFahrwegBearb.schienenFahrweg [kFahrweg];
			for (int kLinkObj = 0; kLinkObj < mySchieneAct.transform.childCount; kLinkObj++) {   //  Links der Schienen durchsuchen
				GLink myLinkAct = mySchieneAct.transform.GetChild (kLinkObj).GetComponent<GLink> (); 
				if (myLinkAct != null) {

					if (myLinkAct.myCLink.myLTyp == lTyp.isSignal) {  // Link auf Signal Gefunden. Signal auf VBZiel ausschalten
						myLinkAct.myCLink.myLinkObject.GetComponent<Signal> ().OnButtonRotPressed ();  // Signal vorwaerts auf rot schalten
					} 
				} 
			}

			for (int kGO = 0; kGO < myVBZiel.childCount; kGO++) {  // VBZiel abklappern
				GO myGO = myVBZiel.GetChild (kGO).GetComponent<GO> ();
				if (myGO != null) {
					if (myGO.myLinkGO == mySchieneAct.gameObject) {  // Schiene gefunden im VBZiel. Schiene wieder hell anknipsen
						if (myVBZiel.GetChild (kGO).childCount > 0) {
							Transform myChildObject=myVBZiel.GetChild (kGO).GetChild (0);
							myChildObject.gameObject.SetActive (false);
							if (myFahrwegBearb.schienenBildFahrwegAlt [kFahrweg]!=null) {
								getBild (mySchieneAct.gameObject).GetComponent<Image> ().sprite = myFahrwegBearb.schienenBildFahrwegAlt [kFahrweg];
							} 
						} 
						// Only the first VBZiel entry for this rail is handled.
						break;
					}
				}
			}
			mySchieneAct.iFahrwegnummer = 0;
		}
		myFahrwegBearb.myLok = null;
		myFahrwegBearb.schienenFahrweg.Clear ();
		myFahrwegBearb.schienenBildFahrwegAlt.Clear ();
		// Blocks are reset only while they still carry this route's number, so a block already
		// claimed by another route keeps that number.
		foreach (Block myBlockAct in myFahrwegBearb.bloeckeFahrweg) {
			if (myBlockAct.iFahrwegnummer == iFahrwegnummer) {
				myBlockAct.iFahrwegnummer = 0;
			}
		}
		myFahrwegBearb.bloeckeFahrweg.Clear ();
		myFahrwegBearb.bBloeckeFahrwegVorwaerts.Clear ();
		// After removal, getFahrweg and FahrwegLoeschen no longer find this number.
		myFahrwegListe.Remove (myFahrwegBearb);

		// Button deaktivieren
		myButtonFahrwegLoeschen.interactable = false;
		myButtonFahrwegFortsetzen.interactable = false;
		myToggleFuerLok.isOn = false;

		bLokAusgewaehltBatch = false;
	}
	/// <summary>
	/// Records the locomotive running on the given route; number 0 is ignored.
	/// </summary>
	public void LokAufFahrweg(Lok myLokU, int iFahrwegnummer){
		if (iFahrwegnummer == 0) {
			return;
		}
		FahrwegEintrag myFWEintrag=myFahrwegListe.Find (el => el.iNummerFahrweg == iFahrwegnummer);
		myFWEintrag.myLok=myLokU;
	}
	/// <summary>
	/// Returns the first entry with that number, or null if there is none.
	/// </summary>
	public FahrwegEintrag getFahrweg(int iFahrwegnummer){
		return myFahrwegListe.Find (el => el.iNummerFahrweg == iFahrwegnummer);
	}
	/// <summary>
	/// Drops the leading block of a locomotive route, for example after the locomotive has passed
	/// it. Routes that are not locomotive routes, and unknown numbers, are ignored.
	/// </summary>
	public void BlockAusFahrwegLoeschen(Block myBlockScriptAct, int iFahrwegnummer){
		FahrwegEintrag myFahrwegBearb = getFahrweg (iFahrwegnummer);
		if (myFahrwegBearb == null) {
			return;
		}
		if (myFahrwegBearb.bFahrwegFuerLok == false) {
			return;
		}
		int iIndexBlockErst=myFahrwegBearb.bloeckeFahrweg.FindIndex(el => el == myBlockScriptAct);
		int iIndexBlockLast=myFahrwegBearb.bloeckeFahrweg.FindLastIndex(el => el == myBlockScriptAct);
		// A block listed twice in the route, for example on a loop, keeps its switch positions and
		// its block route number, since the route still passes it later.
		bool bBlockNichtEinmalig = iIndexBlockErst != iIndexBlockLast;
		// There is one pass per rail of the block, and each pass looks only at the route's current
		// head rail. With a three-rail block whose rails head the route, three passes remove three
		// rails. A head rail outside the block stops further removals, because the head no longer
		// changes.
		for (int kSchiene = 0, zSchiene = myBlockScriptAct.myBlockSchienen.Count; kSchiene < zSchiene; kSchiene++) {
			// Schiene fuer Fahrweg aktualisieren
			Schiene mySchieneAct;
			mySchieneAct = myFahrwegBearb.schienenFahrweg [0];
			if (myBlockScriptAct.myBlockSchienen.Find (el => el.mySchiene == mySchieneAct.gameObject) != null) {
				mySchieneAct.iFahrwegnummer = 0;
				if (!bBlockNichtEinmalig){
					Weiche myWCulp;
					myWCulp = mySchieneAct.GetComponent<Weiche> ();
					if (myWCulp != null) {
						myWCulp.setFahrwegWeicheRueckwaerts (statusWeiche.none);
						myWCulp.setFahrwegWeicheVorwaerts (statusWeiche.none);
					}
				}
					
				for (int kGO = 0; kGO < myVBZiel.childCount; kGO++) {  // VBZiel abklappern
					GO myGO = myVBZiel.GetChild (kGO).GetComponent<GO> ();
					if (myGO != null) {
						if (myGO.myLinkGO == mySchieneAct.gameObject) {  // Schiene gefunden im VBZiel. Schiene wieder anknipsen
							if (myVBZiel.GetChild (kGO).childCount > 0) {
								Transform myChildObject=myVBZiel.GetChild (kGO).GetChild (0);
								myChildObject.gameObject.SetActive (false);
								if (myFahrwegBearb.schienenBildFahrwegAlt [0]!=null) {
									getBild (mySchieneAct.gameObject).GetComponent<Image> ().sprite = myFahrwegBearb.schienenBildFahrwegAlt [0];
								}
							} 
							break;
						}
					}
				}
				// The head sprite and head rail are removed together, so the two lists stay
				// aligned.
				myFahrwegBearb.schienenBildFahrwegAlt.RemoveAt (0);
				myFahrwegBearb.schienenFahrweg.RemoveAt (0);
			} 
		}
		// The entry at index 0 of the block list and the direction list is removed, whichever
		// block was passed in.
		myFahrwegBearb.bloeckeFahrweg.RemoveAt (0);
		myFahrwegBearb.bBloeckeFahrwegVorwaerts.RemoveAt (0);

		if (!bBlockNichtEinmalig) {
			myBlockScriptAct.iFahrwegnummer = 0;
		}

	}
	/// <summary>
	/// Builds a route from mySchiene1 to mySchiene2. Only a successful search leads to entry,
	/// setting and enabling the buttons. The toggle is made to mirror the new route's locomotive
	/// flag.
	/// </summary>
	public void FahrwegAnlegenBatch(GameObject mySchiene1, GameObject mySchiene2){
		mySchieneAnfang = mySchiene1.GetComponent<Schiene> ();
		bFahrwegauswahlLaeuft = true;
		if (FahrwegSuchen(mySchiene2.GetComponent<Schiene>())) {
			FahrwegEintragen();
			FahrwegEinstellen (mySchieneAnfang.iFahrwegnummer);
			if (myButtonFahrwegLoeschen != null) {
				myButtonFahrwegLoeschen.interactable = true;
				myButtonFahrwegFortsetzen.interactable = true;
			}
			if (myFahrwegAct != null) {
				myToggleFuerLok.isOn = myFahrwegAct.bFahrwegFuerLok;
			}
		}
		// This runs on failure too, so a failed search leaves no search numbers or locks behind.
		// It also lowers bLokAusgewaehltBatch.
		SuchnummernLoeschen ();
		bFahrwegauswahlLaeuft = false;
	}
	/// <summary>
	/// Continues the current route from mySchiene1 to mySchiene2. Search, extension and
	/// FahrwegEinstellenFortsetzen run in that order, and search state is always cleared
	/// afterwards.
	/// </summary>
	public void FahrwegFortsetzenBatch(GameObject mySchiene1, GameObject mySchiene2){
		mySchieneAnfangFortsetzen = mySchiene1.GetComponent<Schiene> ();
		bFahrwegFortsetzenLaeuft = true;
		if (FahrwegSuchenFortsetzen (mySchiene2.GetComponent<Schiene> ())) {
			FahrwegFortsetzen ();
			FahrwegEinstellenFortsetzen ();
		}
		SuchnummernLoeschen ();
		bFahrwegFortsetzenLaeuft = false;
	}

    /// <summary>
    /// Builds a route starting at the rail the locomotive was last on. The batch flag stays raised
    /// through the search and entry in FahrwegAnlegenBatch until SuchnummernLoeschen lowers it.
    /// </summary>
    public void FahrwegAnlegenLokBatch(Lok myLokU, GameObject mySchieneEnde){
		bLokAusgewaehltBatch = true;
		bFahrwegauswahlLaeuft = true;
		mySchieneAnfang = myLokU.mySchieneAlt;
		// A locomotive whose block already carries a route number gets a message, and no route
		// is created.
		if (mySchieneAnfang.myBlock.GetComponent<Block> ().iFahrwegnummer != 0)	 {
				// lok steht schon auf Fahrweg. Abbruch
				myInaktivScript.MessageBox ("Lok steht schon auf Fahrweg. Abbruch");
				// Both flags are lowered before the early return, since FahrwegAnlegenBatch, which
				// would otherwise reset them, is not reached.
				bFahrwegauswahlLaeuft = false;
				bLokAusgewaehltBatch = false;
				return;
		} else {
			bLokAusgewaehltBatch = true;
		}
		FahrwegAnlegenBatch (mySchieneAnfang.gameObject, mySchieneEnde);
	}
}
