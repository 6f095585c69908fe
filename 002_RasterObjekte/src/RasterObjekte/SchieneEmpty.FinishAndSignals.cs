using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RasterObjekte
{
// Erstellt Weichen, Prellböcke und Signale am Ende eines Schienenstücks
public partial class SchieneEmpty : MonoBehaviour
{
	public void OnButtonAbschließenPressed(bool bBatch) // hier wurde gerade auf Abschließen geklickt
	{
		batch = bBatch;
		// The templates are looked up by name. If a name is missing, the matching field keeps its
		// earlier value.
		GameObject myVorlagen = GameObject.Find("Vorlagen");
		for (int i=0;i<myVorlagen.transform.childCount;i++)
		{
			GameObject myData = myVorlagen.transform.GetChild(i).gameObject;
			if (myData.name=="SchienePrellbock")
				myPrellbock=myData;
			if (myData.name=="SchienePrellbockMenue")
				myPrellbockBild=myData;
			if (myData.name=="Fuellzylinder")
				myFuellzylinder=myData;
		}
		// In batch replay, the position and angle come from the recorded step instead of the
		// current editing state.
		if (bBatch)
		{
			posLast=myBatchScript.getPosition();
			winkelLast=myBatchScript.getParameterFloat("WinkelLast");
		}
		myBatchScript.setBasis();
		int i0=myBatchScript.beginStep("Abschliessen",1,"Abschliessen");
		iDscript myiDscript1=gameObject.GetComponent<iDscript>();
		myBatchScript.addParameter("IDnet",myiDscript1.iD);
		myBatchScript.addParameter("Position",posLast);
		myBatchScript.addParameter("WinkelLast",winkelLast);
		// Resetting the base to this step keeps the steps recorded by the following calls attached
		// to this closing step during replay.
		myBatchScript.setBasis(i0);  // auf den Schritt zurücksetzen, bis zu dem das aktuelle Schienenstück wirken darf, die folgenden werden automatisch in den BatchSchritt-Stapel eingetragen
		CloseEnde(posLast);  // Anschlussende geschlossen
		if (iNumFolgeschienen==0)
		{  // diese Schiene hat die Schienenstruktur noch nicht „betreten“ = 0 Folgeschienen
			if (!oRueckwaerts)
			{
				herkunftsSchiene=mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
				folgeSchiene=null;
			}
			else
			{
				folgeSchiene=mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
				herkunftsSchiene=null;
			}
			if (mySchieneScript.typSchiene!=schieneTyp.Prellbock)
			{  // ist die abhängige Schiene ein Prellbock, brauche ich keinen neuen auf die Welt zu bringen
				PrellbockSetzen(oRueckwaerts);
				if (oRueckwaerts)
				{
					GameObject myFuellzylinder2=Instantiate(myFuellzylinder);
					myFuellzylinder2.transform.position=posLast;  // Zylinder an die Stelle des offenen Endes gesetzt
					Transform myFuellInst=myFuellzylinder2.transform.Find("Fuellzylinder");
					myFuellInst.localPosition=Vector3.zero;
					Quaternion qStart=myFuellInst.transform.rotation;
					myFuellInst.transform.rotation = Quaternion.Euler(0,winkelLast,0)*qStart;
					if (mySchiene2==null)
						myFuellzylinder2.transform.SetParent(mySchieneScript.transform,true);
					else
						myFuellzylinder2.transform.SetParent(mySchiene2.transform,true);  // an der neuen Position entstanden, eingeklinkt und angezeigt
					myFuellzylinder2.SetActive(true);
				}
			}
		}
		else if (!bVorlaeufigAbgeschlossen)
		{
			myScript2=mySchienenliste.Find(x => x.iNumSchiene==iNumSpitze).Schiene.GetComponent<Schiene>();

			bool myNachStart=false;
			if (!oRueckwaerts)
			{
				folgeSchiene=null;
				herkunftsSchiene=mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
				// The open end must lie within 0.5 squared units of the last position, so within
				// about 0.71 units. If no end matches, the buffer stop is skipped and only a
				// message is shown.
				if (herkunftsSchiene.ende1==endeTyp.offen && (myScript2.ende1-posLast).sqrMagnitude<0.5f)
					myNachStart=true;
				else if (herkunftsSchiene.ende2==endeTyp.offen && (myScript2.ende2-posLast).sqrMagnitude<0.5f)
					myNachStart=true;
				// für den Fall, dass getrennte Schienenteile und dann erst das offene Ende in diese Struktur kommt
				else if (herkunftsSchiene.ende3==endeTyp.offen && (myScript2.ende3-posLast).sqrMagnitude<0.5f)
					myNachStart=true;
				else //ansonsten kann ich diese Schiene hier nicht an die richtige Stelle setzen
					myScript.MessageBox("Inkonsistenz beim Abschließen");
			}
			else
			{
				herkunftsSchiene=null;
				folgeSchiene=mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
				if (folgeSchiene.ende1==endeTyp.offen && (myScript2.ende1-posLast).sqrMagnitude<0.5f)
					myNachStart=true;
				else if (folgeSchiene.ende2==endeTyp.offen && (myScript2.ende2-posLast).sqrMagnitude<0.5f)
					myNachStart=true;
				// für den Fall, dass getrennte Schienenteile und dann erst das offene Ende in diese Struktur kommt
				else if (folgeSchiene.ende3==endeTyp.offen && (myScript2.ende3-posLast).sqrMagnitude<0.5f)
					myNachStart=true;
				else //ansonsten kann ich diese Schiene hier nicht an die richtige Stelle setzen
					myScript.MessageBox("Inkonsistenz beim Abschließen");
			}
			if (myNachStart==true&&myScript2.typSchiene!=schieneTyp.Prellbock)
			{
				PrellbockSetzen(oRueckwaerts);
				if (oRueckwaerts)
				{
					GameObject myFuellzylinder2=Instantiate(myFuellzylinder);
					myFuellzylinder2.transform.position=posLast;  // Zylinder an die Stelle des offenen Endes gesetzt
					Transform myFuellInst=myFuellzylinder2.transform.Find("Fuellzylinder");
					myFuellInst.localPosition=Vector3.zero;
					Quaternion qStart=myFuellInst.transform.rotation;
					myFuellInst.transform.rotation = Quaternion.Euler(0,winkelLast,0)*qStart;
					if (mySchiene2==null)
						myFuellzylinder2.transform.SetParent(mySchieneScript.transform,true);
					else
						myFuellzylinder2.transform.SetParent(mySchiene2.transform,true);  // an der neuen Position entstanden, eingeklinkt und angezeigt
					myFuellzylinder2.SetActive(true);
				}
			}
		}


		// Entries are taken from the end of the list, and each one is removed once its rail is
		// found. An entry whose rail number is missing from the rail list is dropped.
		while (offeneEnden.Count>0)  // hier sind die offenen Enden als Structures gespeichert, die bei Unterbrechung und Start ohne Anschluss entstehen.
		{
			if (!mySchienenliste.Exists(x => x.iNumSchiene == offeneEnden[offeneEnden.Count-1].nSchiene)) { offeneEnden.RemoveAt(offeneEnden.Count-1); continue; }
			foreach(SchienenStruct mySchienenStruct in mySchienenliste) // die letzte Structure ist gefunden
			{
				if (offeneEnden[offeneEnden.Count-1].nSchiene==mySchienenStruct.iNumSchiene)
				{
					myScript3=mySchienenStruct.Schiene.GetComponent<Schiene>();
					if (mySchienenStruct.ende1==endeTyp.offen) // Ende1 ist offen geblieben, dort gehört ein Prellbock hin
					{

						// The stored angle points along the rail away from this end. Adding 180
						// turns the buffer stop to face back into the track. Example: winkel1 = 30
						// gives 210 before justWinkel is applied.
						winkelLast = justWinkel(myScript3.winkel1 + 180);  // zeigt in die alte Schiene, daher 180
						posLast = myScript3.ende1;
						folgeSchiene=mySchienenliste.Find(x => x.iNumSchiene == mySchienenStruct.iNumSchiene);
						herkunftsSchiene=null;
						PrellbockSetzen(true);  // in Schienenrichtung setzen
					}
					else if (mySchienenStruct.ende2==endeTyp.offen)
					{
						winkelLast = justWinkel(myScript3.winkel2 + 180);
						posLast = myScript3.ende2;
						herkunftsSchiene=mySchienenliste.Find(x => x.iNumSchiene == mySchienenStruct.iNumSchiene);
						folgeSchiene=null;
						PrellbockSetzen(false);  // gegen die Schiene
					}
					else if (mySchienenStruct.ende3==endeTyp.offen)
					{
						winkelLast = justWinkel(myScript3.winkel3 + 180);
						posLast = myScript3.ende3;
						// For a third end, the ori3 flag alone decides whether the buffer stop
						// counts as following or originating, and so which side it is placed on.
						bool ori2 = myScript3.ori3;
						if (ori2==true)
						{
							folgeSchiene=mySchienenliste.Find(x => x.iNumSchiene == mySchienenStruct.iNumSchiene);
							herkunftsSchiene=null;
							PrellbockSetzen(true);  // in Schienenrichtung
						}
						else
						{
							herkunftsSchiene=mySchienenliste.Find(x => x.iNumSchiene == mySchienenStruct.iNumSchiene);
							folgeSchiene=null;
							PrellbockSetzen(false); // gegen die Schiene
						}
					}
					else
						myScript.MessageBox("offenes Ende fehlt in Schienenstruktur beim Abschließen");
					// A filler cylinder is only needed where the stop is set with the rail
					// direction. The backward case of ende2 gets none.
					if (folgeSchiene!=null)
					{
						GameObject myFuellzylinder2=Instantiate(myFuellzylinder);
						myFuellzylinder2.transform.position=posLast;  // Zylinder an die Stelle des offenen Endes gesetzt
						Transform myFuellInst=myFuellzylinder2.transform.Find("Fuellzylinder");
						myFuellInst.localPosition=Vector3.zero;
						Quaternion qStart=myFuellInst.transform.rotation;
						myFuellInst.transform.rotation = Quaternion.Euler(0,winkelLast,0)*qStart;
						if (mySchiene2==null)
							myFuellzylinder2.transform.SetParent(mySchieneScript.transform,true);
						else
							myFuellzylinder2.transform.SetParent(mySchiene2.transform,true);  // an der neuen Position entstanden, eingeklinkt und angezeigt
						myFuellzylinder2.SetActive(true);
					}

					offeneEnden.RemoveAt(offeneEnden.Count-1);  // wieder eins weg und wenn alle weg sind über die Bedingung der While-Schleife raus
					break;
				}
			}
			myFocusActive=false;
		}
		// This uses the struct of the buffer stop laid last, not a loop variable. Its entry is
		// removed if present, and nothing happens otherwise.
		OffeneEndenStruct myStructure=offeneEnden.Find(x => x.nSchiene==mySchienenStruct.iNumSchiene);
		offeneEnden.Remove(myStructure);

		if (!bBatch)
		{
			myUnterbrechenButton.interactable=false;
			myFertigButton.interactable=true;
			MenueSchieneMehrAushaengen();
		}
		bAbgeschlossen=true;
		batch=false;
		if (mySignalRueckwaertsButton!=null)
		{
			mySignalRueckwaertsButton.interactable=false;
			mySignalVorwaertsButton.interactable=false;
		}
		// Ending the step is deferred to a coroutine, so objects created in this frame are active
		// before the step closes.
		StartCoroutine(stepEndDelayed());
	}

	void PrellbockSetzen(bool rueckwaerts) // setzt einen Prellbock an das offene Ende der Schienenstruktur
	{
		if (mySignalRueckwaertsButton!=null)
		{
			mySignalRueckwaertsButton.enabled=false;
			mySignalVorwaertsButton.enabled=false;
		}
		mySchiene2 = Instantiate(myPrellbock);
		typSchiene=schieneTyp.Prellbock;
		mySchieneBildInst = Instantiate(myPrellbockBild);  // Schienenbild in der Schienenabbildung
		GO myGOScript = mySchieneBildInst.GetComponent<GO>();
		if (myGOScript!=null)
		{
			myGOScript.myLinkGO=mySchiene2;
			myGOScript.myBildName=myPrellbockBild.name;
		}
		mySchiene2.transform.SetParent(gameObject.transform);
		myScript2=mySchiene2.GetComponent<Schiene>();
		mySchiene2.transform.position=posLast;
		myScript2.rueckwaerts=rueckwaerts;
		myScript2.orientierung=ori;
		myScript2.ori1=ori;
		myScript2.ori2=ori;
		Quaternion qStart=mySchiene2.transform.rotation;
		mySchiene2.transform.rotation = Quaternion.Euler(0,winkelLast,0)*qStart;
		myScript2.artSchiene=schieneArt.Fortsetzung; // da hier ein Prellbock ist als Anschlusspunkt, heißt die Schiene, die er bildet, Fortsetzung.
		// The slope of the neighbouring rail decides whether posKorrektur is subtracted or added.
		// A flat neighbour leaves the position as it is.
		float myNeigung=0;
		Schiene myScriptSchiene = null;
		if (herkunftsSchiene!=null)		// die angrenzende Schiene trägt die Neigung
			myScriptSchiene=herkunftsSchiene.Schiene.GetComponent<Schiene>();
		else
			myScriptSchiene=folgeSchiene.Schiene.GetComponent<Schiene>();
		if (myScriptSchiene!=null)
			myNeigung=myScriptSchiene.neigung;
		// Korrektur mit der Neigung
		if (myNeigung!=0)
		{
			if (myNeigung<0) // abwärts
			{
				posLast=posLast-posKorrektur;
				mySchiene2.transform.position=mySchiene2.transform.position-posKorrektur;
			}
			else
			{
				posLast=posLast+posKorrektur;
				mySchiene2.transform.position=mySchiene2.transform.position+posKorrektur;
			}
		}
		if (rueckwaerts) // Prellbock schließt an Ende2 der Schiene an
		{
			myScript2.ende2=posLast;
			myScript2.winkel2=winkelLast;
		}
		else
		{
			myScript2.ende1=posLast;
			myScript2.winkel1=winkelLast;
		}
		myTrans.position = posLast;
		myTrans.rotation = Quaternion.Euler(0,winkelLast,0);
		if (batch)
			myStillstandsKamera.setCameraPosition(myTrans.position + 10 * Vector3.up - 5 * myTrans.forward.normalized, myTrans.rotation); // Kamera hinter die erstellte Schiene setzen
		// This is a temporary name used while the clearance check runs. After a successful check
		// it is replaced by the final number.
		mySchiene2.name="Schiene"+gameObject.name.Substring(12)+iNumFolgeschienen.ToString()+1;
		gAbschluss=null;
		// On a clearance violation, both new objects are destroyed and the counters and rail list
		// stay unchanged. The caller still continues with the filler cylinder, if any, and with
		// closing.
		if (CheckLichte(typSchiene,myScript2.laengeSchiene,bNachRechts,ref gAbschluss,false,ref gAbschluss2,false,false)==1) //Prellbock Abstand
		{
			myScript.MessageBox("Kein Platz für Prellbock, Lichtraumprofil verletzt");
			Destroy (mySchieneBildInst);
			Destroy(mySchiene2);
			mySchiene2=null;
			myScript2=null;
			return;
		}
		mySchiene2.SetActive(true);
		// The number is raised only after a successful check, so a rejected buffer stop uses up no
		// rail number.
		iNumFolgeschienen=iNumFolgeschienen+1; // zeigt auf die erstellte Schiene
		iNumSpitze=iNumFolgeschienen;
		mySchiene2.name="Schiene"+gameObject.name.Substring(12)+iNumFolgeschienen.ToString();
		myScript2.iNumSchiene = iNumFolgeschienen;
		eintragenUebersicht(schieneTyp.Prellbock,false,myScript2.rueckwaerts,false);
		mySchienenStruct=new SchienenStruct();
		myScript2.orientierung=ori;
		if (rueckwaerts)
		{
			mySchienenStruct.legerichtung=legerichtung.rueckwaerts;
			mySchienenStruct.ende2=endeTyp.anschluss;
			mySchienenStruct.ende1=endeTyp.geblockt;
		}
		else
		{
			mySchienenStruct.legerichtung=legerichtung.vorwaerts;
			mySchienenStruct.ende1=endeTyp.anschluss;
			mySchienenStruct.ende2=endeTyp.geblockt;
		}
		mySchienenStruct.iNumSchiene=iNumFolgeschienen; // innerhalb der Schienenstruktur
		mySchienenStruct.SchieneBild=mySchieneBildInst;
		if (rueckwaerts)
		{
			mySchienenStruct.ende2=endeTyp.anschluss;
			mySchienenStruct.Folgeschiene1=folgeSchiene;
			mySchienenStruct2=mySchienenliste.Find(x => x.iNumSchiene == folgeSchiene.iNumSchiene);
			myScript3=folgeSchiene.Schiene.GetComponent<Schiene>();
			mySchienenStruct.ende1=endeTyp.geblockt;
			// herkunftsschiene ist immer null
		}
		else
		{
			mySchienenStruct.ende1=endeTyp.anschluss;
			mySchienenStruct.Herkunftsschiene=herkunftsSchiene;
			mySchienenStruct2=mySchienenliste.Find(x => x.iNumSchiene == herkunftsSchiene.iNumSchiene);
			myScript3=herkunftsSchiene.Schiene.GetComponent<Schiene>();
			mySchienenStruct.ende2=endeTyp.geblockt;
			// folgeschiene ist immer null
		}
		mySchienenStruct.emptySchiene=emptySchiene;
		mySchienenStruct.Schiene=mySchiene2;
		mySchienenliste.Add(mySchienenStruct);
		myBlock=myScript3.myBlock;
		myBlockScript=myBlock.GetComponent<Block>();
		Block.BlockSchiene myBlockSchieneInst = new Block.BlockSchiene();
		myBlockSchieneInst.mySchiene = mySchiene2;
		// Parity rule: a rail laid backwards on a forward orientation, or forwards on a reversed
		// one, runs against the block order, so the block entry is flagged reversed.
		if ((mySchiene2.GetComponent<Schiene>().rueckwaerts ^ mySchiene2.GetComponent<Schiene>().orientierung) == true)
		{
			myBlockSchieneInst.bSchieneBlockRueckwaerts = true; // dann ist der Block umgekehrt einsortiert.
		}
		// The stop joins the block on the side where its neighbour is the block's end rail. That
		// side decides whether it is inserted at the front of the list or appended.
		if (myScriptSchiene.gameObject == myBlockScript.mySchieneHinten) // vorne angeklinkt
		{
			myBlockScript.mySchieneHinten = mySchiene2;
			myBlockScript.myBlockSchienen.Insert(0, myBlockSchieneInst);
		}
		else // wird hinten eingebaut
		{
			myBlockScript.mySchieneVorne = mySchiene2;
			myBlockScript.myBlockSchienen.Add(myBlockSchieneInst);
		}
		mySchiene2.GetComponent<Schiene>().myBlock = myBlock;

		// The connection below requires a neighbour. Without one, nothing is recorded as a batch
		// step either.
		if (herkunftsSchiene==null && folgeSchiene==null)
			return;

		// das passende offene Ende der Nachbarschiene mit dem Prellbock verbinden
		if (mySchienenStruct2.ende1==endeTyp.offen && (myScript3.ende1-posLast).sqrMagnitude<0.5f)
		{
			mySchienenStruct2.ende1=endeTyp.anschluss;
			mySchienenStruct2.Herkunftsschiene=mySchienenStruct;
		}
		else if (mySchienenStruct2.ende2==endeTyp.offen && (myScript3.ende2-posLast).sqrMagnitude<0.5f)
		{
			mySchienenStruct2.ende2=endeTyp.anschluss;
			mySchienenStruct2.Folgeschiene1=mySchienenStruct;
		}
		else if (mySchienenStruct2.ende3==endeTyp.offen && (myScript3.ende3-posLast).sqrMagnitude<0.5f)
		{
			mySchienenStruct2.ende3=endeTyp.anschluss;
			mySchienenStruct2.Folgeschiene2=mySchienenStruct;
			// Of the three ends, only the third end updates the script reference here.
			myScript3=mySchienenStruct2.Schiene.GetComponent<Schiene>();
		}
		else
			myScript.MessageBox("Inkonsistenz beim Abschließen");

		// The step is only recorded after the neighbour has been connected, so replay sees a
		// complete link.
		int myBatchStep=myBatchScript.beginStep(mySchiene2.name,2,"Prellbock");
		myBatchScript.addParameter("Ori",ori);
		myBatchScript.storeIDscript(mySchiene2,myBatchStep,0);
	}

	void OnButtonWeicheLinksPressed()
	{
		if (oRueckwaerts)
		{
			// For backward laying, the orientation is inverted so the switch points the same way
			// as for forward laying. The R variants below use the opposite mapping.
			WeicheSetzen(true, oRueckwaerts, !ori, false, false);
		}
		else
		{
			WeicheSetzen(true, oRueckwaerts, ori, false, false);
		}
	}

	void OnButtonWeicheRechtsPressed()
	{
		if (oRueckwaerts)
		{
			WeicheSetzen(false, oRueckwaerts, !ori, false, false);
		}
		else
		{
			WeicheSetzen(false, oRueckwaerts, ori, false, false);
		}
	}
	void OnButtonWeicheLinksRPressed()
	{
		if (oRueckwaerts)
		{
			WeicheSetzen(true, oRueckwaerts, ori, false, false);
		}
		else
		{
			WeicheSetzen(true, oRueckwaerts, !ori, false, false);
		}
	}

	void OnButtonWeicheRechtsRPressed()
	{
		if (oRueckwaerts)
		{
			WeicheSetzen(false, oRueckwaerts, ori, false, false);
		}
		else
		{
			WeicheSetzen(false, oRueckwaerts, !ori, false, false);
		}
	}

	void OnButtonWeicheKLinksPressed()
	{
		// Variants with a trailing K always pass orientation true and the last flag set, whatever
		// ori is.
		WeicheSetzen(true, oRueckwaerts, true, false, true);
	}

	void OnButtonWeicheKRechtsPressed()
	{
		WeicheSetzen(false, oRueckwaerts, true, false, true);
	}
	void OnButtonSignalRueckwaertsPressed()
	{
		SignalAnlegen(false);
	}
	void OnButtonSignalVorwaertsPressed()
	{
		SignalAnlegen(true);
	}
	void SignalAnlegen(bool vorwaerts)
	{
		// The change check only applies to interactive calls. In batch replay, mySchieneX must
		// already be set by the caller, because the lookup below uses its name.
		if (!batch)  // wenn von außen aufgerufen wird, gibt es beim Anlegen den Test nicht
		{
			if (herkunftsSchiene!=null)
			{
				if (herkunftsSchiene.Schiene.GetComponent<Schiene>().isAenderbar()==false)
					return;
			}
			else
			{
				if (folgeSchiene.Schiene.GetComponent<Schiene>().isAenderbar()==false)
					return;
			}
		}
		mySignalTemplate = myVorlagen.transform.Find("TemplateSignal").gameObject;
		mySignalNeu = Instantiate(mySignalTemplate);
		mySignalNeuScript = mySignalNeu.GetComponent<Signal>();

		if (!batch)
		{
			if (herkunftsSchiene!=null)
			{
				mySignalNeuScript.mySchiene=herkunftsSchiene.Schiene;
				mySchieneX=herkunftsSchiene.Schiene.GetComponent<Schiene>();
				if (vorwaerts==true)
				{
					herkunftsSchiene.bHasSignalVorwaerts=true;
					// A forward signal stands at ende2, a backward one at ende1, each turned to
					// that end's angle.
					mySignalNeu.transform.position=mySchieneX.ende2; // Signal an Ende2 der Schiene
					mySignalNeu.transform.rotation=Quaternion.Euler(0,mySchieneX.winkel2,0);
					mySignalVorwaertsButton.enabled=false;
				}
				else
				{
					herkunftsSchiene.bHasSignalRueckwaerts=true;
					mySignalNeu.transform.position=mySchieneX.ende1;
					mySignalNeu.transform.rotation=Quaternion.Euler(0,mySchieneX.winkel1,0);
					mySignalRueckwaertsButton.enabled=false;
				}
			}
			else
			{
				mySignalNeuScript.mySchiene=folgeSchiene.Schiene;
				mySchieneX=folgeSchiene.Schiene.GetComponent<Schiene>();
				if (vorwaerts==true)
				{
					folgeSchiene.bHasSignalVorwaerts=true;
					mySignalNeu.transform.position=mySchieneX.ende2; // Signal an Ende2 der Schiene
					mySignalNeu.transform.rotation=Quaternion.Euler(0,mySchieneX.winkel2,0);
					mySignalVorwaertsButton.enabled=false;
				}
				else
				{
					folgeSchiene.bHasSignalRueckwaerts=true;
					mySignalNeu.transform.position=mySchieneX.ende1;
					mySignalNeu.transform.rotation=Quaternion.Euler(0,mySchieneX.winkel1,0);
					mySignalRueckwaertsButton.enabled=false;
				}
			}
			mySchieneXG=mySchieneX.gameObject;
		}
		else
		{
			SchienenStruct mySchienenStructX = mySchienenliste.Find(mySX => mySX.Schiene.name == mySchieneX.name);
			mySignalNeuScript.mySchiene=mySchienenStructX.Schiene;
			mySignalNeuScript.batch=true;// von oben
			if (vorwaerts==true)
			{
				mySchienenStructX.bHasSignalVorwaerts=true;
				mySignalNeu.transform.position=mySchieneX.ende2; // Signal an Ende2 der Schiene
				mySignalNeu.transform.rotation=Quaternion.Euler(0,mySchieneX.winkel2,0);
			}
			else
			{
				mySchienenStructX.bHasSignalRueckwaerts=true;
				mySignalNeu.transform.position=mySchieneX.ende1;
				mySignalNeu.transform.rotation=Quaternion.Euler(0,mySchieneX.winkel1,0);
			}
			mySchieneXG=mySchienenStructX.Schiene.gameObject;
		}
		mySignalNeuScript.vorwaerts=vorwaerts; // analog Prellbockcode
		mySignalNeu.name="Signal"+myScript.GetSignalNummer().ToString();
		// The rotation by 90 degrees comes first, so the following offset moves along the turned
		// axes, back by myAbstand and sideways by myAbstand2.
		mySignalNeu.transform.rotation *= Quaternion.Euler(0, 90, 0);  // 90 Grad zur Richtung der Schiene
		mySignalNeu.transform.position -= mySignalNeu.transform.forward * mySignalNeuScript.myAbstand + mySignalNeu.transform.right * mySignalNeuScript.myAbstand2;  // Abstand vom Ende der Schiene und etwas zur Seite
		mySchienenabbild.EbeneAktualisieren(mySignalNeu);
		// die zum Signal gehörende Grafik im Verschiebbaren Bereich
		mySignalBildTemplate = myVorlagen.transform.Find("SignalMenue").gameObject;
		GameObject mySignalBildInst;
		mySignalBildInst = Instantiate(mySignalBildTemplate) as GameObject;
		mySignalBildInst.transform.SetParent(verschiebbarerBereich.transform);
		mySignalBildInst.name=mySignalNeu.name+"Bild";

		// The map image is placed relative to ende1 of this rail at scale 0.4, with world x and z
		// mapped to map x and y. Example: an offset of (10,0,5) gives (4,2).
		Vector3 myOffset = (mySignalNeu.transform.position - mySchieneScript.ende1)*0.4f;
		mySignalBildInst.transform.localPosition = new Vector3 (myOffset.x,myOffset.z,0);
		mySignalBildInst.transform.localScale=Vector3.one;
		mySignalBildInst.SetActive(true);
		GO myGOScript = mySignalBildInst.GetComponent<GO>();
		if (myGOScript!=null)
		{
			myGOScript.myLinkGO=mySignalNeu;
			myGOScript.myBildName="SignalMenue";
		}
		if (!batch)
		{
			mySchieneX.BatchEintragen(vorwaerts);
		}
		mySignalNeu.SetActive(true);
		BlockeintragSignalMachen(vorwaerts, mySchieneXG, mySignalNeu);
	}

	public void BlockeintragSignalMachen(bool vorwaerts, GameObject mySchieneXG, GameObject mySignal)
	{
		myBlock = mySchieneXG.GetComponent<Schiene>().myBlock;
		myBlockScript = myBlock.GetComponent<Block>();
		// The signal faces the block's front only when its own direction and the rail's reversed
		// flag in the block differ. Example: a forward signal on a rail flagged reversed in the
		// block gives false, so it is treated as facing the rear.
		bool myBlockSchieneRichtung = (myBlockScript.myBlockSchienen.Find(el => el.mySchiene == mySchieneXG).bSchieneBlockRueckwaerts ^ vorwaerts);
		if (myBlockSchieneRichtung)
		{
			// If the front signal is already taken, the new signal only replaces it after a split.
			// Without a split, the existing one stays.
			if (myBlockScript.mySignalVorne != null)
			{
				if (SchieneSuchen(vorwaerts, mySchieneXG))
				{
					BlockSpalten(myBlockSchieneRichtung, mySchieneXG);
					myBlockScript.mySignalVorne = mySignal;
				}
			}
			else
			{
				myBlockScript.mySignalVorne = mySignal;
				if (SchieneSuchen(vorwaerts, mySchieneXG))
				{
					BlockSpalten(myBlockSchieneRichtung, mySchieneXG);
				}
			}
		}
		else
		{
			// The rear branch passes the direction flags to SchieneSuchen and BlockSpalten in the
			// same order as the other cases.
			if (myBlockScript.mySignalHinten != null)
			{
				if (SchieneSuchen(vorwaerts, mySchieneXG))
				{
					BlockSpalten(myBlockSchieneRichtung, mySchieneXG);
					myBlockScript.mySignalHinten = mySignal;
				}
			}
			else
			{
				myBlockScript.mySignalHinten = mySignal;
				if (SchieneSuchen(vorwaerts, mySchieneXG))
				{
					BlockSpalten(myBlockSchieneRichtung, mySchieneXG);
				}
			}
		}
	}

	public void BlockeintragSignalLoeschen(bool vorwaerts, GameObject mySchieneXG)
	{
		myBlock = mySchieneXG.GetComponent<Schiene>().myBlock;
		myBlockScript = myBlock.GetComponent<Block>();
		// Both branches clear the entry, so the result is null whether or not a signal was set.
		if (vorwaerts == true)
		{
			if (myBlockScript.mySignalVorne != null)
			{
				myBlockScript.mySignalVorne = null;
			}
			else
			{
				myBlockScript.mySignalVorne = null;
			}
		}
		else
		{
			if (myBlockScript.mySignalHinten != null)
			{
				myBlockScript.mySignalHinten = null;
			}
			else
			{
				myBlockScript.mySignalHinten = null;
			}
		}
	}
	/// <summary>
	/// Returns true only when the rail's neighbour in the signal direction still belongs to the
	/// same block, which is the case where the block must be split at the signal.
	/// </summary>
	private bool SchieneSuchen(bool bVorwaerts, GameObject mySchiene)
	{
		bool bVorne = false;
		Schiene mySchieneXX = mySchiene.GetComponent<Schiene>();
		SchienenStruct mySchienenStructX = mySchienenliste.Find(x => x.Schiene == mySchiene);
		if (myBlockScript.mySchieneVorne == mySchiene && (bVorwaerts ^ mySchieneXX.rueckwaerts))
		{
			return false;
		}
		if (myBlockScript.mySchieneHinten == mySchiene && (bVorwaerts ^ mySchieneXX.rueckwaerts))
		{
			return false;
		}
		foreach (Block.BlockSchiene el in myBlockScript.myBlockSchienen)
		{
			// Direction and orientation decide whether the neighbour beyond the signal is the
			// following rail or the originating one. Only that neighbour is checked for membership
			// in the same block.
			if (bVorwaerts ^ mySchieneXX.orientierung)
			{
				if (mySchienenStructX.Folgeschiene1.Schiene == el.mySchiene)
				{
					bVorne = true;
					break;
				}
			}
			else
			{
				if (mySchienenStructX.Herkunftsschiene.Schiene == el.mySchiene)
				{
					bVorne = true;
					break;
				}
			}
		}
		return bVorne;
	}

}
}
