/*
 * Builds the Fliegen1 flight scenario on top of the parent's EmptySzenario. Start hooks the shared
 * menu in as Fliegen, attaches this scenario's buttons found under the parent's MenueSzenario, and
 * registers MyReset as the parent's reset function. The buttons toggle the zeppelin group from the
 * inactive objects, reload a practice course through Batch with myRuecksprung as completion
 * callback, restart the scenario, show the help text, and freeze or resume the Autopilot's
 * rigidbody by saving and restoring its velocity. MenueFliegen1Loeschen tears down the shared menu
 * first and then its own listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fliegen1 : MonoBehaviour
{
    /** Das inaktive Objekt */
    private GameObject myInaktiv;
    /** Das zum inaktiven Objekt gehörende Script */
    private Inaktiv myInaktivScript;
    /** Der Batch des Inaktiven Objekts */
    private Batch myBatchScript;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandskameraScript;
    /** Der Autopilot. */
    private Autopilot myAutopilot;
    /** instantiierte Objekte, Inhalt der DropDown-Liste Szenario (owner = map).
     enthält die instantiierten Objekte, Inhalt der DropDown-Liste "Szenario" */
    private GameObject instObj;
     
    /// <summary>
    /// Component on the parent GameObject that owns the shared menu and the reset hook.
    /// </summary>
    private EmptySzenario myEmptySzenario;

    // Button "MenueGross" Bereich MenueFliegen1
    /** Button Zeppeline ein oder aus */
    private Button myButtonZeppeline;
    /** Button: Nachladen "Fliegen/ Übungsstrecke.zip" */
    private Button myButtonUebungsstreckeNachladen;
    /** Button: Rücksetzen / neu starten, um nach Kontakt hergestellten Zustand */
    private Button myButtonRuecksetzen;
    /** Button: Hilfe - Tastenerläuterung einblenden */
    private Button myButtonHilfe;
    /** Button: Flugzeug im Flug einfrieren */
    private Button myButtonEinfrieren;
    /** Text des Einfrierbuttons */
    private Text myButtonEinfrierenText;


    /** die Gruppe in der die einzelnen Zeppeline sind */
    private GameObject myGruppeZeppeline;
    private Text myZeppelinText;
    /// <summary>
    /// True while the zeppelin group is shown and the button offers "aus".
    /// </summary>
    private bool bToggleZeppeline;
    /// <summary>
    /// Set before the reload request is sent, so a second press while loading is already refused.
    /// </summary>
    private bool bMerkerUebungsstreckeNachladen;
    /// <summary>
    /// True while frozen; the velocity saved in the Autopilot fields is only meaningful during that
    /// time.
    /// </summary>
    private bool bToggleEinfrieren;
    /* Der Text in der Hilfe zu diesem Szenario. Wird im MenueFliegen in die Hilfe geschrieben. */
    private string myHelpText = "Szenario Fliegen 1:\nWenn Du F1 drückst werden die Tasten zur Steuerung des Flugzeugs angezeigt.\n\nWenn Du mit etwas zusammenstößt passiert meist etwas.\n\nWenn Du alle Mauern umgeworfen hast kannst Du sie mit der Taste \"rücksetzten / neu starten\" wieder aufbauen.\n\nMit der Taste \"Zeppeline ein\" kannst Du Zeppeline einblenden, die sich in Luftballons verwandeln, wenn Du dagegenstößt.\n\nMit der Taste \"Übungsstrecke nachladen\" kannst Du eine Übungsstrecke für Flugübungen nachladen. Das sind abwechselnd rote und grüne Fenster, durch die Du fliegen sollst.\n\nEine Taste zum Nachladen weiterer Objekte, gegen die man fliegen kann, ist geplant.\n";

    /// <summary>
    /// Set to myRuecksprung in Start and passed to BatchdateiNachladen as the completion callback.
    /// </summary>
    public Batch.BatchRuecksprung myRuecksprungFliegen;

    void Start()
    {
        myEmptySzenario = gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
        // Runs before the lookups below; MenueFliegen1Einhaengen fills the references it needs
        // itself when the camera is still null.
        MenueFliegen1Einhaengen();
        myEmptySzenario = gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
        // EmptySzenario does not call this here; it only stores MyReset for other code to invoke.
        myEmptySzenario.MyResetFunction = MyReset;

        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
        myBatchScript = myInaktiv.GetComponent<Batch>();

        myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;
        myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        myStillstandskameraScript.bSperreObjektmenue = true;
        // Calls the camera script's Start directly, in addition to any call Unity makes.
        myStillstandskameraScript.Start();
        instObj = GameObject.Find("InstObjekte");
        myAutopilot = GameObject.Find("Oberflieger").gameObject.GetComponent<Autopilot>();

        // The zeppelins are a child named "Zeppeline" of the inactive objects, switched on and off
        // as one group.
        myGruppeZeppeline = myInaktiv.transform.Find("Zeppeline").gameObject;

        // Shows the help once when the scenario starts; the help button shows the same text again.
        OnButtonHilfePressed();

        myRuecksprungFliegen = myRuecksprung;
    }

    // wenn der Batch aus einem anderen Menue mit myMenueEinhaengen kommt, sind hier die Startwerte noch nicht eingetragen
    private void MenueFliegen1Einhaengen()
    {
        if (myStillstandskamera == null)
        {
            myEmptySzenario = gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
            myInaktiv = GameObject.Find("InaktivierbareObjekte");
            myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
            myBatchScript = myInaktiv.GetComponent<Batch>();

            myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;
            myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
            myStillstandskameraScript.bSperreObjektmenue = true;

            instObj = GameObject.Find("InstObjekte");
        }
        // Passing Fliegen keeps the operation toggle disabled. Passing this gameObject makes
        // EmptySzenario look for its shared controls under this object, while the buttons below
        // are looked up under the parent's MenueSzenario.
        myEmptySzenario.MenueSzenarioEinhaengen(gameObject, MenueFliegen1Loeschen, EmptySzenario.myMenueSzenario.Fliegen);

        GameObject myButtonZeppelineGo = myEmptySzenario.MenueSzenario.transform.Find(
                "VerschiebbarerBereich/MenueGross/ButtonZeppeline").gameObject;
        myButtonZeppeline = myButtonZeppelineGo.GetComponent<Button>();
        myButtonZeppeline.onClick.AddListener(OnButtonZeppelinePressed);
        // The button's "Text" child is relabelled by OnButtonZeppelinePressed.
        myZeppelinText = myButtonZeppelineGo.transform.Find("Text").gameObject.GetComponent<Text>();
        
        GameObject myButtonUebungsstreckeNachladenGo = myEmptySzenario.MenueSzenario.transform.Find(
                "VerschiebbarerBereich/MenueGross/ButtonUebungsstreckeNachladen").gameObject;
        myButtonUebungsstreckeNachladen = myButtonUebungsstreckeNachladenGo.GetComponent<Button>();
        myButtonUebungsstreckeNachladen.onClick.AddListener(OnButtonUebungsstreckeNachladenPressed);
        
        GameObject myButtonRuecksetzenGo = myEmptySzenario.MenueSzenario.transform.Find(
                "VerschiebbarerBereich/MenueGross/ButtonRuecksetzen").gameObject;
        myButtonRuecksetzen = myButtonRuecksetzenGo.GetComponent<Button>();
        myButtonRuecksetzen.onClick.AddListener(OnButtonRuecksetzenPressed);

        GameObject myButtonHilfeGo = myEmptySzenario.MenueSzenario.transform.Find(
                "VerschiebbarerBereich/MenueGross/ButtonHilfe").gameObject;
        myButtonHilfe = myButtonHilfeGo.GetComponent<Button>();
        myButtonHilfe.onClick.AddListener(OnButtonHilfePressed);

        GameObject myButtonEinfrierenGo = myEmptySzenario.MenueSzenario.transform.Find(
                "VerschiebbarerBereich/MenueGross/ButtonAllesEinfrieren").gameObject;
        myButtonEinfrieren = myButtonEinfrierenGo.GetComponent<Button>();
        myButtonEinfrieren.onClick.AddListener(OnButtonEinfrierenPressed);

        // Label switched between "einfrieren" and "weiter fliegen" by OnButtonEinfrierenPressed.
        myButtonEinfrierenText = myButtonEinfrierenGo.transform.Find("Text").gameObject.GetComponent<Text>();
    }

    // Löscht das Fliegenmenue
    public void MenueFliegen1Loeschen()
    {
        // Runs first; it deactivates the parent EmptySzenario object and with it this child. The
        // references are then nulled, so each call must pair with one MenueFliegen1Einhaengen.
        myEmptySzenario.MenueSzenarioLoeschen();

        myButtonUebungsstreckeNachladen.onClick.RemoveAllListeners();
        myButtonUebungsstreckeNachladen = null;
        myButtonZeppeline.onClick.RemoveAllListeners();
        myButtonZeppeline = null;
        myButtonRuecksetzen.onClick.RemoveAllListeners();
        myButtonRuecksetzen = null;
        myButtonHilfe.onClick.RemoveAllListeners();
        myButtonHilfe = null;
        myButtonEinfrieren.onClick.RemoveAllListeners();
        myButtonEinfrieren = null;
    }


    private void OnButtonRuecksetzenPressed()
    {
        // Writes the scenario path under the PlayerPrefs key "Szenario" before Batch.Reset runs,
        // so the value is already stored when Reset executes.
        PlayerPrefs.SetString("Szenario", "Fliegen/Fliegen1");
        myBatchScript.Reset();
    }

    private void OnButtonZeppelinePressed()
    {
        // Example: the first press shows the group and relabels the button "Zeppeline aus"; the
        // second press hides it and restores "Zeppeline ein".
        if (!bToggleZeppeline)
        {
            bToggleZeppeline = true;
            myGruppeZeppeline.SetActive(true);
            myZeppelinText.text = "Zeppeline\naus";
        }
        else
        {
            bToggleZeppeline = false;
            myGruppeZeppeline.SetActive(false);
            myZeppelinText.text = "Zeppeline\nein";
        }
    }

    private void OnButtonUebungsstreckeNachladenPressed()
    {
        // The course is loaded at most once per scenario run; a failed load clears the flag again
        // (myRuecksprung), so it can be retried.
        if (bMerkerUebungsstreckeNachladen)
        {
            myInaktivScript.MessageBox("Übungsstrecke ist schon nachgeladen");
            return;
        }

        bMerkerUebungsstreckeNachladen = true;

        // The path is relative; the result comes back asynchronously through myRuecksprungFliegen.
        myBatchScript.BatchdateiNachladen("Szenariodateien/Fliegen/Fliegen1-Nachladen1.xml", myRuecksprungFliegen);
    }


    void OnButtonHilfePressed()
    {
        // Also called from Start, so the scroll box opens when the scenario begins.
        myInaktivScript.MessageBoxScroll(myHelpText);
    }

    void OnButtonEinfrierenPressed()
    {
        if (!bToggleEinfrieren)
        {
            // Freezing blocks the Autopilot, saves each velocity component separately, and then
            // locks all position and rotation axes.
            myAutopilot.blockMovement = true;
            myAutopilot.myRigidVelocitySavex = myAutopilot.myRigid.velocity.x;
            myAutopilot.myRigidVelocitySavey = myAutopilot.myRigid.velocity.y;
            myAutopilot.myRigidVelocitySavez = myAutopilot.myRigid.velocity.z;
            myAutopilot.myRigid.constraints = RigidbodyConstraints.FreezeAll;
            bToggleEinfrieren = true;
            myButtonEinfrierenText.text = "weiter fliegen";
        }
        else
        {
            // Constraints are lifted before the velocity is written back. Example: a saved
            // velocity of (10, 2, 0) resumes as (10, 2, 0).
            myAutopilot.myRigid.constraints = RigidbodyConstraints.None;
            myAutopilot.myRigid.velocity = new Vector3(
                    myAutopilot.myRigidVelocitySavex,
                    myAutopilot.myRigidVelocitySavey,
                    myAutopilot.myRigidVelocitySavez);
            myAutopilot.blockMovement = false;
            bToggleEinfrieren = false;
            myButtonEinfrierenText.text = "einfrieren";
        }
    }

    public void myRuecksprung(bool bResult)
    {
        // On failure the Inaktiv script plays Blop and shows an error; on success the flag stays
        // set, so later presses report "schon nachgeladen".
        if (!bResult)
        {
            bMerkerUebungsstreckeNachladen = false;
            myInaktivScript.Blop();
            myInaktivScript.MessageBox("Nachladen schief gegangen");
        }
        else
        {
            myInaktivScript.MessageBox("Nachladen Fertig");
        }
    }

    /** Rücksprung aus dem Menue myEmptySzenario ohne Fehler und ohne Zurueckgehen. */
    public void MyReset()
    {
        // Registered as EmptySzenario.MyResetFunction in Start; removes both menus before
        // deactivating this object.
        MenueFliegen1Loeschen();
        gameObject.SetActive(false);
    }
}
