/*
 * Places a movable cursor box for a file to be loaded into the scene, lets the user shift it on a
 * grid, rotate it and orbit the camera around it through a menu, and then hands the file path and
 * an offset to the batch component for loading. Control runs from fortsetzenNachladen, which shows
 * the cursor and wires the menu in MenueNachladenAufblenden, through the button and slider
 * handlers that change the cursor transform, to OnButtonFertigPressed. That method starts
 * BatchdateiNachladen with RuecksprungNachladen as its callback. The callback rotates the loaded
 * objects around a shared pivot (setPivot, then resetPivot) and moves the camera. The cursor
 * transform, fRaster, myPfadNachladenAlt, bToggleNachladen and iDurchlauf are shared across these
 * calls, and Start must have filled the scene references before any of them runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.UI;
using System.Xml.Serialization;
using RasterObjekte;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Start fetches DalvoZo with GetComponent on this same GameObject and then reads Raster from that
/// object, so all three components must sit together.
/// </summary>
public class LadenSpeichern : MonoBehaviour
{
    private GameObject myVorlagen;
    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    private GameObject myInstObjekte;
    private Batch myBatchScript;
    private GameObject myCursorNachladen;
    private DalvoZo myStillstandsKamera;
    private Raster myRaster;
    /// <summary>
    /// Step in world units for the Verschieben buttons. It starts at 2 and is replaced by
    /// zulRaster[myRasterIndex] once a grid button is pressed.
    /// </summary>
    private float fRaster = 2;
    /// <summary>
    /// Index into zulRaster. The start value 3 assumes zulRaster has at least four entries, because
    /// the first Minus press with fewer would step past the end.
    /// </summary>
    private int myRasterIndex = 3;
    private int[] zulRaster;

    private Text myTextRasterWert;
    private Text myWertTyp;

    private Button myButtonHochVerschieben;
    private Button myButtonHochKameraDrehen;
    private Button myButtonRunterVerschieben;
    private Button myButtonRunterKameraDrehen;
    private Button myButtonLinksVerschieben;
    private Button myButtonLinksKameraDrehen;
    private Button myButtonRechtsVerschieben;
    private Button myButtonRechtsKameraDrehen;
    private Button myButtonVorneVerschieben;
    private Button myButtonVorneKameraDrehen;
    private Button myButtonHintenVerschieben;
    private Button myButtonHintenKameraDrehen;
    private Button myButtonFertig;
    private Button myButtonAllesLoeschen;
    private Button myButtonDrehen;
    private Button myButtonRasterPlus;
    private Button myButtonRasterMinus;
    private Button myButtonMehr;
    private Slider sliderScriptRotate;
    private InputField wertRotate;
    private float fRotate;

    private GameObject myMenueNachladen;

    /// <summary>
    /// True while the cursor and menu are shown. Each call to fortsetzenNachladen with the same
    /// path flips it.
    /// </summary>
    public Boolean bToggleNachladen;

    /// <summary>
    /// Origin subtracted from the cursor position in OnButtonFertigPressed to form the load offset.
    /// It is taken from posDiffIni when the menu opens.
    /// </summary>
    private Vector3 myPosOriNachladenAlt = Vector3.zero;
    private Vector3 myPosDiffIni = Vector3.zero;
    /// <summary>
    /// Last requested path. A different path resets the toggle so the menu opens. The field is
    /// emptied after a load starts or after AllesLoeschen, so the next call counts as a new path.
    /// </summary>
    private string myPfadNachladenAlt;
    private string myTyp;
    /// <summary>
    /// Distance kept between camera and cursor when RuecksprungNachladen moves the camera after
    /// loading.
    /// </summary>
    private float fEntfernung;
    private bool bZeigerGesetzt;
    /// <summary>
    /// Pass counter, 1 or 2. It becomes 2 only in debug mode after the first callback, so the next
    /// Fertig press finishes without loading again.
    /// </summary>
    private int iDurchlauf = 1;
    /// <summary>
    /// Cursor rotation captured at Fertig. It is passed to the batch as parameter "rotDiff" unless
    /// it is the identity.
    /// </summary>
    private Quaternion rotDiff = Quaternion.identity;
    /// <summary>
    /// When true, the menu and cursor stay visible after Fertig, and the finishing work in
    /// RuecksprungNachladen waits for the second pass.
    /// </summary>
    private bool bDebug;
    /// <summary>
    /// Pairs setPivot with resetPivot: each returns at once if the other has not run since.
    /// </summary>
    private bool pivotSet;
    private Vector3 pivotPoint;
    /// <summary>
    /// Temporary empty object that holds the reparented loaded objects while they are rotated
    /// together.
    /// </summary>
    private GameObject myGneu;
    /// <summary>
    /// Original parent and local scale of each reparented top-level transform, used by resetPivot
    /// to put them back.
    /// </summary>
    private List<ParentList> myParentList;
    public class ParentList
    {
        public Transform myTr;
        public Transform myParent;
        public Vector3 myScale;
    }
    // Use this for initialization
    void Start()
    {
        // Sets the current thread to the invariant culture, so float.Parse in
        // OnValueRotateChanged2 and the "" + float texts use a dot as the decimal separator.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        myVorlagen = GameObject.Find("Vorlagen");

        myInactive = GameObject.Find("InaktivierbareObjekte");
        // Inaktiv and Batch both live on InaktivierbareObjekte. The cursor is looked up through
        // Transform.Find, which also returns inactive children, so it is found while hidden.
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();
        myCursorNachladen = myInactive.transform.Find("CursorNachladen").gameObject;

        myStillstandsKamera = gameObject.GetComponent<DalvoZo>();
        myRaster = myStillstandsKamera.GetComponent<Raster>();
        // Allowed grid steps, cycled by the Raster plus and minus buttons.
        zulRaster = myRaster.GetRasterArray();

        myInstObjekte = GameObject.Find("InstObjekte");
    }

    public void fortsetzenLaden(Boolean bOn)
    {
        
    }

    public void fortsetzenSpeichern(Boolean bOn)
    {
        
    }
    public void GroessendateiFuerNachladenErzeugen()
    {
       
    }

    private void MenueLadenAufblenden()
    {
        
    }

    private void MenueLadenLoeschen()
    {
        
    }

    /// <summary>
    /// Every control is looked up by a fixed child path, so a renamed or moved child makes Find
    /// return null and the .gameObject access throw. Listeners are added on each opening, which is
    /// why MenueNachladenLoeschen clears the movement, Fertig and grid button listeners before it
    /// deactivates the menu.
    /// </summary>
    private void MenueNachladenAufblenden(string myTyp)
    {
        myInactiveScript.activate("MenueNachladen");
        myMenueNachladen = myInactiveScript.GetObject("MenueNachladen");

        myWertTyp = myMenueNachladen.transform.Find("VerschiebbarerBereich/WertTyp").gameObject.GetComponent<Text>();
        myWertTyp.text = myTyp;

        GameObject myButtonHochVerschiebenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeHoch/ButtonHochVerschieben").gameObject;
        myButtonHochVerschieben = myButtonHochVerschiebenObj.GetComponent<Button>();
        myButtonHochVerschieben.onClick.AddListener(OnButtonHochVerschiebenPressed);

        GameObject myButtonHochKameraDrehenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeHoch/ButtonHochKameraDrehen").gameObject;
        myButtonHochKameraDrehen = myButtonHochKameraDrehenObj.GetComponent<Button>();
        myButtonHochKameraDrehen.onClick.AddListener(OnButtonHochKameraDrehenPressed);

        GameObject myButtonRunterVerschiebenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeRunter/ButtonRunterVerschieben").gameObject;
        myButtonRunterVerschieben = myButtonRunterVerschiebenObj.GetComponent<Button>();
        myButtonRunterVerschieben.onClick.AddListener(OnButtonRunterVerschiebenPressed);

        GameObject myButtonRunterKameraDrehenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeRunter/ButtonRunterKameraDrehen").gameObject;
        myButtonRunterKameraDrehen = myButtonRunterKameraDrehenObj.GetComponent<Button>();
        myButtonRunterKameraDrehen.onClick.AddListener(OnButtonRunterKameraDrehenPressed);

        GameObject myButtonLinksVerschiebenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeLinks/ButtonLinksVerschieben").gameObject;
        myButtonLinksVerschieben = myButtonLinksVerschiebenObj.GetComponent<Button>();
        myButtonLinksVerschieben.onClick.AddListener(OnButtonLinksVerschiebenPressed);

        GameObject myButtonLinksKameraDrehenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeLinks/ButtonLinksKameraDrehen").gameObject;
        myButtonLinksKameraDrehen = myButtonLinksKameraDrehenObj.GetComponent<Button>();
        myButtonLinksKameraDrehen.onClick.AddListener(OnButtonLinksKameraDrehenPressed);

        GameObject myButtonRechtsVerschiebenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeRechts/ButtonRechtsVerschieben").gameObject;
        myButtonRechtsVerschieben = myButtonRechtsVerschiebenObj.GetComponent<Button>();
        myButtonRechtsVerschieben.onClick.AddListener(OnButtonRechtsVerschiebenPressed);

        GameObject myButtonRechtsKameraDrehenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeRechts/ButtonRechtsKameraDrehen").gameObject;
        myButtonRechtsKameraDrehen = myButtonRechtsKameraDrehenObj.GetComponent<Button>();
        myButtonRechtsKameraDrehen.onClick.AddListener(OnButtonRechtsKameraDrehenPressed);

        GameObject myButtonVorneVerschiebenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeVorne/ButtonVorneVerschieben").gameObject;
        myButtonVorneVerschieben = myButtonVorneVerschiebenObj.GetComponent<Button>();
        myButtonVorneVerschieben.onClick.AddListener(OnButtonVorneVerschiebenPressed);

        GameObject myButtonVorneKameraDrehenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeVorne/ButtonVorneKameraDrehen").gameObject;
        myButtonVorneKameraDrehen = myButtonVorneKameraDrehenObj.GetComponent<Button>();
        myButtonVorneKameraDrehen.onClick.AddListener(OnButtonVorneKameraDrehenPressed);

        GameObject myButtonHintenVerschiebenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeHinten/ButtonHintenVerschieben").gameObject;
        myButtonHintenVerschieben = myButtonHintenVerschiebenObj.GetComponent<Button>();
        myButtonHintenVerschieben.onClick.AddListener(OnButtonHintenVerschiebenPressed);

        GameObject myButtonHintenKameraDrehenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeHinten/ButtonHintenKameraDrehen").gameObject;
        myButtonHintenKameraDrehen = myButtonHintenKameraDrehenObj.GetComponent<Button>();
        myButtonHintenKameraDrehen.onClick.AddListener(OnButtonHintenKameraDrehenPressed);

        GameObject myButtonAllesLoeschenObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/ButtonAllesLoeschen").gameObject;
        myButtonAllesLoeschen = myButtonAllesLoeschenObj.GetComponent<Button>();
        myButtonAllesLoeschen.onClick.AddListener(OnButtonAllesLoeschenPressed);

        GameObject myButtonFertigObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/ButtonFertig").gameObject;
        myButtonFertig = myButtonFertigObj.GetComponent<Button>();
        myButtonFertig.onClick.AddListener(OnButtonFertigPressed);

        GameObject myButtonMehrObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/ButtonMehr").gameObject;
        myButtonMehr = myButtonMehrObj.GetComponent<Button>();

        GameObject mySliderRotateObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeDrehen/SliderRotate").gameObject;
        sliderScriptRotate = mySliderRotateObj.GetComponent<Slider>();
        // The delegate reads the slider value itself rather than the value the event passes.
        sliderScriptRotate.onValueChanged.AddListener(delegate { OnValueRotateChanged(sliderScriptRotate.value); });

        GameObject myWertRotateObj = myMenueNachladen.transform.Find("VerschiebbarerBereich/GruppeDrehen/SliderRotate/InputField").gameObject;
        wertRotate = myWertRotateObj.GetComponent<InputField>();
        wertRotate.onValueChanged.AddListener(delegate { OnValueRotateChanged2(wertRotate.text); });
        // The start rotation is the cursor's world yaw, which eulerAngles reports in 0 to 360, so
        // a cursor at -90 shows as 270. Both value listeners are already attached, so the next two
        // assignments run the handlers, which snap the value and write the rotation back to the
        // cursor.
        fRotate = myCursorNachladen.transform.rotation.eulerAngles.y;
        wertRotate.text = "" + fRotate;
        sliderScriptRotate.value = fRotate;

        GameObject myButtonRasterPlusObj =
            myMenueNachladen.transform.Find("VerschiebbarerBereich/UntermenueRaster/VBUntermenueRaster/ButtonRaster+").
                gameObject;
        myButtonRasterPlus = myButtonRasterPlusObj.GetComponent<Button>();
        myButtonRasterPlus.onClick.AddListener(OnButtonRasterPlusPressed);

        GameObject myButtonRasterMinusObj =
            myMenueNachladen.transform.Find("VerschiebbarerBereich/UntermenueRaster/VBUntermenueRaster/ButtonRaster-").
                gameObject;
        myButtonRasterMinus = myButtonRasterMinusObj.GetComponent<Button>();
        myButtonRasterMinus.onClick.AddListener(OnButtonRasterMinusPressed);

        GameObject myTextRasterWertObj =
            myMenueNachladen.transform.Find("VerschiebbarerBereich/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert").
                gameObject;
        myTextRasterWert = myTextRasterWertObj.GetComponent<Text>();
        // Shows fRaster, which starts at 2 and does not depend on myRasterIndex until a grid
        // button is pressed.
        myTextRasterWert.text = "" + fRaster;
    }

    private void MenueNachladenLoeschen()
    {
        // Only returns if the menu was never opened. The button fields are not cleared, so a
        // repeated call removes the listeners again and deactivates the menu again.
        if (myButtonHochVerschieben == null)
        {
            return;
        }
        myButtonHochVerschieben.onClick.RemoveAllListeners();
        myButtonHochKameraDrehen.onClick.RemoveAllListeners();
        myButtonRunterVerschieben.onClick.RemoveAllListeners();
        myButtonRunterKameraDrehen.onClick.RemoveAllListeners();
        myButtonLinksVerschieben.onClick.RemoveAllListeners();
        myButtonLinksKameraDrehen.onClick.RemoveAllListeners();
        myButtonRechtsVerschieben.onClick.RemoveAllListeners();
        myButtonRechtsKameraDrehen.onClick.RemoveAllListeners();
        myButtonVorneVerschieben.onClick.RemoveAllListeners();
        myButtonVorneKameraDrehen.onClick.RemoveAllListeners();
        myButtonHintenVerschieben.onClick.RemoveAllListeners();
        myButtonHintenKameraDrehen.onClick.RemoveAllListeners();
        myButtonFertig.onClick.RemoveAllListeners();
        myButtonRasterPlus.onClick.RemoveAllListeners();
        myButtonRasterMinus.onClick.RemoveAllListeners();
        myInactiveScript.deActivate("MenueNachladen");
        myMenueNachladen = null;
    }

    private void MenueSpeichernAufblenden()
    {
        
    }

    private void MenueSpeichernLoeschen()
    {
        
    }

    void BaumenueAktualisieren()
    {
      
    }

    /// <summary>
    /// Picks the cursor anchor. If GetZeiger returns anything other than negative infinity, that
    /// point is used and myPosOri is passed on as the offset origin with bZeigerGesetzt true.
    /// Otherwise myPosOri serves as both anchor and origin.
    /// </summary>
    public void fortsetzenNachladen(Vector3 myScale, float myRot, Vector3 myPosOri, string myPfadNachladen, string myTypU, float fEntfernungU)
    {
        Vector3 zeiger = myStillstandsKamera.GetZeiger();
        if (!zeiger.Equals(Vector3.negativeInfinity))
        {
            fortsetzenNachladen(myScale, myRot, zeiger, myPfadNachladen, myTypU, fEntfernungU, myPosOri, true);
        }
        else
        {
            fortsetzenNachladen(myScale, myRot, myPosOri, myPfadNachladen, myTypU, fEntfernungU, myPosOri, false);
        }
    }

    /// <summary>
    /// Works as a toggle: the first call for a path shows the cursor and menu, and a second call
    /// with the same path hides them. A different path always shows them.
    /// </summary>
    public void fortsetzenNachladen(Vector3 myScale, float myRot, Vector3 myPosOri, string myPfadNachladen, string myTypU, float fEntfernungU,
        Vector3 posDiffIni, bool bZeigerGesetzt)
    {
        fEntfernung = fEntfernungU;
        if (myPfadNachladenAlt != myPfadNachladen)
        {
            bToggleNachladen = false;
        }
        myPosDiffIni = posDiffIni;
        myPfadNachladenAlt = myPfadNachladen;
        if (!bToggleNachladen)
        {
            GameObject objZielObj = myStillstandsKamera.getLookObj();
            if (objZielObj != null && !bZeigerGesetzt)
            {
                // Stacks the cursor on the looked-at object. For example, a target at y 5 with
                // height 2 and a cursor of height 4 gives y = 5 + (2 + 0.01 + 1) = 8.01, so the
                // cursor bottom sits at 6.01, just above the target top at 6.
                myCursorNachladen.transform.position = objZielObj.transform.position +
                                                   (myScale.y / 2 + 0.01f +
                                                    objZielObj.transform.localScale.y / 2) * Vector3.up;
            }
            else
            {
                // Otherwise the cursor bottom rests 0.01 above the anchor point.
                myCursorNachladen.transform.position = myPosOri + Vector3.up * (myScale.y / 2 + 0.01f);
            }
            myCursorNachladen.transform.localScale = myScale;
            myCursorNachladen.transform.rotation = Quaternion.Euler(0, myRot, 0);
            myCursorNachladen.SetActive(true);
            myPosOriNachladenAlt = posDiffIni;
            myStillstandsKamera.transform.LookAt(myCursorNachladen.transform);
            // Pulls the camera back along the line from the cursor to the camera, to a distance of
            // 50 plus the cursor's x and z scale. A cursor scaled (10, 4, 6) puts the camera 66
            // units from its center.
            Vector3 myPosDiff =
                (myStillstandsKamera.transform.position - myCursorNachladen.transform.position).normalized *
                (50 + myCursorNachladen.transform.localScale.z + myCursorNachladen.transform.localScale.x) +
                myCursorNachladen.transform.position;
            // Keeps the camera from going below half the cursor height.
            if (myPosDiff.y < myCursorNachladen.transform.localScale.y / 2)
            {
                myPosDiff = new Vector3(myPosDiff.x, myCursorNachladen.transform.localScale.y / 2, myPosDiff.z);
            }
            myStillstandsKamera.transform.position = myPosDiff;
            myStillstandsKamera.transform.LookAt(myCursorNachladen.transform);
            MenueNachladenAufblenden(myTypU);

            myTyp = myTypU;
            bToggleNachladen = true;
        }
        else
        {
            // Second call with the same path: the cursor and menu are hidden and the toggle is
            // reset.
            myCursorNachladen.SetActive(false);
            MenueNachladenLoeschen();
            bToggleNachladen = false;
        }
    }

    private void OnButtonHochVerschiebenPressed()
    {
        // Each Verschieben handler moves the cursor one fRaster step along a world axis and gives
        // Nachfahren the same delta together with the new cursor position.
        myCursorNachladen.transform.position = myCursorNachladen.transform.position + fRaster * Vector3.up;
        myStillstandsKamera.Nachfahren(fRaster * Vector3.up, myCursorNachladen.transform.position);
    }

    private void OnButtonHochKameraDrehenPressed()
    {
        // Puts the camera on the cursor's negative local up axis at its current distance, then
        // aims it at the cursor.
        Vector3 vDiff = myStillstandsKamera.transform.position - myCursorNachladen.transform.position;
        Vector3 myRotVec = myCursorNachladen.transform.up;
        Vector3 myPosNeu = myCursorNachladen.transform.position - myRotVec * vDiff.magnitude;
        myStillstandsKamera.transform.position = myPosNeu;
        myStillstandsKamera.transform.LookAt(myCursorNachladen.transform.position);
    }

    private void OnButtonRunterVerschiebenPressed()
    {
        // Moves down only while the cursor center is above half its height plus GetRaster(). With
        // height 4 and a grid of 2, y must exceed 4, so the cursor cannot be pushed under the
        // ground plane.
        if (myCursorNachladen.transform.position.y >
            myCursorNachladen.transform.localScale.y / 2 + myRaster.GetRaster())
        {
            myCursorNachladen.transform.position = myCursorNachladen.transform.position + fRaster * -Vector3.up;
            myStillstandsKamera.Nachfahren(fRaster * -Vector3.up, myCursorNachladen.transform.position);
        }
    }

    private void OnButtonRunterKameraDrehenPressed()
    {
        Vector3 vDiff = myStillstandsKamera.transform.position - myCursorNachladen.transform.position;
        // The cursor only ever gets a yaw rotation, so this axis is world up, which places the
        // camera above the cursor.
        Vector3 myRotVec = -myCursorNachladen.transform.up;
        Vector3 myPosNeu = myCursorNachladen.transform.position - myRotVec * vDiff.magnitude;
        myStillstandsKamera.transform.position = myPosNeu;
        myStillstandsKamera.transform.LookAt(myCursorNachladen.transform.position);
    }

    private void OnButtonLinksVerschiebenPressed()
    {
        myCursorNachladen.transform.position = myCursorNachladen.transform.position + fRaster * -Vector3.right;
        myStillstandsKamera.Nachfahren(fRaster * -Vector3.right, myCursorNachladen.transform.position);
    }

    private void OnButtonLinksKameraDrehenPressed()
    {
        Vector3 vDiff = myStillstandsKamera.transform.position - myCursorNachladen.transform.position;
        Vector3 myRotVec = myCursorNachladen.transform.right;
        // The cursor's right axis is horizontal, so the added 40 up lengthens the distance. At a
        // distance of 60 the camera ends up sqrt(60² + 40²), about 72.1, from the cursor.
        Vector3 myPosNeu = myCursorNachladen.transform.position - myRotVec * vDiff.magnitude + 40 * Vector3.up;
        myStillstandsKamera.transform.position = myPosNeu;
        myStillstandsKamera.transform.LookAt(myCursorNachladen.transform.position);
    }

    private void OnButtonRechtsVerschiebenPressed()
    {
        myCursorNachladen.transform.position = myCursorNachladen.transform.position + fRaster * Vector3.right;
        myStillstandsKamera.Nachfahren(fRaster * Vector3.right, myCursorNachladen.transform.position);
        
    }

    private void OnButtonRechtsKameraDrehenPressed()
    {
        Vector3 vDiff = myStillstandsKamera.transform.position - myCursorNachladen.transform.position;
        Vector3 myRotVec = -myCursorNachladen.transform.right;
        Vector3 myPosNeu = myCursorNachladen.transform.position - myRotVec * vDiff.magnitude + 40 * Vector3.up;
        myStillstandsKamera.transform.position = myPosNeu;
        myStillstandsKamera.transform.LookAt(myCursorNachladen.transform.position);
    }

    private void OnButtonVorneVerschiebenPressed()
    {
        // -Vector3.back is +z, the opposite step of the Hinten button.
        myCursorNachladen.transform.position = myCursorNachladen.transform.position + fRaster * -Vector3.back;
        myStillstandsKamera.Nachfahren(fRaster * -Vector3.back, myCursorNachladen.transform.position);
    }

    private void OnButtonVorneKameraDrehenPressed()
    {
        Vector3 vDiff = myStillstandsKamera.transform.position - myCursorNachladen.transform.position;
        Vector3 myRotVec = -myCursorNachladen.transform.forward;
        Vector3 myPosNeu = myCursorNachladen.transform.position - myRotVec * vDiff.magnitude + 40 * Vector3.up;
        myStillstandsKamera.transform.position = myPosNeu;
        myStillstandsKamera.transform.LookAt(myCursorNachladen.transform.position);
    }

    private void OnButtonHintenVerschiebenPressed()
    {
        myCursorNachladen.transform.position = myCursorNachladen.transform.position + fRaster * Vector3.back;
        myStillstandsKamera.Nachfahren(fRaster * Vector3.back, myCursorNachladen.transform.position);
    }

    private void OnButtonHintenKameraDrehenPressed()
    {
        Vector3 vDiff = myStillstandsKamera.transform.position - myCursorNachladen.transform.position;
        Vector3 myRotVec = myCursorNachladen.transform.forward;
        Vector3 myPosNeu = myCursorNachladen.transform.position - myRotVec * vDiff.magnitude + 40 * Vector3.up;
        myStillstandsKamera.transform.position = myPosNeu;
        myStillstandsKamera.transform.LookAt(myCursorNachladen.transform.position);
    }

    private void OnButtonAllesLoeschenPressed()
    {
        // Clearing the path makes the next fortsetzenNachladen call count as a new file. That
        // resets the toggle and reopens the menu even though bToggleNachladen is still true.
        MenueNachladenLoeschen();
        myPfadNachladenAlt = "";
        myCursorNachladen.SetActive(false);
    }

    private void OnButtonRasterPlusPressed()
    {
        // Plus walks toward lower indices and wraps from 0 to the last entry. With six entries,
        // index 0 becomes 5.
        if (myRasterIndex == 0)
        {
            myRasterIndex = zulRaster.Length-1;
        }
        else
        {
            myRasterIndex--;
        }
        // The int entry becomes the float step and the shown text.
        fRaster = zulRaster[myRasterIndex];
        myTextRasterWert.text = "" + fRaster;
    }


    private void OnButtonRasterMinusPressed()
    {
        // Minus walks toward higher indices and wraps from the last entry back to 0.
        if (myRasterIndex == zulRaster.Length - 1)
        {
            myRasterIndex = 0;
        }
        else
        {
            myRasterIndex++;
        }
        fRaster = zulRaster[myRasterIndex];
        myTextRasterWert.text = "" + fRaster;
    }

    private void OnButtonFertigPressed()
    {
        OnButtonFertigPressed(false);
    }

    /// <summary>
    /// With batch true the menu is left in place. On the second debug pass the load is skipped and
    /// the callback is run directly with success.
    /// </summary>
    private void OnButtonFertigPressed(bool batch)
    {
        if (iDurchlauf == 2)
        {
            if (!batch)
            {
                MenueNachladenLoeschen();
            }
            myCursorNachladen.SetActive(false);
            RuecksprungNachladen(true);
            return;
        }
        myInactiveScript.Blip(myTyp + " wird geladen");
        if (!(batch || bDebug))
        {
            MenueNachladenLoeschen();
        }

        // Taken before the cursor is hidden. RuecksprungNachladen also reads the cursor rotation
        // later to rotate the loaded objects.
        rotDiff = myCursorNachladen.transform.rotation;
        // The offset is the cursor bottom relative to the stored origin. A cursor at (10, 8.01, 4)
        // with origin zero and height 4 gives (10, 6.01, 4). The batch reports the result by
        // calling RuecksprungNachladen.
        myBatchScript.BatchdateiNachladen(myPfadNachladenAlt, RuecksprungNachladen, myCursorNachladen.transform.position - myPosOriNachladenAlt - myCursorNachladen.transform.localScale.y / 2 * Vector3.up);
        myPfadNachladenAlt = "";
        if (!bDebug)
        {
            myCursorNachladen.SetActive((false));
        }
    }   

    /// <summary>
    /// On failure it shows a message and returns before stepEnd. On success it rotates the loaded
    /// objects around their pivot, then clears the batch's loaded list. The list is cleared only
    /// after setPivot has read it.
    /// </summary>
    private void RuecksprungNachladen(Boolean bResult)
    {
        if (!bResult)
        {
            myInactiveScript.MessageBox("Laden schief gegangen");
            return;
        }
        if (iDurchlauf != 2)
        {
            myInactiveScript.MessageBox("Laden fertig");
        }

        if (!bDebug || iDurchlauf == 2)
        {
            if (!myCursorNachladen.transform.rotation.Equals(Quaternion.identity))
            {
                // setPivot, the rotation and resetPivot must run in this order: the objects are
                // reparented under the pivot, turned with it, and then returned to their parents
                // keeping their new world pose.
                setPivot();
                myGneu.transform.rotation = myCursorNachladen.transform.rotation;
                resetPivot(Vector3.zero);
            }
            myBatchScript.myGONachladenList.Clear();
            myBatchScript.myGONachladenList = null;

            iDurchlauf = 1;
            if (!rotDiff.Equals(Quaternion.identity))
            {
                myBatchScript.addParameter("rotDiff", rotDiff);
            }
            myStillstandsKamera.transform.LookAt(myCursorNachladen.transform.position);
            // After LookAt the forward axis points at the cursor, so camera + delta = cursor −
            // forward · fEntfernung. The camera ends fEntfernung in front of the cursor.
            myStillstandsKamera.Nachfahren(myCursorNachladen.transform.position -
                                           myStillstandsKamera.transform.position -
                                           myStillstandsKamera.transform.forward * fEntfernung);
        }
        if (bDebug)
        {
            iDurchlauf = 2;
        }

        // Reached on every successful pass, including the first debug pass, so the batch is told
        // this step ended.
        myBatchScript.stepEnd();
    }

    /// <summary>
    /// The pivot lies at the mean x and z of the active objects whose name contains "Haus" or whose
    /// tag is one of those listed, and at the lowest y among them. Objects at (0,1,0) and (4,3,2)
    /// give (2,1,1).
    /// </summary>
    private void setPivot()
    {
        if (pivotSet) return;
        myParentList = new List<ParentList>();
        if (myBatchScript.myGONachladenList != null && myBatchScript.myGONachladenList.Count != 0)
        {
            pivotPoint = Vector3.zero;
        }
        // If no object qualifies, iCount stays 0, nothing is averaged, and the pivot height is
        // this start value.
        float fgtPos = 10000f;
        int iCount = 0;
        foreach (Transform tr in myBatchScript.myGONachladenList)
        {
            if (!tr.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (!tr.name.Contains("Haus"))
            {
                switch (tr.gameObject.tag)
                {
                    case "wandwuerfel":
                    case "Treppe":
                    case "Pflanze":
                    case "Kugelgenerator":
                    case "Bauplatte":
                    case "Schiene":
                        break;
                    default:
                        continue;
                }
            }
            pivotPoint += new Vector3(tr.position.x, 0, tr.position.z);
            if (fgtPos > tr.position.y)
            {
                fgtPos = tr.position.y;
            }
            iCount++;
        }
        pivotPoint +=  fgtPos * Vector3.up;
        if (iCount > 0)
        {
            pivotPoint = new Vector3(pivotPoint.x / iCount, pivotPoint.y, pivotPoint.z / iCount);
        }
        myGneu = new GameObject();
        myGneu.name = "GOPivotPoint";
        myGneu.transform.SetParent(myInstObjekte.transform);
        myGneu.transform.position = pivotPoint;

        // Each transform that is not already a descendant of an earlier processed one is
        // reparented, so a child listed after its parent stays under it and turns with it.
        List<Transform> mySub = new List<Transform>();
        foreach (Transform tr in myBatchScript.myGONachladenList)
        {
            if (!mySub.Exists(el => el.Equals(tr)))
            {
                getSubTr(mySub, tr);
                ParentList pl = new ParentList();
                pl.myTr = tr;
                pl.myParent = tr.parent;
                pl.myScale = tr.localScale;
                myParentList.Add(pl);
                Vector3 pos = tr.position;
                Vector3 sc = tr.localScale;
                // After SetParent the local scale is set back to the value saved under the old
                // parent, and the world position is reapplied.
                tr.SetParent(myGneu.transform);
                tr.localScale = sc;
                tr.position = pos;
            }
        }

        pivotSet = true;
    }

    /// <summary>
    /// Depth-first adds the transform and all its descendants to mySub, skipping entries already
    /// present.
    /// </summary>
    private void getSubTr(List<Transform> mySub, Transform myTr)
    {
        if (!mySub.Exists(el => el.Equals(myTr)))
        {
            mySub.Add(myTr);
        }
        if (myTr.childCount == 0) { return; }
        for (int iCounter = 0; iCounter < myTr.childCount; iCounter++)
        {
            getSubTr(mySub, myTr.GetChild(iCounter));
        }
    }

    /// <summary>
    /// Puts each recorded transform back under its saved parent with its saved local scale.
    /// SetParent keeps the world pose, so the rotation applied through the pivot remains.
    /// </summary>
    private void resetPivot(Vector3 pDiff)
    {
        if (!pivotSet) return;
        for (int iCount = 0; iCount < myParentList.Count; iCount++)
        {
            Transform tr = myParentList[iCount].myTr;
            Vector3 pos = tr.position;
            tr.SetParent(myParentList[iCount].myParent);
            tr.localScale = myParentList[iCount].myScale;
        }
        pivotPoint = Vector3.negativeInfinity;
        myParentList.Clear();
        myParentList = null;
        pivotSet = false;
        // The pivot object is empty by now, because every recorded child has been moved out above.
        Destroy(myGneu);
    }

    /// <summary>
    /// Values within 1.5 degrees of 0, 90 or -90 snap to that angle, so 89.2 becomes 90 while 2
    /// stays 2. Writing the text fires the input field's listener, which snaps the same way.
    /// </summary>
    public void OnValueRotateChanged(float value)
    {
        fRotate = sliderScriptRotate.value;
        if (fRotate < 1.5f && fRotate > -1.5f)
        {
            fRotate = 0;
        }

        if (fRotate < 91.5f && fRotate > 88.5f)
        {
            fRotate = 90;
        }

        if (fRotate < -88.5f && fRotate > -91.5f)
        {
            fRotate = -90;
        }

        wertRotate.text = "" + fRotate;

        Quaternion myQ = Quaternion.Euler(0, fRotate, 0);
        myCursorNachladen.transform.rotation = myQ;
    }

    public void OnValueRotateChanged2(string text)
    {
        try
        {
            // The text is parsed as a number; any text that fails to parse, including an empty
            // field, turns into 0 degrees.
            fRotate = float.Parse(text);
        }
        catch
        {
            fRotate = 0f;
        }

        // Same snapping as the slider handler, so both controls settle on one value.
        if (fRotate < 1.5f && fRotate > -1.5f)
        {
            fRotate = 0;
        }

        if (fRotate < 91.5f && fRotate > 88.5f)
        {
            fRotate = 90;
        }

        if (fRotate < -88.5f && fRotate > -91.5f)
        {
            fRotate = -90;
        }

        // Setting the slider fires OnValueRotateChanged, which rewrites the text. The slider also
        // clamps the value to its own range.
        sliderScriptRotate.value = fRotate;

        Quaternion myQ = Quaternion.Euler(0, fRotate, 0);
        myCursorNachladen.transform.rotation = myQ;
    }
}
