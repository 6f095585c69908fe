/*
 * Drives an on-screen info panel that each frame shows one of three views: the cursor's position
 * and orientation, the selected object's position and height span, or graphics and simulation
 * figures. Which view appears depends on which toggle is on. Start resolves every Text, Toggle and
 * group object by fixed child paths below this object. It also finds the scene object holding
 * Inaktiv and Flusssteuerung, and the cursor under the object Inaktiv returns for
 * "Stillstandskamera". Update reads the selected object and its flag from the DalvoZo component,
 * writes the name label, then picks a view and shows or hides groups to match, and finishes with
 * the current group name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Positionsanzeige : MonoBehaviour
{
    private Text wertX;
    private Text wertY;
    /// <summary>
    /// Upper and lower height of the selected object, filled only in object view; wertY belongs to
    /// the camera view instead.
    /// </summary>
    private Text wertYo;
    private Text wertYu;
    private Text wertZ;
    private Text wertRichtung;
    private Text wertNeigung;
    private Text nameGruppe;

    /// <summary>
    /// Child named Cursor under the object Inaktiv returns for Stillstandskamera; the camera view
    /// reads its position and rotation.
    /// </summary>
    private GameObject myCursor;
    private Inaktiv myInactiveScript;
    private Flusssteuerung myFlusssteuerung;
    private DalvoZo myStillstandsScript;

    /// <summary>
    /// Panel groups switched per view; myGruppeKamera and myGruppeObjekt sit under myGruppeY, so
    /// hiding myGruppeY also hides them.
    /// </summary>
    private GameObject myGruppeKamera;
    private GameObject myGruppeObjekt;
    private GameObject myGruppeNeigung;
    private GameObject myGruppeAnzeige;
    private GameObject myGruppeX;
    private GameObject myGruppeY;
    private GameObject myGruppeZ;
    private GameObject myGruppeRichtung;
    private GameObject myGruppeQuality;

    private Toggle myToggleKamera;
    private Toggle myToggleQuality;

    /// <summary>
    /// The toggle's label and the tooltip text below it; Update always gives both the same text and
    /// colour.
    /// </summary>
    private Text myNameSelektiertesObjekt;
    private Text textObjektname;

    private Text myWertQuality;
    private Text myWertSichtweite;
    private Text myWertRigidbodies;
    private Text myWertKugeln;

    /// <summary>
    /// Both refreshed from myStillstandsScript at the start of every Update; a null lookObject
    /// means nothing is selected.
    /// </summary>
    private GameObject lookObject;
    private bool bUntenSelektiert;

    // Use this for initialization
    void Start ()
    {
        GameObject myObject1;
        GameObject myObject2;
        GameObject myObject3;
        GameObject myObject;

        // Each path must exist under this object, otherwise .gameObject on the null Find result
        // throws and the rest of Start does not run.
        myObject = gameObject.transform.Find("GruppeAuswahl/ToggleKamera").gameObject;
        myToggleKamera = (Toggle)myObject.GetComponent("Toggle");
        myObject = gameObject.transform.Find("GruppeAuswahl/ToggleQuality").gameObject;
        myToggleQuality = (Toggle)myObject.GetComponent("Toggle");
        myObject = gameObject.transform.Find("GruppeAuswahl/ToggleObjekt/Label").gameObject;
        myNameSelektiertesObjekt = (Text)myObject.GetComponent("Text");

        myObject = gameObject.transform.Find("GruppeX/WertX").gameObject;
        wertX = (Text)myObject.GetComponent("Text");
        myObject1 = gameObject.transform.Find("GruppeY/Kamera/WertY").gameObject;
        wertY = (Text)myObject1.GetComponent("Text");
        myObject2 = gameObject.transform.Find("GruppeY/Objekt/WertYo").gameObject;
        wertYo = (Text)myObject2.GetComponent("Text");
        myObject3 = gameObject.transform.Find("GruppeY/Objekt/WertYu").gameObject;
        wertYu = (Text)myObject3.GetComponent("Text");
        myObject = gameObject.transform.Find("GruppeZ/WertZ").gameObject;
        wertZ = (Text)myObject.GetComponent("Text");
        myObject = gameObject.transform.Find("GruppeRichtung/WertRichtung").gameObject;
        wertRichtung = (Text)myObject.GetComponent("Text");
        myObject = gameObject.transform.Find("GruppeNeigung/WertNeigung").gameObject;
        wertNeigung = (Text)myObject.GetComponent("Text");
        myObject = gameObject.transform.Find("Gruppenanzeige/NameGruppe").gameObject;
        nameGruppe = (Text)myObject.GetComponent("Text");

        myObject = gameObject.transform.Find("GruppeAuswahl/ToggleObjekt/Label/TooltipName/Text").gameObject;
        textObjektname = (Text)myObject.GetComponent("Text");

        myObject = gameObject.transform.Find("GruppeQuality/WertQuality").gameObject;
        myWertQuality = (Text)myObject.GetComponent("Text");
        myObject = gameObject.transform.Find("GruppeQuality/WertSichtweite").gameObject;
        myWertSichtweite = (Text)myObject.GetComponent("Text");
        myObject = gameObject.transform.Find("GruppeQuality/WertRigidbodies").gameObject;
        myWertRigidbodies = (Text)myObject.GetComponent("Text");
        myObject = gameObject.transform.Find("GruppeQuality/WertKugeln").gameObject;
        myWertKugeln = (Text)myObject.GetComponent("Text");

        myGruppeKamera = gameObject.transform.Find("GruppeY/Kamera").gameObject;
        myGruppeObjekt = gameObject.transform.Find("GruppeY/Objekt").gameObject;
        myGruppeNeigung = gameObject.transform.Find("GruppeNeigung").gameObject;
        myGruppeAnzeige = gameObject.transform.Find("Gruppenanzeige").gameObject;
        myGruppeX = gameObject.transform.Find("GruppeX").gameObject;
        myGruppeY = gameObject.transform.Find("GruppeY").gameObject;
        myGruppeZ = gameObject.transform.Find("GruppeZ").gameObject;
        myGruppeRichtung = gameObject.transform.Find("GruppeRichtung").gameObject;
        myGruppeQuality = gameObject.transform.Find("GruppeQuality").gameObject;

        // Scene-wide lookup by name; the found object must carry both Inaktiv and Flusssteuerung.
        myObject = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = (Inaktiv)myObject.GetComponent("Inaktiv");
        myFlusssteuerung = (Flusssteuerung)myObject.GetComponent("Flusssteuerung");

        // Needs myInactiveScript assigned just above; the cursor is then searched among the
        // children of the returned object.
        myObject = myInactiveScript.GetObject("Stillstandskamera");
        myStillstandsScript = (DalvoZo)myObject.GetComponent("DalvoZo");

        myObject = myObject.transform.Find("Cursor").gameObject;
        myCursor = myObject;

        // Placement is computed from the screen size once in Start, so a later resolution change
        // does not move the panel.
        RectTransform MyRectTransform = gameObject.GetComponent<RectTransform>();
        MyRectTransform.anchoredPosition3D = new Vector3(Screen.width - 54, (-Screen.height + 84), 0); //align itself;
    }

    void Update ()
    {
        lookObject = myStillstandsScript.getLookObj();
        bUntenSelektiert = myStillstandsScript.getUntenSelektiert();
        // Sets the name for every view; object view may later overwrite it with a parent's name
        // for some tagged objects.
        if(lookObject != null)
        {
            myNameSelektiertesObjekt.text = lookObject.name;
            textObjektname.text = lookObject.name;
            if (bUntenSelektiert)
            {
                // Red marks selections for which getUntenSelektiert reported true; otherwise the
                // name is black.
                textObjektname.color = Color.red;
                myNameSelektiertesObjekt.color = Color.red;
            }
            else
            {
                textObjektname.color = Color.black;
                myNameSelektiertesObjekt.color = Color.black;
            }
        }
        else
        {
            myNameSelektiertesObjekt.text = "nichts";
            textObjektname.text = "nichts selektiert";
            textObjektname.color = Color.black;
            myNameSelektiertesObjekt.color = Color.black;
        }

        // Camera view wins when both toggles are on because it is tested first; with neither on,
        // the panel falls through to object view.
        if(myToggleKamera.isOn)
        {
            myGruppeKamera.SetActive(true);
            myGruppeObjekt.SetActive(false);
            myGruppeNeigung.SetActive(true);
            myGruppeAnzeige.SetActive(true);
            myGruppeX.SetActive(true);
            myGruppeY.SetActive(true);
            myGruppeZ.SetActive(true);
            myGruppeRichtung.SetActive(true);
            myGruppeQuality.SetActive(false);
            // Wraps the magnitude at 20000 and truncates toward zero (C# float % keeps the
            // dividend's sign): x = 20123.7 gives 123.7 - 0.7 = 123, x = -5.3 gives -5.3 - (-0.3)
            // = -5.
            wertX.text = String.Format("{0}", (myCursor.transform.position.x % 20000) - (myCursor.transform.position.x % 1));
            wertY.text = String.Format("{0}", (myCursor.transform.position.y % 20000) - (myCursor.transform.position.y % 1));
            wertZ.text = String.Format("{0}", (myCursor.transform.position.z % 20000) - (myCursor.transform.position.z % 1));

            float f1;
            // f1 is the 0..180 degree angle between the horizontal part of forward and world +Z;
            // the dot test below picks the side, giving a 0..360 heading clockwise from above. Yaw
            // 90 gives f1 90, dot -1, shown 90; yaw 270 gives f1 90, dot +1, shown 270. Facing
            // exactly +Z gives dot 0 and shows 360.
            f1 = Vector3.Angle(new Vector3(myCursor.transform.forward.x, 0, myCursor.transform.forward.z), Vector3.forward);
            // Both branches show whole degrees; the else branch adds the fraction back, so f1 =
            // 90.4 shows 360 - 90.4 + 0.4 = 270.
            if(Vector3.Dot(myCursor.transform.right, Vector3.forward) < 0)
                wertRichtung.text = String.Format("{0}", (f1 % 1000) - (f1 % 1));
            else
                wertRichtung.text = String.Format("{0}", (360-(f1 % 1000)) + (f1 % 1));

            float f2;
            // f2 is the angle from straight down, so subtracting 90 gives pitch: level shows 0,
            // straight down -90, straight up 90; f2 = 30.6 shows 30 - 90 = -60.
            f2 = Vector3.Angle(myCursor.transform.forward, -Vector3.up);
            wertNeigung.text = String.Format("{0}", (f2 % 1000) - (f2 % 1) - 90.0f);
        }
        else if (myToggleQuality.isOn)
        {
            // myGruppeKamera and myGruppeObjekt keep their previous state here but stay hidden,
            // because their parent myGruppeY is switched off.
            myGruppeNeigung.SetActive(false);
            myGruppeAnzeige.SetActive(false);
            myGruppeX.SetActive(false);
            myGruppeY.SetActive(false);
            myGruppeZ.SetActive(false);
            myGruppeRichtung.SetActive(false);
            myGruppeQuality.SetActive(true);
            // Name of the active quality level, indexed by GetQualityLevel into
            // QualitySettings.names.
            myWertQuality.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
            myWertSichtweite.text = myInactiveScript.getCam().farClipPlane.ToString();
            myWertRigidbodies.text = myFlusssteuerung.numRigidbodies.ToString();
            myWertKugeln.text = myFlusssteuerung.iKugelzahlMax.ToString();
        }
        else
        {
            myGruppeKamera.SetActive(false);
            myGruppeObjekt.SetActive(true);
            myGruppeNeigung.SetActive(false);
            myGruppeAnzeige.SetActive(true);
            myGruppeX.SetActive(true);
            myGruppeY.SetActive(true);
            myGruppeZ.SetActive(true);
            myGruppeRichtung.SetActive(true);
            myGruppeQuality.SetActive(false);
            // Cleared first so the fields stay blank when nothing is selected; wertY is left alone
            // since its Kamera group is hidden in this view.
            wertX.text = "";
            wertZ.text = "";
            wertYo.text = "";
            wertYu.text = "";
            wertRichtung.text = "";
            if (lookObject != null)
            {
                wertX.text = String.Format("{0}", (lookObject.transform.position.x % 20000) - (lookObject.transform.position.x % 1));
                // f1 is the top and f2 the bottom height, both starting at the pivot height plus
                // 0.1; the first matching component below decides the span. For a Bauplatte at y =
                // 5 with thickness 1, f1 = 5.6 and f2 = 4.6, shown as 5 and 4.
                float f1 = lookObject.transform.position.y + 0.1f;
                float f2 = lookObject.transform.position.y + 0.1f;
                RasterObjekte.Bauplatte platte = lookObject.GetComponent<RasterObjekte.Bauplatte>();
                if (platte != null)
                {
                    f1 += platte.thickness / 2.0f;
                    f2 -= platte.thickness / 2.0f;
                }
                else
                {
                    RasterObjekte.Wuerfel2 wuerfel = lookObject.GetComponent<RasterObjekte.Wuerfel2>();
                    if (wuerfel != null)
                    {
                        f1 += wuerfel.myWuerfelInfo.fRaster / 2.0f;
                        f2 -= wuerfel.myWuerfelInfo.fRaster / 2.0f;
                    }
                    else
                    {
                        // Pflanze: the bottom drops by yKorr and the top is the bottom plus hoehe;
                        // at y = 2 with yKorr 0.6 and hoehe 3, f2 = 1.5 and f1 = 4.5, shown as 1
                        // and 4.
                        Pflanze pflanze = lookObject.GetComponent<Pflanze>();
                        if (pflanze != null)
                        {
                            f2 -= pflanze.yKorr;
                            f1 = f2 + pflanze.hoehe;
                        }
                        else
                        {
                            // Reached only when none of Bauplatte, Wuerfel2 or Pflanze is present.
                            // Kugelgenerator and Lampe tags add the grandparent's hoehe to the top
                            // and show the grandparent's name, while Signal shows the parent's
                            // name with no height change. transform.parent is read before any null
                            // check, so those parents must exist.
                            switch (lookObject.tag)
                            {
                                case "Kugelgenerator":
                                    Kugelgenerator KGenParent = lookObject.transform.parent.parent.GetComponent<Kugelgenerator>();
                                    if (KGenParent != null)
                                    {
                                        f1 += KGenParent.hoehe;
                                        myNameSelektiertesObjekt.text = lookObject.transform.parent.parent.name;
                                        textObjektname.text = lookObject.transform.parent.parent.name;
                                        // Colour is set again because the label text was just
                                        // rewritten from the parent.
                                        if(bUntenSelektiert)
                                        {
                                            textObjektname.color = Color.red;
                                            myNameSelektiertesObjekt.color = Color.red;
                                        }
                                        else
                                        {
                                            textObjektname.color = Color.black;
                                            myNameSelektiertesObjekt.color = Color.black;
                                        }
                                    }
                                    break;
                                case "Lampe":
                                    Lampe LampParent = lookObject.transform.parent.parent.GetComponent<Lampe>();
                                    if (LampParent != null)
                                    {
                                        f1 += LampParent.hoehe;
                                        myNameSelektiertesObjekt.text = lookObject.transform.parent.parent.name;
                                        textObjektname.text = lookObject.transform.parent.parent.name;
                                        if (bUntenSelektiert)
                                        {
                                            textObjektname.color = Color.red;
                                            myNameSelektiertesObjekt.color = Color.red;
                                        }
                                        else
                                        {
                                            textObjektname.color = Color.black;
                                            myNameSelektiertesObjekt.color = Color.black;
                                        }
                                    }
                                    break;
                                case "Signal":
                                    Signal SignalParent = lookObject.transform.parent.GetComponent<Signal>();
                                    if (SignalParent != null)
                                    {
                                        myNameSelektiertesObjekt.text = lookObject.transform.parent.name;
                                        textObjektname.text = lookObject.transform.parent.name;
                                        if (bUntenSelektiert)
                                        {
                                            textObjektname.color = Color.red;
                                            myNameSelektiertesObjekt.color = Color.red;
                                        }
                                        else
                                        {
                                            textObjektname.color = Color.black;
                                            myNameSelektiertesObjekt.color = Color.black;
                                        }
                                    }
                                    break;
                            }
                            // Runs after the switch for every object that reaches this branch.
                            // Wand makes top equal bottom, dropping any height added above, and
                            // otherwise Haus sets the top to the bottom plus hoehe.
                            if (lookObject.GetComponent<Wand>() != null)
                                f1 = f2;
                            else
                            {
                                Haus Haus = lookObject.GetComponent<Haus>();
                                if(Haus != null)
                                { 
                                    f1 = f2 + Haus.hoehe;
                                }
                            }
                        }
                    }
                }
                // Same wrap-and-truncate as the cursor coordinates, applied to both heights.
                wertYo.text = String.Format("{0}", (f1 % 20000) - (f1 % 1));
                wertYu.text = String.Format("{0}", (f2 % 20000) - (f2 % 1));

                wertZ.text = String.Format("{0}", (lookObject.transform.position.z % 20000) - (lookObject.transform.position.z % 1));
                float f3;
                // Same heading computation and whole-degree display as the camera view, on the
                // selected object's own axes.
                f3 = Vector3.Angle(new Vector3(lookObject.transform.forward.x, 0, lookObject.transform.forward.z), Vector3.forward);
                if (Vector3.Dot(lookObject.transform.right, Vector3.forward) < 0)
                    wertRichtung.text = String.Format("{0}", (f3 % 1000) - (f3 % 1));
                else
                    wertRichtung.text = String.Format("{0}", (360 - (f3 % 1000)) + (f3 % 1));
            }
        }
        // Runs in every view; shows keine when Inaktiv reports no active group.
        GameObject myGruppe = myInactiveScript.GetActGruppe();
        if (myGruppe == null)
            nameGruppe.text = "keine";
        else
            nameGruppe.text = myGruppe.name;
    }
}
