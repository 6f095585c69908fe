/*
 * Gives a single cube physics behaviour and an edit menu. OnCollisionEnter passes through a chain
 * of early exits, then either hands an overload to the house's explosion watch or to the
 * rigidbody-limit dialog, or adds a Rigidbody, registers the cube for motion tracking when it
 * lands and starts Aufraeumen, which removes the Rigidbody again once it sleeps. OnExplosion and
 * BodenFaellt add or unlock a Rigidbody and raise the shared Flusssteuerung counter, while
 * KraftAufbringen pushes an existing one. fortsetzen builds or removes the edit submenu, whose
 * paint and delete buttons call into malen and Batch. Scene lookups are cached lazily in fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RasterObjekte;
using System.Runtime.Serialization;

// diese Klasse dient für Würfel, die außerhalb von Gebäuden an beliebiger Stelle, also auch in der Luft, 
// liegen können
// Diese Klasse und nicht die Klasse Wuerfel enthält das Kollisionsscript 
//
// diese Klasse verknüpft einen Würfel mit einem Rigidbody und den Objekten
// Druck und Stillstandskamera und erhält die Menus für Wuerfel

namespace RasterObjekte
{

[System.Serializable]
public class Wuerfel2 : MonoBehaviour
{
    /// <summary>
    /// Written and read under the key "w0", next to the fields of myWuerfelInfo.
    /// </summary>
    public GameObject w0;


    /// <summary>
    /// Grid data of the cube; its fields go into the same SerializationInfo as w0, so their names
    /// must not clash with "w0".
    /// </summary>
    public wuerfelInfo myWuerfelInfo;

    // Menüinformation
    public ObjektBedienung myObjektBedienung;

    /// <summary>
    /// Anchor for setPos: the edit submenu is placed 172 units right of and 13 units below this
    /// button's RectTransform position.
    /// </summary>
    public GameObject myButtonWuerfelObjektG;

    /// <summary>
    /// OnCollisionEnter adds a Rigidbody only while this is false; Aufraeumen checks the real
    /// component and resets the flag to false when none is found.
    /// </summary>
    public bool bHasRigid = true; // ein Würfel kann schon beim Start einen Rigidbody haben

    /// <summary>
    /// While true, Aufraeumen keeps the Rigidbody even when it sleeps and does not schedule itself
    /// again.
    /// </summary>
    public bool bGravOn;

    // StillstandKamera
    private GameObject myInactive;
    /// <summary>
    /// Also serves as the marker that the lookups at the top of OnCollisionEnter have already run.
    /// </summary>
    private Inaktiv myInactiveScript;
    private GameObject myStillstandskamera;
    /// <summary>
    /// Filled only by fortsetzen; UntermenueMalenEinhaengen uses it to place the paint submenu.
    /// </summary>
    private DalvoZo myStillstandsScript;

    private GameObject myMenueWuerfelBearbeiten;

    /// <summary>
    /// Found lazily on the first collision and then kept; it enables the bHausbauLaeuft check and
    /// the rigid-list update in Aufraeumen.
    /// </summary>
    private Haus myHaus; // Haus, in dem der Würfel sich befindet
    private Batch myBatchScript;
    /// <summary>
    /// Set in Start; collisions are ignored while it is null or while that Wuerfel component is
    /// enabled.
    /// </summary>
    private Wuerfel myWuerfelScriptParent;

    /// <summary>
    /// Dust instance; while it is not null, further landings neither create new smoke nor start
    /// another Aufraeumen through the smoke branch.
    /// </summary>
    private GameObject mySmoke;
    private Rigidbody myRigid;

    private Flusssteuerung myFlusssteuerung;

    /// <summary>
    /// Reset on every collision together with myRigidGefunden, so the result of an earlier contact
    /// never carries over.
    /// </summary>
    private Bauplatte myBauplatteGefunden;
    private Rigidbody myRigidGefunden;
    /// <summary>
    /// Per cube, blocks further answers to the limit dialog for 10 seconds after the first one.
    /// </summary>
    private bool bSperreIncr;
    /// <summary>
    /// Written only by WaitForMovement while it polls the plate.
    /// </summary>
    private Rigidbody myRigidGefunden2;
    private bool bDoppelaufrufsperre; // true, wenn das Menü Wuerfel bearbeiten aktiviert ist
    private bool bAufrufStillstandsscript;

    public bool bToggleFortsetzen;

    // Untermenü Würfel bearbeiten / malen
    private Button myButtonMalen;
    private Button myButtonDelete;
    /// <summary>
    /// Decides whether OnButtonMalenPressed opens or closes the paint submenu.
    /// </summary>
    private bool bUntermenueMalenAktiviert;
    private malen myMalen;
    private Button myButtonBearbeiten;
    private GameObject myUntermenueMalen;

    /// <summary>
    /// Set once by BodenFaellt; a later landing then produces smoke just as during an explosion or
    /// a flyer hit.
    /// </summary>
    private bool bBodenFaellt;

    // Serialisierung
    public Wuerfel2() : base()
    {
    }

    /// <summary>
    /// Rebuilds w0 and the grid data from the named values that GetObjectData writes; values are
    /// looked up by name, so their order in the stream does not matter.
    /// </summary>
    public Wuerfel2(SerializationInfo info, StreamingContext myContext)
    {
        this.w0 = (GameObject)info.GetValue("w0", typeof(GameObject));

        this.myWuerfelInfo = new wuerfelInfo(info, myContext);
    }

    /// <summary>
    /// Writes w0 first and then lets wuerfelInfo add its own nine values to the same info object.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext myContext) // serialisieren ist der einfachere Teil..
    {
        info.AddValue("w0", w0);
        this.myWuerfelInfo.GetObjectData(info, myContext);

    }

    /// <summary>
    /// GetComponent returns null when the parent carries no Wuerfel, and OnCollisionEnter then
    /// ignores every collision of this cube.
    /// </summary>
    void Start()
    {
        // möglicherweise ist dieser Würfel als allererster Würfel ein Teil der Hierarchie des Menüs
        // dann muss geprüft werden, ob die Referenz auf den Parent vorhanden ist
        myWuerfelScriptParent = transform.parent.GetComponent<Wuerfel>(); // parent enthält Script Wuerfel, wenn der Würfel innerhalb des Hauses 
    }

    // Update is called once per frame
    void Update()
    {

    }

    // OnCollisionEnter kann einige Sekunden laufen

    public void OnCollisionEnter(Collision other)
    {
        // Wird dieser Würfel in (wenn das Haus ausgeschaltet ist)
        // oder außerhalb des Hauses abgelegt?
        // falls der Würfel als Einzelwürfel abgelegt wird, ist er als Child an ein Batch angehängt
        if (myInactiveScript == null)
        {
            // Batch, Inaktiv and, further below, Flusssteuerung all sit on the same scene object
            // "InaktivierbareObjekte".
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myBatchScript = myInactive.GetComponent<Batch>();
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }

        // No physical reaction while editing holds the collision lock or while a batch is running.
        if (myInactiveScript.getKollisionssperreWegenBearbeitung() || myBatchScript.bAktiv)
            return;

        if (myWuerfelScriptParent == null)
            return;

        // Only cubes whose parent Wuerfel is switched off react to contacts.
        if (myWuerfelScriptParent.enabled)
            return;

        // Touching the standstill camera object never counts as a collision.
        if (other.transform.name == "Stillstandskamera")
            return;

        if (myInactiveScript.BauenLaeuft())
            return;

        // Anfang Explosionsparameter holen
        if (myHaus == null)
        {
            // this.transform ist w0-Teil des Würfels
            if (this.transform.parent.parent != null)
            {

                // A wall cube's Wand sits two levels above it; for a wall inside a house the Haus
                // lies six further levels up, as the path comment below shows.
                Wand myWand = this.transform.parent.parent.GetComponent<Wand>();
                if (myWand != null)
                {
                    if (myWand.bIsInHaus)
                        // OK die Wand sitzt im Haus
                        myHaus = myWand.transform.parent.parent.parent.parent.parent.parent.GetComponent<Haus>(); // trans-Waende.......mauer............wand............w0............mesh
                }
            }
        }

        // Collisions are ignored while the house is still being built.
        if (myHaus != null) // Sonst gelten die Vorgaben des Hauses nicht
            if (myHaus.bHausbauLaeuft)
                return;
        // Ende Explosionsparameter holen

        // Zusatzwürfel ignorieren
        if (other.collider.gameObject.name.Contains("Wuerfelstaub"))
            return;

        // Looked up lazily; the same cache is filled by OnExplosion and BodenFaellt.
        if (myFlusssteuerung == null)
        {
            GameObject myFlussSteuerungObject = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myFlussSteuerungObject.GetComponent<Flusssteuerung>();
        }

        // Ursache der Explosion wird markiert
        if (other.collider.name == "Oberflieger")
        {
            // Marks the flyer as the cause, so getCollisionFlyer below lets this and later
            // collisions add Rigidbodies.
            myFlusssteuerung.setCollisionFlyer();
        }


        // Explosion?
        if ((myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax) || myFlusssteuerung.bFlusssteuerungBeschaeftigt) // counterNewRigidMax gibt die Anzahl der möglichen Rigidbodies an
        {

            // Reached when counterNewRigid exceeds counterNewRigidMax (for example 101 against
            // 100) or the flow control is busy; no new body is created then.
            Wand myWand = null;
            myWand = this.gameObject.transform.parent.parent.gameObject.GetComponent<Wand>();
            // A wall counts as part of a house only when its parent is named "Waende"; the Haus is
            // then four levels above the wall.
            if (myWand != null)
            {
                // Wand existiert
                if ((myWand.transform.parent.name == "Waende"))
                {
                    // er sitzt in einem Haus
                    Haus myHaus = myWand.transform.parent.parent.parent.parent.GetComponent<Haus>();
                    // This local variable hides the field, so the Haus found here is not cached in
                    // myHaus.
                    if (myHaus != null)
                    {
                        myHaus.StartUeberwachungExplosion();
                        return;
                    }
                }
            }
            else
            if (myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax)
            {
                // myReturnIncr receives the user's answer to this question.
                myInactiveScript.CheckBox("Limit Rigidbodies erreicht. Soll es erhöht werden?", myReturnIncr);
            }
            // Also reached for wall cubes outside a house and when only the busy flag was set, so
            // those collisions just end here.
            return;
        }


        // kein RigidBody vorhanden
        if (bHasRigid == false)
        {
            // Attention: wenn es einen RigidBody nicht mehr gibt, wird er hier erzeugt...

            if (myFlusssteuerung.getCollisionFlyer())
            {
                // Problem: die Wand soll mit Würfelsatz zusammen fliegen, ohne von der Rigid der Bauplatte beeinflusst zu werden

                Wand myWand = null;
                // A cube in a wall lets the Wand handle the flyer hit, so the whole wall moves
                // together with its cubes.
                myWand = this.gameObject.transform.parent.parent.gameObject.GetComponent<Wand>();
                if (myWand != null)
                {
                    myWand.OnCollisionFlieger(other, this.gameObject);
                }
                else
                {
                    // An inactive object takes no part in physics, so it is switched on before the
                    // body is set up.
                    if (this.gameObject.activeSelf == false)
                    {
                        this.gameObject.SetActive(true);
                    }
                    myRigid = null;
                    // An existing Rigidbody is reused; only when none exists is one added and
                    // bHasRigid set.
                    myRigid = this.gameObject.GetComponent<Rigidbody>();
                    if (myRigid == null)
                    {
                        bHasRigid = true;
                        // habe noch keine Rigidbodies in Würfelreihe angehängt
                        myRigid = this.gameObject.AddComponent<Rigidbody>();
                        myRigid.useGravity = true;
                        // Mass 1.5 and drag 1 are the same values used by OnExplosion and
                        // BodenFaellt.
                        myRigid.mass = 1.5f; // 2
                        myRigid.drag = 1f; // 0f
                    }
                    myRigid.constraints = RigidbodyConstraints.None; // alles erlaubt
                    // Counted even when the Rigidbody already existed, because this branch also
                    // releases its constraints.
                    myFlusssteuerung.counterNewRigid++;

                }



            }
        }




        // Kontakt mit der Waagerechten darf nicht als Explosionsgrund angesehen werden
        myBauplatteGefunden = null;
        myRigidGefunden = null;
        // ob der Würfel auf eine Bauplatte fällt, welche nicht innerhalb des Hauses liegt
        // Reihenfolge der Abfrage ist entscheident: zuerst Bauplatte, sonst kein Parameter vorhanden

        try // ob der Würfel auf eine Bauplatte fällt (Bodenplatte oder Etage)
        {
            // When the collider has no Bauplatte, the call on the next line throws and the empty
            // catch leaves both results null.
            myBauplatteGefunden = other.collider.gameObject.GetComponent<Bauplatte>(); // Bauplatte, auf der der Würfel liegt

            myRigidGefunden = myBauplatteGefunden.GetComponent<Rigidbody>();

        }
        catch
        {

        }

        // Ground is an object named "Bauplatte1" or "Terrain", or a fixed Bauplatte that is not
        // part of a house.
        if ((other.collider.name == "Bauplatte1") ||
            (other.collider.name == "Terrain") ||
            ((myBauplatteGefunden != null) && myBauplatteGefunden.isFest && (!myBauplatteGefunden.isInHaus)))
        {
            // Aufraeumen takes the cube off this motion watch again once it is finished.
            myInactiveScript.AddBewegungsUeberwachung(this.gameObject);

            // Dust appears only during an explosion, after a flyer hit or while a floor falls; any
            // other landing goes straight to cleanup.
            if (myFlusssteuerung.bExplosionRunning || myFlusssteuerung.getCollisionFlyer() || bBodenFaellt)
            {
                // den Rauch hier würde ich erst auslösen, wenn eine Explosion läuft..
                if (mySmoke == null)
                {
                    mySmoke = Instantiate(GameObject.Find("Vorlagen/Explosionsobjekte/Wuerfelstaub"));
                    mySmoke.transform.SetParent(this.transform);
                    mySmoke.transform.localPosition = Vector3.zero;

                    mySmoke.SetActive(true);
                    // Switched back on here because Aufraeumen disables the component when it
                    // finishes.
                    this.enabled = true;



                    StartCoroutine(Aufraeumen());
                }
            }
            else
            {
                // Every plain ground contact starts its own Aufraeumen; the null checks inside let
                // several runs overlap.
                StartCoroutine(Aufraeumen());
            }

        }



        // A plate without a Rigidbody yet is watched for two minutes in case it starts to move.
        if (myBauplatteGefunden != null)
        {
            if (myRigidGefunden == null)
            {
                StartCoroutine(WaitForMovement(myBauplatteGefunden));
            }
        }
    }

    /// <summary>
    /// Same Rigidbody setup as the flyer branch of OnCollisionEnter, but without handing over to a
    /// Wand and without switching the object on.
    /// </summary>
    public void OnExplosion()
    {
        myRigid = null;
        myRigid = this.gameObject.GetComponent<Rigidbody>();
        if (myRigid == null)
        {
            bHasRigid = true;
            // habe noch keine Rigidbodies in Würfelreihe angehängt
            myRigid = this.gameObject.AddComponent<Rigidbody>();
            myRigid.useGravity = true;
            myRigid.mass = 1.5f; // 2
            myRigid.drag = 1f; // 0f
        }
        myRigid.constraints = RigidbodyConstraints.None; // alles erlaubt

        if (myFlusssteuerung == null)
        {
            GameObject myFlussSteuerungObject = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myFlussSteuerungObject.GetComponent<Flusssteuerung>();
        }
        // Counted on every call, even when the Rigidbody already existed.
        myFlusssteuerung.counterNewRigid++;
    }

    /// <summary>
    /// Callback of the limit dialog; bOn is the user's answer, and a true result from
    /// InkrMyCounterMax means the limit cannot be raised further.
    /// </summary>
    public void myReturnIncr(bool bOn)
    {
        if (bSperreIncr)
        {
            return;
        }

        bSperreIncr = true;

        myInactiveScript.relMouse();

        if (bOn)
            if (myFlusssteuerung.InkrMyCounterMax()) // vergrößern der Marke des Würfelbelegungsspeichers
                myInactiveScript.MessageBox("Index kann nicht weiter erhöht werden");

        // The lock opens again 10 seconds later through sperreIncrRuecksetzen.
        StartCoroutine(sperreIncrRuecksetzen());

    }

    IEnumerator sperreIncrRuecksetzen()
    {
        yield return new WaitForSeconds(10f);
        bSperreIncr = false;
    }

    /// <summary>
    /// Waits 5 seconds, removes the dust, and then, if a Rigidbody sleeps and bGravOn is off,
    /// removes it; a body that is still moving makes the routine schedule itself again for another
    /// 5 seconds.
    /// </summary>
    IEnumerator Aufraeumen()
    {
        // jetzt muss der leere Würfel beseitigt werden
        yield return new WaitForSeconds(5f);

        // Rauchteil wieder entfernen
        if (mySmoke != null) // es kann mehrfach ein Aufraeumen aufgerufen werden
        {
            Destroy(mySmoke);
            mySmoke = null;
        }

        // this.bHasRigid könnte fehlerhaft sein, hier wird der Status erfragt
        // OnCollision könnte diesen Wert nämlich geändert haben

        if (bHasRigid)
        {
            // A missing reference does not prove there is no body, since it may have been added
            // somewhere else, so the component itself is checked.
            if (myRigid == null)
            {
                // ob der Würfel auf einem Nicht-RigidbodyGegenstand liegt		
                myRigid = this.gameObject.GetComponent<Rigidbody>();
                if (myRigid == null)
                {
                    this.bHasRigid = false;
                }

            }
            if (bHasRigid)
            {
                // Example: a cube at rest with bGravOn false loses its Rigidbody and is taken off
                // the watch; with bGravOn true it keeps the body, stays enabled and stays
                // registered.
                if (myRigid.IsSleeping() && (!bGravOn))
                {
                    if (myHaus != null) // die Würfel sind Wände: sie müssen aus dem Vector zunächst wieder gelöscht werden
                        if (myHaus.myRigidList != null)
                        {
                            // The house keeps an entry for each wall cube with a Rigidbody; this
                            // one is marked before its body disappears.
                            Haus.rigList myRigItem = myHaus.myRigidList.Find(el => el.myRig == this.gameObject);
                            if (myRigItem != null)
                                myRigItem.bDeaktSonst = true;
                        }

                    Destroy(myRigid);
                    myRigid = null;
                    bHasRigid = false;
                }
                else
                {
                    if (!bGravOn)
                        StartCoroutine(Aufraeumen());
                    // Leaves without disabling the component, because the cube is still moving.
                    yield break;
                }
            }
        }
        // Reached when the body was removed or none existed.
        this.enabled = false;
        myInactiveScript.RemoveBewegungsUeberwachung(this.gameObject);

    }


    public void Reset()
    {
        // Forwards to the parent's Wuerfel, so the parent must carry that component.
        transform.parent.gameObject.GetComponent<Wuerfel>().Reset();
    }

    /// <summary>
    /// Checks every 10 seconds, at most 12 times, so 120 seconds in all; a Rigidbody found on the
    /// plate ends the wait and no cleanup follows.
    /// </summary>
    IEnumerator WaitForMovement(Bauplatte myBauplatteU)
    {
        bool bAbbruch = false;
        for (int i = 0; i < 12; i++) // 2 Minuten abwarten..
        {
            yield return new WaitForSeconds(10f);
            if (myBauplatteU != null)
            {
                // Rigidbodies
                myRigidGefunden2 = myBauplatteU.GetComponent<Rigidbody>();
                if (myRigidGefunden2 != null)
                {
                    bAbbruch = true;
                    break;
                }
            }
            else
            {
                // A destroyed plate sets the abort flag without leaving the loop, so the remaining
                // waits still run but no cleanup follows.
                bAbbruch = true;
            }
        }
        if (!bAbbruch)
            StartCoroutine(Aufraeumen());
    }

    // Unterscripte ändern Inhalt

    public bool fortsetzen(bool mOn)
    {
        // The first call resolves the scene objects, including the standstill camera whose DalvoZo
        // and malen components the menus use.
        if (myInactive == null)
        {
            this.myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        }

        if ((mOn) && (bDoppelaufrufsperre))
        { // keine Doppelaufrufe
            myInactiveScript.MessageBox("Menü kann nicht doppelt aufgebaut werden");
            return false;
        }

        if (bAufrufStillstandsscript)
        {
            return false;
        }

        // True builds the edit submenu; false closes the paint, edit and wall submenus and drops
        // myObjektBedienung, which must be set again before the next opening.
        if (mOn)
        {
            UntermenueWuerfelBearbeitenObjektEinhaengen();

        }
        else
        {
            bAufrufStillstandsscript = false;
            bDoppelaufrufsperre = false;

            if (myObjektBedienung != null)
            {
                UntermenueMalenAushaengen();

                UntermenueWuerfelBearbeitenObjektAushaengen();

                myObjektBedienung.UntermenueWandLoeschen(); // ist eigentlich falsche Zuordnung, da Wand separat gezeichnet wird

                myObjektBedienung = null;
            }

        }

        return true;
    }

    public void UntermenueWuerfelBearbeitenObjektEinhaengen()
    {
        // An existing menu is kept as it is, so listeners are never added twice.
        if (myMenueWuerfelBearbeiten != null)
            return;

        myMenueWuerfelBearbeiten = myInactiveScript.GetObject("UntermenueWuerfelObjektBearbeiten");
        myInactiveScript.activate("UntermenueWuerfelObjektBearbeiten");
        GameObject myButtonMalenG =
           myMenueWuerfelBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject;
        myButtonMalen = myButtonMalenG.GetComponent<Button>();
        // These listeners are removed again with RemoveAllListeners in
        // UntermenueWuerfelBearbeitenObjektAushaengen.
        myButtonMalen.onClick.AddListener(delegate { this.OnButtonMalenPressed(); });

        GameObject myButtonDeleteG =
           myMenueWuerfelBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonDelete").gameObject;
        myButtonDelete = myButtonDeleteG.GetComponent<Button>();
        myButtonDelete.onClick.AddListener(delegate { this.OnButtonDeletePressed(); });

        // Position einstellen
        StartCoroutine(setPos()); // zeitverzögert


    }

    public void UntermenueWuerfelBearbeitenObjektAushaengen()
    {
        // Does nothing when no edit menu is open.
        if (myMenueWuerfelBearbeiten == null) return;

        myButtonMalen.onClick.RemoveAllListeners();
        myButtonMalen = null;
        myButtonDelete.onClick.RemoveAllListeners();
        myButtonDelete = null;
        myInactiveScript.deActivate("UntermenueWuerfelObjektBearbeiten");
        myMenueWuerfelBearbeiten = null;


    }

    public void OnButtonMalenPressed()
    {
        if (!bUntermenueMalenAktiviert)
        {
            UntermenueMalenEinhaengen();
        }
        else
        {
            UntermenueMalenAushaengen();
        }
    }



    // stellt das Untermenü unter den Button Malen
    private void UntermenueMalenEinhaengen()
    {
        myInactiveScript.activate("UntermenueAuswahlObjektBearbeiten");
        myUntermenueMalen = myInactiveScript.GetObject("UntermenueAuswahlObjektBearbeiten");
        // Untermenü

        GameObject myUntermenu = myUntermenueMalen.transform.Find("VerschiebbarerBereich").gameObject;
        // If the long path is not found, the access throws; the catch builds the edit menu and
        // tries a shorter path instead, 90 units below the button.
        try
        {
            myUntermenu.transform.position =
                myMenueWuerfelBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject.transform.position - Vector3.up * 90;

        }
        catch
        {
            UntermenueWuerfelBearbeitenObjektEinhaengen();
            myUntermenu.transform.position =
                myMenueWuerfelBearbeiten.transform.Find("Verschiebebereich/ButtonMalen").gameObject.transform.position - Vector3.up * 90;
        }

        // DalvoZo.setPos receives the same target, 90 units below ButtonMalen, and runs as a
        // coroutine.
        StartCoroutine(myStillstandsScript.setPos(myUntermenu,
            myMenueWuerfelBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject.transform.position - Vector3.up * 90));

        if (myMalen == null)
            myMalen = myStillstandskamera.GetComponent<malen>();

        // hier kann gepaintet werden
        GameObject myButtonP = myUntermenueMalen.transform.Find("VerschiebbarerBereich/ButtonPSelektObj").gameObject;
        // malen learns which button belongs to it; its mInitialize follows one frame later in
        // setPosMalen.
        myMalen.myButtonBearbeitenG = myButtonP;
        StartCoroutine(setPosMalen());

        myButtonBearbeiten = myButtonP.GetComponent<Button>();
        // Clears any listeners left on the shared button before adding this cube's handler.
        myButtonBearbeiten.onClick.RemoveAllListeners();
        myButtonBearbeiten.onClick.AddListener(delegate { this.OnButtonBearbeitenPressed(); });
        bUntermenueMalenAktiviert = true;
    }


    // setzt bUntermenueMalenAktiviert zurück
    private void UntermenueMalenAushaengen()
    {
        // Does nothing when the paint submenu is not open, so it can be called from every closing
        // path.
        if (myUntermenueMalen != null)
        {
            if (myMalen == null)
                myMalen = myStillstandskamera.GetComponent<malen>();
            myMalen.mStop();
            myButtonBearbeiten.onClick.RemoveAllListeners();
            myButtonBearbeiten = null;
            myInactiveScript.deActivate("UntermenueAuswahlObjektBearbeiten");
            myUntermenueMalen = null;
            bUntermenueMalenAktiviert = false;
        }
    }

    /// <summary>
    /// Paints the selected object and then closes both submenus; bToggleWuerfel is reset at the
    /// end.
    /// </summary>
    private void OnButtonBearbeitenPressed()
    {
        myMalen.mMalenDirekt(myObjektBedienung.myObjectLookU, false);
        UntermenueMalenAushaengen();

        UntermenueWuerfelBearbeitenObjektAushaengen();
        myObjektBedienung.bToggleWuerfel = false;
    }

    IEnumerator setPosMalen()
    {
        yield return new WaitForEndOfFrame();
        myMalen.mInitialize();
    }

    IEnumerator setPos()
    {
        yield return new WaitForEndOfFrame();
        GameObject myUntermenu = myMenueWuerfelBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;
        RectTransform myRectT;
        myRectT = myUntermenu.GetComponent<RectTransform>();
        // Example: a button at (100, 500, 0) puts the submenu at (272, 487, 0).
        myRectT.position = myButtonWuerfelObjektG.GetComponent<RectTransform>().position + 172 * Vector3.right - 13 * Vector3.up;

    }

    /// <summary>
    /// Records the deletion in the batch, by ID when the selected object has an iDscript and
    /// otherwise as a modification, then destroys the object through its parent Wuerfel and closes
    /// both menus.
    /// </summary>
    private void OnButtonDeletePressed()
    {
        myBatchScript = myInactive.GetComponent<Batch>();
        fetchIDs(myObjektBedienung.myObjectLookU); // mögliches ID holen
        if (myObjektBedienung.myObjectLookU.GetComponent<iDscript>() != null)
        {
            myBatchScript.deleteStep(myObjektBedienung.myObjectLookU.GetComponent<iDscript>().iD, "Wuerfel");
        }
        else
            myBatchScript.deleteMod(myObjektBedienung.myObjectLookU, true, "Wuerfel", 0);

        myObjektBedienung.myObjectLookU.transform.parent.gameObject.GetComponent<Wuerfel>().destroy(myObjektBedienung.myObjectLookU);
        myObjektBedienung.OnButtonMouseRelPressed(); // löscht alle markierten
        // Cleared after the selection is released; the submenu calls below do not need it.
        myObjektBedienung = null;

        UntermenueMalenAushaengen();

        UntermenueWuerfelBearbeitenObjektAushaengen();


    }

    /// <summary>
    /// Nothing happens when the object already has an iDscript or when getID returns 0; otherwise
    /// each sibling that already carries Wuerfel2 gets a batch step and an ID entry, and the others
    /// are skipped.
    /// </summary>
    public void fetchIDs(GameObject myGame)
    {
        if (myGame.GetComponent<iDscript>() != null) // ID bereits zugeordnet
            return;

        if (myBatchScript == null)
        {
            myBatchScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Batch>();

        }
        int newID = myBatchScript.getID(this.gameObject);
        if (newID == 0)
        {
            return;
        }
        myBatchScript.setBasis(newID); // die fertigen Objekte bleiben schon mal markiert	
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            Wuerfel2 myWuerfel = this.transform.parent.GetChild(i).GetComponent<Wuerfel2>();
            if (myWuerfel == null) // noch nicht fertig aufgebaut
            {
                continue;
            }

            int stepIndex = myBatchScript.beginStep(myWuerfel.gameObject.name, 2, "Wuerfel", true);
            myBatchScript.storeIDscript(myWuerfel.gameObject, stepIndex, 0);
        }
    }

    public void KraftAufbringen(Vector3 myKraft)
    {
        // Without a Rigidbody the force is dropped; in a wall the Wand is told first and the force
        // then acts on this cube alone.
        if (myRigid == null)
            myRigid = this.gameObject.GetComponent<Rigidbody>();
        if (myRigid == null)
            return;

        Wand myWand = transform.parent.parent.GetComponent<Wand>();
        if (myWand != null)
        {
            myWand.OnCollisionFlieger(this.gameObject);
        }

        myRigid.AddForce(myKraft);

    }

    /// <summary>
    /// Runs only once per cube; a wall cube hands the event to its Wand, and any other cube gets
    /// the same Rigidbody setup as OnExplosion.
    /// </summary>
    public void BodenFaellt()
    {
        if (bBodenFaellt)
            return;
        bBodenFaellt = true;
        Wand myWand = null;
        myWand = this.gameObject.transform.parent.parent.gameObject.GetComponent<Wand>();
        if (myWand != null)
        {
            myWand.BodenFaellt();
            return;
        }
        if (this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive(true);
        }
        myRigid = null;
        myRigid = this.gameObject.GetComponent<Rigidbody>();
        if (myRigid == null)
        {
            bHasRigid = true;
            // habe noch keine Rigidbodies in Würfelreihe angehängt
            myRigid = this.gameObject.AddComponent<Rigidbody>();
            myRigid.useGravity = true;
            myRigid.mass = 1.5f; // 2
            myRigid.drag = 1f; // 0f
        }
        myRigid.constraints = RigidbodyConstraints.None; // alles erlaubt

        if (myFlusssteuerung == null)
        {
            GameObject myFlussSteuerungObject = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myFlussSteuerungObject.GetComponent<Flusssteuerung>();
        }
        myFlusssteuerung.counterNewRigid++;

    }
}



/// <summary>
/// Grid data of a cube, written and read as named values; the transform field is not among the nine
/// values saved.
/// </summary>
[System.Serializable]
public class wuerfelInfo
{
    public Transform transform;
    public int grRight;
    public int grLeft; // Breite im Uhrzeigersinn vom Zentralpunkt gesehen; wird negatv, falls links vom Punkt die Platte endet
    public bool gerastert;
    public int hoehe;
    public int iLin;
    public int nCube;
    public float fRaster;
    public bool bHalbstein;
    public bool bZusatz;

    // Serialisierung
    public wuerfelInfo()
    {
        bHalbstein = false;
        bZusatz = false;
    }

    /// <summary>
    /// Reads the nine values that GetObjectData writes, each cast to the type of its field.
    /// </summary>
    public wuerfelInfo(SerializationInfo info, StreamingContext myContext)
    {
        this.grRight = (int)info.GetValue("grRight", grRight.GetType());
        this.grLeft = (int)info.GetValue("grLeft", grLeft.GetType());
        this.gerastert = (bool)info.GetValue("gerastert", gerastert.GetType());
        this.hoehe = (int)info.GetValue("hoehe", hoehe.GetType());
        this.iLin = (int)info.GetValue("iLin", iLin.GetType());
        this.fRaster = (float)info.GetValue("fRaster", fRaster.GetType());
        this.bHalbstein = (bool)info.GetValue("bHalbstein", bHalbstein.GetType());
        this.nCube = (int)info.GetValue("nCube", nCube.GetType());
        this.bZusatz = (bool)info.GetValue("bZusatz", bZusatz.GetType());
        
    }

    public void GetObjectData(SerializationInfo info, StreamingContext myContext) // serialisieren ist der einfachere Teil..
    {
        info.AddValue("grRight", this.grRight);
        info.AddValue("grLeft", this.grLeft);
        info.AddValue("gerastert", this.gerastert);
        info.AddValue("hoehe", this.hoehe);
        info.AddValue("iLin", this.iLin);
        info.AddValue("fRaster", this.fRaster);
        info.AddValue("bHalbstein", this.bHalbstein);
        info.AddValue("nCube", nCube);
        info.AddValue("bZusatz", bZusatz);
    }
}

    [System.Serializable]
    public enum endeTyp
    {
        none, offen, anschluss, geblockt, nichtVorhanden
    }
    [System.Serializable]
    public enum legerichtung
    {
        none, vorwaerts, rueckwaerts
    }
    [System.Serializable]
    public enum schieneArt
    {
        none, Anfang, Fortsetzung
    }
    [System.Serializable]
    public enum schieneRichtung
    {
        /// <summary>
        /// The tens digit gives the row (0 up, 1 level, 2 down) and the units digit the side (1
        /// left, 2 middle, 3 right); for example nachRechtsUnten = 23 is down and right.
        /// </summary>
        none, nachLinksOben = 1, hoch = 2, nachRechtsOben = 3,
        nachLinks = 11, geradeaus = 12, nachRechts = 13,
        nachLinksUnten = 21, runter = 22, nachRechtsUnten = 23
    }
    [System.Serializable]
    public enum schieneTyp
    {
        none, gerade = 10, gebogen = 20, Weiche = 30, Prellbock = 40, geradeV = 15, gebogenG = 25
    }
}

namespace test 
{
    /// <summary>
    /// Copies of the enums above in their own namespace; they are separate types, so their values
    /// cannot be mixed with the RasterObjekte ones without a cast.
    /// </summary>
    [System.Serializable]
    public enum endeTyp
    {
        none, offen, anschluss, geblockt, nichtVorhanden
    }
    [System.Serializable]
     public enum legerichtung
    {
        none, vorwaerts, rueckwaerts
    }
    [System.Serializable]
     public enum schieneArt
    {
        none, Anfang, Fortsetzung
    }
    [System.Serializable]
     public enum schieneRichtung
    {
        none, nachLinksOben = 1, hoch = 2, nachRechtsOben = 3,
        nachLinks = 11, geradeaus = 12, nachRechts = 13,
        nachLinksUnten = 21, runter = 22, nachRechtsUnten = 23
    }
    [System.Serializable]
     public enum schieneTyp
    {
        none, gerade = 10, gebogen = 20, Weiche = 30, Prellbock = 40, geradeV = 15, gebogenG = 25
    }
}
