using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml.Linq;
using System.IO;
using UnityEngine.UI;
using System.Linq;
using RasterObjekte;
/// <summary>
/// Feinsteuerung beim MalenWuerfel, MalenWand, MalenDach, MalenTreppe
/// Die Funktionen Anfang() und jede, die für den Batch gelten sind auskommentiert
/// (XXX), ersatzweise müssen sie in In der MaschinenFunktionenDer Klasse
/// angelegt werden, die die gleiche Funktionalität besitzt;
/// Dann soll sie mit Vorzug nicht mehr dort auskommentiert werden, weil
/// WuerfelMaschine sowieso unmittelbar in einen Listenaufbau einfließen wird,
/// zusätzlich ist dann auch der Aufbau unter WandMaschine (speziell ein Batchbetrieb)
/// zu beachten.
/// Insgesamt soll hier so aufgebaut werden, wie sich unter der gmaschinen.cs heraus
/// gearbeitet wurde; Unterschied ist hier, dass die Parameter aus den Batch-Sequenzen kommen,
/// dort von Hand eigegeben wurden.
/// Die Konzepte sind aber noch auseinander, d.h. nicht alle Funktionalitäten und
/// Leistungen der Maschinen sind in gmaschinen implementiert. Es kommt aber nur
/// darauf an, auf den Konzepten der MaschinenFunktionen aufzusetzen, soweit sie
/// in den Aufbautabellen verwendet werden, die aber im Batch wichtig sind.
/// </summary>
public partial class Batch : MonoBehaviour {
	// wird von kugelgenerator aufgerufen
	public bool bMalen (GameObject myGame, matTyp myMat, bool bChan, bool batch) {
		// myGame: Objekt, das gemalt wird, also Kugelgenerator, Fenster oder Wand-OW, Bachrechwuerfel ...
		// myMat: malTyp (wuerfel, tuere, lampe)
		// Die Parameter, die bei der Ausführung des Batch von der Maschine abgefragt werden
		// muessen vorher belegt werden, damit das neue Objekt dargestellt werden kann:
		// soll neuer oder ersetzter Basisdatensatz angelegt werden, Batch laeuft weiter (IdOriFoerderer, IdOriMalen, "Weglassen()")
		bool bFound = false;
		string sType = "";
		// RasterWuerfel2 besonderer Behandlung, weil nicht iDscript hat bei nicht gesetzten fensternischen prototyp
		// ebenso Bauplatte
		try {
			// Each component lookup sits in its own try with an empty catch, so a failure on one
			// check falls through to the next check instead of aborting the paint step.
			if (myGame.GetComponent<RasterObjekte.Wuerfel2>() != null) {
				sType = "Wuerfel";
				bFound = true;
			}
		}
		catch {}
		// The checks run in a fixed order (Wuerfel2, Bauplatte, Fenster, Tuer, then tag), and the
		// first match wins, so an object carrying several of these components gets the earliest
		// type.
		if (!bFound) {
			try {
				if (myGame.GetComponent<RasterObjekte.Bauplatte>() != null) {
					sType = "Bauplatte";
					bFound = true;
				}
			}
			catch {}
		}
		Fenster myFenster;
		Tuer myTuer;
		int iD;
		if (!bFound) {
			try {
				myFenster = myGame.GetComponent<Fenster>();
				if (myFenster != null) {
					// For windows and doors the type string comes from the component's own myTyp
					// field rather than a fixed literal.
					sType = myFenster.myTyp; // nuetzlich für den Fall, dass keine iD da ist
					bFound = true;
				}
			}
			catch {}
		}
		if (!bFound) {
			try {
				myTuer = myGame.GetComponent<Tuer>();
				if (myTuer != null) {
					sType = myTuer.myTyp; // nuetzlich für den Fall, dass keine iD da ist
					bFound = true;
				}
			}
			catch {}
		}
		if(!bFound) {
			// Only these six tags give a type; any other tag leaves sType empty and bFound false,
			// and the object may still be handled through its ID or the Alg branch below.
			switch(myGame.tag) {
			case "Zugteil":
				sType = "Zugteil"; // Huckepackzug
				bFound = true;
				break;
			case "Dachteil":
				sType = "Dachteil"; // Huckepackzug
				bFound = true;
				break;
			case "Hausteil":
				sType = "Hausteil"; // Huckepackzug
				bFound = true;
				break;
			case "Treppe":
				sType = "Treppe"; // Treppe
				bFound = true;
				break;
			case "Lampe":
				sType = "Lampe"; // Lampe
				bFound = true;
				break;
			case "Kugelgenerator":
				sType = "Kugelgenerator"; // als Behaelter für Wuerfelserie
				bFound = true;
				break;
			}
		}
		// getID searches from the parent upward, so an iDscript on myGame itself is not counted
		// here; 0 means no ancestor carries an ID.
		iD = getID (myGame); // nuetzlich für den Fall, dass keine iD da ist
		if (iD > 0) {
			// setBasis is skipped when the ID equals myBasisAlt or when bChan is set, so a large
			// wall that is painted repeatedly does not open the same basis again.
			if (iD != myBasisAlt && !bChan) {
				setBasis (iD); // vermeide erneutes anlegen dieser Basis bei grosser Wand
			}
			if (myGame.tag == "wandwuerfel") {
				// aktuelle Wand suchen und ID ermitteln
				Wand wand = null;
				// Relies on a wall cube sitting exactly two levels below its Wand; a different
				// hierarchy depth gives a null parent or a null wand here.
				wand = myGame.transform.parent.parent.gameObject.GetComponent<Wand>(); // Wand
				iDscript myIdWand = wand.gameObject.GetComponent<iDscript>();
				int iDbas = 0;
				// A wall without an iDscript is registered first through beginMod, and its freshly
				// assigned ID is then read back; an already registered wall reuses its stored ID.
				if (myIdWand == null) {
					// Wand noch nicht im Batch definiert - jetzt definieren
					// im ersten Fall setze ich beginmod ein, der den mySzenarios.makeChange2 aufruft
					// Operation a
					beginMod (wand.gameObject, 1, "Wand", iDalt);
					myIdWand = wand.gameObject.GetComponent<iDscript>();
					iDbas = myIdWand.iD;
				}
				else {
					// im anderen Fall verwende ich die setBasisR2, in der auch der mySzenarios.makeChange2 aufgerufen wird
					iDbas = wand.gameObject.GetComponent<iDscript>().iD;
					// Operation b
				}
				// Runs in both wall cases, after the wall ID is known.
				setBasisR (iDbas); // sorgt dafür, dass Wand vor der aktuellen in der Szene links liegt
												// in der Wandmaschine muss dabei die Lage der Hausteile als Kopie vorhanden sein, die es ja auch ist,
												// wand soll kopiert oder als gleich verwendet werden (fiktive Kopie)
												// bauplatte muss nicht kopiert sein, das ist ja auch so, wenn zuegeSpeichern und Maschinenarbeit
												// ordungsgemäß gelaufen sind
			}
			else if (myGame.tag == "Kugelgenerator") { // Info wuerde bei Wuerfelerweiterung sowieso dort abgelegt
				// Dieses Konzept gibt es hier im Batch nicht, weil quasi nur ein physischer Wuerfel im Batch erzeugt wird.
				// Um hier wieder mehrere Wuerfel erzeugen zu lassen kann sie sowohl durch ein oder mehrere Kopieren erzeugt werden.
				// Da soll dann jeder Kopiebefehl wuerfelindiWand heissen
			}
		}
		// das sollte dann nur beim Batch gelten, bei der Maschine muss etwas Anderes eventuell sein.
		// in mySzenarios.cs müssen Befehle ergänzt oder ersetzt werden.
		else if (!startAlg ()) {
			return false;
		}
		else {
			sType = "Alg";
			// myAllgemein ist sowohl auf kugelgenerator als auch auf allgemein aktiv
		}
		// Unlike getID, this reads the iDscript on myGame itself, and its presence decides between
		// recording a change and creating a new entry.
		myIdScript = myGame.GetComponent<iDscript>(); // nuetzlich für den Fall, dass keine iD da ist
		if (myIdScript != null) {
			// in diesem Fall besteht das neue Objekt schon
			if (!bChan) {
			// die beiden Beginattribute bewegen die Maschine nicht, sondern setzen einen Effekt nur virtuell,
			// weil ich das Objekt schon anlegen konnte, das war hier anders als bei Erweiterungen, wo schleifen im
			// Spiel sind, die durch das begingMod ausgeloest werden (ZugundWand).
				setBasisChangedNeu (myIdScript.iD); // kann entfallen
				// Only when bChan is false is a change begun on the existing ID; with bChan set,
				// just the material parameter is appended to the step that is already open.
				IdCopyAct = beginChan (myIdScript.iD, myIdScript.iDalt, myIdScript.iDalt, true); // kann entfallen
				addParameter ("Material", myMat);
			}
			else {
				addParameter ("Material", myMat);
			}
			// When bCopyMalen is set, the copy origin, the copy basis ID and the full hierarchy
			// path are written as well, so the painted copy can be found again on replay.
			if (bCopyMalen) {
				// wenn es eine Kopie gibt, muss dieser Kopiebefehl zusätzlich mitgeschrieben werden dürfen
				// da wäre eine kryptische Formulierung IdOri=IdOriMalen IdBasisC=iDCopy;
				addAttribute ("IdOri", IdOriMalen);
				addParameter ("IdBasisC", iDCopy); // IdBasisC ist ein Teil aus der Kopieumgebung
					// - das merke ich mir diesmal
				string sPfadname = getPfadname(myGame); // myGame ist das Wuerfel2-Game
				addParameter ("PfadKopie", sPfadname);
			}
			// die Kopiebefehle müssen unterdrückbar sein, damit nicht ein Kopie des Originalmalens als Änderungsschritt
			// erscheint
		}
		else {
			// sonst muss es neu erzeugt werden
			int iNeu = 0;
			if (sType == "Alg") { // myAllgemein Operationen sind immer möglich, deshalb immer operieren
				// The Alg type is always registered with inum 1; any other type without an ID is
				// registered with inum 2.
				iNeu = beginModAlg (myGame, level: 1, "Alg"); // hiermit wird es eingetragen
			} else { // das hier ist das Objekt hat noch keine ID
				iNeu = beginMod (myGame, 2, sType); // hiermit wird es eingetragen
			}
			// storeIDscript and the parameters run only when both the new ID and myIDact are
			// non-negative; otherwise the object stays untagged, yet true is still returned.
			if (iNeu >= 0 && myIDact >= 0) {
				storeIDscript (myGame, iNeu, iDalt);
				addParameter ("Material", myMat);
				if (bCopyMalen) {
					// wenn es eine Kopie gibt, muss dieser Kopiebefehl zusätzlich mitgeschrieben werden dürfen
					// da wäre eine kryptische Formulierung IdOri=IdOriMalen IdBasisC=iDCopy;
					addAttribute ("IdOri", IdOriMalen);
					addParameter ("IdBasisC", iDCopy); // IdBasisC ist ein Teil aus der Kopieumgebung
						// - das merke ich mir diesmal
					string sPfadname = getPfadname(myGame); // myGame ist das Wuerfel2-Game
					addParameter ("PfadKopie", sPfadname);
				}
			}
		}
		// The copy flag is reset on every path that reaches here, so it applies to one paint call
		// only; the early false return leaves it as it was.
		bCopyMalen = false;
		return true;
	}
	// ergänzen für die Maschine
	public bool startAlg() {
		// Finds or builds the single Allgemein container under InstObjekte and makes sure its step
		// is the current basis; returns false only if it ends up without an iDscript.
		GameObject myroot = GameObject.Find (name:"InstObjekte");
		myAllgemein = null;
		try {
			// If InstObjekte is missing, myroot is null; the exception is caught and myAllgemein
			// stays null.
			myAllgemein = myroot.transform.Find (n:"Allgemein").gameObject; // unter InstObjekte wird mit aktuellem namen gesucht
		}
		catch {
		}
		if (myAllgemein == null) {
			// The prototype is looked up by scene path, so it has to be present in the loaded
			// hierarchy for Instantiate to receive an object.
			GameObject prototyp = GameObject.Find (name:"Vorlagen/Allgemein"); // prototyp ist im Asset und nicht instanziiert
			myAllgemein = Instantiate (prototyp);
			myAllgemein.transform.SetParent (parent:myroot.transform);
			myAllgemein.transform.localPosition = Vector3.zero;
			myAllgemein.transform.rotation = Quaternion.identity;
			myAllgemein.name = "Allgemein";
			// hier ist nun myAllgemein hinreichend instanziiert, aber vor dem ersten schreiben muss besonders
			// behandelt werden, weil es vor
			// Allgemein soll in der zeitlichen Reihenfolge der Anzeige der dateiliste des Batch vorne stehen,
			// d.h. das soll bei diesem Setzen geschehen
			// in jedem Fall aber muss setBasis() vorher ausgeführt werden.
			setBasis(); // kann immer gemacht werden
			idAllgemein = beginStep ("Allgemein", level: 1, "Alg");
			IdCopyAct = idAllgemein;
			storeIDscript (myAllgemein, idAllgemein, 0); // IdCopyAct kann entfallen
			setBasis (idAllgemein); // kann auch entfallen; endgültige Langstopplösung
		}
		iDscript myIdAllgemein = myAllgemein.GetComponent<iDscript>();
		if (myIdAllgemein != null) {
			// After a scene reload the stored iDalt can differ from the current basis; a change
			// step is then begun and becomes the new basis.
			if (myBasisAlt != myIdAllgemein.iDalt) {
				// resetalte schritte , falls schon mal da und duch das Szenarien neu geladen wurde
				int ichan = beginChan (myIdAllgemein.iD, myIdAllgemein.iDalt);
				setBasis (ichan);
			}
		}
		else {
			bCopyMalen = false;
			return false; // kommt normalerweise nicht vor
		}
		return true; // immer
	}
	/// <summary>
	/// Builds the path from the root down, e.g. Root/InstObjekte/Allgemein; a null object yields an
	/// empty string and a root object yields its own name.
	/// </summary>
	public string getPfadname(GameObject myGame) {
		// ermitteln des gesamten Pfads rekursiv
		if (myGame == null) {
			return "";
		}
		else if (myGame.transform.parent == null) {
			return myGame.transform.name;
		}
		else {
			return getPfadname (myGame.transform.parent.gameObject) + "/" + myGame.name; // Operation an GameObject; speicheraufwendig
		}
	}
	public string getType(int iD) {
		xBasis = xdoc[iWP].Element("Batch").Element("Body");
		// Takes the first descendant whose ID attribute matches and returns the last Type
		// attribute on it; First throws if the ID is absent, and descendants that have no ID
		// attribute are skipped.
		return xBasis.Descendants ().Cast<XElement> ().Where(el => (string)el.Attribute("ID") == iD.ToString()).First().Attributes().Cast<XAttribute>().Where(at => at.Name == "Type").Last().Value;
	}
	public string getName(int iD) {
		xBasis = xdoc[iWP].Element("Batch").Element("Body");
		return xBasis.Descendants ().Cast<XElement> ().Where(el => el.Attribute("ID").Value == iD.ToString()).First().Value;
	}
	public string getPfad(int iD) {
		IEnumerable<XElement> query = 
			xdoc[iWP].Element("Batch").Element("Body").Descendants ().Cast<XElement> ().Where(el => el.Attribute("ID").Value == iD.ToString ()).First ().Elements ().Cast<XElement> ().Where (el => el.Name == "Pfad");
		// Only a single Pfad child counts; zero or several return an empty string. A Pfad value
		// may hold several entries separated by ';', and only the first is returned.
		if (query.Count () == 1) {
			return query.Last ().Value.Split (';') [0];
		} else {
			return "";
		}
	}
	/// <summary>
	/// Same as getPfad, but reads the read document iRP instead of the write document iWP.
	/// </summary>
	public string getPfadR(int iD) {
		IEnumerable<XElement> query = 
			xdoc[iRP].Element("Batch").Element("Body").Descendants ().Cast<XElement> ().Where(el => el.Attribute("ID").Value == iD.ToString ()).First ().Elements ().Cast<XElement> ().Where (el => el.Name == "Pfad");
		if (query.Count () == 1) {
			return query.First ().Value.Split (';') [0];
		} else {
			return "";
		}
	}
	// alle information im instanziierten Wuerfel ist letztlich auf gameObjekt gespeichert
	// der referenzierte wuerfel gehör zu einem gameObjekt zu dem ein iDscript gehört
	// die frage ist wo finde ich das erste mit nachfolgendem iDscript ?
	public int getID(GameObject myGame) {
		iDscript idV = null;
		// Both a null object and a root object give 0, which callers treat as having no ID.
		if (myGame == null || myGame.transform.parent == null ) {
			return 0;
		}
		// von unten nach oben
		idV = null;
		if (myGame.transform.parent != null) { // es gibt einen
			idV = myGame.transform.parent.gameObject.GetComponent<iDscript>();
		}
		if (idV != null) {
			// Records the found ID and its owner as side effects; getIDpfad compares against these
			// fields afterwards.
			iDgefunden = idV.iD;
			gameGefunden = myGame.transform.parent.gameObject;
			return idV.iD;
		}
		// hier würde wohl auch der fall für bodentafel auftreten
		return getID (myGame.transform.parent.gameObject);
	}
	public int getIDG(GameObject myGame) {
		// um die Gruppennummer zu erhalten lässt die Funktion alle weiteren aktiven Ebenen mit einer ID aus
		iDscript idV = null;
		if (myGame == null) {
			return 0;
		}
		if (myGame.transform.parent == null) {
			return 0;
		}
		// The search stops with 0 as soon as the parent is a Gruppen object, so IDs above a group
		// are never returned.
		if (myGame.transform.parent.gameObject.GetComponent<Gruppen> () != null) {
			return 0;
		}
		// von unten nach oben
		idV = null;
		if (myGame.transform.parent != null) { // es gibt einen
			idV = myGame.transform.parent.gameObject.GetComponent<iDscript>();
		}
		if (idV != null) {
			iDgefunden = idV.iD;
			gameGefunden = myGame.transform.parent.gameObject;
			return idV.iD;
		}
		// hier würde wohl auch der fall für bodentafel auftreten
		return getIDG (myGame.transform.parent.gameObject);
	}
	public string getIDpfad (int iD) {
		// The return value is ignored; the result is read from iDgefunden and gameGefunden, which
		// getGameObjectNeu is expected to set, and any mismatch gives an empty path.
		getGameObjectNeu (iD);
		if (iD != iDgefunden || gameGefunden == null) {
			return "";
		}
		return getPfadname (gameGefunden);
	}
	public string getIDpfadAlt (int IdBasis) {
		GameObject myGame = getGameObjectAlt (IdBasis);
		if (myGame == null) {
			return ""; }
		return getPfadname (myGame); // Operation an GameObject; speicheraufwendig
	}
	public string getIDpfadNeu (int iD) {
		GameObject myGame = getGameObjectNeu (iD);
		if (myGame == null) {
			return ""; }
		return getPfadname (myGame); // Operation an GameObject; speicheraufwendig
	}
	public void writeXdoc() {
		Debug.Log ($"{xdoc [iWP].ToString()}");
	}
	/// <summary>
	/// Returns the object's previous iD when an iDscript already existed, or 0 when one was newly
	/// added; a null object returns -1.
	/// </summary>
	public int storeIDscript(GameObject gameObject, int iDakt, int iDalt) {
		if (gameObject == null) {
			return -1;
		}
		iDscript myIdscript = gameObject.GetComponent<iDscript>();
		if (myIdscript != null) {
			int iDrueck = myIdscript.iD;
			myIdscript.iD = iDakt;
			GOSuchenAdd (gameObject, iDalt, iDakt);
			myIdscript.iDalt = iDalt;
			// Only an existing script keeps its previous ID in iDobs; a newly added script leaves
			// iDobs untouched.
			myIdscript.iDobs = iDrueck;
			myIdscript.iNachladezyklus = iNachladezyklusAct;
			return iDrueck; // hier ist bereits alles endgültig
		}
		else {
			gameObject.AddComponent<iDscript>();
			myIdscript = gameObject.GetComponent<iDscript> ();
			myIdscript.iD = iDakt;
			GOSuchenAdd (gameObject, iDalt, iDakt);
			myIdscript.iDalt = iDalt;
			myIdscript.iNachladezyklus = iNachladezyklusAct;
			return 0;
		}
	}
	public int getIDalt() {
		return iDalt;
	}
	public bool BatchmenueEinhaengen () {
		// A BatchRestart value of 2, or the lock flag, means the batch run is finished: the menu
		// is not attached, file loading is requested, and the flag is cleared to 0.
		if (bSperreBatchMenue || PlayerPrefs.GetInt(defaultValue:-1, key:"BatchRestart") == 2) { // Wuerfel-Menue hat gesetzt
			// in diesem Fall ist die Maschine zu Ende
			bSperreBatchMenue = false;
			bLadeDatei = true;
			PlayerPrefs.SetInt ("BatchRestart", 0);
			return false;
		}
		myInaktivScript = gameObject.GetComponent<Inaktiv> ();
		// hier muss das neue nach vor ihre Aktivierung gestellt werden
		// aber dieser Aufruf gehört richtigerweise in die vorherige Anordnung
		// wo der Inaktiv Script schon existiert hat
		// Aber die Besonderheit beruht hier darauf, dass der BatchmenueEinhaengen Script in der letzten überlebt hat
		// Zwar ist die Anzeige der Batchdatei, was nötig ist, dann nicht aktiv, das müsste erweitert werden, aber man kann es auch lassen
		myInaktivScript.activate ("MenueBatch");
		myMenueBatch = myInaktivScript.GetObject ("MenueBatch");
		// die GameObjekte nacheinander suchen und dem Button zuordnen
		GameObject myGame;
		// Every button is found by a fixed child path; a renamed child makes Find return null and
		// the following .gameObject throw.
		myGame = myMenueBatch.transform.Find ("VerschiebbarerBereich/ButtonAnzeigen").gameObject;
			myButtonAnzeigen = myGame.GetComponent<Button>();
			myButtonAnzeigen.onClick.AddListener(OnButtonAnzeigenPressed);
		myGame = myMenueBatch.transform.Find ("VerschiebbarerBereich/ButtonSchreiben").gameObject;
			myButtonSchreiben = myGame.GetComponent<Button>();
			myButtonSchreiben.onClick.AddListener(OnButtonSchreibenPressed);
		myGame = myMenueBatch.transform.Find ("VerschiebbarerBereich/ButtonReset").gameObject;
			myButtonReset = myGame.GetComponent<Button>();
			myButtonReset.onClick.AddListener(OnButtonResetPressed);
		myGame = myMenueBatch.transform.Find ("VerschiebbarerBereich/ButtonStepForward").gameObject;
			myButtonStepForward = myGame.GetComponent<Button>();
			myButtonStepForward.onClick.AddListener(OnButtonStepForwardPressed);
		myGame = myMenueBatch.transform.Find ("VerschiebbarerBereich/ButtonStepOver").gameObject;
			myButtonStepOver = myGame.GetComponent<Button>();
			myButtonStepOver.onClick.AddListener(OnButtonStepOverPressed);
		myGame = myMenueBatch.transform.Find ("VerschiebbarerBereich/ButtonStepBack").gameObject;
			myButtonStepBack = myGame.GetComponent<Button>();
			myButtonStepBack.onClick.AddListener(OnButtonStepBackPressed);
		myGame = myMenueBatch.transform.Find ("VerschiebbarerBereich/ButtonFertig").gameObject;
			myButtonFertig = myGame.GetComponent<Button>();
			myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
		myGame = myMenueBatch.transform.Find ("VerschiebbarerBereich/GruppeNaechsterSchritt").gameObject;
			myGame = myGame.transform.Find ("ScrollX").gameObject;
			myGame = myGame.transform.Find ("Viewport").gameObject;
			myGame = myGame.transform.Find ("Anzeige").gameObject;
			myGame = myGame.transform.Find ("Text").gameObject;
			myTextNextStep = myGame.GetComponent<Text>();
		// Step-back always starts disabled; Reset is disabled while the write document's ID
		// counter is still 0, since nothing has been recorded yet.
		myButtonStepBack.interactable = false;
		if (iD [iWP] == 0) {
			myButtonReset.interactable = false; // die ID im Schreibtisch ist schon 0, dann kann ein Reset nicht noetig sein.
		}
		// After a reset the forward buttons are re-enabled once, and the flag is cleared so this
		// happens only on the first attach.
		if (bResetLaeuft) {
			bResetLaeuft = false;
			myButtonStepForward.interactable = true;
			myButtonStepOver.interactable = true;
		}
		return true;
	}
	public void BatchmenueAushaengen() {
		// bClone/Text ist das einzige überlebende GUIText mit bStop = true, bRepeat = true
		myInaktivScript = gameObject.GetComponent<Inaktiv> ();
		// myButtonSchreiben serves as the marker that the menu is attached; the StepOver and
		// StepBack listeners are removed here as well.
		if (myButtonSchreiben != null) {
			myButtonSchreiben.onClick.RemoveAllListeners ();
			myButtonSchreiben = null;
			myButtonAnzeigen.onClick.RemoveAllListeners ();
			myButtonAnzeigen = null;
			myButtonReset.onClick.RemoveAllListeners ();
			myButtonReset = null;
			myButtonStepForward.onClick.RemoveAllListeners ();
			myButtonStepForward = null;
			myButtonFertig.onClick.RemoveAllListeners ();
			myButtonFertig = null;
			if (myButtonStepOver != null) {
				myButtonStepOver.onClick.RemoveAllListeners ();
			}
			if (myButtonStepBack != null) {
				myButtonStepBack.onClick.RemoveAllListeners ();
			}
			myInaktivScript.deActivate ("MenueBatch");
		}
		myMenueBatch = null;
	}
	public void OnButtonAnzeigenPressed() {
		GameObject myAnzeigefenster;
		myAnzeigefenster = myButtonAnzeigen.gameObject.transform.Find(n:"Anzeigefenster").gameObject;
		if (myAnzeigefenster.activeInHierarchy) {
			myAnzeigefenster.SetActive (false);
		} else {
			// The first press shows the write document; after that each press toggles between
			// documents 0 and 1, whichever was shown first.
			if (iAnzeigeDoc == -1) {
				iAnzeigeDoc = iWP;
			} else if (iAnzeigeDoc == 0) {
				iAnzeigeDoc = 1;
			} else {
				iAnzeigeDoc = 0;
			}
			Text myTextDatei = myButtonAnzeigen.gameObject.transform.Find (n:"Anzeigefenster/Text").gameObject.GetComponent<Text>();
			string Anzeige = xdoc[iAnzeigeDoc].ToString();
			int zAnzmax = 15000;
			// Display is capped, e.g. a 20000-character document is cut to 14900 characters plus a
			// note, to keep the UI text manageable.
			if (Anzeige.LongCount () > zAnzmax) {
				Anzeige = Anzeige.Substring (0, zAnzmax - 100) + " Hier abgebrochen, zu lang!";
			}
			myTextDatei.text = Anzeige;
			myAnzeigefenster.SetActive (true);
		}
	}
	// Wenn die Schaltflaeche geklickt wird.
	public void OnButtonSchreibenPressed() {
		// Writing resets all step and reload flags and the reload cycle counter, so any step in
		// progress is treated as ended.
		bStepRunning = false;
		bSubStepRunning = false;
		bNachladenLaeuft = false;
		bAbbruchVonUnten = false;
		iNachladezyklusAct = 0;
		// die Datei schreiben
		int iX = 2;
		// On platform code 2 both PlayerPrefs and the web coroutine receive the text; otherwise
		// the file is written locally and any existing file is overwritten.
		if (myInaktivScript.PlatformSwitcher () == iX) {
			// Play
			PlayerPrefs.SetString("AktuelleBatchdatei.xml", xdoc [iWP].ToString());
			StartCoroutine (WebDateiSchreiben (Dateiname:"AktuelleBatchdatei.xml", xdoc [iWP].ToString()));
		}
		else {
			File.WriteAllText (path:"AktuelleBatchdatei.xml", contents:xdoc [iWP].ToString()); // notfalls wird hier alte Datei ueberschrieben
		}
		// in diesem Fall wird abgebrochen, bevor die zweite Datei geschrieben wurde,
		// genau genommen besteht hier eine Inkonsistenz, weil der Informationsstand ja schon angewachsen ist.
		// nun wird die Datei in den Hintergrund gelegt
		int iHin;
		// The background document is always the one that is not iWP.
		if (iWP == 1) {
			iHin = 0;
		}
		else {
			iHin = 1;
		}
		// die Daten in Playerprefs retten, wird unabhängig vorher geschehen müssen
		if (myInaktivScript.PlatformSwitcher () == iX) {
			// Play
			PlayerPrefs.SetString("HintergrundBatchdatei.xml", xdoc [iHin].ToString());
			StartCoroutine (WebDateiSchreiben (Dateiname:"HintergrundBatchdatei.xml", xdoc [iHin].ToString()));
		}
		else {
			File.WriteAllText (path:"HintergrundBatchdatei.xml", contents:xdoc [iHin].ToString()); // notfalls wird hier alte Datei ueberschrieben
		}
	}
	// Wenn die Schaltflaeche geklickt wird.
	private void OnButtonResetPressed() {
		// hier muss aufgepasst werden, die Ablaufschritte sind nicht alle synchron wie man denkt
		bStepRunning = false;
		// zunächst wird die xdoc[iWP]-Datei in doc geschrieben
		OnButtonSchreibenPressed();
		// jetzt die datei im PlayerPrefs wieder in xdoc einlesen
		PlayerPrefs.SetString("Batch-Datei", xdoc[iWP].ToString()); // die aktuelle Batchdatei in der Datei abgelegt
		// und die Maschine noch einmal von vorne starten
		PlayerPrefs.SetInt("BatchRestart", 1); // vollständiger Reset
		// altes xdoc nicht mehr löschen, man weiss nicht, wann es fertig ist
		// iWP umsetzen, damit die benutzten lesen
		if (iWP == 0) {
			// The write and read roles swap, and the new index and cW are saved in PlayerPrefs so
			// the reloaded scene can continue the ID sequence.
			iWP = 1;
		}
		else {
			iWP = 0;
		}
		PlayerPrefs.SetInt("iWP", iWP);
		PlayerPrefs.SetInt("cW", cW); // in diesem Fall - Sonderfall - die erzeugten identifikation
		// Damit aber der bclone textur erhalten bleibt, wird statt load die minimiert szene geladen.
		AsyncOperation async = SceneManager.LoadSceneAsync ("SzeneMinimiert");
		myInaktivScript.MessageBox ("Bitte warten, Szene wird neu geladen");
		// jetzt verdrängt die SzeneMinimiert die tatuelle szene
		async.allowSceneActivation = true; // jetzt kann die neue szene aktiviert werden, das ist erst wichtig nach dem wiederholten Aufruf dieser Batchfunktionen
		// jetzt iNumStepAct zurücksetzen, damit nach dem Wechsel von der szenarien.cs zur maschinen.cs die Batchdatei wieder von vorne
		// beginnt

		iNumStepAct = 0;
		iNext = 1;
		// myButtonReset ist schon neu mit der SzeneMinimiert angelegt, deshalb aber auch wichtig zu setzen
		if (myButtonReset != null) {
			myButtonReset.interactable = false;
		}
		// gleich wird eine neue Instanz von remember geladen, die dann auch neue Startup Einstellungen hat
		mySzenarios.prepareForBatchReset();
	}

	// hat ein Schreibzyklus als Parent-Element, das die ID des xWelt-Schritts enthält, der gerade bearbeitet wurde als Attribut
	private void SchreibzyklusEintragen() {
		xBasis = xdoc[iWP].Element("Batch").Element("Body"); // ist schon nach Reset frisch aufgesetzt, iD ist dabei 0
		// cW and the write document's ID counter both grow by one for each cycle, so each
		// Schreibzyklus element gets a fresh ID.
		cW++;
		iD[iWP]++; // das ist die schendgültige Stelle an der Identifikation Maschine/Welt bzw. Wand/Welt ergänzt wird
		xBasis.Add (new XElement ("Schreibzyklus",new XAttribute("ID", iD[iWP].ToString()), cW.ToString ()));
	}
	// Wenn die Schaltflaeche geklickt wird.
	public void OnButtonStepForwardPressed() {
		// hier darf die while-Schleife in der sich die weiteren aufrufe, bedingt durch:
		//				CheckBoxAntwort sammeln, die auch den attribut <Status=del> prüft - dann erfolgt die nächste zurückweisung der CheckBoxAntwort
		bAktiv = true; // deshalb gesetzt
		// damit bisher nur hier gesetzt wird, könnte man bButtonStepForward, b.AntwortAuswertung in eins zusammenfassen,
		// das Konstrukt ist deutlicherweise aber wohl tatsächlich so zu verstehen wie es ist.
		// übrig geblieben ist dieses bButtonStepForward, das nur dann bestimmend für die while-Schleife ist, wenn es
		// sich um den letzten Schritt handelt, also kein weiterführender Schritt der Schleife existiert.
		// die while-Schleife existiert nicht mehr, aber der CheckBox-Mechanismus muss bei dieser Gelegenheit noch Schritte
		// auszuführen haben, deshalb bleibt bButtonStepForwardPressed = true gesetzt.
		bButtonStepForwardPressed = true;
		// Both flags are true only for the duration of this call and are cleared once it returns.
		OnButtonStepForwardPressedWeiter ();
		bButtonStepForwardPressed = false;
		bAktiv = false;
	}
	private void OnButtonStepForwardPressedWeiter() {
		// A new step is refused while a previous step or sub-step is still flagged as running.
		if (bStepRunning || bSubStepRunning) { // ist es nötig Ende der jeweils vorhergegan-
			// genen Sequenz zu warten? bStepRunning kann in mehreren kaskadierenden Funktionen gesetzt sein,
			// hängt also von Aufrufeffekten ab, die nicht später nachvollziehbar sind.
			myInaktivScript.MessageBox ("Bearbeitung Vorgängerschritt läuft noch. Bitte warten.");
			return;
		}
		xBasisX = xBasisR; // x ist ein Hungarian-Prefix, in dem der letzte Groß/kleinschreibfunktionelle Aufruf erhalten bleibt
		myTime2 = System.DateTime.Now;
		if (bAntwortSperre) { // die wird gesetzt, wenn der Batch auf eine Antwort aus dem Eingabefenster wartet
			// das muss aber auch gut bedacht werden, wann es passieren kann,
			// wenn hier gebracht wird, kann der weiterführende Ablauf noch problematisch gewesen sein
			return; // das kann auch nicht gehen
		}
		// da der Processschritt weitere Aktivität ermöglicht ist hier der myButtonReset zu aktivieren
		// - das wusste ich bisher noch nicht, allerdings ist der ButtonReset bisher nicht schaltbar gewesen in der Initialisierung.
		if (myButtonReset != null) {
			myButtonReset.interactable = true;
		}
		// schon invalide Parameter Werte
		if (iNumStepAct == int.MaxValue) {
			myInaktivScript.MessageBox ("Bitte erst \"Zurück zum Anfang\" drücken");
			myButtonStepForward.interactable = false;
			myButtonStepOver.interactable = false; // war zu erwarten
			return;
		}
		bOnButtonStepForwardPressedWeiterRunning = true; // für den Fall, dass geschachtelt
		bStepRunning = true;
		bAbbruchVonUnten = false;
		// muss der Key gestetzt sein
		if (iNumStepAct == 0 && myStepListAct == null) { // hier leite ich einen neuen Szenarienaufruf ein, ohne vorher den Szenarien die Chance
			// zu geben, die Stepliste zu hinterlassen. Es könnten aber auch nur veraltete Einträge geloescht werden:
			// muss kontrolliert werden und lieber durch prepareforbatchreset() eine komplette Lösung versucht werden.
			makeStepList(); // erstellt die StepList und BasisList, damit aber keine Schritte zwischenstehen bleiben
			// hängt vom Maschinentyp wie die Maschine arbeitet und wird bMaschinenbasis aufgerufen,
			// ebenso laedt bLadeStepAct im Fall der Zugmaschine die Zugebene in
		}
		// iNumStepAct ist immer 0, wenn das Szenarien das letzte geliefert hat und neu geladen werden muss
		iNext++;
		// iNext is 1-based, so list index iNext - 1 is valid only while iNext <= Count.
		if (iNext > myStepListAct.Count) { // dann existiert die iNext Nr. nicht, das heisst, es gibt keinen Forward-Schritt mehr
			// das wird aber nur angezeigt wenn der letzte Schritt aufgerufen wird; Erstmals eingebaut Juni16
			if (!bNachladenLaeuft && !bSzenarioWirdGeladen) {
				myInaktivScript.MessageBox ("Letzter Schritt erreicht");
			}
			if (myButtonStepForward != null) {
				myButtonStepForward.interactable = false; // hier steht aber die dritte Kopie;
				// erstmals eingebaut Juni16
				myButtonStepOver.interactable = false;
			}
			naechstenSchrittAnzeigen ("letzterSchritt", ID: 0);
			// im allgemeinen bleibt bAntwortSperre = true gesetzt,
			// im Fall, dass der letzte Teil nocheinmal aufgelesen wird sollte die Zeile aber freigegeben werden, da gerade gelöschte und geänderte Objekte wieder auftreten
			bStepRunning = false;
			bOnButtonStepForwardPressedWeiterRunning = false; // die wird ganz sicher nicht mehr fortlaufen
			// weitere Erinnerung, dass es nicht weitergegangen ist, damit im letzten mindestens
			// zwei Meldungen sind.
			if (!bNachladenLaeuft && !bSzenarioWirdGeladen) {
				myInaktivScript.MessageBox ("Letzter Schritt erreicht");
			}
			return;
		}
		// sonst gibt es noch einen forward Schritt
		// hier wird nun aber ein weiterer Level 2 Schritt unterstellt, wenn die Liste das nachweist
		bool isSubStep = myStepListAct [iNext - 1].Step2;
		// Sub-steps leave iNumStepAct unchanged, so the displayed step number stays on the parent
		// step.
		if (!isSubStep && iNext != -1) {
			iNumStepAct = iNext;
		}
		if (isSubStep) {
			// in diesem Fall wird
			// Schleifenverhalten:
			// übernehmen in iDstep: id im fair copy
			// übernehmen in iDalt: id im work copy das einer Änderung des fair copy entspricht und weitergeschaltet werden muss
			// also in den Submodus
			// id des Schritts, der gewechselt werden soll auf Änderungsdatei ausweisen
			// iDstep ist die ID im einer Mutter
			// aus iNumStepAct (in maschinen.cs-Property) kann die ID abgeholt werden und im Schritt nachgeschlagen werden
			xBasisR = myStepListAct [iNext - 1].xEle;
			bChan = false;
			processSubStep (xBasisR);
			naechstenSchrittAnzeigen (myStepListAct [iNext - 1].xEle, myStepListAct [iNext - 1].ID);
			bStepRunning = false;
			return;
		}
		bool bMod = false;
		bool bChange = false;
		// ist die gerade in bearbeitung befindliche Nummer des Schritts in der Batchdatei in der Box auf der GUI angegeben;
		if (iNumStepAct >= 0) {
			iNumStepAct = iNext; // Basis und Step sind an dieser Stelle mit der Nummer der Schrittliste ueberein, wegen der Sortierung
			// Julho, 15, genauso für SubSteps
			Batch.myStepList myStepAct = myStepListAct [iNext - 1]; // da iNext schon inkrementiert ist
			xBasisR = null; // und zum naechsten gezogene Datei nicht wieder verwendet wird
			bChan = false;
			string st = myStepAct.xEle.Attribute ("Status").Value;
			// Deleted steps are skipped without running, except those of type Dmo.
			if (st == "del" && myStepAct.xEle.Attribute ("Type").Value != "Dmo") { // hier breche ich ab - aber zunächst - Reset ausführen, sonst kommt
				// in die while Endlosschleife
				// quasi wird der letzte Befehl ausgeführt, ist dies der Reset-Befehl, dann wird die Nummer Null erreicht, nichts mehr ausgeführt wird der
				// while beendet und auch keine falsche Fehlermeldung kommt zustand
				if (!bAktiv) {
					myInaktivScript.MessageBox ("Schritt " + iNumStepAct.ToString() + " gelöscht.");
				}
				setIdCopy (-2);
				bOnButtonStepForwardPressedWeiterRunning = false; // 7.15
				// bei Del Sonderfall nicht interpretieren
				bStepRunning = false;
				return;
			}
			xBasisR = myStepAct.xEle;
			xBasisX = xBasisR; // mit Hungarian Praefix x im Gegensatz zur LinqVariable
			iDalt = myStepAct.ID;
			iDaltStep = iDalt;
			if (st == "mod") {
				bChange = true;
				iDchanAlt = 0;
			}
			// da muss vielleicht ein anderes Flag noch rein, das nur dann gesetzt wird,
			// wenn ein echter Changeschritt stattgefunden hat
			if (myStepAct.xEle.Attribute ("IDchan") != null) { // ist kein Change - Befehl, sondern ein Begin-Change Befehl
				iDchanAlt = myStepAct.ID; // wird später in das Plugin-Attribut eingetragen, wenn gefunden
				if (iDchanAlt > 0) {
					bMod = true;
				}
			}
			if (xBasisR == null) {
				// <Schreibzyklus ID="0">1</Schreibzyklus> hatte ich version gefunden;
				// das soll nur Schrittfolge der Schreibvorgänge markieren;
				// dieser Schritt ist bis jetzt relevant;
				// Grund für neue Selektion war die Vereinheitlichung;
				// nur Schritten, die im Menü in der Batchdatei gezeigt wurden, oder wenigstens weiterverfolgt werden konnten
				// ist diese Nummerierung zu geben. Ansonsten gelten sie nicht,
				// weil sie technischer Natur sind, auch nicht im Edit, oder im GUI zeigbar sind.
				myInaktivScript.MessageBox ("Schritt " + iNumStepAct.ToString() + " nicht gefunden");
				// A missing element is replaced by the Body of the read document, so later code
				// always has a non-null position.
				xBasisR = xdoc[iRP].Element("Batch").Element("Body"); // eine intakte Position vorgeben
				xBasisX = xBasisR; // mit Hungarian Praefix x im Gegensatz zur LinqVariable
			} else if (xBasisR.Attribute ("Status").Value == "del" && xBasisR.Attribute ("Type").Value != "Dmo") { // hier breche ich ab - aber zunächst - Reset ausführen, sonst kommt
				// in die while Endlosschleife
				// quasi wird der letzte Befehl ausgeführt, ist dies der Reset-Befehl, dann wird die Nummer Null erreicht, nichts mehr ausgeführt wird der
				// while beendet
				if (!bAktiv) {
					myInaktivScript.MessageBox ("Schritt" + xBasisR.Value + "gelöscht");
				}
				bStepRunning = false;
			} else { // hier kommt eine neue Datei
				// Es folgt der normale Vorwaertsbetrieb der Maschine die alles abarbeitet
				// in diese Abarbeitung muessen noch die Submenues eingebuagt werden
				// also die Zweige, die in Kugelgenerator behandelt wurden
				// hier haben wir jetzt den folgenden Schritt, der dann zusammen mit dem Durchlaufen von
							// ReadXMLBatchFile ausgeführt wird
				bStepRunning = true;
				// hier ist auch ein Reset drin! Mit dem Reset wird nur die befehlsschnittstelle genutzt, hier sollen die Aenderungen gelten,
				// die der Nutzer besonders gekennzeichnet hat.
				if (xBasisR.Attribute ("Type").Value == "Reset") {
					// hier muss die Transformation im Dialog abgewartet werden
					bAntwortSperre = true;
					// A Reset step waits for the user's answer: bAntwortSperre blocks further
					// forward steps until the dialog callback clears it.
					myInaktivScript.CheckBox ("Nächster Schritt ist ein Reset. Der Reset löscht alle angelegten Objekte. Wenn Sie ihn nicht durchführen besteht die Gefahr, das Objekte an der gleichen Stelle doppelt angelegt werden. Wollen Sie den Reset durchführen oder nicht?", myReturnReset);
					bStepRunning = false;
				}
				else if (xBasisR.Attribute ("MArt") != null && xBasisR.Attribute ("MArt").Value == "non") { // Vorherige Prüfung ob es der Rueckbau ist
					bStepRunning = false;
				}
				else {
					StepForwardPart (xBasisR, ref bChange, ref bChan, ref bMod);
				}

				naechstenSchrittAnzeigen (myStepListAct[iNext - 1].xEle, myStepListAct[iNext - 1].ID);
			}
		}
		else {
			bStepRunning = false;
		}
		bOnButtonStepForwardPressedWeiterRunning = false; // für den Fall, dass ohne Ablaufexception ausgestiegen wird
		// bis zum Inkrement von iNumStepAct --; dann wird dem nächsten Substep mit bStepAct = true; die Arbeit überlassen
	}

	// Die Struktur myStepList ist der Container der Ablaufelemente mit der zeitlichen Nummer, Element-ID und Bool-Feld Subschritt
	// myStepListAct wird bei Schritten gefüllt oder bei Aufruf OnButtonStepBackPressed in Deklarationtsungleichung
	private void makeStepList() {
		// Steps are read from the read document iRP and sorted with myStepList's own comparison,
		// so the order can differ from document order.
		myStepListAct = new List<myStepList>();
		xBasisR = xdoc[iRP].Element("Batch").Element("Body"); // ist nach Reset gleich dem Root
		query = // der unterste Ast im Batch mit dem Makenu ist hierbei redendant, wird von mapStepList auch bewusst nicht aufgerufen
			from el in xBasisR.Descendants () where el.Name == "Step" select el; // byDate
		int zmax = query.Count ();
		for (int i = 0; i < zmax; i++) { // einsortiert wird zu einem späteren Zeitpunkt
			myStepList myListe = new myStepList ();
			myListe.xEle = query.ElementAt (i);
			// A Step without an ID, or without both Level2 and Level1, makes int.Parse throw.
			myListe.ID = int.Parse (query.ElementAt (i).Attribute ("ID").Value);
			if (query.ElementAt (i).Attribute ("Level2") != null) {
				myListe.Step2 = true;
				myListe.StepNr = int.Parse (query.ElementAt (i).Attribute ("Level2").Value);
			} else {
				myListe.StepNr = int.Parse (query.ElementAt (i).Attribute ("Level1").Value);
			}
			myStepListAct.Add (myListe);
		}
		// Sortieren
		myStepListAct.Sort ();
	}
	// wird bereits beim StepForward aufgerufen
		void StepForwardPart(XElement xOver, ref bool bMod, ref bool bChan, ref bool bChange) {
			// The reference flags are passed on in the order in which they are received; callers
			// hand over bChange, bChan and bMod, which arrive here under the names bMod, bChan and
			// bChange.
			StepForwardPart(xOver, ref bMod, ref bChan, ref bChange, Vector3.zero);
	}
}
