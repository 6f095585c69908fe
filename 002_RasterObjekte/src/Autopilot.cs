/*
 * Flies a player aircraft's Rigidbody through a scripted takeoff, keyboard flight, circling, a
 * staged landing approach and ground taxiing, and switches the game between flying and a frozen
 * build mode. Start gathers scene objects and waits on the Szenarios callback myRuecksprung, which
 * either enters build mode for a batch restart or starts the takeoff coroutine Anfang together
 * with Intro. FixedUpdate does nothing until isAngelaufen is set; from then on it polls input
 * every physics step. While airborne, each step starts one short steering coroutine that rewrites
 * velocity and rotation directly, and magAlt, changeVelocity, myDelta and tStart carry smoothing
 * state from one step to the next. Pause, TastenSperren, the P key and the OnHauptmenue handlers
 * share the saved velocity components, the constraint freezing and the blockMovement and
 * blockBaumodus flags, and they hook or unhook the main menu's listeners; OnGUI draws the help
 * overlay toggled with F1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using System;

public class Autopilot : MonoBehaviour {

    /// <summary>
    /// aFliegen selects airborne steering over ground taxiing in FixedUpdate. aKreisen forces
    /// circling toward bvLinks ahead of every other steering choice. aLanden, once set by L, keeps
    /// Landen running each step until anflug clears it on touchdown.
    /// </summary>
    public bool aKreisen, aFliegen, aLanden, aZufall, bvLinks;
    /// <summary>
    /// Stays true while Anfang runs the takeoff. It is cleared at the end of Anfang, on a batch
    /// restart, or when Start finds the scenario already loaded.
    /// </summary>
    public bool bAnlauf = true;

    /// <summary>
    /// Velocity stored one component at a time before the body is frozen with FreezeAll. It is
    /// written back on resume by Pause(false), the P key and OnHauptmenueZurueck, and also by
    /// Renew.
    /// </summary>
    public  float myRigidVelocitySavex;
    public  float myRigidVelocitySavey;
    public  float myRigidVelocitySavez;
    /// <summary>
    /// Drives the float parameter Drehen (0, 0.3 or 1) and the bools Rollen, Start and Fliegen, and
    /// also plays named states directly.
    /// </summary>
    Animator myAnimator;

   
    public Rigidbody myRigid;
    /// <summary>
    /// Tracks whether the P key or build mode has paused the flight. TastenSperren only resumes on
    /// its second call when this is false.
    /// </summary>
    public bool pauseAlt;
    /// <summary>
    /// Field used as the loop counter of the acceleration loop in Anfang.
    /// </summary>
    int i;
    [SerializeField]
    bool block;
    /// <summary>
    /// Set while paused through P or Pause(true). It stops steering and any-key intro cancelling,
    /// and it also disables the Shift camera keys.
    /// </summary>
    public bool blockMovement;
    /// <summary>
    /// Set while build mode is active. Like block, it makes FixedUpdate skip pause and steering.
    /// </summary>
    bool blockBaumodus;
    const float s = 0f;
    /// <summary>
    /// Second and third approach waypoints. anflug steers to the second at half speed, then to the
    /// third at a fifth of cruise speed, and it lands within 2 units of the third.
    /// </summary>
    Vector3 anflugpunkt2 = new Vector3(150f, 250f, -600f);
    Vector3 anflugpunkt3 = new Vector3(150f, 10f, 10f);
    [SerializeField]
    public float myMagnitude;
    /// <summary>
    /// magnakt is the speed actually flown during anflug. It is eased toward the stage's target
    /// speed magnitude by Lerp with Time.deltaTime each step.
    /// </summary>
    float magnakt = 1;
    float magnitude = 1;
    /// <summary>
    /// Nose direction after the previous anflug step, compared with the new one to measure the
    /// turn.
    /// </summary>
    Vector3 myRigidDirectionAlt = Vector3.zero;
    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    private Flusssteuerung myFlusssteuerung;
    public bool mCamera0, mCamera2;
    public GUIStyle labelStyle;
    /// <summary>
    /// Overwritten with the current height at the end of every FixedUpdate.
    /// </summary>
    private float hoeheAlt = 8;
    /// <summary>
    /// Approach stage, 1 to 3. anflug only raises it, or resets it to 1 on touchdown.
    /// </summary>
    int iAnflug;
    Vector3 anflugpunkt;
    bool aLandenalt;
    /// <summary>
    /// Pitch offset subtracted from the look-along-velocity rotation in anflug. It is 10 degrees in
    /// stage 3 and 0 otherwise.
    /// </summary>
    float anstellwinkel;
    float neigungswinkel;
    [SerializeField]
    private GameObject myInstrument;
    [SerializeField]
    private Vector3 directionAlt, positionAlt, normAlt, norm;
    /// <summary>
    /// Last sideways velocity correction computed by a turn coroutine. geradeaus keeps adding six
    /// times it and shrinks it by 0.9 per call, so a turn fades out instead of stopping dead.
    /// </summary>
    Vector3 myDelta = Vector3.zero; 
    [SerializeField]
    private GameObject myVerschiebung;
    [SerializeField]
    private GameObject myHoehe;
    [SerializeField]
    private Hoehe myScript;
    /// <summary>
    /// SmoothDamp state shared by all turn coroutines. FixedUpdate zeroes both when a left or right
    /// arrow is released, so the next turn eases in from zero.
    /// </summary>
    float changeVelocity, magAlt;
    public bool labelHilfe = true;
    /// <summary>
    /// Debounce flag. Entprell holds it true for 0.5 s, so a held P or F1 key toggles only once.
    /// </summary>
    bool entprell;
    public GameObject myStillstandskamera;
    public DalvoZo myStillstandskameraScript;

    /// <summary>
    /// True while the build or standstill camera is in use. It hides the F1 hint and disables the
    /// Shift camera keys.
    /// </summary>
    private bool myStillstandscameraActive;
    [SerializeField]
    private GameObject myBomb, myWuerfel;

    [SerializeField]
    private GameObject myBombV;
    [SerializeField]
    bool f1Mode;
    

    /// <summary>
    /// Terrain extent read in Start. The flying area is taken as plus or minus half of it around
    /// the origin on x and z.
    /// </summary>
    Vector3 terrainSize;
    /// <summary>
    /// mDirection is the circling side latched on the first step outside the terrain. mAusserhalb
    /// stays true while still outside, so the side is not re-evaluated mid-turn.
    /// </summary>
    bool mDirection;
    bool mAusserhalb;

    /// <summary>
    /// Ends the Intro loop. It is set by any key press in FixedUpdate or by OnHauptmenueFliegen.
    /// </summary>
    public bool bAbbruch = false;

    /// <summary>
    /// Becomes true at the end of the takeoff. Only then may F1 toggle help and OnGUI hook the main
    /// menu.
    /// </summary>
    private bool bHauptmenue;
    private bool bEinstellungsmenue;
    public bool bHauptmenueAusgeblendet;
    public EventTrigger eventTrigger;

    private UnityEngine.UI.Button myButtonNeu;
    private UnityEngine.UI.Button myButtonAuswahlBlick;
    private UnityEngine.UI.Button myButtonAuswahlList;
    private UnityEngine.UI.Button myButtonLeer;
    private UnityEngine.UI.Button myButtonSzenario;
    private GameObject myMenueHauptmenue;
    /// <summary>
    /// Tracks whether the main menu's listeners are currently attached, so OnGUI and the P key do
    /// not hook it twice.
    /// </summary>
    private bool bHauptmenueEingehaengt;
    private GameObject myButtonEinstellungen;
    /// <summary>
    /// When true, the next FixedUpdate quits through AppHelper.
    /// </summary>
    private bool bNotausgang;
    /// <summary>
    /// Time an Up or Down arrow was pressed. The combined climb and descent turns ramp vertical
    /// speed from it over 0.5 s.
    /// </summary>
    private float tStart;
    private Szenarios mySzenarios;
    private Batch myBatchScript;
    /// <summary>
    /// Alternates between the first and second call of TastenSperren.
    /// </summary>
    private bool bTastenblockAufgerufen;
    /// <summary>
    /// Set by myRuecksprung once the scenario choice is known. If it is already set when Start
    /// runs, Start skips its setup.
    /// </summary>
    public bool isAngelaufen;
    private int bStepIntro;

    /// <summary>
    /// Shows the main menu and attaches its handlers. The settings button gets a PointerClick entry
    /// through AddEventTrigger. That call appends to the eventTrigger field, so the field must be
    /// assigned first, and any failure there is swallowed. The scenario button gets
    /// Szenarios.fortsetzen without a guard, so a missing button or Szenarios object throws.
    /// MenueHauptmenueAushaengen is the matching call that removes these listeners.
    /// </summary>
    private void MenueHauptmenueEinhaengen()
    {
        myMenueHauptmenue = myInactiveScript.GetObject("MenueHauptmenue");
       
        myInactiveScript.activate("MenueHauptmenue");
    
        try
        {
            myButtonEinstellungen = myMenueHauptmenue.transform.Find("ButtonEinstellungen").gameObject;
            eventTrigger = myButtonEinstellungen.GetComponent<EventTrigger>();
            AddEventTrigger(data => { OnHauptmenueEinstellungen(data); }, EventTriggerType.PointerClick);
        }
        catch
        {

        }
        // Unlike the settings button above, this lookup is outside the try block.
        UnityEngine.GameObject myButton = myMenueHauptmenue.transform.Find("ButtonSzenario").gameObject;
        myButtonSzenario = myButton.GetComponent<UnityEngine.UI.Button>();
        Szenarios sc = GameObject.Find("Szenarios").GetComponent<Szenarios>();
        myButtonSzenario.onClick.AddListener(sc.fortsetzen);
        bHauptmenueEingehaengt = true;
    }

    /// <summary>
    /// Hides the main menu and drops its listeners. It clears every entry of eventTrigger.triggers,
    /// not only the one added by MenueHauptmenueEinhaengen. The null checks let it run before the
    /// menu was ever hooked.
    /// </summary>
    private void MenueHauptmenueAushaengen()
    {
        myInactiveScript.deActivate("MenueHauptmenue");
        if (eventTrigger != null)
        {
            eventTrigger.triggers.Clear();
        }
        bHauptmenueEingehaengt = false;
        if (myButtonSzenario != null)
        {
            myButtonSzenario.onClick.RemoveAllListeners();
            myButtonSzenario = null;
        }
        
    }

    /// <summary>
    /// Works in pairs of calls. The first call enters build mode when bOn is true and does nothing
    /// else otherwise. The second call sets blockBaumodus to bOn and resumes flight only if
    /// pauseAlt is false. Example: TastenSperren(true) freezes the body and sets blockBaumodus. A
    /// following TastenSperren(false), with the P key not in use, clears blockBaumodus and calls
    /// Pause(false), which restores the saved velocity.
    /// </summary>
    public void TastenSperren(bool bOn)
    {
        if (bTastenblockAufgerufen == false)
        {
            bTastenblockAufgerufen = true;   // beim ersten Aufruf
            if (bOn)
            {
                //*********** Anfang Baumode an
                blockBaumodus = true;
                Pause(true);
                //*********** Ende Baumode an
            }       

        }
        else // beim zweiten Aufruf
        {
            bTastenblockAufgerufen = false;
            blockBaumodus = bOn;
            if (pauseAlt == false)
            {
                Pause(false);
            }
        }
        return;
    }

    /// <summary>
    /// Does the same work as the P key in FixedUpdate, but it neither toggles pauseAlt nor starts
    /// the debounce. Pause(false) always re-hooks the main menu and switches to Camera2, without
    /// checking bHauptmenueEingehaengt.
    /// </summary>
    private void Pause(bool bOn)
    {
        if (bOn == true)
        {
            // Anfang Baumodus an
            f1Mode = false;

            // Saved before FreezeAll, because frozen constraints leave nothing to restore on
            // resume.
            myRigidVelocitySavex = myRigid.velocity.x;
            myRigidVelocitySavey = myRigid.velocity.y;
            myRigidVelocitySavez = myRigid.velocity.z;
            myRigid.constraints = RigidbodyConstraints.FreezeAll;
            blockMovement = true;
            MenueHauptmenueAushaengen();
            myInactiveScript.eSpielstatus = spStatus.Bauen;
            myStillstandscameraActive = true;
        }
        else
        {
            // Ende Baumodus an
            myRigid.constraints = RigidbodyConstraints.None;
            blockMovement = false;
            myRigid.velocity = new Vector3(myRigidVelocitySavex, myRigidVelocitySavey, myRigidVelocitySavez);
            myStillstandscameraActive = false;
            
            MenueHauptmenueEinhaengen();
            myInactiveScript.activate("Camera2");
            mCamera2 = true;
            mCamera0 = false;
        }
    }
	
    /// <summary>
    /// Scripted takeoff. It places the body at (150, 10, 0) with its nose 12 degrees up (348 on x)
    /// and spins Drehen up from 0 to 0.3 to 1 over 9 s. It then rolls for 1 s, turns gravity off,
    /// accelerates, pitches up and climbs, and waits for 250 units of height. After that it pitches
    /// down and damps the vertical speed away. block is held throughout, so FixedUpdate applies no
    /// input.
    /// </summary>
    public IEnumerator Anfang()
    {
        block = true;
        bAnlauf = true;
        blockBaumodus = false;
        myRigid.position = new Vector3(150, 10, 0);
        myRigid.rotation = Quaternion.Euler(348f, 0, 0);
        myRigid.velocity = Vector3.zero;
        myRigid.angularVelocity = Vector3.zero;
        myRigid.drag = 0;
        myAnimator.SetFloat("Drehen", 0);
        yield return new WaitForSeconds(3);
        myAnimator.SetFloat("Drehen", 0.3f);    
        yield return new WaitForSeconds(3);
        myAnimator.SetFloat("Drehen", 1f);    
        yield return new WaitForSeconds(3);
        myAnimator.SetBool("Rollen", true);
        myAnimator.Play("RollenZurStartbahn");
        // Rolling speed of 1 along z. The acceleration loop below adds to this.
        myRigid.velocity = new Vector3(0, 0, 1);
        yield return new WaitForSeconds(1f);
        myRigid.useGravity = false;
        myRigid.drag = 0;
        myAnimator.Play("Steigflug");
        myAnimator.SetBool("Start", true);
        myAnimator.SetBool("Rollen", false);
        // Adds 5 to the z speed every 0.05 s. Starting from 1, the twentieth step reaches 101 and
        // breaks before waiting, so full speed arrives after about 0.95 s. The 1000 bound only
        // caps the loop.
        for (i = 1; i < 1000; i++)
        {
            myRigid.velocity = myRigid.velocity + new Vector3(0, 0, 5); ;
            if (myRigid.velocity.z > 100)
            {
                break;
            }
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(1f);
        // Angular velocity of -1 about x lowers the x Euler angle from 348. The loop adds 20
        // upward speed every 0.1 s until the angle falls to 330, which is 30 degrees nose up.
        myRigid.angularVelocity = new Vector3(-1, 0, 0);
        while (transform.rotation.eulerAngles.x < 0.01 || transform.rotation.eulerAngles.x > 330)
        {
            myRigid.velocity = myRigid.velocity + new Vector3(0, 20, 0);
            yield return new WaitForSeconds(0.1f);
        }
        // aFliegen is set here, but FixedUpdate still ignores it until block clears at the end.
        aFliegen = true;
        myRigid.angularVelocity = new Vector3(0, 0, 0);
        while (transform.position.y < 250)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Rotates the nose back down. Vertical speed is cut by 20 every 0.1 s while x is between
        // 320 and 355.
        myRigid.angularVelocity = new Vector3(1, 0, 0);
        while (myRigid.rotation.eulerAngles.x < 355 && myRigid.rotation.eulerAngles.x > 320)
        {
            myRigid.velocity = myRigid.velocity - new Vector3(0, 20, 0);
            yield return new WaitForSeconds(0.1f);
        }
        myRigid.angularVelocity = new Vector3(0, 0, 0);
        // Removes 80% of the remaining vertical speed each 0.1 s. Example: 50 becomes 10, then 2,
        // then 0.4, then 0.08, which ends the loop after four steps.
        while (Math.Abs(myRigid.velocity.y) > 0.1f)
        {
            myRigid.velocity = myRigid.velocity - new Vector3(0, myRigid.velocity.y * 0.8F, 0);
            yield return new WaitForSeconds(0.1f);
        }
        myAnimator.Play("Konstantflug");
        myAnimator.SetBool("Fliegen", true);
        myAnimator.SetBool("Start", false);
        // Cruise speed for all later steering. The turn and climb coroutines renormalize velocity
        // to this value.
        myMagnitude = myRigid.velocity.magnitude;
        block = false;
        bAnlauf = false;
        bHauptmenue = true;
        myFlusssteuerung.enabled = true;
       
    }

    /// <summary>
    /// Left turn of one physics step. All of its work runs before the single yield, so
    /// StartCoroutine applies it at once inside the calling FixedUpdate. It banks toward neigung,
    /// then adds a horizontal push Cross(down, v)/50 scaled by neigung/60. Example: with v = (0, 0,
    /// 100) and neigung 60, the push is (-2, 0, 0). SmoothDamp eases the push's length from magAlt
    /// over 0.2*neigung/60 s. The speed is then reset to myMagnitude, so only direction changes.
    /// The velocity must be non-zero, because the push is divided by its own length.
    /// </summary>
    IEnumerator kurveLinks(float neigung)
    {
        Quaternion target = Quaternion.Euler(myRigid.transform.rotation.eulerAngles.x, myRigid.transform.rotation.eulerAngles.y, neigung);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        myDelta = Vector3.Cross(Vector3.down, myRigid.velocity) / 50f * Mathf.Abs(neigung / 60f);
        Vector3 myDelta2 = myDelta;
        // SmoothDamp's smooth time scales with bank. It is 0.2 s at the 60 degrees of the arrow
        // keys and 0.1 s at the 30 degrees of Kreisen.
        myDelta2 = myDelta2 * Mathf.SmoothDamp(magAlt, myDelta.magnitude,ref changeVelocity, 0.2f * neigung / 60f) / myDelta.magnitude;
        magAlt = myDelta2.magnitude;
        myRigid.velocity = (myRigid.velocity + myDelta2).normalized * myMagnitude;
        target = Quaternion.LookRotation(myRigid.velocity);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        yield return 0;
    }

    /// <summary>
    /// Mirror of kurveLinks. Cross(up, v) points to the right, and callers pass a negative bank.
    /// Here the SmoothDamp smooth time is a fixed 0.2 s.
    /// </summary>
    IEnumerator kurveRechts(float neigung)
    {
        Quaternion target = Quaternion.Euler(myRigid.transform.rotation.eulerAngles.x, myRigid.transform.rotation.eulerAngles.y, neigung);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        myDelta = Vector3.Cross(Vector3.up, myRigid.velocity) / 50 * Mathf.Abs(neigung / 60);
        Vector3 myDelta2 = myDelta;
        myDelta2 = myDelta2 * Mathf.SmoothDamp(magAlt, myDelta.magnitude, ref changeVelocity, 0.2f) / myDelta.magnitude;
        magAlt = myDelta2.magnitude;
        myRigid.velocity = (myRigid.velocity + myDelta2).normalized * myMagnitude;
        target = Quaternion.LookRotation(myRigid.velocity);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        yield return 0;
    }

    /// <summary>
    /// Pitches slowly toward neigung and slerps velocity toward a vertical speed of -0.5 times
    /// neigung. FixedUpdate calls it with -45, which gives +22.5 upward. Horizontal speed is kept
    /// and not renormalized.
    /// </summary>
    IEnumerator hoch(float neigung)
    {
        Quaternion target = Quaternion.Euler(neigung, myRigid.transform.rotation.eulerAngles.y, myRigid.transform.rotation.eulerAngles.z);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 0.5f);
        Vector3 targetVel = new Vector3(myRigid.velocity.x, -0.5f * neigung, myRigid.velocity.z);
        myRigid.velocity = Vector3.Slerp(myRigid.velocity, targetVel, Time.deltaTime * 2);
        yield return 0;
    }

    /// <summary>
    /// Climbing left turn. The sideways push is built from the horizontal velocity only. The
    /// vertical component ramps linearly from 0 to -0.5*neigungVert over the 0.5 s after tStart.
    /// Example: 0.25 s after the key press with -45, it is 11.25 up. Lerp clamps its factor at 1
    /// after that. The result is renormalized to myMagnitude, which trades some horizontal speed
    /// for the climb.
    /// </summary>
    IEnumerator hochLinks(float neigungVert, float neigungHor)
    {
        Quaternion target = Quaternion.Euler(neigungVert, myRigid.transform.rotation.eulerAngles.y, neigungHor);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 0.5f);
        myDelta = Vector3.Cross(Vector3.down, new Vector3(myRigid.velocity.x, 0, myRigid.velocity.z)) / 50f * Mathf.Abs(neigungHor / 60f);
        Vector3 myDelta2 = myDelta;
        myDelta2 = myDelta2 * Mathf.SmoothDamp(magAlt, myDelta.magnitude, ref changeVelocity, 0.2f * neigungHor / 60f) / myDelta.magnitude;
        magAlt = myDelta2.magnitude;
        myRigid.velocity = myRigid.velocity + myDelta2;
        float targetVelocityZ = -0.5f * neigungVert;
        // targetVelocityZ and currentVelocityZ end up in the y component of the velocity below.
        float currentVelocityZ = Mathf.Lerp(0,targetVelocityZ,(Time.time - tStart) * 2);
        myRigid.velocity = new Vector3(myRigid.velocity.x, currentVelocityZ, myRigid.velocity.z).normalized * myMagnitude;
        target = Quaternion.LookRotation(myRigid.velocity);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        yield return 0;
    }

    /// <summary>
    /// Right-hand twin of hochLinks. It uses Cross(up, ...) and is called with a negative
    /// horizontal bank.
    /// </summary>
    IEnumerator hochRechts(float neigungVert, float neigungHor)
    {
        Quaternion target = Quaternion.Euler(neigungVert, myRigid.transform.rotation.eulerAngles.y, neigungHor);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 0.5f);
        myDelta = Vector3.Cross(Vector3.up, new Vector3(myRigid.velocity.x, 0, myRigid.velocity.z)) / 50f * Mathf.Abs(neigungHor / 60f);
        Vector3 myDelta2 = myDelta;
        myDelta2 = myDelta2 * Mathf.SmoothDamp(magAlt, myDelta.magnitude, ref changeVelocity, 0.2f * neigungHor / 60f) / myDelta.magnitude;
        magAlt = myDelta2.magnitude;
        myRigid.velocity = myRigid.velocity + myDelta2;
        float targetVelocityZ = -0.5f * neigungVert;
        float currentVelocityZ = Mathf.Lerp(0, targetVelocityZ, (Time.time - tStart) * 2);
        myRigid.velocity = new Vector3(myRigid.velocity.x, currentVelocityZ, myRigid.velocity.z).normalized * myMagnitude;
        target = Quaternion.LookRotation(myRigid.velocity);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        yield return 0;
    }
    /// <summary>
    /// Same as hoch with the sign reversed. FixedUpdate passes 45, which slerps vertical speed
    /// toward -22.5.
    /// </summary>
    IEnumerator runter(float neigungVert) 
    {

        Quaternion target = Quaternion.Euler(neigungVert, myRigid.transform.rotation.eulerAngles.y, myRigid.transform.rotation.eulerAngles.z);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 0.5f);
        Vector3 targetVel = new Vector3(myRigid.velocity.x, -0.5f * neigungVert, myRigid.velocity.z);
        myRigid.velocity = Vector3.Slerp(myRigid.velocity, targetVel, Time.deltaTime * 2);
        yield return 0;
    }


    /// <summary>
    /// Descending left turn. It works like hochLinks, and the positive neigungVert of 45 ramps
    /// vertical speed toward -22.5 over 0.5 s.
    /// </summary>
    IEnumerator runterLinks(float neigungVert, float neigungHor)
    {
        Quaternion target = Quaternion.Euler(neigungVert, myRigid.transform.rotation.eulerAngles.y, neigungHor);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 0.5f);
        myDelta = Vector3.Cross(Vector3.down, new Vector3(myRigid.velocity.x, 0, myRigid.velocity.z)) / 50f * Mathf.Abs(neigungHor / 60f);
        Vector3 myDelta2 = myDelta;
        myDelta2 = myDelta2 * Mathf.SmoothDamp(magAlt, myDelta.magnitude, ref changeVelocity, 0.2f * neigungHor / 60f) / myDelta.magnitude;
        magAlt = myDelta2.magnitude;
        myRigid.velocity = myRigid.velocity + myDelta2;
        float targetVelocityZ = -0.5f * neigungVert;
        float currentVelocityZ = Mathf.Lerp(0, targetVelocityZ, (Time.time - tStart) * 2); 
        myRigid.velocity = new Vector3(myRigid.velocity.x, currentVelocityZ, myRigid.velocity.z).normalized * myMagnitude;
        target = Quaternion.LookRotation(myRigid.velocity);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        yield return 0;
    }

    /// <summary>
    /// Descending right turn. It matches runterLinks with Cross(up, ...) and a negative bank.
    /// </summary>
    IEnumerator runterRechts(float neigungVert, float neigungHor)
    {
        Quaternion target = Quaternion.Euler(neigungVert, myRigid.transform.rotation.eulerAngles.y, neigungHor);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 0.5f);
        myDelta = Vector3.Cross(Vector3.up, new Vector3(myRigid.velocity.x, 0, myRigid.velocity.z)) / 50 * Mathf.Abs(neigungHor / 60);
        Vector3 myDelta2 = myDelta;
        myDelta2 = myDelta2 * Mathf.SmoothDamp(magAlt, myDelta.magnitude, ref changeVelocity, 0.2f * neigungHor / 60f) / myDelta.magnitude;
        magAlt = myDelta2.magnitude;
        myRigid.velocity = myRigid.velocity + myDelta2;
        float targetVelocityZ = -0.5f * neigungVert;
        float currentVelocityZ = Mathf.Lerp(0, targetVelocityZ, (Time.time - tStart) * 2); 
        myRigid.velocity = new Vector3(myRigid.velocity.x, currentVelocityZ, myRigid.velocity.z).normalized * myMagnitude;
        target = Quaternion.LookRotation(myRigid.velocity);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        yield return 0;
    }

    /// <summary>
    /// Levels the flight for one step. It eases spin toward zero, removes vertical speed and keeps
    /// adding six times the decaying myDelta. The target is scaled by myMagnitude/|v|, so a
    /// horizontal flight at cruise speed keeps its speed. Example: myDelta drops to 0.9^10, about
    /// 35%, after ten calls.
    /// </summary>
    IEnumerator geradeaus()
    {
        myRigid.angularVelocity = Vector3.Slerp(myRigid.angularVelocity, new Vector3(0, 0, 0), Time.deltaTime);
        Vector3 targetVelocity = new Vector3(myRigid.velocity.x, 0, myRigid.velocity.z);
        // Below 0.01 speed, the target stays the flat velocity unscaled, which avoids dividing by
        // a near-zero magnitude.
        if (myRigid.velocity.magnitude >= 0.01f)
        {
            targetVelocity = ((targetVelocity) + myDelta * 6) * myMagnitude / myRigid.velocity.magnitude;
            
        }
        myDelta = myDelta * 0.9f;
        // In FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s this slerps 20% of the way
        // per call.
        myRigid.velocity = Vector3.Slerp(myRigid.velocity, targetVelocity, Time.deltaTime * 10);
        Quaternion target = Quaternion.LookRotation(myRigid.velocity);
        myRigid.transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * 2);
        yield return 0;
    }

    /// <summary>
    /// One step of the landing approach, which is a three-stage state machine on iAnflug. A caller
    /// may jump ahead by passing a higher iAnflugmin, but a lower one never moves the stage back.
    /// Each stage checks distance to its waypoint: 50 units advances stages 1 and 2, and 2 units in
    /// stage 3 lands. The body then slerps velocity toward the current waypoint at magnakt speed
    /// and faces along it. Pitch and bank offsets are added on top.
    /// </summary>
    IEnumerator anflug(int iAnflugmin, Vector3 anflugpunkt1t)
    {
        if (iAnflug < iAnflugmin)
        {
            iAnflug = iAnflugmin;
            anflugpunkt = anflugpunkt1t;
            magnitude = myMagnitude;
            magnakt = myMagnitude;
        }
        // In stage 1 the waypoint and target speed are reapplied every call from the argument,
        // which Landen passes from its stored anflugpunkt.
        if (iAnflug == 1)
        {
            anflugpunkt = anflugpunkt1t;
            magnitude = myMagnitude;
            magnakt = myMagnitude;
        }
        if (iAnflug == 1)
        {
            if ((transform.position - anflugpunkt).magnitude < 50)
            {
                Debug.Log("Anflugpunkt1 erreicht");
                anflugpunkt = anflugpunkt2;
                magnitude = (this.myMagnitude / 2);
                iAnflug++;
            }
        }
        else if (iAnflug == 2)
        {
            if ((transform.position - anflugpunkt2).magnitude < 50)
            {
                Debug.Log("Anflugpunkt2 errreicht");
                myAnimator.Play("Sinkflug");
                anflugpunkt = anflugpunkt3;
                magnitude = (this.myMagnitude / 5);
                anstellwinkel = 10;
                iAnflug++;
            }
        }
        else if (iAnflug == 3)
        {
            // Touchdown. It clears aLanden and aFliegen and rolls at 20 along z. iAnflug and
            // aLandenalt are reset, so the next L press picks a fresh first waypoint.
            if ((transform.position - anflugpunkt3).magnitude < 2)
            {
                Debug.Log("Anflugpunkt3 erreicht");
                aLanden = false;
                aFliegen = false;
                
                myRigid.velocity = new Vector3(0, 0, 20);
                myAnimator.Play("RollenZumAbstellplatz");
                anstellwinkel = 0;
                neigungswinkel = 0;
                myAnimator.SetBool("Rollen", true);
                iAnflug = 1;
                aLandenalt = false;
                myAnimator.SetBool("Fliegen", false);
                yield break;
            }
        }
        magnakt = Mathf.Lerp(magnakt, magnitude, Time.deltaTime);
       
        // Horizontal motion of the Instrument object since the end of the last FixedUpdate, which
        // stores positionAlt.
        Vector3 myRichtung = myInstrument.transform.position - positionAlt;

        Vector3 myDistance = new Vector3(myRichtung.x, 0, myRichtung.z);
        // With no horizontal motion, the previous normal is kept, since the cross product below
        // would be a zero vector.
        if (myDistance.magnitude < 0.000001f) norm = normAlt; 
        else
        {
            norm = Vector3.Cross(directionAlt, Vector3.up).normalized;
            normAlt = norm;
        }
        // f is the sideways drift along the normal of the previous motion direction. Its sign
        // tells the turn side.
        float f = Vector3.Dot(myDistance, norm);

        directionAlt = myDistance;

        myRigid.velocity = Vector3.Slerp(myRigid.velocity, (anflugpunkt - myRigid.position).normalized * magnakt, Time.deltaTime);
        myRigid.rotation = Quaternion.LookRotation(myRigid.velocity);
        Vector3 neigung = myRigid.transform.TransformDirection(Vector3.forward) - myRigidDirectionAlt;
        neigung = new Vector3(neigung.x, 0, neigung.z);
        Debug.Log(Vector3.Angle(norm, neigung));
        if (neigung.magnitude > 0.000001f)
        {
            
            if (Vector3.Cross(neigung, myRigidDirectionAlt).z > 0)
                neigungswinkel = Mathf.Lerp(neigungswinkel, neigung.magnitude * 1000, Time.deltaTime);
            else
                neigungswinkel = Mathf.Lerp(neigungswinkel, -neigung.magnitude * 1000, Time.deltaTime);

        }
        // This value is the bank actually applied, taken from the drift. Example: f = 0.01 gives
        // -8, which subtracts to add 8 degrees to the z angle below.
        neigungswinkel = -f * 800;
        myRigid.rotation = Quaternion.Euler(myRigid.rotation.eulerAngles.x - anstellwinkel, myRigid.rotation.eulerAngles.y, myRigid.rotation.eulerAngles.z - neigungswinkel);
        myRigidDirectionAlt = myRigid.transform.TransformDirection(Vector3.forward);
        yield return 0;
    }

    /// <summary>
    /// Spins the rotor down after a ground stop, but only if the animator is already in Stillstand.
    /// It waits 2 s, sets Drehen to 0.3, then sets 0 one second later.
    /// </summary>
    IEnumerator Abschalten()
    {
        if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Stillstand"))
        {
            yield return new WaitForSeconds(2);
            myAnimator.SetFloat("Drehen", 0.3f);
            yield return new WaitForSeconds(1);
            myAnimator.SetFloat("Drehen", 0f);
        }
        yield return 0;
    }

    /// <summary>
    /// Holds entprell true for 0.5 s. Callers check entprell first, so a held key toggles once.
    /// </summary>
    IEnumerator Entprell()
    {

        entprell = true;
        yield return new WaitForSeconds(0.5f);
        entprell = false;
        yield return 0;
    }

    /// <summary>
    /// Circling uses a 30 degree bank, half the arrow-key value. That gives a push of |v|/100 and,
    /// for left turns, a 0.1 s smooth time.
    /// </summary>
    void Kreisen(bool bLinks)
    {
        myAnimator.Play("Kreisen");
        if (bLinks == true)
        {
            StartCoroutine(kurveLinks(30));
        }
        else
        {
            StartCoroutine(kurveRechts(-30));
        }
    }

    /// <summary>
    /// Landing step called every FixedUpdate while aLanden is set. Only the first call (aLandenalt
    /// false) chooses the first waypoint. It goes 600 units south at height 200, west of x 150 or
    /// east of it. If the plane is within 300 of that point, the point is pushed to z -900. A plane
    /// already south of z -700, with anflugpunkt2 within 45 degrees of +z, starts directly at stage
    /// 2. Example: from (100, 250, 0) the point is (-300, 200, -600), about 723 units away, so it
    /// is not moved. Later calls pass stage 1, which anflug never uses to lower the stage.
    /// </summary>
    void Landen()
    {
        int i = 1;

        if (!aLandenalt)
        {
            aLandenalt = true;
            myAnimator.Play("Landen");
            if (transform.position.x < 150)
            {
                anflugpunkt = new Vector3(-300, 200, -600);
            }
            else
            {
                anflugpunkt = new Vector3(450, 200, -600);
            }
            if ((transform.position - anflugpunkt).magnitude < 300)
            {
                anflugpunkt.z = -900;
            }
            if (transform.position.z < -700)
            {
                if (Mathf.Abs(Vector3.Angle(anflugpunkt2 - transform.position, Vector3.forward)) < 45)
                {
                    i = 2;
                    anflugpunkt = anflugpunkt2;
                }
            }
            myAnimator.Play("Anflug");
            
        }
        StartCoroutine(anflug(i, anflugpunkt));
    }

    /// <summary>
    /// Default airborne step when no key applies: the level-flight animation plus one geradeaus
    /// step.
    /// </summary>
    void Konstantflug()
    {
        myAnimator.Play("Konstantflug");
        StartCoroutine(geradeaus());
    }

    void Awake()
    {
    }
    /// <summary>
    /// Runs once per load, and OnHauptmenueBauen also calls it when setup is missing. With
    /// isAngelaufen already set, it only clears bAnlauf. Otherwise it reads the templates, terrain
    /// size and helper components. When the game status is not Fliegen, it returns before asking
    /// Szenarios, so myRuecksprung is never called and FixedUpdate stays idle.
    /// </summary>
    void Start()
    {
        entprell = false;
        if (isAngelaufen) // Szenario bereits geladen
        {
            bAnlauf = false;
            return;
        }

        //*********************  Anfang   Vorlagen einlesen
        GameObject myVorlagen = GameObject.Find("Vorlagen");
        // Picks the bomb, cube and delayed-bomb templates by exact child name. Names that are
        // absent leave the serialized values in place.
        for (int i = 0; i < myVorlagen.transform.childCount; i++)
        {
            GameObject myObj = myVorlagen.transform.GetChild(i).gameObject;
            
            if (myObj.name == "Bombe") myBomb = myObj;
            if (myObj.name == "Wuerfel") myWuerfel = myObj;
            if (myObj.name == "BombeVerzoegert") myBombV = myObj;
        }

        //*********************  Ende     Vorlagen einlesen

        aFliegen = false;
        block = false;
        entprell = false;

        Terrain myTerrain = Terrain.activeTerrain;
        terrainSize = myTerrain.terrainData.size;
        mAusserhalb = false;

        GUI.enabled = true;
        myAnimator = GetComponent<Animator>();
        myRigid = GetComponent<Rigidbody>();

        myVerschiebung = GameObject.Find("Verschiebung");
        myHoehe = GameObject.Find("3D Text");
        myScript = myHoehe.GetComponentInChildren<Hoehe>();
        myInstrument = GameObject.Find("Instrument");
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = (Inaktiv)myInactive.GetComponent(typeof(Inaktiv));
        myFlusssteuerung = (Flusssteuerung)myInactive.GetComponent(typeof(Flusssteuerung));
        myBatchScript = (Batch)myInactive.GetComponent(typeof(Batch));

        if (myInactiveScript.eSpielstatus != spStatus.Fliegen)
        {
            return;
        }
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera");
        // The single & evaluates both operands. The camera script is cached only when the
        // standstill camera exists and is not already active.
        if ((myStillstandskamera != null) & (!myStillstandscameraActive))
        {
            myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        }
        mySzenarios = GameObject.Find("Szenarios").GetComponent<Szenarios>();
        // Szenarios calls myRuecksprung once a scenario has been selected or declined.
        StartCoroutine(mySzenarios.SzenarioSelectedWait(new Szenarios.SelectSzenarioCallback(myRuecksprung)));
    }

    /// <summary>
    /// Callback from Szenarios. With no scenario selected and a BatchRestart preference of 1 or 2,
    /// it enters build mode in batch mode instead of flying. Otherwise it starts the takeoff and
    /// the intro circling. In every case it sets isAngelaufen, which lets FixedUpdate run.
    /// </summary>
    public void myRuecksprung(bool bIsSelected)
    {
        if (!bIsSelected)
        {
            if ((PlayerPrefs.GetInt("BatchRestart") == 1) || (PlayerPrefs.GetInt("BatchRestart") == 2))
            {
                myFlusssteuerung.enabled = true;
                bAnlauf = false;
                OnHauptmenueBauen(true, false);
            }
            else
            {
                mCamera0 = false;
                myInactiveScript.activate("Camera2");
                mCamera2 = true;
                pauseAlt = false;
                aKreisen = false;
                StartCoroutine(Anfang());
                StartCoroutine(Intro());
            }
        }
        isAngelaufen = true;

    }

    /// <summary>
    /// Intro circling. Every 0.1 s it sets aKreisen again, so clearing aKreisen elsewhere lasts
    /// only until the next tick unless bAbbruch is set. bStepIntro lets waitForTT start at most
    /// once per run, while bAnlauf is true. waitForTT only waits and changes no state.
    /// </summary>
    public IEnumerator Intro()
    {

        bAbbruch = false;
        bStepIntro = 0;
        while (!bAbbruch)
        {
            aKreisen = true;
            yield return new WaitForSeconds(0.1f);
            if ((bAnlauf == true) &&
                (bStepIntro == 0) &&
                (!bAbbruch))
            {
                StartCoroutine(waitForTT(20f));
                bStepIntro++;
            }
        }
        yield return 0;
    }

    IEnumerator waitForTT(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
    /// <summary>
    /// Physics step. It runs the emergency exit first, then pause and steering unless the takeoff
    /// or build mode blocks them. The Shift camera keys run outside that block. At the end it
    /// records state for the next anflug step.
    /// </summary>
    void FixedUpdate()
    {
        if (isAngelaufen == false)
        {
            return;
        }

        if (bNotausgang)
        {
            AppHelper.Quit();
            bNotausgang = false;
            return;
        }

        // The nested ifs carry no braces for the outer one, so the camera section below runs even
        // while block or blockBaumodus is set.
        if (!block)
            if (!blockBaumodus)

            {

                // Any key except the two mouse buttons ends the intro circling, including the
                // arrow keys used to steer.
                if (!blockMovement && Input.anyKey && !Input.GetKey(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse1))
                {
                    StopCoroutine(Intro());
                    aKreisen = false;
                    bAbbruch = true;
                }
                // P toggles pause. The entprell check makes a held key toggle once per 0.5 s.
                // Pausing saves velocity, freezes the body and marks the Bauen status. Resuming
                // restores the velocity and re-hooks the menu only if it is not already hooked.
                if (Input.GetKey(KeyCode.P) && !entprell)
                {
                    if (pauseAlt == false)
                    {
                        // Anfang Baumodus an
                        f1Mode = false;

                        myRigidVelocitySavex = myRigid.velocity.x;
                        myRigidVelocitySavey = myRigid.velocity.y;
                        myRigidVelocitySavez = myRigid.velocity.z;
                        myRigid.constraints = RigidbodyConstraints.FreezeAll;
                        blockMovement = true;
                        if (!entprell)
                        {
                            StartCoroutine(Entprell());
                        }

                        MenueHauptmenueAushaengen();
                        myInactiveScript.eSpielstatus = spStatus.Bauen;
                        myStillstandscameraActive = true;
                    }
                    else
                    {
                        // Ende Baumodus an
                        myRigid.constraints = RigidbodyConstraints.None;
                        blockMovement = false;
                        myRigid.velocity = new Vector3(myRigidVelocitySavex, myRigidVelocitySavey, myRigidVelocitySavez);
                        if (!entprell)
                        {
                            StartCoroutine(Entprell());
                        }
                        myStillstandscameraActive = false;

                        if (!bHauptmenueEingehaengt)
                        {
                            MenueHauptmenueEinhaengen();
                        }
                        myInactiveScript.activate("Camera2");
                        mCamera2 = true;
                        mCamera0 = false;
                    }
                    pauseAlt = !pauseAlt;
                    if (pauseAlt)
                    {
                        Debug.Log("pauseAlt = true");
                    }
                    else
                    {
                        Debug.Log("pauseAlt = false");
                    }
                }

                if (!blockMovement)
                {
                    // Boundary handling. Once the plane crosses half the terrain size on x or z,
                    // it circles until it is back inside, and returning here skips all keyboard
                    // steering. The side is latched on the first step outside. Example: crossing x
                    // > size.x/2 while heading north (positive dot with +z) sets mDirection true,
                    // a left turn.
                    if (aFliegen)
                    {
                        if (myRigid.transform.position.x > terrainSize.x / 2)
                        {
                            if (mAusserhalb == false)
                            {
                                if (Vector3.Dot(myRigid.transform.forward, Vector3.forward) > 0)
                                {
                                    mDirection = true;
                                }
                                else
                                {
                                    mDirection = false;
                                }
                            }
                            Kreisen(mDirection);
                            mAusserhalb = true;
                            return;
                        }
                        if (myRigid.transform.position.x < -terrainSize.x / 2)
                        {
                            if (mAusserhalb == false)
                            {
                                if (Vector3.Dot(myRigid.transform.forward, Vector3.forward) < 0)
                                {
                                    mDirection = true;
                                }
                                else
                                {
                                    mDirection = false;
                                }
                            }
                            Kreisen(mDirection);
                            mAusserhalb = true;
                            return;
                        }
                        if (myRigid.transform.position.z > terrainSize.z / 2)
                        {
                            if (mAusserhalb == false)
                            {
                                if (Vector3.Dot(myRigid.transform.forward, Vector3.right) > 0)
                                {
                                    mDirection = false;
                                }
                                else
                                {
                                    mDirection = true;
                                }
                            }
                            Kreisen(mDirection);
                            mAusserhalb = true;
                            return;
                        }
                        if (myRigid.transform.position.z < -terrainSize.z / 2)
                        {
                            if (mAusserhalb == false)
                            {
                                if (Vector3.Dot(myRigid.transform.forward, Vector3.right) < 0)
                                {
                                    mDirection = false;
                                }
                                else
                                {
                                    mDirection = true;
                                }
                            }
                            Kreisen(mDirection);
                            mAusserhalb = true;
                            return;
                        }
                        // Back inside the terrain, so the next crossing latches a new circling
                        // side.
                        mAusserhalb = false;

                        if (Input.GetKeyUp(KeyCode.RightArrow) ||
                            Input.GetKeyUp(KeyCode.LeftArrow))
                        {
                            changeVelocity = 0;
                            magAlt = 0;
                        }
                        // Restarts the 0.5 s vertical ramp of the combined climb and descent
                        // turns.
                        if (Input.GetKeyDown(KeyCode.UpArrow) ||
                            Input.GetKeyDown(KeyCode.DownArrow))
                        {
                            tStart = Time.time;
                        }


                        // L only sets aLanden. It is cleared by touchdown in anflug, not by
                        // releasing the key.
                        if (Input.GetKey(KeyCode.L))
                        {
                            aLanden = true;
                        }
                        // Priority order: forced circling, then landing, then diagonal key pairs,
                        // then single arrows, Space, and finally level flight. Arrows held with
                        // either Shift are left to the camera section.
                        if (aKreisen)
                        {
                            Kreisen(bvLinks);
                        }
                        else if (aLanden)
                        {
                            Landen();
                        }
                        else if (Input.GetKey(KeyCode.LeftArrow) & Input.GetKey(KeyCode.DownArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            StartCoroutine(hochLinks(-45, 60));
                        }
                        else if (Input.GetKey(KeyCode.RightArrow) & Input.GetKey(KeyCode.DownArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            StartCoroutine(hochRechts(-45, -60));
                        }
                        else if (Input.GetKey(KeyCode.LeftArrow) & Input.GetKey(KeyCode.UpArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            StartCoroutine(runterLinks(45, 60));
                        }
                        else if (Input.GetKey(KeyCode.RightArrow) & Input.GetKey(KeyCode.UpArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            StartCoroutine(runterRechts(45, -60));
                        }
                        else if (Input.GetKey(KeyCode.LeftArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            StartCoroutine(kurveLinks(60));
                        }
                        else if (Input.GetKey(KeyCode.RightArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            StartCoroutine(kurveRechts(-60));
                        }
                        else if (Input.GetKey(KeyCode.Space))
                        {
                            StartCoroutine(geradeaus());
                        }
                        else if (Input.GetKey(KeyCode.DownArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            StartCoroutine(hoch(-45));
                        }
                        else if (Input.GetKey(KeyCode.UpArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            StartCoroutine(runter(45));
                        }
                        else
                        {
                            Konstantflug();
                        }
                    }
                    else
                    {

                        if (transform.position.y < 15)
                        {
                            if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Stillstand"))
                            {
                                myRigid.constraints = RigidbodyConstraints.None;
                                myRigid.useGravity = true;
                                myRigid.drag = 0.1f;
                            }
                            else
                            {
                                myRigid.constraints = RigidbodyConstraints.FreezeAll;
                            }
                        }
                        else
                        {
                            myRigid.useGravity = false;
                            myRigid.drag = 0;
                        }
                        // Taxi left, only when moving faster than 0.3. The velocity slerps toward
                        // speed 10 turned by a third of its own length to the side. Example: (0,
                        // 0, 9) aims at (-3, 0, 9), normalized to about (-3.16, 0, 9.49). Yaw
                        // follows the velocity, pitch is kept, and vertical speed is zeroed.
                        if (Input.GetKey(KeyCode.LeftArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            if (myRigid.velocity.magnitude > 0.3)
                            {
                                myAnimator.SetBool("Rollen", true);
                                myRigid.velocity = Vector3.Slerp(myRigid.velocity, (myRigid.velocity + 1f / 3 * Vector3.Cross(Vector3.down, myRigid.velocity)).normalized * 10, Time.deltaTime);
                                Quaternion target = Quaternion.LookRotation(myRigid.velocity);
                                myRigid.rotation = Quaternion.Euler(myRigid.rotation.eulerAngles.x, target.eulerAngles.y, target.eulerAngles.z);
                                myRigid.angularVelocity = Vector3.zero;
                                myRigid.velocity = new Vector3(myRigid.velocity.x, 0, myRigid.velocity.z);
                                myAnimator.Play("Rollen");
                            }
                        }

                        if (Input.GetKey(KeyCode.RightArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            if (myRigid.velocity.magnitude > 0.3)
                            {
                                myAnimator.SetBool("Rollen", true);
                                myRigid.velocity = Vector3.Slerp(myRigid.velocity, (myRigid.velocity + 1f / 3 * Vector3.Cross(Vector3.up, myRigid.velocity)).normalized * 10, Time.deltaTime);
                                Quaternion target = Quaternion.LookRotation(myRigid.velocity);
                                myRigid.rotation = Quaternion.Euler(myRigid.rotation.eulerAngles.x, target.eulerAngles.y, target.eulerAngles.z);
                                myRigid.angularVelocity = Vector3.zero;
                                myRigid.velocity = new Vector3(myRigid.velocity.x, 0, myRigid.velocity.z);
                                myAnimator.Play("Rollen");
                            }
                        }
                        // Taxi forward. Speed slerps toward 10 along the nose with the rotor at
                        // full Drehen.
                        if (Input.GetKey(KeyCode.UpArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            myAnimator.SetFloat("Drehen", 1);
                            myAnimator.SetBool("Rollen", true);
                            myRigid.velocity = Vector3.Slerp(myRigid.velocity, gameObject.transform.TransformDirection(Vector3.forward) * 10, Time.deltaTime);
                            myRigid.angularVelocity = Vector3.zero;
                            myRigid.velocity = new Vector3(myRigid.velocity.x, 0, myRigid.velocity.z);
                        }
                        // Braking. Once speed falls below 0.3 it snaps to a stop, switches to
                        // Stillstand and starts the rotor spin-down.
                        if (Input.GetKey(KeyCode.DownArrow) & !Input.GetKey(KeyCode.LeftShift) & !Input.GetKey(KeyCode.RightShift))
                        {
                            myRigid.velocity = Vector3.Slerp(myRigid.velocity, new Vector3(0, 0, 0), Time.deltaTime);
                            if (myRigid.velocity.magnitude < 0.3)
                            {
                                myAnimator.Play("Stillstand");
                                myAnimator.SetBool("Rollen", false);
                                myAnimator.Play("Automatisierung.Stillstand");
                                myRigid.velocity = Vector3.zero;
                                myRigid.angularVelocity = Vector3.zero;
                                StartCoroutine(Abschalten());
                            }
                        }
                        // S repeats the whole takeoff. Anfang moves the body back to its start
                        // position.
                        if (Input.GetKey(KeyCode.S))
                        {
                            myRigid.constraints = RigidbodyConstraints.None;
                            StartCoroutine(Anfang());
                        }
                    }
                }
            }
           
        // Shift plus an arrow changes the camera, but not while paused or while the standstill
        // camera is active. Shift+Up selects Camera2 facing forward, with the offset object at
        // height 7 and 10 behind. Shift+Down selects Main Camera with offset z 8 and angle 180.
        // Shift+Left and Shift+Right turn whichever camera is enabled.
        if (!blockMovement && !myStillstandscameraActive)
        {
            if (Input.GetKey(KeyCode.UpArrow))
            {
                if ((Input.GetKey(KeyCode.LeftShift)) || (Input.GetKey(KeyCode.RightShift)))
                {
                    mCamera0 = false;
                    myInactiveScript.activate("Camera2");
                    mCamera2 = true;
                    myInactiveScript.GetObject("Camera2").transform.localRotation = Quaternion.Euler(0, 0, 0);
                    myInactiveScript.GetObject("Main Camera").transform.localRotation = Quaternion.Euler(0, 180, 0);
                    // If the cached offset object reference throws, it is looked up again by name
                    // and the move is retried.
                    try
                    {
                        myVerschiebung.transform.localPosition = new Vector3(myVerschiebung.transform.localPosition.x, 7, -10);
                    }
                    catch
                    {
                        myVerschiebung = GameObject.Find("Verschiebung");
                        myVerschiebung.transform.localPosition = new Vector3(myVerschiebung.transform.localPosition.x, 7, -10);
                    }
                    myScript.myAngle = 0;
                }
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                if ((Input.GetKey(KeyCode.LeftShift)) || (Input.GetKey(KeyCode.RightShift)))

                {
                    myInactiveScript.activate("Main Camera");
                    mCamera0 = true;
                    mCamera2 = false;

                    myInactiveScript.GetObject("Camera2").transform.localRotation = Quaternion.Euler(0, 0, 0);
                    myInactiveScript.GetObject("Main Camera").transform.localRotation = Quaternion.Euler(0, 180, 0);
                    try
                    {
                        myVerschiebung.transform.localPosition = new Vector3(myVerschiebung.transform.localPosition.x, 0, 8);
                    }
                    catch
                    {
                        myVerschiebung = GameObject.Find("Verschiebung");
                        myVerschiebung.transform.localPosition = new Vector3(myVerschiebung.transform.localPosition.x, 0, 8);
                    }
                    myScript.myAngle = 180;
                }
            }
            else if (Input.GetKey(KeyCode.LeftArrow))
            {
                if ((Input.GetKey(KeyCode.LeftShift)) || (Input.GetKey(KeyCode.RightShift)))

                {
                    if (myInactiveScript.isEnabled("Main Camera"))
                    {
                        myInactiveScript.GetObject("Main Camera").transform.localRotation = Quaternion.Euler(0, 270, 0);
                    }
                    else
                    {
                        myInactiveScript.GetObject("Camera2").transform.localRotation = Quaternion.Euler(0, -90, 0);
                    }
                }
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                if ((Input.GetKey(KeyCode.LeftShift)) || (Input.GetKey(KeyCode.RightShift)))

                {
                    if (myInactiveScript.isEnabled("Main Camera"))
                    {
                        myInactiveScript.GetObject("Main Camera").transform.localRotation = Quaternion.Euler(0, 90, 0);
                    }
                    else
                    {
                        myInactiveScript.GetObject("Camera2").transform.localRotation = Quaternion.Euler(0, 90, 0);
                    }
                }
            }

        }

        // Recorded last, so the next anflug call measures the instrument's motion over exactly one
        // step.
        hoeheAlt = myRigid.position.y;
        try
        {
            positionAlt = myInstrument.transform.position;
        }

        catch
        {
            // Reading the instrument throws once the object is gone. Renew then finds it again and
            // moves the plane to it.
            StartCoroutine(Renew());
        }
    }

    /// <summary>
    /// While airborne, any contact except the standstill camera and Floor-tagged objects plays the
    /// collision sound, with the volume taken from the standstill camera's component. A CubeBlack
    /// hit adds an impulse explosion of force 1000, radius 10, at the plane's own position. Wall
    /// cubes spawn an active copy of the bomb template at the plane.
    /// </summary>
    void OnCollisionEnter(Collision myCollision)
    {
        if (aFliegen)
        {
            if (myCollision.gameObject.name != "Stillstandskamera")
            {
                if (myCollision.gameObject.tag != "Floor")
                {

                    AudioSource myAudio = GetComponent<AudioSource>();
                    myAudio.volume = myStillstandskamera.GetComponent<DalvoZo>().fVolume;
                    myAudio.Play();
                    Debug.Log("Kollision erkannt");
                }
            }
        }
        if (myCollision.gameObject.name == "CubeBlack")
        {
            Debug.Log("schwarze Wand");
            myRigid.AddExplosionForce(1000, myRigid.transform.position, 10, 1, ForceMode.Impulse);

        }
        if (myCollision.gameObject.tag == "wandwuerfel" || myCollision.gameObject.name == "LOD1Wand")
        {
            GameObject newObj = (GameObject)Instantiate(myBomb);
            newObj.transform.position = myRigid.transform.position;
            newObj.GetComponent<Bombe>();
            newObj.SetActive(true);
        }

    }

    private GUIStyle getLabelStyle()
    {
        return labelStyle;
    }

    /// <summary>
    /// OnGUI can run several times per frame. Each run starts another HilfeAusblenden, and the
    /// first to finish hides the hint 10 s after the first draw.
    /// </summary>
    void OnGUI()
    {
        {
            StartCoroutine(HilfeAusblenden());
        }
        if (!myStillstandscameraActive)
        {
            if (labelHilfe)
            {
                GUILayout.Label("Fuer Hilfe/Menü einblenden bitte F1 druecken", labelStyle);
            }
        }

        // F1 toggles the help table only after takeoff and outside the debounce. It also clears
        // bHauptmenueAusgeblendet, so the block below hooks the main menu again.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            if (!entprell)
            {
                if (bHauptmenue)
                {
                    StartCoroutine(Entprell());
                    f1Mode = !f1Mode;
                    bHauptmenueAusgeblendet = false;
                }
            }
        }

        if ((bHauptmenue==true) && 
            (!bHauptmenueAusgeblendet) && 
            (!bHauptmenueEingehaengt))
        {
            MenueHauptmenueEinhaengen();
        }

        // The eight blank labels push the help table down the screen. The left column, with flight
        // or ground keys, appears only when neither the takeoff nor build mode blocks input; the
        // camera column always appears.
        if (f1Mode)
        {
            
            GUILayout.BeginVertical();
            GUILayout.Label(" ");
            GUILayout.Label(" ");
            GUILayout.Label(" ");
            GUILayout.Label(" ");
            GUILayout.Label(" ");
            GUILayout.Label(" ");
            GUILayout.Label(" ");
            GUILayout.Label(" ");
            GUILayout.EndVertical();

            GUILayout.BeginHorizontal();

            if (!block)
                if (!blockBaumodus)
                {
                    if (aFliegen)
                    {
                        GUILayout.BeginVertical();
                        GUILayout.Label("↑ hochfliegen", labelStyle);
                        GUILayout.Label("↓ runterfliegen", labelStyle);
                        GUILayout.Label("←" + "" + " Linkskurve", labelStyle);
                        GUILayout.Label("→" + "" + " Rechtskurve   .", labelStyle);
                        GUILayout.Label("L Landen", labelStyle);

                    }
                    else
                    {
                        GUILayout.BeginVertical();
                        GUILayout.Label("↑ schneller", labelStyle);
                        GUILayout.Label("↓ langsamer, halten", labelStyle);
                        GUILayout.Label("←" + "" + " Linkskurve", labelStyle);
                        GUILayout.Label("→" + "" + " Rechtskurve", labelStyle);
                        GUILayout.Label("S Starten", labelStyle);

                    }
                    GUILayout.Label("P Pause, Stillstandsmenues", labelStyle);
                    GUILayout.EndVertical();
                }
            GUILayout.BeginVertical();
            GUILayout.Label("Umschalt ↑ Kamera nach vorn", labelStyle);
            GUILayout.Label("Umschalt ↓ Kamera nach hinten", labelStyle);
            GUILayout.Label("Umschalt ←" + "" + "" + " Kamera nach links", labelStyle);
            GUILayout.Label("Umschalt → Kamera nach rechts", labelStyle);
            GUILayout.Label("F1 ein/ausschalten Hilfetexte", labelStyle);

            GUILayout.EndVertical();
            GUILayout.EndHorizontal();

        }
    }

    /// <summary>
    /// Clears labelHilfe 10 s after it was started, which hides the F1 hint for good.
    /// </summary>
    IEnumerator HilfeAusblenden()
    {
        yield return new WaitForSeconds(10);
        labelHilfe = false;
    }

    /// <summary>
    /// Recovery after the Instrument object was replaced. It moves the body to the instrument's
    /// position and rotation and restores the saved velocity. Outside the Fliegen status it stops
    /// there. When airborne, it replays the roll, start and fly animations at 1 s intervals. Rollen
    /// stays true after that branch, so RollenZurStartbahn is played in either case.
    /// </summary>
    IEnumerator Renew()
    {
        myInstrument = GameObject.Find("Instrument");
        positionAlt = myInstrument.transform.position;
        myRigid.position = positionAlt;
        myRigid.velocity = new Vector3(myRigidVelocitySavex, myRigidVelocitySavey, myRigidVelocitySavez);
        myRigid.rotation = myInstrument.transform.rotation;

        if (myInactiveScript.eSpielstatus != spStatus.Fliegen)
            yield break;
        if (aFliegen)
        {
            myAnimator.SetBool("Rollen", true);
            myAnimator.Play("Rollen");
            yield return new WaitForSeconds(1);
            myAnimator.SetBool("Start", true);
            myAnimator.Play("Starten");
            yield return new WaitForSeconds(1);
            myAnimator.SetBool("Fliegen", true);
            myAnimator.Play("Fliegen");
            myAnimator.SetFloat("Drehen", 1);
        }
        if (myAnimator.GetBool("Rollen"))
        {
            myAnimator.Play("RollenZurStartbahn");
        }
        yield break;
    }

    // Ereignisbehandlung vom Button in f1Mode
    public void OnHelpPressed()
    {
        f1Mode = !f1Mode;
        return;
    }

    // Ereignisbehandlung vom Button in f1Mode
    public void OnFliegenPressed()
    {
        // Intro sets aKreisen again every 0.1 s while bAbbruch is false.
        aKreisen = false;
    }

    // hier beginnen die Hauptmenü-Ereignisbehandlungen

    // Ereignisbehandlung vom Button im Hauptmenü
    public void OnHauptmenueAusblenden()
    {
        MenueHauptmenueAushaengen();
        bHauptmenueAusgeblendet = true;
        f1Mode = false;
        entprell = false;
        myInactiveScript.MessageBox("Menue wieder einblenden mit Taste F1");
    }

    /// <summary>
    /// Same as OnHauptmenueAusblenden, but without the message and without switching off the help
    /// table.
    /// </summary>
    public void HauptmenueLoeschen2()
    {
        MenueHauptmenueAushaengen();
        bHauptmenueAusgeblendet = true;
        entprell = false;

    }

    // Ereignisbehandlung vom Button im Hauptmenü
    // Ereignisbehandlung vom EventTrigger
    public void OnHauptmenueEinstellungen(BaseEventData data)
    {
        if (bEinstellungsmenue == false)
        {
            myInactiveScript.activate("MenueEinstellungen");
            bEinstellungsmenue = true;
            GameObject myVB = myInactiveScript.GetObject("MenueEinstellungen").transform.Find("VerschiebbarerBereich").gameObject;
            GameObject myButton = data.selectedObject;
            myVB.transform.position = myButton.transform.position - Vector3.up * 65;
            StartCoroutine(setPos(myVB, myButton.transform.position - Vector3.up * 65));
            myStillstandskameraScript.KnoepfeEinstellungenEinhaengen();
        }
        else
        {
            myInactiveScript.deActivate("MenueEinstellungen");
            myStillstandskameraScript.resetEinstellungsmenue(0);
            myStillstandskameraScript.KnoepfeEinstellungenAushaengen();
            bEinstellungsmenue = false;
        }
    }

    // Ereignisbehandlung vom Button im Hauptmenü
    public void OnHauptmenueBauen()
    {
        OnHauptmenueBauen(false, false);
    }

    /// <summary>
    /// Enters build mode. If setup has not run, it calls Start first. It saves velocity, freezes
    /// the body and sets blockBaumodus. batch keeps the main menu hooked and starts batch
    /// processing. scen locks the object menu and skips the build menu, compass and mouse look.
    /// Setting pauseAlt true keeps TastenSperren's second call from resuming flight.
    /// </summary>
    public void OnHauptmenueBauen(bool batch, bool scen)
    {
        if (myInactiveScript == null)
        {
            Start();
        }
        myInactiveScript.eSpielstatus = spStatus.Bauen;
        bHauptmenue = false;
        f1Mode = false;

        myRigidVelocitySavex = myRigid.velocity.x;
        myRigidVelocitySavey = myRigid.velocity.y;
        myRigidVelocitySavez = myRigid.velocity.z;
        myRigid.constraints = RigidbodyConstraints.FreezeAll;
        blockBaumodus = true;
        if (!batch)
        {
            MenueHauptmenueAushaengen();
        }
        if (myStillstandskameraScript == null)
        {
            // The standstill camera object must have been found by Start before this point.
            myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        }
        if (scen)
        {
            myStillstandskameraScript.bSperreObjektmenue = true; // im Szenario muss teilweise die Objektmenü gesperrt werden
        }
        else
        {
            myStillstandskameraScript.bSperreObjektmenue = false;
        }
        myInactiveScript.activate("Stillstandskamera");
        if (!scen)
        {
            myStillstandskameraScript.MenueBauenEinhaengen();
            myStillstandskameraScript.KompassEin();
        }
        myStillstandskameraScript.FensterTuerSelektierbarMachen(true);
        myStillstandscameraActive = true;
        myStillstandskameraScript.menuAction = false;
        if (!scen)
        {
            myInactiveScript.GetObject("Stillstandskamera").GetComponent<MouseLook2>().enabled = true;
        }
        pauseAlt = true;
        if (batch)
        {
            myStillstandskameraScript.OnButtonBatchPressed(true);
        }
        // Build mode ends with the group consistency lock reset and the collision lock set for
        // editing. OnHauptmenueZurueck releases the collision lock again.
        myInactiveScript.resetSperreGruppenkonsistenzpruefung();
        myInactiveScript.setKollisionssperreWegenBearbeitung(true);

    }

    // Ereignisbehandlung vom Button im Einstellungsmenü
    public void OnHauptmenueZurueck()
    {
        myInactiveScript.eSpielstatus = spStatus.Fliegen;
         myInactiveScript.setKollisionssperreWegenBearbeitung(false);
        
        myRigid.constraints = RigidbodyConstraints.None;
        blockBaumodus = false;
        myRigid.velocity = new Vector3(myRigidVelocitySavex, myRigidVelocitySavey, myRigidVelocitySavez);
        if (!entprell)
        {
            StartCoroutine(Entprell());
        }
        myStillstandscameraActive = false;

        if (myStillstandskameraScript == null)
        {
            myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        }
        myStillstandskameraScript.MenueBauenAushaengen();
        MenueHauptmenueEinhaengen();
        myInactiveScript.activate("Camera2");
        mCamera2 = true;
        mCamera0 = false;
        bHauptmenue = true;

        entprell = false;
        myStillstandskameraScript.FensterTuerSelektierbarMachen(false);

        if (!aFliegen)
        {
            myInactiveScript.MessageBox("Zum Losfliegen bitte Taste \"S\" drücken");
        }
        return;

    }
    // Ereignisbehandlung vom Button im Hauptmenü
    public void OnHauptmenueFliegen()
    {
        StopCoroutine(Intro());
        aKreisen = false;
        bAbbruch = true;

        myInactiveScript.eSpielstatus = spStatus.Fliegen;
        geradeaus();
    }

    /// <summary>
    /// Public way for other scripts to store the current velocity into the fields that the resume
    /// paths restore.
    /// </summary>
    public void saveVelocity()
    {
        myRigidVelocitySavex = myRigid.velocity.x;
        myRigidVelocitySavey = myRigid.velocity.y;
        myRigidVelocitySavez = myRigid.velocity.z;
    }

    /// <summary>
    /// Keeps a dragged menu on screen. It clamps the position of the named object's first child so
    /// that its frame stays about 20 pixels inside the screen edges. A direct child named Rahmen is
    /// tried first. If it is missing, Find returns null, the access throws, the catch swallows it
    /// and myRahmen stays null. Example for the left edge: an anchoredPosition.x of -50 gives a
    /// minimum x of 70.
    /// </summary>
    public void OnScrollMenue(string myName)
    {
        GameObject myMenu = myInactiveScript.GetObject(myName).transform.GetChild(0).gameObject;
        GameObject myRahmen = null;
        try
        {
            myRahmen = myMenu.transform.Find("Rahmen").gameObject;
            RectTransform rectTransformRahmen = myRahmen.GetComponent<RectTransform>();
            if (myMenu.transform.position.x < (20 - rectTransformRahmen.anchoredPosition.x))
            {
                myMenu.transform.position = new Vector3(20 - rectTransformRahmen.anchoredPosition.x, myMenu.transform.position.y, myMenu.transform.position.z);
            }
            if (myMenu.transform.position.x > (Screen.width - 20 + rectTransformRahmen.rect.width - rectTransformRahmen.anchoredPosition.x))
            {
                myMenu.transform.position = new Vector3(Screen.width - 20 + rectTransformRahmen.rect.width - rectTransformRahmen.anchoredPosition.x, myMenu.transform.position.y, myMenu.transform.position.z);
            }
            if (myMenu.transform.position.y < (20 - rectTransformRahmen.rect.height - rectTransformRahmen.anchoredPosition.y))
            {
                myMenu.transform.position = new Vector3(myMenu.transform.position.x, 20 - rectTransformRahmen.rect.height - rectTransformRahmen.anchoredPosition.y, myMenu.transform.position.z);
            }
            if (myMenu.transform.position.y > (Screen.height - 20 - rectTransformRahmen.anchoredPosition.y))
            {
                myMenu.transform.position = new Vector3(myMenu.transform.position.x, Screen.height - 20 - rectTransformRahmen.anchoredPosition.y, myMenu.transform.position.z);
            }

        }
        catch
        {

        }

        // Fallback layout. It uses the large frame, or the small frame if the large one is
        // inactive. For the small frame, half the size difference to the menu is added as an inset
        // on each axis.
        if (myRahmen == null)
        {
            myRahmen = myMenu.transform.Find("MenueGross/Rahmen").gameObject;
            float myInsetWidth = 0;
            float myInsetHeight = 0;
            RectTransform rectTransformParent = null;
            if (myRahmen.activeInHierarchy == false)
            {
                myRahmen = myMenu.transform.Find("MenueKlein/Rahmen").gameObject;
                RectTransform rectTransformC = myMenu.GetComponent<RectTransform>();
                RectTransform rectTransformChild = myRahmen.GetComponent<RectTransform>();
                myInsetWidth = (rectTransformC.rect.width - rectTransformChild.rect.width)/2;
                myInsetHeight = (rectTransformC.rect.height - rectTransformChild.rect.height)/2;
            }
            rectTransformParent = myRahmen.GetComponent<RectTransform>();
            if (myMenu.transform.position.x < (20 - rectTransformParent.rect.width + rectTransformParent.anchoredPosition.x + myInsetWidth))
            {
                myMenu.transform.position = new Vector3(20 - rectTransformParent.rect.width + rectTransformParent.anchoredPosition.x + myInsetWidth, myMenu.transform.position.y, myMenu.transform.position.z);
            }
            if (myMenu.transform.position.x > (Screen.width - 20 + rectTransformParent.rect.width - rectTransformParent.anchoredPosition.x + myInsetWidth))
            {
                myMenu.transform.position = new Vector3(Screen.width - 20 + rectTransformParent.rect.width - rectTransformParent.anchoredPosition.x + myInsetWidth, myMenu.transform.position.y, myMenu.transform.position.z);
            }
            if (myMenu.transform.position.y < (20 - rectTransformParent.rect.height + rectTransformParent.anchoredPosition.y + myInsetHeight))
            {
                myMenu.transform.position = new Vector3(myMenu.transform.position.x, 20 - rectTransformParent.rect.height + rectTransformParent.anchoredPosition.y + myInsetHeight, myMenu.transform.position.z);
            }
            if (myMenu.transform.position.y > (Screen.height - 20 + rectTransformParent.rect.height - rectTransformParent.anchoredPosition.y + myInsetHeight))
            {
                myMenu.transform.position = new Vector3(myMenu.transform.position.x, Screen.height - 20 + rectTransformParent.rect.height - rectTransformParent.anchoredPosition.y + myInsetHeight, myMenu.transform.position.z);
            }
        }
    }

    /// <summary>
    /// Quits by platform. WebGL opens webGLQuitURL instead, and the Windows editor is left running.
    /// FixedUpdate calls this when bNotausgang is set.
    /// </summary>
    public static class AppHelper
    {
        /// <summary>
        /// Page opened in place of quitting when running under WebGL.
        /// </summary>
        public static string webGLQuitURL = "http://www.flugsimulator.example";

        public static void Quit()
        {
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                Application.OpenURL(webGLQuitURL);
            }
            else if (Application.platform!= RuntimePlatform.WindowsEditor) 
            {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// Wraps action in a new TriggerEvent and appends it as an entry of the given type to the
    /// eventTrigger field. That field must already be set, which MenueHauptmenueEinhaengen does
    /// before calling this. MenueHauptmenueAushaengen clears the entries again.
    /// </summary>
    void AddEventTrigger(UnityAction<BaseEventData> action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action.Invoke(eventData));
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType };
        eventTrigger.triggers.Add(entry);
    }

    /// <summary>
    /// Applies the position a second time 0.1 s after OnHauptmenueEinstellungen first set it.
    /// </summary>
    IEnumerator setPos(GameObject myVB, Vector3 myPos)
    {
        yield return new WaitForSeconds(0.1f);
        myVB.transform.position = myPos;
    }
}
