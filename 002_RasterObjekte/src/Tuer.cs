/// <summary>
/// Places a door into a wall built from grid pieces, lets the user size and shift it through a
/// shared menu, then carves the wall around it and records the step with the Batch script.
/// GibWuerfel or GibWand must supply the wall, the door number and, for GibWuerfel, the WandRohbau
/// object before Start runs. Start resolves the shared scripts, reads grid limits and then either
/// shows the preview menu or, in batch mode, applies stored parameters and finishes at once.
/// OnButtonFertigPressed checks the space with a sweep test, builds the final mesh, deletes the
/// covered grid range, halves the bordering pieces, calls BatchEintragen and ends the batch
/// substep. After that, TuerAufZu switches between mesh and box collider, and fortsetzen attaches
/// or detaches an edit submenu that offers painting and the open toggle.
/// </summary>
public class Tuer : UnityEngine.MonoBehaviour
{
    public bool batch;
    public bool bHasRigid;
    public ObjektBedienung myObjektBedienung;
    public UnityEngine.GameObject myButtonMenueObjektG;
    /// <summary>
    /// Open state: while true the MeshCollider is active, while false the BoxCollider is.
    /// BatchEintragen records it as the TuerAuf parameter.
    /// </summary>
    public bool bTuerAuf;
    public bool bCopy;
    /// <summary>
    /// Written as the IdOri attribute in BatchEintragen, only when bCopy is set.
    /// </summary>
    public int IdOri;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private MeshGenerieren myMeshScript;
    private DalvoZo myStillstandskamera;
    private UnityEngine.GameObject myMenueTuer;
    private UnityEngine.GameObject myWuerfelG;
    /// <summary>
    /// Set in GibWuerfel from the dot product of the viewer's right vector and the wall direction.
    /// It flips the sign of the left and right shift buttons so they move the door as the viewer
    /// sees it.
    /// </summary>
    private bool bBlickrichtung;
    /// <summary>
    /// Becomes true once OnButtonFertigPressed has completed. After that, delete no longer ends a
    /// substep and BatchEintragen begins a change step instead of a new one.
    /// </summary>
    private bool bIsAngelaufen;
    private UnityEngine.Mesh myMesh;
    /// <summary>
    /// Set after OnGUI has bound the menu buttons once, so their listeners are not added again on
    /// later GUI events.
    /// </summary>
    private bool bCallback;
    private UnityEngine.UI.Button myButtonFertig;
    private UnityEngine.UI.Button myButtonAllesLoeschen;
    private UnityEngine.UI.Button myButtonLinksVerschieben;
    private UnityEngine.UI.Button myButtonRechtsVerschieben;
    private UnityEngine.UI.Button myButtonBreitePlus;
    private UnityEngine.UI.Button myButtonBreiteMinus;
    private UnityEngine.UI.Button myButtonHoehePlus;
    private UnityEngine.UI.Button myButtonHoeheMinus;
    private UnityEngine.UI.Button myButtonFarbe;
    private UnityEngine.UI.Text tBreite;
    private UnityEngine.UI.Text tHoehe;
    private int limLinks;
    private int limRechts;
    private int limOben;
    private UnityEngine.Vector3 positionFirstUnten;
    private float fRaster;
    private UnityEngine.Vector3 richtungWand;
    private UnityEngine.Vector3 nRichtungWand;
    /// <summary>
    /// Horizontal offset from the start position in grid cells, changed in half-cell steps by the
    /// shift buttons and used as the centre of deleteRange.
    /// </summary>
    private float xRaster;
    /// <summary>
    /// Width and height deltas collected by the size buttons while the preview is scaled.
    /// OnButtonFertigPressed adds them to myMeshWidth and myMeshHeight once.
    /// </summary>
    private float xBreite;
    private float xHoehe;
    public float myMeshWidth;
    public float myMeshHeight;
    private UnityEngine.RaycastHit[] myHits;
    private UnityEngine.Vector3 myWandVektor;
    private UnityEngine.Vector3 myAnfPos;
    private UnityEngine.Ray myRay;
    /// <summary>
    /// Search length in grid cells for the top-row raycasts. It is set in OnButtonFertigPressed,
    /// and Halbsteine shortens it by half a cell.
    /// </summary>
    private float suchDist;
    private bool bDebugStop;
    private bool c;
    private UnSichtbar myUScript;
    private bool bDebug;
    private Wand myWandU;
    private int myTuerNummer;
    private bool bSelTemp;
    private bool bTuerAufAlt;
    private int myBasisAlt;
    private iDscript myIdScript;
    public bool bToggleFortsetzen;
    private UnityEngine.GameObject myMenueTuerObjektBearbeiten;
    private UnityEngine.GameObject gruppeMalenAbschliessen;
    private UnityEngine.UI.Button myButtonMalen;
    private UnityEngine.UI.Button myButtonMalenAbschliessen;
    private UnityEngine.UI.Toggle myToggleTuerAuf;
    private malen myMalen;
    private bool bToggleMalen;
    /// <summary>
    /// Default preview size in grid cells. Start clamps both values to the limits read in
    /// GetLimits.
    /// </summary>
    public int defWidth = 4;
    public int defHeight = 8;
    public string myMatPath = "";
    public string myTyp = "Tuer1";
    /// <summary>
    /// Offset added to the base position and to batch positions when the door is created as a copy.
    /// </summary>
    public UnityEngine.Vector3 pDiffCopy = UnityEngine.Vector3.zero;
    private bool bAusgewaehlt = true;
    /// <summary>
    /// True until BatchEintragen has written the full step once. Later calls only record a change
    /// of TuerAuf.
    /// </summary>
    private bool bErstdurchlauf = true;

    private void Start()
    {
        // iniVar must run first because every later step uses the scripts it resolves.
        iniVar();
        // When getRotation reports a rotated wall, the door is refused. The code shows a message,
        // releases the ObjektBedienung, destroys itself and ends the substep so a running batch
        // can continue.
        if (myStillstandskamera.getRotation(myWandU.gameObject, false, true))
        {
            myInactiveScript.MessageBox(
                "Tür kann in gedrehter Umgebung nicht angelegt werden. Bitte Drehung von Haus oder Gruppe zurücksetzten");
            if (myObjektBedienung != null)
            {
                myObjektBedienung.OnButtonMouseRelPressed();
                myObjektBedienung = null;
            }

            UnityEngine.Object.Destroy(gameObject);
            myBatchScript.subStepEnd();
            return;
        }

        myMenueTuer = myInactiveScript.GetObject("MenueTuer");
        // The coroutine positions the menu beside myButtonMenueObjektG. It only runs when an
        // ObjektBedienung exists, meaning the door was started by hand.
        if (myObjektBedienung != null)
            StartCoroutine(setPos());

        xRaster = 0f;
        xBreite = 0f;
        xHoehe = 0f;
        if (batch)
        {
            // In batch mode the WandRohbau object is found by name. The first four characters of
            // the wall name are dropped, so a wall named Wand7 gives WandRohbau7.
            myWuerfelG = myWandU.transform.Find("WandRohbau" + myWandU.name.Substring(4)).gameObject;
        }

        // Clamps the defaults so the door fits. Height is capped at limOben, and width is capped
        // so each half fits on its side. Example: defWidth 4 with limLinks 1 becomes 2, and then
        // limRechts 0 makes it 0. The division defWidth / 2 is an integer division.
        GetLimits();
        if (limOben < defHeight)
            defHeight = limOben;
        if (limLinks < defWidth / 2)
            defWidth = limLinks * 2;
        if (limRechts < defWidth / 2)
            defWidth = limRechts * 2;
        myWuerfelG.GetComponent<RasterObjekte.Wuerfel>().DelRigids();
        // The door is parented under the Tueren sibling of the WandRohbau object, keeping its
        // local transform. It is then moved to the base point computed in GetLimits.
        UnityEngine.GameObject myTueren = myWuerfelG.gameObject.transform.parent.gameObject.transform.Find("Tueren").gameObject;
        gameObject.transform.SetParent(myTueren.transform, false);
        gameObject.name = "Tuer" + myTuerNummer;
        transform.position = positionFirstUnten;
        // c is true when limRechts and limLinks differ by an odd count. It is one of the four
        // parity inputs that choose between Halbsteine and Ummauern in OnButtonFertigPressed.
        c = (limRechts - limLinks) % 2 != 0;
        // Interactive path: shows the default size in the menu placeholders, activates the menu
        // and builds a preview mesh at the default size.
        if (batch == false)
        {
            UnityEngine.GameObject myAnzeigeBreite =
                myMenueTuer.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
            tBreite = myAnzeigeBreite.GetComponent<UnityEngine.UI.Text>();
            tBreite.text = defWidth.ToString();
            UnityEngine.GameObject myAnzeigeHoehe =
                myMenueTuer.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Hoehe/InputField/Placeholder").gameObject;
            tHoehe = myAnzeigeHoehe.GetComponent<UnityEngine.UI.Text>();
            tHoehe.text = defHeight.ToString();
            myInactiveScript.activate("MenueTuer");
            myMesh = myMeshScript.TuerMeshVerwaltung(fRaster, defHeight, defWidth);
            myMeshWidth = defWidth;
            myMeshHeight = defHeight;
            gameObject.GetComponent<UnityEngine.MeshFilter>().sharedMesh = myMesh;
            UnityEngine.Quaternion mRotationOri = gameObject.transform.rotation;
            // Turns the 2D wall direction by 90 degrees in the XZ plane. For example, richtungWand
            // (1,0) gives (0,0,-1), and LookRotation then points the door's forward axis along
            // this wall normal.
            nRichtungWand = new UnityEngine.Vector3(richtungWand.y, 0, -richtungWand.x);
            gameObject.transform.rotation = UnityEngine.Quaternion.LookRotation(nRichtungWand) * mRotationOri;
            // Thickens the preview slightly along z. OnButtonFertigPressed resets the scale to one
            // before building the final mesh.
            gameObject.transform.localScale = gameObject.transform.localScale + UnityEngine.Vector3.forward * fRaster * 0.1f;
        }
        else
        {
            // Batch path: each stored value is applied only if getParameterFloat does not return
            // NaN. Otherwise the field keeps its current value.
            float myBreite = myBatchScript.getParameterFloat("width");
            if (!float.IsNaN(myBreite))
                myMeshWidth = myBreite;
            myBreite = myBatchScript.getParameterFloat("height");
            if (!float.IsNaN(myBreite))
                myMeshHeight = myBreite;
            myBreite = myBatchScript.getParameterFloat("xRaster");
            if (!float.IsNaN(myBreite))
                xRaster = myBreite;
            UnityEngine.Quaternion q = UnityEngine.Quaternion.identity;
            if (myBatchScript.getRotation(ref q))
                gameObject.transform.rotation = q;
            UnityEngine.Vector3 pos = myBatchScript.getPosition();
            // Vector3.negativeInfinity marks a missing stored position. pDiffCopy shifts the
            // position for copies.
            if (pos != UnityEngine.Vector3.negativeInfinity)
                gameObject.transform.position = pos + pDiffCopy;
            // Finishes directly with batch set to true, which skips the sweep-test placement check
            // and the menu.
            OnButtonFertigPressed(true);
        }
    }

    /// <summary>
    /// Reads the grid step, wall direction and free space from the Wuerfel component. limLinks is
    /// grLeft minus nCubeOri, and limRechts is nCubeOri minus grRight minus 1. For example, grLeft
    /// 10, nCubeOri 4 and grRight 0 give 6 and 3.
    /// </summary>
    private void GetLimits()
    {
        RasterObjekte.Wuerfel myWuerfelScript = myWuerfelG.GetComponent<RasterObjekte.Wuerfel>();
        fRaster = myWuerfelScript.myWuerfelInfo.fRaster;
        UnityEngine.Transform myWand = myWuerfelScript.transform.Find("LOD1Wand");
        // Bottom centre of LOD1Wand: its position lowered by half its y scale, plus the copy
        // offset and getNegPos. A wall at y 1.5 with scale 3 gives y 0 before the offsets.
        positionFirstUnten = myWand.position - UnityEngine.Vector3.up * myWand.localScale.y / 2 + pDiffCopy + myBatchScript.getNegPos();
        limOben = myWuerfelScript.myWuerfelInfo.hoehe;
        richtungWand = myWuerfelScript.richtungMauer;
        limOben = myWuerfelScript.myWuerfelInfo.hoehe;
        limLinks = myWuerfelScript.myWuerfelInfo.grLeft - myWuerfelScript.nCubeOri;
        limRechts = myWuerfelScript.nCubeOri - myWuerfelScript.myWuerfelInfo.grRight - 1;
        myUScript = myWuerfelG.transform.Find("LOD1Wand").gameObject.GetComponent<UnSichtbar>();
        // setLOD0 is reversed by resetLOD0 in the delete path and in both exits of
        // OnButtonFertigPressed.
        myUScript.setLOD0();
    }

    /// <summary>
    /// One scene object carries both Inaktiv and Batch. The camera script is reached through
    /// Inaktiv.GetObject. Other entry points call this again when the fields are still null.
    /// </summary>
    private void iniVar()
    {
        UnityEngine.GameObject myInactiveObject = UnityEngine.GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactiveObject.GetComponent<Inaktiv>();
        myBatchScript = myInactiveObject.GetComponent<Batch>();
        myMeshScript = gameObject.GetComponent<MeshGenerieren>();
        myStillstandskamera =
            myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
    }

    public void OnButtonDeletePressed()
    {
        // The ObjektBedienung is released only before the door is finished, and only then is the
        // substep ended, because finishing already ended it. Destroy takes effect at the end of
        // the frame, so the lines after it still run.
        gameObject.GetComponent<LLink>().clearLinks();
        if (!bIsAngelaufen && myObjektBedienung != null)
            myObjektBedienung.OnButtonMouseRelPressed();
        myObjektBedienung = null;
        UnityEngine.Object.Destroy(gameObject);
        myUScript.resetLOD0();
        if (!batch)
            TuermenueLoeschen();
        if (!bIsAngelaufen)
            myBatchScript.subStepEnd();
    }

    /// <summary>
    /// Removes the listeners that OnGUI added to the shared menu, so later use of that menu does
    /// not call into this destroyed or finished door.
    /// </summary>
    private void TuermenueLoeschen()
    {
        myButtonAllesLoeschen.onClick.RemoveAllListeners();
        myButtonLinksVerschieben.onClick.RemoveAllListeners();
        myButtonRechtsVerschieben.onClick.RemoveAllListeners();
        myButtonBreitePlus.onClick.RemoveAllListeners();
        myButtonBreiteMinus.onClick.RemoveAllListeners();
        myButtonHoehePlus.onClick.RemoveAllListeners();
        myButtonHoeheMinus.onClick.RemoveAllListeners();
        myButtonFertig.onClick.RemoveAllListeners();

        myInactiveScript.deActivate("MenueTuer");
        myMenueTuer = null;
    }


    /// <summary>
    /// Parameterless overload for the button listener, which needs an action without arguments.
    /// </summary>
    public void OnButtonFertigPressed()
    {
        OnButtonFertigPressed(false);
    }

    public void OnButtonFertigPressed(bool batch)
    {
        if (!batch)
        {
            // Builds a temporary box one grid step in front of the door, with the final width and
            // height minus small margins. It is raised by half the height plus 0.1. Example: width
            // 4, xBreite 1 and fRaster 0.5 give a width of 2.4.
            UnityEngine.GameObject myQuaderPlatz = UnityEngine.GameObject.CreatePrimitive(UnityEngine.PrimitiveType.Cube);
            myQuaderPlatz.transform.position = transform.position - transform.forward * fRaster +
                                               UnityEngine.Vector3.up * ((myMeshHeight + xHoehe) * fRaster / 2 + 0.1f);
            myQuaderPlatz.transform.localScale = new UnityEngine.Vector3((myMeshWidth + xBreite) * fRaster - 0.1f,
                (myMeshHeight + xHoehe) * fRaster - .2f, 0.1f);
            myQuaderPlatz.transform.rotation = transform.rotation;
            // The frozen Rigidbody makes SweepTestAll possible. The box is swept forward by two
            // grid steps to see what lies behind the opening.
            UnityEngine.Rigidbody myRigid = myQuaderPlatz.AddComponent<UnityEngine.Rigidbody>();
            myRigid.constraints = UnityEngine.RigidbodyConstraints.FreezeAll;
            UnityEngine.BoxCollider myColl = myQuaderPlatz.AddComponent<UnityEngine.BoxCollider>();

            UnityEngine.RaycastHit[] myHits = myRigid.SweepTestAll(myRigid.transform.forward, fRaster * 2);
            bool bWuerfelgefunden = false;
            bool bSonstEtwasgefunden = false;

            // Placement is valid only if at least one wandwuerfel is hit and nothing else is. Hits
            // on the camera object and on the door itself are ignored, and the first other hit
            // ends the loop.
            foreach (UnityEngine.RaycastHit myHit in myHits)
            {
                if (myHit.collider.gameObject.tag == "wandwuerfel")
                    bWuerfelgefunden = true;
                else
                {
                    if (myHit.collider.gameObject.name == "Stillstandskamera")
                        continue;
                    if (myHit.collider.gameObject == gameObject)
                        continue;
                    bSonstEtwasgefunden = true;
                    break;
                }
            }

            // The failure path mirrors delete: it removes the probe box, the door and the menu,
            // releases the ObjektBedienung, resets the LOD and ends the substep.
            if (bSonstEtwasgefunden || !bWuerfelgefunden)
            {
                myInactiveScript.MessageBox("Keine passende Position für die Tuer");
                UnityEngine.Object.Destroy(myQuaderPlatz);
                myQuaderPlatz = null;
                UnityEngine.Object.Destroy(gameObject);
                TuermenueLoeschen();
                if (myObjektBedienung != null)
                {
                    myObjektBedienung.OnButtonMouseRelPressed();
                    myObjektBedienung = null;
                }

                myUScript.resetLOD0();
                myBatchScript.subStepEnd();
                return;
            }

            UnityEngine.Object.Destroy(myQuaderPlatz);
            myQuaderPlatz = null;
        }

        // The final mesh takes the stored size plus the button deltas. Scale goes back to one
        // because the size now lives in the mesh geometry. In batch mode the deltas are zero.
        transform.localScale = UnityEngine.Vector3.one;
        myMesh = myMeshScript.TuerMeshVerwaltung(fRaster, myMeshHeight + xHoehe, myMeshWidth + xBreite);
        myMeshWidth = myMeshWidth + xBreite;
        myMeshHeight = myMeshHeight + xHoehe;
        gameObject.GetComponent<UnityEngine.MeshFilter>().sharedMesh = myMesh;
        gameObject.GetComponent<UnityEngine.MeshCollider>().sharedMesh = myMesh;
        // The door is deactivated so its own colliders are not hit by the raycasts below. It is
        // reactivated after the surrounding pieces are adjusted.
        gameObject.SetActive(false);
        RasterObjekte.Wuerfel myWuerfelS = myWuerfelG.GetComponent<RasterObjekte.Wuerfel>();
        // Deletes the grid range under the door, from xRaster minus half the width to xRaster plus
        // half the width, up to the door height. Example: width 4 with xRaster 0.5 gives -1.5 to
        // 2.5.
        myWuerfelS.deleteRange(xRaster - (myMeshWidth) / 2f, xRaster + (myMeshWidth) / 2f, myMeshHeight, 0,
            new UnityEngine.Vector2(transform.position.x, transform.position.z));
        if (bDebug)
            return;
        myWandVektor = new UnityEngine.Vector3(richtungWand.x, 0, richtungWand.y);
        // Left edge: the ray starts 0.25 inside the left door edge and 0.15 below the base, and is
        // cast upward over the door height. Each full-size wandwuerfel it meets is halved along
        // the wall axis and moved a quarter cell away from the opening.
        myAnfPos = transform.position - (new UnityEngine.Vector3(richtungWand.x, 0, (richtungWand.y))) *
            ((myMeshWidth) / 2f * fRaster - 0.25f) - UnityEngine.Vector3.up * 0.15f;
        myRay = new UnityEngine.Ray(myAnfPos, UnityEngine.Vector3.up);
        myHits = UnityEngine.Physics.RaycastAll(myRay, myMeshHeight * fRaster);
        foreach (UnityEngine.RaycastHit myHit in myHits)
        {
            if (myHit.distance > (myMeshHeight + .5f) * fRaster - .01f)
                break;
            UnityEngine.GameObject myWuerfel = myHit.collider.gameObject;
            if (myWuerfel.tag != "wandwuerfel")
                continue;
            RasterObjekte.Wuerfel2 myWuerfelS2 = myWuerfel.GetComponent<RasterObjekte.Wuerfel2>();
            // A piece smaller than 0.9·fRaster/20 on any axis counts as already reduced. If it is
            // marked bHalbstein it is destroyed. Otherwise a message is shown and the loop stops.
            // With fRaster 0.5 the threshold is 0.0225.
            if (myWuerfel.transform.localScale.x < 0.9f * fRaster / 20f ||
                myWuerfel.transform.localScale.y < 0.9f * fRaster / 20f ||
                myWuerfel.transform.localScale.z < 0.9f * fRaster / 20f)
            {
                if (myWuerfelS2.myWuerfelInfo.bHalbstein)
                {
                    myWuerfelS.destroy(myWuerfel);
                    continue;
                }

                myInactiveScript.MessageBox("Wuerfel " + myWuerfel.name + " Skalierung falsch");
                break;
            }

            // A wall running mainly along z (small |x|) is halved in z, and otherwise in x.
            if (UnityEngine.Mathf.Abs(richtungWand.x) < 0.9f)
                myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x,
                    myWuerfel.transform.localScale.y, myWuerfel.transform.localScale.z / 2f);
            else
                myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x / 2,
                    myWuerfel.transform.localScale.y, myWuerfel.transform.localScale.z);
            myWuerfel.transform.position -= new UnityEngine.Vector3(richtungWand.x, 0, (richtungWand.y)) * fRaster / 4f;
            myWuerfelS2.myWuerfelInfo.bHalbstein = true;
        }

        // Right edge: same pass as the left edge, mirrored, with pieces moved a quarter cell in
        // the positive wall direction.
        myAnfPos = transform.position + new UnityEngine.Vector3(richtungWand.x, 0, (richtungWand.y)) *
            ((myMeshWidth) / 2f * fRaster - 0.25f) - UnityEngine.Vector3.up * 0.15f;
        myRay = new UnityEngine.Ray(myAnfPos, UnityEngine.Vector3.up);
        myHits = UnityEngine.Physics.RaycastAll(myRay, myMeshHeight * fRaster);
        foreach (UnityEngine.RaycastHit myHit in myHits)
        {
            if (myHit.distance > (myMeshHeight + .5f) * fRaster - .01f)
                break;
            UnityEngine.GameObject myWuerfel = myHit.collider.gameObject;
            if (myWuerfel.tag != "wandwuerfel")
                continue;
            RasterObjekte.Wuerfel2 myWuerfelS2 = myWuerfel.GetComponent<RasterObjekte.Wuerfel2>();
            if (myWuerfel.transform.localScale.x < 0.9f * fRaster / 20f ||
                myWuerfel.transform.localScale.y < 0.9f * fRaster / 20f ||
                myWuerfel.transform.localScale.z < 0.9f * fRaster / 20f)
            {
                if (myWuerfelS2.myWuerfelInfo.bHalbstein)
                {
                    myWuerfelS.destroy(myWuerfel);
                    continue;
                }

                myInactiveScript.MessageBox("Wuerfel " + myWuerfel.name + " Skalierung falsch");
                break;
            }

            if (UnityEngine.Mathf.Abs(richtungWand.x) < 0.9f)
                myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x,
                    myWuerfel.transform.localScale.y, myWuerfel.transform.localScale.z / 2f);
            else
                myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x / 2,
                    myWuerfel.transform.localScale.y, myWuerfel.transform.localScale.z);
            myWuerfelS2.myWuerfelInfo.bHalbstein = true;
            myWuerfel.transform.position += new UnityEngine.Vector3(richtungWand.x, 0, (richtungWand.y)) *
                                            fRaster / 4f;
        }

        if (bDebug)
            return;
        // Runs only when the height has a half step, for example 7.5. The XOR of four parities
        // chooses the pass. With width 4 (i true), xRaster 0 (j false), c false and 7.5 (k false
        // because 7 % 2 is 1), l is true and Halbsteine runs.
        if (UnityEngine.Mathf.Abs(myMeshHeight) % 1 > 0.4f)
        {
            suchDist = myMeshWidth + 0.9f;
            bool i = UnityEngine.Mathf.Abs(myMeshWidth % 2) < 0.01;
            bool j = !(UnityEngine.Mathf.Abs((UnityEngine.Mathf.Abs(xRaster)) % 1) <
                       0.01);
            bool k = (UnityEngine.Mathf.Abs((myMeshHeight - 0.5f) % 2) < 0.01);
            bool l = i ^ j ^ c ^ k;
            if (l)
                Halbsteine(true);
            else
                Ummauern(true);
        }

        UnityEngine.BoxCollider myColli = gameObject.GetComponent<UnityEngine.BoxCollider>();
        // The box collider is raised by half the height and sized to the whole opening. It is the
        // collider used while the door is closed (see TuerAufZu).
        myColli.center = myColli.center + (myMeshHeight * fRaster / 2f) * UnityEngine.Vector3.up;
        myColli.size = new UnityEngine.Vector3((myMeshWidth) * fRaster - 0.1f, myMeshHeight * fRaster - 0.1f, fRaster);
        transform.localScale = new UnityEngine.Vector3(0.99f, 0.99f, 0.99f);
        if (!batch)
            TuermenueLoeschen();
        gameObject.SetActive(true);
        enabled = false;
        // BatchEintragen runs before bIsAngelaufen is set, so the first record is made with
        // beginStep rather than beginStepChan.
        BatchEintragen();
        if (batch)
        {
            // For a non-copy batch replay where setPosReleased is true, the camera is placed above
            // and in front of the door at a distance that grows with the height, then turned
            // toward it.
            if (!bCopy && myBatchScript.setPosReleased())
            {
                myStillstandskamera.transform.position =
                    transform.position + (transform.up - transform.forward) * myMeshHeight * 4;
                myStillstandskamera.LookAt(transform.position);
            }
        }
        else if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
            myObjektBedienung = null;
        }

        bIsAngelaufen = true;
        myBatchScript.subStepEnd();
        myUScript.resetLOD0();
    }

    /// <summary>
    /// Horizontal ray along the wall, starting left of the opening by half the width, plus the
    /// fractional height, plus 0.1 cells, at height minus 0.4 cells. For width 4 and height 7.5 the
    /// start lies 2.6 cells out and 7.1 cells up.
    /// </summary>
    private void Ummauern(bool bOben)
    {
        if (bDebugStop)
            return;
        if (bOben)
            myAnfPos = transform.position - myWandVektor * ((myMeshWidth / 2f +
                                                             UnityEngine.Mathf.Abs(myMeshHeight % 1) + 0.1f) * fRaster) +
                       UnityEngine.Vector3.up * (myMeshHeight - .4f) * fRaster;
        else
            myAnfPos = transform.position - myWandVektor * ((myMeshWidth / 2f +
                                                             UnityEngine.Mathf.Abs(myMeshHeight % 1) + 0.1f) * fRaster) +
                       -UnityEngine.Vector3.up * (myMeshHeight - .4f) * fRaster;
        myRay = new UnityEngine.Ray(myAnfPos, myWandVektor);
        myHits = UnityEngine.Physics.RaycastAll(myRay, suchDist * fRaster);
        float myMindist = suchDist + 50;
        float myMindist2 = 0;
        // The inner loop finds the nearest hit that is farther than the previous one, so i walks
        // the hits in order of distance even though RaycastAll returns them unordered.
        for (int i = 0; i < myHits.Length; i++)
        {
            UnityEngine.RaycastHit myHitAlt = myHits[i];
            for (int j = 0; j < myHits.Length; j++)
            {
                UnityEngine.RaycastHit myHit = myHits[j];
                if (myHit.distance < myMindist && myHit.distance > myMindist2)
                {
                    myHitAlt = myHit;
                    myMindist = myHit.distance;
                }
            }

            myMindist2 = myHitAlt.distance;
            myMindist = suchDist + 50;
            if (myHitAlt.distance > suchDist * fRaster)
                break;
            UnityEngine.GameObject myWuerfel = myHitAlt.collider.gameObject;
            if (myWuerfel.tag != "wandwuerfel")
                continue;
            RasterObjekte.Wuerfel2 myWuerfelS = myWuerfel.GetComponent<RasterObjekte.Wuerfel2>();
            // Cases by sorted position: first and last are halved along the wall and moved
            // outward, and second and second-to-last are halved in height and widened by 1.5. All
            // others only get half height, raised a quarter cell. With two hits the second counts
            // as last, because that test comes first.
            if (i == 0)
            {
                if (UnityEngine.Mathf.Abs(richtungWand.x) < 0.9f)
                    myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x,
                        myWuerfel.transform.localScale.y, myWuerfel.transform.localScale.z / 2f);
                else
                    myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x / 2,
                        myWuerfel.transform.localScale.y, myWuerfel.transform.localScale.z);
                myWuerfelS.myWuerfelInfo.bHalbstein = true;
                myWuerfel.transform.position -= myWandVektor * fRaster / 4f;
            }
            else if (i == myHits.Length - 1)
            {
                if (UnityEngine.Mathf.Abs(richtungWand.x) < 0.9f)
                    myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x,
                        myWuerfel.transform.localScale.y, myWuerfel.transform.localScale.z / 2f);
                else
                    myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x / 2,
                        myWuerfel.transform.localScale.y, myWuerfel.transform.localScale.z);
                myWuerfelS.myWuerfelInfo.bHalbstein = true;
                myWuerfel.transform.position += myWandVektor * fRaster / 4f;
            }
            else if (i == 1)
            {
                if (UnityEngine.Mathf.Abs(richtungWand.x) < 0.9f)
                    myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x,
                        myWuerfel.transform.localScale.y / 2, myWuerfel.transform.localScale.z * 1.5f);
                else
                    myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x * 1.5f,
                        myWuerfel.transform.localScale.y / 2, myWuerfel.transform.localScale.z);
                myWuerfelS.myWuerfelInfo.bHalbstein = true;
                if (bOben)
                    myWuerfel.transform.position += UnityEngine.Vector3.up * fRaster / 4f - myWandVektor * fRaster / 4f;
                else
                    myWuerfel.transform.position -= UnityEngine.Vector3.up * fRaster / 4f + myWandVektor * fRaster / 4f;
            }
            else if (i == myHits.Length - 2)
            {
                if (UnityEngine.Mathf.Abs(richtungWand.x) < 0.9f)
                    myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x,
                        myWuerfel.transform.localScale.y / 2, myWuerfel.transform.localScale.z * 1.5f);
                else
                    myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x * 1.5f,
                        myWuerfel.transform.localScale.y / 2, myWuerfel.transform.localScale.z);
                myWuerfelS.myWuerfelInfo.bHalbstein = true;
                if (bOben)
                    myWuerfel.transform.position += UnityEngine.Vector3.up * fRaster / 4f + myWandVektor * fRaster / 4f;
                else
                    myWuerfel.transform.position -= UnityEngine.Vector3.up * fRaster / 4f - myWandVektor * fRaster / 4f;
            }
            else
            {
                myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x,
                    myWuerfel.transform.localScale.y / 2f, myWuerfel.transform.localScale.z);
                myWuerfelS.myWuerfelInfo.bHalbstein = true;
                if (bOben)
                    myWuerfel.transform.position += UnityEngine.Vector3.up * fRaster / 4f;
                else
                    myWuerfel.transform.position -= UnityEngine.Vector3.up * fRaster / 4f;
            }
        }
    }

    /// <summary>
    /// Shortens suchDist by half a cell, then halves the height of every wandwuerfel along the ray
    /// and moves it a quarter cell up (or down), leaving a half row above the door.
    /// </summary>
    private void Halbsteine(bool bOben)
    {
        if (bDebugStop)
            return;
        if (bOben)
            myAnfPos = transform.position - myWandVektor * ((myMeshWidth / 2f +
                                                             UnityEngine.Mathf.Abs(myMeshHeight % 1) + 0.1f) * fRaster) +
                       UnityEngine.Vector3.up * (myMeshHeight - .4f) * fRaster;
        else
            myAnfPos = transform.position - myWandVektor * ((myMeshWidth / 2f +
                                                             UnityEngine.Mathf.Abs(myMeshHeight % 1) + 0.1f) * fRaster) +
                       -UnityEngine.Vector3.up * (myMeshHeight - .4f) * fRaster;
        myRay = new UnityEngine.Ray(myAnfPos, myWandVektor);
        suchDist -= 0.5f;
        myHits = UnityEngine.Physics.RaycastAll(myRay, suchDist * fRaster);
        foreach (UnityEngine.RaycastHit myHit in myHits)
        {
            if (myHit.distance > suchDist * fRaster)
                break;
            UnityEngine.GameObject myWuerfel = myHit.collider.gameObject;
            if (myWuerfel.tag != "wandwuerfel")
                continue;
            RasterObjekte.Wuerfel2 myWuerfelS = myWuerfel.GetComponent<RasterObjekte.Wuerfel2>();
            myWuerfel.transform.localScale = new UnityEngine.Vector3(myWuerfel.transform.localScale.x,
                myWuerfel.transform.localScale.y / 2f, myWuerfel.transform.localScale.z);
            myWuerfelS.myWuerfelInfo.bHalbstein = true;
            if (bOben)
                myWuerfel.transform.position += UnityEngine.Vector3.up * fRaster / 4f;
            else
                myWuerfel.transform.position -= UnityEngine.Vector3.up * fRaster / 4f;
        }
    }

    private void OnGUI()
    {
        if (!bAusgewaehlt)
            return;

        // Binds the menu buttons once, on the first GUI event where the menu is active. Buttons
        // are found by name, including inactive children. tBreite and tHoehe are cleared so the
        // size handlers fetch the placeholders again.
        if (myInactiveScript.isEnabled("MenueTuer") && myMenueTuer != null && !bCallback)
        {
            UnityEngine.Component[] buttons = myMenueTuer.GetComponentsInChildren(typeof(UnityEngine.UI.Button), true);
            foreach (UnityEngine.UI.Button button in buttons)
            {
                if (button.name == "ButtonFertig")
                    myButtonFertig = button;
                if (button.name == "ButtonAllesLoeschen")
                    myButtonAllesLoeschen = button;
                if (button.name == "ButtonLinks")
                    myButtonLinksVerschieben = button;
                if (button.name == "ButtonRechts")
                    myButtonRechtsVerschieben = button;
                if (button.name == "ButtonBreite+")
                    myButtonBreitePlus = button;
                if (button.name == "ButtonBreite-")
                    myButtonBreiteMinus = button;
                if (button.name == "ButtonHoehe+")
                    myButtonHoehePlus = button;
                if (button.name == "ButtonHoehe-")
                    myButtonHoeheMinus = button;
            }

            myButtonAllesLoeschen.onClick.AddListener(OnButtonDeletePressed);
            myButtonLinksVerschieben.onClick.AddListener(OnButtonLinksVerschiebenPressed);
            myButtonRechtsVerschieben.onClick.AddListener(OnButtonRechtsVerschiebenPressed);
            myButtonBreitePlus.onClick.AddListener(OnButtonBreitePlusPressed);
            myButtonBreiteMinus.onClick.AddListener(OnButtonBreiteMinusPressed);
            myButtonHoehePlus.onClick.AddListener(OnButtonHoehePlusPressed);
            myButtonHoeheMinus.onClick.AddListener(OnButtonHoeheMinusPressed);
            myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
            tBreite = null;
            tHoehe = null;
            bCallback = true;
        }
    }

    /// <summary>
    /// If the clicked object is a wandwuerfel, its parent is used. Otherwise the grandparent is
    /// searched for the first child whose name contains WandRohbau. The local myWandVektor hides
    /// the field of the same name.
    /// </summary>
    public void GibWuerfel(UnityEngine.GameObject myWuerfel, UnityEngine.Transform myTrans, Wand myWand, int myTuerNummerU)
    {
        myTuerNummer = myTuerNummerU;
        if (myWuerfel.tag == "wandwuerfel")
            myWuerfelG = myWuerfel.transform.parent.gameObject;
        else
        {
            myWuerfelG = myWuerfel.transform.parent.parent.gameObject;
            for (int i = 0; i < myWuerfelG.transform.childCount; i++)
            {
                UnityEngine.Transform trans = myWuerfelG.transform.GetChild(i);
                if (trans.name.Contains("WandRohbau"))
                {
                    myWuerfelG = trans.gameObject;
                    break;
                }
            }
        }

        RasterObjekte.Wuerfel myWuerfelS = myWuerfelG.GetComponent<RasterObjekte.Wuerfel>();

        UnityEngine.Vector3 myWandVektor = new UnityEngine.Vector3(myWuerfelS.richtungMauer.x, 0f, myWuerfelS.richtungMauer.y);
        if (UnityEngine.Vector3.Dot(myTrans.right, myWandVektor) > 0f)
            bBlickrichtung = true;
        else
            bBlickrichtung = false;
        myWandU = myWand;
    }


    /// <summary>
    /// Used for batch creation. Start then finds the WandRohbau object by name, because myWuerfelG
    /// is cleared here.
    /// </summary>
    public void GibWand(Wand myWand, int myTuerNummerU)
    {
        myWandU = myWand;
        myWuerfelG = null;
        myTuerNummer = myTuerNummerU;
    }

    /// <summary>
    /// Moves the door half a cell along its own right vector and tracks the move in xRaster.
    /// bBlickrichtung decides the sign, so the button follows the viewer's right.
    /// </summary>
    private void OnButtonRechtsVerschiebenPressed()
    {
        if (bBlickrichtung)
        {
            gameObject.transform.position -= (fRaster / 2) * gameObject.transform.right;
            xRaster -= 0.5f;
        }
        else
        {
            gameObject.transform.position += (fRaster / 2) * gameObject.transform.right;
            xRaster += 0.5f;
        }
    }

    private void OnButtonLinksVerschiebenPressed()
    {
        if (bBlickrichtung)
        {
            gameObject.transform.position += (fRaster / 2) * gameObject.transform.right;
            xRaster += 0.5f;
        }
        else
        {
            gameObject.transform.position -= (fRaster / 2) * gameObject.transform.right;
            xRaster -= 0.5f;
        }
    }

    /// <summary>
    /// Grows the width by one cell (a scale step of 1/myMeshWidth) while the current half width
    /// plus the offset stays inside both limits. Example: width 4, limits 3 each and xRaster 0: 2
    /// &lt; 3 gives 5, 2.5 &lt; 3 gives 6, and then 3 &lt; 3 stops.
    /// </summary>
    private void OnButtonBreitePlusPressed()
    {
        if ((myMeshWidth * transform.localScale.x / 2f + xRaster < limRechts) &&
            (myMeshWidth * transform.localScale.x / 2f - xRaster < limLinks))
        {
            transform.localScale = new UnityEngine.Vector3(transform.localScale.x + 1f / myMeshWidth, transform.localScale.y,
                transform.localScale.z);
            xBreite += 1;
            if (tBreite == null)
            {
                UnityEngine.GameObject myAnzeigeBreite =
                    myMenueTuer.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
                tBreite = myAnzeigeBreite.GetComponent<UnityEngine.UI.Text>();
            }

            tBreite.text = (transform.localScale.x * myMeshWidth).ToString();
        }
    }

    private void OnButtonBreiteMinusPressed()
    {
        // Shrinks by one cell while the scale exceeds one cell's share. For width 4 the scale
        // stops at 0.25, which is a one-cell door.
        if (transform.localScale.x > 1f / myMeshWidth)
        {
            transform.localScale = new UnityEngine.Vector3(transform.localScale.x - 1f / myMeshWidth, transform.localScale.y,
                transform.localScale.z);
            xBreite -= 1;
            if (tBreite == null)
            {
                UnityEngine.GameObject myAnzeigeBreite =
                    myMenueTuer.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
                tBreite = myAnzeigeBreite.GetComponent<UnityEngine.UI.Text>();
            }

            tBreite.text = (transform.localScale.x * myMeshWidth).ToString();
        }
    }

    private void OnButtonHoehePlusPressed()
    {
        // Grows by half a cell while the current height is below limOben. With height 8 and
        // limOben 9 it goes 8 to 8.5 to 9 and then stops.
        if (myMeshHeight * transform.localScale.y < limOben)
        {
            transform.localScale = new UnityEngine.Vector3(transform.localScale.x,
                transform.localScale.y + 1f / (2 * myMeshHeight), transform.localScale.z);
            xHoehe += 0.5f;
            if (tHoehe == null)
            {
                UnityEngine.GameObject myAnzeigeHoehe =
                    myMenueTuer.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Hoehe/InputField/Placeholder").gameObject;
                tHoehe = myAnzeigeHoehe.GetComponent<UnityEngine.UI.Text>();
            }

            tHoehe.text = (transform.localScale.y * myMeshHeight).ToString();
        }
    }

    private void OnButtonHoeheMinusPressed()
    {
        // Shrinks in half-cell steps while half the total height exceeds 0.9. Starting from 8 it
        // stops at 1.5, since 1.5/2 is 0.75.
        if ((xHoehe + myMeshHeight) / 2 > 0.9f)
        {
            transform.localScale = new UnityEngine.Vector3(transform.localScale.x,
                transform.localScale.y - 1f / (2 * myMeshHeight), transform.localScale.z);
            xHoehe -= 0.5f;
            if (tHoehe == null)
            {
                UnityEngine.GameObject myAnzeigeHoehe =
                    myMenueTuer.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Hoehe/InputField/Placeholder").gameObject;
                tHoehe = myAnzeigeHoehe.GetComponent<UnityEngine.UI.Text>();
            }

            tHoehe.text = (transform.localScale.y * myMeshHeight).ToString();
        }
    }

    private void ChangeMaterialColor(UnityEngine.Color myColor)
    {
    }

    private void ChangeMaterial(UnityEngine.Material myMat)
    {
    }

    /// <summary>
    /// Waits until the end of the frame, when the activated menu exists, then places its movable
    /// area at a fixed offset from myButtonMenueObjektG.
    /// </summary>
    private System.Collections.IEnumerator setPos()
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        UnityEngine.GameObject myButtonMenue = myButtonMenueObjektG;
        UnityEngine.GameObject myTuermenu = myMenueTuer;
        UnityEngine.GameObject myBereich = myTuermenu.transform.Find("VerschiebbarerBereich").gameObject;
        myBereich.GetComponent<UnityEngine.RectTransform>().position = myButtonMenue.GetComponent<UnityEngine.RectTransform>().position + 105 * UnityEngine.Vector3.right - 190 * UnityEngine.Vector3.up;
    }

    /// <summary>
    /// Open enables only the MeshCollider. Closed enables only the box collider and clears the
    /// temporary selection. Each call records the state through BatchEintragen.
    /// </summary>
    public void TuerAufZu(bool bAuf)
    {
        bTuerAuf = bAuf;
        UnityEngine.MeshCollider myCollTuer = gameObject.GetComponent<UnityEngine.MeshCollider>();
        UnityEngine.BoxCollider myCollFuell = gameObject.GetComponent<UnityEngine.BoxCollider>();
        myCollTuer.enabled = bAuf;
        if (bAuf == false)
        {
            bSelTemp = false;
        }

        myCollFuell.enabled = !bAuf;
        BatchEintragen();
    }

    /// <summary>
    /// Only acts on an open door. It switches the box collider on or off so the door can be
    /// selected temporarily.
    /// </summary>
    public void TuerSelektierbarTemp(bool bSel)
    {
        if (!bTuerAuf)
            return;
        bSelTemp = bSel;
        gameObject.GetComponent<UnityEngine.BoxCollider>().enabled = bSel;
    }

    /// <summary>
    /// The previous ID attribute is read before beginMod or beginStep run. If the wall has no
    /// iDscript yet, beginMod registers it and the new ID becomes the basis. Otherwise the existing
    /// ID is passed to setBasisChangedNeu.
    /// </summary>
    public void BatchEintragen()
    {
        int alt = myBatchScript.getAttributAltInt("ID");
        iDscript myIdWand = myWandU.GetComponent<iDscript>();
        int idb = 0;
        if (myIdWand == null)
        {
            myBatchScript.beginMod(myWandU.gameObject, 1, "Wand", alt);
            myIdWand = myWandU.GetComponent<iDscript>();
            idb = myIdWand.iD;
            myBatchScript.setBasis(idb);
        }
        else
        {
            idb = myWandU.GetComponent<iDscript>().iD;
            myBatchScript.setBasisChangedNeu(idb, bCopy, true);
        }

        // On the first record a full step is written: a change step if the door is already
        // finished, else a new one. The step includes copy data, wall ID, open state, path, basis,
        // position with getNegPos added (matching GetLimits), rotation, height, width and xRaster.
        if (bErstdurchlauf)
        {
            int id;
            if (bIsAngelaufen)
                id = myBatchScript.beginStepChan(gameObject.name, 2, "Tuer1");
            else
                id = myBatchScript.beginStep(gameObject.name, 2, "Tuer1");
            myBatchScript.storeIDscript(gameObject, id, alt);
            if (bCopy)
            {
                myBatchScript.addAttribute("IdOri", IdOri);
                myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                string sPfad = myBatchScript.getPfadname(gameObject);
                myBatchScript.addParameter("PfadKopie", sPfad);
            }

            myBatchScript.addAttribute("IDchanU", myIdWand.iD);
            myBatchScript.addParameter("TuerAuf", bTuerAuf);
            myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
            myBatchScript.addParameter("IdBasis", idb);
            myBatchScript.addParameter("Position", transform.position + myBatchScript.getNegPos());
            myBatchScript.addParameter("Rotation", transform.rotation);
            myBatchScript.addParameter("height", myMeshHeight);
            myBatchScript.addParameter("width", myMeshWidth);
            myBatchScript.addParameter("xRaster", xRaster);
            bTuerAufAlt = bTuerAuf;
            myBatchScript.setBChan();
            bErstdurchlauf = false;
        }
        else
        {
            try
            {
                myIdScript = gameObject.GetComponent<iDscript>();
            }
            catch
            {
            }

            // Later records only write TuerAuf, path and basis when the open state differs from
            // the last one recorded. Copy data follows only in that case.
            if (myIdScript != null)
            {
                bool bPara = false;
                if (bTuerAuf != bTuerAufAlt)
                {
                    myBatchScript.changeParameter("TuerAuf", bTuerAuf, myIdScript, myBatchScript.getAttributAltInt("ID"));
                    myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
                    myBatchScript.addParameter("IdBasis", idb);
                    bPara = true;
                    myBatchScript.setBChan();
                    bTuerAufAlt = bTuerAuf;
                }

                if (bPara && bCopy)
                {
                    myBatchScript.addAttribute("IdOri", IdOri);
                    myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                    string sPfad = myBatchScript.getPfadname(gameObject);
                    myBatchScript.addParameter("PfadKopie", sPfad);
                }
            }
        }
    }

    /// <summary>
    /// Replay of a recorded change: reads TuerAuf into the field, applies it through TuerAufZu,
    /// then ends the substep.
    /// </summary>
    public void BatchChange()
    {
        if (myBatchScript == null)
            iniVar();
        myBatchScript.getParameterBoolRef("TuerAuf", ref bTuerAuf);
        TuerAufZu(bTuerAuf);
        myBatchScript.subStepEnd();
    }

    /// <summary>
    /// Stores the inverse of mOn, so true leads to attaching the submenu and false to detaching it.
    /// It always returns true.
    /// </summary>
    public bool fortsetzen(bool mOn)
    {
        bToggleFortsetzen = !mOn;
        fortsetzen();
        return true;
    }

    /// <summary>
    /// Alternates between detaching and attaching. Attaching needs an ObjektBedienung, and the
    /// reference is dropped before the submenu is attached.
    /// </summary>
    public void fortsetzen()
    {
        if (bToggleFortsetzen)
        {
            UntermenueTuerBearbeitenObjektAushaengen();
            bToggleFortsetzen = false;
            myObjektBedienung = null;
        }
        else
        {
            if (!myObjektBedienung)
            {
                myInactiveScript.MessageBox("Türänderung ohne Objektbedienung nicht vorgesehen");
                return;
            }

            myObjektBedienung = null;
            UntermenueTuerBearbeitenObjektEinhaengen();
            bToggleFortsetzen = true;
        }
    }

    public void UntermenueTuerBearbeitenObjektEinhaengen()
    {
        // Returns early if the submenu is already attached, so listeners are not added twice.
        if (myMenueTuerObjektBearbeiten != null)
            return;
        if (myInactiveScript == null)
            iniVar();

        myMenueTuerObjektBearbeiten = myInactiveScript.GetObject("UntermenueTuerObjektBearbeiten");
        myInactiveScript.activate("UntermenueTuerObjektBearbeiten");
        StartCoroutine(setPos2());
        UnityEngine.GameObject myBereich = myMenueTuerObjektBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;
        UnityEngine.GameObject myObjekttext = myBereich.transform.Find("Objekttext").gameObject;
        myObjekttext.GetComponent<UnityEngine.UI.Text>().text = gameObject.name;
        UnityEngine.GameObject myButtonMalenG = myBereich.transform.Find("Bedienungselemente/ButtonMalen").gameObject;
        myButtonMalen = myButtonMalenG.GetComponent<UnityEngine.UI.Button>();
        myButtonMalen.onClick.AddListener(OnButtonMalenPressed);
        gruppeMalenAbschliessen = myBereich.transform.Find("GruppeMalenAbschliessen").gameObject;
        gruppeMalenAbschliessen.SetActive(true);
        UnityEngine.GameObject myButtonMalenAbschliessenG = myBereich.transform.Find("GruppeMalenAbschliessen/ButtonMalenAbschliessen").gameObject;
        myButtonMalenAbschliessen = myButtonMalenAbschliessenG.GetComponent<UnityEngine.UI.Button>();
        myButtonMalenAbschliessen.onClick.AddListener(OnButtonMalenAbschliessenPressed);
        UnityEngine.GameObject myToggleTuerAufG = myBereich.transform.Find("Bedienungselemente/TogglesTuerAufZu/ToggleTuerAuf").gameObject;
        myToggleTuerAuf = myToggleTuerAufG.GetComponent<UnityEngine.UI.Toggle>();
        myToggleTuerAuf.onValueChanged.AddListener(delegate { OnToggleTuerAufValueChanged(); });
        // Setting isOn after the listener is added fires onValueChanged when the value differs,
        // which runs TuerAufZu and BatchEintragen.
        if (bTuerAuf)
            myToggleTuerAuf.isOn = true;
        else
            myToggleTuerAuf.isOn = false;
        myButtonMalen.interactable = true;
        gruppeMalenAbschliessen.SetActive(false);
        bToggleMalen = false;
    }

    /// <summary>
    /// Undoes the attach: removes listeners, deactivates the submenu, resets the toggle flag and
    /// stops painting if it was started.
    /// </summary>
    public void UntermenueTuerBearbeitenObjektAushaengen()
    {
        if (myMenueTuerObjektBearbeiten == null)
            return;
        myButtonMalen.onClick.RemoveAllListeners();
        myButtonMalen = null;
        myButtonMalenAbschliessen.onClick.RemoveAllListeners();
        myButtonMalenAbschliessen = null;
        myToggleTuerAuf.onValueChanged.RemoveAllListeners();
        myToggleTuerAuf = null;
        myInactiveScript.deActivate("UntermenueTuerObjektBearbeiten");
        myMenueTuerObjektBearbeiten = null;
        bToggleFortsetzen = false;
        if (myMalen != null)
            myMalen.mStop();
    }

    private System.Collections.IEnumerator setPos2()
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        UnityEngine.GameObject myButtonMenue = myButtonMenueObjektG;
        UnityEngine.GameObject myMenuOM = myMenueTuerObjektBearbeiten;
        UnityEngine.GameObject myBereich = myMenuOM.transform.Find("VerschiebbarerBereich").gameObject;
        myBereich.GetComponent<UnityEngine.RectTransform>().position =
            myButtonMenue.GetComponent<UnityEngine.RectTransform>().position + 161 * UnityEngine.Vector3.right - 16 * UnityEngine.Vector3.up;
    }

    /// <summary>
    /// First press shows the finish group, takes the malen component from the camera object, hands
    /// it the finish button and initialises it. A second press hides the group and stops painting.
    /// </summary>
    private void OnButtonMalenPressed()
    {
        if (!bToggleMalen)
        {
            gruppeMalenAbschliessen.SetActive(true);
            myMalen = myStillstandskamera.gameObject.GetComponent<malen>();
            myMalen.myButtonBearbeitenG = myButtonMalenAbschliessen.gameObject;
            myMalen.mInitialize();
            bToggleMalen = true;
        }
        else
        {
            gruppeMalenAbschliessen.SetActive(false);
            myMalen.mStop();
            bToggleMalen = false;
        }
    }

    private void OnToggleTuerAufValueChanged()
    {
        if (myToggleTuerAuf.isOn)
            TuerAufZu(true);
        else
            TuerAufZu(false);
    }

    /// <summary>
    /// When mMalenDirekt reports failure, a message is shown and painting mode stays on. Otherwise
    /// the mode ends.
    /// </summary>
    private void OnButtonMalenAbschliessenPressed()
    {
        bool bErfolg = myMalen.mMalenDirekt(gameObject, false);
        if (bErfolg == false)
        {
            myInactiveScript.MessageBox("Bitte erst Farbe auswählen!");
            return;
        }

        gruppeMalenAbschliessen.SetActive(false);
        myMalen.mStop();
    }

    /// <summary>
    /// Prepares a copied door so later BatchEintragen calls only record changes of the open state,
    /// with the current state taken as already recorded.
    /// </summary>
    public void setVarEbeneKopieren()
    {
        iniVar();
        bTuerAufAlt = bTuerAuf;
        bErstdurchlauf = false;
    }

    /// <summary>
    /// Unless editing blocks collisions or the Batch script is active, a collision switches to the
    /// box collider. bTuerAuf is left unchanged and nothing is recorded.
    /// </summary>
    public void OnCollisionEnter()
    {
        if (myInactiveScript == null)
            return;
        if (myInactiveScript.getKollisionssperreWegenBearbeitung())
            return;
        if (myBatchScript.bAktiv)
            return;
        gameObject.GetComponent<UnityEngine.MeshCollider>().enabled = false;
        gameObject.GetComponent<UnityEngine.BoxCollider>().enabled = true;
        return;
    }
}
