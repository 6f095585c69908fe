using UnityEngine;
using UnityEngine.UI;
using static ObjektBedienung;

/// <summary>
/// Menu for the marble-run scenario: follows a marble, shifts the seven track groups and sets the
/// volume of the marble generators.
/// </summary>
public class Kugelbahn1 : MonoBehaviour
{
    /** Das inaktive Objekt */
    private GameObject myInaktiv;
    /** Das zum inaktiven Objekt gehörende Script */
    private Inaktiv myInaktivScript;
    /** Der Batch des Inaktiven Objekts */
    private Batch myBatchScript;
    /** die Stillstandskamera aus den Inaktiven Objekten. */
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandskameraScript;
    /** instantiierte Objekte, Inhalt der DropDown-Liste Szenario (owner = map).
     enthält die instantiierten Objekte, Inhalt der DropDown-Liste "Szenario" */
    private GameObject instObj;

    Button myButtonKugelFolgen;
    Button myButtonVerschieben;
    Button myButtonRuecksetzen;
    // die sieben Hauptgruppen der Kugelbahn1a
    private GameObject myGruppe1;
    private GameObject myGruppe2;
    private GameObject myGruppe3;
    private GameObject myGruppe4;
    private GameObject myGruppe5;
    private GameObject myGruppe6;
    private GameObject myGruppe7;

    private EmptySzenario myEmptySzenario;

    /** Slider zum Bestimmen der Lautstärke der Micro-Audiosources in den Kugelgeneratoren. */
    private Slider mySliderLautstaerke;

    public float fMaxVerschiebung = 50f;
    /// <summary>
    /// The initial value must match the default slider scaling, or the volume jumps when the slider
    /// first moves.
    /// </summary>
    private float fVolume = 1f; // muss am Anfang mit dem Skalierungsfaktor aus Kugelgenerator1.RefreshAudio übereinstimmen
    private GameObject myKugelToFollow;
    public rueckSprungHaftkamera myRuecksprungHaftkamera;
    // die sieben Gruppen
    GameObject[] myGruppen;
    // die anfangs eingenommenen Positionen
    Vector3[] myAnfangsPositionen;
    // true, Anfangsposition ist gesetzt
    bool bAnfangsPositionGesetzt;

    void Start()
    {
        myEmptySzenario = gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
        MenueKugelbahn1Einhaengen();
        // Is called after the menu is hooked in, because myInaktivScript is only set in
        // MenueKugelbahn1Einhaengen.
        myInaktivScript.setSperreGruppenkonsistenzpruefung();
    }

    private void MenueKugelbahn1Einhaengen()
    {
        // wenn der Batch aus einem anderen Menue mit myMenueEinhaengen kommt, sind hier die Startwerte noch nicht eingetragen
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
        myEmptySzenario.MenueSzenarioEinhaengen(gameObject, MenueKugelbahn1Loeschen);
        myEmptySzenario.MyResetFunction = MyReset;

        GameObject myButtonKugelFolgenGo = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonKugelFolgen").gameObject;
        myButtonKugelFolgen = myButtonKugelFolgenGo.GetComponent<Button>();
        myButtonKugelFolgen.onClick.AddListener(OnButtonKugelFolgenPressed);

        GameObject myButtonVerschiebenGo = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonVerschieben").gameObject;
        myButtonVerschieben = myButtonVerschiebenGo.GetComponent<Button>();
        myButtonVerschieben.onClick.AddListener(OnButtonVerschiebenPressed);

        GameObject myButtonRuecksetzenGo = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonRuecksetzen").gameObject;
        myButtonRuecksetzen = myButtonRuecksetzenGo.GetComponent<Button>();
        myButtonRuecksetzen.onClick.AddListener(OnButtonRuecksetzenPressed);



        GameObject mySliderLautstaerkeGo = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeLautstaerke/SliderLautstaerke").gameObject;
        mySliderLautstaerke = mySliderLautstaerkeGo.GetComponent<Slider>();
        mySliderLautstaerke.onValueChanged.AddListener(OnValueSliderLautstaerkeChanged);
        Transform tr = instObj.transform.Find("ObjekteEventsteuerung/Kugelgeneratoren");
        // Each generator is reached directly or through a GLink to its target path; a child with
        // neither is skipped.
        for (int i = 0; i < tr.childCount; i++)
        {
            Kugelgenerator myKugelgenerator = null;
            try
            {
                myKugelgenerator = tr.GetChild(i).GetComponent<Kugelgenerator>();
            }
            catch { }
            if (myKugelgenerator == null)
            {
                GLink gLink = tr.GetChild(i).GetComponent<GLink>();
                if (gLink == null)
                {
                    continue;
                }
                // Find returns null for an unknown target path, so a broken link throws here.
                myKugelgenerator = GameObject.Find(gLink.myCLink.pfadNameZiel).GetComponent<Kugelgenerator>();
            }
            myKugelgenerator.myKugelbahnmenue = this;
        }
    }

    // Aufruf von myEmptySzenario.MenueSzenarioLoeschen()
    public void MenueKugelbahn1Loeschen()
    {
        myEmptySzenario.MenueSzenarioLoeschen();

        myButtonKugelFolgen.onClick.RemoveAllListeners();
        myButtonKugelFolgen = null;

        myButtonVerschieben.onClick.RemoveAllListeners();
        myButtonVerschieben = null;

        myButtonRuecksetzen.onClick.RemoveAllListeners();
        myButtonRuecksetzen = null;

        mySliderLautstaerke.onValueChanged.RemoveAllListeners();
        mySliderLautstaerke = null;
    }

    /** Es wird einfach die Kugel von Bahnobjekt7 verfolgt. Man muss rechtszeitig 
     * auf den Button "Stop Wasserfall" beim Menue drücken, weil sonst die Routine
     * Kugeln.GetChild(0) die falsche Kugel liefert. */
    void OnButtonKugelFolgenPressed()
    {
        /* In der Kugelbahn1a ist das Bahnobjekt7 auf beiden seiten offen */
        Kugelgenerator myKugelgen = instObj.transform.Find("Gruppen/Gruppe7/Kugelgeneratoren/Kugelgenerator7").gameObject.GetComponent<Kugelgenerator>();
        if (myKugelgen == null) return;

        // Starts a test marble first, so Kugeln normally has a child to follow.
        myKugelgen.OnButtonTestkugelPressed();

        /** Hier ist der Ursprung aller Kugeln */
        Transform myKugelnAnfang = myKugelgen.transform.Find("Kugeln");
        if (myKugelnAnfang.childCount == 0) return;

        // Wir nehmen an , dass die myKugelToFollow, die oberste Kugel ist.
        myKugelToFollow = myKugelnAnfang.GetChild(0).gameObject;
        if (myKugelToFollow == null) return;

        myStillstandskameraScript.gLookAct = myKugelToFollow;
        KugelScript2 myKugelToFollowScript = myKugelToFollow.GetComponent<KugelScript2>();
        // Unlocks the followed marble before the camera switch.
        myKugelToFollowScript.bSperre = false;

        // Objektmenü einfahren, falls es ausgefahren ist,:
        myEmptySzenario.OnButtonMenueKleinPressed();
        // Haftkamera aktivieren und Menü starten.
        myInaktivScript.activateCam("Haftkamera");
        Haftkamera myHaftkameraScript = myInaktivScript.getCam("Haftkamera").gameObject.GetComponent<Haftkamera>();
        // Stored in a field so the Haftkamera menu can call back to this method to return.
        myRuecksprungHaftkamera = RuecksprungHaftkamera;
        myHaftkameraScript.MenueHaftkameraStarten(myRuecksprungHaftkamera);
    }

    // Rufen wir aus dem Haftkameramenü zuruück zum primären Startmenü für Flugobjekte.
    public void RuecksprungHaftkamera()
    {
        myInaktivScript.getCam("Haftkamera").gameObject.GetComponent<Haftkamera>().MenueHaftkameraLoeschen();
        myInaktivScript.deActivate("Haftkamera");
        myInaktivScript.activateCam("Stillstandskamera");
        myEmptySzenario.OnButtonMenueGrossPressed();
    }

    void OnButtonVerschiebenPressed()
    {
        // beim ersten Aufruf obliegt die Anfangslage jeder Gruppe Null
        if (!bAnfangsPositionGesetzt)
        {
            myGruppen = new GameObject[7];
            myAnfangsPositionen = new Vector3[7];
            myGruppe1 = instObj.transform.Find("Gruppen/Gruppe1").gameObject;
            myGruppen[0] = myGruppe1;
            myGruppe2 = instObj.transform.Find("Gruppen/Gruppe2").gameObject;
            myGruppen[1] = myGruppe2;
            myGruppe3 = instObj.transform.Find("Gruppen/Gruppe3").gameObject;
            myGruppen[2] = myGruppe3;
            myGruppe4 = instObj.transform.Find("Gruppen/Gruppe4").gameObject;
            myGruppen[3] = myGruppe4;
            myGruppe5 = instObj.transform.Find("Gruppen/Gruppe5").gameObject;
            myGruppen[4] = myGruppe5;
            myGruppe6 = instObj.transform.Find("Gruppen/Gruppe6").gameObject;
            myGruppen[5] = myGruppe6;
            myGruppe7 = instObj.transform.Find("Gruppen/Gruppe7").gameObject;
            myGruppen[6] = myGruppe7;
            for (int i = 0; i < myGruppen.Length; i++)
            {
                myAnfangsPositionen[i] = myGruppen[i].transform.position;
            }
            bAnfangsPositionGesetzt = true;
        }
        for (int i = 0; i < myGruppen.Length; i++)
        {
            // Each group moves along its own right axis by up to ±fMaxVerschiebung; e.g. Random
            // 5000 with 50 gives 25 units.
            myGruppen[i].transform.position = myAnfangsPositionen[i] + myGruppen[i].transform.right * fMaxVerschiebung * ((float)Random.Range(-10000, 10000) / 10000f);
        }
    }

    void OnButtonRuecksetzenPressed()
    {
        // Before the first shift nothing is recorded, so there is nothing to reset.
        if (myGruppen == null) return;
        for (int i = 0; i < myGruppen.Length; i++)
        {
            myGruppen[i].transform.position = myAnfangsPositionen[i];
        }
    }

    /** Rücksprung aus dem Menue myEmptySzenario ohne Fehler und ohne Zurueckgehen. */
    public void MyReset()
    {
        MenueKugelbahn1Loeschen();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Read by the Kugelgenerator objects this menu registers, so they follow the slider.
    /// </summary>
    public float getVolume()
    {
        return fVolume;
    }


    private void OnValueSliderLautstaerkeChanged(float fWert)
    {
        // Exponential curve for slider 0..100: 0 gives 0, 100 gives 100, 50 gives about 3.07;
        // after the division by 10 that is 0..10.
        fVolume = ((Mathf.Pow(1000f, fWert / 100f) - 1f) * 100f) / 999f;
        fVolume /= 10f;
    }
}
