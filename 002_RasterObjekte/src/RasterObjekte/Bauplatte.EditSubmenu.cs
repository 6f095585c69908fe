/*
 * Builds and removes this plate's edit submenus, and creates new pieces on the plate (a new plate
 * fitted to the pointer, stairs, lamps, walls, roofs). Each attach method fetches an inactive menu
 * object through myInactiveScript, activates it, places its movable area relative to the build
 * menu buttons, shows the plate's name and binds its buttons to the handlers below. The matching
 * detach method removes those listeners, clears the button fields and deactivates the menu.
 * myMenueBauplatteBearbeiten is the shared marker of whether a menu is attached, and each detach
 * method expects the buttons that its own attach method found. The "Neu" handlers instantiate
 * templates found under the "Vorlagen" object, set their fields, and activate each clone only at
 * the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace RasterObjekte
{
	public partial class Bauplatte : MonoBehaviour {

		/// <summary>
		/// Attaches the plain edit menu with five buttons: Menu, new stairs, dock plate, delete
		/// part and delete container. The stair-selection button is looked up and disabled but gets
		/// no listener. UntermenueBauplatteBearbeitenAushaengen undoes exactly this set.
		/// </summary>
		public void UntermenueBauplatteBearbeitenEinhaengen() {

			myMenueBauplatteBearbeiten=myInactiveScript.GetObject("UntermenueBauplatteBearbeiten");
			myInactiveScript.activate("UntermenueBauplatteBearbeiten");
			GameObject gVB = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;
			GameObject gMB = myInactiveScript.GetObject("MenueBauen");
			// The start position is the local position of the build menu's ButtonBauplatte minus
			// 180 up and 200 right, e.g. (300,400,0) gives (100,220,0).
			gVB.transform.position=gMB.transform.Find("Verschiebebereich/ButtonBauplatte").gameObject.transform.localPosition- Vector3.up*180f - Vector3.right*200f;
            // The coroutine then receives the world position of ButtonAendern with the same offset
            // as its target.
            StartCoroutine(myStillstandsScript.setPos(gVB, gMB.transform.Find("Verschiebebereich/ButtonAendern").gameObject.transform.position- Vector3.up*180f - Vector3.right*200f));
			
			gVB.transform.Find("Objekttext").GetComponent<Text>().text=this.gameObject.name;

			GameObject btMenue = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMenue").gameObject;
			myButtonMenue= btMenue.GetComponent<Button>();
			myButtonMenue.onClick.AddListener(OnButtonMenueBauplatteBearbeitenPressed);
			myButtonMenue.interactable=true;

			GameObject btTreppe = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTreppeNeu").gameObject;
			myButtonTreppeNeu= btTreppe.GetComponent<Button>();
			myButtonTreppeNeu.onClick.AddListener(OnButtonTreppeNeuPressed);
			myButtonTreppeNeu.interactable=true;

			GameObject btTAuswahl = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTreppeAuswaehlen").gameObject;
			myButtonTreppeAuswaehlen= btTAuswahl.GetComponent<Button>();
			myButtonTreppeAuswaehlen.interactable=false;

			GameObject btBauplatteAnd = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonBauplatteAndocken").gameObject;
			myButtonBauplatteAndocken= btBauplatteAnd.GetComponent<Button>();
			myButtonBauplatteAndocken.onClick.AddListener(OnButtonBauplatteAndockenPressed);
			myButtonBauplatteAndocken.interactable=true;

			GameObject btTeilLoeschen = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTeilLoeschen").gameObject;
			myButtonTeilLoeschen= btTeilLoeschen.GetComponent<Button>();
			myButtonTeilLoeschen.onClick.AddListener(OnButtonTeilLoeschenPressed);
			myButtonTeilLoeschen.interactable=true;

			GameObject btContLoeschen = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonContainerLoeschen").gameObject;
			myButtonContainerLoeschen= btContLoeschen.GetComponent<Button>();
			myButtonContainerLoeschen.onClick.AddListener(OnButtonContainerLoeschenPressed);
			myButtonContainerLoeschen.interactable=true;
		}
		/// <summary>
		/// Attaches the object edit menu: a top group (Menu, Neu, fit plate, paint, two dock
		/// variants) and a "GruppeNeu" group of creation buttons that starts hidden.
		/// UntermenueBauplatteBearbeitenObjektAushaengen undoes it.
		/// </summary>
		public void UntermenueBauplatteBearbeitenObjektEinhaengen() {

			// An attached menu makes this a no-op, so a second call cannot register every listener
			// twice.
			if (myMenueBauplatteBearbeiten!=null) {
				return;
			} 
			myMenueBauplatteBearbeiten=myInactiveScript.GetObject("UntermenueBauplatteObjektBearbeiten");
			myInactiveScript.activate("UntermenueBauplatteObjektBearbeiten");
			GameObject gVB = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;

			GameObject gMB = myInactiveScript.GetObject("MenueBauen");

			gVB.transform.position=gMB.transform.Find("Verschiebebereich/ButtonBauplatte").gameObject.transform.localPosition- Vector3.up*180f - Vector3.right*200f;


            // Unity cannot start a coroutine on an inactive GameObject, so the slide toward
            // ButtonAendern is skipped while this plate is inactive.
            if (gameObject.activeInHierarchy)
                StartCoroutine(myStillstandsScript.setPos(gVB, gMB.transform.Find("Verschiebebereich/ButtonAendern").gameObject.transform.position - Vector3.up * 180f - Vector3.right * 200f));



			// In this menu the title text sits inside GruppeOben, not directly under the movable
			// area.
			gVB.transform.Find("GruppeOben/Objekttext").GetComponent<Text>().text=this.gameObject.name;

			GameObject btMenue = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonMenue").gameObject;
			myButtonMenue= btMenue.GetComponent<Button>();
			myButtonMenue.onClick.AddListener(OnButtonMenueBauplatteBearbeitenPressed);
			myButtonMenue.interactable=true;
			GameObject btNeu = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonNeu").gameObject;
			myButtonNeu= btNeu.GetComponent<Button>();
			myButtonNeu.onClick.AddListener(OnButtonNeuPressed);
			myButtonNeu.interactable=true;

			GameObject btZielpos = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonBauplatteEinpassen").gameObject;
			myButtonBauplatteEinpassen= btZielpos.GetComponent<Button>();
			myButtonBauplatteEinpassen.onClick.AddListener(OnButtonBauplatteEinpassenPressed);
			myButtonBauplatteEinpassen.interactable=true;


			GameObject btTreppe = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonTreppeNeu").gameObject;
			myButtonTreppeNeu= btTreppe.GetComponent<Button>();
			myButtonTreppeNeu.onClick.AddListener(OnButtonTreppeNeuPressed);
			myButtonTreppeNeu.interactable=true;
			GameObject btLampe = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonLampeNeu").gameObject;
			myButtonLampeNeu= btLampe.GetComponent<Button>();
			myButtonLampeNeu.onClick.AddListener(OnButtonLampeNeuPressed);
			myButtonLampeNeu.interactable=true;
			GameObject btWand = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonWandNeu").gameObject;
			myButtonWandNeu= btWand.GetComponent<Button>();
			myButtonWandNeu.onClick.AddListener(OnButtonWandNeuPressed);
			myButtonWandNeu.interactable=true;
			GameObject btDach = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonDachNeu").gameObject;
			myButtonDachNeu= btDach.GetComponent<Button>();
			myButtonDachNeu.onClick.AddListener(OnButtonDachNeuPressed);
			myButtonDachNeu.interactable=true;
			GameObject btBlume = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonBlume1Neu").gameObject;
			myButtonBlumeNeu= btBlume.GetComponent<Button>();
			myButtonBlumeNeu.onClick.AddListener(OnButtonBlumeNeuPressed);
			myButtonBlumeNeu.interactable=true;
			GameObject btStrauch = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonStrauch1Neu").gameObject;
			myButtonStrauchNeu= btStrauch.GetComponent<Button>();
			myButtonStrauchNeu.onClick.AddListener(OnButtonStrauchNeuPressed);
			myButtonStrauchNeu.interactable=true;
			GameObject btBaum = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonBaum1Neu").gameObject;
			myButtonBaumNeu= btBaum.GetComponent<Button>();
			myButtonBaumNeu.onClick.AddListener(OnButtonBaumNeuPressed);
			myButtonBaumNeu.interactable=true;
			GameObject btKugelgen = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonKugelgeneratorNeu").gameObject;
			myButtonKugelgeneratorNeu= btKugelgen.GetComponent<Button>();
			myButtonKugelgeneratorNeu.onClick.AddListener(OnButtonKugelgeneratorNeuPressed);
			myButtonKugelgeneratorNeu.interactable=true;
			GameObject btHaus = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonHausNeu").gameObject;
			myButtonHausNeu= btHaus.GetComponent<Button>();
			myButtonHausNeu.onClick.AddListener(OnButtonHausNeuPressed);
			myButtonHausNeu.interactable=true;
			GameObject btSchienensys = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu/Bedienungselemente/VerschiebbarerBereich/ButtonSchienensystemNeu").gameObject;
			myButtonSchienensystemNeu= btSchienensys.GetComponent<Button>();
			myButtonSchienensystemNeu.onClick.AddListener(OnButtonSchienensystemNeuPressed);
			myButtonSchienensystemNeu.interactable=true;


			// The paint button gets a listener but its interactable state is left as the scene has
			// it.
			GameObject btMalen = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject;
			myButtonMalen= btMalen.GetComponent<Button>();
			myButtonMalen.onClick.AddListener(OnButtonMalenPressed);

			GameObject btBauplatteAnd = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonBauplatteAndocken").gameObject;
			myButtonBauplatteAndocken= btBauplatteAnd.GetComponent<Button>();
			myButtonBauplatteAndocken.onClick.AddListener(OnButtonBauplatteAndockenPressed);
			myButtonBauplatteAndocken.interactable=true;
			GameObject btBauplatteAndV = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonBauplatteAndockenV").gameObject;
			myButtonBauplatteAndockenV= btBauplatteAndV.GetComponent<Button>();
			myButtonBauplatteAndockenV.onClick.AddListener(OnButtonBauplatteAndockenVPressed);
			myButtonBauplatteAndockenV.interactable=true;
            // Also starts this class's own setPos coroutine, under the same check for an active
            // object.
            if (gameObject.activeInHierarchy)
                StartCoroutine (setPos());

			// GruppeNeu starts hidden, and bToggleNeu is set to match so that the first "Neu"
			// press shows it.
			gruppeNeu=myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeNeu").gameObject;
			gruppeNeu.SetActive(false);
			bToggleNeu=false;

		}

		/// <summary>
		/// Tears down the plain edit menu and resets the flags bAufrufStillstandsscript,
		/// bDoppelaufrufsperre and bToggleFortsetzen. With no menu attached it returns at once.
		/// </summary>
		public void UntermenueBauplatteBearbeitenAushaengen() {
			if (myMenueBauplatteBearbeiten==null) {
				return;
			}
            myButtonMenue.onClick.RemoveAllListeners();
            myButtonTreppeNeu.onClick.RemoveAllListeners();
            myButtonBauplatteAndocken.onClick.RemoveAllListeners();
            myButtonTeilLoeschen.onClick.RemoveAllListeners();
			myButtonContainerLoeschen.onClick.RemoveAllListeners();

			myButtonMenue=null;
			myButtonTreppeNeu=null;
			// The paint button is set only by the object menu, so it is cleared only if present.
			if (myButtonMalen!=null) {
				myButtonMalen.onClick.RemoveAllListeners();
				myButtonMalen=null;
			}
			myButtonBauplatteAndocken=null;
			myButtonTeilLoeschen=null;
			myButtonContainerLoeschen=null;
			myInactiveScript.deActivate("UntermenueBauplatteBearbeiten");
			bAufrufStillstandsscript=false;
			bDoppelaufrufsperre=false;
			myMenueBauplatteBearbeiten=null;
			bToggleFortsetzen=false;

		}
		/// <summary>
		/// The paint submenu is closed first, even when no edit menu is attached.
		/// </summary>
		public void UntermenueBauplatteBearbeitenObjektAushaengen() {
			UntermenueMalenAushaengen();
			bUntermenueMalenAktiviert=false;
			if (myMenueBauplatteBearbeiten==null) {
				return;
			}
            myButtonMenue.onClick.RemoveAllListeners();
            myButtonNeu.onClick.RemoveAllListeners();
            myButtonBauplatteEinpassen.onClick.RemoveAllListeners();
            myButtonTreppeNeu.onClick.RemoveAllListeners();
            myButtonLampeNeu.onClick.RemoveAllListeners();
            myButtonWandNeu.onClick.RemoveAllListeners();
            myButtonDachNeu.onClick.RemoveAllListeners();
            myButtonBaumNeu.onClick.RemoveAllListeners();
            myButtonStrauchNeu.onClick.RemoveAllListeners();
            myButtonBlumeNeu.onClick.RemoveAllListeners();
            myButtonKugelgeneratorNeu.onClick.RemoveAllListeners();
            myButtonHausNeu.onClick.RemoveAllListeners();
            myButtonSchienensystemNeu.onClick.RemoveAllListeners();
            myButtonBauplatteAndocken.onClick.RemoveAllListeners();
            myButtonBauplatteAndockenV.onClick.RemoveAllListeners();
            myButtonMalen.onClick.RemoveAllListeners();

			myButtonMenue=null;
			myButtonNeu=null;
			myButtonBauplatteEinpassen=null;
			myButtonTreppeNeu=null;
			myButtonLampeNeu=null;
			myButtonWandNeu=null;
			myButtonDachNeu=null;
			myButtonBaumNeu=null;
			myButtonStrauchNeu=null;
			myButtonBlumeNeu=null;
			myButtonKugelgeneratorNeu=null;
			myButtonHausNeu=null;
			myButtonSchienensystemNeu=null;
			myButtonBauplatteAndocken=null;
			myButtonBauplatteAndockenV=null;
			myButtonMalen=null;

			myInactiveScript.deActivate("UntermenueBauplatteObjektBearbeiten");
			myMenueBauplatteBearbeiten=null;
			// A lamp created from this menu also has its own menu removed.
			if (myLampeScript!=null) myLampeScript.MenueLampeLoeschen();
			bToggleFortsetzen=false;

		}

		public void OnButtonNeuPressed () {
			OnButtonNeuPressed(false);
		}
		/// <summary>
		/// Flips bToggleNeu and shows or hides GruppeNeu to match: the first press shows the group,
		/// the second hides it again.
		/// </summary>
		public void OnButtonNeuPressed (bool bBatch) {
			if (bToggleNeu==false) {
				bToggleNeu=true;
				gruppeNeu.SetActive(true);
			} else {
				bToggleNeu=false;
				gruppeNeu.SetActive(false);
			}
		}
		/// <summary>
		/// Creates a new plate at the pointer set with the red-dot button. It fails with a message
		/// box when the pointer is the negativeInfinity marker for "no pointer".
		/// </summary>
		public void OnButtonBauplatteEinpassenPressed () {
			if (myStillstandsScript.GetZeiger().Equals(Vector3.negativeInfinity)) {
				myInactiveScript.MessageBox("keine Zielposition (mit rotem-Pukt-Knopf) ausgewählt. Abbruch");
				return;
			}
			myVorlagen = GameObject.Find("Vorlagen");
			myBauplatteTemplate=null;
			// If several children are named "Bauplatte", the last one wins.
			for (int i=0; i<myVorlagen.transform.childCount; i++) {
				GameObject go = myVorlagen.transform.GetChild(i).gameObject;
				if (go.name=="Bauplatte") {myBauplatteTemplate=go;}
			}
			GameObject praefab = GameObject.Instantiate(myBauplatteTemplate)as GameObject;
			GameObject leven = myInactiveScript.GetActGruppe();
			myEmpty4 = new GameObject();
			Transform empty = myEmpty4.transform;
			Vector3 zPos = myStillstandsScript.GetZeiger() ;
			// The helper object starts half a thickness above the pointer, e.g. pointer y 0 and
			// thickness 0.2 give y 0.1.
			empty.position = zPos + thickness/2f*Vector3.up;

            if (myRaster==null) myRaster= myStillstandskamera.gameObject.GetComponent<Raster>();
			// The helper transform is passed by ref along with thickness and the fitting mode, and
			// the clone then takes the helper's resulting position.
			myRaster.RasterBauplatte(ref empty, thickness, GetRasterEinpassen, batch);

			praefab.transform.position = empty.position;

			// The object menu is detached before the new plate is activated, so the two plates
			// never have it attached at the same time.
			UntermenueBauplatteBearbeitenObjektAushaengen();


			Destroy(myEmpty4);
			myEmpty4 = null;
			// bCopy here is this plate's field, not a parameter; the camera turns to the new plate
			// only when it is not a copy and the batch script reports setPosReleased.
			if (bCopy==false) {
				if (myBatchScript.setPosReleased())
					myStillstandsScript.LookAt(praefab.transform.position);
			}
			Bauplatte bauplatte = praefab.GetComponent<Bauplatte>();
			// The clone gets interactive mode, the fitting flag, this plate's thickness and the
			// shared ObjektBedienung before activation.
			bauplatte.batch=false;
			bauplatte.bEinpassen=true;
			bauplatte.thickness = thickness;
			bauplatte.myObjektBedienung=myObjektBedienung;
			// Activation comes last, so code that runs when the clone is activated sees the fields
			// already set.
			praefab.SetActive(true);
		}
		public void OnButtonTreppeNeuPressed () {
			OnButtonTreppeNeuPressed(false,false,Vector3.zero,0);
		}
		/// <summary>
		/// Creates a stair from the "Hausteile/EmptyTreppe" template and hands it this plate, the
		/// batch and copy flags, the offset and the original id. The pointer position is not used;
		/// if one is set, a message box says so.
		/// </summary>
		public void OnButtonTreppeNeuPressed (bool bBatch, bool bCopy, Vector3 pDiffKop, int iDOri = 0) {
			if (myVorlagen==null)
				myVorlagen = GameObject.Find("Vorlagen");
			if (bZeiger==true) {
				myInactiveScript.MessageBox ("Die Zeigerposition auf der Bauplatte spielt beim Treppeneinbau keine Rolle");
			}
			GameObject praefab = GameObject.Instantiate(myVorlagen.transform.Find("Hausteile/EmptyTreppe").gameObject)as GameObject;
			Treppe treppe = praefab.GetComponent<Treppe>();
			treppe.GibBauplatte(this);
			treppe.batch = bBatch;
			treppe.bCopy = bCopy;
			treppe.IdOri = iDOri;
			treppe.pDiffKop = pDiffKop;
			// Any current selection is cleared before the stair appears.
			if (myAuswahl!=null) {
				myAuswahl.AuswahlAufheben();
			}
			// In interactive mode the stair receives the ObjektBedienung and the new-stairs button
			// when an ObjektBedienung exists. Otherwise the plain edit menu is detached instead.
			if (bBatch==false) {
				if (myObjektBedienung!=null) {
					treppe.myObjektBedienung=myObjektBedienung;
					treppe.myButtonTreppeNeuO=myButtonTreppeNeu.gameObject;
				} else {
					UntermenueBauplatteBearbeitenAushaengen();
				}
			}
			praefab.SetActive(true);
		}
		public void OnButtonLampeNeuPressed () {
			OnButtonLampeNeuPressed(false,false, Vector3.zero,0);
		}
		public void OnButtonLampeNeuPressed (bool bBatch) {
			OnButtonLampeNeuPressed(bBatch,false, Vector3.zero,0);
		}
		/// <summary>
		/// Creates a lamp as a child of this plate and assigns it the next lamp number. It also
		/// sets this plate's own batch field to bBatch, and it looks up the templates and the
		/// inactive and batch scripts if they have not been found yet.
		/// </summary>
		public void OnButtonLampeNeuPressed (bool bBatch, bool bCopy, Vector3 posDiff, int IdOri) {
			batch = bBatch;
			if (myVorlagen==null) {
				myVorlagen = GameObject.Find("Vorlagen");
				myInactive =GameObject.Find("InaktivierbareObjekte");
				myInactiveScript = myInactive.GetComponent<Inaktiv>();
				myBatchScript = myInactive.GetComponent<Batch>();
			}
			GameObject praefab = GameObject.Instantiate(myVorlagen.transform.Find("Lampen/Lampe").gameObject)as GameObject;
			praefab.transform.SetParent(this.gameObject.transform);
			praefab.transform.rotation = transform.rotation;
			Vector3 vS = this.gameObject.transform.localScale;
			// The inverse of the plate's scale cancels the parent scale, e.g. a plate scale of
			// (2,0.5,2) gives the lamp (0.5,2,0.5).
			praefab.transform.localScale=new Vector3(1/vS.x,1/vS.y,1/vS.z);
			myLampeScript= praefab.GetComponent<Lampe>();
			// There are three placements. Interactively, the lamp goes at the pointer, or at the
			// plate centre at its top surface when no pointer is set. In batch mode it uses the
			// batch script's world position plus posDiff when no local position is stored (the
			// negativeInfinity marker), and that local position otherwise.
			if (batch==false) {
				GameObject empty = new GameObject();
				Transform Plane = empty.transform;
				Plane.position=transform.position;

                // With a pointer, the camera is moved by an offset of 20 units back along its
                // forward axis and 5 up from the pointer, and the pointer is then destroyed.
                if (!myStillstandsScript.GetZeiger().Equals(Vector3.negativeInfinity)) {
                    praefab.transform.position=myStillstandsScript.GetZeiger();
                    myStillstandsScript.Nachfahren(myStillstandsScript.GetZeiger()-myStillstandskamera.transform.position - myStillstandskamera.transform.forward *20f + Vector3.up*5f);
                    myStillstandsScript.destroyZeiger();
                } else praefab.transform.position=new Vector3(gameObject.transform.position.x, Plane.position.y+thickness/2, gameObject.transform.position.z);

                Destroy(empty);
			}
            else if (myBatchScript.getLocalPosition().Equals(Vector3.negativeInfinity)) {
				praefab.transform.position = myBatchScript.getPosition() + posDiff;
			} else {
				praefab.transform.localPosition = myBatchScript.getLocalPosition();
			}
			myLampeScript.myObjectBedienung = myObjektBedienung;
			myLampeScript.DrehungRuecksetzen();
			myLampeScript.batch = bBatch;
			if (bBatch==false) {
				myLampeScript.myButtonLampeObjektG = myButtonLampeNeu.gameObject;
			}
			myLampeScript.batch = batch;
			myLampeScript.GibBauplatte(this);
			// Each lamp takes the current counter value and the counter then increases, so lamps
			// created on one plate get consecutive numbers.
			myLampeScript.iNummer=myLampenNummer;
			myLampenNummer++;
			myLampeScript.bCopy = bCopy;
			myLampeScript.IdOri = IdOri;
			myLampeScript.myBauplatte=gameObject;
			// Start is called directly on the lamp script, after all its fields are set and before
			// the object is activated.
			myLampeScript.Start();
			praefab.SetActive(true);
		}
		public void OnButtonWandNeuPressed () {
			OnButtonWandNeuPressed(false);
		}
		/// <summary>
		/// Creates a wall as a child of this plate. Interactively it goes at the pointer (marking
		/// bZeiger and destroying the pointer) or at the plate centre on its top surface, e.g.
		/// plate y 1 and thickness 0.2 give y 1.1. In batch mode it uses the batch script's world
		/// position with no offset.
		/// </summary>
		public void OnButtonWandNeuPressed (bool bBatch) {
			if (myVorlagen==null) {
				myVorlagen = GameObject.Find("Vorlagen");
			}
			GameObject praefab;
			praefab = GameObject.Instantiate(myVorlagen.transform.Find("Hausteile/Waende/EmptyWand").gameObject)as GameObject;
			praefab.transform.SetParent (gameObject.transform);
			myWandScript = praefab.GetComponent<Wand>();

			GameObject empty = new GameObject();
			Transform Plane = empty.transform;

			if (bBatch==false) {
				Plane.position=transform.position;
                if (!myStillstandsScript.GetZeiger().Equals(Vector3.negativeInfinity)) {
                    praefab.transform.position=myStillstandsScript.GetZeiger();
                    praefab.GetComponent<Wand>().bZeiger=true;
                    myStillstandsScript.destroyZeiger();
                } else praefab.transform.position=new Vector3(gameObject.transform.position.x, Plane.position.y+thickness/2, gameObject.transform.position.z);
			} else {
				praefab.transform.position=myBatchScript.getPosition();
			}
			Destroy(empty);
			myWandScript.myObjektBedienung=myObjektBedienung;
			myWandScript.batch = bBatch;
			if (bBatch==false) {
				myWandScript.myButtonWandObjektG=myButtonWandNeu.gameObject;
			}
			myWandScript.batch=bBatch;
			// The batch script's old id is copied in both modes, and SelfInit together with
			// bRasterBauplatte are set before activation.
			myWandScript.iDalt2=myBatchScript.getIDalt();
			myWandScript.bRasterBauplatte=true;
			myWandScript.myBauplatteU=gameObject;
			myWandScript.SelfInit=true;
			praefab.SetActive(true);
		}
		/// <summary>
		/// Creates a roof only for a plate inside a house that has no roof yet. Either case ends
		/// with a message box and no roof is built.
		/// </summary>
		public void OnButtonDachNeuPressed () {
			if (myVorlagen==null) {
				myVorlagen = GameObject.Find("Vorlagen");
				myInactive =GameObject.Find("InaktivierbareObjekte");
				myInactiveScript = myInactive.GetComponent<Inaktiv>();
			}
			if (bZeiger==true) {
				myInactiveScript.MessageBox ("Die Zeigerposition spielt beim Dachaufbau keine Rolle");
			}
			if (!isInHaus) {
				myInactiveScript.MessageBox("Bauplatten außerhalb eines Hauses können kein Dach tragen");
				return;
			}
			if (hasDach) {
				myInactiveScript.MessageBox ("Die Bauplatte hat schon ein Dach");
				return;
			}
			GameObject praefab = Instantiate(myVorlagen.transform.Find("Hausteile/Daecher/EmptyDach").gameObject)as GameObject;
			Dach dach = praefab.GetComponent<Dach>();
			dach.GibBauplatte(this);
			// The roof receives the camera's current yaw angle in degrees.
			dach.GibWinkel(myStillstandskamera.transform.rotation.eulerAngles.y);
			dach.batch = false;
			dach.myButtonBauplatteObjektG=myButtonBauplatteObjektG;
			praefab.SetActive(true);
			// After the roof is activated, the plate menu is removed through the ObjektBedienung,
			// which must therefore be set.
			myObjektBedienung.UntermenueBauplatteLoeschen();
		}

	}
}
