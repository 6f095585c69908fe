/*
 * Drives an editable group of placed scene objects. On its first start it registers the group with
 * the Inaktiv and Batch components and records a creation step. Afterwards it wires a shared menu
 * that moves, rotates, copies and repeats the group. Edits go straight to the transform and reach
 * Batch only when OnButtonFertigPressed compares the current state with snapshots taken by
 * fortsetzen or BatchChange; rotation turns about a pivot that setPivot computes from the members'
 * mean ground position and resetPivot removes again. Copying builds a preview clone under
 * InstObjekte/Temp, sizes it with the getGroesse methods, snaps it to even grid values and hands
 * it to Batch.batchCopy, whose callback FertigKopierenWeiter moves the created objects onto the
 * preview positions and destroys the preview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Sits on the group's root object; its direct children are the grouped objects or folders named
/// Haeuser, Pflanzen and Kugelgeneratoren, which the size, pivot and copy-position code walks.
/// </summary>
public class Gruppen : MonoBehaviour
{
    /// <summary>
    /// Set at the end of Start; when already true, Start skips registration and step creation.
    /// Instantiate copies this public field, so the preview clones made for copying come up with it
    /// set.
    /// </summary>
    public bool isAngelaufen;
    /// <summary>
    /// Only read in Start, where true suppresses the start message box; the batch parameters of the
    /// handler methods are separate.
    /// </summary>
    public bool batch;
    /// <summary>
    /// Reference point for the getGroesse extents and for the camera positions passed to
    /// adjustCameraForCopy; this class only reads it and never assigns it.
    /// </summary>
    public Vector3 myPosOri = Vector3.zero;
    /// <summary>
    /// Passed as the second id to beginChan in OnButtonFertigPressed; Start stores a local of the
    /// same name, not this field.
    /// </summary>
    public int iDalt;
    /// <summary>
    /// Menu state: none while closed, aufgeblendet when open, KopierenAngewaehlt with the copy
    /// panel shown, KopierenWiederholenAufgeblendet with the repeat panel shown as well.
    /// </summary>
    public ZustandGruppenmenue gZustandAktuell;
    /// <summary>
    /// Copy progress; it outlives closing the menu, and GruppenmenueAktualisieren restores the
    /// button states from it when the menu is wired again.
    /// </summary>
    public ZustandKopieren gZustandKopierenAktuell;
    /// <summary>
    /// Selection helper; the copy and repeat handlers call it without a null check, so it has to be
    /// set before copying.
    /// </summary>
    public ObjektBedienung myObjektBedienung;
    public GameObject myObjektButton;
    /// <summary>
    /// True for a group made as a copy; Start and OnButtonFertigPressed then add IdOri, IdBasisC
    /// and PfadKopie to the step and zero the old id on the iDscript.
    /// </summary>
    public bool bCopy;
    /// <summary>
    /// True while the group's origin sits on pivotPoint; setPivot sets it, resetPivot clears it,
    /// and Start records it when it is already true.
    /// </summary>
    public bool pivotSet;

    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private iDscript myIDscript;
    private GameObject myVorlagen;
    private GameObject myMenueGruppen;
    private GameObject myInstObj;
    private RasterObjekte.Raster myRaster;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandsScript;
    /// <summary>
    /// Snapshots taken when editing begins and after each commit; OnButtonFertigPressed writes
    /// Position or Rotation only when the transform differs from them.
    /// </summary>
    private Vector3 posAlt = Vector3.zero;
    private Quaternion quatAlt = Quaternion.identity;
    /// <summary>
    /// Whether the copy panel is open; flipped by OnButtonMehrPressed and cleared on cancel.
    /// </summary>
    private bool bToggleMehr;
    /// <summary>
    /// Step for the copy distance and the direction-toggle nudges; starts at 2 and afterwards takes
    /// the zulRaster entry at myRasterIndex.
    /// </summary>
    private float fRaster = 2f;
    /// <summary>
    /// Step for the repeat height buttons, changed the same way through myRasterIndexHoehe.
    /// </summary>
    private float fRasterHoehe = 2f;
    private int myRasterIndex = 3;
    private int myRasterIndexHoehe = 3;
    /// <summary>
    /// Pivot saved at the start of BatchChange so the old pivot can be removed relative to where it
    /// was before the replay.
    /// </summary>
    private Vector3 pivotPointAlt = Vector3.zero;
    private bool pivotSetAlt;
    /// <summary>
    /// Marks that a parameter was already written in the current step; set by the commit code and
    /// handed in by BatchChange.
    /// </summary>
    private bool bChanged;

    private Button myButtonHochAndocken;
    private Button myButtonHochVerschieben;
    private Button myButtonHochKameraDrehen;
    private Button myButtonRunterAndocken;
    private Button myButtonRunterVerschieben;
    private Button myButtonRunterKameraDrehen;
    private Button myButtonLinksMinus;
    private Button myButtonLinksPlus;
    private Button myButtonLinksDock;
    private Button myButtonLinksVerschieben;
    private Button myButtonLinksKameraDrehen;
    private Button myButtonRechtsMinus;
    private Button myButtonRechtsPlus;
    private Button myButtonRechtsDock;
    private Button myButtonRechtsVerschieben;
    private Button myButtonRechtsKameraDrehen;
    private Button myButtonVorneMinus;
    private Button myButtonVornePlus;
    private Button myButtonVorneDock;
    private Button myButtonVorneVerschieben;
    private Button myButtonVorneKameraDrehen;
    private Button myButtonHintenMinus;
    private Button myButtonHintenPlus;
    private Button myButtonHintenDock;
    private Button myButtonHintenVerschieben;
    private Button myButtonHintenKameraDrehen;
    private Button myButtonFertig;
    private Button myButtonAllesLoeschen;
    private Button myButtonDrehen;
    private Button myButtonPlus;
    private Button myButtonMinus;
    private Button myButtonMehr;
    private Button myButtonKopieren;
    private Button myButtonFertigKopieren;
    private Button myButtonAbbrechenKopieren;
    private Button myButtonMehrKop;
    private Button myButtonWiederholen;
    private Button myButtonAbstandPlus;
    private Button myButtonAbstandMinus;
    private Button myButtonRasterPlus;
    private Button myButtonRasterMinus;
    private Button myButtonRasterHoehePlus;
    private Button myButtonRasterHoeheMinus;
    private Button myButtonHoehePlus;
    private Button myButtonHoeheMinus;
    private Toggle myToggleKopierenNord;
    private Toggle myToggleKopierenSued;
    private Toggle myToggleKopierenOst;
    private Toggle myToggleKopierenWest;
    private Toggle myToggleKopierenNordOst;
    private Toggle myToggleKopierenNordWest;
    private Toggle myToggleKopierenSuedOst;
    private Toggle myToggleKopierenSuedWest;
    private Toggle myToggleLinear;
    private Toggle myToggleRot;
    private Toggle myToggleGravAn;
    private GameObject myGruppeGravitationGruppen;
    private GameObject myGruppeKopieren;
    private GameObject myGruppeKopWiederholen;
    private GameObject myGruppeLinear;
    private GameObject myGruppeRot;
    private Text myTextRasterWert;
    private Text myTextRasterHoeheWert;
    private Text myTextWertAbstand;
    private Text myTextHoeheWert;
    private Text myButtonMehrKopText;
    private Text myZusWinkel;
    private Text myNWinkel;
    private Text myKopierabstand;
    /// <summary>
    /// Allowed step sizes fetched from Raster in Start; the Raster buttons cycle indices through it
    /// with wrap-around at both ends.
    /// </summary>
    private int[] zulRaster;

    private bool bToggleMehrKop;
    /// <summary>
    /// The preview clone under InstObjekte/Temp while a copy or repeat is pending.
    /// </summary>
    private GameObject myGruppeTemp;
    /// <summary>
    /// The group created by batchCopy during a rotated repeat, held only inside
    /// FertigKopierenWeiter.
    /// </summary>
    private GameObject myGruppeTemp2;
    /// <summary>
    /// Extents of the group from myPosOri toward +z, −z, +x and −x; getGroesse only ever raises
    /// them, so they hold the largest values found since this component was created.
    /// </summary>
    private float fNord;
    private float fSued;
    private float fOst;
    private float fWest;
    /// <summary>
    /// Compass heading of the chosen copy direction: 0 for north (+z), 90 for east (+x), 180 for
    /// south, negative toward west. Rotated repeats subtract it from their yaw.
    /// </summary>
    private float fKopierWinkel;
    /// <summary>
    /// Net yaw applied to the last rotated-repeat preview, reused to turn the group created from
    /// it.
    /// </summary>
    private float fAngleMerk;
    /// <summary>
    /// Sum of the extra angles of all finished rotated repeats.
    /// </summary>
    private float myWinkelSummiert;
    /// <summary>
    /// Values of the pending repeat; they are added to the sums only in FertigKopierenWeiter, so a
    /// cancelled repeat leaves the sums unchanged.
    /// </summary>
    private float fHoeheTemp;
    private float fAbstandTemp;
    private float fWinkelTemp;
    /// <summary>
    /// Guard that makes setPivotWiederholen and resetPivotWiederholen return while a reset is
    /// running.
    /// </summary>
    private bool bPivotPointWiederholenSetting;
    private Vector3 pivotPointWiederholen;
    private GameObject myGneuWiederholen;
    private float fRotVorResetWiederholen;
    /// <summary>
    /// Height step chosen in the menu, and below it the height summed over the first copy and every
    /// finished repeat.
    /// </summary>
    private float fHoehe;
    private float fHoeheSummiert;
    /// <summary>
    /// Extent-only offset of the first copy's direction, e.g. forward·(fNord+fSued) for north;
    /// repeats scale it and add the fixed gaps.
    /// </summary>
    private Vector3 posDiffWieder = Vector3.zero;
    /// <summary>
    /// Offset of the current rotated-repeat preview from the group, also handed to batchCopy in
    /// that mode.
    /// </summary>
    private Vector3 posDiffY = Vector3.zero;
    /// <summary>
    /// Multiplier for the next linear repeat; each new copy resets it to 2 because the first copy
    /// already takes the first slot.
    /// </summary>
    private int iWiederholung = 2;
    private Slider sliderScriptRotate;
    private InputField wertRotate;
    private float fRotate;
    public Vector3 pivotPoint;
    private ArrayList transformsWiederholen = new ArrayList();
    /// <summary>
    /// Temporary holder that setPivot parents the children under while it moves the origin.
    /// </summary>
    private GameObject myGneu;
    private float fRotVorReset;
    private ArrayList transforms = new ArrayList();
    /// <summary>
    /// Gravity flag set by the toggle or by BatchChange; the Alt value is the snapshot it is
    /// compared with on commit.
    /// </summary>
    private bool bGravAn;
    private bool bGravAnAlt;
    /// <summary>
    /// Gap chosen in the menu, and below it the gap summed over the first copy and every finished
    /// linear repeat.
    /// </summary>
    private float fAbstand;
    private float fAbstandSummiert;
    /// <summary>
    /// Preview positions collected by KopierpositionenErfassen, consumed and cleared in
    /// FertigKopierenWeiter.
    /// </summary>
    private List<HitPos> myPosList;
    public enum ZustandGruppenmenue { none, aufgeblendet, KopierenAngewaehlt, KopierenWiederholenAufgeblendet }

    /// <summary>
    /// Copy moves none → KopierenBegonnen → KopierenFertig, then WiederholenBegonnen →
    /// WiederholenFertig for each repeat; cancelling a repeat drops back to KopierenFertig.
    /// </summary>
    public enum ZustandKopieren { none, KopierenBegonnen, KopierenFertig, WiederholenBegonnen, WiederholenFertig }

    /// <summary>
    /// Position and id of one top-level object (Haus, Bauplatte, Pflanze, Kugelgenerator or Wand)
    /// taken from the preview, later applied to the matching created object.
    /// </summary>
    public class HitPos
    {
        public int iDOri;
        public Vector3 pos;
        public string myName;

        public HitPos()
        {
            iDOri = 0;
            // negativeInfinity marks a position not yet set.
            pos = Vector3.negativeInfinity;
            myName = "";
        }
    }

    void Start()
    {
        // The invariant culture makes every float ToString and float.Parse in the menu use a dot
        // as decimal separator.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        myVorlagen = GameObject.Find("Vorlagen");
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();
        myMenueGruppen = myInactiveScript.GetObject("MenueGruppen");
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;
        myRaster = myStillstandskamera.GetComponent<RasterObjekte.Raster>();
        myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        myInstObj = GameObject.Find("InstObjekte");
        zulRaster = myRaster.GetRasterArray();

        // Only a group that has not started before is registered: StartGruppe returns the name for
        // the step, the group moves under InstObjekte/Gruppen, and beginStep opens a step of kind
        // Gruppe whose id goes onto the object through storeIDscript.
        if (!isAngelaufen)
        {
            gZustandAktuell = ZustandGruppenmenue.none;
            gZustandKopierenAktuell = ZustandKopieren.none;
            name = getInput();
            string myName = myInactiveScript.StartGruppe(gameObject);
            gameObject.transform.SetParent(GameObject.Find("InstObjekte/Gruppen").transform);
            myBatchScript.setBasis();
            int iDActStep = myBatchScript.beginStep(myName, 1, "Gruppe");
            myBatchScript.setIdCopy(iDActStep);
            // This local takes the id from getIDalt; the public iDalt field is not touched.
            int iDalt = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(gameObject, iDActStep, iDalt);
            myIDscript = gameObject.GetComponent<iDscript>();
            // The Position parameter is written only when the group is away from the getNegPos
            // vector.
            if ((transform.position - myBatchScript.getNegPos()) != Vector3.zero)
            {
                myBatchScript.addParameter("Position", transform.position + myBatchScript.getNegPos());
            }
            // Copies also record their origin id, base id and path, and zero iDalt and iDobs on
            // their iDscript.
            if (bCopy)
            {
                myBatchScript.addAttribute("IdOri", myBatchScript.iDOriLast);
                myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                string myPfad = myBatchScript.getPfadname(gameObject);
                myBatchScript.addParameter("PfadKopie", myPfad);
                myIDscript.iDalt = 0;
                myIDscript.iDobs = 0;
            }
            if (pivotSet)
            {
                myBatchScript.addParameter("pivotSet", pivotSet);
            }
            if (!batch)
            {
                myInactiveScript.MessageBox("Gruppe " + myName + " gestartet");
            }
        }            
        isAngelaufen = true;
        // stepEnd is called on every start, including clones that skipped registration.
        myBatchScript.stepEnd();
    }

    private string getInput()
    {
        return "Gruppe";
    }

    /// <summary>
    /// Switches editing on or off: true opens the menu, false commits the changes like the Fertig
    /// button and then unwires the menu again.
    /// </summary>
    public void fortsetzen(bool bOn)
    {
        if (bOn)
        {
            fortsetzen();
        }
        else
        {
            OnButtonFertigPressed();
            GruppenmenueLoeschen();
        }
    }

    /// <summary>
    /// Starts an edit session: snapshots position, rotation, gravity and pivot flag so the commit
    /// records only what changed, then wires the menu. The menu state moves to aufgeblendet only
    /// from none, so a session left in a copy state keeps it. Camera references are looked up again
    /// by name each time.
    /// </summary>
    public void fortsetzen() 
    {
        posAlt = gameObject.transform.position;
        quatAlt = gameObject.transform.rotation;
        bGravAnAlt = bGravAn;
        pivotSetAlt = pivotSet;
        bChanged = false;
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        GruppenmenueEinhaengen();
        if (gZustandAktuell == ZustandGruppenmenue.none)
        {
            gZustandAktuell = ZustandGruppenmenue.aufgeblendet;
        }
        myStillstandskamera = GameObject.Find("Stillstandskamera");
        myRaster = myStillstandskamera.GetComponent<RasterObjekte.Raster>();
        myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
    }

    /// <summary>
    /// Looks up every control under MenueGruppen/VerschiebbarerBereichGR by path and adds this
    /// group's handlers; a missing path throws when .gameObject is read. AddListener adds on every
    /// call, so GruppenmenueLoeschen has to remove these listeners before the menu is wired again,
    /// or handlers would run several times.
    /// </summary>
    private void GruppenmenueEinhaengen()
    {
        myInactiveScript.activate("MenueGruppen");
        myMenueGruppen = myInactiveScript.GetObject("MenueGruppen");
        //Nach oben
        GameObject ButtonHochKamera = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeHoch/ButtonHochVerschieben").gameObject;
        myButtonHochVerschieben = ButtonHochKamera.GetComponent<Button>();
        myButtonHochVerschieben.onClick.AddListener(OnButtonHochVerschiebenPressed);
        GameObject ButtonHochVerschieben = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeHoch/ButtonHochKameraDrehen").gameObject;
        myButtonHochKameraDrehen = ButtonHochVerschieben.GetComponent<Button>();
        myButtonHochKameraDrehen.onClick.AddListener(OnButtonHochKameraDrehenPressed);
        // Nach unten
        GameObject ButtonRunterVerschieben = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeRunter/ButtonRunterVerschieben").gameObject;
        myButtonRunterVerschieben = ButtonRunterVerschieben.GetComponent<Button>();
        myButtonRunterVerschieben.onClick.AddListener(OnButtonRunterVerschiebenPressed);
        GameObject ButtonRunterKameraDrehen = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeRunter/ButtonRunterKameraDrehen").gameObject;
        myButtonRunterKameraDrehen = ButtonRunterKameraDrehen.GetComponent<Button>();
        myButtonRunterKameraDrehen.onClick.AddListener(OnButtonRunterKameraDrehenPressed);
        // nach links
        GameObject ButtonLinksKamera = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeLinks/ButtonLinksVerschieben").gameObject;
        myButtonLinksVerschieben = ButtonLinksKamera.GetComponent<Button>();
        myButtonLinksVerschieben.onClick.AddListener(OnButtonLinksVerschiebenPressed);
        GameObject ButtonLinksVerschieben = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeLinks/ButtonLinksKameraDrehen").gameObject;
        myButtonLinksKameraDrehen = ButtonLinksVerschieben.GetComponent<Button>();
        myButtonLinksKameraDrehen.onClick.AddListener(OnButtonLinksKameraDrehenPressed);
        // nach rechts
        GameObject ButtonRechtsKamera = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeRechts/ButtonRechtsVerschieben").gameObject;
        myButtonRechtsVerschieben = ButtonRechtsKamera.GetComponent<Button>();
        myButtonRechtsVerschieben.onClick.AddListener(OnButtonRechtsVerschiebenPressed);
        GameObject ButtonRechtsVerschieben = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeRechts/ButtonRechtsKameraDrehen").gameObject;
        myButtonRechtsKameraDrehen = ButtonRechtsVerschieben.GetComponent<Button>();
        myButtonRechtsKameraDrehen.onClick.AddListener(OnButtonRechtsKameraDrehenPressed);
        // nach vorne
        GameObject ButtonVorneKamera = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeVorne/ButtonVorneVerschieben").gameObject;
        myButtonVorneVerschieben = ButtonVorneKamera.GetComponent<Button>();
        myButtonVorneVerschieben.onClick.AddListener(OnButtonVorneVerschiebenPressed);
        GameObject ButtonVorneVerschieben = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeVorne/ButtonVorneKameraDrehen").gameObject;
        myButtonVorneKameraDrehen = ButtonVorneVerschieben.GetComponent<Button>();
        myButtonVorneKameraDrehen.onClick.AddListener(OnButtonVorneKameraDrehenPressed);
        // nach Hinten
        GameObject ButtonHintenKamera = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeHinten/ButtonHintenVerschieben").gameObject;
        myButtonHintenVerschieben = ButtonHintenKamera.GetComponent<Button>();
        myButtonHintenVerschieben.onClick.AddListener(OnButtonHintenVerschiebenPressed);
        GameObject ButtonHintenVerschieben = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeHinten/ButtonHintenKameraDrehen").gameObject;
        myButtonHintenKameraDrehen = ButtonHintenVerschieben.GetComponent<Button>();
        myButtonHintenKameraDrehen.onClick.AddListener(OnButtonHintenKameraDrehenPressed);
        GameObject ButtonAllesLoeschen = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/ButtonAllesLoeschen").gameObject;
        myButtonAllesLoeschen = ButtonAllesLoeschen.GetComponent<Button>();
        myButtonAllesLoeschen.onClick.AddListener(OnButtonAllesLoeschenPressed);
        GameObject ButtonFertig = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/ButtonFertig").gameObject;
        myButtonFertig = ButtonFertig.GetComponent<Button>();
        myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
        GameObject ButtonMehr = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/ButtonMehr").gameObject;
        myButtonMehr = ButtonMehr.GetComponent<Button>();
        myButtonMehr.onClick.AddListener(OnButtonMehrPressed);
        //Drehung
        GameObject SliderRotate = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeDrehen/SliderRotate").gameObject;
        sliderScriptRotate = SliderRotate.GetComponent<Slider>();
        // The slider and the input field each set the rotation and update the other control.
        sliderScriptRotate.onValueChanged.AddListener(delegate { OnValueRotateChanged(sliderScriptRotate.value); });
        GameObject WertRotate = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeDrehen/SliderRotate/InputField").gameObject;
        wertRotate = WertRotate.GetComponent<InputField>();
        wertRotate.onValueChanged.AddListener(delegate { OnValueRotateChanged2(wertRotate.text); });
        // The listeners are already attached, so setting the field text and slider value can run
        // the rotate handlers, which pivot the group first if it has no pivot yet.
        fRotate = transform.rotation.eulerAngles.y;
        wertRotate.text = fRotate.ToString();
        sliderScriptRotate.value = fRotate;

        // Shows the group's name in the menu header.
        myMenueGruppen.transform.Find("VerschiebbarerBereichGR/WertAktGR").gameObject.GetComponent<Text>().text = name;

        //Kopiermenü
        GameObject ButtonRasterPlus = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/UntermenueRaster/VBUntermenueRaster/ButtonRaster+").gameObject;
        myButtonRasterPlus = ButtonRasterPlus.GetComponent<Button>();
        myButtonRasterPlus.onClick.AddListener(OnButtonRasterPlusPressed);
        GameObject ButtonRasterMinus = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/UntermenueRaster/VBUntermenueRaster/ButtonRaster-").gameObject;
        myButtonRasterMinus = ButtonRasterMinus.GetComponent<Button>();
        myButtonRasterMinus.onClick.AddListener(OnButtonRasterMinusPressed);
        GameObject TextRasterWert = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert").gameObject;
        myTextRasterWert = TextRasterWert.GetComponent<Text>();
        myTextRasterWert.text = fRaster.ToString();
        GameObject ButtonAbstandPlus = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand+").gameObject;
        myButtonAbstandPlus = ButtonAbstandPlus.GetComponent<Button>();
        myButtonAbstandPlus.onClick.AddListener(OnButtonAbstandPlusPressed);
        GameObject ButtonAbstandMinus = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand-").gameObject;
        myButtonAbstandMinus = ButtonAbstandMinus.GetComponent<Button>();
        myButtonAbstandMinus.onClick.AddListener(OnButtonAbstandMinusPressed);
        GameObject TextWertAbstand = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/AbstandPanel/WertAbstand").gameObject;
        myTextWertAbstand = TextWertAbstand.GetComponent<Text>();
        myTextWertAbstand.text = fAbstand.ToString();
        GameObject ButtonKopieren = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/ButtonKopieren").gameObject;
        myButtonKopieren = ButtonKopieren.GetComponent<Button>();
        myButtonKopieren.onClick.AddListener(OnButtonKopierenPressed);
        GameObject ButtonAbbrechenKopieren = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/ButtonAbbrechen").gameObject;
        myButtonAbbrechenKopieren = ButtonAbbrechenKopieren.GetComponent<Button>();
        myButtonAbbrechenKopieren.onClick.AddListener(OnButtonAbbrechenKopierenPressed);
        GameObject ButtonFertigKopieren = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/ButtonFertig").gameObject;
        myButtonFertigKopieren = ButtonFertigKopieren.GetComponent<Button>();
        myButtonFertigKopieren.onClick.AddListener(OnButtonFertigKopierenPressed);
        // Fertig-Kopieren and Wiederholen start disabled; GruppenmenueAktualisieren at the end
        // enables them again when the copy state calls for it.
        myButtonFertigKopieren.interactable = false;
        GameObject ButtonMehrKop = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/ButtonMehrKop").gameObject;
        myButtonMehrKop = ButtonMehrKop.GetComponent<Button>();
        myButtonMehrKop.onClick.AddListener(OnButtonMehrKopPressed);
        myButtonMehrKopText = myButtonMehrKop.transform.Find("Text").GetComponent<Text>();
        GameObject ButtonWiederholen = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/ButtonWiederholen").gameObject;
        myButtonWiederholen = ButtonWiederholen.GetComponent<Button>();
        myButtonWiederholen.onClick.AddListener(OnButtonWiederholenPressed);
        myButtonWiederholen.interactable = false;
        GameObject ButtonHoehePlus = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/ButtonHoehe+").gameObject;
        myButtonHoehePlus = ButtonHoehePlus.GetComponent<Button>();
        myButtonHoehePlus.onClick.AddListener(OnButtonHoehePlusPressed);
        GameObject ButtonHoeheMinus = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/ButtonHoehe-").gameObject;
        myButtonHoeheMinus = ButtonHoeheMinus.GetComponent<Button>();
        myButtonHoeheMinus.onClick.AddListener(OnButtonHoeheMinusPressed);
        GameObject ButtonRasterHoehePlus = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/ButtonRaster+").gameObject;
        myButtonRasterHoehePlus = ButtonRasterHoehePlus.GetComponent<Button>();
        myButtonRasterHoehePlus.onClick.AddListener(OnButtonRasterHoehePlusPressed);
        GameObject ButtonRasterHoeheMinus = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/ButtonRaster-").gameObject;
        myButtonRasterHoeheMinus = ButtonRasterHoeheMinus.GetComponent<Button>();
        myButtonRasterHoeheMinus.onClick.AddListener(OnButtonRasterHoeheMinusPressed);
        GameObject ToggleKopNord = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/ToggleNord").gameObject;
        myToggleKopierenNord = ToggleKopNord.GetComponent<Toggle>();
        myToggleKopierenNord.onValueChanged.AddListener(delegate { OnToggleKopierenNordPressed(); });
        GameObject ToggleKopSued = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/ToggleSued").gameObject;
        myToggleKopierenSued = ToggleKopSued.GetComponent<Toggle>();
        myToggleKopierenSued.onValueChanged.AddListener(delegate { OnToggleKopierenSuedPressed(); });
        GameObject ToggleKopOst = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/ToggleOst").gameObject;
        myToggleKopierenOst = ToggleKopOst.GetComponent<Toggle>();
        myToggleKopierenOst.onValueChanged.AddListener(delegate { OnToggleKopierenOstPressed(); });
        GameObject ToggleKopWest = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/ToggleWest").gameObject;
        myToggleKopierenWest = ToggleKopWest.GetComponent<Toggle>();
        myToggleKopierenWest.onValueChanged.AddListener(delegate { OnToggleKopierenWestPressed(); });
        GameObject ToggleKopNordOst = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/ToggleNordOst").gameObject;
        myToggleKopierenNordOst = ToggleKopNordOst.GetComponent<Toggle>();
        myToggleKopierenNordOst.onValueChanged.AddListener(delegate { OnToggleKopierenNordOstPressed(); });
        GameObject ToggleKopNordWest = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/ToggleNordWest").gameObject;
        myToggleKopierenNordWest = ToggleKopNordWest.GetComponent<Toggle>();
        myToggleKopierenNordWest.onValueChanged.AddListener(delegate { OnToggleKopierenNordWestPressed(); });
        GameObject ToggleKopSuedOst = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/ToggleSuedOst").gameObject;
        myToggleKopierenSuedOst = ToggleKopSuedOst.GetComponent<Toggle>();
        myToggleKopierenSuedOst.onValueChanged.AddListener(delegate { OnToggleKopierenSuedOstPressed(); });
        GameObject ToggleKopSuedWest = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopierrichtung/ToggleSuedWest").gameObject;
        myToggleKopierenSuedWest = ToggleKopSuedWest.GetComponent<Toggle>();
        myToggleKopierenSuedWest.onValueChanged.AddListener(delegate { OnToggleKopierenSuedWestPressed(); });
        GameObject ToggleKopWdhLinear = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/ToggleLinear").gameObject;
        myToggleLinear = ToggleKopWdhLinear.GetComponent<Toggle>();
        myToggleLinear.onValueChanged.AddListener(delegate { OnToggleLinearPressed(); });
        GameObject ToggleKopWdhRot = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/ToggleRot").gameObject;
        myToggleRot = ToggleKopWdhRot.GetComponent<Toggle>();
        myToggleRot.onValueChanged.AddListener(delegate { OnToggleRotPressed(); });
        GameObject ToggleGravAn = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeGravitationGruppen/ToggleGravAn").gameObject;
        myToggleGravAn = ToggleGravAn.GetComponent<Toggle>();
        myToggleGravAn.onValueChanged.AddListener(delegate { OnToggleGravAnPressed(); });
        myGruppeGravitationGruppen = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeGravitationGruppen").gameObject;
        myGruppeKopieren = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren").gameObject;
        myGruppeKopWiederholen = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen").gameObject;
        myGruppeLinear = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeLinear").gameObject;
        myGruppeRot = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeRotation").gameObject;
        GameObject TextRasterHoeheWert = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert").gameObject;
        myTextRasterHoeheWert = TextRasterHoeheWert.GetComponent<Text>();
        myTextRasterHoeheWert.text = fRasterHoehe.ToString();
        GameObject TextHoeheWert = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/HoehePanel/WertHoehe").gameObject;
        myTextHoeheWert = TextHoeheWert.GetComponent<Text>();
        myTextHoeheWert.text = fHoehe.ToString();
        GameObject TextZusWinkel = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeRotation/InputFieldWinkelZ/Text").gameObject;
        myZusWinkel = TextZusWinkel.GetComponent<Text>();
        myZusWinkel.text = fKopierWinkel.ToString();
        GameObject TextNWinkel = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeRotation/WinkelPanelN/WertWinkel").gameObject;
        myNWinkel = TextNWinkel.GetComponent<Text>();
        GameObject TextKopierabstand = myMenueGruppen.transform.Find("VerschiebbarerBereichGR/GruppeKopieren/GruppeKopWiederholen/GruppeLinear/AbstandPanel/WertAbstand").gameObject;
        myKopierabstand = TextKopierabstand.GetComponent<Text>();
        // Distance shown on opening: fAbstandSummiert + fAbstand + 20 per repeat slot, e.g. 0 + 0
        // + 2·20 = 40 for a fresh group.
        myKopierabstand.text = (fAbstandSummiert + fAbstand + iWiederholung * 20).ToString()+"??";

        // Restores button states from the copy state, then places the panel beside the object
        // button in setPos.
        GruppenmenueAktualisieren();
        StartCoroutine(setPos());
    }

    /// <summary>
    /// Unwires the menu: removes every listener added by GruppenmenueEinhaengen and deactivates
    /// MenueGruppen. The null check covers a group whose menu was never wired; the button fields
    /// keep their references afterwards.
    /// </summary>
    public void GruppenmenueLoeschen()
    {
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
        myButtonAllesLoeschen.onClick.RemoveAllListeners();
        myButtonMehr.onClick.RemoveAllListeners();
        sliderScriptRotate.onValueChanged.RemoveAllListeners();
        myButtonRasterPlus.onClick.RemoveAllListeners();
        myButtonRasterMinus.onClick.RemoveAllListeners();
        myButtonAbstandPlus.onClick.RemoveAllListeners();
        myButtonAbstandMinus.onClick.RemoveAllListeners();
        myButtonKopieren.onClick.RemoveAllListeners();
        myButtonAbbrechenKopieren.onClick.RemoveAllListeners();
        myButtonFertigKopieren.onClick.RemoveAllListeners();
        myButtonMehrKop.onClick.RemoveAllListeners();
        myButtonWiederholen.onClick.RemoveAllListeners();
        myButtonHoehePlus.onClick.RemoveAllListeners();
        myButtonHoeheMinus.onClick.RemoveAllListeners();
        myButtonRasterHoehePlus.onClick.RemoveAllListeners();
        myButtonRasterHoeheMinus.onClick.RemoveAllListeners();
        myToggleKopierenNord.onValueChanged.RemoveAllListeners();
        myToggleKopierenSued.onValueChanged.RemoveAllListeners();
        myToggleKopierenOst.onValueChanged.RemoveAllListeners();
        myToggleKopierenWest.onValueChanged.RemoveAllListeners();
        myToggleKopierenNordOst.onValueChanged.RemoveAllListeners();
        myToggleKopierenNordWest.onValueChanged.RemoveAllListeners();
        myToggleKopierenSuedOst.onValueChanged.RemoveAllListeners();
        myToggleKopierenSuedWest.onValueChanged.RemoveAllListeners();
        myToggleLinear.onValueChanged.RemoveAllListeners();
        myToggleRot.onValueChanged.RemoveAllListeners();
        myToggleGravAn.onValueChanged.RemoveAllListeners();
        sliderScriptRotate.onValueChanged.RemoveAllListeners();
        wertRotate.onValueChanged.RemoveAllListeners();
        myInactiveScript.deActivate("MenueGruppen");
        myMenueGruppen = null;
    }

    /// <summary>
    /// Replays the current Batch parameters onto the group with no copy flag and no offset.
    /// </summary>
    public void BatchChanged()
    {
        BatchChange(false, false, Vector3.zero);
    }

    /// <summary>
    /// Applies the parameters Batch holds for this group in the order pivot flag, position,
    /// rotation, gravity, then commits them with OnButtonFertigPressed(true), which keeps the menu
    /// open. Snapshots are taken first so the commit writes only what the replay changed; posDiff
    /// is added to the stored position.
    /// </summary>
    public void BatchChange(bool bChan, bool bCopyU, Vector3 posDiff)
    {
        posAlt = gameObject.transform.position;
        quatAlt = gameObject.transform.rotation;
        bGravAnAlt = bGravAn;
        bChanged = bChan;
        bCopy = bCopyU;
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myStillstandskamera = myInactiveScript.getCam("Stillstandskamera").gameObject;
        myRaster = myStillstandskamera.GetComponent<RasterObjekte.Raster>();
        myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        bool bTest = false;
        // This local shadows the field; it holds the pivot flag before the replay and decides
        // whether the stored flag calls for setPivot or resetPivot.
        bool pivotSetAlt = pivotSet;
        // bTest keeps false unless getParameterBoolRef writes a stored pivotSet into it.
        myBatchScript.getParameterBoolRef("pivotSet", ref bTest);
        pivotPointAlt = pivotPoint;
        if (bTest)
        {
            if (bTest != pivotSetAlt)
            {
                setPivot();
            }
        }
        else
        {
            if (bTest != pivotSetAlt)
            {
                resetPivot(Vector3.zero);
            }
        }
        // A stored position of negativeInfinity means none is stored; adding posDiff keeps it
        // infinite, and it is skipped below.
        Vector3 p = myBatchScript.getPosition() + posDiff;
        if (p != posAlt)
        {
            // Without a pivot the origin goes to the stored position; with one it goes to stored
            // position + pivotPoint, matching the commit, which stores position − pivotPoint.
            if (!pivotSet)
            {
                if (!p.Equals(Vector3.negativeInfinity))
                {
                    transform.position = p;
                }
            }
            else
            {
                // When the origin is off the pivot, the old pivot is removed relative to
                // pivotPointAlt and sp puts back the pivotPoint that resetPivot overwrites with
                // negativeInfinity, so the new origin adds the old pivot. setPivot then recomputes
                // it if resetPivot cleared the flag.
                if ((transform.position != pivotPointAlt && !pivotSet) || (transform.position != pivotPoint && pivotSet))
                {
                    Vector3 sp = pivotPoint;
                    if (pivotPointAlt != Vector3.zero)
                    {
                        resetPivot(transform.position - pivotPointAlt);
                    }
                    pivotPoint = sp;
                    if (!p.Equals(Vector3.negativeInfinity))
                    {
                        transform.position = p + pivotPoint;
                    }
                    setPivot();
                }
                else
                {
                    if (!p.Equals(Vector3.negativeInfinity))
                    {
                        transform.position = p + pivotPoint;
                    }
                }
            }
        }
        // A differing stored rotation is applied about the pivot; a group without one is pivoted
        // first and a message reports that no pivot was set.
        Quaternion quatTest = Quaternion.identity;
        if (myBatchScript.getRotation(ref quatTest))
        {
            if (quatTest != quatAlt)
            {
                if (pivotSet)
                {
                    transform.rotation = quatTest;
                }
                else
                {
                    setPivot();
                    transform.rotation = quatTest;
                    myInactiveScript.MessageBox("PivotPoint nicht gesetzt");
                }
            }
        }
        // Gravity goes through proceedLevel only when the stored flag differs; the toggle is
        // updated without firing its handler, and only when the menu is wired.
        if (myBatchScript.getParameterBoolRef("GravAn", ref bGravAn))
        {
            if (bGravAn != bGravAnAlt)
            {
                if (myToggleGravAn != null)
                {
                    myToggleGravAn.SetIsOnWithoutNotify(bGravAn);
                }
                myInactiveScript.proceedLevel(bGravAn, gameObject);
            }
        }
        OnButtonFertigPressed(true);
    }

    private void OnButtonFertigPressed()
    {
        OnButtonFertigPressed(false);
    }

    /// <summary>
    /// Commits the edit session as a Batch change step. It compares pivot flag, position, rotation
    /// and gravity with the snapshots, adds a parameter for each difference, refreshes the
    /// snapshots and ends the step. batch true keeps the menu open, as BatchChange needs.
    /// </summary>
    private void OnButtonFertigPressed(bool batch)
    {
        iDscript myObjektID = gameObject.GetComponent<iDscript>();
        int iDActStep = myBatchScript.setBasisChangedNeu(myObjektID.iD, bCopy, false);
        // Saved before any pivot work because resetPivot clears the yaw; it is put back before
        // Rotation is recorded.
        Quaternion actQuat = transform.rotation;
        if (myObjektID != null)
        {
            iDActStep = myBatchScript.beginChan(myObjektID.iD, iDalt, myObjektID.iDalt, true, false);
            myBatchScript.setIdCopy(iDActStep);
            if (bCopy)
            {
                myBatchScript.addAttribute("IdOri", myBatchScript.iDOriLast);
                myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                string myPfad = myBatchScript.getPfadname(gameObject);
                myBatchScript.addParameter("PfadKopie", myPfad);
                myObjektID.iDalt = 0;
            }
            if ((pivotSet != pivotSetAlt))
            {
                if (!bChanged)
                {
                    myBatchScript.addParameter("pivotSet", pivotSet);
                }
                else
                {
                    myBatchScript.addParameter("pivotSet", pivotSet);
                }
                // PivotPoint is recorded only when its y is not 0, shifted by the getNegPos
                // vector.
                if (pivotPoint.y != 0)
                {
                    myBatchScript.addParameter("PivotPoint", pivotPoint + myBatchScript.getNegPos());
                }
                bChanged = true;
            }
            // Position is recorded relative to the pivot: origin (14,0,2) with pivot (4,0,2)
            // stores (10,0,0) plus the getNegPos vector. A pivoted group is then un-pivoted with
            // that same difference, which leaves its children in place and puts the origin at
            // world zero, and pivotSet false is recorded.
            if ((gameObject.transform.position != posAlt) && gameObject.transform.position != pivotPoint)
            {
                if (!bChanged)
                {
                    myBatchScript.addParameter("Position", gameObject.transform.position - pivotPoint + myBatchScript.getNegPos());
                }
                else
                {
                    myBatchScript.addParameter("Position", gameObject.transform.position - pivotPoint + myBatchScript.getNegPos());
                }
                bChanged = true;
                if (pivotSet)
                {
                    resetPivot(gameObject.transform.position - pivotPoint);
                    myBatchScript.addParameter("pivotSet", pivotSet);
                    bChanged = false;
                }
            }
            // A rotation change needs a pivot, so a group without one is pivoted and pivotSet is
            // recorded before Rotation.
            if (actQuat != quatAlt)
            {
                if (!pivotSet)
                {
                    setPivot();
                    if (!bChanged)
                    {
                        myBatchScript.addParameter("pivotSet", pivotSet);
                    }
                    else
                    {
                        myBatchScript.addParameter("pivotSet", pivotSet);
                    }
                    bChanged = true;
                }
                transform.rotation = actQuat;
                if (!bChanged)
                {
                    myBatchScript.addParameter("Rotation", transform.rotation);
                }
                else
                {
                    myBatchScript.addParameter("Rotation", transform.rotation);
                }
                bChanged = true;
            }
            if (bGravAn != bGravAnAlt)
            {
                if (!bChanged)
                {
                    myBatchScript.addParameter("GravAn", bGravAn);
                }
                else
                {
                    myBatchScript.addParameter("GravAn", bGravAn);
                }
                bChanged = true;
            }
        }
        // Only interactive commits close the menu and reset the menu state.
        if (!batch)
        {
            GruppenmenueLoeschen();
            gZustandAktuell = ZustandGruppenmenue.none;
        }
        if (myObjektBedienung != null)
        {
            myObjektBedienung.resetGruppe();
        }
        // Snapshots are refreshed so the next commit compares against this state.
        pivotSetAlt = pivotSet;
        posAlt = transform.position;
        quatAlt = transform.rotation;
        bGravAnAlt = bGravAn;
        myBatchScript.stepEnd();
    }

    private void OnButtonMehrPressed()
    {
        OnButtonMehrPressed(false);
    }

    /// <summary>
    /// Opens or closes the copy panel; opening disables Fertig and hides the gravity panel. A group
    /// without children only gets a message and the panel stays as it is.
    /// </summary>
    private void OnButtonMehrPressed(bool batch)
    {
        if(gameObject.transform.childCount == 0)
        {
            myInactiveScript.MessageBox("Leere Gruppen können nicht kopiert werden.");
            return;
        }
        if (!bToggleMehr)
        {
            myButtonFertig.interactable = false;
            myButtonKopieren.interactable = true;
            myGruppeKopieren.SetActive(true);
            myGruppeGravitationGruppen.SetActive(false);
            gZustandAktuell = ZustandGruppenmenue.KopierenAngewaehlt;
            GruppenmenueAktualisieren();
        }
        else
        {
            myButtonFertig.interactable = true;
            myGruppeKopieren.SetActive(false);
            myGruppeGravitationGruppen.SetActive(true);
            gZustandAktuell = ZustandGruppenmenue.aufgeblendet;
        }
        bToggleMehr = !bToggleMehr;
    }

    private void OnButtonKopierenPressed()
    {
        OnButtonKopierenPressed(false);
    }

    /// <summary>
    /// Starts a copy: clones the group as a preview under InstObjekte/Temp, measures it and moves
    /// it beside the original in the direction of the first switched-on toggle, checked north,
    /// south, east, west, then the diagonals.
    /// </summary>
    private void OnButtonKopierenPressed(bool batch)
    {
        gZustandKopierenAktuell = ZustandKopieren.KopierenBegonnen;
        myButtonKopieren.interactable = false;
        myButtonFertig.interactable = false;
        myButtonFertigKopieren.interactable = true;
        myButtonAbbrechenKopieren.interactable = true;
        // Selection and camera look handling are switched off only around the Instantiate call and
        // restored right after.
        myObjektBedienung.selectGameObject(this.gameObject, false);
        myStillstandsScript.lookSuspend();
        myGruppeTemp = Instantiate(gameObject);
        myGruppeTemp.isStatic = true;
        myStillstandsScript.lookResume();
        myObjektBedienung.selectGameObject(this.gameObject, true);
        myGruppeTemp.transform.SetParent(myInstObj.transform.Find("Temp"));
        myGruppeTemp.transform.position = transform.position;
        // Each axis moves by fAbstand + the two extents on that axis + 20. North with fNord 6,
        // fSued 4, fAbstand 2 gives 2+6+4+20 = 32 forward; diagonals apply both axes' offsets.
        // With no toggle on, the preview stays on the group and posDiffWieder and fKopierWinkel
        // keep their old values.
        getGroesse();
        if (myToggleKopierenNord.isOn)
        {
            myGruppeTemp.transform.position += (fAbstand + fNord + fSued + 20) * Vector3.forward;
            // posDiffWieder keeps only the extent part, which the repeats scale.
            posDiffWieder = Vector3.forward * (fNord + fSued);
            fKopierWinkel = 0;
        }
        else if (myToggleKopierenSued.isOn)
        {
            myGruppeTemp.transform.position += (fAbstand + fNord + fSued + 20) * Vector3.back;
            posDiffWieder = Vector3.back * (fNord + fSued);
            fKopierWinkel = 180;
        }
        else if (myToggleKopierenOst.isOn)
        {
            myGruppeTemp.transform.position += (fAbstand + fOst + fWest + 20) * Vector3.right;
            posDiffWieder = Vector3.right * (fOst + fWest);
            fKopierWinkel = 90;
        }
        else if (myToggleKopierenWest.isOn)
        {
            myGruppeTemp.transform.position += (fAbstand + fOst + fWest + 20) * Vector3.left;
            posDiffWieder = Vector3.left * (fOst + fWest);
            fKopierWinkel = -90;
        }
        else if (myToggleKopierenNordOst.isOn)
        {
            myGruppeTemp.transform.position += (fAbstand + fNord + fSued + 20) * Vector3.forward;
            myGruppeTemp.transform.position += (fAbstand + fOst + fWest + 20) * Vector3.right;
            posDiffWieder = Vector3.forward * (fNord + fSued) + Vector3.right * (fOst + fWest);
            fKopierWinkel = 45;
        }
        else if (myToggleKopierenNordWest.isOn)
        {
            myGruppeTemp.transform.position += (fAbstand + fNord + fSued + 20) * Vector3.forward;
            myGruppeTemp.transform.position += (fAbstand + fOst + fWest + 20) * Vector3.left;
            posDiffWieder = Vector3.forward * (fNord + fSued) + Vector3.left * (fOst + fWest);
            fKopierWinkel = -45;
        }
        else if (myToggleKopierenSuedOst.isOn)
        {
            myGruppeTemp.transform.position += (fAbstand + fNord + fSued + 20) * Vector3.back;
            myGruppeTemp.transform.position += (fAbstand + fOst + fWest + 20) * Vector3.right;
            posDiffWieder = Vector3.back * (fNord + fSued) + Vector3.right * (fOst + fWest);
            fKopierWinkel = 135;
        }
        else if (myToggleKopierenSuedWest.isOn)
        {
            myGruppeTemp.transform.position += (fAbstand + fNord + fSued + 20) * Vector3.back;
            myGruppeTemp.transform.position += (fAbstand + fOst + fWest + 20) * Vector3.left;
            posDiffWieder = Vector3.back * (fNord + fSued) + Vector3.left * (fOst + fWest);
            fKopierWinkel = -135;
        }
        // The preview is snapped to even grid values first and only then raised by fHoehe, so the
        // height is not snapped here.
        myGruppeTemp.transform.position = RasterGruppe(myGruppeTemp.transform.position);
        myGruppeTemp.transform.position += Vector3.up * fHoehe;
        myObjektBedienung.selectKopGameObject(myGruppeTemp, true);
        // The camera is adjusted for the preview's offset from the group, measured from myPosOri.
        myStillstandsScript.adjustCameraForCopy(myPosOri, myGruppeTemp.transform.position - transform.position + myPosOri);
        // A new copy restarts the repeat counters: the next linear repeat uses slot 2, and the
        // sums start from this copy's distance and height.
        iWiederholung = 2;
        fAbstandSummiert = fAbstand;
        fHoeheSummiert = fHoehe;
    }

    /// <summary>
    /// Rounds x and z to even integers and keeps y. Positive: 3.4 → (int)4.4 = 4 → 4/2·2 = 4; 2.9 →
    /// (int)3.9 = 3 → 1·2 = 2. Negative input truncates toward zero: −3.4 → (int)−4.4 = −4 → −4;
    /// −2.9 → −3 → −1·2 = −2. Zero takes the else branch: (int)−1 = −1 → 0.
    /// </summary>
    private Vector3 RasterGruppe(Vector3 myPosition)
    {
        int x = int.MinValue;
        if (myPosition.x > 0)
            x = ((int) (myPosition.x + 1) / 2) * 2;
        else
            x = ((int) (myPosition.x - 1) / 2) * 2;
        int z = int.MinValue;
        if (myPosition.z > 0)
            z = ((int) (myPosition.z + 1) / 2) * 2;
        else
            z = ((int) (myPosition.z - 1) / 2) * 2;
        return new Vector3(x, myPosition.y, z);
    }

    /// <summary>
    /// Widens the four extents to cover each direct child of the preview, measured from myPosOri on
    /// the ground plane. The folders Haeuser, Pflanzen and Kugelgeneratoren are measured per
    /// contained object. Other children use the size of a Bauplatte, Wand or Container component; a
    /// child with none of them counts as a point.
    /// </summary>
    private void getGroesse()
    {
        for (int i = 0; i < myGruppeTemp.transform.childCount; ++i)
        {
            Transform objekt = myGruppeTemp.transform.GetChild(i);
            Vector3 pos = objekt.position;
            pos.y = 0;
            Vector2 dim;
            dim = new Vector2();
            float add = 0f;
            if (objekt.name == "Haeuser")
            {
                getGroesseHaeuser(objekt);
            }
            else if (objekt.name == "Pflanzen")
            {
                getGroessePflanzen(objekt);
            }
            else if (objekt.name == "Kugelgeneratoren")
            {
                getGroesseKugelgeneratoren(objekt);
            }
            else
            {
                RasterObjekte.Bauplatte bauplatte = objekt.gameObject.GetComponent<RasterObjekte.Bauplatte>();
                if (bauplatte != null)
                {
                    dim = bauplatte.getSizeBauplatte();
                }
                else
                {
                    Wand myWand = objekt.gameObject.GetComponent<Wand>();
                    if (myWand != null)
                    {
                        // Wand and Container get pos by ref, so they can change the point that is
                        // measured.
                        dim = myWand.getSizeWand(ref pos);
                    }
                    else
                    {
                        Container myContainer = objekt.gameObject.GetComponent<Container>();
                        if (myContainer != null)
                        {
                            dim = myContainer.getSizeContainer(ref pos);
                        }
                    }
                }
                // Half the size goes each way from the centre. A slab at x = myPosOri.x + 6, 4
                // wide, raises fOst to at least 8; for west it gives −6 + 2 = −4, which leaves
                // fWest as it is, since the extents start at 0 and only rise.
                if (fNord < pos.z - myPosOri.z + dim.y / 2 + add)
                {
                    fNord = pos.z - myPosOri.z + dim.y / 2 + add;
                }
                if (fSued < -(pos.z - myPosOri.z) + dim.y / 2 + add)
                {
                    fSued = -(pos.z - myPosOri.z) + dim.y / 2 + add;
                }
                if (fOst < pos.x - myPosOri.x + dim.x / 2 + add)
                {
                    fOst = pos.x - myPosOri.x + dim.x / 2 + add;
                }
                if (fWest < -(pos.x - myPosOri.x) + dim.x / 2 + add)
                {
                    fWest = -(pos.x - myPosOri.x) + dim.x / 2 + add;
                }
            }
        }
    }

    /// <summary>
    /// Same rule for each house in the folder, using Haus.getSizeHaus halved each way; a child
    /// without Haus counts as a point.
    /// </summary>
    private void getGroesseHaeuser(Transform myDirHaeuser)
    {
        for (int o = 0; o < myDirHaeuser.childCount; ++o)
        {
            Transform haus = myDirHaeuser.transform.GetChild(o);
            Vector2 dim;
            dim = new Vector2();
            Haus myHaus = haus.gameObject.GetComponent<Haus>();
            if (myHaus != null)
            {
                dim = myHaus.getSizeHaus();
            }
            if (fNord < haus.position.z - myPosOri.z + dim.y / 2)
            {
                fNord = haus.position.z - myPosOri.z + dim.y / 2;
            }
            if (fSued < -(haus.position.z - myPosOri.z) + dim.y / 2)
            {
                fSued = -(haus.position.z - myPosOri.z) + dim.y / 2;
            }
            if (fOst < haus.position.x - myPosOri.x + dim.x / 2)
            {
                fOst = haus.position.x - myPosOri.x + dim.x / 2;
            }
            if (fWest < -(haus.position.x - myPosOri.x) + dim.x / 2)
            {
                fWest = -(haus.position.x - myPosOri.x) + dim.x / 2;
            }
        }
    }

    /// <summary>
    /// Plants sit two levels deep (folder → plant group → plant), and getSizePflanze is added in
    /// full in every direction rather than halved.
    /// </summary>
    private void getGroessePflanzen(Transform myDirPflanzen)
    {
        for (int u = 0; u < myDirPflanzen.childCount; ++u)
        {
            Transform grPflanzen = myDirPflanzen.GetChild(u);
            for (int i = 0; i < grPflanzen.childCount; ++i)
            {
                Transform pflanze = grPflanzen.transform.GetChild(i);
                float dim = 0;
                Pflanze myPflanze = pflanze.gameObject.GetComponent<Pflanze>();
                if (myPflanze != null)
                {
                    dim = myPflanze.getSizePflanze();
                }
                if (fNord < pflanze.position.z - myPosOri.z + dim)
                {
                    fNord = pflanze.position.z - myPosOri.z + dim;
                }
                if (fSued < -(pflanze.position.z - myPosOri.z) + dim)
                {
                    fSued = -(pflanze.position.z - myPosOri.z) + dim;
                }
                if (fOst < pflanze.position.x - myPosOri.x + dim)
                {
                    fOst = pflanze.position.x - myPosOri.x + dim;
                }
                if (fWest < -(pflanze.position.x - myPosOri.x) + dim)
                {
                    fWest = -(pflanze.position.x - myPosOri.x) + dim;
                }
            }
        }
    }

    /// <summary>
    /// Each object with a Kugelgenerator component counts with a fixed 5 in every direction; others
    /// count as a point.
    /// </summary>
    private void getGroesseKugelgeneratoren(Transform myDirKugelgeneratoren)
    {
        for (int u = 0; u < myDirKugelgeneratoren.childCount; ++u)
        {
            Transform kg = myDirKugelgeneratoren.transform.GetChild(u);
            float dim = 0;
            Kugelgenerator myKugelgen = kg.gameObject.GetComponent<Kugelgenerator>();
            if (myKugelgen != null)
            {
                dim = 5;
            }
            if (fNord < kg.position.z - myPosOri.z + dim)
            {
                fNord = kg.position.z - myPosOri.z + dim;
            }
            if (fSued < -(kg.position.z - myPosOri.z) + dim)
            {
                fSued = -(kg.position.z - myPosOri.z) + dim;
            }
            if (fOst < kg.position.x - myPosOri.x + dim)
            {
                fOst = kg.position.x - myPosOri.x + dim;
            }
            if (fWest < -(kg.position.x - myPosOri.x) + dim)
            {
                fWest = -(kg.position.x - myPosOri.x) + dim;
            }
        }
    }

    private void OnButtonFertigKopierenPressed()
    {
        OnButtonFertigKopierenPressed(false);
    }

    /// <summary>
    /// Locks the buttons until the copy finishes, then hands the preview to batchCopy with
    /// FertigKopierenWeiter as the callback.
    /// </summary>
    private void OnButtonFertigKopierenPressed(bool batch)
    {
        myButtonFertig.interactable = false;
        myButtonFertigKopieren.interactable = false;
        myButtonAbbrechenKopieren.interactable = false;
        KopieAnpassen(FertigKopierenWeiter);
    }

    /// <summary>
    /// Callback of batchCopy. It adds the pending repeat values to the sums and, for a rotated
    /// repeat, turns and records the created group. It then moves every created object onto the
    /// position its counterpart has in the preview, re-enables the buttons, reports the outcome and
    /// destroys the preview.
    /// </summary>
    private void FertigKopierenWeiter(int iDMerk)
    {
        fHoeheSummiert += fHoeheTemp;
        // Only the sum of the active mode grows; with the linear toggle off, this repeat's angle
        // is added instead of its distance.
        if (myToggleLinear.isOn)
        {
            fAbstandSummiert += fAbstandTemp;
        }
        else
        {
            myWinkelSummiert += fWinkelTemp;
        }
        // For a rotated repeat the created group, found through getIdCopy and getGOSuchenNeu, gets
        // the same turn as the preview: it is pivoted and its yaw is multiplied by fAngleMerk.
        if ((gZustandKopierenAktuell == ZustandKopieren.WiederholenBegonnen) && myToggleRot.isOn)
        {
            int iDCopy = myBatchScript.getIdCopy();
            GameObject myStart = myBatchScript.getGOSuchenNeu(iDCopy);
            myGruppeTemp2 = myStart;
            // The pivot helpers work on myGruppeTemp, so the created group stands in for the clone here.
            GameObject myVorschau = myGruppeTemp;
            myGruppeTemp = myGruppeTemp2;
            setPivotWiederholen();
            Quaternion oldQuat = myGruppeTemp2.transform.rotation;
            myGruppeTemp2.transform.rotation = Quaternion.Euler(0, fAngleMerk, 0) * oldQuat;
            iDscript myIDScript = myGruppeTemp2.GetComponent<iDscript>();
            if (myIDScript != null)
            {
                // Basis zu einem neuen Schritt hinzufügen 
                Gruppen myG = myGruppeTemp2.GetComponent<Gruppen>();
                myBatchScript.setBasisC(myIDScript.iD);
                bool bPosChanged = false;
                // Position is recorded when the created group is off world zero and off its pivot;
                // a pivoted group is then un-pivoted with origin − pivot, which keeps its children
                // in place, and pivotSet false is recorded.
                if (myGruppeTemp2.transform.position != Vector3.zero && myGruppeTemp2.transform.position != myG.pivotPoint)
                {
                    bPosChanged = true;
                    if (!bChanged)
                    {
                        myBatchScript.changeParameter("Position", myGruppeTemp2.transform.position, myIDScript, myBatchScript.getAttributAltInt("ID"));
                    }
                    else
                    {
                        myBatchScript.addParameter("Position", myGruppeTemp2.transform.position);
                    }
                    if (myG.pivotSet)
                    {
                        resetPivotWiederholen(myGruppeTemp2.transform.position - myG.pivotPoint);
                        myBatchScript.addParameter("pivotSet", myG.pivotSet);
                        bChanged = false;
                    }
                }
                // A non-identity rotation needs a pivot, so one is set if missing, then pivotSet
                // and Rotation are recorded.
                if (myGruppeTemp2.transform.rotation != Quaternion.identity)
                {
                    if (!myG.pivotSet)
                    {
                        setPivotWiederholen();
                    }
                    if (!bChanged)
                    {
                        myBatchScript.changeParameter("pivotSet", (myG.pivotSet), myIDScript, myBatchScript.getAttributAltInt("ID"));
                    }
                    else
                    {
                        myBatchScript.addParameter("pivotSet", myG.pivotSet);
                    }
                    bChanged = true;
                    if (!bChanged && !bPosChanged)
                    {
                        myBatchScript.changeParameter("Rotation", myGruppeTemp2.transform.rotation, myIDScript, myBatchScript.getAttributAltInt("ID"));
                    }
                    else
                    {
                        myBatchScript.addParameter("Rotation", myGruppeTemp2.transform.rotation);
                    }
                }
            }
            // Restores the preview reference so the preview, not the created group, is destroyed
            // below.
            myGruppeTemp = myVorschau;
        }
        // Preview positions are read once. Each created object found through its stored id is
        // moved there, less the getNegPos vector, and gets its own change step with that position.
        KopierpositionenErfassen();
        if (myPosList == null)
        {
            myPosList = new List<HitPos>();
        }
        for (int i = 0; i < myPosList.Count; i++)
        {
            GameObject myStart = myBatchScript.getGOSuchenNeu(myPosList[i].iDOri);
            myStart.transform.position = myPosList[i].pos - myBatchScript.getNegPos();
            iDscript myIDscript = myStart.GetComponent<iDscript>();
            myBatchScript.setBasis(myIDscript.iD);
            myBatchScript.beginChan(myIDscript.iD, 0, 0, true, false);
            myBatchScript.addParameter("Position", myPosList[i].pos);
        }
        myPosList.Clear();
        myPosList = null;
        myObjektBedienung.selectGameObject(this.gameObject, false);
        if (myButtonKopieren != null)
        {
            myButtonKopieren.interactable = true;
        }
        if (myButtonFertig != null)
        {
            myButtonFertig.interactable = true;
        }
        if (myButtonWiederholen != null)
        {
            myButtonWiederholen.interactable = true;
        }
        // A cancelled batch copy shows its message after 10 seconds; otherwise success is reported
        // at once.
        if (myBatchScript.getAbbruch())
        {
            StartCoroutine(AbbruchmeldungVerzoegert());
        }
        else
        {
            myInactiveScript.MessageBox("Kopie abgeschlossen");
        }
        if (gZustandKopierenAktuell == ZustandKopieren.KopierenBegonnen)
        {
            gZustandKopierenAktuell = ZustandKopieren.KopierenFertig;
        }
        else if (gZustandKopierenAktuell == ZustandKopieren.WiederholenBegonnen)
        {
            gZustandKopierenAktuell = ZustandKopieren.WiederholenFertig;
        }
        bChanged = false;
        myGruppeTemp2 = null;
        if (myGruppeTemp != null)
        {
            Destroy(myGruppeTemp);
        }
        myGruppeTemp = null;
        // Pairs with startBeaTief in KopieAnpassen.
        myBatchScript.endBeaTief();
    }

    private IEnumerator AbbruchmeldungVerzoegert()
    {
        yield return new WaitForSeconds(10f);
        myInactiveScript.MessageBox("Kopie abgebrochen");
    }

    /// <summary>
    /// Shows or hides the repeat panel and flips the arrow label between "&lt;" and "&gt;".
    /// </summary>
    private void OnButtonMehrKopPressed()
    {
        if (!bToggleMehrKop)
        {
            gZustandAktuell = ZustandGruppenmenue.KopierenWiederholenAufgeblendet;
            myGruppeKopWiederholen.SetActive(true);
            myButtonMehrKopText.text = "<";
        }
        else
        {
            gZustandAktuell = ZustandGruppenmenue.KopierenAngewaehlt;
            myGruppeKopWiederholen.SetActive(false);
            myButtonMehrKopText.text = ">";
        }
        bToggleMehrKop = !bToggleMehrKop;
    }

    /// <summary>
    /// Starts a repeat of the last copy. It clones the group again and places the preview either
    /// further along the copy direction (linear) or at an angle around the group (rotation mode),
    /// then selects it and moves the camera. Finishing goes through the same KopieAnpassen path as
    /// a plain copy.
    /// </summary>
    private void OnButtonWiederholenPressed()
    {
        gZustandKopierenAktuell = ZustandKopieren.WiederholenBegonnen;
        myButtonKopieren.interactable = false;
        myButtonWiederholen.interactable = false;
        myButtonFertig.interactable = false;
        myButtonFertigKopieren.interactable = true;
        myButtonAbbrechenKopieren.interactable = true;
        myObjektBedienung.selectGameObject(gameObject, false);
        myStillstandsScript.lookSuspend();
        myGruppeTemp = Instantiate(gameObject);
        myStillstandsScript.lookResume();
        myObjektBedienung.selectGameObject(this.gameObject, true);
        myGruppeTemp.transform.SetParent(myInstObj.transform.Find("Temp"));
        fHoeheTemp = fHoehe;
        Vector3 vorposAlt = Vector3.zero;
        if (myToggleLinear.isOn)
        {
            fAbstandTemp = fAbstand;
            // Linear slot n lies n extents, n·20, the summed distance and this repeat's distance
            // along the direction, plus the summed height. North with fNord+fSued 10 and fAbstand
            // 4: the copy sits at 34, the first repeat at 2·10 + (40+4+4) = 68, and after it
            // finishes the sum is 8, so the next lands at 3·10 + (60+8+4) = 102.
            myGruppeTemp.transform.localPosition += iWiederholung * posDiffWieder + (iWiederholung * 20 + fAbstandSummiert + fAbstandTemp) * posDiffWieder.normalized + fHoeheSummiert * Vector3.up;
            vorposAlt = myGruppeTemp.transform.position;
            iWiederholung++;
        }
        else
        {
            // Empty or unparsable text in the angle field counts as 0.
            float.TryParse(myZusWinkel.text, out fWinkelTemp);
            // Rotation mode: temp is the first copy's offset without height, using fAbstandTemp as
            // last set and the summed distance.
            Vector3 temp = posDiffWieder + (20f + fAbstandTemp + fAbstandSummiert) * posDiffWieder.normalized;
            // Heading of that offset about the down axis: 0 for +z, +90 for +x. The summed and the
            // new extra angle are added to it.
            float angle = Vector3.SignedAngle(temp, Vector3.forward, Vector3.down);
            angle += myWinkelSummiert + fWinkelTemp;
            // Brings the angle into about −180..180 in whole turns: 400 → 40, −200 → 160. Each
            // loop stops after at most 1000 turns.
            if (angle > 180f)
            {
                for (int i = 0; i < 1000; ++i)
                {
                    angle -= 360f;
                    if (angle < 180f)
                    {
                        break;
                    }
                }
            }
            else if (angle < -180f)
            {
                for (int i = 0; i < 1000; ++i)
                {
                    angle += 360f;
                    if (angle > -180f)
                    {
                        break;
                    }
                }
            }
            // The offset is rebuilt at the same length on the new heading: length 30 at 120° gives
            // x = 30·sin120 ≈ 26, z = 30·cos120 = −15, and y is the summed height plus this
            // repeat's height. RasterBasis snaps the offset and RasterGruppe the final position.
            posDiffY = new Vector3(temp.magnitude * Mathf.Sin(angle * Mathf.Deg2Rad), fHoeheSummiert + fHoeheTemp, temp.magnitude * Mathf.Cos(angle * Mathf.Deg2Rad));
            myRaster.RasterBasis(ref posDiffY, 2f);
            myGruppeTemp.transform.position = transform.position + posDiffY;
            myGruppeTemp.transform.position = RasterGruppe(myGruppeTemp.transform.position);
            vorposAlt = myGruppeTemp.transform.position;
            // The preview is pivoted, turned by the heading and then back by fKopierWinkel, so
            // with no extra angle the net turn is 0 and the copy keeps the original's orientation.
            // fAngleMerk stores that net turn for the created group.
            setPivotWiederholen();
            Quaternion oldQuat = myGruppeTemp.transform.rotation;
            myGruppeTemp.transform.rotation = Quaternion.Euler(0f, angle, 0f) * oldQuat;
            oldQuat = myGruppeTemp.transform.rotation;
            myGruppeTemp.transform.rotation = Quaternion.Euler(0f, -fKopierWinkel, 0f) * oldQuat;
            // Shows the total extra angle this repeat would reach.
            myNWinkel.text = (myWinkelSummiert + fWinkelTemp).ToString();
            fAngleMerk = angle - fKopierWinkel;
        }
        myObjektBedienung.selectKopGameObject(myGruppeTemp, true);
        myStillstandsScript.adjustCameraForCopy(myPosOri, vorposAlt - transform.position + myPosOri);
    }

    /// <summary>
    /// Pivots the group held in myGruppeTemp: the preview, or in FertigKopierenWeiter the created
    /// group. x and z are the mean of the qualifying members, y comes from fHoeheSummiert, and the
    /// origin is moved through a temporary holder. The group's own Gruppen component is then marked
    /// pivoted with that point.
    /// </summary>
    private void setPivotWiederholen()
    {
        if (bPivotPointWiederholenSetting)
        {
            return;
        }
        transformsWiederholen = new ArrayList();
        transformsWiederholen.Add(myGruppeTemp.transform);
        // Collects members down to three levels whose local position is not zero, skipping GLink
        // branches.
        getTransformLevelWiederholen(myGruppeTemp.transform, 0);
        pivotPointWiederholen = Vector3.zero;
        int n = 0;
        foreach (Transform myT in transformsWiederholen)
        {
            if (myT == myGruppeTemp.transform)
            {
                continue;
            }
            if (!myT.gameObject.activeInHierarchy)
            {
                continue;
            }
            // Names containing "Haus" count, except the "Hausteile" folder; everything else counts
            // only with one of these tags.
            if (!myT.name.Contains("Haus") || myT.name == "Hausteile")
            {
                switch (myT.gameObject.tag)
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
            pivotPointWiederholen += new Vector3(myT.position.x, 0, myT.position.z);
            n++;
        }
        // With no qualifying member the pivot stays (0,0,0), since y is set only in the averaging
        // branch.
        if (n != 0)
        {
            pivotPointWiederholen = new Vector3(pivotPointWiederholen.x / n, fHoeheSummiert, pivotPointWiederholen.z / n);
        }
        // Children move under the holder with their world positions kept; the index advances only
        // past the holder itself, because each SetParent removes a child from the group.
        myGneuWiederholen = new GameObject();
        myGneuWiederholen.transform.SetParent(myGruppeTemp.transform);
        for (int i = 0; i < myGruppeTemp.transform.childCount;)
        {
            Transform myT = myGruppeTemp.transform.GetChild(i);
            if (myT == myGneuWiederholen.transform)
            {
                ++i;
                continue;
            }
            Vector3 pos = myT.position;
            myT.SetParent(myGneuWiederholen.transform);
            myT.position = pos;
        }
        // The group moves to the pivot, carrying the holder, and the holder's local offset is then
        // set to minus the pivot.
        myGruppeTemp.transform.position = pivotPointWiederholen;
        myGneuWiederholen.transform.localPosition = -pivotPointWiederholen;
        // transformsWiederholen[0] is the group itself, so this assignment keeps the group where
        // it is.
        Transform myTemp2 = transformsWiederholen[0] as Transform;
        myGruppeTemp.transform.position = myTemp2.position;
        // Moves child 0 back to the group, keeping world positions, until the holder is empty.
        for (int i = 0; i < myGneuWiederholen.transform.childCount;)
        {
            myGneuWiederholen.transform.GetChild(0).SetParent(myGruppeTemp.transform);
        }
        Destroy(myGneuWiederholen);
        myGneuWiederholen = null;
        transformsWiederholen.Clear();
        Gruppen myG = myGruppeTemp.GetComponent<Gruppen>();
        myG.pivotSet = true;
        myG.pivotPoint = pivotPointWiederholen;
        bPivotPointWiederholenSetting = false;
    }

    /// <summary>
    /// Removes the pivot of myGruppeTemp using that group's own pivotPoint. It clears the yaw,
    /// shifts each direct child by pivotPoint + pDiff, puts the origin at world zero and marks the
    /// group unpivoted with negativeInfinity. With pDiff = origin − pivot, as FertigKopierenWeiter
    /// passes, the children end where they were.
    /// </summary>
    private void resetPivotWiederholen(Vector3 pDiff)
    {
        if (bPivotPointWiederholenSetting)
        {
            return;
        }
        bPivotPointWiederholenSetting = true;
        fRotVorResetWiederholen = myGruppeTemp.transform.rotation.eulerAngles.y;
        // Only the yaw is cleared; its previous value goes to fRotVorResetWiederholen.
        myGruppeTemp.transform.rotation = Quaternion.Euler(myGruppeTemp.transform.rotation.x, 0, myGruppeTemp.transform.rotation.z);
        transformsWiederholen = new ArrayList();
        transformsWiederholen.Add(myGruppeTemp.transform);
        getTransformLevelWiederholen(myGruppeTemp.transform, 0);
        int n = 0;
        foreach (Transform myT in transformsWiederholen)
        {
            if (myT == myGruppeTemp.transform)
            {
                continue;
            }
            if (!myT.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (!myT.name.Contains("Haus"))
            {
                switch (myT.gameObject.tag)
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
            n++;
        }
        Gruppen myG = myGruppeTemp.GetComponent<Gruppen>();
        for (int i = 0; i < myGruppeTemp.transform.childCount; ++i)
        {
            Transform myT = myGruppeTemp.transform.GetChild(i);
            myT.position += myG.pivotPoint + pDiff;
        }
        myGruppeTemp.transform.position = Vector3.zero;
        myG.pivotPoint = Vector3.negativeInfinity;
        myG.pivotSet = false;
        bPivotPointWiederholenSetting = false;
    }

    /// <summary>
    /// Recursive walk to a depth of 3 below the start. A GLink child is skipped with its whole
    /// subtree, and a member at local zero is not listed, though its children still are.
    /// </summary>
    private void getTransformLevelWiederholen(Transform myTrans, int level)
    {
        level += 1;
        if (level > 3)
        {
            return;
        }
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform myNewTrans = myTrans.GetChild(i);
            if (myNewTrans.GetComponent<GLink>() != null)
            {
                continue;
            }
            if (myNewTrans.localPosition != Vector3.zero)
            {
                transformsWiederholen.Add(myNewTrans);
            }
            if (myNewTrans.childCount > 0)
            {
                getTransformLevelWiederholen(myNewTrans, level);
            }
        }
    }

    private void OnButtonHoehePlusPressed()
    {
        // Raises the repeat height by one height step.
        fHoehe += fRasterHoehe;
        myTextHoeheWert.text = fHoehe.ToString();
    }

    private void OnButtonHoeheMinusPressed()
    {
        // Lowers only while a full step remains, so the height never goes below 0: 3 with step 2
        // gives 1, and 1 stays 1.
        if (fHoehe >= fRasterHoehe)
        {
            fHoehe -= fRasterHoehe;
            myTextHoeheWert.text = fHoehe.ToString();
        }
    }

    /// <summary>
    /// Plus moves to the previous zulRaster entry and wraps from index 0 to the last.
    /// </summary>
    private void OnButtonRasterHoehePlusPressed()
    {
        if (myRasterIndexHoehe == 0)
        {
            myRasterIndexHoehe = zulRaster.Length - 1;
        }
        else
        {
            myRasterIndexHoehe--;
        }
        fRasterHoehe = zulRaster[myRasterIndexHoehe];
        myTextRasterHoeheWert.text = fRasterHoehe.ToString();
    }

    /// <summary>
    /// Minus moves to the next entry and wraps from the last to index 0.
    /// </summary>
    private void OnButtonRasterHoeheMinusPressed()
    {
        if (myRasterIndexHoehe == zulRaster.Length - 1)
        {
            myRasterIndexHoehe = 0;
        }
        else
        {
            myRasterIndexHoehe++;
        }
        fRasterHoehe = zulRaster[myRasterIndexHoehe];
        myTextRasterHoeheWert.text = fRasterHoehe.ToString();
    }

    /// <summary>
    /// Hands the preview to Batch. It names the preview GruppeTemp, closes any open group in
    /// Inaktiv, and starts batchCopy as a coroutine with the preview's offset from the group,
    /// snapped by RasterPosDiff and reduced by the getNegPos vector. Without a preview the callback
    /// runs at once with 0.
    /// </summary>
    private void KopieAnpassen(Batch.KopieFertig kopFertig)
    {
        if (myGruppeTemp == null)
        {
            kopFertig(0);
            return;
        }
        myGruppeTemp.name = "GruppeTemp";
        GameObject actGruppe = myInactiveScript.GetActGruppe();
        if (actGruppe != null)
        {
            iDscript theObjektID = actGruppe.GetComponent<iDscript>();
            myBatchScript.endStep(theObjektID.iD);
            myInactiveScript.EndGruppe();
        }
        iDscript myKopieIDScript = myGruppeTemp.GetComponent<iDscript>();
        Vector3 pos = Vector3.zero;
        // In rotation mode posDiffY is used instead of the preview's own offset, whose position
        // RasterGruppe may have changed.
        if ((gZustandKopierenAktuell == ZustandKopieren.WiederholenBegonnen) && myToggleRot.isOn)
        {
            pos = posDiffY;
        }
        else
        {
            pos = myGruppeTemp.transform.position - transform.position;
        }
        myRaster.RasterPosDiff(ref pos, 2f);
        myBatchScript.startBeaTief();
        pos -= myBatchScript.getNegPos();
        StartCoroutine(myBatchScript.batchCopy(myKopieIDScript.iD, pos, kopFertig, myGruppeTemp));
        // Shows the length of the offset handed to Batch.
        myKopierabstand.text = pos.magnitude.ToString();
    }

    /// <summary>
    /// Moves the group one Raster step and makes the camera follow by the same vector; the other
    /// Verschieben handlers do the same along their axes.
    /// </summary>
    private void OnButtonHochVerschiebenPressed()
    {
        gameObject.transform.position += (myRaster.GetRaster()) * Vector3.up;
        myStillstandsScript.Nachfahren((myRaster.GetRaster()) * Vector3.up);
    }

    /// <summary>
    /// Puts the camera at its current distance along −transform.up, below an unrotated group, and
    /// turns it toward the group.
    /// </summary>
    private void OnButtonHochKameraDrehenPressed()
    {
        Vector3 myVector = myStillstandskamera.transform.position - transform.position;
        Vector3 newVector = transform.up;
        Vector3 newcamPos = transform.position - newVector * myVector.magnitude;
        myStillstandskamera.transform.position = newcamPos;
        myStillstandsScript.LookAt(transform.position);
    }

    private void OnButtonRunterVerschiebenPressed()
    {
        gameObject.transform.position += (myRaster.GetRaster()) * -Vector3.up;
        myStillstandsScript.Nachfahren((myRaster.GetRaster()) * -Vector3.up);
    }

    private void OnButtonRunterKameraDrehenPressed()
    {
        Vector3 myVector = myStillstandskamera.transform.position - transform.position;
        Vector3 newVector = -transform.up;
        Vector3 newcamPos = transform.position - newVector * myVector.magnitude;
        myStillstandskamera.transform.position = newcamPos;
        myStillstandsScript.LookAt(transform.position);
    }

    private void OnButtonLinksVerschiebenPressed()
    {
        gameObject.transform.position += (myRaster.GetRaster()) * -Vector3.right;
        myStillstandsScript.Nachfahren((myRaster.GetRaster()) * -Vector3.right);
    }

    /// <summary>
    /// Same for the sides, with the camera on the group's right axis at the current distance and
    /// raised by 40.
    /// </summary>
    private void OnButtonLinksKameraDrehenPressed()
    {
        Vector3 myVector = myStillstandskamera.transform.position - transform.position;
        Vector3 newVector = transform.right;
        Vector3 newcamPos = transform.position - newVector * myVector.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = newcamPos;
        myStillstandsScript.LookAt(transform.position);
    }

    private void OnButtonRechtsVerschiebenPressed()
    {
        gameObject.transform.position += (myRaster.GetRaster()) * Vector3.right;
        myStillstandsScript.Nachfahren((myRaster.GetRaster()) * Vector3.right);
    }

    private void OnButtonRechtsKameraDrehenPressed()
    {
        Vector3 myVector = myStillstandskamera.transform.position - transform.position;
        Vector3 newVector = -transform.right;
        Vector3 newcamPos = transform.position - newVector * myVector.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = newcamPos;
        myStillstandsScript.LookAt(transform.position);
    }

    private void OnButtonVorneVerschiebenPressed()
    {
        // −Vector3.back is +z, so Vorne moves the group forward.
        gameObject.transform.position += (myRaster.GetRaster()) * -Vector3.back;
        myStillstandsScript.Nachfahren((myRaster.GetRaster()) * -Vector3.back);
    }

    private void OnButtonVorneKameraDrehenPressed()
    {
        Vector3 myVector = myStillstandskamera.transform.position - transform.position;
        Vector3 newVector = -transform.forward;
        Vector3 newcamPos = transform.position - newVector * myVector.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = newcamPos;
        myStillstandsScript.LookAt(transform.position);
    }

    private void OnButtonHintenVerschiebenPressed()
    {
        gameObject.transform.position += (myRaster.GetRaster()) * Vector3.back;
        myStillstandsScript.Nachfahren((myRaster.GetRaster()) * Vector3.back);
    }

    private void OnButtonHintenKameraDrehenPressed()
    {
        Vector3 myVector = myStillstandskamera.transform.position - transform.position;
        Vector3 newVector = transform.forward;
        Vector3 newcamPos = transform.position - newVector * myVector.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = newcamPos;
        myStillstandsScript.LookAt(transform.position);
    }

    /// <summary>
    /// Deletes the group. It drops any preview, removes the group's step from Batch, releases the
    /// selection, unwires the menu, then removes the hierarchy with LDelTree and destroys the
    /// object. myIDscript is set only when Start registers the group.
    /// </summary>
    private void OnButtonAllesLoeschenPressed()
    {
        if (myGruppeTemp != null)
        {
            Destroy(myGruppeTemp);
            myGruppeTemp = null;
        }
        myBatchScript.deleteStep(myIDscript.iD, "");
        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
        }
        GruppenmenueLoeschen();
        myStillstandsScript.LDelTree(gameObject);
        Destroy(gameObject);
        gZustandKopierenAktuell = ZustandKopieren.none;
    }

    /// <summary>
    /// Cancels a pending copy or repeat: closes the copy panel and destroys the preview. A
    /// cancelled repeat returns the state to KopierenFertig; anything else returns it to none.
    /// </summary>
    private void OnButtonAbbrechenKopierenPressed()
    {
        myGruppeKopieren.SetActive(false);
        myGruppeGravitationGruppen.SetActive(true);
        myButtonFertigKopieren.interactable = false;
        myButtonFertig.interactable = true;
        bToggleMehr = false;
        KopierenAufraeumen();
        if (gZustandKopierenAktuell == ZustandKopieren.WiederholenBegonnen)
        {
            gZustandKopierenAktuell = ZustandKopieren.KopierenFertig;
        }
        else
        {
            gZustandKopierenAktuell = ZustandKopieren.none;
        }
        gZustandAktuell = ZustandGruppenmenue.aufgeblendet;
    }

    /// <summary>
    /// Turns the group to the slider's yaw about its pivot, creating one first. Values within 1.5°
    /// of 0, 90 or −90 snap to them: 89.2 → 90, while 2 stays 2.
    /// </summary>
    public void OnValueRotateChanged(float value)
    {
        if (!pivotSet)
        {
            setPivot();
        }
        fRotate = sliderScriptRotate.value;
        if (fRotate < 1.5f && fRotate > -1.5f)
        {
            fRotate = 0f;
        }
        if (fRotate < 91.5f && fRotate > 88.5f)
        {
            fRotate = 90f;
        }
        if (fRotate < -88.5 && fRotate > -91.5)
        {
            fRotate = -90f;
        }
        wertRotate.text = fRotate.ToString();
        Quaternion quat = Quaternion.Euler(0f, fRotate, 0f);
        gameObject.transform.rotation = quat;
    }

    /// <summary>
    /// Same from the text field, with the same snapping.
    /// </summary>
    public void OnValueRotateChanged2(string text)
    {
        if (!pivotSet)
        {
            setPivot();
        }
        try
        {
            // The text is parsed as a number; anything unparsable resets the rotation to 0.
            fRotate = float.Parse(text);
        }
        catch
        {
            fRotate = 0.0f;
        }
        if (fRotate < 1.5f && fRotate > -1.5f)
        {
            fRotate = 0f;
        }
        if (fRotate < 91.5f && fRotate > 88.5f)
        {
            fRotate = 90f;
        }
        if (fRotate < -88.5 && fRotate > -91.5)
        {
            fRotate = -90f;
        }
        sliderScriptRotate.value = fRotate;
        Quaternion quat = Quaternion.Euler(0f, fRotate, 0f);
        gameObject.transform.rotation = quat;
    }

    /// <summary>
    /// Moves the group's origin to the centre of its members without moving them, so rotations turn
    /// the group about that centre. x and z are the mean of the qualifying members, y is the
    /// group's height. Group at (0,0,0) with members at (2,0,0) and (6,0,4): pivot (4,0,2), and
    /// afterwards the members sit at local (−2,0,−2) and (2,0,2).
    /// </summary>
    private void setPivot()
    {
        if (pivotSet)
        {
            return;
        }
        transforms = new ArrayList();
        transforms.Add(this.transform);
        getTransformLevel(this.transform, 0);
        pivotPoint = Vector3.zero;
        int n = 0;
        foreach (Transform myT in transforms)
        {
            if (myT == transform)
            {
                continue;
            }
            if (!myT.gameObject.activeInHierarchy)
            {
                continue;
            }
            // A member counts if its name contains Haus or its tag is one of these; all others are
            // left out of the mean but still move with the group.
            if (!myT.name.Contains("Haus"))
            {
                switch (myT.gameObject.tag)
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
            pivotPoint += new Vector3(myT.position.x, 0, myT.position.z);
            n++;
        }
        pivotPoint += transform.position.y * Vector3.up;
        if (n > 0)
        {
            pivotPoint = new Vector3(pivotPoint.x / n, pivotPoint.y, pivotPoint.z / n);
        }
        myGneu = new GameObject();
        myGneu.transform.SetParent(transform);
        myGneu.transform.localPosition = Vector3.zero;
        // Children move under the holder with world positions kept; the index advances only past
        // the holder, because each SetParent removes a child from the group.
        for (int i = 0; i < transform.childCount;)
        {
            Transform myT = transform.GetChild(i);
            if (myT == myGneu.transform)
            {
                ++i;
                continue;
            }
            Vector3 pos = myT.position;
            myT.SetParent(myGneu.transform);
            myT.position = pos;
        }
        // The holder's local offset becomes old origin − pivot, so for a group without rotation or
        // scale the holder, and every child, stays at its old world position after the group jumps
        // to the pivot.
        Vector3 alt = transform.position;
        transform.position = pivotPoint;
        myGneu.transform.localPosition = -pivotPoint + alt;
        // transforms[0] is the group itself, so this leaves it on the pivot.
        Transform myTemp2 = transforms[0] as Transform;
        transform.position = myTemp2.position;
        // Moves child 0 back to the group, keeping world positions, until the holder is empty.
        for (int i = 0; i < myGneu.transform.childCount;)
        {
            myGneu.transform.GetChild(0).SetParent(transform);
        }
        Destroy(myGneu);
        myGneu = null;
        transforms.Clear();
        pivotSet = true;
    }

    /// <summary>
    /// Removes the pivot: clears the yaw into fRotVorReset, shifts each direct child by pivotPoint
    /// + pDiff, sets the origin to world zero and marks pivotPoint with negativeInfinity. Origin
    /// (14,0,2), pivot (4,0,2), pDiff (10,0,0): a child at (16,0,2) goes to (30,0,4) and back to
    /// (16,0,2) when the origin moves, so with pDiff = origin − pivot the children stay put.
    /// </summary>
    private void resetPivot(Vector3 pDiff)
    {
        if (!pivotSet)
        {
            return;
        }
        fRotVorReset = transform.rotation.eulerAngles.y;
        transform.rotation = Quaternion.Euler(transform.rotation.x, 0, transform.rotation.z);
        transforms = new ArrayList();
        transforms.Add(this.transform);
        getTransformLevel(this.transform, 0);
        int n = 0;
        foreach (Transform myT in transforms)
        {
            if (myT == transform)
            {
                continue;
            }
            if (!myT.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (!myT.name.Contains("Haus"))
            {
                switch (myT.gameObject.tag)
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
            n++;
        }
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform myT = transform.GetChild(i);
            myT.position += pivotPoint + pDiff;
        }
        transform.position = Vector3.zero;
        pivotPoint = Vector3.negativeInfinity;
        pivotSet = false;
    }

    /// <summary>
    /// Recursive walk to a depth of 3 below the group. A GLink child is skipped with its whole
    /// subtree, and a member at local zero is not listed, though its children still are.
    /// </summary>
    private void getTransformLevel(Transform myTrans, int level)
    {
        level += 1;
        if (level > 3)
        {
            return;
        }
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform myNewTrans = myTrans.GetChild(i);
            if (myNewTrans.GetComponent<GLink>() != null)
            {
                continue;
            }
            if (myNewTrans.localPosition != Vector3.zero)
            {
                transforms.Add(myNewTrans);
            }
            if (myNewTrans.childCount > 0)
            {
                getTransformLevel(myNewTrans, level);
            }
        }
    }

    /// <summary>
    /// While a preview exists, switching this direction on nudges it one fRaster step that way,
    /// e.g. +2 on z for fRaster 2; switching it off does nothing.
    /// </summary>
    private void OnToggleKopierenNordPressed()
    {
        if (myGruppeTemp != null)
        {
            if (myToggleKopierenNord.isOn)
            {
                myGruppeTemp.transform.position += fRaster * Vector3.forward;
            }
        }
    }

    private void OnToggleKopierenSuedPressed()
    {
        if (myGruppeTemp != null)
        {
            if (myToggleKopierenSued.isOn)
            {
                myGruppeTemp.transform.position += fRaster * Vector3.back;
            }
        }
    }

    private void OnToggleKopierenOstPressed()
    {
        if (myGruppeTemp != null)
        {
            if (myToggleKopierenOst.isOn)
            {
                myGruppeTemp.transform.position += fRaster * Vector3.right;
            }
        }
    }

    private void OnToggleKopierenWestPressed()
    {
        if (myGruppeTemp != null)
        {
            if (myToggleKopierenWest.isOn)
            {
                myGruppeTemp.transform.position += fRaster * Vector3.left;
            }
        }
    }

    /// <summary>
    /// Diagonals nudge one step on both axes, e.g. (2,0,2) for north-east with fRaster 2.
    /// </summary>
    private void OnToggleKopierenNordOstPressed()
    {
        if (myGruppeTemp != null)
        {
            if (myToggleKopierenNordOst.isOn)
            {
                myGruppeTemp.transform.position += fRaster * Vector3.forward + fRaster * Vector3.right;
            }
        }
    }

    private void OnToggleKopierenNordWestPressed()
    {
        if (myGruppeTemp != null)
        {
            if (myToggleKopierenNordWest.isOn)
            {
                myGruppeTemp.transform.position += fRaster * Vector3.forward + fRaster * Vector3.left;
            }
        }
    }

    private void OnToggleKopierenSuedOstPressed()
    {
        if (myGruppeTemp != null)
        {
            if (myToggleKopierenSuedOst.isOn)
            {
                myGruppeTemp.transform.position += fRaster * Vector3.back + fRaster * Vector3.right;
            }
        }
    }

    private void OnToggleKopierenSuedWestPressed()
    {
        if (myGruppeTemp != null)
        {
            if (myToggleKopierenSuedWest.isOn)
            {
                myGruppeTemp.transform.position += fRaster * Vector3.back + fRaster * Vector3.left;
            }
        }
    }

    /// <summary>
    /// Only swaps the visible panel; the mode itself is read from the toggles' isOn when repeating.
    /// </summary>
    private void OnToggleLinearPressed()
    {
        myGruppeRot.SetActive(false);
        myGruppeLinear.SetActive(true);
    }

    private void OnToggleRotPressed()
    {
        myGruppeRot.SetActive(true);
        myGruppeLinear.SetActive(false);
    }

    /// <summary>
    /// Applies gravity through proceedLevel at once and remembers the flag so the next commit
    /// records GravAn.
    /// </summary>
    private void OnToggleGravAnPressed()
    {
        if (myToggleGravAn.isOn)
        {
            myInactiveScript.proceedLevel(true, gameObject);
            bGravAn = true;
        }
        else
        {
            myInactiveScript.proceedLevel(false, gameObject);
            bGravAn = false;
        }
    }

    /// <summary>
    /// Plus moves to the previous zulRaster entry and wraps from index 0 to the last.
    /// </summary>
    private void OnButtonRasterPlusPressed()
    {
        if (myRasterIndex == 0)
        {
            myRasterIndex = zulRaster.Length - 1;
        }
        else
        {
            myRasterIndex--;
        }
        fRaster = zulRaster[myRasterIndex];
        myTextRasterWert.text = fRaster.ToString();
    }

    /// <summary>
    /// Minus moves to the next entry and wraps from the last to index 0.
    /// </summary>
    private void OnButtonRasterMinusPressed()
    {
        if (myRasterIndex == zulRaster.Length - 1)
        {
            myRasterIndex = 0;
        }
        else
        {
            myRasterIndex++;
        }
        fRaster = zulRaster[myRasterIndex];
        myTextRasterWert.text = fRaster.ToString();
    }

    /// <summary>
    /// The copy gap grows by one fRaster step.
    /// </summary>
    private void OnButtonAbstandPlusPressed()
    {
        fAbstand += fRaster;
        myTextWertAbstand.text = fAbstand.ToString();
    }

    private void OnButtonAbstandMinusPressed()
    {
        // Lowers only while a full step remains, so the gap never goes below 0.
        if (fAbstand >= fRaster)
        {
            fAbstand -= fRaster;
            myTextWertAbstand.text = fAbstand.ToString();
        }
    }

    /// <summary>
    /// Deselects and destroys the preview, if any.
    /// </summary>
    private void KopierenAufraeumen()
    {
        if (myGruppeTemp != null)
        {
            myObjektBedienung.selectKopGameObject(myGruppeTemp, false);
            Destroy(myGruppeTemp);
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then puts the panel 180 right of and 117 below the object
    /// button.
    /// </summary>
    IEnumerator setPos()
    {
        yield return new WaitForEndOfFrame();
        RectTransform myTrans = myMenueGruppen.transform.Find("VerschiebbarerBereichGR").gameObject.GetComponent<RectTransform>();
        if (myObjektBedienung != null)
        {
            myTrans.position = myObjektButton.gameObject.GetComponent<RectTransform>().position + 180 * Vector3.right - 117 * Vector3.up;
        }
    }

    /// <summary>
    /// Re-applies the button states for the saved copy progress when the menu is wired again; none
    /// leaves the defaults set by GruppenmenueEinhaengen.
    /// </summary>
    private void GruppenmenueAktualisieren()
    {
        switch (gZustandKopierenAktuell)
        {
            case ZustandKopieren.WiederholenBegonnen:
                myButtonKopieren.interactable = false;
                myButtonWiederholen.interactable = false;
                myButtonFertig.interactable = false;
                myButtonFertigKopieren.interactable = true;
                myButtonAbbrechenKopieren.interactable = true;
                myGruppeKopieren.SetActive(true);
                myGruppeGravitationGruppen.SetActive(false);
                myGruppeKopWiederholen.SetActive(true);
                break;
            case ZustandKopieren.WiederholenFertig:
                myButtonWiederholen.interactable = true;
                break;
            case ZustandKopieren.KopierenBegonnen:
                myButtonFertigKopieren.interactable = true;
                break;
            case ZustandKopieren.KopierenFertig:
                myButtonWiederholen.interactable = true;
                break;
        }
    }

    /// <summary>
    /// Fills myPosList from the preview once per copy; an existing list is kept as it is.
    /// </summary>
    private void KopierpositionenErfassen()
    {
        if (myGruppeTemp == null)
        {
            return;
        }
        if (myPosList != null)
        {
            return;
        }
        myPosList = new List<HitPos>();
        for (int i = 0; i < myGruppeTemp.transform.childCount; ++i)
        {
            KopierpositionenLevel(myGruppeTemp.transform.GetChild(i));
        }
    }

    /// <summary>
    /// Stops at the first object with a Haus, Bauplatte, Pflanze, Kugelgenerator or Wand component
    /// and records it, without visiting objects inside it; anything else, such as a folder, is
    /// searched further.
    /// </summary>
    private void KopierpositionenLevel(Transform myTrans)
    {
        if (myTrans.GetComponent<Haus>() != null)
        {
            KopierpositionenErfassenSetPos(myTrans);
        }
        else if (myTrans.GetComponent<RasterObjekte.Bauplatte>() != null)
        {
            KopierpositionenErfassenSetPos(myTrans);
        }
        else if (myTrans.GetComponent<Pflanze>() != null)
        {
            KopierpositionenErfassenSetPos(myTrans);
        }
        else if (myTrans.GetComponent<Kugelgenerator>() != null)
        {
            KopierpositionenErfassenSetPos(myTrans);
        }
        else if (myTrans.GetComponent<Wand>() != null)
        {
            KopierpositionenErfassenSetPos(myTrans);
        }
        else
        {
            for (int u = 0; u < myTrans.childCount; ++u)
            {
                Transform kind = myTrans.GetChild(u);
                KopierpositionenLevel(kind);
            }
        }
    }

    /// <summary>
    /// Stores the world position, name and the id Batch maps from the preview object's id through
    /// getBasisIDcopy, which FertigKopierenWeiter uses to find the object to move; the object needs
    /// an iDscript.
    /// </summary>
    private void KopierpositionenErfassenSetPos(Transform myTrans)
    {
        HitPos newH = new HitPos();
        newH.pos = myTrans.position;
        iDscript mySelObjIDScript = myTrans.GetComponent<iDscript>();
        newH.iDOri = myBatchScript.getBasisIDcopy(mySelObjIDScript.iD);
        newH.myName = myTrans.name;
        myPosList.Add(newH);
    }
}
