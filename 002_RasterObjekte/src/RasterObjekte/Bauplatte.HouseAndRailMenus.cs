/*
 * Two pop-up submenus on a build plate, one for house templates and one for the rail system, plus
 * a routine that fits the plate between obstacles. Each Einhaengen method activates a named panel,
 * finds its buttons by hierarchy path, attaches click handlers and starts a coroutine that places
 * the panel beside its opening button; the matching Aushaengen method removes those listeners,
 * nulls the button fields and deactivates the panel, and every button handler ends by calling it.
 * House buttons either delegate to myStillstandsScript or load an XML file through LadenSpeichern.
 * maximalGroessePruefen sweeps the plate's rigidbody up, down and sideways through getHit and
 * shrinks or shifts the plate to fit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RasterObjekte
{
  public partial class Bauplatte : MonoBehaviour
  {
    //============================================================

    public float thickness = 10;
    public int mRaster = 20; // nominal raster size
    public bool isFest = true; // Platte unbeweglich festgelegt aber unter Buttonsteuerung = true
    public Vector3 pDiffCopy = Vector3.zero;
    private bool bAusgewaehlt = true;
    /// <summary>
    /// Parallel to myMultFaktorArray: the label at index i belongs to the factor at the same index,
    /// so both arrays must keep the same length and order.
    /// </summary>
    private string[] myMultTextAuswahl = new string[] { "x1", "x10", "x100", "x1000" };
    private int[] myMultFaktorArray = new int[] { 1, 10, 100, 1000 };
    /// <summary>
    /// Starts at 1, the factor whose label "x1" is at index 0.
    /// </summary>
    private int myMultFaktorAct = 1;
    private Vector3 posAlt = Vector3.zero;
    private Quaternion rotAlt = Quaternion.identity;
    private Vector3 scalAlt = Vector3.zero;
    private bool bFirstBatch = true;
    private int myLampenNummer = 1;
    private int myKugelgeneratorNummer = 1;
    private int bZaehler = 20;
    private int myGroesseMax = 5000;

    private float mySearchLengthNord = 1000f;
    private float mySearchLengthOst = 1000f;
    private float mySearchLengthSued = 1000f;
    private float mySearchLengthWest = 1000f;

    private Vector3 posStopf = Vector3.negativeInfinity;
    private Vector3 scalStopf = Vector3.negativeInfinity;

    /// <summary>
    /// The explicit values fix the order norden, sueden, osten, westen, so casts between int and
    /// richtung keep this mapping.
    /// </summary>
    private enum richtung
    {
      norden = 0,
      sueden = 1,
      osten = 2,
      westen = 3,
    }

    private enum scalXZ
    {
      x = 0,
      z = 1,
    }

    // Untermenu Haeuservorlagen laden
    private void UntermenueHaeuserEinhaengen ()
    {
      // The child paths used below must exist under this panel exactly as written; Transform.Find
      // returns null for a missing path and the following GetComponent call would then throw.
      myInactiveScript.activate ("UntermenueHaeuseruebersicht");
      myUntermenueHaeuser = myInactiveScript.GetObject ("UntermenueHaeuseruebersicht");
      Transform trans = myUntermenueHaeuser.transform.Find ("VerschiebbarerBereich").transform.Find ("HaeuserUebersicht/VerschiebbarerBereichHaeuser");

      Transform transForm = trans.Find ("ButtonHaus1");
      myButtonHaus1 = transForm.GetComponent<Button> ();
      // Listeners are added on every call, so each call has to be paired with
      // UntermenueHaeuserAushaengen, which clears them with RemoveAllListeners.
      myButtonHaus1.onClick.AddListener (OnButtonHaus1Pressed);

      transForm = trans.Find ("ButtonHausRumpf");
      myButtonHausRumpf = transForm.GetComponent<Button> ();
      myButtonHausRumpf.onClick.AddListener (OnButtonHausRumpfPressed);

      transForm = trans.Find ("ButtonBurg");
      myButtonBurg = transForm.GetComponent<Button> ();
      myButtonBurg.onClick.AddListener (OnButtonBurgPressed);

      transForm = trans.Find ("ButtonKapelle");
      myButtonKapelle = transForm.GetComponent<Button> ();
      myButtonKapelle.onClick.AddListener (OnButtonKapellePressed);

      transForm = trans.Find ("ButtonHausAbbruch");
      myButtonHaeuserAbbruch = transForm.GetComponent<Button> ();
      myButtonHaeuserAbbruch.onClick.AddListener (OnButtonHaeuserAbbruchPressed);

      // setzen der position des untermenues, erst mit end of frame aufrufen, der button ist dann gerendered
      StartCoroutine (setPosHaeuser ());
    }

    private IEnumerator setPosHaeuser ()
    {
      // Waiting until the end of the frame lets the layout place myButtonHausNeu, so its
      // RectTransform position is current when it is read below.
      yield return new WaitForEndOfFrame ();
      RectTransform myRect = myUntermenueHaeuser.transform.Find ("VerschiebbarerBereich").gameObject.GetComponent<RectTransform> ();
      // The panel is anchored 122 units right of and 118 units below the opening button; for a
      // button at (400, 600, 0) the panel lands at (522, 482, 0).
      myRect.position = myButtonHausNeu.GetComponent<RectTransform> ().position + 122f * Vector3.right - 118f * Vector3.up;
    }

    /// <summary>
    /// Unlike UntermenueSchienensystemAushaengen there is no early return, so this expects all five
    /// button fields to be set by UntermenueHaeuserEinhaengen.
    /// </summary>
    private void UntermenueHaeuserAushaengen ()
    {
      myButtonHaus1.onClick.RemoveAllListeners ();
      myButtonHaus1 = null;
      myButtonHausRumpf.onClick.RemoveAllListeners ();
      myButtonHausRumpf = null;
      myButtonBurg.onClick.RemoveAllListeners ();
      myButtonBurg = null;
      myButtonKapelle.onClick.RemoveAllListeners ();
      myButtonKapelle = null;
      myButtonHaeuserAbbruch.onClick.RemoveAllListeners ();
      myButtonHaeuserAbbruch = null;
      myInactiveScript.deActivate ("UntermenueHaeuseruebersicht");
      myUntermenueHaeuser = null;
    }

    private void OnButtonHaus1Pressed ()
    {
      // The current myObjektBedienung is handed to the still-camera script before it builds the
      // house, so that call works with this plate's object control.
      myStillstandsScript.myObjektbedienung = myObjektBedienung;
      // The button's GameObject is read here, before UntermenueHaeuserAushaengen sets
      // myButtonHaus1 to null; swapping these two lines would pass a null reference.
      myStillstandsScript.OnButtonHaus1Pressed (myButtonHaus1.gameObject);
      UntermenueHaeuserAushaengen ();
      myToggleHaeuser = false;
    }
    private void OnButtonHausRumpfPressed ()
    {
      myStillstandsScript.myObjektbedienung = myObjektBedienung;
      // Same order as OnButtonHaus1Pressed: delegate with the button object first, then tear down
      // the submenu that owns it.
      myStillstandsScript.OnButtonHausRumpfPressed (myButtonHausRumpf.gameObject);
      UntermenueHaeuserAushaengen ();
      myToggleHaeuser = false;
    }

    // Haeuser, die per xml vom Nachladeverzeichnis importiert werden und hier eingebunden sind
    private void OnButtonBurgPressed ()
    {
      // LadenSpeichern is fetched once from myStillstandskamera and cached in meinLadenSpeichern
      // for later presses.
      if (meinLadenSpeichern == null)
        meinLadenSpeichern = myStillstandskamera.GetComponent<LadenSpeichern> ();
      Vector3 myScale = new Vector3 (68, 80, 84); // scale gilt fuer die gesamte xml Datei
      Vector3 myBurgOffset = new Vector3 (-140, 0, 220);
      // myBurgOffset sorgt fuer die Verschiebung an einen sinnvollen Ort der selbst gebauten Welt

      Vector3 groundSurfaceOffset = transform.position + ((transform.localScale.y) / 2) * Vector3.up;

      string fileVz = "Nachladen/Haeuser/BurgFensterTreppe.xml";
      string strName = "Burg";
      float fMaxGroesse = 200;
      // GetZeiger reports a missing pointer as Vector3.negativeInfinity, which is why that value
      // is tested instead of null.
      Vector3 posZeiger = myStillstandsScript.GetZeiger ();
      if (!posZeiger.Equals (Vector3.negativeInfinity))
      {
        // With a pointer, the file is loaded at the pointer position with the castle offset still
        // passed and the last argument true.
        meinLadenSpeichern.fortsetzenNachladen (myScale
          , 0, posZeiger
          , fileVz, strName, fMaxGroesse, myBurgOffset, true);
      }
      else
      {
        // Without a pointer, the castle offset itself is used as the position and the last
        // argument is false.
        meinLadenSpeichern.fortsetzenNachladen (myScale
          , 0, myBurgOffset
          , fileVz, strName, fMaxGroesse, myBurgOffset, false);
      }
      // The submenu is closed whichever branch ran, and myToggleHaeuser is cleared to match the
      // closed state.
      UntermenueHaeuserAushaengen ();
      myToggleHaeuser = false;
    }

    /// <summary>
    /// Same flow as OnButtonBurgPressed, with the chapel file, its own scale and its own offset.
    /// </summary>
    private void OnButtonKapellePressed ()
    {
      if (meinLadenSpeichern == null)
        meinLadenSpeichern = myStillstandskamera.GetComponent<LadenSpeichern> ();
      Vector3 myScale = new Vector3 (100, 120, 44); // scale gilt fuer die gesamte xml Datei
      Vector3 myKapellenOffset = new Vector3 (8, 0, 340);
      // myKapellenOffset sorgt fuer die Verschiebung an einen sinnvollen Ort der selbst gebauten Welt
      Vector3 groundSurfaceOffset = transform.position + ((transform.localScale.y) / 2) * Vector3.up;

      string fileVz = "Nachladen/Haeuser/Kapelle.xml";
      string strName = "Kapelle";
      float fMaxGroesse = 200;
      Vector3 posZeiger = myStillstandsScript.GetZeiger ();
      if (!posZeiger.Equals (Vector3.negativeInfinity))
      {
        meinLadenSpeichern.fortsetzenNachladen (myScale
          , 0, posZeiger
          , fileVz, strName, fMaxGroesse, myKapellenOffset, true);
      }
      else
      {
        meinLadenSpeichern.fortsetzenNachladen (myScale
          , 0, myKapellenOffset
          , fileVz, strName, fMaxGroesse, myKapellenOffset, false);
      }

      UntermenueHaeuserAushaengen ();
      myToggleHaeuser = false;
    }

    /// <summary>
    /// Cancel only closes the submenu and clears the toggle; nothing is loaded.
    /// </summary>
    private void OnButtonHaeuserAbbruchPressed ()
    {
      UntermenueHaeuserAushaengen ();
      myToggleHaeuser = false;
    }


    // Untermenu Schienensystem anlegen
    private void UntermenueSchienensystemEinhaengen ()
    {
      // Built the same way as the house submenu, with its own panel name and button paths.
      myInactiveScript.activate ("UntermenueSchienensystem");
      myUntermenueSchienen = myInactiveScript.GetObject ("UntermenueSchienensystem");
      Transform trans = myUntermenueSchienen.transform.Find ("VerschiebbarerBereich").transform.Find ("SchienensystemUebersicht/VerschiebbarerBereichSchienensystem");

      Transform transForm = trans.Find ("ButtonGeradeSchiene");
      myButtonGeradeSchieneAnlegen = transForm.GetComponent<Button> ();
      myButtonGeradeSchieneAnlegen.onClick.AddListener (OnButtonGeradeSchieneAnlegenPressed);

      transForm = trans.Find ("ButtonGebogeneSchiene");
      myButtonGebogeneSchieneAnlegen = transForm.GetComponent<Button> ();
      myButtonGebogeneSchieneAnlegen.onClick.AddListener (OnButtonGebogeneSchieneAnlegenPressed);

      transForm = trans.Find ("ButtonSchienenbauFortsetzen");
      myButtonSchienenbauFortsetzen = transForm.GetComponent<Button> ();
      myButtonSchienenbauFortsetzen.onClick.AddListener (OnButtonSchienenbauFortsetzenPressed);
      // The continue button is set non-interactable each time the submenu opens.
      myButtonSchienenbauFortsetzen.interactable = false;

      transForm = trans.Find ("ButtonAbbruch");
      myButtonSchienensystemAbbruch = transForm.GetComponent<Button> ();
      myButtonSchienensystemAbbruch.onClick.AddListener (OnButtonSchienensystemAbbruchPressed);

      // setzen der position des untermenues, erst mit end of frame aufrufen, der button ist dann gerendered
      StartCoroutine (setPosSchienen ());
    }
    private void UntermenueSchienensystemAushaengen ()
    {
      // The first button field doubles as an "is hooked in" flag: when it is null the submenu is
      // already closed and nothing is removed or deactivated.
      if (myButtonGeradeSchieneAnlegen == null)
        return;

      myButtonGeradeSchieneAnlegen.onClick.RemoveAllListeners ();
      myButtonGeradeSchieneAnlegen = null;
      myButtonGebogeneSchieneAnlegen.onClick.RemoveAllListeners ();
      myButtonGebogeneSchieneAnlegen = null;
      myButtonSchienenbauFortsetzen.onClick.RemoveAllListeners ();
      myButtonSchienenbauFortsetzen = null;
      myButtonSchienensystemAbbruch.onClick.RemoveAllListeners ();
      myButtonSchienensystemAbbruch = null;
      myInactiveScript.deActivate ("UntermenueSchienensystem");
      myUntermenueSchienen = null;
    }

    private IEnumerator setPosSchienen ()
    {
      yield return new WaitForEndOfFrame ();
      RectTransform myRect = myUntermenueSchienen.transform.Find ("VerschiebbarerBereich").gameObject.GetComponent<RectTransform> ();
      // The rail panel sits 108 units right of and 109 units below myButtonSchienensystemNeu, read
      // after the end-of-frame wait for the same layout reason as setPosHaeuser.
      myRect.position = myButtonSchienensystemNeu.GetComponent<RectTransform> ().position + 108f * Vector3.right - 109f * Vector3.up;
    }

    // Anlegen von Schiene und button sperren
    private void OnButtonGeradeSchieneAnlegenPressed ()
    {
      // GameObject.Find only finds active objects, so "Vorlagen" must be active; Transform.Find
      // then reaches "EmptySchiene" even when that child is inactive.
      myEmptySchiene = GameObject.Find ("Vorlagen").transform.Find ("EmptySchiene").gameObject;
      mySchiene = Instantiate (myEmptySchiene); // das Skript zur Schiene wird dann im Prefab synchronisiert
      // Wert wird an Methode des Instantianten weitergegeben. Parameter gerade, gebogen
      myStillstandsScript.schienenSystemNeu (mySchiene, schieneTyp.gerade, false);

      // After the new rail is handed over, the rail submenu and the plate menu are closed and the
      // cube is deselected, in that order.
      UntermenueSchienensystemAushaengen ();
      // es soll bei einem Schienensystem zunaechst nicht weiterbebaut werden
      BauplattenmenueLoeschen ();
      // keine der vier flaechen vom Wuerfel ist ausgewaehlt
      if (myObjektBedienung != null)
        myObjektBedienung.MenuesLoeschen (myMenue.none); // Wuerfel deselektieren
    }

    private void OnButtonGebogeneSchieneAnlegenPressed ()
    {
      myEmptySchiene = GameObject.Find ("Vorlagen").transform.Find ("EmptySchiene").gameObject;
      mySchiene = Instantiate (myEmptySchiene); // das Skript zur Schiene wird dann im Prefab synchronisiert
      // Identical to the straight rail handler except that schieneTyp.gebogen is passed.
      myStillstandsScript.schienenSystemNeu (mySchiene, schieneTyp.gebogen, false);

      UntermenueSchienensystemAushaengen ();
      // es soll bei einem Schienensystem zunaechst nicht weiterbebaut werden
      BauplattenmenueLoeschen ();
      // keine der vier flaechen vom Wuerfel ist ausgewaehlt
      if (myObjektBedienung != null)
        myObjektBedienung.MenuesLoeschen (myMenue.none); // Wuerfel deselektieren
    }

    private void OnButtonSchienenbauFortsetzenPressed ()
    {
    }

    /// <summary>
    /// Cancel only tears down the submenu and clears myToggleSchienen.
    /// </summary>
    private void OnButtonSchienensystemAbbruchPressed ()
    {
      UntermenueSchienensystemAushaengen ();
      myToggleSchienen = false;
    }

    //=== VONGON ==========================================================
    // im vorgaengerprogramm war eine komplette kameradrehung noetig, dann ging raycasting ist nach oben zu
    // denn der Boden war am niedrigsten punkt und das Raster wurde von 0.0 an nach oben weitergefuehrt
    // hier wird der boden als beliebiger Raycast nach unten gefunden ---> locScaleMax als unteres Limit
    // dann wird alles ggf nach oben gestreckt.

    private bool maximalGroessePruefen ()
    {
      // sichern
      Vector3 scaleAlt = this.transform.localScale;
      // This local posAlt hides the field of the same name, so the restore below uses the position
      // saved here and not the field.
      Vector3 posAlt = this.transform.position;
      // temporaer setzen
      this.transform.localScale = Vector3.one;
      // The plate is reduced to unit scale and lifted by half its thickness plus 0.1, so the
      // downward sweep starts above the original top face; with thickness 10 the lift is 5.1.
      this.transform.position += (thickness / 2 + 0.1f) * Vector3.up;
      RaycastHit myHit;
      myHit = new RaycastHit ();
      // UNTEN
      myHit = getHit (Vector3.down, thickness); // volle Strecke wegen Schienen
      if (myHit.collider != null && myHit.collider.gameObject != null)
      {
        // The hit distance, padded by 0.5, is passed through myRaster.RasterFloat with 2 before it
        // is used as a limit.
        float raycastUnten = myRaster.RasterFloat ((myHit.distance + 0.5f), 2f);
        // Lower limit = swept centre height minus 0.1 minus that distance; with no hit
        // float.MinValue marks the bottom as open.
        myPosUntenMin = this.transform.position.y - 0.1f - raycastUnten;
      }
      else
        myPosUntenMin = float.MinValue;
      // OBEN
      this.transform.position -= (thickness + 0.2f) * Vector3.up;
      myHit = getHit (Vector3.up, thickness);
      if (myHit.collider != null && myHit.collider.gameObject != null)
      {
        float raycastOben = myRaster.RasterFloat ((myHit.distance + 0.5f), 2f);
        // Upper limit = current height plus 0.1 plus the processed distance, or float.MaxValue
        // when nothing is above.
        myPosObenMax = this.transform.position.y + 0.1f + raycastOben;
      }
      else
        myPosObenMax = float.MaxValue;

      // unterhalb der erlaubten groesse sollten keine Anpassungen stattfinden
      if (!myPosObenMax.Equals (float.MaxValue) && !myPosUntenMin.Equals (float.MinValue) && (myPosObenMax - myPosUntenMin) < thickness)
      {
        this.transform.localScale = scaleAlt;
        this.transform.position = posAlt;
        return false;
      }

      // The plate's bottom face is set on the lower limit (centre = limit + thickness/2); without
      // a floor it is raised by half a thickness above the saved centre height.
      if (!myPosUntenMin.Equals (float.MinValue))
        this.transform.position = new Vector3 (this.transform.position.x
                                             , myPosUntenMin + thickness / 2
                                             , this.transform.position.z);
      else
        this.transform.position = new Vector3 (this.transform.position.x
                                             , posAlt.y + thickness / 2
                                             , this.transform.position.z);
      // X and Z stay at 1 during the sideways sweeps, so only the thin plate cross-section is
      // swept, out to half the original depth or width.
      this.transform.localScale = new Vector3 (1, thickness, 1);
      // VORNE
      myHit = getHit (Vector3.forward, scaleAlt.z / 2);
      if (myHit.collider != null && myHit.collider.gameObject != null)
      {
        float raycastMitte = myRaster.RasterFloat ((myHit.distance + 0.5f), 2f);
        // Front limit = centre z plus the processed distance, or float.MaxValue with no hit.
        myPosFrontMax = this.transform.position.z + raycastMitte;
      }
      else
        myPosFrontMax = float.MaxValue;
      // HINTEN
      myHit = getHit (Vector3.back, scaleAlt.z / 2);
      if (myHit.collider != null && myHit.collider.gameObject != null)
      {
        float raycastrrMitte = myRaster.RasterFloat ((myHit.distance + 0.5f), 2f);
        myPosBackMax = this.transform.position.z - raycastrrMitte;
      }
      else
        myPosBackMax = float.MinValue;

      // Werden beide Seiten verkuerzt, wird der Mittelpunkt neu gesetzt, sonst wird an die getroffene Seite angelegt
      // dasselbe gilt fuer links/rechts
      if (myPosBackMax.Equals (float.MinValue) && myPosFrontMax.Equals (float.MaxValue))
        this.transform.localScale = new Vector3 (1, thickness, scaleAlt.z);
      else if (!myPosBackMax.Equals (float.MinValue) && !myPosFrontMax.Equals (float.MaxValue))
      {
        this.transform.position = new Vector3 (this.transform.position.x
                                             , this.transform.position.y
                                             , (myPosFrontMax + myPosBackMax) / 2);
        this.transform.localScale = new Vector3 (this.transform.localScale.x
                                               , this.transform.localScale.y
                                               , (myPosFrontMax - myPosBackMax));
      }
      else if (myPosBackMax.Equals (float.MinValue))
      {
        // Only the front was hit: the front face is set on the limit, so for front 30 and depth 40
        // the centre moves to 10.
        this.transform.position = new Vector3 (this.transform.position.x
                                             , this.transform.position.y
                                             , (myPosFrontMax - scaleAlt.z / 2));
        this.transform.localScale = new Vector3 (this.transform.localScale.x
                                               , this.transform.localScale.y
                                               , (scaleAlt.z));
      }
      else // back
      {
        // Only the back was hit: the back face is set on the limit, centre = back + depth/2.
        this.transform.position = new Vector3 (this.transform.position.x
                                             , this.transform.position.y
                                             , (myPosBackMax + scaleAlt.z / 2));
        this.transform.localScale = new Vector3 (this.transform.localScale.x
                                               , this.transform.localScale.y
                                               , (scaleAlt.z));
      }
      // RECHTS
      myHit = getHit (Vector3.right, scaleAlt.x / 2);
      if (myHit.collider != null && myHit.collider.gameObject != null)
      {
        float raycasterMitte = myRaster.RasterFloat ((myHit.distance + 0.5f), 2f);
        myPosRightMax = this.transform.position.x + raycasterMitte;
      }
      else
        myPosRightMax = float.MaxValue;
      // LINKS
      myHit = getHit (Vector3.left, scaleAlt.x / 2);
      if (myHit.collider != null && myHit.collider.gameObject != null)
      {
        float raycastlMitte = myRaster.RasterFloat ((myHit.distance + 0.5f), 2f);
        myPosLeftMax = this.transform.position.x - raycastlMitte;
      }
      else
        myPosLeftMax = float.MinValue;

      // Same four cases as for z, now on the x axis with right and left limits.
      if (myPosLeftMax.Equals (float.MinValue) && myPosRightMax.Equals (float.MaxValue))
        this.transform.localScale = new Vector3 (scaleAlt.x, thickness, this.transform.localScale.z);
      else if (!myPosLeftMax.Equals (float.MinValue) && !myPosRightMax.Equals (float.MaxValue))
      {
        this.transform.position = new Vector3 ((myPosRightMax + myPosLeftMax) / 2
                                             , this.transform.position.y
                                             , this.transform.position.z);
        this.transform.localScale = new Vector3 ((myPosRightMax - myPosLeftMax)
                                               , this.transform.localScale.y
                                               , this.transform.localScale.z);
      }
      else if (myPosLeftMax.Equals (float.MinValue)) // nur rechts verkuerzt
      {
        this.transform.position = new Vector3 ((myPosRightMax - scaleAlt.x / 2)
                                             , this.transform.position.y
                                             , this.transform.position.z);
        this.transform.localScale = new Vector3 (scaleAlt.x
                                               , this.transform.localScale.y
                                               , this.transform.localScale.z);
      }
      else // Left
      {
        this.transform.position = new Vector3 (myPosLeftMax + scaleAlt.x / 2
                                              , this.transform.position.y
                                              , this.transform.position.z);
        this.transform.localScale = new Vector3 (scaleAlt.x
                                              , this.transform.localScale.y
                                              , this.transform.localScale.z);
      }
      // True means the plate now has its new height, depth and width; false leaves its scale and
      // position as they were.
      return true;
    }

    //=== BISHER ==========================================================
    private RaycastHit getHit (Vector3 myVectorDir, float length)
    {
      RaycastHit myHitArr;
      myHitArr = new RaycastHit ();

      // Hits at 10000 or farther are never taken; iBestLevel -1 lets any Bauplatte level win the
      // first comparison.
      float myHitDist = 10000f;
      int iBestLevel = -1;
      // SweepTest dient dazu, anders als beim linecast vorgesehen, die Größe des collider zu berücksichtigen
      myHits = myRigid.SweepTestAll (myVectorDir, length);
      for (int i = 0; i < myHits.Length; i++)
      {
        RaycastHit hit = myHits[i];
        // The pointer cursor and the still camera are skipped by collider name so they never act
        // as obstacles.
        if (hit.collider != null && hit.collider.name != "ZeigerCursor" && hit.collider.name != "Stillstandskamera")
          if (hit.distance < myHitDist)
          {
            // Sortierungsalgorithmus
            myHitDist = hit.distance;
            // unter gleichlangen ganz vorne liegt das hoechste
            Bauplatte myKollBauplatte = hit.collider.gameObject.GetComponent<Bauplatte> ();
            if ((myKollBauplatte != null))
            {
              if (myKollBauplatte.iSichtbarkeitslevel >= iBestLevel)
              {
                myHitArr = hit;
                iBestLevel = myKollBauplatte.iSichtbarkeitslevel;
              }
            }
            else
              myHitArr = hit;
          }
      }
      // When nothing qualifies this is a default RaycastHit whose collider is null, which is what
      // the callers test for.
      return myHitArr;
    }
  }
}
