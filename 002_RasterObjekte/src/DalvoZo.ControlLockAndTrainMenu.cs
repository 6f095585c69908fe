/*
 * Camera-side controller logic for building mode: it locks and unlocks input, closes open build
 * submenus, decides from the object hierarchy whether a placed object gets a snapped rotation,
 * runs the train-selection submenu and sets a raycast marker in the scene. The train submenu is
 * built by UntermenueZugauswahlAufblenden, which fills mySchienensystemList, myListZuege and the
 * dropdown indices. The dropdown and button handlers read that state, so they only work while the
 * menu is open, and UntermenueZugauswahlLoeschen unwires them again. SperreBedienung saves the
 * camera rotation in rotMerk, and FreigabeBedienung restores it later. The marker is kept in
 * myZeiger and myZeigerCursor, and its position is Vector3.negativeInfinity while no marker
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RasterObjekte;
using System;
using UnityEngine.SceneManagement;

public partial class DalvoZo : MonoBehaviour
{
    public delegate void callbackTimeAct(float myTimeActU);

    /// <summary>
    /// Quit depends on the platform: a WebGL build opens a page, the Windows editor does nothing,
    /// and every other platform calls Application.Quit.
    /// </summary>
    public static class AppHelper
    {
        /// <summary>
        /// Page that Quit opens on WebGL builds, where Application.Quit has no effect.
        /// </summary>
        public static string webGLQuitURL = "https://www.quitpage.example";


        public static void Quit()
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {

                Application.OpenURL(webGLQuitURL);

            }
            else if (Application.platform != RuntimePlatform.WindowsEditor)
                Application.Quit();
        }
    }
    public float tSpeed = 3f;// class-global Geschwindigkeit für Linear-Interpolation der Kamera
    [SerializeField]
    private int geschwindigkeitsSchritt = 1;
    public float fHelligkeit = 1.3f;
    public float bHelligkeit = 1.0f;
    public float fVolume = 0.5f;
    private float fBombForce = 1f;
    private bool myRaster = true;
    private Rect myRect3 = new Rect(20f, 150f, 200f, 150f);
    private Rect myRect4 = new Rect(250f, 150f, 220f, 220f);
    private Rect myRect5 = new Rect(250f, 150f, 400f, 150f);
    private Rect myRect6 = new Rect(250f, 150f, 300f, 220f);
    private Rect myRect7 = new Rect(250f, 150f, 300f, 220f);
    private Rect myRect8 = new Rect(250f, 150f, 300f, 220f);
    public bool bSperreObjektmenue = true;
    private float timeAct = 1.0f;
    private float timeMax = 7f;
    private float timeMin = 0.5f;
    private float timeIncr = 0.5f;
    private Vector3 myObjectAltPos = Vector3.zero;
    private Quaternion myObjectAltRot = Quaternion.identity;
    private int iGefunden = -1;
    private int iAktuell = -1;
    /// <summary>
    /// Camera rotation saved by SperreBedienung and written back by FreigabeBedienung.
    /// </summary>
    Quaternion rotMerk = Quaternion.identity;

    enum eLookObject
    {
        none,
        lookWand,
        lookBauplatte,
        lookMalen,
        lookLoeschen,
        lookAendern,
        lookKugelgenerator
    };

    /// <summary>
    /// Dropdown indices, which stay -1 until a network or a train is found. A network is looked up
    /// by the name "SchienenNetz" plus the index plus one, so index 0 means "SchienenNetz1".
    /// </summary>
    private int Arg0Schienensystem = -1;
    private int Arg0Zug = -1;

    /// <summary>
    /// Marker position set by OnButtonZielAnklickenPressed. Vector3.negativeInfinity means that no
    /// marker is set, and every test for that uses Equals against this value.
    /// </summary>
    private Vector3 myZeiger = Vector3.negativeInfinity;


    /// <summary>
    /// Sort key for raycast hits. Distances that differ by more than 0.5 order nearest first.
    /// Closer pairs count as equal in distance and are ordered by visibility, highest first. For
    /// example, A at 3.0 with level 2 and B at 3.3 with level 1 sort A before B, but if either
    /// level is -1 the pair compares equal.
    /// </summary>
    public class myLookSort : IComparable<myLookSort>
    {
        public GameObject myGame;
        public float myDistance;
        public int mySichtbarkeit;
        public int CompareTo(myLookSort myEntry)
        {
            if (myDistance > myEntry.myDistance + 0.5f)
                return 1;
            if (myDistance < myEntry.myDistance - 0.5f)
                return -1;
            if (myEntry.mySichtbarkeit < 0)
                return 0;
            if (mySichtbarkeit < 0)
                return 0;
            if (mySichtbarkeit < myEntry.mySichtbarkeit)
                return 1;
            if (mySichtbarkeit > myEntry.mySichtbarkeit)
                return -1;
            return 0;
        }
        /// <summary>
        /// Defaults are a very large distance and -1, meaning no visibility level.
        /// </summary>
        public myLookSort()
        {
            myGame = null;
            myDistance = 100000f;
            mySichtbarkeit = -1;
        }
    }
    /// <summary>
    /// Restores the look-highlight material on gLookAct. If bRueckfaerbSperre is set, the restore
    /// is skipped once and the flag is cleared. In every case bLookObject is cleared first and
    /// gLookAct is cleared at the end.
    /// </summary>
    public void deSelectSchiene(GameObject mySchiene)
    {
        bLookObject = false;
        Renderer myRen = null;
        if (bRueckfaerbSperre == false)
        {
            if ((matAlt != null || matsAlt != null) && gLookAct != null)
            {
                // For a container, each child that has a MatScript gets matAlt back, and then the
                // container flag is reset.
                if (bNewContainer == true)
                {
                    GameObject myContainer = gLookAct.transform.parent.gameObject;
                    Container myContainerScript = myContainer.GetComponent<Container>();
                    for (int i = 0; i < myContainer.transform.childCount; i++)
                    {
                        if (myContainer.transform.GetChild(i).GetComponent<MatScript>() != null)
                        {
                            myRen = myContainer.transform.GetChild(i).GetComponent<Renderer>();
                            myRen.material = matAlt;
                        }
                    }
                    bNewContainer = false;
                }
                else
                {
                    myMat = gLookAct.GetComponent<MatScript>(); // wird zur Zeit nur für Wände verwendet, um noch temporär die Material-Farbe auf die (in der Hierarchie niedrigeren) Subobjekte zu vererben!
                    myRen = gLookAct.GetComponent<Renderer>();
                    if (myMat != null)
                    {
                        myMat.ChangeMaterialTemp(matTypAlt);
                    }
                    else
                        if (myRen != null)
                    {
                        if (matsAlt != null)
                        {
                            Material[] myMats;
                            // The array is sized from the renderer's current material count, so
                            // matsAlt needs at least that many entries.
                            myMats = new Material[myRen.materials.Length];
                            for (int i = 0; i < myRen.materials.Length; i++)
                            {
                                myMats[i] = matsAlt[i];
                            }
                            myRen.materials = myMats;
                        }
                        else
                        {
                            myRen.material = matAlt;
                            myRen.material.color = myColorAlt;
                            // FindPropertyIndex returns -1 when the shader has no emission
                            // property, so only shaders that have one get their saved emission
                            // color back.
                            if (myRen.material.shader.FindPropertyIndex("_EmissionColor") != -1)
                            {
                                myRen.material.SetColor("_EmissionColor", myColorEmissionAlt);
                            }
                        }
                    }
                }
            }
        }
        else
            bRueckfaerbSperre = false;
        gLookAct = null;
    }

    /// <summary>
    /// Sets the vertical look limits of the mouse script in degrees. MenuesLoeschen switches back
    /// to the 60-degree limits when it closes the wall menu.
    /// </summary>
    public void mouse85()
    {
        if (myMouse != null)
        {
            myMouse.maximumY = 85f;
            myMouse.minimumY = -85f;
        }
    }

    public void mouse60()
    {
        if (myMouse != null)
        {
            myMouse.maximumY = 60f;
            myMouse.minimumY = -60f;
        }
    }
    public void acivateProjector(bool bOn)
    {
        myProjector.SetActive(bOn);
    }

    public void acivateProjectorKop(bool bOn)
    {
        myProjectorKop.SetActive(bOn);
    }

    /// <summary>
    /// Switches the temporary selectability of every active window and door found in the scene on
    /// or off.
    /// </summary>
    public void FensterTuerSelektierbarMachen(bool bEin)
    {
        foreach (Fenster myFenster in FindObjectsOfType<Fenster>())
        {
            myFenster.FensterSelektierbarTemp(bEin);
        }
        foreach (Tuer myTuer in FindObjectsOfType<Tuer>())
        {
            myTuer.TuerSelektierbarTemp(bEin);
        }
    }

    /// <summary>
    /// Both overloads that take a GameObject reduce to the Vector3 pair version, using the object's
    /// world position.
    /// </summary>
    public void adjustCameraForCopy(GameObject gOri, GameObject gCopy)
    {
        adjustCameraForCopy(gOri.transform.position, gCopy);
    }

    /// <summary>
    /// Keeps both the original and the copy in view. If the angle at the camera between the two
    /// points is over 60 degrees, the camera moves beside the midpoint, on the side it already
    /// stood. For original (0,0,0) and copy (10,0,0), Cross(up, offset) is (0,0,-10), so the camera
    /// goes to (5,20,-20) when it was on the negative-z side. If the camera sits exactly on either
    /// point the angle is NaN, the test fails and the camera does not move.
    /// </summary>
    public void adjustCameraForCopy(Vector3 myPosOri, Vector3 myPosZiel)
    {
        Vector3 vVerschiebung = myPosZiel - myPosOri;
        Vector3 vZumOriginal = myPosOri - this.transform.position;
        Vector3 vZumZiel = myPosZiel - this.transform.position;
        float fWinkel = Mathf.Acos(Vector3.Dot(vZumOriginal, vZumZiel) / (vZumOriginal.magnitude * vZumZiel.magnitude)) * Mathf.Rad2Deg;
        if (Mathf.Abs(fWinkel) > 60f)
        {
            if (Vector3.Dot(this.transform.position - myPosOri, Vector3.Cross(Vector3.up, vVerschiebung)) > 0f)
                this.transform.position = myPosOri + vVerschiebung / 2f + Vector3.Cross(Vector3.up, vVerschiebung) * 2f + 20f * Vector3.up;
            else
                this.transform.position = myPosOri + vVerschiebung / 2f + Vector3.Cross(Vector3.up, -vVerschiebung) * 2f + 20f * Vector3.up;
        }
        // The temporary object only carries the midpoint for LookAt and is destroyed right
        // afterwards.
        GameObject myMitte = new GameObject();
        myMitte.transform.position = myPosOri + vVerschiebung / 2f;
        LookAt(myMitte.transform.position);
        Destroy(myMitte);
    }

    public void adjustCameraForCopy(Vector3 myPosOri, GameObject gCopy)
    {
        adjustCameraForCopy(myPosOri, gCopy.transform.position);
    }

    /// <summary>
    /// Closes every build submenu. Each block runs only when its flag shows that the menu is open,
    /// removes the button listeners and nulls the references, so reopening wires them anew.
    /// </summary>
    public void MenuesLoeschen()
    {
        UntermenueAktorenLoeschen();
        UntermenueGruppenAuswahlAushaengen();
        UntermenueHausBearbeitenLoeschen();
        MenuesFreigeben();
        FertigbaumenueLoeschen();
        KnoepfeEinstellungenAushaengen();
        // The shared selection submenu is checked before the wall and slab flags are cleared
        // below, because this condition reads both of them.
        if (bMauermenue || bBauplattenmenue)
        {
            myInactiveScript.deActivate("UntermenueAuswahl");
            myButtonNeu.onClick.RemoveAllListeners();
            myButtonNeu = null;
            myButtonAuswahlBlick.onClick.RemoveAllListeners();
            myButtonAuswahlBlick = null;
            myButtonAuswahlList.onClick.RemoveAllListeners();
            myButtonAuswahlList = null;
        }
        if (bMauermenue == true)
        {
            bMauermenue = false;
            myButtonMauerRasterPlus.onClick.RemoveListener(OnButtonMauerRasterPlusPressed);
            myButtonMauerRasterPlus = null;
            myButtonMauerRasterMinus.onClick.RemoveListener(OnButtonMauerRasterMinusPressed);
            myButtonMauerRasterMinus = null;
            if (myWandScript != null)
            {
                myWandScript.UntermenueWandBearbeitenAushaengen();
                myWandScript = null;
            }
            mouse60();
        }
        if (bBauplattenmenue == true)
        {
            bBauplattenmenue = false;
            myButtonBauplatteRasterPlus.onClick.RemoveListener(OnButtonBauplatteRasterPlusPressed);
            myButtonBauplatteRasterPlus = null;
            myButtonBauplatteRasterMinus.onClick.RemoveListener(OnButtonBauplatteRasterMinusPressed);
            myButtonBauplatteRasterMinus = null;
            if (myBauplatte2 != null)
            {
                Bauplatte myBauplatteScript = myBauplatte2.GetComponent<Bauplatte>();
                myBauplatteScript.UntermenueBauplatteBearbeitenAushaengen();
                myBauplatteScript.bToggleFortsetzen = false;
            }
        }
        if (bAuswahlSelect == true || bUntermenueAuswaehlenAktiviert == true)
        {
            disableButtons();
            bAuswahlSelect = false;
            bUntermenueAuswaehlenAktiviert = false;
            bMDoAllRelatedPressed = false;
            bMDoAllSelectedPressed = false;
            bMAbbruchPressed = false;
            showPopUpWindowAufraeumen = false;
            myAuswahl.AuswahlAufheben();
            myInactiveScript.deActivate("UntermenueAuswahlBearbeiten");
        }
    }

    /* Objekt gibt Informationen für Rotation:
     * 
     * @return: false - soll Null-Rotation bekommen
     * @return: true  - soll Standard-Rotation bekommen
     * Sonderfall: Objektparent ist null (Hier kann nichts gemacht werden --> Standard-Rotation wird zurückgegeben)
     * 
     * Wenn ein Zug gespawnt wird, dann an einem fixen Empty-Objekt am Schienensystem. 
     * Der Spawnvorgang setzt einen gewissen Winkel des Spawn-Objekts voraus (Je nach Schienen-Winkel)
     * Zwischen zwei Schienen-Systemen existiert also kein fixes Objekt mit eindeutigen Winkel!
     * 
     * @param myGame: Zu überprüfendes Gameobject
     * @param b45: Gewünschter Winkel zum drehen. Wenn gesetzt, dann sollte man mit 45° Schritten drehen, 
     * wenn nicht dann nehme 90° Schritte.
     * Typischerweise sollte bei der Schiene nur 45° Schritte zulässig sein, bei Wand und Häuser immer 45° Schritte
     */
    public bool getRotation(GameObject myGame, bool b45 = false, bool bNull = false)
    {
        // Walks up from the object toward "InstObjekte". If the object is itself a group, the
        // first pass examines it without moving up. The first "Gruppe" ancestor decides the
        // result. Identity rotation gives false. With bNull it gives true. Otherwise it gives
        // false if the yaw is a multiple of the step (45 with b45, else 90, within 0.1 degrees)
        // and true if not. A group at yaw 135 gives false with b45, since 135 % 45 = 0, and true
        // without it, since 135 % 90 = 45.
        if (myGame.transform.parent == null) return true;
        GameObject myOriginalGame = myGame;
        bool bGroup = false;
        if (myOriginalGame.name.Contains("Gruppe")) bGroup = true;
        bool bReturn = false;
        while (myOriginalGame.name != "InstObjekte" && myOriginalGame.transform.parent != null)
        {
            if (!bGroup)
            {
                myOriginalGame = myOriginalGame.transform.parent.gameObject;
            }
            else
            {
                bGroup = false;
            }

            // Yaw from eulerAngles lies in [0,360), so the remainder is never negative. The upper
            // bound catches values just below a step, such as 44.95.
            if (myOriginalGame.name.Contains("Gruppe"))
            {
                if (myOriginalGame.transform.rotation == Quaternion.identity) break;
                if (bNull == false)
                {
                    float myFmodulo1 = myOriginalGame.transform.rotation.eulerAngles.y % 45f;
                    if (b45 && ((Mathf.Abs(myFmodulo1) < 0.1f) || (Mathf.Abs(myFmodulo1) > 44.9f)))
                        break;
                    if (b45 == false)
                    {
                        myFmodulo1 = myOriginalGame.transform.rotation.eulerAngles.y % 90f;
                        if ((Mathf.Abs(myFmodulo1) < 0.1f) || (Mathf.Abs(myFmodulo1) > 89.9f))
                            break;
                    }
                }
                bReturn = true;
                break;
            }
            // A "Haus" ancestor with identity rotation gives false. With b45, or with a yaw on a
            // 45-degree step, the walk goes on to the next parent through continue. Any other yaw
            // gives true.
            if (myOriginalGame.name.Contains("Haus"))
            {
                if (myOriginalGame.transform.rotation == Quaternion.identity) break;
                if (bNull == false)
                {
                    if (b45 == true)
                        continue;
                    float myFmodulo2 = myOriginalGame.transform.rotation.eulerAngles.y % 45f;
                    if ((Mathf.Abs(myFmodulo2) < 0.1f) || (Mathf.Abs(myFmodulo2) > 44.9f))
                        continue;
                }
                bReturn = true;
                break;
            }
        }
        // The result is false when the walk reaches "InstObjekte" or the root without deciding.
        return bReturn;
    }

    /// <summary>
    /// Locks input without passing a mouse lock to ObjektBedienung.
    /// </summary>
    public void SperreBedienung()
    {
        SperreBedienung(false);
    }

    /// <summary>
    /// Works only in the Bauen state and returns false otherwise. In Bauen it returns whether mouse
    /// look was enabled before the lock, so the caller knows whether to switch it back on.
    /// </summary>
    public bool SperreBedienung(bool mausSperre)
    {
        bool bMouseOn = false;

        if (myMouse != null && myMouse.enabled == true) // myMouse is set in Start, which has not run while only flying
            bMouseOn = true;
        // The Inaktiv script is found lazily through the "InaktivierbareObjekte" object, because
        // this method can run before it has been set.
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }
        if (myInactiveScript.eSpielstatus != spStatus.Bauen) return false;
        bSperreBedienung = true;
        rotMerk = this.transform.rotation;

        MenueBauenAushaengen();
        myMouse.enabled = false;
        // The ObjektBedienung component is fetched lazily from the same GameObject.
        if (myOB == null && myOB == null)
            myOB = gameObject.GetComponent<ObjektBedienung>();
        myOB.OnButtonMouseRelPressed(mausSperre);
        return bMouseOn;
    }

    /// <summary>
    /// Clears only the lock flag, without restoring rotation, menus or cursor as FreigabeBedienung
    /// does.
    /// </summary>
    public void FreigabeTasten()
    {
        bSperreBedienung = false;
    }

    /// <summary>
    /// Reverses SperreBedienung. It needs myInactiveScript, which SperreBedienung sets.
    /// ObjektBedienung gets the current look target and its Start is run again by hand to
    /// initialise it with that target.
    /// </summary>
    public void FreigabeBedienung()
    {
        if (myInactiveScript.eSpielstatus != spStatus.Bauen) return;
        bSperreBedienung = false;
        this.transform.localScale = Vector3.one;
        this.transform.rotation = rotMerk;
        menuAction = true;
        MenueBauenEinhaengen();
        transform.Find("Cursor").gameObject.SetActive(true);
        if (myOB == null)
            myOB = gameObject.GetComponent<ObjektBedienung>();
        myOB.myObjectLookU = gLookAct;
        myOB.Start();
    }

    /// <summary>
    /// Parents the camera under the given object, keeping its world position, so that it moves with
    /// that object. The Cursor child is hidden while following.
    /// </summary>
    public void FolgemodusEinschalten(GameObject myParentGame)
    {
        if (myParentGame == null) return;
        Vector3 vPos = this.transform.position;
        this.transform.SetParent(myParentGame.transform, true);
        this.transform.position = vPos;
        this.transform.localScale = Vector3.one;
        transform.Find("Cursor").gameObject.SetActive(false);
    }

    /// <summary>
    /// Detaches the camera at its current world position and shows the Cursor again.
    /// </summary>
    public void FolgemodusAusschalten()
    {
        Vector3 vPos = this.transform.position;
        this.transform.SetParent(null, true);
        vPos = this.transform.position;
        this.transform.localScale = Vector3.one;
        transform.Find("Cursor").gameObject.SetActive(true);
    }

    public void KompassEin()
    {
        transform.Find("Cursor").gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the settings to the same defaults as the field initialisers, and the speed step to 1.
    /// </summary>
    public void SetIniValues()
    {
        tSpeed = 3;
        setGeschwindigkeit(1);
        fHelligkeit = 1.3f;
        bHelligkeit = 1.0f;
        menuAction = false;
        fVolume = 0.5f;
        bUeberwachung = false;
        fBombForce = 1f;
        resetEinstellungsmenue(0);
    }

    /// <summary>
    /// Builds the train-selection menu. If it is already open, the call does nothing, because
    /// myUntermenueZugauswahl is only set while the menu is open.
    /// </summary>
    private void UntermenueZugauswahlAufblenden()
    {
        if (myUntermenueZugauswahl != null) return;
        myUntermenueZugauswahl = myInactiveScript.GetObject("UntermenueZugauswahl");
        verschiebbarerBereich = myUntermenueZugauswahl.transform.Find("VerschiebbarerBereich");
        verschiebbarerBereichRect = verschiebbarerBereich.GetComponent<RectTransform>();
        myButtonAuswahl = verschiebbarerBereich.Find("ButtonAuswahl").GetComponent<Button>();
        myButtonAuswahl.onClick.AddListener(() => OnButtonAuswahlPressed());
        myButtonNeuenZug = verschiebbarerBereich.Find("ButtonNeuenZug").GetComponent<Button>();
        // The new-train button stays disabled until the start-block check below finds the block
        // empty.
        myButtonNeuenZug.interactable = false;
        myButtonNeuenZug.onClick.AddListener(() => OnButtonNeuenZugPressed());
        myButtonAbbrechen = verschiebbarerBereich.Find("ButtonAbbrechen").GetComponent<Button>();
        myButtonAbbrechen.onClick.AddListener(() => OnButtonAbbrechenPressed());

        myDropdownSchienensystem = verschiebbarerBereich.Find("DropdownSchienensystem").GetComponent<Dropdown>();
        myTextLabelDropdownSchienensystem = myDropdownSchienensystem.transform.Find("Label").GetComponent<Text>();
        List<string> myNamenList = new();
        myDropdownSchienensystem.ClearOptions();
        bool bSchienenNetzGefunden = false;
        GameObject myInstObjekte = GameObject.Find("InstObjekte");
        mySchienensystemList = new List<SchieneEmpty>();
        // Every direct child of "InstObjekte" that has a SchieneEmpty becomes a network option in
        // child order, and the first one selects index 0. If none exists, a single "keiner"
        // placeholder is shown.
        for (int i = 0; i < myInstObjekte.transform.childCount; i++)
        {
            SchieneEmpty myElementScript = myInstObjekte.transform.GetChild(i).GetComponent<SchieneEmpty>();
            if (myElementScript != null)
            {
                if (myNamenList.Count == 0)
                    Arg0Schienensystem = 0;
                myNamenList.Add(myElementScript.name);
                mySchienensystemList.Add(myElementScript);
                bSchienenNetzGefunden = true;
            }
        }

        if (bSchienenNetzGefunden == false)
        {
            myNamenList.Add("keiner");
            myTextLabelDropdownSchienensystem.text = "keines";
        }
        else
        {
            myTextLabelDropdownSchienensystem.text = myNamenList[0];
        }
        myDropdownSchienensystem.AddOptions(myNamenList);
        myDropdownSchienensystem.onValueChanged.AddListener(delegate
        {
            OnValueDropdownSchienensystemChanged(myDropdownSchienensystem.value);
        });
        myDropdownZugauswahl = verschiebbarerBereich.Find("DropdownZugauswahl").GetComponent<Dropdown>();
        myTextLabelDropdownZugauswahl = myDropdownZugauswahl.transform.Find("Label").GetComponent<Text>();
        myDropdownZugauswahl.ClearOptions();
        myNamenList = new List<string>();
        if (bSchienenNetzGefunden == false)
        {
            myNamenList.Add("keiner");
            myTextLabelDropdownZugauswahl.text = "keiner";
        }
        else
        {
            // The train list comes from the network named "SchienenNetz" plus the selected index
            // plus one, so network objects have to follow that naming.
            SchieneEmpty mySchienensystem = mySchienensystemList.Find(el => el.name == "SchienenNetz" + (Arg0Schienensystem + 1).ToString());
            myListZuege = new List<Zug>();
            bool bZugFound = false;
            for (int i = 0; i < mySchienensystem.transform.childCount; i++)
            {
                Zug myZugScript = mySchienensystem.transform.GetChild(i).GetComponent<Zug>();
                if (myZugScript != null)
                {
                    // The first train found becomes the preselected train name used by the select
                    // button.
                    if (myNamenList.Count == 0)
                    {
                        Arg0Zug = 0;
                        nameZugAusgewaehlt = myZugScript.name;
                    }
                    bZugFound = true;
                    myNamenList.Add(myZugScript.name);
                    myListZuege.Add(myZugScript);
                }
            }

            if (bZugFound == false)
            {
                myNamenList.Add("keiner");
                myTextLabelDropdownZugauswahl.text = "keiner";
            }

            // Resuming is offered only when at least one train exists.
            myButtonAuswahl.interactable = bZugFound;
            mySchienenabbild = mySchienensystem.GetComponent<Schienenabbild>();
        }
        myDropdownZugauswahl.AddOptions(myNamenList);
        myDropdownZugauswahl.onValueChanged.AddListener(delegate
        {
            OnValueDropdownZugauswahlChanged(myDropdownZugauswahl.value);
        });

        if (mySchienenabbild != null)
        {
            // Block 1 is treated as the start block. A new train is offered only when it holds no
            // locomotive and neither a first nor a last wagon.
            Block myBlockAnfang = mySchienenabbild.getBlock(1);
            if (myBlockAnfang != null)
                if (myBlockAnfang.GetLok() == null && myBlockAnfang.GetErsterWagen() == null && myBlockAnfang.GetLetzterWagen() == null)
                {
                    myButtonNeuenZug.interactable = true;
                }
        }
        myInactiveScript.activate("UntermenueZugauswahl");
        // Positioning waits in a coroutine until the activated menu has been laid out.
        StartCoroutine(setPosUntermenueZugauswahl());
    }

    /// <summary>
    /// Removes every listener, nulls the references and deactivates the menu. Clearing
    /// myUntermenueZugauswahl lets the next UntermenueZugauswahlAufblenden build it again. When the
    /// menu is closed, nothing happens.
    /// </summary>
    private void UntermenueZugauswahlLoeschen()
    {
        if (myUntermenueZugauswahl != null)
        {
            myDropdownSchienensystem.onValueChanged.RemoveAllListeners(); myDropdownSchienensystem = null;
            myDropdownZugauswahl.onValueChanged.RemoveAllListeners(); myDropdownZugauswahl = null;
            myButtonAuswahl.onClick.RemoveAllListeners(); myButtonAuswahl = null;
            myButtonNeuenZug.onClick.RemoveAllListeners(); myButtonNeuenZug = null;
            myButtonAbbrechen.onClick.RemoveAllListeners(); myButtonAbbrechen = null;
            myInactiveScript.deActivate("UntermenueZugauswahl");

            myUntermenueZugauswahl = null;
        }
    }

    /// <summary>
    /// Waits for the end of the frame so that the button's RectTransform has its final position,
    /// then places the scrollable area 189 units right and 182 units below it. If the menu was
    /// closed in the meantime, it stops.
    /// </summary>
    IEnumerator setPosUntermenueZugauswahl()
    {
        if (myUntermenueZugauswahl == null)
        {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        Vector3 vStart = myButtonSchienenLegen.GetComponent<RectTransform>().position + 189f * Vector3.right - 182f * Vector3.up;
        verschiebbarerBereichRect.position = vStart;

    }

    /// <summary>
    /// Resumes the train whose name was stored. After OnValueDropdownZugauswahlChanged has cleared
    /// that name to "", no train matches and only the menu closes.
    /// </summary>
    private void OnButtonAuswahlPressed()
    {
        Zug myZug = myListZuege.Find(el => el.name == nameZugAusgewaehlt);
        if (myZug != null)
            myZug.Fortsetzen();
        UntermenueZugauswahlLoeschen();
    }

    /// <summary>
    /// Clones the train template, enables its Zug script and binds it to the selected network
    /// object before activating the clone, then closes the menu.
    /// </summary>
    private void OnButtonNeuenZugPressed()
    {
        myZug2 = Instantiate(myZug);
        myZugScript = myZug2.GetComponent<Zug>();
        myZugScript.enabled = true;
        myZugScript.schienenNetz = mySchienensystemList.Find(el => el.name == "SchienenNetz" + (Arg0Schienensystem + 1).ToString()).gameObject;
        myZug2.SetActive(true);
        UntermenueZugauswahlLoeschen();
    }

    private void OnButtonAbbrechenPressed()
    {
        UntermenueZugauswahlLoeschen();
    }

    /// <summary>
    /// Enables spawning when the start block of the chosen network is empty; otherwise, or when no
    /// network map exists, spawning is disabled.
    /// </summary>
    private void OnValueDropdownSchienensystemChanged(int Arg0)
    {
        // The stored index drives the "SchienenNetz" name lookup that spawning uses later.
        Arg0Schienensystem = Arg0;
        SchieneEmpty mySchienensystem = mySchienensystemList.Find(el => el.name == "SchienenNetz" + (Arg0Schienensystem + 1).ToString());
        mySchienenabbild = mySchienensystem != null ? mySchienensystem.GetComponent<Schienenabbild>() : null;
        myButtonNeuenZug.interactable = false;
        if (mySchienenabbild != null)
        {
            Block myBlockAnfang = mySchienenabbild.getBlock(1);
            if (myBlockAnfang != null)
                if (myBlockAnfang.GetLok() == null && myBlockAnfang.GetErsterWagen() == null && myBlockAnfang.GetLetzterWagen() == null)
                {
                    myButtonNeuenZug.interactable = true;
                    return;
                }
        }
        else
            myButtonNeuenZug.interactable = false;
    }

    /// <summary>
    /// Rescans the trains of the selected network. If the count still equals the dropdown's option
    /// count, the choice is taken by index. Otherwise the options are rebuilt, the label asks for a
    /// new choice and the stored name is cleared. For example, with two options shown and a third
    /// train added, 3 does not equal 2, so the dropdown is rebuilt.
    /// </summary>
    private void OnValueDropdownZugauswahlChanged(int Arg0)
    {
        Arg0Zug = Arg0;
        SchieneEmpty mySchienensystem = mySchienensystemList.Find(el => el.name == "SchienenNetz" + (Arg0Schienensystem + 1).ToString());
        myListZuege = new List<Zug>();
        List<Dropdown.OptionData> myOptionDataListe = new List<Dropdown.OptionData>();
        bool iZugFound = false;
        for (int i = 0; i < mySchienensystem.transform.childCount; i++)
        {
            Zug myZugScript = mySchienensystem.transform.GetChild(i).GetComponent<Zug>();
            if (myZugScript != null)
            {
                iZugFound = true;
                Dropdown.OptionData myOptionData = new Dropdown.OptionData();
                myOptionData.text = myZugScript.name;
                myOptionDataListe.Add(myOptionData);
                myListZuege.Add(myZugScript);
            }
        }

        // Only the count is compared, so a list with the same number of different trains is still
        // accepted by index. The "keiner" placeholder counts as one option, so choosing it while
        // no train exists triggers a rebuild.
        if (myOptionDataListe.Count == myDropdownZugauswahl.options.Count)
            nameZugAusgewaehlt = myListZuege[Arg0].name;
        else
        {
            myDropdownZugauswahl.ClearOptions();
            for (int i = 0; i < myOptionDataListe.Count; i++)
            {
                myDropdownZugauswahl.options.Add(myOptionDataListe[i]);
            }
            myTextLabelDropdownZugauswahl.text = "bitte wegen Änderung nochmal auswählen!";
            nameZugAusgewaehlt = "";
        }
        myButtonAuswahl.interactable = iZugFound;

    }

    /// <summary>
    /// Places or removes the marker. A forward ray from the camera picks the hit point. If a marker
    /// exists and the hit object's position lies within about 3.16 units of it (squared distance
    /// under 10), the marker is removed instead. Otherwise a red sphere is put at the hit point,
    /// and a downward ray selects the object there.
    /// </summary>
    public void OnButtonZielAnklickenPressed()
    {
        Ray myRayOhneOffset;
        myRayOhneOffset = new Ray();
        myRayOhneOffset.origin = transform.position;
        myRayOhneOffset.direction = transform.forward;
        RaycastHit myVarHitOhneOffset = new RaycastHit();
        if (myLookList == null)
        {
            myLookList = new List<myLookSort>();
        }
        else
        {
            myLookList.Clear();
        }
        Physics.Raycast(myRayOhneOffset, out myVarHitOhneOffset);
        // With nothing hit, the RaycastHit keeps a null collider and the method leaves without
        // changing the marker.
        if (myVarHitOhneOffset.collider == null || myVarHitOhneOffset.collider.gameObject == null) return;
        if (!myZeiger.Equals(Vector3.negativeInfinity))
        {
            if (Vector3.SqrMagnitude(myVarHitOhneOffset.transform.position - myZeiger) < 10f)
            {
                myZeiger = Vector3.negativeInfinity;
                Destroy(myZeigerCursor);
                myZeigerCursor = null;
                return;
            }
        }
        if (myZeigerCursor == null)
            myZeigerCursor = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        myZeigerCursor.transform.position = myVarHitOhneOffset.point;
        if (myVarHitOhneOffset.collider != null && myVarHitOhneOffset.collider.gameObject != null)
        {
            // The second ray starts 10 units above the hit point and points down, so the smallest
            // distance belongs to the topmost surface. Hits within 0.5 of each other are decided
            // by the Bauplatte visibility level, and the collider named "Stillstandskamera" is
            // skipped.
            myRayOhneOffset.origin = myVarHitOhneOffset.point + 10f *  Vector3.up;
            myRayOhneOffset.direction = Vector3.down;
            iGefunden = -1;
            RaycastHit[] myVarHitAll = Physics.RaycastAll(myRayOhneOffset);
            for (int i = 0;i< myVarHitAll.Length;i++)
            {
                if(myVarHitAll[i].collider.name != "Stillstandskamera")
                {
                    myLookSort myLookEntry = new myLookSort();
                    myLookEntry.myGame = myVarHitAll[i].collider.gameObject;
                    myLookEntry.myDistance = myVarHitAll[i].distance;
                    Bauplatte myBauplatteScript = myLookEntry.myGame.GetComponent<Bauplatte>();
                    if (myBauplatteScript != null)
                        if (myBauplatteScript.iSichtbarkeitslevel >= 0) myLookEntry.mySichtbarkeit = myBauplatteScript.iSichtbarkeitslevel;
                    myLookList.Add(myLookEntry);
                }
            }
            myLookList.Sort();
            if (myLookList.Count > 0)
                myZeigerObject = myLookList[0].myGame;
            else
                myZeigerObject = null;
        }

        myZeigerCursor.GetComponent<MeshRenderer>().material.color = Color.red;
        // The sphere size grows with the hit distance, so a hit 50 units away gives a sphere 5
        // units across, which stays visible from afar.
        myZeigerCursor.transform.localScale = myVarHitOhneOffset.distance * Vector3.one / 10f;
        myZeiger = myZeigerCursor.transform.position;
        myZeigerCursor.name = "ZeigerCursor";

    }

    /// <summary>
    /// Returns Vector3.negativeInfinity while no marker is set.
    /// </summary>
    public Vector3 GetZeiger()
    {
        return myZeiger;
    }

    public GameObject GetZeigerGame()
    {
        return myZeigerCursor;
    }

    public GameObject GetZeigerObject()
    {
        return myZeigerObject;
    }
    /// <summary>
    /// Does nothing without a sphere. Otherwise it destroys the sphere and resets the position to
    /// the no-marker value. The object chosen under the marker is left unchanged.
    /// </summary>
    public void destroyZeiger()
    {
        if (myZeigerCursor == null) return;
        Destroy(myZeigerCursor);
        myZeiger = Vector3.negativeInfinity;
        myZeigerCursor = null;
    }
}
