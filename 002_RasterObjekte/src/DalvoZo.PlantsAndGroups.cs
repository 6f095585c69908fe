/*
 * Places building parts, plants and group objects, and handles the build, group, batch and move
 * menus for this camera object. Each placement clones a template under myVorlagen. It takes its
 * position or target either from the pointer and this object's transform (interactive calls) or
 * from the Batch component (batch and copy calls). The new part is configured before it is
 * activated. Shared references such as myInactiveScript and myBatchScript are looked up by object
 * name on first use and reused. MenuesVersorgen must run before the translate handlers, because
 * they read myTranslateButton and myObjectAlt. OnButtonGruppenPressed must run before the group
 * buttons, because they rely on myUntermenueGruppenAuswahl and the listeners it adds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

/// <summary>
/// OnButtonMakeDachPressed
/// OnButtonMakeTreppePressed
/// MenuesVersorgen, MenuesFreigeben
/// OnButtonObjectTranslatePressed,
/// OnButtonLadenPressed, OnButtonSpeichernPressed
/// OnScrollBauMenue, OnButtonVerschiebenLinksPressed, OnButtonVerschiebenRechtsPressed
/// OnButtonSzenariosPressed
/// OnButtonABSelectPressed, OnButtonABBackPressed, OnButtonABDoSelectPressed, OnButtonABDoAllRelatedPressed
/// OnButtonObjectTranslateLeftPressed, OnButtonObjectTranslateRightPressed, 
///    OnButtonObjectTranslateForwardPressed, OnButtonObjectTranslateBackPressed
/// OnButtonGruppenPressed, UntermenueGruppenAuswahlAushaengen, 
///    OnButtonGRNeuPressed, OnButtonGRAuswahlBlickPressed, OnButtonGRAuswahlListPressed, OnButtonGRListXPressed, 
///    OnButtonGRSchliessenPressed
/// OnButtonBatchPressed, OnButtonTestPressed
/// </summary>
public partial class DalvoZo : MonoBehaviour
{
    /// <summary>
    /// Clones the EmptyTreppe template and hands it the Bauplatte found on myEmpty2. The clone is
    /// activated only after GibBauplatte, so the plate is set before the object goes live. The
    /// selection and three menus are then cleared.
    /// </summary>
    public void OnButtonMakeTreppePressed()
    {
        
        GameObject instI = UnityEngine.Object.Instantiate(myVorlagen.transform
            .Find("Hausteile/EmptyTreppe")
            .gameObject);
        Treppe vTreppe = instI.GetComponent<Treppe>();
        // myEmpty2 must carry a RasterObjekte.Bauplatte component; GetComponent here is not
        // checked for null before GibBauplatte uses it.
        RasterObjekte.Bauplatte vBauplatte = myEmpty2.GetComponent<RasterObjekte.Bauplatte>();
        vTreppe.GibBauplatte(vBauplatte);
        instI.SetActive(true);
        
        myAuswahl.AuswahlAufheben();
        
        UntermenueHausBearbeitenLoeschen();
        AenderungsmenueLoeschen();
        FertigbaumenueLoeschen();
    }

    /// <summary>
    /// Parameterless overload for UI button wiring; it runs the interactive, non-batch path.
    /// </summary>
    public void OnButtonMakeDachPressed() 
    {
        OnButtonMakeDachPressed(false);
    }
    /// <summary>
    /// Forwards with no copy, a zero offset and no explicit plate. A batch call through here
    /// therefore finds its plate by stored ID with getGameObjectAlt.
    /// </summary>
    public void OnButtonMakeDachPressed(bool bBatch)
    {
        OnButtonMakeDachPressed(bBatch, false, Vector3.zero, null);
    }

    /// <summary>
    /// Picks the Bauplatte that gets the Dach. Interactively it is the one on myEmpty2. In batch
    /// mode it is either the plate passed in (copy) or one found via the IDchanU attribute of the
    /// Batch component. It rejects plates outside a house or already carrying a Dach, then clones,
    /// configures and activates the EmptyDach template.
    /// </summary>
    public void OnButtonMakeDachPressed(bool bBatch, bool bCopy, Vector3 pDiffKop, GameObject myBauplatteU = null)
    {
        // All four references are set together, so a null myVorlagen means none of them has been
        // fetched yet. The lookups expect objects named Vorlagen and InaktivierbareObjekte in the
        // scene.
        if (myVorlagen == null)
        {
            myVorlagen = GameObject.Find("Vorlagen");
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();
        }

        RasterObjekte.Bauplatte vBauplatte = null;
        if (!bBatch)
        {
            // normaler, nicht-Batchaufruf
            vBauplatte = myEmpty2.GetComponent<RasterObjekte.Bauplatte>();
        }
        else
        {
            // Batchaufruf
            GameObject vBauplatte1 = null;
            if (!bCopy)
            {
                // normaler Batchablauf
                // hole gespeicherte Nummer
                int vID = myBatchScript.getAttributInt("IDchanU");
                // A nonzero pDiffKop selects getGOSuchenAlt, otherwise getGameObjectAlt is used.
                // Vector3.Equals compares components exactly, so even a tiny offset takes the
                // first branch.
                if (!pDiffKop.Equals(Vector3.zero))
                {
                    // Batch Ablauf mit Versatz - Suchen nach Original
                    vBauplatte1 = myBatchScript.getGOSuchenAlt(vID);
                }
                else
                {
                    // Batch Ablauf ohne Versatz
                    vBauplatte1 = myBatchScript.getGameObjectAlt(vID);
                }
            }
            else
            {
                // kopieren
                vBauplatte1 = myBauplatteU;
            }
            
            // hole Bauplatte
            vBauplatte = vBauplatte1.GetComponent<RasterObjekte.Bauplatte>();
        }
        
        // Both rejections show a message and call myBatchScript.stepEnd before returning, in batch
        // and interactive mode alike.
        if (!vBauplatte.isInHaus) 
        {
            myInactiveScript.MessageBox("Bauplatten außerhalb eines Hauses können kein Dach tragen");
            myBatchScript.stepEnd();
            return;
        }
        if (vBauplatte.hasDach)
        {
            myInactiveScript.MessageBox("Die Bauplatte hat schon ein Dach");
            myBatchScript.stepEnd();
            return;
        }
        
        GameObject instI = UnityEngine.Object.Instantiate(myVorlagen.transform
            .Find("Hausteile/Daecher/EmptyDach")
            .gameObject);
        Dach Dach = instI.GetComponent<Dach>();
        // The Dach receives its plate first, then the y Euler angle of this object's rotation via
        // GibWinkel.
        Dach.GibBauplatte(vBauplatte);

        // 2023-10-29
        // Winkel Dach
        Dach.GibWinkel(transform.rotation.eulerAngles.y);
        
        // batch, bCopy and pDiffCopy are copied onto the Dach before SetActive(true), so they are
        // in place when it becomes active.
        Dach.batch = bBatch;
        
        // 2023-08-31:    bCopy-Zeuch angeflanscht
        Dach.bCopy = bCopy;
        Dach.pDiffCopy = pDiffKop;
        instI.SetActive(true);
        
        // Only an interactive call clears the selection and menus; batch runs leave the UI
        // unchanged.
        if (!bBatch)
        {
            myAuswahl.AuswahlAufheben();
            UntermenueHausBearbeitenLoeschen();
            AenderungsmenueLoeschen();
            FertigbaumenueLoeschen();
        }
    }

    /// <summary>
    /// Hier werden Menu-Variablen außer der Tastensteuerung versorgt
    /// </summary>
    /// <param name="myTranslateButtonU">zugehoeriger Menü-Button</param>
    /// <param name="myRotateButtonU">zugehoeriger Menü-Button</param>
    /// <param name="myObjectAltU">zu bearbeitendes Objekt</param>
    public void MenuesVersorgen(Button myTranslateButtonU, Button myRotateButtonU, GameObject myObjectAltU)
    {
        
        // Both toggles restart at false, so the next translate or rotate press opens its submenu
        // rather than closing it.
        myTranslateButton = myTranslateButtonU;
        bTranslateToggle = false;
        myRotateButton = myRotateButtonU;
        bRotateToggle = false;
        myObjectAlt = myObjectAltU;
        bMSperre = true; // verhindert das Löschen des Menüs über Kamera
        
        // A submenu still open from a previous object is hidden and its reference dropped.
        // OnButtonObjectTranslatePressed later looks the translate submenu up again under the new
        // button.
        if (myVerschiebemenue != null)
        {
            myVerschiebemenue.SetActive(false);
            myVerschiebemenue = null;
        }
        if (myWinkelauswahl != null)
        {
            myWinkelauswahl.SetActive(false);
            myWinkelauswahl = null;
        }
    }
    
    /// <summary>
    /// Hier werden zugehörige Menü-Variablen freigegeben
    /// </summary>
    public void MenuesFreigeben()
    {
        // 09.09.2021
        // auch diese Freigabe im Menü-Löschprozess        
        myTranslateButton = null;
        myRotateButton = null;
        myObjectAlt = null;
        
        // With bMSperre cleared, the next OnButtonObjectTranslatePressed clears the house edit
        // menu and selection again before opening.
        bMSperre = false;

        // Unlike MenuesVersorgen, a toggle is reset here only when its submenu reference was still
        // set.
        if (myVerschiebemenue != null)
        {
            myVerschiebemenue.SetActive(false);
            myVerschiebemenue = null;
            bTranslateToggle = false;
        }
        if (myWinkelauswahl != null) 
        {
            myWinkelauswahl.SetActive(false);
            myWinkelauswahl = null;
            bRotateToggle = false;
        }
    }
    
    /// <summary>
    /// Verschieben-Menü einhängen
    /// gekoppelt mit bMSperre
    ///    - alle anderen Menüs loeschen
    ///          bis auf die, die den Prozess freigeben nach freelookage/übersichtsknopf
    ///          bestenfalls unmittelbar?
    ///    - Auswahl aufheben
    ///    - Menü-Variablen (O1 3: Variablen) versorgen, neues Objekt oben drin einhängen
    ///       übersichtlich: alles, was hier reinkommt zusammen mit dem, was freigegeben werden muss bzw.
    ///          mit den Prozessen (O1 1: Standard), die Auslöser sind
    /// </summary>
    public void OnButtonObjectTranslatePressed()
    {
        // While bMSperre is set, as done by MenuesVersorgen, the house edit menu and selection
        // stay; otherwise they are cleared first.
        if (bMSperre == false)
        {
            UntermenueHausBearbeitenLoeschen();
            myAuswahl.AuswahlAufheben();
        }
        
        // Lazy lookup of the Inaktiv script for the case that no other handler has fetched it yet.
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }

        // Needs MenuesVersorgen to have run: the submenu is the child UntermenueVerschieben of the
        // stored myTranslateButton, which is dereferenced without a null check.
        myVerschiebemenue = myTranslateButton.transform.Find("UntermenueVerschieben").gameObject;
        // gibt es daran was auszusetzen, wenn ich aus dynamischem Objekt die Verschiebemenue-Variable übernehme
        // und nicht dort versorge O1 1: Prüfung 2021/06/18 Menüvariable
        
        if (bRotateToggle)
        {
            // Only one submenu is open at a time: an open rotate submenu is hidden before the
            // translate toggle flips.
            bRotateToggle = false;
            myWinkelauswahl.SetActive(false);
        }

        if (!bTranslateToggle)
        {
            // Nachricht einhängen
            myVerschiebemenue.SetActive(true);
        }
        else
        {
            myVerschiebemenue.SetActive(false);
        }
        // Each press flips the toggle: the first press shows the submenu, the second hides it, and
        // so on.
        bTranslateToggle = !bTranslateToggle;
    }

    /// <summary>
    /// Overload for button wiring: interactive, no copy, zero offset.
    /// </summary>
    public void OnButtonBaum1Pressed()
    {
        OnButtonBaum1Pressed(false, false, Vector3.zero);
    }
    /// <summary>
    /// Overload for batch calls without copy or offset.
    /// </summary>
    public void OnButtonBaum1Pressed(bool batch)
    {
        OnButtonBaum1Pressed(batch, false, Vector3.zero);
    }
    
    /// <summary>
    /// Clones the Baum1 template. In batch mode it is placed at the Batch position plus posDiffKop.
    /// Interactively it goes 5 units above the pointer when there is one, else at this object's
    /// position plus posDiffKop. It then names the tree, sets the Pflanze fields and activates it.
    /// Finally it either clears the finish menu or, in batch and copy runs, may move the view.
    /// </summary>
    public void OnButtonBaum1Pressed(bool batch, bool bCopy, Vector3 posDiffKop)
    {
        // myVorlagen is read here without the lazy lookup used in OnButtonMakeDachPressed, so it
        // must already be set when this runs.
        myBaum1 = myVorlagen.transform.Find("Pflanzen").Find("Baeume").Find("Baum1").gameObject;
        GameObject instI = UnityEngine.Object.Instantiate(myBaum1);
        Pflanze vPflanze = instI.GetComponent<Pflanze>();

        if (batch)
        {
            instI.transform.position = myBatchScript.getPosition() + posDiffKop;
        }
        else
        {
            // Vector3.negativeInfinity is treated as meaning no pointer. The exact Equals
            // comparison holds for that value because negative infinity equals itself.
            if (!GetZeiger().Equals(Vector3.negativeInfinity))
            {
                instI.transform.position = GetZeiger() +5 * Vector3.up;
                
                // Nachfahren gets an offset made of the pointer minus this object's position,
                // backed off 80 units along its forward axis and raised 10. Example: at the origin
                // facing +z with the pointer at (0,0,100), the offset is (0,10,20).
                Nachfahren(GetZeiger()- transform.position - transform.forward*80 + Vector3.up * 10);
                
                // bZeiger marks the plant as set by pointer, and destroyZeiger is called after the
                // pointer has been used once.
                vPflanze.bZeiger = true;
                destroyZeiger();
            }
            else
            {
                instI.transform.position = transform.position + posDiffKop;
            }
        }

        // Only a batch step that is not a copy turns the view toward the new tree here.
        if (!bCopy)
        {
            if (batch)
            {
                LookAt(instI.transform.position);
            }
        }
        
        // The tree name is made from a running number supplied by GetBaumNummer.
        instI.name = "Baum" + myInactiveScript.GetBaumNummer();
        vPflanze.batch = batch;
        vPflanze.bCopy = bCopy;
        // iDOri is filled from the Batch attribute ID in every mode, interactive calls included.
        vPflanze.iDOri = myBatchScript.getAttributInt("ID");
        
        vPflanze.batch = batch;
        instI.SetActive(true);
        
        // Interactive placement ends by clearing the finish menu. Batch and copy calls instead
        // consult setPosReleased to decide whether to move the view.
        if (!batch && !bCopy)
        {
            // wenn Baum unabhängig vom Menü mit Zeiger gesetzt wird kein Problem, weil nur ein Wert in list
            FertigbaumenueLoeschen();
        }
        else
        {
            // normaler manueller Aufruf (mit Kopie) // für den ersten Schritt im Batch, also jetzt die Kamera verlegen
            if (myBatchScript.setPosReleased() && !bCopy)
            {
                LookAt(instI.transform.position);
            }

            // 05.09.2023
            if (!bCopy && myBatchScript.setPosReleased())
            {
                // In a non-copy step where setPosReleased is true, this object jumps to the tree's
                // position, and Nachfahren45 gets an offset of 20 units backward along its view.
                transform.position = instI.transform.position;
                
                Nachfahren45(- transform.forward * 20);
            }
        }
    }
    
    /// <summary>
    /// Overload for button wiring: interactive, no copy, zero offset.
    /// </summary>
    public void OnButtonBusch1Pressed()
    {
        OnButtonBusch1Pressed(false, false, Vector3.zero);
    }
    public void OnButtonBusch1Pressed(bool batch)
    {
        OnButtonBusch1Pressed(batch, false, Vector3.zero);
    }

    /// <summary>
    /// Same flow as OnButtonBaum1Pressed, but with the Busch1 template, a 50-unit back-off in the
    /// pointer branch, and the name prefix Strauch numbered by GetStrauchNummer.
    /// </summary>
    public void OnButtonBusch1Pressed(bool batch, bool bCopy, Vector3 posDiffKop)
    {
        myBusch1 = myVorlagen.transform.Find("Pflanzen").Find("Straeucher").Find("Busch1").gameObject;
        GameObject instI = UnityEngine.Object.Instantiate(myBusch1);
        Pflanze vPflanze = instI.GetComponent<Pflanze>();
        
        if (batch)
        {
            instI.transform.position = myBatchScript.getPosition() + posDiffKop;
        }
        else
        {
            if (!GetZeiger().Equals(Vector3.negativeInfinity))
            {
                instI.transform.position = GetZeiger() + 5*Vector3.up;
                
                // Example: at the origin facing +z with the pointer at (0,0,100), the offset for
                // Nachfahren is (0,10,50). The view ends closer than for a tree.
                Nachfahren(GetZeiger() - transform.position - transform.forward*50 + Vector3.up * 10);
                
                vPflanze.bZeiger = true;
                destroyZeiger();
            }
            else
            {
                instI.transform.position = transform.position + posDiffKop;
            }
        }

        if (!bCopy)
        {
            if (batch)
            {
                LookAt(instI.transform.position);
            }
        }
        
        vPflanze.batch = batch;
        vPflanze.bCopy = bCopy;
        // As with trees, iDOri comes from the Batch attribute ID even for interactive placement.
        vPflanze.iDOri = myBatchScript.getAttributInt("ID");

        vPflanze.batch = batch;
        instI.name = "Strauch" + myInactiveScript.GetStrauchNummer();
        instI.SetActive(true);

        if (!batch && !bCopy)
        {
            FertigbaumenueLoeschen();
        }
        else
        {
            // normaler manueller Aufruf (mit Kopie) // für den ersten Schritt im Batch, also jetzt die Kamera verlegen
            if (myBatchScript.setPosReleased() && !bCopy)
            {
                LookAt(instI.transform.position);
            }
            
            // 05.09.2023
            if (!bCopy && myBatchScript.setPosReleased())
            {
                transform.position = instI.transform.position;
                
                Nachfahren45(- transform.forward * 20);
            }
        }
    }
    
    /// <summary>
    /// Overload for button wiring: interactive, no copy, zero offset.
    /// </summary>
    public void OnButtonBlume1Pressed()
    {
        OnButtonBlume1Pressed(false, false, Vector3.zero);
    }
    public void OnButtonBlume1Pressed(bool batch)
    {
        OnButtonBlume1Pressed(batch, false, Vector3.zero);
    }
    
    /// <summary>
    /// Same flow with the Blume1 template. The pointer branch backs off 20 units and raises only 5,
    /// and names come from GetBlumeNummer.
    /// </summary>
    public void OnButtonBlume1Pressed(bool batch, bool bCopy, Vector3 posDiffKop)
    {
        myBlume1 = myVorlagen.transform.Find("Pflanzen").Find("Blumen").Find("Blume1").gameObject;
        GameObject instI = UnityEngine.Object.Instantiate(myBlume1);
        Pflanze vPflanze = instI.GetComponent<Pflanze>();
        
        if (batch)
        {
            instI.transform.position = myBatchScript.getPosition() + posDiffKop;
        }
        else
        {
            if (!GetZeiger().Equals(Vector3.negativeInfinity))
            {
                instI.transform.position = GetZeiger() +5*Vector3.up;
                
                // Example: at the origin facing +z with the pointer at (0,0,100), the offset is
                // (0,5,80).
                Nachfahren(GetZeiger()- transform.position - transform.forward*20 + Vector3.up * 5);
                
                vPflanze.bZeiger = true;
                destroyZeiger();
            }
            else
            {
                instI.transform.position = transform.position + posDiffKop;
            }
        }

        if (!bCopy)
        {
            if (batch)
            {
                LookAt(instI.transform.position);
            }
        }
        
        instI.name = "Blume" + myInactiveScript.GetBlumeNummer();
        vPflanze.bCopy = bCopy;
        vPflanze.iDOri = myBatchScript.getAttributInt("ID");
        vPflanze.batch = batch;
        instI.SetActive(true);
        
        if (!batch && !bCopy)
        {
            FertigbaumenueLoeschen();
        }
        else
        {
            // normaler manueller Aufruf (mit Kopie) // für den ersten Schritt im Batch, also jetzt die Kamera verlegen
            if (myBatchScript.setPosReleased() && !bCopy)
            {
                LookAt(instI.transform.position);
            }
            
            // 05.09.2023
            if (!bCopy && myBatchScript.setPosReleased())
            {
                transform.position = instI.transform.position;
                
                Nachfahren45(- transform.forward * 20);
            }
        }
    }

    /// <summary>
    /// Pflanzenobjekt bearbeiten --> soll noch wegkommen
    /// </summary>
    public void OnButtonPflanzeModifyPressed()
    {
        // Only shows a fixed text through MessageBox.
        myInactiveScript.MessageBox("ButtonModifyPressed");
    }

    /// <summary>
    /// Hier soll eine Stufe für den Spielstart geschaltet werden
    /// Von unabhängigen Verschiebemenues zum Spielablauf
    /// </summary>
    public void OnButtonLadenPressed()
    {
        // 2023-09-02
        // bErstLaden stimmt bisher nur, wenn Batch verwendet wird
        
        if (!bErstLaden)
        {
            // bErstLaden lets this run once. The main menu is removed, the build menu taken down,
            // Test.xml loaded through BatchdateiLaden, and the build menu put back.
            autopilot.HauptmenueLoeschen2();
            MenueBauenAushaengen();
            
            // 18.09.2021
            if (myBatchScript == null)
            {
                myInactive = GameObject.Find("InaktivierbareObjekte");
                myInactiveScript = myInactive.GetComponent<Inaktiv>();
                myBatchScript = myInactive.GetComponent<Batch>();
            }
            
            // +++ 2023-08-31      MenueBauen einhängen
            myBatchScript.BatchdateiLaden("Test.xml");
            
            // The build menu is added back only after BatchdateiLaden has returned.
            MenueBauenEinhaengen();
            
            bErstLaden = true;
            // 26.01.2021
            autopilot.labelHilfe = false;
        }
    }

    /// <summary>
    /// Undoes LockMouse. menuAction is cleared and the MouseLook2 script in the children is
    /// re-enabled, whatever LockMouse returned before.
    /// </summary>
    public void ReleaseMouse()
    {
        // 2021/06/19
        // ist die Frage welche Steuerung MenuAction abfragen muss
        menuAction = false;
        
        myMouse = transform.GetComponentInChildren<MouseLook2>();
        myMouse.enabled = true;
    }

    /// <summary>
    /// liefert true, wenn Kamera-Script vorher auf aktiv stand und auf false gesetzt wurde
    /// war sie vorher nicht aktiv, kann sie nicht wieder aktiv gesetzt werden
    /// </summary>
    /// <returns></returns>
    public bool LockMouse()
    {
        // 2021/06/19
        // ist die Frage welche Steuerung MenuAction abfragen muss
        menuAction = true;

        //      Mausbewegungen einschränken bzw. verhindern
        if (myOB != null)
        {
            // myOB is optional; when present, its bMouseRel is cleared before the mouse script is
            // switched off.
            myOB.bMouseRel = false;
        }
        
        // get reference to mouse scripts (vertical and horizontal)
        myMouse = transform.GetComponentInChildren<MouseLook2>();

        // disable the script/s
        if (myMouse.enabled == true)
        {
            myMouse.enabled = false;
            return true;
        }
        // Returning false means MouseLook2 was already disabled, so this call changed nothing on
        // it.
        return false;
    }



    /// <summary>
    /// Makes sure the Inaktiv and Batch references exist, saves the autopilot velocity while the
    /// status is Fliegen, then shows a Blip and writes Test.xml through BatchdateiSchreiben.
    /// </summary>
    public void OnButtonSpeichernPressed()
    {
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();
        }
        
        // 26.01.2019
        // Velocity speichern, auf 0 setzen
        try
        {
            // autopilot is touched only when the status is Fliegen. If that access throws, the
            // catch looks up Oberflieger, stores its Autopilot and repeats the check once.
            if (myInactiveScript.eSpielstatus == spStatus.Fliegen)
            {
                autopilot.saveVelocity();
            }
        }
        catch
        {
            // am Anfang hat das autopilot-Script noch nicht geladen
            // var wird nur einmalig geholt
            GameObject Oberflieger = GameObject.Find("Oberflieger");
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            autopilot = Oberflieger.GetComponent<Autopilot>();
            //          Prüfung myInactiveScript.eSpielstatus
            if (myInactiveScript.eSpielstatus == spStatus.Fliegen)
            {
                autopilot.saveVelocity();
            }
            
        }

        Camera[] myCams = Camera.allCameras;
        
        myInactiveScript.Blip("Datei wird gespeichert");
        // The file name is fixed and matches the one read in OnButtonLadenPressed.
        myBatchScript.BatchdateiSchreiben("Test.xml");
    }

    /// <summary>
    /// Clamps the x position of Verschiebebereich between myVerschiebungRechts and Screen.width -
    /// 30. At the lower bound the right button is hidden, at the upper bound the left one, and in
    /// between both are shown. Example: on a 1920 pixel wide screen the upper bound is 1890.
    /// </summary>
    public void OnScrollBauMenue()
    {
        // The area is fetched once through GetObject on the MenueBauen object and then kept.
        if (myVerschiebebereich == null)
        {
            GameObject myMenueBauen1 = myInactiveScript.GetObject("MenueBauen");
            myVerschiebebereich = myMenueBauen1.transform.Find("Verschiebebereich").gameObject;
        }
        // Schaltung der Buttons hier sinnvoll, weil sie sonst bei jedem Schritt einzeln geschaltet werden müssten
        // Button wo die Seite weiter verschieben aufhört sichtbar zu sein
        if (myVerschiebebereich.transform.position.x <= myVerschiebungRechts) 
        {
            myVerschiebebereich.transform.position =
                new Vector3(myVerschiebungRechts, myVerschiebebereich.transform.position.y,
                    myVerschiebebereich.transform.position.z);
            myButtonVerschiebenRechts.gameObject.SetActive(false);
        }
        else if (myVerschiebebereich.transform.position.x >= Screen.width - 30)
        {
            myVerschiebebereich.transform.position =
                new Vector3((Screen.width - 30), myVerschiebebereich.transform.position.y,
                    myVerschiebebereich.transform.position.z);
            myButtonVerschiebenLinks.gameObject.SetActive(false);
        }
        else
        {
            myButtonVerschiebenLinks.gameObject.SetActive(true);
            myButtonVerschiebenRechts.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each press moves the area 130 units left. Falling below myVerschiebungRechts clamps to it
    /// and hides this button. Example: at x 200 with bound 100, one press gives 70, clamped to 100.
    /// The left button is shown again only by OnScrollBauMenue.
    /// </summary>
    public void OnButtonVerschiebenRechtsPressed()
    {
        if (myVerschiebebereich == null)
        {
            GameObject myMenueBauen1 = myInactiveScript.GetObject("MenueBauen");
            myVerschiebebereich = myMenueBauen1.transform.Find("Verschiebebereich").gameObject;
        }
        myVerschiebebereich.transform.position -= 130 * Vector3.right;
        if (myVerschiebebereich.transform.position.x < myVerschiebungRechts)
        {
            myVerschiebebereich.transform.position =
                new Vector3(myVerschiebungRechts, myVerschiebebereich.transform.position.y,
                    myVerschiebebereich.transform.position.z);
            myButtonVerschiebenRechts.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each press moves the area 130 units right, capped at Screen.width - 30. Example: at 1850 on
    /// a 1920 wide screen one press gives 1980, clamped to 1890, and this button is hidden.
    /// </summary>
    public void OnButtonVerschiebenLinksPressed()
    {
        if (myVerschiebebereich == null)
        {
            GameObject myMenueBauen1 = myInactiveScript.GetObject("MenueBauen");
            myVerschiebebereich = myMenueBauen1.transform.Find("Verschiebebereich").gameObject;
        }
        myVerschiebebereich.transform.position += 130 * Vector3.right;
        if (myVerschiebebereich.transform.position.x > Screen.width - 30)
        {
            myVerschiebebereich.transform.position =
                new Vector3((Screen.width - 30), myVerschiebebereich.transform.position.y,
                    myVerschiebebereich.transform.position.z);
            myButtonVerschiebenLinks.gameObject.SetActive(false);
        }
    }

    // Hauptmenübutton Szenarios auslösen - nach LadenPressed
    public void OnButtonSzenariosPressed()
    {
        // The Szenarios object is looked up by name on every press before fortsetzen is called on
        // it.
        GameObject myScenarios1 = GameObject.Find("Szenarios");
        Szenarios myScenarios = myScenarios1.GetComponent<Szenarios>();
        myScenarios.fortsetzen();
    }

    /// <summary>
    /// The AB handlers only set flags. Select also clears the do-all and back flags.
    /// </summary>
    public void OnButtonABSelectPressed()
    {
        // N.button.select gilt für die einzeln zu löschenden GameObjects
        bMDoAllSelectedPressed = false;
        bMBackPressed = false;
        bMSelectPressed = true;
    }

    public void OnButtonABBackPressed()
    {
        bMBackPressed = true;
    }

    public void OnButtonABDoSelectPressed()
    {
        bMDoAllSelectedPressed = true;
    }

    // 2021/06/25
    // Batch-Nummer bearbeiten (Begriff CoDoId eingeführt), einmalig, später ev. Buttons belegen, die über alle gleichen Informationen löschen
    public void OnButtonABDoAllRelatedPressed()
    {
        bMDoAllRelatedPressed = true;
    }

    // **********************************************************************
    //      Übertragung der Spielübersicht in Prebuilder-Szene (nach links)
    
    /// <summary>
    /// lokales Objekt nach links übertragen - Anwendung gedacht AnlaufSzene-Aufbau und NeuesSpiel ähnlich wie Freifahrt
    /// hier auch Methoden-Parameter-übergabe an OnButtonObjectTranslateLeftPressed
    /// </summary>
    public void OnButtonObjectTranslateLeftPressed()
    {
        // 10.01.2022
        // Hier wird das Objekt direkt verschoben
        // Verschiebung brutto einordnen?!
        if (myRasterScript == null)
        {
            // The Raster component is fetched from this object on first use. myObjectAlt, set by
            // MenuesVersorgen, moves one raster step along world -x. Example: with a raster of 10,
            // x goes from 30 to 20. eintrBatch then records the move.
            myRasterScript = gameObject.GetComponent<RasterObjekte.Raster>();
        }
        myObjectAlt.transform.position -= Vector3.right * myRasterScript.GetRaster();
        eintrBatch();
    }

    /// <summary>
    /// lokales Objekt nach rechts übertragen - Anwendung gedacht AnlaufSzene-Aufbau und NeuesSpiel ähnlich wie Freifahrt
    /// hier auch Methoden-Parameter-übergabe an OnButtonObjectTranslateLeftPressed
    /// </summary>
    public void OnButtonObjectTranslateRightPressed()
    {
        // 10.01.2022
        // Hier wird das Objekt direkt verschoben
        // Verschiebung brutto einordnen?!
        if (myRasterScript == null)
        {
            // Same step as the left move, along world +x.
            myRasterScript = gameObject.GetComponent<RasterObjekte.Raster>();
        }
        myObjectAlt.transform.position += Vector3.right * myRasterScript.GetRaster();
        eintrBatch();
    }

    /// <summary>
    /// lokales Objekt nach vorn übertragen
    /// </summary>
    public void OnButtonObjectTranslateForwardPressed()
    {
        // 10.01.2022
        // Hier wird das Objekt direkt verschoben
        // Verschiebung brutto einordnen?!
        if (myRasterScript == null)
        {
            // One raster step along world +z, not along this object's view direction.
            myRasterScript = gameObject.GetComponent<RasterObjekte.Raster>();
        }
        myObjectAlt.transform.position += Vector3.forward * myRasterScript.GetRaster();
        eintrBatch();
    }

    /// <summary>
    /// lokales Objekt nach hinten übertragen
    /// </summary>
    public void OnButtonObjectTranslateBackPressed()
    {
        // 10.01.2022
        // Hier wird das Objekt direkt verschoben
        // Verschiebung brutto einordnen?!
        if (myRasterScript == null)
        {
            // One raster step along world -z, then recorded through eintrBatch.
            myRasterScript = gameObject.GetComponent<RasterObjekte.Raster>();
        }
        myObjectAlt.transform.position -= Vector3.forward * myRasterScript.GetRaster();
        eintrBatch();
    }
    
    #region myObjectAlt.transform.position verschoben: wieder für Batch eintragen

    /// <summary>
    /// Only objects with an iDscript are recorded. A Pflanze gets BatchChangeDelayed with no
    /// argument; otherwise a Haus gets it with x2.iD. Objects with neither component stay
    /// unrecorded.
    /// </summary>
    private void eintrBatch()
    {
        Pflanze x1 = myObjectAlt.GetComponent<Pflanze>();
        iDscript x2 = myObjectAlt.GetComponent<iDscript>();

        if (x2 != null)
        {
            if (x1 != null)
            {
                // soweit nur Pflanze
                x1.BatchChangeDelayed();
            }
            else
            {
                Haus y1 = myObjectAlt.GetComponent<Haus>();
                if (y1 != null)
                {
                    y1.BatchChangeDelayed(x2.iD);
                }
            }
        }
    }

    #endregion    
 
    /// <summary>
    /// Gruppenmenü aufbauen / anzeigen
    /// </summary>
    /// <param name="data"></param>
    public void OnButtonGruppenPressed(BaseEventData data)
    {
        // bGruppenmenue works as a toggle. The first press builds and shows the group submenu; the
        // next takes it down through UntermenueGruppenAuswahlAushaengen.
        if (!bGruppenmenue)
        {
            bGruppenmenue = true;
            myUntermenueGruppenAuswahl = myInactiveScript.GetObject("UntermenueGruppenAuswahl");
            
            // Passing true also returns buttons on inactive children, so the four buttons are
            // found even while the submenu is hidden.
            Button[] myButtons = myUntermenueGruppenAuswahl.GetComponentsInChildren<Button>(true);

            // Buttons are matched by exact object name; each of the four fields must be found,
            // since the listener calls below use them without a null check.
            foreach (Button myButton in myButtons)
            {
                // 13.09.2021
                // Belegung der auszulösenden Methoden in Instanzierung mitgegeben
                if (myButton.name == "ButtonGRNeu")
                {
                    myButtonGRNeu = myButton;
                }
                if (myButton.name == "ButtonGRSelect")
                {
                    myButtonGRAuswahlBlick = myButton;
                }
                if (myButton.name == "ButtonGRList")
                {
                    myButtonGRAuswahlList = myButton;
                }
                if (myButton.name == "ButtonGRSchliessen")
                {
                    myButtonGRSchliessen = myButton;
                }
            }
            
            // Listeners are added on every opening and removed in
            // UntermenueGruppenAuswahlAushaengen, so they do not pile up over repeated openings.
            myButtonGRNeu.onClick.AddListener(OnButtonGRNeuPressed);
            myButtonGRAuswahlBlick.onClick.AddListener(OnButtonGRAuswahlBlickPressed);
            myButtonGRAuswahlList.onClick.AddListener(OnButtonGRAuswahlListPressed);
            myButtonGRSchliessen.onClick.AddListener(OnButtonGRSchliessenPressed);
            GameObject myVerschiebe =
                myUntermenueGruppenAuswahl.transform.Find("VerschiebbarerBereich").gameObject;
            
            // The movable area is placed 65 units below the object in data.selectedObject, set
            // through the setPos coroutine.
            GameObject Empty = data.selectedObject;
            StartCoroutine(setPos(myVerschiebe, Empty.transform.position - Vector3.up * 65));
            myInactiveScript.activate("UntermenueGruppenAuswahl");
        }
        else
        {
            UntermenueGruppenAuswahlAushaengen();
        }
    }

    /// <summary>
    /// Menü Gruppenauswahl ausblenden
    /// </summary>
    private void UntermenueGruppenAuswahlAushaengen()
    {
        // Returns at once when the submenu is not open, because the field is nulled at the end of
        // this method.
        if (myUntermenueGruppenAuswahl == null) return;
        {
            myInactiveScript.deActivate("UntermenueGruppenAuswahl");
            bGruppenmenue = false;
            GameObject myTXXX = myUntermenueGruppenAuswahl.transform
                .Find("VerschiebbarerBereich/ButtonGRList/Auswahlliste").gameObject;
            myTXXX.SetActive(false);
            // Children from index 1 on lose their listeners. These are the list clones, which
            // SetParent appends after existing children.
            for (int i = 1; i < myTXXX.transform.childCount; i++)
            {
                myTXXX.transform.GetChild(i).gameObject.GetComponent<Button>().onClick
                    .RemoveAllListeners();
            }
             
            // Clearing and nulling the four buttons mirrors their assignment in
            // OnButtonGruppenPressed, so the next opening finds them afresh.
            myButtonGRNeu.onClick.RemoveAllListeners();
            myButtonGRAuswahlBlick.onClick.RemoveAllListeners();
            myButtonGRAuswahlList.onClick.RemoveAllListeners();
            myButtonGRSchliessen.onClick.RemoveAllListeners();
            
            myButtonGRNeu = null;
            myButtonGRAuswahlBlick = null;
            myButtonGRAuswahlList = null;
            myButtonGRSchliessen = null;
            
            myUntermenueGruppenAuswahl = null;
        }
    }

    /// <summary>
    /// instanziere ein Gruppen-Game-Object, leere Gruppe für spätere Zuordnungen
    /// Benutzung im Spiel bzw. Muster-Straßenspiel
    /// </summary>
    public void OnButtonGRNeuPressed()
    {
        // Interactive overload: no batch, no copy, zero offset.
        OnButtonGRNeuPressed(false, false, Vector3.zero);
    }
    /// <summary>
    /// Version für batch reacts on true
    /// </summary>
    /// <param name="batch"></param>
    /// <param name="bCopy"></param>
    /// <param name="pDiffCopy"></param>
    public void OnButtonGRNeuPressed(bool batch, bool bCopy, Vector3 pDiffCopy)
    {
        // Without an myEmptyGruppe template nothing happens, and the menu is not closed either.
        if (myEmptyGruppe == null)
        {
            return;
        }
        
        GameObject myObject = Instantiate(myEmptyGruppe);
        if (!batch)
        {
            UntermenueGruppenAuswahlAushaengen();
        }

        // The position is the Batch position plus pDiffCopy. Adding a finite offset to
        // negativeInfinity keeps it negativeInfinity, so the check still catches that case, and
        // the offset alone is then used as the position.
        Vector3 temp = myBatchScript.getPosition() + pDiffCopy;
        if (!temp.Equals(Vector3.negativeInfinity))
        {
            myObject.transform.position = temp;
        }
        else
        {
            myObject.transform.position = pDiffCopy;
        }
        
        // The Gruppen flags are set before SetActive(true), so they are in place on activation.
        Gruppen myGroup1 = myObject.GetComponent<Gruppen>();
        myGroup1.batch = batch;
        // 2023-10-31
        myGroup1.bCopy = bCopy;
        myObject.SetActive(true);
    }

    /// <summary>
    /// Blickobjekt auswählen - legt eine kurzfristige Gruppe an und findet raus auf welche Gruppe zugegriffen wird
    /// Benutzung im Spiel bzw. Muster-Straßenspiel
    /// - hier die einzelne Gruppe setzen
    /// - Menü löschen
    /// </summary>
    public void OnButtonGRAuswahlBlickPressed()
    {
        // Calls lookStop, then casts a ray from this object's position along its forward axis, up
        // to 10000 units, to pick the object in view.
        lookStop();
        bool bInGroup = false;
        // bAuswahlSelect is reset at the end of each call, so the raycast runs again on the next
        // press.
        if (!bAuswahlSelect)
        {
            RaycastHit hit;
            Ray ray = new Ray();
            if (myTransform == null)
            {
                myTransform = transform;
            }

            ray.origin = myTransform.position;
            ray.direction = myTransform.forward;
            if (Physics.Raycast(ray, out hit, 10000f))
            {
                // The selection is centred on the hit collider's transform with durchmesser 1 and
                // a new tag list. StartAuswaehlen2 decides whether the selection holds.
                myAuswahl.myPosition = hit.collider.transform.position;
                myAuswahl.durchmesser = 1;
                myListTag = new List<string>();
                // erstmal selektieren, unten evaluieren, ev. wieder freigeben
                myEmpty4 = hit.collider.gameObject;

                // 2023-09-13 
                // neu
                if (myAuswahl.StartAuswaehlen2(hit.collider.gameObject, myListTag))
                {
                    bAuswahlSelect = true;
                }
                else
                {
                    myInactiveScript.MessageBox("kein Objekt in Gruppe gefunden");
                    myAuswahl.AuswahlAufheben();
                }

                myEmpty4 = hit.collider.gameObject;
            }
            else
            {
                myInactiveScript.MessageBox("Kein Objekt in Gruppe gefunden!");
                myAuswahl.AuswahlAufheben();
            }
        }
        if (bAuswahlSelect)
        {
            Transform tEmpty = myEmpty4.transform;

            // Walks up the ancestors until the root or an object named InstObjekte. The first
            // ancestor whose name starts with Gruppe decides. The hit object itself is not
            // checked.
            while (tEmpty.parent != null && tEmpty.name != "InstObjekte")
            {
                tEmpty = tEmpty.parent;
                if (tEmpty.name.StartsWith("Gruppe"))
                {
                    bInGroup = true;
                    // If that group is already the active one, only a message is shown. bInGroup
                    // is still true, so the menu closes below.
                    if (tEmpty.name == myInactiveScript.GetActGruppe().name)
                    {
                        myInactiveScript.MessageBox("Objekt aus gleicher Gruppe (" + tEmpty.name + ") selektiert. Keine Gruppenänderung.");
                        break;
                    }
                    myInactiveScript.SetActGruppe(tEmpty.gameObject);
                    myInactiveScript.MessageBox("Auf Gruppe " + tEmpty.name + " umgeschaltet");
                    break;
                }
            }

            if (bInGroup)
            {
                // Selektion freigeben
                myAuswahl.AuswahlAufheben();
                // Gesamtmethode freigeben
                bAuswahlSelect = false;
                iInside = 2;
            }
            else
            {
                // The object has no Gruppe ancestor, so the selection is dropped and the menu
                // stays open.
                myInactiveScript.MessageBox("kein Objekt in einer Gruppe ausgewählt");
                myAuswahl.AuswahlAufheben();
            }
        }

        myEmpty4 = null;
        bAuswahlSelect = false;

        // fortsetzen runs on the active group, which is either the newly chosen one or the
        // unchanged current one.
        if (bInGroup)
        {
            // Fenster und Trigger auf Default setzen
            myInactiveScript.GetActGruppe().GetComponent<Gruppen>().fortsetzen();
            
            // auch hier Menü schließen
            UntermenueGruppenAuswahlAushaengen();
        }
    }

    /// <summary>
    /// Menü Gruppenauswahl - die Gruppen werden hier per ScrollView-Animation gelistet
    /// um hier zu wechseln
    /// Benutzung im Spiel bzw. Muster-Straßenspiel
    /// </summary>
    public void OnButtonGRAuswahlListPressed()
    {
        // Rebuilds the list on every press. Earlier clones are destroyed, then ListGruppe(true) is
        // called once and ListGruppe(false) repeatedly until it returns null, with one button per
        // returned group.
        GameObject myVorlage = myUntermenueGruppenAuswahl.transform
            .Find("VerschiebbarerBereich/ButtonGRList/Auswahlliste/ButtonLeer").gameObject;
        GameObject myListe = myUntermenueGruppenAuswahl.transform
            .Find("VerschiebbarerBereich/ButtonGRList/Auswahlliste").gameObject;
        
        myListe.SetActive(true);

        for (int iX = 1; iX < myListe.transform.childCount; iX++)
        {
            Button myButton = myListe.transform.GetChild(iX).gameObject.GetComponent<Button>();
            myButton.onClick.RemoveAllListeners();
            Destroy(myButton.gameObject);
        }

        GameObject tempGruppe = myInactiveScript.ListGruppe(true);
        // With no group, the template button stays visible and no clones are made.
        if (tempGruppe == null) // falls noch gar keine Gruppe vorhanden liste zumachen
        {
            myVorlage.SetActive(true);
            return;
        }

        // für J=0
        {
            // The template is hidden before cloning, so clones start inactive and are shown only
            // after their label and listener are set.
            myVorlage.SetActive(false);
            GameObject myNewButton1 = Instantiate(myVorlage);
            myNewButton1.transform.SetParent(myVorlage.transform.parent);
            myNewButton1.name = tempGruppe.name;
            
            Button myButton1 = myNewButton1.GetComponent<Button>();
            myButton1.interactable = true;
            // The first group's button passes index 0; the loop below continues from 1.
            myButton1.onClick.AddListener(() => OnButtonGRListXPressed(0));
            
            myNewButton1.transform.Find("Text").gameObject.GetComponent<Text>().text =
                tempGruppe.name;
            myNewButton1.SetActive(true);
        }

        int J = 1;
        while (tempGruppe != null)
        {
            tempGruppe = myInactiveScript.ListGruppe(false);
            if (tempGruppe == null)
            {
                break;
            }

            GameObject myNewButton = Instantiate(myVorlage);
            myNewButton.transform.SetParent(myVorlage.transform.parent);
            myNewButton.name = tempGruppe.name;
            Button myButton = myNewButton.GetComponent<Button>();
            myButton.interactable = true;
            
            // jLocal copies J for each iteration. Capturing J itself would make every listener use
            // its final value. Example: with three groups the buttons pass 0, 1 and 2.
            int jLocal = J;
            myButton.onClick.AddListener(() => OnButtonGRListXPressed(jLocal));

            myNewButton.transform.Find("Text").gameObject.GetComponent<Text>().text =
                tempGruppe.name;
            myNewButton.SetActive(true);
            J++;
        }
    }

    /// <summary>
    /// Gruppe aus der Auswahlliste aktivieren
    /// </summary>
    /// <param name="myIndex"></param>
    public void OnButtonGRListXPressed(int myIndex)
    {
        // Trigger setzen:
        GameObject tempGruppe = myInactiveScript.GetListGruppeInd(myIndex);
        // myIndex is the button's position in the list built above. It is passed to
        // GetListGruppeInd, and the returned group becomes active and gets fortsetzen before the
        // menu closes.
        myInactiveScript.SetActGruppe(tempGruppe);
        tempGruppe.GetComponent<Gruppen>().fortsetzen();
        
        UntermenueGruppenAuswahlAushaengen();
    }

    /// <summary>
    /// Menü schließen per Button
    /// Benutzung im Spiel bzw. Muster-Straßenspiel
    /// </summary>
    public void OnButtonGRSchliessenPressed()
    {
        // Trigger setzen:
        GameObject tempGruppe = myInactiveScript.GetActGruppe();
        // With no active group, only the menu closes. Otherwise the Batch step is ended with the
        // group's iD before the menu closes and EndGruppe runs.
        if (tempGruppe == null)
        {
            UntermenueGruppenAuswahlAushaengen();
            return;
        }
        iDscript myIDscript = tempGruppe.GetComponent<iDscript>();
        myBatchScript.endStep(myIDscript.iD);
        UntermenueGruppenAuswahlAushaengen();
        myInactiveScript.EndGruppe();
    }

    /// <summary>
    /// Menü Batch einhängen bzw. ausblenden
    /// Benutzung im Spiel bzw. Muster-Straßenspiel
    /// </summary>
    /// <param name="data"></param>
    public void OnButtonBatchPressed(BaseEventData data)
    {
        // The UI event overload ignores data and runs the non-batch toggle.
        OnButtonBatchPressed(false);
    }

    public void OnButtonBatchPressed(bool batch)
    {
        // A batch call forces bBatchmenue to false, disables MouseLook2 and sets menuAction, so it
        // always goes to the opening branch.
        if (batch)
        {
            bBatchmenue = false;
            
            myMouse = transform.GetComponentInChildren<MouseLook2>();
            myMouse.enabled = false;
            
            menuAction = true; // steuert welche Funktion abgefragt wird in FixedUpdate
        }
        
        if (!bBatchmenue)
        {
            // If MenueBatch is already enabled, nothing changes. Otherwise bBatchmenue takes the
            // result of BatchmenueEinhaengen, so a false result leaves the toggle off.
            if (myInactiveScript.isEnabled("MenueBatch")) return;
            bBatchmenue  = myInactiveScript.gameObject.GetComponent<Batch>().BatchmenueEinhaengen();
        }
        else
        {
            myInactiveScript.gameObject.GetComponent<Batch>().BatchmenueAushaengen();
            bBatchmenue = false;
        }
    }

    // 10.06.2024
    // Button TEst auslösen
    public void OnButtonTestPressed()
    {
        // Panel-Visual mit Test-Eintrag anzeigen
        if (bToggleFehler == false)
        {
            // bToggleFehler alternates: odd presses show MenueFehler, even presses hide it.
            myInactiveScript.GetObject("MenueFehler").SetActive(true);
            bToggleFehler = true;
            
            return;
        }
        
        myInactiveScript.GetObject("MenueFehler").SetActive(false);
        bToggleFehler = false;
    }
}
