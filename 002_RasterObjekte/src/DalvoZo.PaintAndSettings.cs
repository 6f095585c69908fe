using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RasterObjekte;
using UnityEngine.SceneManagement;

public partial class DalvoZo : MonoBehaviour {
	private void buildTrain(int windowID) {
		GameObject instObj = GameObject.Find ("InstObjekte");

		List<GameObject> mySchienen = new List<GameObject> ();

		int iCnt = 0;
		for (int i = 0; i < instObj.transform.childCount; i++) {
			if (instObj.transform.GetChild(i).gameObject.tag == "Schiene") {
				mySchienen.Add (instObj.transform.GetChild(i).gameObject);
				iCnt++;
			}
		}

		GameObject myGroupObject = GameObject.Find("InstObjekte/Gruppen");
		GameObject myGroup;

		for (int i=0; i<myGroupObject.transform.childCount; i++) {
			myGroup = myGroupObject.transform.GetChild(i).gameObject;
			for (int j=0; j<myGroup.transform.childCount; j++) {
				GameObject myObject = myGroup.transform.GetChild(j).gameObject;
				if (myObject.tag == "Schiene" && myObject.activeInHierarchy) {
					mySchienen.Add (myObject);
					iCnt++;
				}
			}
		}

		for (int i = 0; i < iCnt; i++) {
			mySchiene = mySchienen[i].gameObject;
			mySchieneScript = mySchiene.GetComponent<SchieneEmpty> ();
		    if (mySchieneScript.bFertig && GUILayout.Button (mySchienen[i].name)) {
				if (!bZugSperre) {
					bZugSperre = true;
					bZugmodus = true;

					GameObject myZug = null;
					for (int j=0; j<mySchienen[i].transform.childCount; j++) {
						if (mySchienen [i].transform.GetChild (j).name.StartsWith ("Zug")) {
							myZug = mySchienen [i].transform.GetChild (j).gameObject;
						}
					}
					if (myZug != null) {
						myZugScript = myZug.GetComponent<Zug> ();
						myZugScript.enabled = true;
						myZugScript.Fortsetzen ();
					}
					else {
						myZug2 = (GameObject)Instantiate (this.myZug);
							

						myZugScript = myZug2.GetComponent<Zug> ();
						myZugScript.enabled = true;
						myZugScript.schienenNetz = mySchiene;
						myZug2.SetActive (true);
					}
					showPopUpWindowSetTrain = false;
					bZugmodus = true;
				}
			}
		}
		if (iCnt == 0) {
			if (GUILayout.Button ("keine angelegten Schienensysteme gefunden")) {
				bZugSperre = false;
				showPopUpWindowSetTrain = false;
			}
		}

		if (GUILayout.Button ("Abbruch")) {
			bZugSperre = false;
			if (myZug2 != null) {
				Destroy(myZug2);
				myZug2 = null;
			}

			showPopUpWindowSetTrain = false;
			if (myObjektbedienung != null) {
				myObjektbedienung.ObjektbedienungEinblenden();
			}
		}
	}

	private void Aufraeumen() {
		if (!bAuswahlSelect) {
			if (bMSelectPressed) {
				bMSelectPressed = false;
				RaycastHit hit;
				Ray ray = new Ray ();
				if (myTransform == null) {
					myTransform = transform;
				}
				ray.origin = myTransform.position;
				ray.direction = myTransform.forward;
				if (Physics.Raycast (ray, out hit, 10000)) {
					myAuswahl.myPosition = hit.collider.transform.position;
					myAuswahl.durchmesser = 1.0f;
					myEmpty2 = hit.collider.gameObject;
					if (myAuswahl.StartAuswaehlen2 (hit.collider.gameObject)) {
						int iCheck = myInactiveScript.gruppeIsKonsistent(gLookAct);
						if (iCheck == 1) {
							myInactiveScript.CheckBox ("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?",new myCheckDelegate(myInactiveScript.myCheckboxReturn));
						}
						else if (iCheck == 2) {
							myInactiveScript.CheckBox ("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?",new myCheckDelegate(myInactiveScript.myCheckboxReturn));
						}

						else {
							bAuswahlSelect = true;
							enableButtons ();
						}
					
					}
				}
			}
		} 

		if (bAuswahlSelect) {
			lookStop ();
			if (bMSelectPressed) {
				bMSelectPressed = false;
				RaycastHit hit;
				Ray ray = new Ray ();
				if (myTransform == null) {
					myTransform = transform;
				}
				ray.origin = myTransform.position;
				ray.direction = myTransform.forward;
				if (Physics.Raycast (ray, out hit, 10000)) {
					myAuswahl.myPosition = hit.collider.transform.position;
					myAuswahl.durchmesser = 100.0f;
					myAuswahl.AuswaehlenWeiter (hit.collider.gameObject);

				}
			}
			if (bMDoAllRelatedPressed) {
				bMDoAllRelatedPressed = false;
				if (myEmpty2.tag == "wandwuerfel") {
					GameObject myWuerfel = myEmpty2.GetComponent<Wuerfel2> ().w0;
					Wand myWand = myWuerfel.transform.parent.gameObject.GetComponent<Wand> ();
					if (myWand != null) {
						myWand.delete ();
					} else if (myWuerfel != null) {
						Wuerfel wCheck = myWuerfel.GetComponent<Wuerfel> ();

						while (wCheck.deleteChild ());
						Destroy (myWuerfel);
					}
					iInside=2;
				} else {
					myAuswahl.AuswahlLoeschen ();
				}
				myAuswahl.AuswahlAufheben ();
				bAuswahlSelect = false;
				disableButtons ();

			}
			if (bMDoAllSelectedPressed) {
				bMDoAllSelectedPressed = false;
				myAuswahl.AuswahlLoeschen ();
				iInside = 2;
				bAuswahlSelect = false;
				showPopUpWindowAufraeumen = false;
				disableButtons ();
			}
		}
		if (bMBackPressed) {
			bMBackPressed = false;
			myAuswahl.AuswaehlenZurueck ();
		}
		if (bMAbbruchPressed) {
			bMAbbruchPressed = false;
			showPopUpWindowAufraeumen = false;
			myAuswahl.AuswahlAufheben ();

			bAuswahlSelect = false;
			if (myObjektbedienung != null) {
				myObjektbedienung.ObjektbedienungEinblenden ();
			}
			myInactiveScript.deActivate ("UntermenueAuswahlBearbeiten");

		}
	}

	private void enableButtons() {
		GameObject gAuswahl = myInactiveScript.GetObject ("UntermenueAuswahlBearbeiten");
		GameObject gO = gAuswahl.transform.Find ("VerschiebbarerBereich/ButtonPSelektObj").gameObject;
		gO.gameObject.GetComponent<Button> ().interactable=true;
		gO = gAuswahl.transform.Find ("VerschiebbarerBereich/ButtonPRelatedObj").gameObject;
		gO.gameObject.GetComponent<Button> ().interactable=true;
		gO = gAuswahl.transform.Find ("VerschiebbarerBereich/ButtonBack").gameObject;
		gO.gameObject.GetComponent<Button> ().interactable=true;
	}

	private void disableButtons() {
		GameObject gAuswahl = myInactiveScript.GetObject ("UntermenueAuswahlBearbeiten");
		GameObject gO = gAuswahl.transform.Find ("VerschiebbarerBereich/ButtonPSelektObj").gameObject;
		gO.gameObject.GetComponent<Button> ().interactable=false;
		gO = gAuswahl.transform.Find ("VerschiebbarerBereich/ButtonPRelatedObj").gameObject;
		gO.gameObject.GetComponent<Button> ().interactable=false;
		gO = gAuswahl.transform.Find ("VerschiebbarerBereich/ButtonBack").gameObject;
		gO.gameObject.GetComponent<Button> ().interactable=false;
	}

	private void Malen(bool batch) {
		if (!bAuswahlSelect) {
			if (bMSelectPressed) {
				lookStop ();
				bMSelectPressed = false;
				RaycastHit hit;
				Ray ray = new Ray ();
				if (myTransform == null) {
					myTransform = transform;
				}
				ray.origin = myTransform.position;
				ray.direction = myTransform.forward;
				if (Physics.Raycast (ray, out hit, 10000)) {
					myAuswahl.myPosition = hit.collider.transform.position;
					myAuswahl.durchmesser = 1.0f;
					myListTag = new List<string> ();
					myListTag.Add ("Zugteil");
					myListTag.Add ("wandwuerfel");
					myListTag.Add ("Bauplatte");
					myListTag.Add ("Hausteil");
					myListTag.Add ("Dachteil");
					myEmpty2 = hit.collider.gameObject;
					if (myAuswahl.StartAuswaehlen2 (hit.collider.gameObject, myListTag)) {
						int iCheck = myInactiveScript.gruppeIsKonsistent(gLookAct);
						if (iCheck == 1) {
							myInactiveScript.CheckBox ("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?",new myCheckDelegate(myInactiveScript.myCheckboxReturn));
						}
						else if (iCheck == 2) {
							myInactiveScript.CheckBox ("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?",new myCheckDelegate(myInactiveScript.myCheckboxReturn));
						}
						else {
							bAuswahlSelect = true;
							myMalen.mInitialize ();
							if (hit.collider.gameObject.tag == "Zugteil") {
								myInactiveScript.stopLok = true;
							}
							enableButtons ();
						}
					}
				}
			} else {
				if (showPopUpWindowSetMalenNeu) {
					showPopUpWindowSetMalenNeu = false;
					bLookObject = true;
					StartCoroutine (lookObject (eLookObject.lookMalen));

				}
			}
		}
		else {
			lookStop ();
			if (bMSelectPressed) {
				bMSelectPressed = false;
				RaycastHit hit;
				Ray ray = new Ray ();
				if (myTransform == null) {
					myTransform = transform;
				}
				ray.origin = myTransform.position;
				ray.direction = myTransform.forward;
				if (Physics.Raycast (ray, out hit, 10000)) {
					myAuswahl.myPosition = hit.collider.transform.position;
					myAuswahl.durchmesser = 100.0f;
					myAuswahl.AuswaehlenWeiter (hit.collider.gameObject, myListTag);
					myEmpty2 = hit.collider.gameObject;
				}
			}
			if (bMDoAllRelatedPressed) {
				bMDoAllRelatedPressed = false;
				myInactiveScript.stopLok = false;
				if (myEmpty2.tag == "wandwuerfel") {
					GameObject myWuerfel = myEmpty2.GetComponent<Wuerfel2> ().w0;
					if (myWuerfel != null) {
						if (myMalen.mGetClicked ()) {
							Wuerfel wCheck = myWuerfel.GetComponent<Wuerfel> ();
							wCheck.InitializeChildLoop ();
							UnityEngine.Object myNextChild;
							do {
								myNextChild = wCheck.GetChild ();
								if (myNextChild == null)
									break;
								myMalen.mMalenDirekt ((GameObject)myNextChild, batch);
							} while (myNextChild != null);
							myMalen.mMalenDirekt (wCheck.w0, batch);
							myAuswahl.AuswahlAufh ();
							myMalen.mStop ();
							disableButtons ();
						} else {
							myInactiveScript.MessageBox ("Bitte erst Farbe klicken!");
						}
					}
					iInside = 2;
				} else if (myEmpty2.tag == "Zugteil") {
					GameObject myZug = myEmpty2.transform.parent.gameObject;
					for (int i = 0; i < myZug.transform.childCount; i++) {
						GameObject myZugTeil = myZug.transform.GetChild (i).gameObject;
						if (myZugTeil.tag == "Zugteil") {
							myMalen.mMalenDirekt (myZugTeil, batch);
						}
					}
					myAuswahl.AuswahlAufh ();
					myMalen.mStop ();
					myInactiveScript.stopLok = false;
					disableButtons ();
				} else if (myEmpty2.tag == "Bauplatte") {
					myMalen.mMalenDirekt (myEmpty2, batch);
					myAuswahl.AuswahlAufh ();
					myMalen.mStop ();
					disableButtons ();
				} else if (myEmpty2.tag == "Hausteil") {
					myMalen.mMalenDirekt (myEmpty2, batch);
					myAuswahl.AuswahlAufh ();
					myMalen.mStop ();
					disableButtons ();
				} else if (myEmpty2.tag == "Dachteil") {
					myMalen.mMalenDirekt (myEmpty2, batch);
					myAuswahl.AuswahlAufh ();
					myMalen.mStop ();
					disableButtons ();
				} else
					UnityEngine.Debug.Log ("kein bemahlbares Objekt ausgewählt");

				myAuswahl.AuswahlAufheben ();
				bAuswahlSelect = false;
			}
			if (bMDoAllSelectedPressed) {
				bMDoAllSelectedPressed = false;
				myInactiveScript.stopLok = false;
				if (myMalen.mMalen (batch)) {
					myAuswahl.AuswahlAufh ();
					myMalen.mStop ();
					iInside = 2;
					bAuswahlSelect = false;
					myInactiveScript.stopLok = false;
					disableButtons ();
				}
			}
		}
		if (bMBackPressed) {
			bMBackPressed = false;
			myAuswahl.AuswaehlenZurueck ();
		}
		if (bMAbbruchPressed) {
			lookStop ();
			bMAbbruchPressed = false;
			myMalen.mStop ();
			showPopUpWindowSetMalen = false;
			myAuswahl.AuswahlAufheben ();
			bAuswahlSelect = false;
			myInactiveScript.stopLok = false;
			if (myObjektbedienung != null) {
				myObjektbedienung.ObjektbedienungEinblenden ();
			}
			myBatchScript.stepEnd ();
		}
	}

	void OnTriggerEnter(Collider other) {
		iInside = 1;
	}
	void OnTriggerStay(Collider other) {
		iInside = 1;
	}
	void OnTriggerExit(Collider other) {
		iInside = 2;
	}

	public bool GetBlocked() {
		return blocked;
	}

	public GameObject GetMySchieneGeradeBild() {
		return mySchieneGeradeBild;
	}
	public GameObject GetMySchieneGerade() {
		return mySchieneGerade;
	}
	public GameObject GetMySchieneGeradeV() {
		return mySchieneGeradeV;
	}
	public GameObject GetMySchieneBogenBild() {
		return mySchieneBogenBild;
	}
	public GameObject GetMySchieneBogen() {
		return mySchieneBogen;
	}

	private void Renew() {
		instObj = GameObject.Find ("InstObjekte");
		myWuerfel2.transform.parent = instObj.transform;
	}

	public void OnButtonFahrenPressed() {
		if (myInactiveScript != null) {
			myInactiveScript.setKollisionssperreWegenBearbeitung (false);
		}

		if (myVorlagen == null) {
			myVorlagen = GameObject.Find ("Vorlagen");
		}
		GameObject gO = myVorlagen.transform.Find ("EmptyZugsteuerung").gameObject;
		GameObject gO2 = Instantiate (gO);
		Zugsteuerung myZug = gO2.GetComponent<Zugsteuerung> ();

		if (gameObject.activeInHierarchy) {
			myZug.GibPosition (transform);
		} else {
			myZug.GibPosition (GameObject.Find ("Oberflieger").gameObject.transform);
		}

		if (myInactive == null) {
			instObj = GameObject.Find ("InstObjekte");
		}
		gO2.transform.SetParent (instObj.transform);
		gO2.name = "Zugsteuerung";
		gO2.SetActive (true);
	}

	public void OnEndPressed () {
			#if UNITY_WINRT && !UNITY_EDITOR
			AppHelper.Quit();
			#else
			Application.Quit();
			#endif

	}

	public bool GetBaumenueOn() {
		if (bMenueAusgeblendet || !gameObject.activeInHierarchy) {
			return false;
		}
		return true;
	}

	public void OnEinstellmenueLicht() {
		OnEinstellmenueLicht (false);
	}
	public void OnEinstellmenueLicht(bool bBatch) {
		if (myInactiveScript == null) {
			myInactive = GameObject.Find ("InaktivierbareObjekte");
			myInactiveScript = myInactive.GetComponent<Inaktiv> ();
			myBatchScript = myInactive.GetComponent<Batch> ();
		}

		sliderLight = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonLicht/SliderLight").gameObject;

		if (bBatch) {
			fHelligkeitAlt = fHelligkeit;
			sliderScript = sliderLight.GetComponent<Slider> ();
			GameObject gWert = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonLicht/SliderLight/Panel/Wert").gameObject;
			wertLicht = gWert.GetComponent<Text> ();	
			fHelligkeit = myBatchScript.getParameterFloat ("Helligkeit");
			wertLicht.text = fHelligkeit.ToString ();
			sliderScript.value = fHelligkeit;

			myBatchScript.stepEnd ();
		}

		if (!bBatch) {
			resetEinstellungsmenue (1);

			if (!bLightToggle) {
				fHelligkeitAlt = fHelligkeit;
				sliderLight.SetActive (true);
				sliderScript = sliderLight.GetComponent<Slider> ();
				sliderScript.onValueChanged.AddListener (OnValueLightChanged);
				GameObject gWert = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonLicht/SliderLight/Panel/Wert").gameObject;
				wertLicht = gWert.GetComponent<Text> ();
			} else {
				sliderLight.SetActive (false);
				sliderScript.onValueChanged.RemoveAllListeners ();
			}
			bLightToggle = !bLightToggle;
		}
	}
	public void OnValueLightChanged(float value) {
		fHelligkeit = value;
		if (wertLicht == null) {
			GameObject gWert = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonLicht/SliderLight/Panel/Wert").gameObject;
			wertLicht = gWert.GetComponent<Text> ();
		}
		wertLicht.text = value.ToString ();
	}
	public void resetEinstellungsmenue(int iSperre) {
		if (fHelligkeitAlt != 0.0f && fHelligkeit != fHelligkeitAlt) {
			fHelligkeitAlt = 0.0f;
		}
		if (fVolumeAlt != 0.0f && fVolume != fVolumeAlt) {
			fVolumeAlt = 0.0f;
		}
		if (iRasterAlt != 0) {
			int iValue = Convert.ToInt16 (sliderScriptRaster.value);
			try {
				iValue = myRasterScript.ChooseRaster (iValue);
			} catch {
				myRasterScript = GetComponent<Raster> ();
				iValue = myRasterScript.ChooseRaster (iValue);
			}
			if (iValue != iRasterAlt) {
				myBatchScript.setBasis ();
				myBatchScript.beginStep ("GlobRaster", 1, "Raster");
				myBatchScript.addParameter ("Wert", iValue);
				iRasterAlt = 0;
			}
		}
		if (iGeschwindigkeitsSchrittAlt != 0 && geschwindigkeitsSchritt != iGeschwindigkeitsSchrittAlt) {
			iGeschwindigkeitsSchrittAlt = 0;
		}

		if (bLightToggle && iSperre != 1) {
			bLightToggle = false;
			sliderLight.SetActive (false);
		}
		if (bSoundToggle && iSperre != 2) {
			bSoundToggle = false;
			sliderSound.SetActive (false);
		}
		if (bRasterToggle && iSperre != 3) {
			bRasterToggle = false;
			sliderRaster.SetActive (false);
		}
		if (bToggleButtonGeschwindigkeit && iSperre != 4) {
			bToggleButtonGeschwindigkeit = false;
			myGruppeGeschwindigkeit.SetActive(false);
		}
	}

	public void OnEinstellmenueTon() {
		if (myInactiveScript == null) {
			myInactive = GameObject.Find ("InaktivierbareObjekte");
			myInactiveScript = myInactive.GetComponent<Inaktiv> ();
			myBatchScript = myInactive.GetComponent<Batch> ();

		}

		sliderSound = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonLautstaerke/SliderSound").gameObject;
		resetEinstellungsmenue (2);

		if(!bSoundToggle) {
			fVolumeAlt = fVolume;
			sliderSound.SetActive (true);
			sliderScriptSound = sliderSound.GetComponent<Slider> ();
			GameObject gWert = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonLautstaerke/SliderSound/Panel/Wert").gameObject;
			wertTon = gWert.GetComponent<Text> ();	
		}
		else {
			sliderSound.SetActive (false);
		}
		bSoundToggle=!bSoundToggle;
	}
	public void OnValueSoundChanged(float value) {
		if (sliderScriptSound == null) {
			return;
		}
		fVolume = (Mathf.Exp(sliderScriptSound.value) - 1.0f) / (Mathf.Exp (1.0f) - 1.0f);
		wertTon.text = fVolume.ToString ();
	}
	public void OnButtonSoundTestPressed() {
		GameObject gSlider = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonLautstaerke/SliderSound/ButtonTest").gameObject;
		AudioSource aSoundtest = gSlider.gameObject.GetComponent<AudioSource> ();
		aSoundtest.volume = fVolume;
		aSoundtest.Play ();
	}

	public void OnEinstellmenueRaster() {
		if (myInactiveScript == null) {
			myInactive = GameObject.Find ("InaktivierbareObjekte");
			myInactiveScript = myInactive.GetComponent<Inaktiv> ();
			myBatchScript = myInactive.GetComponent<Batch> ();

		}

		sliderRaster = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonRaster/SliderRaster").gameObject;
		resetEinstellungsmenue (3);

		if(!bRasterToggle) {
			sliderRaster.SetActive (true);
			sliderScriptRaster = sliderRaster.GetComponent<Slider> ();
			GameObject gWert = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonRaster/SliderRaster/Panel/Wert").gameObject;
			wertRaster = gWert.GetComponent<Text> ();
			if (myRasterScript == null) {
				myRasterScript = GetComponent<Raster> ();
			}
			iRasterAlt = myRasterScript.GetRaster ();
			sliderScriptRaster.value = (float)myRasterScript.GetRaster ();
			wertRaster.text = Convert.ToString (myRasterScript.GetRaster ());
		}
		else {
			sliderRaster.SetActive (false);
		}
		bRasterToggle=!bRasterToggle;
	}
	public void OnValueRasterChanged(float value) {
		if (sliderScriptRaster == null) {
			return;
		}
		int iValue = Convert.ToInt16 (sliderScriptRaster.value);
		try {
			iValue = myRasterScript.ChooseRaster (iValue);
		} catch {
			myRasterScript = GetComponent<Raster> ();
			iValue = myRasterScript.ChooseRaster (iValue);
		}
		wertRaster.text = Convert.ToString (iValue);
		myRasterScript.SetRaster (iValue);
	}
	public void OnButtonShowRasterPressed() {
		myRasterScript.bShowRaster = !myRasterScript.bShowRaster;
	}

	public void OnEinstellmenueGeschwindigkeit() {
		if (myInactiveScript == null) {
			myInactive = GameObject.Find ("InaktivierbareObjekte");
			myInactiveScript = myInactive.GetComponent<Inaktiv> ();
			myBatchScript = myInactive.GetComponent<Batch> ();
		}

		sliderGeschwindigkeit = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeTasten/SliderGeschwindigkeit").gameObject;
		iGeschwindigkeitsSchrittAlt = geschwindigkeitsSchritt;
		sliderGeschwindigkeit.SetActive (true);
		sliderScriptGeschwindigkeit = sliderGeschwindigkeit.GetComponent<Slider> ();
		GameObject gWert = myInactiveScript.GetObject ("MenueEinstellungen").transform.Find ("VerschiebbarerBereich/ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeTasten/Panel/Wert").gameObject;
		wertGeschwindigkeit = gWert.GetComponent<Text> ();
		wertGeschwindigkeit.text = geschwindigkeitsSchritt.ToString();
		sliderScriptGeschwindigkeit.value = (float)geschwindigkeitsSchritt;
	}
	public void OnValueGeschwindigkeitChanged (float value) {
		geschwindigkeitsSchritt = Convert.ToInt16 (sliderScriptGeschwindigkeit.value);
		wertGeschwindigkeit.text = geschwindigkeitsSchritt.ToString ();
	}
	public void setGeschwindigkeit(int value) {
		if (value < 1 || value > 20)
			return;
		geschwindigkeitsSchritt = value;
		if (wertGeschwindigkeit != null) {
			wertGeschwindigkeit.text = geschwindigkeitsSchritt.ToString ();
		}
	}

	public void OnEinstellmenueSpeichern() {
		if (fHelligkeitAlt != 0.0f && fHelligkeit != fHelligkeitAlt) {
			myBatchScript.setBasis ();
			myBatchScript.beginStep ("Licht", 1, "Licht");
			myBatchScript.addParameter ("Helligkeit", fHelligkeit);
			fHelligkeitAlt = 0.0f;
		}
		if (fVolumeAlt != 0.0f && fVolume != fVolumeAlt) {
			myBatchScript.setBasis ();
			myBatchScript.beginStep ("Ton", 1, "Ton");
			myBatchScript.addParameter ("Lautstaerke", fVolume);
			fVolumeAlt = 0.0f;
		}
		if (iRasterAlt != 0) {
			int iValue = Convert.ToInt16 (sliderScriptRaster.value);
			try {
				iValue = myRasterScript.ChooseRaster (iValue);
			} catch {
				myRasterScript = GetComponent<Raster> ();
				iValue = myRasterScript.ChooseRaster (iValue);
			}
			if (iValue != iRasterAlt) {
				myBatchScript.setBasis ();
				myBatchScript.beginStep ("GlobRaster", 1, "Raster");
				myBatchScript.addParameter ("Wert", iValue);
				iRasterAlt = 0;
			}
		}
		if (iGeschwindigkeitsSchrittAlt != 0 && iGeschwindigkeitsSchrittAlt != geschwindigkeitsSchritt) {
			myBatchScript.setBasis ();
			myBatchScript.beginStep ("Geschwindigkeit", 1, "Geschwindigkeit");
			myBatchScript.addParameter ("Wert", geschwindigkeitsSchritt);
		}
	}

	public void OnButtonGeschwindigkeitPressed() {
		if (!bToggleButtonGeschwindigkeit) {
			resetEinstellungsmenue (4);
			myGruppeGeschwindigkeit.SetActive (true);
			bToggleButtonGeschwindigkeit = true;
		} else {
			myGruppeGeschwindigkeit.SetActive (false);
			bToggleButtonGeschwindigkeit = false;
		}
	}

	public void OnEinstellmenueTastenPressed() {
		if (bToggleZeit) {
			myGruppeZeit.SetActive (false);
			bToggleZeit = false;
		}
		if (!bToggleTasten) {
			myGruppeTasten.SetActive (true);
			OnEinstellmenueGeschwindigkeit ();
			bToggleTasten = true;
		} else {
			myGruppeTasten.SetActive (false);
			bToggleTasten = false;
		}
	}
	public void OnEinstellmenueZeitPressed() {
		if (bToggleTasten) {
			myGruppeTasten.SetActive (false);
			bToggleTasten = false;
		}
		if (!bToggleZeit) {
			myGruppeZeit.SetActive (true);
			bToggleZeit = true;
			myTextZeit.text = timeAct.ToString();
		} else {
			myGruppeZeit.SetActive (false);
			bToggleZeit = false;
		}
	}

}
