/*
 * Cuts a rectangular hole into a floor plate by splitting it into up to four strips around the
 * hole, and can undo that split. machLoch measures the hole against the plate along richtung's
 * axes. It shrinks this plate into the largest remaining strip and creates a template copy for
 * each other non-empty strip, setting each copy up through ParBpl and registering it with the
 * batch script. Children are parked under InstObjekte/Temp by saveSub and restoreSub while plates
 * move or resize. The old links are then rebuilt: setStandObj sweeps each plate, getGOStand
 * resolves hits to their owners and setBitsWand sets wall flags, while stopfLoch reverses the
 * geometry from what machLoch stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RasterObjekte
{
    public partial class Bauplatte:
        MonoBehaviour
    {
        #region public functions

        /// <summary>
        /// Method to cut a hole of the given width and length at the indicated position
        /// params are the raster size and the direction of the hole
        /// the richtung specifies the forward direction of the created bauplatten
        /// </summary>
        /// <param name="xBreiteRaster"></param>
        /// <param name="xLaengeRaster"></param>
        /// <param name="xRaster"></param>
        /// <param name="position"></param>
        /// <param name="richtung"></param>
        /// <returns></returns>
        public bool machLoch(float xBreiteRaster, float xLaengeRaster, float xRaster,
            Vector3 position, ref Transform richtung)
        {
            // Position and scale are stored before anything changes, even before the early false
            // returns below, so stopfLoch can put the plate back; stopfLoch treats a
            // negative-infinity x as nothing stored.
            posStopf = transform.position;
            scalStopf = transform.localScale;
            gameObject.SetActive(true);
            // The raster is truncated to an int here and passed on to every new plate through
            // ParBpl, while xRaster itself stays a float for the hole size.
            mRaster = (int)xRaster;
            // Calculate the relative coordinates of the position in the object's local coordinates
            Vector3 relativePosition = position - transform.position;
            // Project the position onto the x and z axes of the object
            float xProj = Vector3.Dot(relativePosition, richtung.right);
            float zProj = Vector3.Dot(relativePosition, richtung.forward);
            // Calculate the extents of the object
            float xHalf = Mathf.Abs(Vector3.Dot(transform.localScale, richtung.forward) / 2f);
            float wHalf = Mathf.Abs(Vector3.Dot(transform.localScale, richtung.right) / 2f);
            // Check if the projected position is within the x and z extents (xBreiteRaster, xLaengeRaster)
            float xL = xLaengeRaster * xRaster;
            float xW = xBreiteRaster * xRaster;
            // On either axis the hole misses the plate when the centre distance reaches the sum of
            // both half extents; edges that only touch also count as a miss.
            if (Mathf.Abs(xProj) - wHalf - (xW / 2) >= 0) // Aussen der Platte
            {
                return false;
            }
            if (Mathf.Abs(zProj) - xHalf - (xL / 2) >= 0) // Aussen der Platte
            {
                return false;
            }
            // Determine the side with the largest remaining area
            int flag4Side = 0;
            float maxArea = 0;
            float newX = 0;
            float newZ = 0;
            bool flagX = false;
            bool flagXn = false;
            bool flagZ = false;
            bool flagZn = false;

            for (int j = 0; j < 4; j++)
            {
                switch (j)
                {
                    case 0:
                        // Example for a 10 by 10 plate with a 2 by 2 hole at zProj = 2, xProj = 0:
                        // case 0 gives 5 - 2 - 1 = 2, area 20; case 1 gives 5 + 2 - 1 = 6, area
                        // 60; cases 2 and 3 give 4 each, area 40. Side 1 wins with 60.
                        newX = xHalf - zProj - (xL / 2);
                        if (newX <= 0)
                        {
                            // continue applies to the enclosing for loop, so a strip of zero or
                            // negative size skips the area comparison and its flag stays false.
                            continue;
                        }
                        newX = Mathf.Abs(newX);
                        newZ = Mathf.Abs(wHalf + wHalf);
                        flagX = true;
                        break;
                    case 1:
                        newX = xHalf + zProj - (xL / 2);
                        if (newX <= 0)
                        {
                            continue;
                        }
                        newX = Mathf.Abs(newX);
                        newZ = Mathf.Abs(wHalf + wHalf);
                        flagXn = true;
                        break;
                    case 2:
                        // A side strip spans the full plate length along forward, and its width is
                        // the distance from the hole's right edge to the plate's right edge.
                        newZ = wHalf - xProj - (xW / 2);
                        if (newZ <= 0)
                        {
                            continue;
                        }
                        newZ = Mathf.Abs(newZ);
                        newX = Mathf.Abs(xHalf + xHalf);
                        flagZ = true;
                        break;
                    case 3:
                        newZ = wHalf + xProj - (xW) / 2;
                        if (newZ <= 0)
                        {
                            continue;
                        }
                        newZ = Mathf.Abs(newZ);
                        newX = Mathf.Abs(wHalf + wHalf);
                        flagZn = true;
                        break;
                }
                // newX and newZ carry over between iterations, but every case that reaches this
                // line has assigned both.
                float area = newX * newZ;
                if (area > maxArea)
                {
                    maxArea = area;
                    flag4Side = j;
                }
            }
            // maxArea stays 0 only when no strip has positive size, so the hole covers the plate
            // on all four sides. The plate is left as it was, apart from the stored pose, the
            // activation and mRaster.
            if (maxArea == 0)
            {
                myInactiveScript.MessageBox("Loch zu groß für Bauplatte");
                return false;
            }

            // Shrink the object to the side with the largest area
            Vector3 xPos = transform.position;
            Vector3 xScale = transform.localScale;
            // Children are moved out first so that shifting and resizing this plate neither drags
            // nor stretches them; restoreSub brings them back after all new plates exist.
            saveSub(transform);
            // This plate becomes the winning strip, and its flag is cleared so no copy is made for
            // that side. The shift puts the centre in the middle of the strip, and the scale loses
            // the hole plus the opposite strip.
            switch (flag4Side)
            {
                case 0:
                    flagX = false;
                    transform.position += richtung.forward * (-Mathf.Abs(zProj) + (xL) / 2 + xHalf) / 2;
                    Vector3 kukuXn = richtung.forward * Vector3.Dot(richtung.forward, transform.localScale)
                        * (0.5f + (-Mathf.Abs(zProj) + (xL) / 2) / (xHalf + xHalf));
                    transform.localScale -= kukuXn;
                    break;
                case 1:
                    flagXn = false;
                    // Continuing the example (zProj = 2, xL = 2, xHalf = 5): the centre moves back
                    // by (-2 + 1 + 5) / 2 = 2, and the forward scale drops by 10 * (0.5 - 1/10) =
                    // 4 to 6. The plate then spans -5 to 1 and ends at the hole's near edge.
                    transform.position -= richtung.forward * (-Mathf.Abs(zProj) + (xL) / 2 + xHalf) / 2;
                    Vector3 kuku = richtung.forward * Vector3.Dot(richtung.forward, transform.localScale)
                        * (0.5f + (-Mathf.Abs(zProj) + (xL) / 2) / (xHalf + xHalf));
                    transform.localScale -= kuku;
                    break;
                case 2:
                    flagZ = false;
                    transform.position += richtung.right * (-Mathf.Abs(xProj) + (xW / 2) + wHalf) / 2;
                    Vector3 kukuZ = richtung.right * Vector3.Dot(richtung.right, transform.localScale)
                        * (0.5f + (-Mathf.Abs(xProj) + (xW / 2)) / (wHalf + wHalf));
                    transform.localScale -= kukuZ;
                    break;
                case 3:
                    flagZn = false;
                    transform.position -= richtung.right * (-Mathf.Abs(xProj) + (xW) / 2 + wHalf) / 2;
                    Vector3 kukuZn = richtung.right * Vector3.Dot(richtung.right, transform.localScale)
                        * (0.5f + (-Mathf.Abs(xProj) + (xW) / 2) / (wHalf + wHalf));
                    transform.localScale -= kukuZn;
                    break;

            }

            // The template is a child named exactly Bauplatte under myVorlagen. With several
            // matches the last one wins, and the template stays null when there is none.
            myBauplatteTemplate = null;
            for (int x = 0; x < myVorlagen.transform.childCount; x++)
            {
                GameObject child = myVorlagen.transform.GetChild(x).gameObject;
                if (child.name == "Bauplatte") // watch out of differennt name!
                {
                    myBauplatteTemplate = child;
                }
            }
            // iNumBPL numbers the new plates 1 to 4 in the fixed order X, Xn, Z, Zn, counting only
            // sides that are actually created; the batch lookups below are keyed on this ordinal.
            int iNumBPL = 0; // NEU, for all 4 created
            Transform myParent = transform.parent;
            bool flag = false;
            // The search walks at most three levels up for an ancestor whose name starts with
            // "Etage". If none is found within that range, myParent ends up at the third ancestor
            // and no basis change is recorded; a shallower hierarchy ends the search at the root.
            for (int z = 0; z < 3 && myParent != null; z++)
            {
                if (myParent.name.StartsWith("Etage"))
                {
                    flag = true;
                    break;
                }
                myParent = myParent.parent;
            }
            if (flag)
            {
                // myParent is the Etage ancestor here because the loop breaks on it, and the
                // change is reported only if that ancestor carries an iDscript.
                iDscript myIDscript = myParent.GetComponent<iDscript>();
                if (myIDscript != null)
                {

                    myBatchScript.setBasisChangedNeu(myIDscript.iD, bCopy, true);
                }
            }
            GameObject bauPX = null;
            GameObject bauPZ = null;
            GameObject bauPXn = null;
            GameObject bauPZn = null;
            // The original plate's id script supplies iD and iDalt for every batch entry below.
            iDscript a4Script = gameObject.GetComponent<iDscript>();
            // This block makes the forward strip beyond the hole, when that strip had positive
            // size and this plate took another side.
            if (flagX)
            {
                // create bauplatte X
                bauPX = Instantiate(myBauplatteTemplate);
                ParBpl(bauPX);
                // bau1Stopf to bau4Stopf keep the latest plate made for each side so that
                // stopfLoch can destroy it; a side not created in this call leaves its field as it
                // was.
                bau1Stopf = bauPX;
                Bauplatte xBauPl = bauPX.GetComponent<Bauplatte>();
                bauPX.gameObject.name = "Bauplatte" + myInactiveScript.GetBauplatteNummer(); // NEU, NOTWENDIG !!
                // When this plate took the -forward strip, the forward strip spans the full width
                // and is cut from the saved unshrunk pose. Example (zProj = 2, xL = 2, xHalf = 5):
                // the centre goes to (2 + 1 + 5) / 2 = 4 and the scale shrinks by 10 * (1 - 2/10)
                // = 8 to 2, covering 3 to 5.
                if (flag4Side == 1)
                {
                    bauPX.transform.position = xPos;
                    bauPX.transform.localScale = xScale;
                    bauPX.transform.position += richtung.forward * (Mathf.Abs(zProj) + (xL) / 2 + xHalf) / 2;
                    Vector3 kukuXs = richtung.forward * Vector3.Dot(richtung.forward, bauPX.transform.localScale)
                        * (1f - (xHalf - Mathf.Abs(zProj) - (xL) / 2) / (xHalf + xHalf));
                    bauPX.transform.localScale -= kukuXs;
                }
                else if (flag4Side >= 2)
                {
                    // When this plate took a side strip, the forward piece is only as wide as the
                    // hole, clipped where the hole hangs over the plate's right or left edge; xOff
                    // recentres the clipped piece.
                    float xLeng = xW;
                    float xOff = 0;
                    // test if in ecke above or below
                    if (xProj > wHalf - xW / 2f)
                    {
                        // Overhang on +right: with wHalf = 5, xW = 2 and xProj = 4.5 the overhang
                        // is 0.5, so xLeng becomes 1.5 and xOff becomes -0.25. The piece then
                        // spans 3.5 to 5 around 4.25.
                        xLeng -= xProj - wHalf + xW / 2f;
                        xOff = (xLeng - xW) / 2f;
                    }
                    else if (xProj < -wHalf + xW / 2f)
                    {
                        xLeng += xProj + wHalf - xW / 2f;
                        xOff = -(xLeng - xW) / 2f;
                    }
                    // The centre is measured from the hole position at plate height. It lies xL/2
                    // past the hole centre plus half the strip length xHalf - zProj - xL/2, which
                    // adds up to xHalf/2 + xL/4 - zProj/2.
                    bauPX.transform.position = new Vector3(position.x, transform.position.y, position.z)
                        + richtung.forward * (xHalf / 2 + xL / 4f - zProj / 2) + richtung.right * (xOff);
                    // If richtung.forward is nearly perpendicular to the plate's own forward, the
                    // length along richtung.forward goes into local x, otherwise into local z. The
                    // y value keeps the thickness scale copied by ParBpl.
                    if (Mathf.Abs(Vector3.Dot(richtung.forward, transform.forward)) < 0.1)
                    {
                        bauPX.transform.localScale = new Vector3(xHalf - xL / 2f - zProj, bauPX.transform.localScale.y, xLeng);
                    }
                    else
                    {
                        bauPX.transform.localScale = new Vector3(xLeng, bauPX.transform.localScale.y, xHalf - xL / 2f - zProj);
                    }
                }
                else
                {
                    float xLeng = xHalf - xL / 2f - zProj;
                    float xOff = 0;
                    bauPX.transform.position = new Vector3(position.x, transform.position.y, position.z)
                        + richtung.forward * (xL / 2f + xLeng / 2 - xOff);
                    if (Mathf.Abs(Vector3.Dot(richtung.forward, transform.forward)) < 0.1)
                    {
                        bauPX.transform.localScale = new Vector3(xLeng, bauPX.transform.localScale.y, xW);
                    }
                    else
                    {
                        bauPX.transform.localScale = new Vector3(xW, bauPX.transform.localScale.y, xLeng);
                    }
                }
                // Each new plate opens its own batch step and has its id script stored. In batch
                // mode the recorded id is looked up from the original's old id and this plate's
                // ordinal, so the creation order must match the recorded one.
                int jj = myBatchScript.beginStep(bauPX.name, 1, "Bauplatte", true);
                int altIDkk = 0;
                iNumBPL++;
                if (batch)
                {
                    altIDkk = myBatchScript.getParameterAltBpl(a4Script.iDalt, iNumBPL);
                }
                myBatchScript.storeIDscript(bauPX.gameObject, jj, altIDkk);
                // This zeroes iDobs on the original plate's script, not on the new plate's, and it
                // is repeated after each registration.
                a4Script.iDobs = 0; // !!!! wichtig
                myBatchScript.addParameter("IdBUr", a4Script.iD);
                myBatchScript.addParameter("iNumBPL", iNumBPL);
                // In copy mode each new plate also records its counterpart id, looked up with the
                // same ordinal, and the copy's base id.
                if (bCopy)
                {
                    myBatchScript.addAttribute("IdOri", myBatchScript.getParameterNeuBpl(a4Script.iD, iNumBPL));
                    myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                }
            }
            // This mirrors the forward block for the -forward strip: full width from the saved
            // pose when this plate took side 0, otherwise a piece only as wide as the hole.
            if (flagXn)
            {
                bauPXn = Instantiate(myBauplatteTemplate);
                ParBpl(bauPXn);
                bauPXn.transform.SetParent(transform.parent);
                bau2Stopf = bauPXn;
                Bauplatte xBauPl = bauPXn.GetComponent<Bauplatte>();
                bauPXn.gameObject.name = "Bauplatte" + myInactiveScript.GetBauplatteNummer(); // NEU, NOTWENDIG !!
                if (flag4Side == 0)
                {
                    bauPXn.transform.position = xPos;
                    bauPXn.transform.localScale = xScale;
                    bauPXn.transform.position -= richtung.forward * (Mathf.Abs(zProj) + (xL) / 2 + xHalf) / 2;
                    Vector3 kukuXs = richtung.forward * Vector3.Dot(richtung.forward, bauPXn.transform.localScale)
                        * (1f - (xHalf - Mathf.Abs(zProj) - (xL) / 2) / (xHalf + xHalf));
                    bauPXn.transform.localScale -= kukuXs;
                }
                else
                {
                    float xLeng = xW;
                    float xOff = 0;
                    if (xProj > wHalf - xW / 2f)
                    {
                        xLeng -= xProj - wHalf + xW / 2f;
                        xOff = (xLeng - xW) / 2f;
                    }
                    else if (xProj < -wHalf + xW / 2f)
                    {
                        xLeng += xProj + wHalf - xW / 2f;
                        xOff = -(xLeng - xW) / 2f;
                    }
                    // The centre lies xL/2 behind the hole centre plus half the strip length xHalf
                    // + zProj - xL/2, which adds up to xHalf/2 + xL/4 + zProj/2 toward -forward.
                    bauPXn.transform.position = new Vector3(position.x, transform.position.y, position.z)
                        - richtung.forward * (xHalf / 2 + xL / 4f + zProj / 2) + richtung.right * (xOff);
                    if (Mathf.Abs(Vector3.Dot(richtung.forward, transform.forward)) < 0.1)
                    {
                        // The length here is xHalf - xL/2 + zProj, the gap from the plate's back
                        // edge to the hole's back edge.
                        bauPXn.transform.localScale = new Vector3(xHalf - xL / 2f + zProj, bauPXn.transform.localScale.y, xLeng);
                    }
                    else
                    {
                        bauPXn.transform.localScale = new Vector3(xLeng, bauPXn.transform.localScale.y, xHalf - xL / 2f + zProj);
                    }
                }
                int jj = myBatchScript.beginStep(bauPXn.name, 1, "Bauplatte", true);
                int altIDkk = 0;
                iNumBPL++;
                if (batch)
                {
                    altIDkk = myBatchScript.getParameterAltBpl(a4Script.iDalt, iNumBPL);
                }
                myBatchScript.storeIDscript(bauPXn.gameObject, jj, altIDkk);
                a4Script.iDobs = 0; // !!!! wichtig
                myBatchScript.addParameter("IdBUr", a4Script.iD);
                myBatchScript.addParameter("iNumBPL", iNumBPL);
                if (bCopy)
                {
                    myBatchScript.addAttribute("IdOri", myBatchScript.getParameterNeuBpl(a4Script.iD, iNumBPL));
                    myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                }
            }
            // This is the +right strip. It spans the full length when this plate took the -right
            // side; otherwise it is only as long as the hole along forward, clipped where the hole
            // hangs over the front or back edge.
            if (flagZ)
            {
                bauPZ = Instantiate(myBauplatteTemplate);
                ParBpl(bauPZ);
                bauPZ.transform.SetParent(transform.parent);
                bau3Stopf = bauPZ;
                Bauplatte xBauPl = bauPZ.GetComponent<Bauplatte>();
                bauPZ.gameObject.name = "Bauplatte" + myInactiveScript.GetBauplatteNummer(); // NEU, NOTWENDIG !!
                if (flag4Side == 3)
                {
                    bauPZ.transform.position = xPos;
                    bauPZ.transform.localScale = xScale;
                    bauPZ.transform.position += richtung.right * (Mathf.Abs(xProj) + (xW) / 2 + wHalf) / 2;
                    Vector3 kukuZs = richtung.right * Vector3.Dot(richtung.right, bauPZ.transform.localScale)
                        * (1f - (wHalf - Mathf.Abs(xProj) - (xW) / 2) / (wHalf + wHalf));
                    bauPZ.transform.localScale -= kukuZs;
                }
                else
                {
                    float xLeng = xL;
                    float xOff = 0;
                    if (zProj > xHalf - xL / 2f)
                    {
                        // An overhang past the +forward edge shortens the piece and makes xOff
                        // positive, and xOff is subtracted along forward to pull the centre back
                        // inside the plate; the -forward case mirrors this.
                        xLeng -= zProj - xHalf + xL / 2f;
                        xOff = -(xLeng - xL) / 2f;
                    }
                    else if (zProj < -xHalf + xL / 2f)
                    {
                        xLeng += zProj + xHalf - xL / 2f;
                        xOff = (xLeng - xL) / 2f;
                    }
                    // The width of this piece is wHalf - xW/2 - xProj, the gap between the hole's
                    // right edge and the plate's right edge, and its centre sits halfway across
                    // that gap.
                    bauPZ.transform.position = new Vector3(position.x, transform.position.y, position.z)
                        + richtung.right * (wHalf / 2 + xW / 4f - xProj / 2) - richtung.forward * (xOff);
                    if (Mathf.Abs(Vector3.Dot(richtung.forward, transform.forward)) < 0.1)
                    {
                        bauPZ.transform.localScale = new Vector3(xLeng, bauPZ.transform.localScale.y, wHalf - xW / 2f - xProj);
                    }
                    else
                    {
                        bauPZ.transform.localScale = new Vector3(wHalf - xW / 2f - xProj, bauPZ.transform.localScale.y, xLeng);
                    }
                }
                int jj = myBatchScript.beginStep(bauPZ.name, 1, "Bauplatte", true);
                int altIDkk = 0;
                iNumBPL++;
                if (batch)
                {
                    altIDkk = myBatchScript.getParameterAltBpl(a4Script.iDalt, iNumBPL);
                }
                myBatchScript.storeIDscript(bauPZ.gameObject, jj, altIDkk);
                a4Script.iDobs = 0; // !!!! wichtig
                myBatchScript.addParameter("IdBUr", a4Script.iD);
                myBatchScript.addParameter("iNumBPL", iNumBPL);
                if (bCopy)
                {
                    myBatchScript.addAttribute("IdOri", myBatchScript.getParameterNeuBpl(a4Script.iD, iNumBPL));
                    myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                }
            }
            // This is the -right strip, mirroring the +right block with xProj entering with the
            // opposite sign.
            if (flagZn)
            {
                bauPZn = Instantiate(myBauplatteTemplate);
                ParBpl(bauPZn);
                bauPZn.transform.SetParent(transform.parent);
                bau4Stopf = bauPZn;
                Bauplatte xBauPl = bauPZn.GetComponent<Bauplatte>();
                bauPZn.gameObject.name = "Bauplatte" + myInactiveScript.GetBauplatteNummer(); // NEU, NOTWENDIG !!
                if (flag4Side == 2)
                {
                    bauPZn.transform.position = xPos;
                    bauPZn.transform.localScale = xScale;
                    bauPZn.transform.position -= richtung.right * (Mathf.Abs(xProj) + (xW) / 2 + wHalf) / 2;
                    Vector3 kukuZs = richtung.right * Vector3.Dot(richtung.right, bauPZn.transform.localScale)
                        * (1f - (wHalf - Mathf.Abs(xProj) - (xW) / 2) / (wHalf + wHalf));
                    bauPZn.transform.localScale -= kukuZs;
                }
                else
                {
                    float xLeng = xL;
                    float xOff = 0;
                    if (zProj > xHalf - xL / 2f)
                    {
                        xLeng -= zProj - xHalf + xL / 2f;
                        xOff = -(xLeng - xL) / 2f;
                    }
                    else if (zProj < -xHalf + xL / 2f)
                    {
                        xLeng += zProj + xHalf - xL / 2f;
                        xOff = (xLeng - xL) / 2f;
                    }
                    bauPZn.transform.position = new Vector3(position.x, transform.position.y, position.z)
                        - richtung.right * (wHalf / 2 + xW / 4f + xProj / 2) - richtung.forward * (xOff);
                    if (Mathf.Abs(Vector3.Dot(richtung.forward, transform.forward)) < 0.1)
                    {
                        // The same orientation rule applies; the width wHalf - xW/2 + xProj is the
                        // gap from the plate's left edge to the hole's left edge.
                        bauPZn.transform.localScale = new Vector3(xLeng, bauPZn.transform.localScale.y, wHalf - xW / 2 + xProj);
                    }
                    else
                    {
                        bauPZn.transform.localScale = new Vector3(wHalf - xW / 2f + xProj, bauPZn.transform.localScale.y, xLeng);
                    }
                }
                int jj = myBatchScript.beginStep(bauPZn.name, 1, "Bauplatte", true);
                int altIDkk = 0;
                iNumBPL++;
                if (batch)
                {
                    altIDkk = myBatchScript.getParameterAltBpl(a4Script.iDalt, iNumBPL);
                }
                myBatchScript.storeIDscript(bauPZn.gameObject, jj, altIDkk);
                a4Script.iDobs = 0; // !!!! wichtig
                myBatchScript.addParameter("IdBUr", a4Script.iD);
                myBatchScript.addParameter("iNumBPL", iNumBPL);
                if (bCopy)
                {
                    myBatchScript.addAttribute("IdOri", myBatchScript.getParameterNeuBpl(a4Script.iD, iNumBPL));
                    myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                }
            }
            // Children parked by saveSub return to this plate only, and none of them go to the new
            // plates.
            restoreSub(transform);
            // check object standing on or near it and make a link in all the new bauplatten

            // wichtig, die Bits von Wand dürfen erst zuletzt zurückgesetzt werden!!!
            // sonst verlieren wir beim Erstellen einer neuen Platte die Info über die Wand
            // darum zwischenspeichern, löschen, und nachher wieder setzen!
            bWandNord = false;
            bWandSued = false;
            bWandOst = false;
            bWandWest = false;
            LLink xBauL = transform.GetComponent<LLink>(); // bauplatte, immer
            // oldLinks is a separate copy because clearLinks empties linkListe, and the rebuild
            // below still needs the old targets.
            List<cLink> oldLinks = new List<cLink>();
            for (int i = 0; i < xBauL.linkListe.Count; i++)
            {
                oldLinks.Add(xBauL.linkListe[i]);
            }
            xBauL.clearLinks(); // Linkliste der alten Bauplatte loeschen
            // first collect all hits in our list and add newly created gameobjects
            List<GOTyp> xBauplList = null;
            // setStandObj allocates the list itself, so each plate, including this shrunk one,
            // gets a fresh list of the objects found standing on it.
            setStandObj(ref xBauplList, this);
            List<GOTyp> bPXList = null;
            if (bauPX != null)
            {
                bPXList = new List<GOTyp>();
                setStandObj(ref bPXList, bauPX.GetComponent<Bauplatte>());
            }
            List<GOTyp> bPXnList = null;
            if (bauPXn != null)
            {
                bPXnList = new List<GOTyp>();
                setStandObj(ref bPXnList, bauPXn.GetComponent<Bauplatte>());
            }
            List<GOTyp> bPZList = null;
            if (bauPZ != null)
            {
                bPZList = new List<GOTyp>();
                setStandObj(ref bPZList, bauPZ.GetComponent<Bauplatte>());
            }
            List<GOTyp> bPZnList = null;
            if (bauPZn != null)
            {
                bPZnList = new List<GOTyp>();
                setStandObj(ref bPZnList, bauPZn.GetComponent<Bauplatte>());
            }
            // then make the links
            for (int i = 0; i < oldLinks.Count; i++)
            {
                cLink oldLink = oldLinks[i];
                // A stehtAuf link is recreated on each plate, this one or a new one, whose sweep
                // found the linked object. An object spanning two pieces ends up linked to both,
                // and the link is dropped if no plate finds the object.
                if (oldLink.myLTyp == lTyp.stehtAuf)
                {
                    foreach (GOTyp go in xBauplList)
                    {
                        if (oldLink.myLinkObject.Equals(go.myGO))
                        {
                            xBauL.makeLink(oldLinks[i].pfadNameZiel, lTyp.stehtAuf);
                            if (go.myTyp == StandTyp.Wand)
                            {
                                // Wall bits are set only for wall links. They were all cleared
                                // above, so a wall that now stands on another piece no longer
                                // marks this plate.
                                setBitsWand(this, go.myGO);
                            }
                        }
                    }
                    if (bauPX != null)
                    {
                        LLink xBauLX = bauPX.GetComponent<LLink>(); // bauplatte, neu
                        foreach (GOTyp go in bPXList)
                        {
                            if (oldLink.myLinkObject.Equals(go.myGO))
                            {
                                xBauLX.makeLink(oldLinks[i].pfadNameZiel, lTyp.stehtAuf);
                                if (go.myTyp == StandTyp.Wand)
                                {
                                    setBitsWand(bauPX.GetComponent<Bauplatte>(), go.myGO);
                                }
                            }
                        }
                    }
                    if (bauPXn != null)
                    {
                        LLink xBauLXn = bauPXn.GetComponent<LLink>(); // bauplatte, neu
                        foreach (GOTyp go in bPXnList)
                        {
                            if (oldLink.myLinkObject.Equals(go.myGO))
                            {
                                xBauLXn.makeLink(oldLinks[i].pfadNameZiel, lTyp.stehtAuf);
                                if (go.myTyp == StandTyp.Wand)
                                {
                                    setBitsWand(bauPXn.GetComponent<Bauplatte>(), go.myGO);
                                }
                            }
                        }
                    }
                    if (bauPZ != null)
                    {
                        LLink xBauLZ = bauPZ.GetComponent<LLink>(); // bauplatte, neu
                        foreach (GOTyp go in bPZList)
                        {
                            if (oldLink.myLinkObject.Equals(go.myGO))
                            {
                                xBauLZ.makeLink(oldLinks[i].pfadNameZiel, lTyp.stehtAuf);
                                if (go.myTyp == StandTyp.Wand)
                                {
                                    setBitsWand(bauPZ.GetComponent<Bauplatte>(), go.myGO);
                                }
                            }
                        }
                    }
                    if (bauPZn != null)
                    {
                        LLink xBauLZn = bauPZn.GetComponent<LLink>(); // bauplatte, neu
                        foreach (GOTyp go in bPZnList)
                        {
                            if (oldLink.myLinkObject.Equals(go.myGO))
                            {
                                xBauLZn.makeLink(oldLinks[i].pfadNameZiel, lTyp.stehtAuf);
                                if (go.myTyp == StandTyp.Wand)
                                {
                                    setBitsWand(bauPZn.GetComponent<Bauplatte>(), go.myGO);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Links of any other type go back onto this plate unchanged, and new plates
                    // never receive them.
                    xBauL.makeLink(oldLinks[i].pfadNameZiel, oldLinks[i].myLTyp);
                }
            }
            oldLinks.Clear();
            oldLinks = null;
            xBauplList.Clear();
            xBauplList = null;
            if (bauPX != null)
            {
                bPXList.Clear();
                bPXList = null;
            }
            if (bauPXn != null)
            {
                bPXnList.Clear();
                bPXnList = null;
            }
            if (bauPZ != null)
            {
                bPZList.Clear();
                bPZList = null;
            }
            if (bauPZn != null)
            {
                bPZnList.Clear();
                bPZnList = null;
            }
            // A true result means the plate was split, and the undo data for stopfLoch stays in
            // posStopf, scalStopf and the bau*Stopf fields.
            return true;
        }

        /// <summary>
        /// Set the attributes of the new bauplatte-Objects
        /// </summary>
        /// <param name="myBauplatte"></param>
        private void ParBpl(GameObject myBauplatte)
        {
            // Thickness, raster and state flags come from this plate. The new component is
            // disabled, and isAngelaufen and isInContainer are set true whatever this plate holds.
            Bauplatte xBauPl = myBauplatte.GetComponent<Bauplatte>();
            xBauPl.thickness = thickness;
            xBauPl.mRaster = mRaster;
            xBauPl.enabled = false;
            xBauPl.isAngelaufen = true;
            xBauPl.isInContainer = true;
            xBauPl.isInHaus = this.isInHaus;
            xBauPl.bFundament = this.bFundament;
            xBauPl.bZusammenVerschieben = this.bZusammenVerschieben;
            xBauPl.isFest = this.isFest;
            // Parent, rotation and scale are taken from this plate as it is at call time, already
            // shrunk. machLoch then overwrites position and scale, and keeps the y scale from here
            // in its branches that set the scale.
            myBauplatte.transform.SetParent(transform.parent); // dito
            myBauplatte.transform.rotation = this.gameObject.transform.rotation;
            myBauplatte.transform.localScale = this.gameObject.transform.localScale;
            // The material is taken from this plate's renderer, so both objects need a
            // MeshRenderer.
            myBauplatte.GetComponent<MeshRenderer>().material = gameObject.GetComponent<MeshRenderer>().material;
            myBauplatte.SetActive(true);
        }

        /// <summary>
        /// first use a SweepTest to find all hits
        /// for each hit, find the name of the correct object
        /// in a separate routine
        /// </summary>
        /// <param name="myBauplList"></param>
        private void setStandObj(ref List<GOTyp> myBauplList, Bauplatte myBPL)
        {
            // The list is always replaced here, so whatever the caller passed in is discarded.
            myBauplList = new List<GOTyp>();
            // Sweeptest with World Objects, not the bodies
            RaycastHit[] sweepHits = null;
            // SweepTestAll needs a Rigidbody, so one is added when it is missing; it is removed at
            // the end unless the plate is marked hasRigid.
            Rigidbody myRigid = myBPL.GetComponent<Rigidbody>();
            if (myRigid == null)
            {
                myRigid = myBPL.gameObject.AddComponent<Rigidbody>();
            }
            // The body is lowered by 0.1 and swept 1 unit upward, so colliders resting on or just
            // above the top surface are hit. The position is restored right after the test.
            myRigid.transform.position -= 0.1f * Vector3.up;
            sweepHits = myRigid.SweepTestAll(Vector3.up, 1f);
            myRigid.transform.position += 0.1f * Vector3.up;
            // At 128 or more hits the inline note treats the result as cut off, so the area is
            // scanned again with a unit cube, one cell at a time.
            if (sweepHits.Length >= 128) // Problem, only gives top 128!
            {
                GameObject floodArea = GameObject.CreatePrimitive(PrimitiveType.Cube);
                myRigid = floodArea.AddComponent<Rigidbody>();
                floodArea.transform.localScale = new Vector3(1, thickness, 1);
                // The cube starts at the corner cell of this plate's grid. Example: localScale.x =
                // 3 puts the first cell 1 to the left of the centre, and the loop visits offsets
                // -1, 0 and 1.
                floodArea.transform.position = transform.position
                    - (transform.localScale.x - 1) / 2 * Vector3.right
                    - (transform.localScale.z - 1) / 2 * Vector3.forward
                    - 0.1f * Vector3.up;
                Vector3 flBase = floodArea.transform.position;
                // The loops step in whole units while the index is below the scale, so a
                // non-integer scale such as 2.5 still gets three cells.
                for (int i = 0; i < transform.localScale.x; i++)
                {
                    for (int j = 0; j < transform.localScale.z; j++)
                    {
                        myRigid.transform.position = flBase + i * Vector3.right + j * Vector3.forward;
                        sweepHits = myRigid.SweepTestAll(Vector3.up, 1f);
                        foreach (RaycastHit hit in sweepHits)
                        {
                            GameObject hitObject = hit.collider.gameObject;
                            getGOStand(ref hitObject, ref myBauplList);

                        }
                    }
                }
                Destroy(floodArea);
                myInactiveScript.MessageBox("zu viele Hits, muss noch getestet werden");
            }
            else
            {
                foreach (RaycastHit hit in sweepHits)
                {
                    GameObject hitObject = hit.collider.gameObject;
                    getGOStand(ref hitObject, ref myBauplList);

                }
            }
            if (!myBPL.hasRigid)
            {
                Destroy(myRigid);
            }
        }

        /// <summary>
        /// Some objects have child objects that produce rigidbody hits and are not the right object
        /// to set a reference, the right object must be determined
        /// It is very likely that it is the parent, the grandparent, or grand grand parent which is
        /// Pflanze, Kugelgenerator, or Wand and will be returned as a new (GameObject myObj)
        /// </summary>
        /// <param name="myObj"></param>
        /// <param name="myBauplList"></param>
        private void getGOStand(ref GameObject myObj, ref List<GOTyp> myBauplList)
        {
            // flag records whether an owning object was found, and only then is the owner added.
            // The ref parameter myObj is rewritten to the owner, or to the last parent visited
            // when no owner is found.
            bool flag = false;
            StandTyp myTyp = StandTyp.none;
            switch (myObj.tag)
            {
                case "wandwuerfel":
                    myTyp = StandTyp.Wand;
                    // The owner of a wall cube is taken to be its grandparent, without any check
                    // for a Wand component.
                    Transform parent = myObj.transform.parent.parent;
                    myObj = parent.gameObject;
                    flag = true;
                    break;
                case "Pflanze":
                    myTyp = StandTyp.Pflanze;
                    Pflanze myPflanze = myObj.GetComponent<Pflanze>();
                    flag = false;
                    if (myPflanze == null)
                    {

                        // The hit object itself is checked first, then up to four ancestors for a
                        // Pflanze; the Kugelgenerator and Lampe searches go up three levels.
                        for (int i = 0; i < 4; i++)
                        {
                            Transform myPar = myObj.transform.parent;
                            Pflanze parentPflanze = myPar.GetComponent<Pflanze>();
                            myObj = myPar.gameObject;
                            if (parentPflanze != null)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                    break;
                case "Kugelgenerator":
                    myTyp = StandTyp.Kugelgenerator;
                    Kugelgenerator myKuGen = myObj.GetComponent<Kugelgenerator>();
                    flag = false;
                    if (myKuGen == null)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Transform myPar = myObj.transform.parent;
                            Kugelgenerator parentKuGen = myPar.GetComponent<Kugelgenerator>();
                            myObj = myPar.gameObject;
                            if (parentKuGen != null)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                    break;
                case "Lampe":
                    myTyp = StandTyp.Lampe;
                    Lampe myLampe = myObj.GetComponent<Lampe>();
                    flag = false;
                    if (myLampe == null)
                    {

                        for (int i = 0; i < 3; i++)
                        {
                            Transform myPar = myObj.transform.parent;
                            Lampe parentLampe = myPar.GetComponent<Lampe>();
                            myObj = myPar.gameObject;
                            if (parentLampe != null)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                    break;
            }
            if (!flag) return; // neither Wand, nor Pflanze, nor Kugelgenerator, do not set link
            // check if this object is already in list, here it does not matter which
            foreach (GOTyp myO in myBauplList)
            {
                // Duplicates are found by object identity alone, and an object already listed
                // keeps the type it was first added with.
                if (myO.myGO.Equals(myObj))
                {
                    flag = false;
                    break;
                }
            }
            if (!flag) return; // already in list, do not add again

            GOTyp goTyp = new GOTyp();
            goTyp.myGO = myObj;
            goTyp.myTyp = myTyp;
            myBauplList.Add(goTyp);
        }

        /// <summary>
        /// Sets one side flag on the plate when a wall sits on the plate's edge: Nord for +z, Sued
        /// for -z, Ost for +x and West for -x. The offset is measured from the plate centre to the
        /// wall's LOD1Wand child.
        /// </summary>
        private void setBitsWand(Bauplatte myBPL, GameObject myWand)
        {
            // Quaternion.Equals compares components exactly, so any rotation at all, however
            // small, skips the wall bits.
            if (!(myBPL.transform.rotation.Equals(Quaternion.identity)))
            {

                return; // we look for exact side bits only when un rotated 
            }
            Transform wT = myWand.transform;
            // The first child whose name starts with Wand is used; without one, LOD1Wand is
            // searched directly under the wall object.
            for (int i = 0; i < wT.childCount; i++)
            {
                Transform child = wT.GetChild(i);
                if (child.name.StartsWith("Wand"))
                {
                    wT = child;
                    break;
                }
            }
            wT = wT.Find("LOD1Wand");
            Vector3 wOffset = wT.position - myBPL.transform.position;
            // The height is removed so that only the horizontal offset decides the side.
            wOffset -= Vector3.up * wOffset.y;
            Wand wd = myWand.GetComponent<Wand>();
            float wZproj = Vector3.Dot(wOffset, Vector3.forward);
            float wXproj = Vector3.Dot(wOffset, Vector3.right);
            // The larger horizontal component chooses north/south or east/west, and that component
            // must also exceed 0.6 of the offset's length.
            if (Mathf.Abs(wZproj) > Mathf.Abs(wXproj))
            {
                if (Mathf.Abs(wZproj) > wOffset.magnitude * 0.6f)
                {
                    if (wZproj > 0)
                    {
                        // The wall must lie within half a wall raster of the plate edge, with 0.1
                        // tolerance. Example: plate scale.z = 6 and wall mRaster = 1 give a
                        // threshold of 2.4, so a wall centred at z = +2.5 sets bWandNord.
                        if (wZproj > (myBPL.transform.localScale.z - wd.mRaster) / 2 - 0.1f)
                        {
                            myBPL.bWandNord = true;
                        }
                    }
                    else
                    {
                        if (wZproj < -((myBPL.transform.localScale.z - wd.mRaster) / 2 - 0.1f))
                        {
                            myBPL.bWandSued = true;
                        }
                    }
                }
            }
            else
            {
                if (Mathf.Abs(wXproj) > wOffset.magnitude * 0.6f)
                {
                    if (wXproj > 0)
                    {
                        if (wXproj > (myBPL.transform.localScale.x - wd.mRaster) / 2 - 0.1f)
                        {
                            myBPL.bWandOst = true;
                        }
                    }
                    else
                    {
                        if (wXproj < -((myBPL.transform.localScale.x - wd.mRaster) / 2 - 0.1f))
                        {
                            myBPL.bWandWest = true;
                        }
                    }
                }
            }
        }

        // diese beiden werden für das aufteilen der aktuellen Platte gebraucht, temporaer verwaiste Kinder!
        /// <summary>
        /// Child relations are temporarily removed to split the Hight into two, orphaned children
        /// </summary>
        /// <param name="transform"></param>
        private void saveSub(Transform transform)
        {
            // Every child is moved under the scene object InstObjekte/Temp. SetParent keeps the
            // world pose by default, so the children stay where they are while the plate changes.
            GameObject myTemp = GameObject.Find("InstObjekte/Temp");
            int count = transform.childCount;
            for (int i = 0; i < count; i++)
            {
                // Index 0 is used every time because each moved child leaves the list, and the
                // count is fixed before the loop starts.
                transform.GetChild(0).SetParent(myTemp.transform);
            }
        }

        private void restoreSub(Transform transform)
        {
            // Moves every child of Temp onto the given transform, so it relies on Temp holding
            // only what saveSub parked there.
            GameObject myTemp = GameObject.Find("InstObjekte/Temp");
            int count = myTemp.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                myTemp.transform.GetChild(0).SetParent(transform);
            }
        }
        #endregion
        /// <summary>
        /// Undoes the geometry of the last machLoch: it destroys the recorded new plates and puts
        /// this plate's position and scale back. Links, wall bits and batch entries written by
        /// machLoch are not reverted here.
        /// </summary>
        public void stopfLoch()
        {
            if (bau1Stopf != null)
            {
                Destroy(bau1Stopf);
                bau1Stopf = null;
            }
            if (bau2Stopf != null)
            {
                Destroy(bau2Stopf);
                bau2Stopf = null;
            }
            if (bau3Stopf != null)
            {
                Destroy(bau3Stopf);
                bau3Stopf = null;
            }
            if (bau4Stopf != null)
            {
                Destroy(bau4Stopf);
                bau4Stopf = null;
            }
            // Children are parked again so that restoring the pose neither moves nor rescales
            // them.
            saveSub(transform);
            // Negative infinity in x marks a pose that was already restored, so a second call
            // leaves the transform alone.
            if (!float.IsNegativeInfinity(posStopf.x))
            {
                transform.position = posStopf;
                posStopf = Vector3.negativeInfinity;
            }
            if (!float.IsNegativeInfinity(scalStopf.x))
            {
                transform.localScale = scalStopf;
                scalStopf = Vector3.negativeInfinity;
            }
            restoreSub(transform);
        }
    }
}
