/*
 * Mirrors the 3D rail layout in a scrollable 2D track-plan menu. World positions are taken
 * relative to posOri and scaled by 0.4; their x and z become the menu's x and y, then myPosKorr is
 * added. A coroutine moves loco and wagon markers once per second. A layer scheme slices the track
 * images by the height of their scene objects, so either one height band or all images are
 * visible. Each image child of myVBZiel links to its scene object through GO.myLinkGO, and layer
 * lookup, image search, selection highlighting and scrolling all walk that list. Selection keeps
 * the replaced sprite in mySpriteAlt so Select/Deselect can restore it, and the route-search entry
 * points check the chosen end track before seeding the search.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RasterObjekte;

public partial class Schienenabbild : MonoBehaviour
{
    /// <summary>
    /// Coroutine that moves every loco marker, and the wagon markers of its train, once per second.
    /// The loop ends one second after a pass that found no locos.
    /// </summary>
    private IEnumerator LokanzeigeAktualisieren()
    {   // Aktualisierung der Lokpositionen bei angezeigtem Schienenbilder- und LokMenu

        List<GameObject> Loks = new List<GameObject>();

        do
        {
            // ListLoks(true) returns the first loco and ListLoks(false) each next one until null.
            // The list is rebuilt from scratch on every pass, so added or removed locos are picked
            // up.
            Loks.Clear();
            GameObject myTMP1 = myInaktivScript.ListLoks(true);
            while (myTMP1 != null)
            {
                Loks.Add(myTMP1);
                myTMP1 = myInaktivScript.ListLoks(false);
            }


            // Markers are moved only while the track-plan menu is active. The loco list is still
            // rebuilt each pass, so the loop condition stays current.
            if (myMenueSchienensystem != null && myMenueSchienensystem.activeInHierarchy) // wegen Fehler nach Neustart Simulation!
            {
                Vector3 myMenueV;
                foreach (GameObject myLok in Loks)
                {
                    // Example: a loco at posOri + (10, 0, 5) gives (4, 0, 2), which is placed at
                    // local (4, 2, 0) + myPosKorr. The height y is dropped.
                    myMenueV = ((myLok.transform.position - posOri) * .4f);
                    if (myLok.GetComponent<Lok>().myLokMenue != null)
                    {
                        Transform myLokMenue = myLok.GetComponent<Lok>().myLokMenue.transform;
                        Transform myLokBild = myLokMenue.transform.Find("LokBild");

                        myLokMenue.localPosition = new Vector3(myMenueV.x, myMenueV.z, 0) + myPosKorr;
                        // The picture's z rotation is the negated yaw of the driving direction.
                        // For example, direction (1,0,0) has yaw 90 and gives -90 degrees on
                        // screen.
                        Quaternion newRotation = Quaternion.LookRotation(myLok.GetComponent<Lok>().direction, Vector3.up);
                        myLokBild.rotation = Quaternion.Euler(0, 0, -newRotation.eulerAngles.y);
                        // Side vector: direction (0,0,1) crossed with up gives (-1,0,0). LokNummer
                        // is then set in canvas space 20 units toward +x of the picture, while
                        // ZugNummer gets local position (-20,0,0) inside the menu.
                        Vector3 myLokRVektor = Vector3.Cross(myLok.GetComponent<Lok>().direction, Vector3.up).normalized;
                        Vector3 myMenueVektor = new Vector3(myLokRVektor.x, myLokRVektor.z, 0);

                        Transform myTransform3 = myLokMenue.transform.Find("LokNummer");
                        // The loco number may be a sibling of the menu instead of a child, hence
                        // the lookup in the parent.
                        if (myTransform3 == null)
                            myTransform3 = myLokMenue.transform.parent.Find("LokNummer");
                        myTransform3.position = myLokBild.position - 20 * myMenueVektor;

                        myLokMenue.Find("ZugNummer").localPosition = 20 * myMenueVektor;


                        // myZugDir is a shared field holding the loco's parent. Every child of it
                        // with a Wagen component is treated as a car of this train.
                        myZugDir = myLok.transform.parent;
                        for (int i = 0; i < myZugDir.childCount; i++)
                        {
                            Wagen myWagen = myZugDir.GetChild(i).GetComponent<Wagen>();
                            if (myWagen != null)
                            {
                                myMenueV = ((myWagen.transform.position - posOri) * 0.4f);
                                GameObject myWagenMenue = myWagen.myWagenMenue;
                                if (myWagenMenue != null)
                                {
                                    myWagenMenue.transform.localPosition = new Vector3(myMenueV.x, myMenueV.z, 0) + myPosKorr;
                                    GameObject myWagenBild = myWagenMenue.transform.Find("WagenBild").gameObject;
                                    // Cars use 90 minus their own yaw (yaw 0 gives 90 degrees),
                                    // unlike the loco picture, which uses the negated direction
                                    // yaw.
                                    myWagenBild.transform.rotation = Quaternion.Euler(0, 0, 90 - myWagen.transform.rotation.eulerAngles.y);
                                    // Each listed WagenStatus maps to its own colour. Any status
                                    // not listed falls back to white, the same as Mittelwagen.
                                    switch (myWagen.myStatus)
                                    {
                                        case WagenStatus.gestoert:
                                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.red;
                                            break;
                                        case WagenStatus.ersterWagenVorne:
                                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.blue;
                                            break;
                                        case WagenStatus.letzterWagenHinten:
                                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.green;
                                            break;
                                        case WagenStatus.Mittelwagen:
                                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.white;
                                            break;
                                        case WagenStatus.abgekuppelt:
                                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.yellow;
                                            break;
                                        default:
                                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.white;
                                            break;
                                    }

                                    Transform myTransform4 = myWagenMenue.transform.Find("WagenNummer");
                                    if (myTransform4 == null)
                                        myTransform4 = myWagenMenue.transform.parent.Find("WagenNummer");
                                    // The car number is offset along the loco's side vector, not
                                    // the car's own heading, so on curves it follows the loco's
                                    // orientation.
                                    myTransform4.position = myWagenBild.transform.position - 20 * myMenueVektor;
                                }
                            }
                        }
                    }

                }
            }
            yield return new WaitForSeconds(1);
        } while (Loks.Count > 0);
        // Reached only when a pass found no locos, after the final one-second wait.
        bLokanzeigeGestartet = false;

    }

    /// <summary>
    /// Redraws the car markers of one wagon group without going through a loco. Position, rotation
    /// and colour use the same mapping as the coroutine. Here each side vector comes from the car's
    /// own forward, and WagenNummer is placed in the menu's local space at -20 times that vector.
    /// </summary>
    public void AnzeigeWagengruppe(GameObject myWG)
    {
        for (int i = 0; i < myWG.transform.childCount; i++)
        { // Wagenbilder aktualisieren
            Wagen myWagen = myWG.transform.GetChild(i).GetComponent<Wagen>();
            if (myWagen != null)
            {
                Vector3 rVektor = Vector3.Cross(myWagen.transform.forward, Vector3.up).normalized;
                Vector3 myMenueVektor = new Vector3(rVektor.x, rVektor.z, 0);
                Vector3 myMenueV = ((myWagen.transform.position - posOri) * 0.4f);
                GameObject myWagenMenue = myWagen.myWagenMenue;
                if (myWagenMenue != null)
                {
                    myWagenMenue.transform.localPosition = new Vector3(myMenueV.x, myMenueV.z, 0) + myPosKorr;
                    GameObject myWagenBild = myWagenMenue.transform.Find("WagenBild").gameObject;
                    myWagenBild.transform.rotation = Quaternion.Euler(0, 0, 90 - myWagen.transform.rotation.eulerAngles.y);
                    switch (myWagen.myStatus)
                    {
                        case WagenStatus.gestoert:
                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.red;
                            break;
                        case WagenStatus.ersterWagenVorne:
                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.blue;
                            break;
                        case WagenStatus.letzterWagenHinten:
                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.green;
                            break;
                        case WagenStatus.Mittelwagen:
                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.white;
                            break;
                        case WagenStatus.abgekuppelt:
                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.yellow;
                            break;
                        default:
                            myWagenBild.GetComponent<UnityEngine.UI.Image>().color = Color.white;
                            break;
                    }

                    myWagenMenue.transform.Find("WagenNummer").localPosition = -20 * myMenueVektor;
                }
            }
        }// fertig Wagenbild

    }

    /// <summary>
    /// Derives the layer range from the heights of all linked scene objects. While myPosAnfang
    /// still holds -2147483647, the first y seen becomes the reference for all layer math.
    /// myLimOben and myLimUnten keep the running maximum and minimum.
    /// </summary>
    void ebenenInitialisieren()
    {
        if (myVBZiel == null)
            myVBZiel = transform.Find("MenueSchienensystem/VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich");

        for (int i = 0; i < myVBZiel.childCount; i++)
        {
            float myYY = myVBZiel.GetChild(i).GetComponent<GO>().myLinkGO.transform.position.y;
            if (myPosAnfang.Equals(-2147483647))
                myPosAnfang = myYY;
            if (myYY > myLimOben)
                myLimOben = myYY;
            if (myYY < myLimUnten)
                myLimUnten = myYY;
        }

        // Example with myPosAnfang 0, diffBasisY 1 and diffEbeneY 5: a top of 12 gives
        // floor((12-1-0-1)/5) = 2, and a bottom of -7 gives ceil((-7-1+0)/5) = -1, so 4 layers are
        // counted. Each bound is set only when its condition holds; otherwise the previous value
        // stays.
        if (myLimOben > myPosAnfang)
            iMaxEbene = Mathf.FloorToInt((myLimOben - diffBasisY - myPosAnfang - diffBasisY) / diffEbeneY);
        if (myLimUnten < 0)
            iMinEbene = Mathf.CeilToInt((myLimUnten - diffBasisY + myPosAnfang) / diffEbeneY);

        // If the buttons don't exist, the range is still computed but no UI is touched. This
        // method only enables buttons and never disables them.
        if (myButtonPlus == null) return;

        if (iMaxEbene > iAktuelleEbene)
        {
            myButtonPlus.interactable = true;
            myButtonAllesAufblenden.interactable = true;
        }
        if (iMinEbene < iAktuelleEbene)
        {
            myButtonMinus.interactable = true;
            myButtonAllesAufblenden.interactable = true;
        }

        // The total includes layer 0, so iMaxEbene - iMinEbene + 1 counts it.
        myTextZahlEbenen.text = (iMaxEbene - iMinEbene + 1).ToString();
    }


    /// <summary>
    /// Shows only the images whose linked y lies strictly inside the band of layer iEbene.
    /// Out-of-range numbers return without changing the current layer. myVBZiel is looked up, and
    /// the range computed, on first use.
    /// </summary>
    void ebeneAuswaehlen(int iEbene)
    {
        if (myVBZiel == null)
        {
            myVBZiel = transform.Find("MenueSchienensystem/VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich");
            ebenenInitialisieren();
        }
        int i;
        if (iEbene < iMinEbene || iEbene > iMaxEbene) return;

        // Band example with myPosAnfang 0, diffBasisY 1 and diffEbeneY 5: layer 0 is (-0.1, 6),
        // layer 1 is (4.9, 11) and layer -1 is (-6.1, 0). Neighbouring non-negative bands overlap
        // by diffBasisY + 0.1, so tracks just above a boundary appear in two layers.
        float myY1 = myPosAnfang - 0.1f;
        float myY2 = myPosAnfang + diffBasisY + diffEbeneY;
        if (iEbene < 0)
        {
            myY1 = myPosAnfang - diffBasisY - 0.1f;
            myY2 = myPosAnfang + diffEbeneY;
        }
        myY2 = myY2 + iEbene * diffEbeneY;
        myY1 = myY1 + iEbene * diffEbeneY;

        for (i = 0; i < myVBZiel.childCount; i++)
        {
            GameObject mySchieneBild = myVBZiel.GetChild(i).gameObject;
            float myYY = myVBZiel.GetChild(i).GetComponent<GO>().myLinkGO.transform.position.y;
            if (myYY > myY1 && myYY < myY2)
                mySchieneBild.SetActive(true);
            else
                mySchieneBild.SetActive(false);
        }


        iAktuelleEbene = iEbene;
        bAlleEbenenAusgewaehlt = false;
    }

    /// <summary>
    /// Shows every image and sets bAlleEbenenAusgewaehlt. While that flag is set,
    /// MenueAktualisieren and EbeneAktualisieren don't switch layers automatically.
    /// </summary>
    void ebeneAuswaehlenAlle()
    {
        if (myVBZiel == null)
        {
            myVBZiel = transform.Find("MenueSchienensystem/VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich");
            ebenenInitialisieren();
        }
        for (int i = 0; i < myVBZiel.childCount; i++)
        {
            GameObject mySchieneBild = myVBZiel.GetChild(i).gameObject;
            mySchieneBild.SetActive(true);
        }
        bAlleEbenenAusgewaehlt = true;
    }


    /// <summary>
    /// Maps a height to a layer number without changing the range, reusing the shared field
    /// myPosGr. Above the lower limit it returns the first i up to iMaxEbene with y &lt;
    /// (i+1)*diffEbeneY - 2*diffBasisY, and these thresholds don't include myPosAnfang. With
    /// diffBasisY 1 and diffEbeneY 5 the thresholds are 3, 8, 13, so y 6 is layer 1. A height past
    /// every threshold returns 0.
    /// </summary>
    int getEbene(float myPosY)
    {
        int iEbene = 0;
        if (myPosY > myPosAnfang - diffBasisY - diffBasisY)
        { // Ebene ist >=0
            myPosGr = diffEbeneY;
            for (int i = 0; i <= iMaxEbene; i++)
            {
                if (myPosY < myPosGr - diffBasisY - diffBasisY)
                {
                    iEbene = i;
                    break;
                }
                myPosGr += diffEbeneY;
            }
        }
        else if (myPosY < myPosAnfang)
        {
            // Below the reference, the first step i with y > -(|i|+1)*diffEbeneY - diffBasisY
            // gives layer i-1. With the same numbers, y -3 gives -1, and y -8 gives -2 only if
            // iMinEbene is at most -2. When nothing matches, the result is 0.
            myPosGr = -diffEbeneY;
            for (int i = 0; i > iMinEbene; i--)
            {
                if (myPosY > myPosGr - diffBasisY)
                {
                    iEbene = i - 1;
                    break;
                }
                myPosGr -= diffEbeneY;
            }

        }

        return iEbene;
    }

    /// <summary>
    /// Classifies a height like getEbene. It also sets the reference height on the first call and
    /// can widen the range by at most one layer per call.
    /// </summary>
    int ebeneTestenAnlegen(float myPosY)
    {
        int iEbene = 0;
        if (myPosAnfang.Equals(-2147483647))
            myPosAnfang = myPosY;

        if (myPosY > myPosAnfang - diffBasisY - diffBasisY)
        { // Ebene ist >=0
            // Example with diffBasisY 1, diffEbeneY 5 and iMaxEbene 1: y 12 gives floor(14/5) = 2,
            // so iMaxEbene becomes 2 and y falls in layer 2 (threshold 13). A far height such as y
            // 30 with iMaxEbene 0 only raises the maximum to 1, matches no threshold, and returns
            // 0.
            if (Mathf.Floor((myPosY + diffBasisY + diffBasisY) / diffEbeneY) > iMaxEbene)
                iMaxEbene++;
            myPosGr = diffEbeneY;
            for (int i = 0; i <= iMaxEbene; i++)
            {
                if (myPosY < myPosGr - diffBasisY - diffBasisY)
                {
                    iEbene = i;
                    break;
                }
                myPosGr += diffEbeneY;
            }
        }
        else if (myPosY < myPosAnfang)
        {
            // Growth downward tests floor(y/diffEbeneY) without diffBasisY. For example, y -7 with
            // diffEbeneY 5 gives -2, which lowers iMinEbene by one if it was above -2.
            if (Mathf.Floor(myPosY / diffEbeneY) < iMinEbene)
                iMinEbene--;
            myPosGr = -diffEbeneY;
            for (int i = 0; i > iMinEbene; i--)
            {
                if (myPosY > myPosGr - diffBasisY)
                {
                    iEbene = i - 1;
                    break;
                }
                myPosGr -= diffEbeneY;
            }

        }

        return iEbene;

    }

    /// <summary>
    /// Keeps a dragged menu on screen: the first child of the named child is pushed back whenever
    /// it crosses 20-pixel margins computed from its frame's anchored position and size.
    /// </summary>
    public void OnScrollMenue(string myName)
    {
        GameObject myMenueGO = transform.Find(myName).gameObject.transform.GetChild(0).gameObject;
        GameObject myRahmen = null;
        // If there is no direct "Rahmen" child, .gameObject throws. The empty catch leaves
        // myRahmen null, which selects the branch below.
        try
        {
            myRahmen = myMenueGO.transform.Find("Rahmen").gameObject;
            RectTransform myRahmenRT = myRahmen.GetComponent<RectTransform>();
            if (myMenueGO.transform.position.x < 20 - myRahmenRT.anchoredPosition.x)
                myMenueGO.transform.position = new Vector3(20 - myRahmenRT.anchoredPosition.x, myMenueGO.transform.position.y, myMenueGO.transform.position.z);
            if (myMenueGO.transform.position.x > Screen.width - 20 - myRahmenRT.anchoredPosition.x + myRahmenRT.rect.width)
                myMenueGO.transform.position = new Vector3(Screen.width - 20 - myRahmenRT.anchoredPosition.x + myRahmenRT.rect.width, myMenueGO.transform.position.y, myMenueGO.transform.position.z);
            if (myMenueGO.transform.position.y < 20 - myRahmenRT.rect.height - myRahmenRT.anchoredPosition.y)
                myMenueGO.transform.position = new Vector3(myMenueGO.transform.position.x, 20 - myRahmenRT.rect.height - myRahmenRT.anchoredPosition.y, myMenueGO.transform.position.z);
            if (myMenueGO.transform.position.y > Screen.height - 20 - myRahmenRT.anchoredPosition.y)
                myMenueGO.transform.position = new Vector3(myMenueGO.transform.position.x, Screen.height - 20 - myRahmenRT.anchoredPosition.y, myMenueGO.transform.position.z);

        }
        catch
        {
        }
        // Handles menus with a large and a small variant. The large frame is used when it is
        // active; otherwise the small frame is used, with bounds corrected by half the size
        // difference between menu and frame. For example, menu width 400 and frame width 200 give
        // xkorr 100. Missing frames here are not caught.
        if (myRahmen == null)
        {
            myRahmen = myMenueGO.transform.Find("MenueGross/Rahmen").gameObject;
            float xkorr = 0;
            float ykorr = 0;
            RectTransform myRahmenRT = null;
            if (!myRahmen.activeInHierarchy)
            {
                myRahmen = myMenueGO.transform.Find("MenueKlein/Rahmen").gameObject;
                RectTransform myMenue = myMenueGO.GetComponent<RectTransform>();
                myRahmenRT = myRahmen.GetComponent<RectTransform>();
                xkorr = (myMenue.rect.width - myRahmenRT.rect.width) / 2;
                ykorr = (myMenue.rect.height - myRahmenRT.rect.height) / 2;

            }
            myRahmenRT = myRahmen.GetComponent<RectTransform>();
            if (myMenueGO.transform.position.x < 20 - myRahmenRT.rect.width + myRahmenRT.anchoredPosition.x + xkorr)
                myMenueGO.transform.position = new Vector3(20 - myRahmenRT.rect.width + myRahmenRT.anchoredPosition.x + xkorr, myMenueGO.transform.position.y, myMenueGO.transform.position.z);
            if (myMenueGO.transform.position.x > Screen.width - 20 + myRahmenRT.rect.width - myRahmenRT.anchoredPosition.x + xkorr)
                myMenueGO.transform.position = new Vector3(Screen.width - 20 + myRahmenRT.rect.width - myRahmenRT.anchoredPosition.x + xkorr, myMenueGO.transform.position.y, myMenueGO.transform.position.z);
            if (myMenueGO.transform.position.y < 20 - myRahmenRT.rect.height + myRahmenRT.anchoredPosition.y + ykorr)
                myMenueGO.transform.position = new Vector3(myMenueGO.transform.position.x, 20 - myRahmenRT.rect.height + myRahmenRT.anchoredPosition.y + ykorr, myMenueGO.transform.position.z);
            if (myMenueGO.transform.position.y > Screen.height - 20 + myRahmenRT.rect.height - myRahmenRT.anchoredPosition.y + ykorr)
                myMenueGO.transform.position = new Vector3(myMenueGO.transform.position.x, Screen.height - 20 + myRahmenRT.rect.height - myRahmenRT.anchoredPosition.y + ykorr, myMenueGO.transform.position.z);
        }

    }

    /// <summary>
    /// Brings a track image into view. Unless all layers are shown, it first switches to the layer
    /// of the linked scene object so the image isn't hidden; a layer outside the range is ignored
    /// by ebeneAuswaehlen. It then scrolls by setting the content's anchoredPosition to the negated
    /// anchoredPosition of the image.
    /// </summary>
    public void MenueAktualisieren(GameObject mySchieneBildFocus)
    {                                  // S1) Bild anzeigen und verschieben, wenn nicht sichtbar

        if (verschiebbarerBereich == null)
        {
            verschiebbarerBereich = transform.Find("MenueSchienensystem/VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich").gameObject;
            verschiebbarerBereichRect = verschiebbarerBereich.GetComponent<RectTransform>();
        }
        GameObject mySchieneGeo = mySchieneBildFocus.GetComponent<GO>().myLinkGO;
        if (!bAlleEbenenAusgewaehlt) // Ebene automatisch in Vorschau wechseln, wenn Bild sonst leer
        {
            int iEbene = getEbene(mySchieneGeo.transform.position.y);
            ebeneAuswaehlen(iEbene);

        }

        verschiebbarerBereichRect.anchoredPosition = -mySchieneBildFocus.GetComponent<RectTransform>().anchoredPosition;

    }

    /// <summary>
    /// Takes a scene track rather than an image. It registers the track's height with
    /// ebeneTestenAnlegen, which may extend the range, and follows the track to its layer unless
    /// all layers are shown.
    /// </summary>
    public void EbeneAktualisieren(GameObject mySchiene)
    {

        if (verschiebbarerBereich == null)
        {
            verschiebbarerBereich = transform.Find("MenueSchienensystem/VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich").gameObject;
            verschiebbarerBereichRect = verschiebbarerBereich.GetComponent<RectTransform>();
        }
        int iEbene = ebeneTestenAnlegen(mySchiene.transform.position.y);
        if (iEbene != iAktuelleEbene && !bAlleEbenenAusgewaehlt) // Ebene automatisch in Vorschau wechseln
            ebeneAuswaehlen(iEbene);

    }

    /// <summary>
    /// Linear search for the image whose GO.myLinkGO is myGame. Returns null when myVBZiel has not
    /// been looked up yet or no image matches.
    /// </summary>
    public GameObject getBild(GameObject myGame)
    {
        GameObject myOutObject = null;
        if (myVBZiel != null)
        {
            for (int i = 0; i < myVBZiel.transform.childCount; i++)
            {
                Transform myTransform = myVBZiel.GetChild(i);
                if (myVBZiel.GetChild(i).GetComponent<GO>().myLinkGO == myGame)
                {
                    myOutObject = myTransform.gameObject;
                    break;
                }
            }
        }
        return myOutObject;
    }

    /// <summary>
    /// Same search, but returns the matched image's "Fahrweg" child. A match without that child
    /// throws.
    /// </summary>
    public GameObject getBildFahrweg(GameObject myGame)
    {
        GameObject myOutObject = null;
        if (myVBZiel != null)
        {
            for (int i = 0; i < myVBZiel.transform.childCount; i++)
            {
                Transform myTransform = myVBZiel.GetChild(i);
                if (myVBZiel.GetChild(i).GetComponent<GO>().myLinkGO == myGame)
                {

                    myOutObject = myTransform.transform.Find("Fahrweg").gameObject;
                    break;
                }
            }
        }
        return myOutObject;
    }

    /// <summary>
    /// Highlights the image of myGame. It first writes back the sprites saved in
    /// myBildSpeicherListAct, matched by track name + "Bild", and the previous selection's sprite.
    /// Because of that order, mySpriteAlt captures the original sprite even when the same image is
    /// selected twice.
    /// </summary>
    public void SelectBild(GameObject myGame)
    {
        if (myMenueSchienensystem == null)
            return;
        if (myBildSpeicherListAct != null)
        {
            // Loops over the block's track count, so myBildSpeicherListAct must hold at least that
            // many entries, in the same order as myBlockSchienen.
            for (int i = 0; i < myBlockAct.myBlockSchienen.Count; i++)
            {
                for (int j = 0; j < myVBZiel.childCount; j++)
                {
                    if (myVBZiel.GetChild(j).name == myBildSpeicherListAct[i].mySchiene.name + "Bild")
                    {
                        if (myBildSpeicherListAct[i].mySprite != null)
                            myVBZiel.GetChild(j).GetComponent<UnityEngine.UI.Image>().sprite = myBildSpeicherListAct[i].mySprite;
                        break;
                    }
                }
            }
            myBildSpeicherListAct.Clear();
            myBildSpeicherListAct = null;
        }

        if (mySpriteAlt != null)
            myBildAlt.GetComponent<UnityEngine.UI.Image>().sprite = mySpriteAlt;
        myTextBlocknummerVorne.text = "";
        myTextBlocknummerHinten.text = "";

        UnityEngine.UI.Image aBildAlt;
        myBildAlt = getBild(myGame);
        Bilderauswahl myBilderg;
        // The red variant comes from the Bilderauswahl on the list entry whose name equals the
        // image's myBildName. If getBild returns null, or no entry matches, this line throws.
        myBilderg = myBilderliste.Find(x => x.name == myBildAlt.GetComponent<GO>().myBildName).GetComponent<Bilderauswahl>();
        aBildAlt = myBildAlt.GetComponent<UnityEngine.UI.Image>();          // Referenzen holen
        mySpriteAlt = aBildAlt.sprite;                                    // alten Status merken
        aBildAlt.sprite = myBilderg.BildRot;                               // und als angewaehlt anzeigen
        // 1 marks that an image is selected; DeselectBild sets it back to 0.
        iClickCounter = 1;
        myTextBlocknummerVorne.text = "";
        myTextBlocknummerHinten.text = "";

        MenueAktualisieren(myBildAlt);              // Bild angewaehlt, verschieben und anzeigen
    }

    /// <summary>
    /// Reverses SelectBild: it restores the saved block sprites and the selected image's sprite.
    /// Clearing mySpriteAlt stops the next SelectBild from writing that sprite back again. With
    /// nothing selected, only the block sprites are restored.
    /// </summary>
    public void DeselectBild(GameObject myGame)
    {
        if (myMenueSchienensystem == null)
            return;
        if (myBildSpeicherListAct != null)
        {
            for (int i = 0; i < myBlockAct.myBlockSchienen.Count; i++)
            {
                for (int j = 0; j < myVBZiel.childCount; j++)
                {
                    if (myVBZiel.GetChild(j).name == myBildSpeicherListAct[i].mySchiene.name + "Bild")
                    {
                        if (myBildSpeicherListAct[i].mySprite != null)
                            myVBZiel.GetChild(j).GetComponent<UnityEngine.UI.Image>().sprite = myBildSpeicherListAct[i].mySprite;
                        break;
                    }
                }
            }
            myBildSpeicherListAct.Clear();
            myBildSpeicherListAct = null;
        }

        if (mySpriteAlt != null)
        {
            myBildAlt.GetComponent<UnityEngine.UI.Image>().sprite = mySpriteAlt;
            myTextBlocknummerVorne.text = "";
            myTextBlocknummerHinten.text = "";
            mySpriteAlt = null;
            iClickCounter = 0;
        }
    }

    /// <summary>
    /// Returns the Block on child "Block"+i under "Bloecke"; for example, i 7 looks up "Block7".
    /// Returns null if that child is missing. The "Bloecke" transform is looked up once and cached.
    /// </summary>
    public Block getBlock(int i)
    {
        Block myOutpBlock = null;
        if (myBloeckeDir == null)
            myBloeckeDir = transform.Find("Bloecke");
        Transform myBild = myBloeckeDir.Find("Block" + i.ToString());
        if (myBild != null)
            myOutpBlock = myBild.GetComponent<Block>();

        return myOutpBlock;
    }

    /// <summary>
    /// Checks the end track against mySchieneAnfang, which must be set beforehand, and then starts
    /// the search. The reservation checks (a nonzero iFahrwegnummer on the end block or end track)
    /// are skipped while a loco is selected, singly or in batch mode. A different end block that is
    /// occupied is always refused. Each failure shows a message and returns false.
    /// </summary>
    public bool FahrwegSuchen(Schiene mySchieneEndeU)
    {
        mySchieneEnde = mySchieneEndeU;
        Block myEndeBlockScript = mySchieneEnde.myBlock.GetComponent<Block>();
        if (myEndeBlockScript.iFahrwegnummer != 0 && !bLokAusgewaehlt && !bLokAusgewaehltBatch)
        {
            myInaktivScript.MessageBox("Unerreichbare Endeschiene gewählt (Block für Fahrweg reserviert)");
            return false;
        }
        if (mySchieneEnde.iFahrwegnummer != 0 && !bLokAusgewaehlt && !bLokAusgewaehltBatch)
        {
            myInaktivScript.MessageBox("Unerreichbare Endeschiene gewählt (Schiene für Fahrweg reserviert)");
            return false;
        }

        if (myEndeBlockScript != mySchieneAnfang.myBlock.GetComponent<Block>())
        {

            if (myEndeBlockScript.GetBelegtVorwaerts() || myEndeBlockScript.GetBelegtRueckwaerts() || myEndeBlockScript.fahrzeugliste.Count != 0)
            {
                myInaktivScript.MessageBox("Unerreichbare Endeschiene gewählt (Block belegt)");
                return false;
            }
        }
        // Occupancy is tested only for a different block, so a start and end in the same block
        // reach this abort with its own message.
        if (mySchieneAnfang.myBlock == mySchieneEnde.myBlock)
        {
            myInaktivScript.MessageBox("Anfang und Ende Fahrweg liegen in einem Block. Abbruch");
            return false;
        }
        if (mySchieneAnfang.GetComponent<Weiche>() != null)
        {
            myInaktivScript.MessageBox("Anfangsschiene = Weiche. Abbruch");
            return false;
        }
        if (myFahrwegListe == null)
            myFahrwegListe = new List<FahrwegEintrag>();
        // The start track gets search number 1, and SuchnummerEintragen numbers outward from 2
        // using a one-element frontier. myBloeckeFahrweg is replaced so that blocks from an
        // earlier search don't carry over. myFahrwegListe is only created if missing, so its
        // existing entries are kept.
        mySchieneAnfang.mySuchNummer = 1;
        List<Schiene> myA = new List<Schiene>();
        myA.Add(mySchieneAnfang);
        bool bret;
        myBloeckeFahrweg = new List<Block>();
        bret = SuchnummerEintragen(2, myA, null);
        if (!bret)
            myInaktivScript.MessageBox("Keinen Fahrweg gefunden");
        return bret;
    }
    /// <summary>
    /// Continues a route from mySchieneAnfangFortsetzen, which must be set beforehand, to the given
    /// track. None of FahrwegSuchen's reservation, occupancy, same-block or switch checks run here.
    /// Numbering and the block-list reset work the same way.
    /// </summary>
    public bool FahrwegSuchenFortsetzen(Schiene mySchieneEndeU)
    {
        mySchieneEndeFortsetzen = mySchieneEndeU;
        Block myEndeBlockScript = mySchieneEndeFortsetzen.myBlock.GetComponent<Block>();
        if (myFahrwegListe == null)
            myFahrwegListe = new List<FahrwegEintrag>();
        mySchieneAnfangFortsetzen.mySuchNummer = 1;
        List<Schiene> myA = new List<Schiene>();
        myA.Add(mySchieneAnfangFortsetzen);
        bool bret;
        myBloeckeFahrweg = new List<Block>();
        bret = SuchnummerEintragenFortsetzen(2, myA, null);
        if (!bret)
            myInaktivScript.MessageBox("Keinen Fahrweg gefunden");
        return bret;
    }
}
