/*
 * Computes and stores the geometry of a rail piece being laid, and handles the buttons that end a
 * laying session. datenEintragen works out the free end, a switch's third end and the end angles
 * of myScript2 from its known end, the transform of mySchiene2 and laengeSchiene. The field
 * oRueckwaerts chooses which end is known, and winkelLast set there is later read by
 * MachFuellzylinder. passts tests whether a given end point and angle meet the open end of
 * myScript2, and for a geradeV piece it can stretch that piece through correctLaenge so it reaches
 * the point. eintragenUebersicht places and turns an image of the piece in the scrollable
 * overview, and the three button handlers set iSchienenGelegt to 1, 2 or 3 and then keep, delete
 * or finalize the pieces.
 */
#undef DEBUGX
using System;
using UnityEngine;


namespace RasterObjekte
{
    public partial class SchieneEmpty : MonoBehaviour
    {

        /// <summary>
        /// The two-argument overload is passts with bWeiche false, so only the end selected by
        /// oRueckwaerts is tested.
        /// </summary>
        bool passts(ref float winkelTemp2, Vector3 myActEnde) // Überprüft, ob die Mausposition + Winkel passt
        { return passts(ref winkelTemp2, myActEnde, false); }

        /// <summary>
        /// Returns true when myActEnde, with angle winkelTemp2, meets the open end of myScript2.
        /// That end is ende2/winkel2 when oRueckwaerts is false, ende1/winkel1 when it is true, and
        /// either end when bWeiche is true. The angle must match within 0.01 first, then the point
        /// within 1 unit; if the point test fails, only a geradeV piece can still pass, by being
        /// lengthened.
        /// </summary>
        bool passts(ref float winkelTemp2, Vector3 myActEnde, bool bWeiche)
        {

            // winkelTemp2 is a ref parameter, so the caller's angle stays turned by 180 degrees
            // whatever the result; calling twice with the same variable adds 360.
            winkelTemp2 += 180;

            // Both differences go through justWinkel before being compared with the 0.01 tolerance
            // below.
            float justWinkelDiffEnde2 = justWinkel(myScript2.winkel2 - winkelTemp2);
            float justWinkelDiffEnde1 = justWinkel(myScript2.winkel1 - winkelTemp2);
            // Rejects unless the angle matches the end picked by oRueckwaerts, or either end for a
            // switch; with oRueckwaerts false and bWeiche false, only winkel2 is checked.
            if (!((!oRueckwaerts || bWeiche) && Math.Abs(justWinkelDiffEnde2) < 0.01
                || (oRueckwaerts || bWeiche) && Math.Abs(justWinkelDiffEnde1) < 0.01))
            { return false; }

            // Snap test: a distance under 1.0 from the matching end accepts the point without
            // changing the piece.
            if ((!oRueckwaerts || bWeiche) && (myActEnde - myScript2.ende2).magnitude < 1.0f
                  || (oRueckwaerts || bWeiche) && (myActEnde - myScript2.ende1).magnitude < 1.0f)
            { return true; }

            // Past this point the piece itself is resized, which is done only for the variable
            // straight type geradeV.
            if (myScript2.typSchiene != schieneTyp.geradeV)
            { return false; }

            // mittelPunkt becomes the unit vector from myActEnde toward the fixed end (ende1 when
            // laying forwards, ende2 backwards), and skalL is the dot of that difference with its
            // own direction, which is the distance between the two points.
            Vector3 mittelPunkt;
            float skalL;
            if (!oRueckwaerts)
            {
                mittelPunkt = (myScript2.ende1 - myActEnde).normalized;
                skalL = Vector3.Dot(myScript2.ende1 - myActEnde, mittelPunkt);
            }
            else
            {
                mittelPunkt = (myScript2.ende2 - myActEnde).normalized;
                skalL = Vector3.Dot(myScript2.ende2 - myActEnde, mittelPunkt);
            }

            // The new length must exceed the current laengeSchiene and stay below it plus the
            // length of the straight piece from GetMySchieneGerade plus 5; with a current length
            // of 40 and a straight length of 40, skalL must lie strictly between 40 and 85.
            if (skalL <= myScript2.laengeSchiene 
                    || skalL >= myScript2.laengeSchiene + myStillstandsKamera.GetMySchieneGerade().GetComponent<Schiene>().laengeSchiene + 5f)
            { return false; }

            Vector3 projQuer;
            if (!oRueckwaerts)
                projQuer = myActEnde - myScript2.ende1 + mittelPunkt * skalL;
            else
                projQuer = myActEnde - myScript2.ende2 + mittelPunkt * skalL;
            // The allowed magnitude grows with the new length: skalL 60 against a straight length
            // of 40 allows a projQuer magnitude below 1.5.
            if (projQuer.magnitude >= skalL / myStillstandsKamera.GetMySchieneGerade().GetComponent<Schiene>().laengeSchiene)
            { return false; }
            // The length is stored before correctLaenge runs, because correctLaenge reads
            // laengeSchiene to place the moved end and to scale the middle segment.
            myScript2.laengeSchiene = skalL;
            correctLaenge(mittelPunkt);
            return true;
        }

        /// <summary>
        /// Rebuilds mySchiene2 after laengeSchiene has changed, keeping the fixed end and moving
        /// the other end along dir. The child objects are looked up by the names
        /// "SchieneGeradeZwischen", "EndstueckKnubbel" and "EndstueckHohl"; if a child is missing,
        /// Find returns null and the .gameObject access throws.
        /// </summary>
        void correctLaenge(Vector3 dir)
        {
            GameObject contSeg = mySchiene2.transform.Find("SchieneGeradeZwischen").gameObject;
            GameObject endKnobbel = mySchiene2.transform.Find("EndstueckKnubbel").gameObject;
            GameObject endBuchse = mySchiene2.transform.Find("EndstueckHohl").gameObject;

            // Forward: ende1 stays put and ende2 is set laengeSchiene back along dir, which points
            // from myActEnde to ende1, so with laengeSchiene equal to that distance ende2 lands on
            // myActEnde. The transform keeps its position and turns to face from ende1 toward the
            // new ende2.
            if (!oRueckwaerts)
            {
                myScript2.ende2 = myScript2.ende1 - dir * myScript2.laengeSchiene;
                mySchiene2.transform.rotation = Quaternion.LookRotation(-dir, Vector3.up);
            }
            else
            {
                // Backward: ende1 moves instead, and the transform is moved onto it so the piece's
                // position follows ende1; it then faces along dir toward ende2.
                myScript2.ende1 = myScript2.ende2 - dir * myScript2.laengeSchiene;
                mySchiene2.transform.position = myScript2.ende1;
                mySchiene2.transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
            }

            // The knob end piece sits at ende2 in both directions.
            endKnobbel.transform.position = myScript2.ende2;

            // The middle segment's z scale is the length minus 2 and minus 2, divided by 40; a
            // length of 60 gives 56 / 40 = 1.4, while the x and y scale stay unchanged.
            contSeg.transform.localScale = new Vector3(contSeg.transform.localScale.x, 
                         contSeg.transform.localScale.y, (myScript2.laengeSchiene - 2f - 2f) / 40f);

            return;
        }

        /// <summary>
        /// Parameterless form: not left, not reverse, and not the curve branch of a switch.
        /// </summary>
        void datenEintragen()
        {
            datenEintragen(false, false, false);
        }
        /// <summary>
        /// Computes the unknown end or ends and the angles of myScript2 from the known end and the
        /// transform of mySchiene2, and sets winkelLast, the angle later used by MachFuellzylinder.
        /// The outer branch is chosen by the field oRueckwaerts, not by the rueckwaerts parameter,
        /// which only matters for Weiche.
        /// </summary>
        void datenEintragen(bool links, bool rueckwaerts , bool bKurve)
        {
            if (!oRueckwaerts) // Die Schiene wird von ende1 zu ende2 gelegt
            {
                switch (typSchiene)
                {
                    // A buffer stop has no far end to compute, so its end data and winkelLast are
                    // left as they were.
                    case schieneTyp.Prellbock:
                        break;
                    case schieneTyp.gerade:
                        // Straight piece: ende2 lies laengeSchiene ahead along forward, and the
                        // two end angles differ by 180 degrees.
                        myScript2.ende2 = myScript2.ende1 + myScript2.laengeSchiene * mySchiene2.transform.forward;
                        winkelLast = myScript2.winkel1;
                        myScript2.winkel2 = justWinkel(myScript2.winkel1 + 180f);
                        break;
                    case schieneTyp.geradeV:
                        // geradeV is handled like gerade here; its length can be changed later
                        // through passts and correctLaenge.
                        myScript2.ende2 = myScript2.ende1 + myScript2.laengeSchiene * mySchiene2.transform.forward;
                        winkelLast = myScript2.winkel1;
                        myScript2.winkel2 = justWinkel(myScript2.winkel1 + 180f);
                        break;
                    case schieneTyp.gebogen:
                        // Both curve directions use the same ende2 formula, one laengeSchiene to
                        // the left (-right) plus kQuer times it forward; left and right differ
                        // only in the sign of the 22.5 degree turn. For winkel1 0 and a right
                        // curve, winkelLast is 22.5 and winkel2 is justWinkel(202.5).
                        if (!links)
                        {
                            myScript2.ende2 = myScript2.ende1
                                - myScript2.laengeSchiene * mySchiene2.transform.right
                                + myScript2.laengeSchiene * kQuer * mySchiene2.transform.forward;
                            winkelLast = justWinkel(myScript2.winkel1 + 22.5f);
                            myScript2.winkel2 = justWinkel(myScript2.winkel1 + 22.5f + 180f);
                        }
                        else
                        {
                            myScript2.ende2 = myScript2.ende1
                                - myScript2.laengeSchiene * mySchiene2.transform.right
                                + myScript2.laengeSchiene * kQuer * mySchiene2.transform.forward;
                            winkelLast = justWinkel(myScript2.winkel1 - 22.5f);
                            myScript2.winkel2 = justWinkel(myScript2.winkel1 - 22.5f + 180f);
                        }
                        break;
                    case schieneTyp.Weiche:
                        // Switch: ende2 is the straight exit one length ahead, using the
                        // laengeSchiene of the Schiene component on mySchiene2. ende3 is the
                        // branch exit, one length forward plus length * (sqrt(2) - 1.0025) to the
                        // right, which is about 16.47 for a length of 40. The ende3 position is
                        // the same in every branch below; only winkel3 and winkelLast differ.
                        myScript2.ende2 = myScript2.ende1 + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward;
                        winkelLast = myScript2.winkel1;
                        myScript2.winkel2 = justWinkel(myScript2.winkel1 + 180f);
                        // winkel3 is winkel2 + 45 when an even number of bKurve, rueckwaerts and
                        // links are true, and winkel2 - 45 otherwise; bKurve true, rueckwaerts
                        // true and links false gives +45. winkelLast is winkel1 + 180 when
                        // rueckwaerts is true, and winkel2 + 180 when it is false.
                        if(bKurve)
                        {
                            if (rueckwaerts)
                            {
                                winkelLast = justWinkel(myScript2.winkel1 + 180f);
                                if (!links)
                                {
                                    myScript2.ende3 = myScript2.ende1
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                    myScript2.winkel3 = justWinkel(myScript2.winkel2 + 45);
                                }
                                else
                                {
                                    myScript2.ende3 = myScript2.ende1
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                    myScript2.winkel3 = justWinkel(myScript2.winkel2 - 45);
                                }
                            }
                            else
                            {
                                winkelLast = justWinkel(myScript2.winkel2 + 180f);
                                if (!links)
                                {
                                    myScript2.ende3 = myScript2.ende1
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                    myScript2.winkel3 = justWinkel(myScript2.winkel2 - 45);
                                }
                                else
                                {
                                    myScript2.ende3 = myScript2.ende1
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                    myScript2.winkel3 = justWinkel(myScript2.winkel2 + 45);
                                }
                            }
                        }
                        else
                        {
                            if (rueckwaerts)
                            {
                                winkelLast = justWinkel(myScript2.winkel1 + 180f);
                                if (!links)
                                {
                                    myScript2.ende3 = myScript2.ende1
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                    myScript2.winkel3 = justWinkel(myScript2.winkel2 - 45);
                                }
                                else
                                {
                                    myScript2.ende3 = myScript2.ende1
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                    myScript2.winkel3 = justWinkel(myScript2.winkel2 + 45);
                                }
                            }
                            else
                            {
                                winkelLast = justWinkel(myScript2.winkel2 + 180f);
                                if (!links)
                                {
                                    myScript2.ende3 = myScript2.ende1
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                    myScript2.winkel3 = justWinkel(myScript2.winkel2 + 45);
                                }
                                else
                                {
                                    myScript2.ende3 = myScript2.ende1
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                        + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                    myScript2.winkel3 = justWinkel(myScript2.winkel2 - 45);
                                }
                            }
                        }

                        break;
                    default:
                        // Any other type, for example schieneTyp.none, only shows a message and
                        // leaves the end data untouched.
                        myScript.MessageBox("Falscher Schienentyp beim Daten eintragen");
                        break;
                }
            }
            else // Die Schiene wird von ende2 zu ende1 gelegt
            {
                // Backward laying: ende2 is known, and ende1 is derived by going back against
                // forward.
                switch (typSchiene)
                {
                    case schieneTyp.Prellbock:
                        break;
                    case schieneTyp.gerade:
                        myScript2.ende1 = myScript2.ende2 - mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward;
                        winkelLast = myScript2.winkel2;
                        myScript2.winkel1 = justWinkel(myScript2.winkel2 + 180f);
                        break;
                    case schieneTyp.geradeV:
                        // ende1 is set equal to ende2 here, whereas gerade subtracts a length.
                        myScript2.ende1 = myScript2.ende2;
                        winkelLast = myScript2.winkel2;
                        myScript2.winkel1 = justWinkel(myScript2.winkel2 + 180);
                        break;
                    case schieneTyp.gebogen:
                        if (!links)
                        {
                            // Mirror of the forward curve: ende1 is one length to the right of
                            // ende2 and kQuer times that length back from it.
                            myScript2.ende1 = myScript2.ende2
                               + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.right
                               - mySchiene2.GetComponent<Schiene>().laengeSchiene * kQuer * mySchiene2.transform.forward;
                            winkelLast = justWinkel(myScript2.winkel2 + 22.5f);
                            myScript2.winkel1 = justWinkel(myScript2.winkel2 + 22.5f + 180f);
                        }
                        else
                        {
                            myScript2.ende1 = myScript2.ende2
                               + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.right
                               - mySchiene2.GetComponent<Schiene>().laengeSchiene * kQuer * mySchiene2.transform.forward;
                            winkelLast = justWinkel(myScript2.winkel2 - 22.5f);
                            myScript2.winkel1 = justWinkel(myScript2.winkel2 - 22.5f - 180f);
                        }

                        break;
                    case schieneTyp.Weiche:
                        // The switch case derives ende2 and ende3 from ende1 exactly as the
                        // forward branch does, and it does not read bKurve. winkel3 gets +45 when
                        // rueckwaerts equals links, which matches the forward case with bKurve
                        // false.
                        myScript2.ende2 = myScript2.ende1 + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward;
                        myScript2.winkel2 = justWinkel(myScript2.winkel1 + 180f);
                        if (rueckwaerts)
                        {
                            winkelLast = justWinkel(myScript2.winkel1 + 180f);
                            if (!links)
                            {
                                myScript2.ende3 = myScript2.ende1
                                    + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                    + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                myScript2.winkel3 = justWinkel(myScript2.winkel2 - 45);
                            }
                            else
                            {
                                myScript2.ende3 = myScript2.ende1
                                    + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                    + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                myScript2.winkel3 = justWinkel(myScript2.winkel2 + 45);
                            }
                        }
                        else
                        {
                            winkelLast = justWinkel(myScript2.winkel2 + 180f);
                            if (!links)
                            {
                                myScript2.ende3 = myScript2.ende1
                                    + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                    + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                myScript2.winkel3 = justWinkel(myScript2.winkel2 + 45);
                            }
                            else
                            {
                                myScript2.ende3 = myScript2.ende1
                                    + mySchiene2.GetComponent<Schiene>().laengeSchiene * mySchiene2.transform.forward
                                    + mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2f) - 1.0025f) * mySchiene2.transform.right;
                                myScript2.winkel3 = justWinkel(myScript2.winkel2 - 45);
                            }
                        }
                        break;
                    default:
                        myScript.MessageBox("Falscher Schienentyp beim Daten eintragen");
                        break;
                }
            }

            return;
        }

        /// <summary>
        /// Parameterless form passes schieneTyp.none, so the switch-specific block is skipped and
        /// only the plain turn by the stored angle applies.
        /// </summary>
        private void eintragenUebersicht()
        { eintragenUebersicht(schieneTyp.none, false, false, false); }

        /// <summary>
        /// Shows mySchieneBildInst in the scrollable area. It parents the image there, offsets it
        /// from mySchieneScript.ende1 at 0.4 of the world distance, turns it by the stored end
        /// angle, and asks Schienenabbild to refresh the level and the menu.
        /// </summary>
        private void eintragenUebersicht(schieneTyp schieneTyp, bool links, bool rueckwaerts, bool bKurve)
        {
            // Variable holen
            if (mySchienenabbild == null)
            { mySchienenabbild = GetComponent<Schienenabbild>(); }
            mySchienenabbild.EbeneAktualisieren(mySchiene2);


            mySchieneBildInst.transform.SetParent(verschiebbarerBereich.transform);  // Im Scrolltext einblenden, welche Schiene gelegt wurde
            // Namen setzen
            mySchieneBildInst.name = mySchiene2.name + "Bild";
            // Um positionieren im Schienenbild
            Vector3 distV = (mySchiene2.transform.position - mySchieneScript.ende1) * 0.4f;
            // World x and z map to image x and y at scale 0.4, so an offset of (10, 0, -5) from
            // ende1 becomes the local position (4, -2, 0); the height y is dropped.
            mySchieneBildInst.transform.localPosition = new Vector3(distV.x, distV.z, 0);

            if (schieneTyp == schieneTyp.Weiche)
            {
                // Curve branch of a switch: the image is turned by -winkel1 here because the
                // general turn further down is skipped when bKurve is true. A left switch is then
                // shifted 1.5 along its right axis and 0.2 along its up axis, and flipped 180
                // degrees about x and then about z.
                if (bKurve)
                {
                    Quaternion rotTemp = mySchieneBildInst.transform.rotation;
                    mySchieneBildInst.transform.localRotation = Quaternion.Euler(0, 0, -myScript2.winkel1) * rotTemp;
                    if (links)
                    {
                        mySchieneBildInst.transform.localPosition += mySchieneBildInst.transform.right * 1.5f + mySchieneBildInst.transform.up * 0.2f;
                        mySchieneBildInst.transform.localRotation *= Quaternion.Euler(180, 0, 0);
                        mySchieneBildInst.transform.localRotation *= Quaternion.Euler(0, 0, 180);
                    }
                }
                else
                {
                    // Straight branch of a switch: only a mirror is applied here, and the turn by
                    // the angle follows below. Reverse-left uses Euler(180,180,180), reverse-right
                    // uses Euler(180,0,180), forward-left uses Euler(0,180,0), and forward-right
                    // is left as it is.
                    if (rueckwaerts)
                    {
                        Quaternion rotTemp = mySchieneBildInst.transform.rotation;
                        if (links)
                        {
                            mySchieneBildInst.transform.localRotation = Quaternion.Euler(180, 180, 180) * rotTemp;
                        }
                        else
                        {
                            mySchieneBildInst.transform.localRotation = Quaternion.Euler(180, 0, 180) * rotTemp;
                        }
                    }
                    else
                    {
                        if (links)
                        {
                            Quaternion rotTemp = mySchieneBildInst.transform.rotation;
                            mySchieneBildInst.transform.localRotation = Quaternion.Euler(0, 180, 0) * rotTemp;
                        }
                    }

                }
            }
            
            // Um drehen im Schienenbild
            Quaternion quatTemp = mySchieneBildInst.transform.rotation;
            if (!bKurve)
            {
                // A buffer stop whose winkel1 is exactly 0 is turned by winkel2; every other piece
                // is turned by winkel1. The equality test is exact, so a winkel1 of 0.001 takes
                // the winkel1 path.
                if (myScript2.typSchiene == schieneTyp.Prellbock && myScript2.winkel1 == 0)
                {
                    mySchieneBildInst.transform.localRotation = Quaternion.Euler(0, 0, -myScript2.winkel2) * quatTemp;
                }
                else
                {
                    mySchieneBildInst.transform.localRotation = Quaternion.Euler(0, 0, -myScript2.winkel1) * quatTemp;
                }
            }

            // Aktualisiere die Fenstergröße
            if (mySchienenabbild == null)
            { mySchienenabbild = GetComponent<Schienenabbild>(); }
            // This runs after the position and rotation are set, so the refresh sees the image in
            // its final place.
            mySchienenabbild.MenueAktualisieren(mySchieneBildInst);


            // An die Schienengröße im Bild anpassen
            mySchieneBildInst.SetActive(true);
            // SetParent keeps world scale by default, so the local scale is reset to 1 to make the
            // image take on the scroll area's scale.
            mySchieneBildInst.transform.localScale = new Vector3(1f, 1f, 1f);

        }
        

        /// <summary>
        /// Places a copy of the "Fuellzylinder" template under myWeiche at myPos and turns its
        /// inner child by winkelLast about y, so datenEintragen must have set winkelLast for the
        /// current piece first.
        /// </summary>
        void MachFuellzylinder(Vector3 myPos, GameObject myWeiche)
        {
            // Fuellzylinder-Variable holen
            for (int i = 0; i < myVorlagen.transform.childCount; i++)
            {
                // The loop scans every template child. When several are named "Fuellzylinder" the
                // last one wins, and when none is, myFuellzylinder keeps whatever it held before.
                GameObject tempVorlagen = myVorlagen.transform.GetChild(i).gameObject;
                if (tempVorlagen.name == "Fuellzylinder")
                { myFuellzylinder = tempVorlagen; }
            }
            // Fuellzylinder einsetzen
            GameObject zylTemp = Instantiate(myFuellzylinder) as GameObject;
            // worldPositionStays true keeps the copy's world pose while parenting; the position is
            // then set directly.
            zylTemp.transform.SetParent(myWeiche.transform, true);
            zylTemp.transform.position = myPos;
            // Fuellzylinder ausrichten
            Transform myZylinderTemp = zylTemp.transform.Find("Fuellzylinder");
            // The inner "Fuellzylinder" child is centred on the copy; if the copy has no such
            // child, Find returns null and this line throws.
            myZylinderTemp.localPosition  = new Vector3(0, 0, 0);
            Quaternion rotTemp2 = myZylinderTemp.transform.rotation;
            // The turn is applied on top of the child's existing world rotation; a winkelLast of
            // 90 turns it a quarter turn about the vertical axis.
            myZylinderTemp.transform.rotation = Quaternion.Euler(0, winkelLast, 0) * rotTemp2;
            // Fuellzylinder anzeigen
            zylTemp.SetActive(true);
        }


        /// <summary>
        /// Pauses laying: it sets state 1 and hides the continue and laying menus, and it leaves
        /// the placed pieces and the helper objects myEmpty and myEmpty2 in place.
        /// </summary>
        public void OnButtonUnterbrechenPressed()
        {
            iSchienenGelegt = 1;
            myScript.deActivate("MenueSchieneFortsetzen");
            MenueSchienenLegenAushaengen();
            MenueSchieneMehrAushaengen();

            if (myObjektbedienung != null)
            { myObjektbedienung.ObjektbedienungEinblenden(); }
        }

        /// <summary>
        /// Aborts laying: it sets state 2 and bAbbruch, removes the helper objects and the laid
        /// pieces, deletes any train, and removes the batch step recorded under this object's id.
        /// </summary>
        public void OnButtonLoeschenPressed()
        {
            bAktive = false;

            iSchienenGelegt = 2;
            bAbbruch = true;


            // Unity's Destroy takes effect at the end of the frame, and unlike
            // OnButtonFertigPressed these fields are not set to null here.
            Destroy(myEmpty);
            Destroy(myEmpty2);

            deleteSchienen();

            myScript.deActivate("MenueSchieneFortsetzen");
            MenueSchienenLegenAushaengen();
            MenueSchieneMehrAushaengen();

            myClickRegister = null;
            if (myZug != null)
            {
                // Zug.loeschen runs before the GameObject is destroyed, and the field is then
                // cleared so later checks see no train.
                myZug.GetComponent<Zug>().loeschen();
                Destroy(myZug);
                myZug = null;
            }


            // The iDscript on this object supplies the id used as the batch step key; if the
            // component is missing, iDt.iD throws.
            iDscript iDt = gameObject.GetComponent<iDscript>();

            if(myObjektbedienung != null)
            { myObjektbedienung.ObjektbedienungEinblenden(); }

            myBatchScript.deleteStep(iDt.iD, "");

        }

        public void OnButtonFertigPressed()
        { OnButtonFertigPressed(false); }
        /// <summary>
        /// Finishes laying: it sets state 3, destroys and clears the helper objects, and records a
        /// "Fertig" step of type "SchieneFertig" with this object's id as "IDnet". With bBatch
        /// true, the menu calls are skipped.
        /// </summary>
        public void OnButtonFertigPressed(bool bBatch)
        {
            iSchienenGelegt = 3;
            Destroy(myEmpty);
            Destroy(myEmpty2);

            myEmpty = null;
            myEmpty2 = null;

            myClickRegister = null;

            if (!bBatch)
            {
                myScript.deActivate("MenueSchieneFortsetzen");
                MenueSchieneMehrAushaengen();
                MenueSchienenLegenAushaengen();
            }

            // The step is begun and given its parameter here, and stepEndDelayed is started only
            // after bFertig and bAktive have been set.
            myBatchScript.setBasis();
            myBatchScript.beginStep("Fertig", 1, "SchieneFertig");

            iDscript iDt = base.gameObject.GetComponent<iDscript>();
            myBatchScript.addParameter("IDnet", iDt.iD);

            bFertig = true;
            bAktive = false; //// Neue Schienen, neues Spiel
            if (myObjektbedienung != null)
            { myObjektbedienung.ObjektbedienungEinblenden(); }

            StartCoroutine(stepEndDelayed());
        }

    }
}
