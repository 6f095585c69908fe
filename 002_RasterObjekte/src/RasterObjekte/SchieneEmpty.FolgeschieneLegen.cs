/*
 * Lays one more track piece at the open end that is currently selected, in the direction chosen by
 * the user or replayed from a batch. The single method takes a straight, sloped or curved prefab
 * from the still-camera script, instantiates it, and turns and shifts it so that one of its ends
 * sits on posLast at heading winkelLast. It then asks CheckLichte whether the space ahead is free.
 * Depending on the answer, the piece is discarded, joined to an existing track or switch it runs
 * into (which closes that open end and may merge blocks), kept without being registered, or
 * appended as the new tip of the open chain so that the next call continues from its far end. It
 * shares a lot of state with the rest of the partial class: posLast, winkelLast, herkunftsSchiene,
 * folgeSchiene, oRueckwaerts, the track list, the open and closed end lists and the current block.
 * Each path that keeps a registered piece records a batch step so the layout can be replayed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

using RasterObjekte;

// Schiene ohne Physik
// Schiene fortsetzen in Richtung rechts und links 
// Nach Einrasten Neue Schiene(n) generieren mit Physik

namespace RasterObjekte {
	public partial class SchieneEmpty : MonoBehaviour {

		/// <summary>
		/// Entry point for one laying step. i selects the shape and slope of the piece. bBatch
		/// marks a replayed step: it suppresses dialogs and button changes, and the recorded step
		/// reuses the stored ID. The piece always attaches at posLast. oRueckwaerts decides whether
		/// it is laid forwards (its ende1 on posLast) or backwards (its ende2 on posLast). Every
		/// exit taken after a piece has been built resets batch to false, and the paths that
		/// register a piece end the batch step through stepEndDelayed.
		/// </summary>
		public void FolgeschieneLegen(schieneRichtung i, bool bBatch)  {
			
			// The signal buttons are re-enabled only when the backwards button is assigned; the
			// forward button is used on the assumption that it is set together with it.
			if (mySignalRueckwaertsButton != null) {
				mySignalRueckwaertsButton.enabled = true ;
				mySignalVorwaertsButton.enabled = true ;
			}
			
			batch = bBatch ;
			// Cleared here and set to true only on the paths that join the new piece to existing
			// track, so afterwards it tells whether this call closed a gap.
			bVorlaeufigAbgeschlossen = false;
			
			// Before any starting piece exists there is no open end to extend, so the first piece
			// is laid by AnfangsschieneLegen instead of this method.
			if (bAnfangsschieneGelegt == false) {
				AnfangsschieneLegen(batch);
				return;
			}
			
			// negativeInfinity is the marker that the joining paths below leave in posLast,
			// meaning that no open end is selected at the moment.
			if (posLast.Equals (Vector3.negativeInfinity)) {
				myScript.MessageBox("Bitte erst nächstes offenes Ende suchen.");
				return;
			}

			// A closed end is refused here before anything is instantiated.
			if (bAbgeschlossen) {
				myScript.MessageBox("Ende ist abgeschlossen. Bitte erst mit \"Zurück\" öffnen.");
				return;
			}

			if (bBatch == false) {
				myUnterbrechenButton.interactable = true;
				myZurueckButton.interactable = true;
			}
			
			bSperreZurueck = false;
			
			// In debug mode the previous attempt's piece and its image are removed before a new
			// one is built, so repeated test calls do not pile up objects.
			if (bDebug == true && mySchiene2 != null) {
				Destroy(mySchiene2);
				Destroy (mySchieneBildInst);
			}

			// A fill cylinder requested by an earlier call is placed now, at the joint, and only
			// when laying forwards. The template is the child of myVorlagen named "Fuellzylinder";
			// if several children match, the last one wins. The copy is parented to the
			// neighbouring piece, moved to posLast, and its inner "Fuellzylinder" child is turned
			// about the vertical axis by winkelLast on top of its own rotation.
			if (bMerkerFuellzylinder && oRueckwaerts == false) {
				for (int j=0; j<myVorlagen.transform.childCount;j++) {
					GameObject go = myVorlagen.transform.GetChild(j).gameObject;
					if (go.name == "Fuellzylinder") myFuellzylinder = go;
				}
				GameObject newFuellzylinder = Instantiate(myFuellzylinder) as GameObject;
				GameObject parObjekt = null;
				
				// The neighbour is herkunftsSchiene when set, otherwise folgeSchiene; one of the
				// two is expected to be set at this point.
				if (herkunftsSchiene != null) parObjekt = herkunftsSchiene.Schiene;
				else parObjekt = folgeSchiene.Schiene;
				
				newFuellzylinder.transform.SetParent(parObjekt.transform, true);
				newFuellzylinder.transform.position = posLast;
				Transform fuellzylinder = newFuellzylinder.transform.Find("Fuellzylinder");
				fuellzylinder.localPosition = Vector3.zero;
				Quaternion rot = fuellzylinder.transform.rotation;
				fuellzylinder.transform.rotation = Quaternion.Euler(0, winkelLast , 0) * rot;
				newFuellzylinder.SetActive(true);
			}
	
			// The request is cleared whether or not a cylinder was made, so it applies to one call
			// only.
			bMerkerFuellzylinder = false;
			GO mg_es ;
			
			// Each branch instantiates mySchiene2 and its image mySchieneBildInst, parents the
			// piece to this object, places it at posLast and turns it. A Euler rotation multiplied
			// on the left acts in world space on top of the prefab's own rotation. Multiplying on
			// the right with Euler(180,0,0) flips the piece about its own X axis first.
			switch (i) {
			case schieneRichtung.geradeaus :
				bool bGeradeV = false;
				Quaternion rot;
				Vector3 rv, rv1;
				GameObject schieneG;
				int ii = 0 ;
				Vector3 posTest;
				
				// These two calls fetch the prefabs themselves, not instances, only to read their
				// lengths for the ray below; mySchiene2 is replaced by an instance afterwards.
				mySchiene2 = myStillstandsKamera.GetMySchieneGerade();
				schieneG = myStillstandsKamera.GetMySchieneGeradeV();
				// Unit direction of travel on the ground plane for heading winkelLast in degrees.
				// A heading of 0° gives (0,0,1) and 90° gives (1,0,0), which matches Unity's yaw
				// convention.
				rv1.x = Mathf.Sin (winkelLast*Mathf.PI/180) ;
				rv1.y = 0 ;
				rv1.z = Mathf.Cos (winkelLast*Mathf.PI/180) ;
				
				rv = rv1.normalized ;
				
				// The start index sets how many probing casts the loop may make. Normally there
				// are five (0 to 4). In debug mode iStatic sets the start, with 5 wrapped to 0, so
				// fewer casts are possible.
				if (bDebug) {
					ii = iStatic;
					if (ii == 5)
						ii = 0;
				} else ii = 0;
						
				posTest = posLast;
				// Probes forward from the open end up to the length of a straight plus a geradeV
				// piece plus 5 units. A hit on the neighbour the ray starts from is skipped by
				// moving the start one unit along rv and casting again. Any other hit marks that
				// the geradeV piece is used. With no hit the loop stops and a plain straight is
				// used. Example: a first cast from inside the herkunft piece hits that piece,
				// posTest moves by 1, and the second cast then hits the track ahead.
				for (; ii < 5; ii++) {
					if (Physics.Raycast(posTest, rv, out hitInfo2, mySchiene2.GetComponent<Schiene>().laengeSchiene 
					                    + schieneG.GetComponent<Schiene>().laengeSchiene + 5) ==false)
						break;
					if ((herkunftsSchiene != null 
					    && hitInfo2.collider.gameObject == herkunftsSchiene.Schiene)
					    || (herkunftsSchiene == null && folgeSchiene != null
					    && hitInfo2.collider.gameObject == folgeSchiene.Schiene))
						posTest += rv;
					else {
						bGeradeV = true;
						break;
					}
				}
				// Only a hit on an object tagged "Schiene" counts; anything else falls back to the
				// plain straight. hitInfo2 is a field and is read again in the joining step below.
				if (bGeradeV) if (hitInfo2.collider.gameObject.tag != "Schiene")
						bGeradeV = false ;
				if (bGeradeV) {
					mySchiene2 = Instantiate(myStillstandsKamera.GetMySchieneGeradeV()) as GameObject ;
					typSchiene = schieneTyp.geradeV ;
				}
				else {
					mySchiene2 = Instantiate(myStillstandsKamera.GetMySchieneGerade()) as GameObject ;
					typSchiene = schieneTyp.gerade ;
				}

				mySchieneBild = myStillstandsKamera.GetMySchieneGeradeBild();
				mySchieneBildInst = Instantiate(mySchieneBild) as GameObject ;
				// If the image instance has a GO component, it is linked to the new piece and
				// given the template's name so the two stay paired; every branch repeats this.
				mg_es = mySchieneBildInst.GetComponent<GO>();
				if (mg_es != null) {
					mg_es.myLinkGO = mySchiene2;
					mg_es.myBildName = mySchieneBild.name;
				}

				mySchiene2.transform.SetParent(this.gameObject.transform);
				myScript2 = mySchiene2.GetComponent<Schiene>();
				mySchiene2.transform.position = posLast ;
				rot = mySchiene2.transform.rotation ;
				// Laid backwards, the piece gets an extra 180° so it points back toward the open
				// end; further down it is shifted by its length so that its ende2 lands on
				// posLast.
				if (oRueckwaerts) {
					mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast + 180 , 0) * rot;
				}
				else
					mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast , 0) * rot;
				break;
			// Up and down share the straight prefab and differ only in the sign of the slope and
			// of posKorrektur.
			case schieneRichtung.hoch :
			case schieneRichtung.runter :
				mySchiene2 = Instantiate(myStillstandsKamera.GetMySchieneGerade()) as GameObject ;
				typSchiene = schieneTyp.gerade ;
				mySchieneBild = myStillstandsKamera.GetMySchieneGeradeBild();
				mySchieneBildInst = Instantiate(mySchieneBild) as GameObject ;
				mg_es = mySchieneBildInst.GetComponent<GO>();
				if (mg_es != null) {
					mg_es.myLinkGO = mySchiene2;
					mg_es.myBildName = mySchieneBild.name;
				}
				
				mySchiene2.transform.SetParent(this.gameObject.transform);
				
				myScript2 = mySchiene2.GetComponent<Schiene>();
				mySchiene2.transform.position = posLast ;
				rot = mySchiene2.transform.rotation ;
				
				// Uphill uses a negative pitch, because a negative Euler X angle in Unity tilts
				// the forward direction upward. Laid backwards, the pitch is negated because the
				// piece is also turned by 180°, which keeps the same real slope as seen from the
				// open end.
				if (i == schieneRichtung.hoch) {
					myScript2.neigung = -fWertNeigungStandard;
					if (oRueckwaerts)
						mySchiene2.transform.rotation = Quaternion.Euler(-myScript2.neigung, winkelLast + 180 , 0) * rot;
					else
						mySchiene2.transform.rotation = Quaternion.Euler(myScript2.neigung, winkelLast , 0) * rot;
					// posKorrektur is the height step applied at the joint when the slope changes;
					// its sign is chosen per direction here and applied after the switch.
					posKorrektur = posKorrekturGeradeaus ;
					
				}
				else {
					myScript2.neigung = fWertNeigungStandard;	
					if (oRueckwaerts)
						mySchiene2.transform.rotation = Quaternion.Euler(-myScript2.neigung, winkelLast + 180 , 0) * rot;
					else
						mySchiene2.transform.rotation = Quaternion.Euler(myScript2.neigung, winkelLast , 0) * rot;
					posKorrektur = -posKorrekturGeradeaus;
				}
				break;
			case schieneRichtung.nachRechts :
			case schieneRichtung.nachRechtsOben :
			case schieneRichtung.nachRechtsUnten :
				// bNachRechts records the bend side; its negation is passed to datenEintragen and
				// its value to CheckLichte below.
				typSchiene = schieneTyp.gebogen  ;
				mySchiene2 = Instantiate(myStillstandsKamera.GetMySchieneBogen()) as GameObject ;
				mySchieneBild = myStillstandsKamera.GetMySchieneBogenBild();
				mySchieneBildInst = Instantiate(mySchieneBild) as GameObject ;
				mg_es = mySchieneBildInst.GetComponent<GO>();
				if (mg_es != null) {
					mg_es.myLinkGO = mySchiene2;
					mg_es.myBildName = mySchieneBild.name;
				}
				
				mySchiene2.transform.SetParent(this.gameObject.transform);
				bNachRechts = true ;
				myScript2 = mySchiene2.GetComponent<Schiene>();
				mySchiene2.transform.position = posLast ;
				rot = mySchiene2.transform.rotation ;
				if (i == schieneRichtung.nachRechtsOben) {
					myScript2.neigung = -fWertNeigungStandard;
					// Backwards, the curve is first flipped about its own X axis. It is then yawed
					// by winkelLast + 180 + fWinkelbogen, because it is entered from its other
					// end, whose heading differs from the first end by the arc angle.
					if (oRueckwaerts)  {
						mySchiene2.transform.rotation *= Quaternion.Euler(180, 0, 0);
						rot = mySchiene2.transform.rotation ;
						mySchiene2.transform.rotation = Quaternion.Euler(-myScript2.neigung, winkelLast + 180 + fWinkelbogen, 0) * rot;
					}
					else {
						mySchiene2.transform.rotation = Quaternion.Euler(myScript2.neigung, winkelLast, 0) * rot;
					}
					posKorrektur = posKorrekturRechts;
				}
				else if (i == schieneRichtung.nachRechts) {
					if (oRueckwaerts)  {
						mySchiene2.transform.rotation *= Quaternion.Euler(180, 0, 0);
						rot = mySchiene2.transform.rotation ;
						mySchiene2.transform.rotation = Quaternion.Euler(0 ,  winkelLast + 180 + fWinkelbogen, 0) * rot;
						// In the flat backwards right curve, the image is also turned by 180° so
						// that it matches the flipped piece.
						rot = mySchieneBildInst.transform.rotation;
						mySchieneBildInst.transform.rotation = Quaternion.Euler(0, 180 , 0) * rot;
					}
					else
						mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast , 0) * rot;
				}
				else {
					myScript2.neigung = fWertNeigungStandard;
					if (oRueckwaerts)  {
						mySchiene2.transform.rotation *= Quaternion.Euler(180, 0, 0);
						rot = mySchiene2.transform.rotation ;
						mySchiene2.transform.rotation = Quaternion.Euler(-myScript2.neigung, winkelLast + 180 + fWinkelbogen, 0) * rot;
					}
					else {
						mySchiene2.transform.rotation = Quaternion.Euler(myScript2.neigung, winkelLast, 0) * rot;
					}
					posKorrektur = -posKorrekturRechts;;
				}
				break;
			case schieneRichtung.nachLinks :
			case schieneRichtung.nachLinksOben :
			case schieneRichtung.nachLinksUnten :
				// Left curves reuse the curve prefab mirrored. Forwards, the piece is flipped
				// about its own X axis and its image is turned by 180°. Backwards, it is not
				// flipped, and the yaw subtracts fWinkelbogen instead of adding it.
				typSchiene =  schieneTyp.gebogen ;
				mySchiene2 = Instantiate(myStillstandsKamera.GetMySchieneBogen()) as GameObject ;
				mySchieneBild = myStillstandsKamera.GetMySchieneBogenBild();
				mySchieneBildInst = Instantiate(mySchieneBild) as GameObject ;
				mg_es = mySchieneBildInst.GetComponent<GO>();
				if (mg_es != null) {
					mg_es.myLinkGO = mySchiene2;
					mg_es.myBildName = mySchieneBild.name;
				}
				
				mySchiene2.transform.SetParent(this.gameObject.transform);
				myScript2 = mySchiene2.GetComponent<Schiene>();
				mySchiene2.transform.position = posLast ;
				rot = mySchiene2.transform.rotation ;
				bNachRechts = false ;
				
				if (i == schieneRichtung.nachLinksOben) {
					myScript2.neigung = -fWertNeigungStandard;
					if (oRueckwaerts)  {
						mySchiene2.transform.rotation =  Quaternion.Euler(-myScript2.neigung,winkelLast + 180 - fWinkelbogen , 0) * rot;
					}
					else  {
						mySchiene2.transform.rotation *= Quaternion.Euler(180, 0, 0);
						rot = mySchiene2.transform.rotation ;
						mySchiene2.transform.rotation =  Quaternion.Euler(myScript2.neigung, winkelLast, 0) * rot ;
						rot = mySchieneBildInst.transform.rotation;
						mySchieneBildInst.transform.rotation = Quaternion.Euler(0, 180 , 0) * rot;
						
					}
					posKorrektur = posKorrekturLinks;
				}
				else if (i == schieneRichtung.nachLinks) {
					if (oRueckwaerts) {
						// winkelLast - 180 - fWinkelbogen equals winkelLast + 180 - fWinkelbogen
						// modulo 360, so this is the same heading as in the sloped backwards
						// cases.
						mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast - 180 - fWinkelbogen, 0) * rot;
					}
					else {
						mySchiene2.transform.rotation *= Quaternion.Euler(180, 0, 0);
						rot = mySchiene2.transform.rotation ;
						mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast , 0) * rot;
						rot = mySchieneBildInst.transform.rotation;
						mySchieneBildInst.transform.rotation = Quaternion.Euler(0, 180 , 0) * rot;
					}
				}
				else {
					myScript2.neigung = fWertNeigungStandard;
					if (oRueckwaerts)  {
						mySchiene2.transform.rotation =  Quaternion.Euler(-myScript2.neigung,winkelLast + 180 - fWinkelbogen , 0) * rot;
					}
					else {
						mySchiene2.transform.rotation *= Quaternion.Euler(180, 0, 0);
						rot = mySchiene2.transform.rotation ;
						mySchiene2.transform.rotation =  Quaternion.Euler(myScript2.neigung, winkelLast, 0) * rot ;
						rot = mySchieneBildInst.transform.rotation;
						mySchieneBildInst.transform.rotation = Quaternion.Euler(0, 180 , 0) * rot;
					}
					posKorrektur = -posKorrekturLinks;
				}	
				break;
			default:
				Debug.Log("noch nicht programmiert 1");
				break;
			}
			
			// The neighbour's slope decides the height step. If the new slope is larger, posLast
			// and the piece move by -posKorrektur; otherwise they move by +posKorrektur. Example:
			// from a flat neighbour (0), an uphill piece has neigung = -fWertNeigungStandard. If
			// that standard value is positive, the new slope is smaller, so both move by
			// +posKorrekturGeradeaus.
			float neigungAlt = 0;
			Schiene myScript22=null;
			if (herkunftsSchiene != null)
				myScript22 = herkunftsSchiene.Schiene.GetComponent<Schiene>();
			else
				myScript22 = folgeSchiene.Schiene.GetComponent<Schiene>();
			
			if (myScript22 != null)
				neigungAlt = myScript22.neigung;
			
			// posMerker keeps the open end as it was before the height step, so the failure paths
			// can put posLast back.
			Vector3 posMerker = posLast;
			if (neigungAlt != myScript2.neigung) {
				if (myScript2.neigung > neigungAlt) {
					posLast -= posKorrektur;
					mySchiene2.transform.position -= posKorrektur;
				}
				else {
					posLast += posKorrektur;
					mySchiene2.transform.position += posKorrektur;
				}
			}

			myScript2.artSchiene = schieneArt.Fortsetzung ;
			myScript2.orientierung = ori ;
			myScript2.ori1 = ori;
			myScript2.ori2 = ori;
			myScript2.rueckwaerts = oRueckwaerts ;
			
			// Backwards, the joint is the piece's ende2. A straight moves back by its length along
			// its own forward axis. A curve moves by its length along its right axis minus kQuer
			// times its length along forward. Forwards, the joint is ende1 and no shift is
			// applied.
			if (oRueckwaerts == true) {
				myScript2.ende2 = posLast;
				myScript2.winkel2 = justWinkel(winkelLast);
				if (myScript2.typSchiene == schieneTyp.gerade) {
					mySchiene2.transform.position -= mySchiene2.transform.forward *
						mySchiene2.GetComponent<Schiene>().laengeSchiene;
				}
				else if (myScript2.typSchiene == schieneTyp.gebogen) {
					mySchiene2.transform.position += mySchiene2.transform.right *
						mySchiene2.GetComponent<Schiene>().laengeSchiene 
							- kQuer * mySchiene2.transform.forward * mySchiene2.GetComponent<Schiene>().laengeSchiene;
				}
			}
			else {
				myScript2.ende1 = posLast;
				myScript2.winkel1 = justWinkel(winkelLast);
			}
			
			// myTrans marks the joint. It is moved there with the new piece's pitch and heading,
			// and the camera placements below are computed from it.
			myTrans.position = posLast ;
			myTrans.rotation = Quaternion.Euler(myScript2.neigung, winkelLast , 0);
			
			// The name joins this object's name from its 13th character on with the number the
			// piece will get if it is kept. Substring(12) throws if that name is shorter than 12
			// characters.
			mySchiene2.name = "Schiene"+this.gameObject.name.Substring(12) + (iNumFolgeschienen+1).ToString() ;
			
			
			// Check ob Platz für Schiene im offenen Ende
			
			gAbschluss = null;
			
			Schiene neueSchieneScript = mySchiene2.GetComponent<Schiene>();
			float lenNeueSchiene;
			// A geradeV piece is checked with its own length plus that of a plain straight, the
			// same combined length the probing ray used.
			if (neueSchieneScript.typSchiene == schieneTyp.geradeV)
				lenNeueSchiene = neueSchieneScript.laengeSchiene +  myStillstandsKamera.GetMySchieneGerade().GetComponent<Schiene>().laengeSchiene ;
			else 
				lenNeueSchiene = neueSchieneScript.laengeSchiene ;
			
			bool bHochrunter = false;
			// bHochrunter is true only for a positive slope; zero and negative slopes pass false.
			if (myScript2.neigung > 0) bHochrunter = true;
			// The result picks the outcome. A result of 1 means either that track was met
			// (gAbschluss set) or that the space is blocked (gAbschluss null). A result of 2 keeps
			// the piece without registering it. Any other value means the space is free and the
			// piece is appended as the new tip.
			int ipasst = CheckLichte(typSchiene, lenNeueSchiene, bNachRechts, ref gAbschluss, false, ref gAbschluss2, false, bHochrunter) ;
			SchienenStruct neueFolgeschiene1;
			Vector3 oEnde;
			Block.BlockSchiene bes;
			
			switch (ipasst) {
			case 1 :
				if (gAbschluss != null) {
					// myScript3 is the Schiene of the piece the ray hit. winkelLast is saved here
					// and restored if none of that piece's ends fits.
					myScript3 = hitInfo2.collider.gameObject.GetComponent<Schiene>();
					float winkelmerker = winkelLast;
					datenEintragen (!bNachRechts, false, false);
					float winkeltest = 0 ;
					Vector3 endetest = Vector3.zero;
					bool passt = false;
					// For plain track, the open ends are tried in the order ende1, ende2, ende3.
					// passts decides for each end and may adjust winkeltest. The first end that
					// fits stays in endetest.
					if (myScript3.typSchiene != schieneTyp.Weiche) {
					
						mySchienenStruct2 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  myScript3.iNumSchiene);});
					
						if (mySchienenStruct2.ende1 == endeTyp.offen) {
							winkeltest = myScript3.winkel1;
							endetest = myScript3.ende1;
							passt = passts(ref winkeltest, endetest);
						}
						
						if (mySchienenStruct2.ende2 == endeTyp.offen  && passt == false) {
							winkeltest = myScript3.winkel2;
							endetest = myScript3.ende2;
							passt = passts(ref winkeltest, endetest);
						}
						if (mySchienenStruct2.ende3 == endeTyp.offen  && passt == false) {
							winkeltest = myScript3.winkel3;
							endetest = myScript3.ende3;
							passt = passts(ref winkeltest, endetest);
						}	
						
						// From here the new piece is committed: it is numbered, entered in the
						// overview and framed by the camera 10 units above and behind the marker.
						// Its SchienenStruct gets both ends connected, because it bridges the gap.
						if (passt) {
							// hier kann die neue Schiene platziert werden	
							mySchiene2.SetActive(true);
							iNumFolgeschienen += 1 ;
							
							mySchiene2.GetComponent<Schiene>().iNumSchiene = iNumFolgeschienen ;
							eintragenUebersicht();
							
							myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10 - myTrans.forward.normalized * 10, myTrans.rotation);
							
							mySchienenStruct = new SchienenStruct();
							SchienenStruct SchieneOri = null;
							// Backwards, the existing neighbour lies ahead (Folgeschiene1) and the
							// hit track lies behind; forwards, it is the other way round.
							// SchieneOri remembers the neighbour for the joint update below.
							if (oRueckwaerts) {
								mySchienenStruct.Folgeschiene1 = folgeSchiene ;
								mySchienenStruct.Herkunftsschiene = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.Schiene == hitInfo2.collider.gameObject);});
								mySchienenStruct.legerichtung = legerichtung.rueckwaerts;
								SchieneOri = folgeSchiene;
							}
							else {
								mySchienenStruct.Herkunftsschiene = herkunftsSchiene ;
								mySchienenStruct.Folgeschiene1 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.Schiene == hitInfo2.collider.gameObject);});
								mySchienenStruct.legerichtung = legerichtung.vorwaerts;
								SchieneOri = herkunftsSchiene ;
							}
							mySchienenStruct.ende2 = endeTyp.anschluss ;
							mySchienenStruct.ende1 = endeTyp.anschluss ;
							mySchienenStruct.iNumSchiene = iNumFolgeschienen ;
							mySchienenStruct.SchieneBild = mySchieneBildInst;
							mySchienenStruct.emptySchiene = emptySchiene;
							mySchienenStruct.Schiene = mySchiene2 ;
							mySchienenliste.Add(mySchienenStruct);
							neueFolgeschiene1 = mySchienenStruct;
							
							Block.BlockSchiene neueBlockSchiene = new Block.BlockSchiene();
							neueBlockSchiene.mySchiene =  mySchiene2;
							// The block direction flag is the XOR of the piece's backwards flag
							// and its orientation, so it is set when exactly one of the two is
							// true.
							if (mySchiene2.GetComponent<Schiene>().rueckwaerts ^ mySchiene2.GetComponent<Schiene>().orientierung) 
								neueBlockSchiene.bSchieneBlockRueckwaerts = true;
							
							myBlockScript.myBlockSchienen.Add(neueBlockSchiene);
							// Only a piece laid forwards becomes the block's front.
							if (oRueckwaerts == false) myBlockScript.mySchieneVorne = mySchiene2;
							
							mySchiene2.GetComponent<Schiene>().myBlock = myBlock;
							
							// Schiene vor Schiene einpassen
							mySchienenStruct = SchieneOri;
							// The neighbour's end that touches the joint is marked connected and
							// linked to the new piece. An end counts as touching when its squared
							// distance is under 0.5, that is, closer than about 0.71 units. An
							// ende1 link goes through Herkunftsschiene, an ende2 link through
							// Folgeschiene1 and an ende3 link through Folgeschiene2. If no end is
							// close enough, only a message is shown.
							myScript3 = mySchienenStruct.Schiene.GetComponent<Schiene>();
							
							if (mySchienenStruct.ende1 == endeTyp.offen 
							    && (myScript3.ende1 - posLast).sqrMagnitude < 0.5f) {
								mySchienenStruct.ende1 = endeTyp.anschluss;							
								mySchienenStruct.Herkunftsschiene = 
									mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
							}
							else if (mySchienenStruct.ende2 == endeTyp.offen 
							         && (myScript3.ende2 - posLast).sqrMagnitude < 0.5f) {
								mySchienenStruct.ende2 = endeTyp.anschluss;							
								mySchienenStruct.Folgeschiene1 = mySchienenliste.Find(delegate (SchienenStruct x) { 
									return (x.iNumSchiene ==  iNumFolgeschienen);});
							}
							else if (mySchienenStruct.ende3 == endeTyp.offen 
							         && (myScript3.ende3 - posLast).sqrMagnitude < 0.5f) {
								mySchienenStruct.ende3 = endeTyp.anschluss;							
								mySchienenStruct.Folgeschiene2 = mySchienenliste.Find(delegate (SchienenStruct x) { 
									return (x.iNumSchiene ==  iNumFolgeschienen);});
							}
							else {
								myScript.MessageBox("Inkonsistenz Schienenliste");
							}
							
							// Schiene nach Schiene einpassen	
							
							mySchienenStruct = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.Schiene == hitInfo2.collider.gameObject);});
							// the end that fitted is joined: a piece's far end, or the open start of a first piece (closing a loop)
							if (endetest != mySchienenStruct.Schiene.GetComponent<Schiene>().ende1) {
								mySchienenStruct.ende2 = endeTyp.anschluss; 
								mySchienenStruct.Folgeschiene1 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
							}
							else {
								mySchienenStruct.ende1 = endeTyp.anschluss; 
								mySchienenStruct.Herkunftsschiene = mySchienenliste.Find(
									delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
							}
							
							
							// The hit piece's open-end entry is looked up by piece number only. It
							// is copied into geschlosseneEnden (created on first use) and removed
							// from offeneEnden.
							OffeneEndenStruct go = offeneEnden.Find(delegate (OffeneEndenStruct x) 
							                                        { return (x.nSchiene ==  mySchienenStruct.iNumSchiene) ;}) as
								OffeneEndenStruct;
							
							// A fill cylinder goes at the closed end only when the hit piece and
							// the new piece were laid in the same direction.
							if ((mySchienenStruct.legerichtung == legerichtung.vorwaerts) == (neueFolgeschiene1.legerichtung == legerichtung.vorwaerts)) {
								MachFuellzylinder(go.Ende, mySchiene2.gameObject);
							}
							
							if (geschlosseneEnden == null) {
								geschlosseneEnden = new List<GeschlosseneEndenStruct>{ 
									new GeschlosseneEndenStruct{Ende = go.Ende, 
											nSchiene = go.nSchiene,
											EndeOri = go.EndeOri, 
											nSchieneOri = go.nSchieneOri,
											numEnde = go.numEnde}  };
							}
							else {
								GeschlosseneEndenStruct ge = new GeschlosseneEndenStruct{Ende = go.Ende, 
									nSchiene = go.nSchiene,
									EndeOri = go.EndeOri, 
									nSchieneOri = go.nSchieneOri,
									numEnde = go.numEnde} ;
								geschlosseneEnden.Add(ge);
							}
							offeneEnden.Remove(go); 
							myScript.deActivate( "MenueSchieneFortsetzen");
							
							// With no open ends left, interactive use disables Unterbrechen and
							// enables Fertig.
							if (offeneEnden.Count == 0 && batch == false)
								myUnterbrechenButton.interactable = false;
							if (batch == false) {
								if (offeneEnden != null && offeneEnden.Count == 0)
									myFertigButton.interactable = true;
							}
							if (batch == false)
								myScript.MessageBox("Schiene angeschlossen");
							
							// Records this step for replay under the piece's name. It stores this
							// object's IDnet and an ID: 0 when interactive, or the stored "ID"
							// attribute when replaying. It also stores the direction, position and
							// rotation of the piece.
							int iStep = myBatchScript.beginStep(mySchiene2.name, 1, "Schiene");
							iDscript myIDscript = this.gameObject.GetComponent<iDscript>();
							myBatchScript.addParameter("IDnet", myIDscript.iD);
							if (batch == false)
								myBatchScript.storeIDscript(mySchiene2, iStep, 0);
							else {
								int iID = myBatchScript.getAttributInt("ID");
								myBatchScript.storeIDscript(mySchiene2, iStep, iID);
							}
							myBatchScript.addParameter("SchieneRichtung", i);
							myBatchScript.addParameter("Position", mySchiene2.transform.position);
							myBatchScript.addParameter("Rotation", mySchiene2.transform.rotation);
							
							// Schienen des eigenen Blocks in den Block der angeschlossenen Schiene übernehmen
							Block zielBlock = mySchienenStruct.Schiene.GetComponent<Schiene>().myBlock.GetComponent<Block>();
							// When the track that was hit belongs to another block, every piece of
							// the current block is moved into that block. The direction flag is inverted on the way. The
							// loop goes backwards, the old block is then destroyed, and the hit
							// track's block becomes the current block.
							if (zielBlock != myBlockScript) {
							for (int iBS = myBlockScript.myBlockSchienen.Count - 1; iBS >= 0; iBS--) {
								GameObject blockSchiene = myBlockScript.myBlockSchienen[iBS].mySchiene;
								blockSchiene.GetComponent<Schiene>().myBlock = zielBlock.gameObject;
								Block.BlockSchiene uebernommen = new Block.BlockSchiene();
								uebernommen.mySchiene = blockSchiene;
								uebernommen.bSchieneBlockRueckwaerts = !myBlockScript.myBlockSchienen[iBS].bSchieneBlockRueckwaerts;
								zielBlock.myBlockSchienen.Add(uebernommen);
							}
							// The target block's front is taken from the old block's rear piece.
							zielBlock.mySchieneVorne = myBlockScript.mySchieneHinten;
							Destroy(myBlock);
							myBlock = zielBlock.gameObject;
							myBlockScript = zielBlock;
							}
							
							bVorlaeufigAbgeschlossen = true ;
							
							// iNumSpitze points at the new piece. posLast gets the no-end marker,
							// so the next call first asks for an open end to be picked.
							iNumSpitze = iNumFolgeschienen;
							
							posLast = Vector3.negativeInfinity ;
							winkelLast = 0;
							
							if (batch) StartCoroutine(stepEndDelayed());
							batch=false;
							return;
						}
					}
					else {
						// For a switch the same end test runs, but iPasst remembers which end
						// fitted (1 to 3), so that the orientation flag of that end can be set.
						mySchienenStruct2 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  myScript3.iNumSchiene);});
						
						
						// check ob Weiche Ende2 auf neue Schiene passt					
						int iPasst = 0;	
						if (mySchienenStruct2.ende1 == endeTyp.offen) {
							winkeltest = myScript3.winkel1;
							endetest = myScript3.ende1;
							passt = passts(ref winkeltest, endetest);
							if (passt) iPasst = 1;
						}
						
						if (mySchienenStruct2.ende2 == endeTyp.offen  && passt == false) {
							winkeltest = myScript3.winkel2;
							endetest = myScript3.ende2;
							passt = passts(ref winkeltest, endetest);
							if (passt) iPasst = 2;
						}
						
						if (mySchienenStruct2.ende3 == endeTyp.offen  && passt == false) {
							winkeltest = myScript3.winkel3;
							endetest = myScript3.ende3;
							passt = passts(ref winkeltest, endetest);
							if (passt) iPasst = 3;
						}
						
						// For the fitting end, the switch's orientation flag is set: ori1 to ori
						// XOR oRueckwaerts, and ori2 or ori3 to the negation of ori, XOR
						// oRueckwaerts. A fill cylinder is made at that end when the flag is true
						// for ende1, or false for ende2 and ende3.
						if (passt) {
							// hier kann die neue Schiene platziert werden	
							
							switch (iPasst) 
							{case 1: 
									myScript3.ori1 = (ori ^ oRueckwaerts) ; 
									if (myScript3.ori1) MachFuellzylinder(myScript3.ende1, myScript3.gameObject);
									break;
								case 2: 
									myScript3.ori2 = (!ori ^ oRueckwaerts)	; 
									if (!myScript3.ori2) MachFuellzylinder(myScript3.ende2, myScript3.gameObject);
									break;
								case 3: 
									myScript3.ori3 = (!ori ^ oRueckwaerts)	; 
									if (!myScript3.ori3) MachFuellzylinder(myScript3.ende3, myScript3.gameObject);
									break;
								default: myScript.MessageBox("iPasst passt nicht");
									break;
							}
							
							mySchiene2.SetActive(true);
							iNumFolgeschienen += 1 ;
							
							// The name is rebuilt with the count that has just been incremented,
							// which gives the same number as the provisional name.
							mySchiene2.name = "Schiene"+this.gameObject.name.Substring(12) + iNumFolgeschienen.ToString() ;
							mySchiene2.GetComponent<Schiene>().iNumSchiene = iNumFolgeschienen ;
							eintragenUebersicht();
							
							myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10 - myTrans.forward.normalized * 10, myTrans.rotation);
							
							mySchienenStruct = new SchienenStruct();
							SchienenStruct SchienenOri = null;
							// The neighbour is herkunftsSchiene if set, otherwise folgeSchiene.
							// The hit switch becomes the other link, ahead or behind depending on
							// oRueckwaerts.
							if (herkunftsSchiene != null) {
								SchienenOri = herkunftsSchiene;
								if (oRueckwaerts) {
									mySchienenStruct.Folgeschiene1 = herkunftsSchiene ;
									mySchienenStruct.Herkunftsschiene = 
										mySchienenliste.Find(delegate (SchienenStruct x) { return (x.Schiene == hitInfo2.collider.gameObject);});
								}
								else {
									mySchienenStruct.Herkunftsschiene = herkunftsSchiene ;
									mySchienenStruct.Folgeschiene1 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.Schiene == hitInfo2.collider.gameObject);});
								}
							}
							else if (folgeSchiene!= null) {
								SchienenOri = folgeSchiene;
								if (oRueckwaerts) {
									mySchienenStruct.Folgeschiene1 = folgeSchiene ;
									mySchienenStruct.Herkunftsschiene = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.Schiene == hitInfo2.collider.gameObject);});
									mySchienenStruct.legerichtung = legerichtung.rueckwaerts;
								}
								else {
									mySchienenStruct.Herkunftsschiene = folgeSchiene ;
									mySchienenStruct.Folgeschiene1 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.Schiene == hitInfo2.collider.gameObject);});
									mySchienenStruct.legerichtung = legerichtung.vorwaerts;
								}
							}
							mySchienenStruct.ende2 = endeTyp.anschluss ;
							mySchienenStruct.ende1 = endeTyp.anschluss ;
							mySchienenStruct.iNumSchiene = iNumFolgeschienen ;
							mySchienenStruct.SchieneBild = mySchieneBildInst;
							mySchienenStruct.emptySchiene = emptySchiene;
							mySchienenStruct.Schiene = mySchiene2 ;
							mySchienenliste.Add(mySchienenStruct);
							
							bes = new Block.BlockSchiene();
							bes.mySchiene =  mySchiene2;
							if (mySchiene2.GetComponent<Schiene>().rueckwaerts ^ mySchiene2.GetComponent<Schiene>().orientierung) 
								bes.bSchieneBlockRueckwaerts = true;
							
							myBlockScript.myBlockSchienen.Add(bes); 
							// On this path the new piece becomes the block's front in both
							// directions.
							myBlockScript.mySchieneVorne = mySchiene2 ;
							
							mySchiene2.GetComponent<Schiene>().myBlock = myBlock ;
							
							// Schiene vor bzw. nach Schiene einpassen
							
							mySchienenStruct = SchienenOri;
							myScript3 = mySchienenStruct.Schiene.GetComponent<Schiene>();
							
							if (mySchienenStruct.ende1 == endeTyp.offen 
							    && (myScript3.ende1 - posLast).sqrMagnitude < 0.5f) {
								mySchienenStruct.ende1 = endeTyp.anschluss;							
								mySchienenStruct.Herkunftsschiene = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
							}
							else if (mySchienenStruct.ende2 == endeTyp.offen 
							         && (myScript3.ende2 - posLast).sqrMagnitude < 0.5f) {
								mySchienenStruct.ende2 = endeTyp.anschluss;							
								mySchienenStruct.Folgeschiene1 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
							}
							else if (mySchienenStruct.ende3 == endeTyp.offen 
							         && (myScript3.ende3 - posLast).sqrMagnitude < 0.5f) {
								mySchienenStruct.ende3 = endeTyp.anschluss;							
								mySchienenStruct.Folgeschiene2 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
							}
							else {
								myScript.MessageBox("Inkonsistenz Schienenliste");
							}
							// Nach Schiene einpassen
							
							
							myScript3 = mySchienenStruct2.Schiene.GetComponent<Schiene>();
							
							// oEnde is the new piece's far end, away from the joint at posLast:
							// ende1 when laid backwards, ende2 when laid forwards. The switch end
							// whose squared distance to it is under 0.5 is marked connected and
							// linked to the new piece.
							if (oRueckwaerts) oEnde = myScript2.ende1;
							else oEnde = myScript2.ende2;
							
							bool bgefunden = false;
							if (mySchienenStruct2.ende1 == endeTyp.offen  
							    && Vector3.SqrMagnitude(myScript3.ende1 - oEnde) < 0.5f) {
								mySchienenStruct2.ende1 = endeTyp.anschluss; 
								mySchienenStruct2.Herkunftsschiene = mySchienenliste.Find(
									delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
								bgefunden = true;
							}
							else if (mySchienenStruct2.ende2 == endeTyp.offen 
							         && Vector3.SqrMagnitude(myScript3.ende2 - oEnde) < 0.5f) {
								mySchienenStruct2.ende2 = endeTyp.anschluss; 
								mySchienenStruct2.Folgeschiene1 = mySchienenliste.Find(
									delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
								bgefunden = true;
							}
							else if (mySchienenStruct2.ende3 == endeTyp.offen 
							         && Vector3.SqrMagnitude(myScript3.ende3 - oEnde) < 0.5f) {
								mySchienenStruct2.ende3 = endeTyp.anschluss; 
								mySchienenStruct2.Folgeschiene2 = mySchienenliste.Find(
									delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
								bgefunden = true;
							}
							if (bgefunden == false) myScript.MessageBox("Inkonsistenz Schienenliste");
							
							
							// remove end
							OffeneEndenStruct gooff = offeneEnden.Find(delegate (OffeneEndenStruct x) 
							                               { return (x.nSchiene ==  mySchienenStruct2.iNumSchiene && (x.Ende - oEnde).magnitude < 1) ;}) as
								OffeneEndenStruct;
							
							if (geschlosseneEnden == null) {
								geschlosseneEnden = new List<GeschlosseneEndenStruct>{ 
									new GeschlosseneEndenStruct{Ende = oEnde, 
											nSchiene = gooff.nSchiene,
											EndeOri = gooff.EndeOri, 
											nSchieneOri = gooff.nSchieneOri,
											numEnde = gooff.numEnde}  };
							}
							else {
								GeschlosseneEndenStruct ge = new GeschlosseneEndenStruct{Ende = gooff.Ende, 
									nSchiene = gooff.nSchiene,
									EndeOri = gooff.EndeOri, 
									nSchieneOri = gooff.nSchieneOri,
									numEnde = gooff.numEnde} ;
								geschlosseneEnden.Add(ge);
							}
							
							CloseEnde (oEnde);
							
							myScript.deActivate( "MenueSchieneFortsetzen");

							// On this path Unterbrechen is disabled whenever no open end is left.
							if (offeneEnden.Count == 0) myUnterbrechenButton.interactable = false;
							if (offeneEnden != null) 
								if (offeneEnden.Count == 0 && batch == false) myFertigButton.interactable = true;
							if (bBatch==false)
								myScript.MessageBox("Schiene angeschlossen");
							
							bVorlaeufigAbgeschlossen = true ;
							
							int iStep = myBatchScript.beginStep(mySchiene2.name, 1, "Schiene");
							iDscript myIDscript = this.gameObject.GetComponent<iDscript>();
							myBatchScript.addParameter("IDnet", myIDscript.iD);
							if (batch == false)
								myBatchScript.storeIDscript(mySchiene2, iStep, 0);
							else {
								int iID = myBatchScript.getAttributInt("ID");
								myBatchScript.storeIDscript(mySchiene2, iStep, iID);
							}
							myBatchScript.addParameter("SchieneRichtung", i);
							myBatchScript.addParameter("Position", mySchiene2.transform.position);
							myBatchScript.addParameter("Rotation", mySchiene2.transform.rotation);
							
							iNumSpitze= iNumFolgeschienen ;
							
							posLast = Vector3.negativeInfinity ;
							winkelLast = 0 ;
							
							// While open ends remain, the most recently added one is selected
							// automatically. posLast becomes that end, winkelLast becomes that
							// end's heading plus 180° passed through justWinkel, and the owning
							// piece becomes the neighbour. Example: an open ende2 with winkel2 =
							// 90 gives winkelLast = justWinkel(270).
							if (offeneEnden.Count > 0) {
								OffeneEndenStruct oe = offeneEnden[offeneEnden.Count -1];
								SchienenStruct SN = mySchienenliste.Find(delegate (SchienenStruct el) { return (el.iNumSchiene ==  oe.nSchiene);}) ;
								Schiene myScr = SN.Schiene.GetComponent<Schiene>();
								posLast = oe.Ende ;
								// The ends are compared with ==, which Unity evaluates
								// approximately. An ende1 with ori1 false, or an ende2 or ende3
								// whose flag is true, is extended backwards from folgeSchiene.
								// Otherwise the end is extended forwards from herkunftsSchiene,
								// and a fill cylinder is requested for the next call. If no end
								// matches, winkelLast stays 0 and the neighbours are unchanged.
								if (myScr.ende1 == oe.Ende) {
									winkelLast = justWinkel (myScr.winkel1 + 180) ;
									if (myScr.ori1 == false) {
										herkunftsSchiene = null ;
										folgeSchiene = SN ;
										oRueckwaerts = true;	
									}
									else {
										folgeSchiene = null ;
										herkunftsSchiene = SN ;
										oRueckwaerts = false;	
										bMerkerFuellzylinder = true;
									}
								}
								else if (myScr.ende2 == oe.Ende) {
									winkelLast = justWinkel(myScr.winkel2 + 180) ;
									if (myScr.ori2 == false) {
										herkunftsSchiene = SN;
										folgeSchiene = null ;
										oRueckwaerts = false;	
										bMerkerFuellzylinder = true;
									}
									else {
										herkunftsSchiene = null ;
										folgeSchiene = SN ;
										oRueckwaerts = true;	
									}
								}
								else if (myScr.ende3 == oe.Ende) {
									winkelLast = justWinkel(myScr.winkel3 + 180) ;
									if (myScr.ori3 == false) {
										herkunftsSchiene = SN;
										folgeSchiene = null ;
										oRueckwaerts = false;	
										bMerkerFuellzylinder = true;
									}
									else {
										herkunftsSchiene = null;
										folgeSchiene = SN ;
										oRueckwaerts = true;	
									} 
								}
								// The marker and the camera (10 up, 20 back) move to the selected
								// end, and the menu is refreshed with that piece's image; the
								// Schienenabbild component is fetched once and then cached.
								myTrans.position = posLast ;
								myTrans.rotation = Quaternion.Euler(0, winkelLast , 0);
								myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10 - myTrans.forward.normalized * 20, myTrans.rotation);
								
								if (mySchienenabbild == null)
									mySchienenabbild = (Schienenabbild)transform.GetComponent<Schienenabbild>();
								mySchienenabbild.MenueAktualisieren(SN.SchieneBild);
							}
							
							
							if (batch) StartCoroutine(stepEndDelayed());
							batch=false;
							return;
						}
					}
					// Reached when track was hit but no open end fitted. The piece and its image
					// are destroyed and posLast and winkelLast are restored, so the open end stays
					// as it was.
					myScript.MessageBox("Schiene gefunden, aber Anschluss nicht möglich");
					Destroy(mySchiene2);
					Destroy (mySchieneBildInst);
					winkelLast = winkelmerker;
					posLast = posMerker;
					mySchiene2 = null;
					myScript2 = null;
					batch = false;
					return;
				}
				// With gAbschluss null the space is blocked. Only posLast needs restoring here,
				// because winkelLast was not changed on this path.
				myScript.MessageBox("Kein Platz für Schiene, Lichtraumprofil verletzt");
				posLast = posMerker;
				Destroy(mySchiene2);
				Destroy (mySchieneBildInst);
				mySchiene2 = null;
				myScript2 = null;
				batch = false;
				return;
			// The piece is shown but not numbered, not added to the track list and not recorded,
			// and posLast keeps any height step applied above.
			case 2 :
				
				mySchiene2.SetActive(true);
				batch=false;
				return;
			// Free space: the open end at posLast is closed, then the piece is shown, numbered and
			// renamed with its final number.
			default :
				// Empty Schiene einsetzen in posLast
			    CloseEnde (posLast);
			    
			    mySchiene2.SetActive(true);
			    iNumFolgeschienen += 1 ;
			    
			    mySchiene2.name = "Schiene"+this.gameObject.name.Substring(12) + iNumFolgeschienen.ToString() ;
				myScript2.iNumSchiene = iNumFolgeschienen ;

				// wenn ein neuer block geschaffen wird
				if (myBlockScript.bIsZwischenstueck) {
					
					// neuer Block erzeugen
					myBlock = Instantiate(myBlockTemplate) as GameObject;
					// The current block is an intermediate piece, so the new piece starts a block
					// of its own. The block is a copy of myBlockTemplate under myBlockDir,
					// numbered with the current iBlocknummer before it is incremented, and it
					// holds only this piece as both front and rear.
					myBlock.transform.SetParent(myBlockDir);
					myBlock.name = getBlocknummer();
					myBlockScript = myBlock.GetComponent<Block>();
					myBlockScript.iBlocknummer = iBlocknummer ++;
					
					Block.BlockSchiene bs = new Block.BlockSchiene();
					bs.mySchiene =  mySchiene2;
					if (mySchiene2.GetComponent<Schiene>().rueckwaerts ^ mySchiene2.GetComponent<Schiene>().orientierung) 
						bs.bSchieneBlockRueckwaerts = true;

					myBlockScript.myBlockSchienen = new List<Block.BlockSchiene>();
					myBlockScript.myBlockSchienen.Add(bs);
					myBlockScript.mySchieneVorne = mySchiene2 ;   // immer Vorne because Anfangsschiene
					myBlockScript.mySchieneHinten =  mySchiene2;
					myBlock.SetActive(true);
					
				}
				else {
					// prüfen, ob NeighbourSchiene zum Block gehört
					GameObject gorg = null;
					// The neighbour is folgeSchiene when set, otherwise herkunftsSchiene. Whether
					// it belongs to the current block is found by a linear search of the block's
					// pieces.
					if (folgeSchiene != null) gorg = folgeSchiene.Schiene;
					else gorg = herkunftsSchiene.Schiene;
					
					bool bIsBlockSchiene = false;
					foreach (Block.BlockSchiene bscheck in myBlockScript.myBlockSchienen) {
						if (bscheck.mySchiene == gorg) {
							bIsBlockSchiene = true;
							break;
						}
					}
					
					// A signal at the end laid from closes the block there: the new track starts the next one.
					if (bIsBlockSchiene && !(folgeSchiene != null ? folgeSchiene.bHasSignalRueckwaerts : herkunftsSchiene.bHasSignalVorwaerts)) {
						// The piece joins the current block and becomes its front; the rear stays
						// as it was.
						Block.BlockSchiene bs = new Block.BlockSchiene();
						bs.mySchiene =  mySchiene2;
						if (mySchiene2.GetComponent<Schiene>().rueckwaerts ^ mySchiene2.GetComponent<Schiene>().orientierung) 
							bs.bSchieneBlockRueckwaerts = true;
						myBlockScript.myBlockSchienen.Add(bs); 
						myBlockScript.mySchieneVorne = mySchiene2 ;
					}
					else {
						
						// neuer Block erzeugen
						myBlock = Instantiate(myBlockTemplate) as GameObject;
						myBlock.transform.SetParent(myBlockDir);
						myBlock.name = getBlocknummer();
						myBlockScript = myBlock.GetComponent<Block>();
						myBlockScript.iBlocknummer = iBlocknummer ++;
						
						Block.BlockSchiene bs = new Block.BlockSchiene();
						bs.mySchiene =  mySchiene2;
						if (mySchiene2.GetComponent<Schiene>().rueckwaerts ^ mySchiene2.GetComponent<Schiene>().orientierung) 
							bs.bSchieneBlockRueckwaerts = true;
						myBlockScript.myBlockSchienen = new List<Block.BlockSchiene>();
						myBlockScript.myBlockSchienen.Add(bs);
						myBlockScript.mySchieneVorne = mySchiene2 ;   // immer Vorne because Anfangsschiene
						myBlockScript.mySchieneHinten =  mySchiene2;
						myBlock.SetActive(true); 
					}
				}
				myScript2.myBlock = myBlock; 
				
				myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10 - myTrans.forward.normalized * 10, myTrans.rotation);
				// datenEintragen runs only after the piece is numbered, placed and assigned to its
				// block.
				datenEintragen (!bNachRechts, false, false) ;
				eintragenUebersicht();
				
				// The new entry has its joint end connected and its far end open. Forwards, ende1
				// is connected and ende2 is open; backwards, the reverse. In both branches the
				// first ende1 assignment is overwritten.
				mySchienenStruct = new SchienenStruct();
				mySchienenStruct.ende1 = endeTyp.anschluss;
				mySchienenStruct.iNumSchiene = iNumFolgeschienen;
				mySchienenStruct.SchieneBild = mySchieneBildInst;
				mySchienenStruct.emptySchiene = emptySchiene;
				
				if (oRueckwaerts) {
					mySchienenStruct.legerichtung = legerichtung.rueckwaerts;
					mySchienenStruct.Folgeschiene1 = folgeSchiene ;
					mySchienenStruct.ende2 = endeTyp.anschluss; 
					mySchienenStruct.ende1 = endeTyp.offen ;
				}
				else {
					mySchienenStruct.legerichtung = legerichtung.vorwaerts;
					mySchienenStruct.Herkunftsschiene = herkunftsSchiene ;
					mySchienenStruct.ende2 = endeTyp.offen ;
					mySchienenStruct.ende1 = endeTyp.anschluss; 
				}
				
				mySchienenStruct.Schiene = mySchiene2 ;
				
				mySchienenliste.Add(mySchienenStruct);
				
				// nach der Spitzenschiene suchen
				
				if (!oRueckwaerts) { // wenn vorwärts 
					
					// The neighbour's end within the squared distance 0.5 of posLast is linked to
					// the new piece. Without a herkunftsSchiene, the current tip (iNumSpitze) is
					// used instead. A joint on ende3 also calls CloseEnde for that end.
					if (herkunftsSchiene == null) { 
						mySchienenStruct = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumSpitze);});
						myScript3 = mySchienenStruct.Schiene.GetComponent<Schiene>();
					}
					else {
						mySchienenStruct  = herkunftsSchiene ; 
						myScript3 = herkunftsSchiene.Schiene.GetComponent<Schiene>();
					}
					
					if (mySchienenStruct.ende1 == endeTyp.offen 
					    && (myScript3.ende1 - posLast).sqrMagnitude < 0.5f) {
						mySchienenStruct.ende1 = endeTyp.anschluss;							
						mySchienenStruct.Herkunftsschiene = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
					}
					else if (mySchienenStruct.ende2 == endeTyp.offen 
					         && (myScript3.ende2 - posLast).sqrMagnitude < 0.5f) {
						mySchienenStruct.ende2 = endeTyp.anschluss;							
						mySchienenStruct.Folgeschiene1 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
					}
					else if (mySchienenStruct.ende3 == endeTyp.offen 
					         && (myScript3.ende3 - posLast).sqrMagnitude < 0.5f) {
						mySchienenStruct.ende3 = endeTyp.anschluss;							
						mySchienenStruct.Folgeschiene2 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
						CloseEnde (myScript3.ende3);
					}
					else {
						myScript.MessageBox("Inkonsistenz Schienenliste");
					}
				}
				else {			// oRueckwaerts
					
					// The same for backwards laying: folgeSchiene is the neighbour, or the current
					// tip when it is unset.
					if (folgeSchiene == null) { 
						mySchienenStruct = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumSpitze);});
						myScript3 = mySchienenStruct.Schiene.GetComponent<Schiene>();
					}
					else {
						mySchienenStruct  =  folgeSchiene ; 
						myScript3 = folgeSchiene.Schiene.GetComponent<Schiene>();
					}
					
					if (mySchienenStruct.ende1 == endeTyp.offen 
					    && (myScript3.ende1 - posLast).sqrMagnitude < 0.5f) {
						mySchienenStruct.ende1 = endeTyp.anschluss;							
						mySchienenStruct.Herkunftsschiene = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
					}
					else if (mySchienenStruct.ende2 == endeTyp.offen 
					         && (myScript3.ende2 - posLast).sqrMagnitude < 0.5f) {
						mySchienenStruct.ende2 = endeTyp.anschluss;							
						mySchienenStruct.Folgeschiene1 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
					}
					else if (mySchienenStruct.ende3 == endeTyp.offen 
					         && (myScript3.ende3 - posLast).sqrMagnitude < 0.5f) {
						mySchienenStruct.ende3 = endeTyp.anschluss;							
						mySchienenStruct.Folgeschiene2 = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumFolgeschienen);});
						CloseEnde (myScript3.ende3);
					}
					else {
						myScript.MessageBox("Inkonsistenz Schienenliste");
					}
				}

				// Records the step for replay, with the same parameters as on the joining paths.
				int iStepEnde = myBatchScript.beginStep(mySchiene2.name, 1, "Schiene");
				iDscript myIDscriptEnde = this.gameObject.GetComponent<iDscript>();
				myBatchScript.addParameter("IDnet", myIDscriptEnde.iD);
				if (batch == false)
					myBatchScript.storeIDscript(mySchiene2, iStepEnde, 0);
				else {
					int iIDEnde = myBatchScript.getAttributInt("ID");
					myBatchScript.storeIDscript(mySchiene2, iStepEnde, iIDEnde);
				}
				myBatchScript.addParameter("SchieneRichtung", i);
				myBatchScript.addParameter("Position", mySchiene2.transform.position);
				myBatchScript.addParameter("Rotation", mySchiene2.transform.rotation);
				    
				// The new piece becomes the tip. posLast moves to its open far end, and the piece
				// becomes herkunftsSchiene (forwards) or folgeSchiene (backwards), so the next
				// call in the same direction continues the chain. Example: laying forwards three
				// times puts ende1 of each new piece on ende2 of the piece before it.
				iNumSpitze= iNumFolgeschienen ;
				if (oRueckwaerts) posLast = myScript2.ende1 ;
				else posLast = myScript2.ende2 ;
				
				if (oRueckwaerts == false) {
					herkunftsSchiene = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumSpitze);});
					folgeSchiene = null ; 
				}
				else  {
					folgeSchiene  = mySchienenliste.Find(delegate (SchienenStruct x) { return (x.iNumSchiene ==  iNumSpitze);});
					herkunftsSchiene = null;
				}
				
				// In batch mode the step is finished through the coroutine; the flag is cleared
				// for the next call.
				if (batch) StartCoroutine(stepEndDelayed());
				batch=false;
				return;
			}
		}
	}
}
