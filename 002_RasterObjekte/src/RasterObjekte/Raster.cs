/*
 * Snaps the positions and yaw rotations of placed objects to grids and angle steps, and seats
 * objects on surfaces found by downward or upward sphere casts. Most grid methods share one
 * rounding scheme: they take a float remainder against the raster, shift it by one raster when it
 * lies beyond half a raster, and subtract it from the coordinate. The two align methods first
 * optionally snap x and z, then cast to find a surface and reject it by tag, layer or name. If the
 * surface is accepted, they move the transform by the hit distance and finish by snapping the yaw
 * through SetRaster45 or SetRaster22_5. Grid sizes come from the descending step table, the static
 * current raster, a caller-supplied delegate or a parameter, and the static ones are shared by
 * every instance.
 */
using UnityEngine;

namespace RasterObjekte
{
    /// <summary>
    /// Component whose static rasters are shared by every instance, so SetRaster on one component
    /// changes what all of them use; Awake fills the Floor mask that the fallback cast in
    /// alignMeSchiene depends on.
    /// </summary>
    public class Raster : MonoBehaviour
    {
        /// <summary>
        /// Allowed grid steps, ordered largest to smallest; SetRaster, ChooseRaster and
        /// ChooseRasterLow depend on this descending order, and ChooseRaster indexes exactly five
        /// entries.
        /// </summary>
        private int[] iRasterArray = new int[5] { 20, 10, 5, 2, 1 };
        /// <summary>
        /// Current grid step shared by all instances; it is read by GetRaster and alignMeSchiene
        /// and written only through SetRaster.
        /// </summary>
        static int iRaster = 20;
        /// <summary>
        /// Wall raster of the latest alignMeWuerfelR call, kept static and therefore shared across
        /// instances.
        /// </summary>
        static int iMauerRaster = 0;
        public bool bShowRaster;
        /// <summary>
        /// Plate raster of the latest RasterBauplatte or RasterBauplatteHaus call; each call
        /// overwrites it before use.
        /// </summary>
        static int iBauplatteRaster = 0;
        /// <summary>
        /// Unsigned angle in degrees, 0 to 180, between the transform's forward and world forward,
        /// left over from the last yaw snap.
        /// </summary>
        private float myAngle;
        private float myIntRaster;
        private int myOrientation;
        private int layerMask;

        void Awake()
        {
            // Bit mask with only the Floor layer set; the fallback cast in alignMeSchiene hits
            // nothing else.
            layerMask = 1 << LayerMask.NameToLayer("Floor");
        }


        // Ausrichten zur globalen Z-Achse

        public void SetRaster22_5(ref Transform myTransform)
        {
            // A rotation equal to identity by Unity's quaternion == already lies on a step, so the
            // method returns without changes.
            if (myTransform.rotation == new Quaternion(0, 0, 0, 1))
            {
                return;
            }

            // Drops any pitch and roll so only the yaw remains before the angle is measured.
            myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y, 0));
            // Vector3.Angle is unsigned, so the remainder below is the distance in degrees past
            // the last 22.5-degree step, whichever side of world forward the object faces.
            myAngle = Vector3.Angle(myTransform.forward, Vector3.forward);
            float diffAngle = myAngle % 22.5f;

            if (Mathf.Abs(diffAngle) < 11.25f)
            {
                // Dot(right, world forward) is positive when the yaw lies between 180 and 360
                // degrees; there adding the remainder moves the yaw back onto the step, elsewhere
                // subtracting it does. Example: yaw 30 gives angle 30, remainder 7.5 and a
                // negative dot, so the yaw becomes 22.5.
                if (Vector3.Dot(myTransform.right, Vector3.forward) > 0)
                {
                    myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y + diffAngle, 0));
                }
                else
                {
                    myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y - diffAngle, 0));
                }
            }

            else
            {
                // Remainders of half a step or more round outward to the next step. Example: yaw
                // 40 gives remainder 17.5 and a negative dot, so the yaw becomes 40 + 22.5 - 17.5
                // = 45; yaw 320 gives angle 40, a positive dot and 320 - 22.5 + 17.5 = 315.
                if (Vector3.Dot(myTransform.right, Vector3.forward) > 0)
                {
                    myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y - 22.5f + diffAngle, 0));
                }
                else
                {
                    myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y + 22.5f - diffAngle, 0));
                }
            }
        }

        /// <summary>
        /// Same rounding as SetRaster22_5, with 45-degree steps and a 22.5-degree threshold.
        /// Example: yaw 110 gives remainder 20 and becomes 90; yaw 120 gives remainder 30 and
        /// becomes 120 + 45 - 30 = 135.
        /// </summary>
        public void SetRaster45(ref Transform myTransform)
        {
            if (myTransform.rotation == new Quaternion(0, 0, 0, 1))
            {
                return;
            }

            myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y, 0));
            myAngle = Vector3.Angle(myTransform.forward, Vector3.forward);
            float diffAngle = myAngle % 45f;

            if (Mathf.Abs(diffAngle) < 22.5f)
            {
                if (Vector3.Dot(myTransform.right, Vector3.forward) > 0)
                {
                    myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y + diffAngle, 0));
                }
                else
                {
                    myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y - diffAngle, 0));
                }
            }

            else
            {
                if (Vector3.Dot(myTransform.right, Vector3.forward) > 0)
                {
                    myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y - 45f + diffAngle, 0));
                }
                else
                {
                    myTransform.rotation = Quaternion.Euler(new Vector3(0, myTransform.rotation.eulerAngles.y + 45f - diffAngle, 0));
                }
            }

        }


        public int GetRaster()
        {
            // Returns the shared static step, so every instance reports the same value.
            return iRaster;
        }

        public void SetRaster(int iRast)
        {
            // Clamps to the range spanned by the table, from its last and smallest entry (1) to
            // its first and largest entry (20). Values inside the range are stored as given, so 7
            // stays 7 even though the table has no 7.
            if (iRast < iRasterArray[iRasterArray.GetUpperBound(0)])
            {
                iRaster = iRasterArray[iRasterArray.GetUpperBound(0)];  // Kleinstmögliche
                return;
            }
            if (iRast > iRasterArray[iRasterArray.GetLowerBound(0)])
            {
                iRaster = iRasterArray[iRasterArray.GetLowerBound(0)];  // Größtmögliche
                return;
            }
            iRaster = iRast;
        }

        public int[] GetRasterArray()
        {
            // Hands out the field's own array rather than a copy, so a caller that writes into it
            // changes the steps every method here uses.
            return iRasterArray;
        }

        /// <summary>
        /// Rounds to the nearest table step, using midpoints computed with integer division: 15, 7,
        /// 3 and 1. So 8 gives 10, 6 gives 5, 3 gives 5 and 1 gives 2; only inputs below 1 give 1.
        /// </summary>
        public int ChooseRaster(int inputRaster)
        {
            if (inputRaster >= (iRasterArray[0] + iRasterArray[1]) / 2)
            {
                return iRasterArray[0];
            }

            if (inputRaster >= (iRasterArray[1] + iRasterArray[2]) / 2)
            {
                return iRasterArray[1];
            }

            if (inputRaster >= (iRasterArray[2] + iRasterArray[3]) / 2)
            {
                return iRasterArray[2];
            }

            if (inputRaster >= (iRasterArray[3] + iRasterArray[4]) / 2)
            {
                return iRasterArray[3];
            }

            return iRasterArray[4];
        }

        /// <summary>
        /// Picks the largest table step not above the input, so 19 gives 10 and 8 gives 5; any
        /// input below 2, including zero or negative values, gives the smallest step 1.
        /// </summary>
        public int ChooseRasterLow(int inputRaster)
        {
            if (inputRaster >= iRasterArray[0])
            {
                return iRasterArray[0];
            }

            if (inputRaster >= iRasterArray[1])
            {
                return iRasterArray[1];
            }

            if (inputRaster >= iRasterArray[2])
            {
                return iRasterArray[2];
            }

            if (inputRaster >= iRasterArray[3])
            {
                return iRasterArray[3];
            }

            return iRasterArray[4];
        }

        /// <summary>
        /// Snaps a plate. X and z go to the nearest multiple of the raster returned by getRaster,
        /// and the top face (y plus half the thickness) follows the height rule below. Float
        /// remainders keep the sign of the dividend, which is why positive and negative remainders
        /// are folded separately. A raster of 0 makes every remainder NaN.
        /// </summary>
        public void RasterBauplatte(ref Transform myTransform, float thickness, myBauplatteRaster getRaster, bool bSperreMinus)
        {
            iBauplatteRaster = getRaster();

            // Example with raster 2: x = 3.4 gives remainder 1.4, which is beyond half a raster,
            // so it becomes -0.6 and x ends at 4; x = -3.4 gives -1.4, which becomes 0.6, and x
            // ends at -4.
            float diff = myTransform.position.x % iBauplatteRaster;
            if (diff > 0)
            {
                if (diff > (iBauplatteRaster / 2f))
                {
                    diff -= iBauplatteRaster;
                }
            }
            else
            {
                if (diff < -(iBauplatteRaster / 2f))
                {
                    diff += iBauplatteRaster;
                }
            }

            float diffz = myTransform.position.z % iBauplatteRaster;
            if (diffz > 0)
            {
                if (diffz > (iBauplatteRaster / 2f))
                {
                    diffz -= iBauplatteRaster;
                }
            }
            else
            {
                if (diffz < -(iBauplatteRaster / 2f))
                {
                    diffz += iBauplatteRaster;
                }
            }

            // Height works on the top face. Here the half raster uses integer division (raster 5
            // gives 2), and a positive remainder above it is reduced only by half a raster. With
            // raster 2 and thickness 0.2, a y of 1.5 puts the top at 1.6, the remainder 0.6
            // remains and the top ends at 1.0; a top at 0.6 drops to 0. A negative remainder below
            // minus half is folded by a full raster, so a top at -1.6 ends at -2.
            float diffy = (myTransform.position.y + (thickness / 2)) % iBauplatteRaster;

            if (diffy > 0)
            {
                if (diffy > (iBauplatteRaster / 2))
                {
                    diffy -= iBauplatteRaster / 2;
                }
            }
            else
            {
                if (diffy < -(iBauplatteRaster / 2))
                {
                    diffy += iBauplatteRaster;
                }
            }

            myTransform.position -= new Vector3(diff, diffy, diffz);

            // Unless bSperreMinus is set, a top face that ends below y = 0 is lifted so the top
            // sits exactly at 0, that is, y becomes minus half the thickness.
            if (!bSperreMinus)
            {
                if (myTransform.position.y < -(thickness / 2))
                {
                    myTransform.position += Vector3.up * (-myTransform.position.y - thickness / 2);
                }
            }

        }

        /// <summary>
        /// Same snapping as RasterBauplatte with a fixed raster of 2 and no lift for tops below
        /// zero; it also overwrites the shared iBauplatteRaster with 2. With raster 2 the integer
        /// half is 1, so the worked numbers of RasterBauplatte apply unchanged.
        /// </summary>
        public void RasterBauplatteHaus(ref Transform myTransform, float thickness)
        {
            iBauplatteRaster = 2;

            float diff = myTransform.position.x % iBauplatteRaster;
            if (diff > 0)
            {
                if (diff > (iBauplatteRaster / 2))
                {
                    diff -= iBauplatteRaster;
                }
            }
            else
            {
                if (diff < -(iBauplatteRaster / 2))
                {
                    diff += iBauplatteRaster;
                }
            }

            float diffz = myTransform.position.z % iBauplatteRaster;
            if (diffz > 0)
            {
                if (diffz > (iBauplatteRaster / 2))
                {
                    diffz -= iBauplatteRaster;
                }
            }
            else
            {
                if (diffz < -(iBauplatteRaster / 2))
                {
                    diffz += iBauplatteRaster;
                }
            }

            float diffy = (myTransform.position.y + (thickness / 2)) % iBauplatteRaster;

            if (diffy > 0)
            {
                if (diffy > (iBauplatteRaster / 2))
                {
                    diffy -= iBauplatteRaster / 2;
                }
            }
            else
            {
                if (diffy < -(iBauplatteRaster / 2))
                {
                    diffy += iBauplatteRaster;
                }
            }

            myTransform.position -= new Vector3(diff, diffy, diffz);
        }

        /// <summary>
        /// Places a wall cube: it optionally snaps x and z to the wall raster, sinks or lifts the
        /// cube onto the surface found by sphere casts, and snaps the yaw to 45 degrees. It returns
        /// false early when the surface has the wrong layer or tag, when the cube below is already
        /// snapped but this call is not snapping, or when no surface is found; on those paths the
        /// transform may already have been moved. gameFound is the object it was seated on, or null
        /// if none was set.
        /// </summary>
        public bool alignMeWuerfelR(ref Transform myTransform, bool geRastert, out bool rasterGefunden,
            int mRaster, bool halbRaster, bool wKorr, out GameObject gameFound, bool bIsInHaus = false)
        {
            // Ausrichten an Umgebung sowie Raster


            float diffx;
            float diffz;

            rasterGefunden = false;
            RaycastHit cubeHit, cubeHitneu;
            float fDist;
            float iRasterFinal = 1f;
            Wuerfel2 myWuerfelNeu = null;

            gameFound = null;
            iMauerRaster = mRaster;

            // With halbRaster the grid step is half the wall raster; dividing the int by a float
            // gives a float step, so a wall raster of 5 yields 2.5.
            if (halbRaster)
            {
                iRasterFinal = 2f;
            }

            if (geRastert)
            {
                // With wKorr and a forward that has an x component, the remainder is taken from x
                // shifted by just over half a step, but the correction is applied to the unshifted
                // x, so x lands about half a step off the grid. Example: raster 10, x = 3, facing
                // toward +Z: (3 + 5.025) % 10 = 8.025, folded to -1.975, so x becomes 4.975.
                if (wKorr && Mathf.Abs(myTransform.forward.x) > 0.01f)
                {
                    if (Vector3.Dot(myTransform.forward, Vector3.forward) > 0)
                    {
                        diffx = (myTransform.position.x + iMauerRaster / 1.99f / iRasterFinal) % (iMauerRaster / iRasterFinal);
                    }
                    else
                    {
                        diffx = (myTransform.position.x - iMauerRaster / 1.99f / iRasterFinal) % (iMauerRaster / iRasterFinal);
                    }
                }
                else
                {
                    diffx = myTransform.position.x % (iMauerRaster / iRasterFinal);
                }

                if (diffx > 0)
                {
                    if (diffx > (iMauerRaster / iRasterFinal / 2f))
                    {
                        diffx -= iMauerRaster / iRasterFinal;
                    }
                }
                else
                {
                    if (diffx < -(iMauerRaster / iRasterFinal / 2f))
                    {
                        diffx += iMauerRaster / iRasterFinal;
                    }
                }

                // Under wKorr, z gets a 0.1 offset instead. With right pointing along +X, z = 3
                // and step 10 give remainder 2.9, so z ends at 0.1, a grid line plus 0.1;
                // otherwise z ends 0.1 below a grid line.
                if (wKorr && Mathf.Abs(myTransform.forward.z) > 0.01f)
                {
                    if (Vector3.Dot(myTransform.right, Vector3.right) > 0)
                    {
                        diffz = (myTransform.position.z - 0.1f) % (iMauerRaster / iRasterFinal);
                    }
                    else
                    {
                        diffz = (myTransform.position.z + 0.1f) % (iMauerRaster / iRasterFinal);
                    }
                }
                else
                {
                    diffz = myTransform.position.z % (iMauerRaster / iRasterFinal);
                }

                if (diffz > 0)
                {
                    if (diffz > (iMauerRaster / iRasterFinal / 2f))
                    {
                        diffz -= iMauerRaster / iRasterFinal;
                    }
                }
                else
                {
                    if (diffz < -(iMauerRaster / iRasterFinal / 2f))
                    {
                        diffz += iMauerRaster / iRasterFinal;
                    }
                }
                myTransform.position -= new Vector3(diffx, 0, diffz);
            }


            // Stelle die höhe richtig ein

            float fSphereRadius = 0.4f;

            // The sphere starts one radius above the position, so its lowest point begins at the
            // object's own position, and a hit distance is the drop needed to set that point on
            // the surface.
            RaycastHit[] cubeHits = Physics.SphereCastAll(myTransform.position + Vector3.up * fSphereRadius,
                fSphereRadius, -Vector3.up, 1000f);

            if (cubeHits.Length != 0)
            {
                bool bFound = false;

                // cubeHits[0] only gives cubeHit a value; bFound records whether the loop chose a
                // real candidate.
                cubeHit = cubeHits[0];
                float fMinDistance;

                fMinDistance = 1000f;

                for (int i = 0; i < cubeHits.Length; i++)
                {
                    // Objects named Stillstandskamera and the object itself never count as ground.
                    if (cubeHits[i].collider.gameObject.name == "Stillstandskamera"
                        || cubeHits[i].collider.gameObject == myTransform.gameObject)
                    {
                        continue;
                    }

                    Bauplatte meinBauplatte;

                    meinBauplatte = cubeHits[i].collider.gameObject.GetComponent<Bauplatte>();

                    // When placing inside a house, plates not marked isInHaus are ignored;
                    // colliders without a Bauplatte component still count.
                    if (meinBauplatte != null && !meinBauplatte.isInHaus && bIsInHaus)
                    {
                        continue;
                    }

                    if (cubeHits[i].distance < fMinDistance)
                    {
                        cubeHit = cubeHits[i];
                        bFound = true;
                        fMinDistance = cubeHits[i].distance;
                    }
                }

                // When the nearest hit is untagged, a second pass looks for the nearest other hit,
                // skipping Terrain and anything with the same name, and switches to it only if it
                // lies at most 0.1 further down. Example: an untagged hit at 2.00 and a cube at
                // 2.05 give the cube; with the cube at 2.20 the untagged hit stays.
                if (bFound && cubeHit.collider.gameObject.tag == "Untagged")
                {
                    bool bOkay = false;

                    cubeHitneu = cubeHits[0];

                    try
                    {
                        fDist = 1000f;

                        for (int i = 0; i < cubeHits.Length; i++)
                        {
                            if (cubeHits[i].collider.gameObject.name == "Stillstandskamera"
                               || cubeHits[i].collider.gameObject == myTransform.gameObject)
                            {
                                continue;
                            }

                            if (cubeHits[i].collider.gameObject.name == "Terrain")
                            {
                                continue;
                            }

                            if (cubeHits[i].collider.gameObject.name == cubeHit.collider.gameObject.name)
                            {
                                continue;
                            }

                            if (cubeHits[i].distance >= fDist)
                            {
                                continue;
                            }

                            // fDist is lowered before the window test, so each later hit must be
                            // nearer still; the last one stored is the nearest qualifying hit.
                            fDist = cubeHits[i].distance;

                            if (fDist > fMinDistance + 0.1f)
                            {
                                continue;
                            }

                            cubeHitneu = cubeHits[i];
                            bOkay = true;
                        }
                    }
                    catch
                    {
                        // PASS
                    }

                    if (bOkay)
                    {
                        cubeHit = cubeHitneu;
                    }
                }


                if (bFound)
                {
                    GameObject hitGame = cubeHit.collider.gameObject;

                    // The grid position of the wall cube below is inspected only when its raster
                    // matches this one; a cube with another raster is accepted as ground without
                    // further checks.
                    if (cubeHit.collider.gameObject.CompareTag("wandwuerfel"))
                    {
                        myWuerfelNeu = cubeHit.collider.gameObject.GetComponent<Wuerfel2>();

                        if (Mathf.Approximately(myWuerfelNeu.myWuerfelInfo.fRaster, iMauerRaster))
                        {
                            if (Mathf.Round(myWuerfelNeu.gameObject.transform.position.x) % iMauerRaster == 0.1f)
                            {
                                myTransform.position += Vector3.right * iMauerRaster / 2;

                                if (Physics.SphereCast(myTransform.position + Vector3.up * fSphereRadius,
                                    fSphereRadius, -Vector3.up, out cubeHit, 1000f))
                                {
                                    GameObject helpGame = cubeHit.collider.gameObject;
                                    Debug.Log("Unten: " + cubeHit.collider.gameObject.name);
                                    if (helpGame.CompareTag("wandwuerfel"))
                                    {
                                        myWuerfelNeu = helpGame.GetComponent<Wuerfel2>();
                                        rasterGefunden = myWuerfelNeu.myWuerfelInfo.gerastert;

                                        if (!geRastert)
                                        {
                                            if (rasterGefunden)
                                            {
                                                // dann wird hier schon gerastert!
                                                return false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (hitGame.layer != LayerMask.NameToLayer("Floor") && cubeHit.collider.tag != "Bauplatte")
                                    {
                                        return false;
                                    }
                                }
                            }
                            else if (Mathf.Round(myWuerfelNeu.gameObject.transform.position.z) % iMauerRaster == 0)
                            {
                                // When the cube below sits on a z grid line (its rounded z is a
                                // multiple of the wall raster), the new cube moves half a raster
                                // along +Z and the ground is cast again. The new hit replaces
                                // cubeHit, so the final drop and gameFound come from this second
                                // cast.
                                myTransform.position += Vector3.forward * iMauerRaster / 2;

                                if (Physics.SphereCast(myTransform.position + Vector3.up * fSphereRadius,
                                    fSphereRadius, -Vector3.up, out cubeHit, 1000f))
                                {
                                    GameObject helpGame = cubeHit.collider.gameObject;
                                    Debug.Log("Unten: " + cubeHit.collider.gameObject.name);
                                    if (helpGame.CompareTag("wandwuerfel"))
                                    {
                                        myWuerfelNeu = helpGame.GetComponentInChildren<Wuerfel2>();
                                        // If this call is not snapping but the cube below is,
                                        // placement is refused.
                                        rasterGefunden = myWuerfelNeu.myWuerfelInfo.gerastert;

                                        if (!geRastert)
                                        {
                                            if (rasterGefunden)
                                            {
                                                // dann wird hier schon gerastert!
                                                return false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (hitGame.layer != LayerMask.NameToLayer("Floor") && cubeHit.collider.tag != "Bauplatte")
                                    {
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // Otherwise the snap flag of the cube below is reported through
                                // rasterGefunden, with the same refusal rule.
                                rasterGefunden = myWuerfelNeu.myWuerfelInfo.gerastert;

                                if (!geRastert)
                                {
                                    if (rasterGefunden)
                                    {
                                        // dann wird hier schon gerastert!
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any ground other than a wall cube must be on the Floor layer or tagged
                        // Bauplatte.
                        if (cubeHit.collider.gameObject.layer != LayerMask.NameToLayer("Floor") && cubeHit.collider.tag != "Bauplatte")
                        {
                            return false;
                        }
                    }

                    // Lowers the object by the hit distance so it rests on the chosen surface.
                    myTransform.position -= Vector3.up * cubeHit.distance;

                    gameFound = cubeHit.collider.gameObject;
                }
            }
            else
            {
                // Nothing below: the same sphere is cast upward to find a surface above and lift
                // the object onto it.
                cubeHits = Physics.SphereCastAll(myTransform.position + Vector3.up * fSphereRadius,
                    fSphereRadius, Vector3.up, 1000f);

                // iupper counts the hits minus the first one named Stillstandskamera; the break
                // means at most one such hit is discounted.
                int iupper = cubeHits.Length;

                for (int i = 0; i < cubeHits.Length; i++)
                {
                    if (cubeHits[i].collider.gameObject.name == "Stillstandskamera")
                    {
                        iupper--;
                        break;
                    }
                }

                if (iupper > 0)
                {
                    // Walks the hits from the end of the array and uses the first one not named
                    // Stillstandskamera; it must be on the Floor layer or tagged Bauplatte.
                    for (int i = cubeHits.Length - 1; i >= 0; i--)
                    {
                        cubeHit = cubeHits[i];

                        if (cubeHits[i].collider.gameObject.name != "Stillstandskamera")
                        {
                            GameObject helpGame = cubeHit.collider.gameObject;

                            Debug.Log("Oben: " + cubeHit.collider.gameObject.name);
                            if (helpGame.layer != LayerMask.NameToLayer("Floor") && cubeHit.collider.tag != "Bauplatte")
                            {
                                return false;
                            }

                            myTransform.position += Vector3.up * cubeHit.distance;
                            gameFound = cubeHit.collider.gameObject;
                            break;
                        }
                    }
                }
                else
                {
                    // ==> Bisher wird ziemlich weit nach unten gewandert!

                    myTransform.position += Vector3.up * 50;
                    // Nothing usable above either: the position was raised 50 units and a sphere
                    // as wide as the wall raster is cast down from there, and the first non-camera
                    // hit sets the new height.
                    cubeHits = Physics.SphereCastAll(myTransform.position, iMauerRaster, -Vector3.up, 1000f);
                    // Raycast nach unten

                    if (cubeHits.Length != 0)
                    {
                        for (int i = 0; i < cubeHits.Length; i++)
                        {
                            if (cubeHits[i].collider.gameObject.name != "Stillstandskamera")
                            {
                                myTransform.position -= Vector3.up * cubeHits[i].distance;
                                gameFound = cubeHits[i].collider.gameObject;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // No hit at all, even from 50 units up: placement fails with the position
                        // left raised.
                        Debug.Log("Interner Fehler");
                        return false;
                    }
                }
            }

            // The yaw is snapped only on the success path.
            SetRaster45(ref myTransform);
            return true;
        }

        // ########## Ausrichten wie oben nur mit waagerechter Unterlage, Höhe der Schiene

        public bool alignMeSchiene(ref Transform myTransform, bool geRastert, out bool rasterGefunden)
        {
            // Ausrichten an Umgebung sowie Raster


            float diff;
            float diffz;

            rasterGefunden = false;
            RaycastHit[] cubeHits;
            RaycastHit downHit;

            // Snaps x and z to the shared static iRaster, folding remainders at half a step. With
            // iRaster 20, x = 27 gives remainder 7 and ends at 20; x = 33 gives 13, folded to -7,
            // and ends at 40.
            if (geRastert)
            {
                diff = myTransform.position.x % iRaster;
                if (diff > 0)
                {
                    if (diff > (iRaster / 2f))
                    {
                        diff -= iRaster;
                    }
                }
                else
                {
                    if (diff < -(iRaster / 2f))
                    {
                        diff += iRaster;
                    }
                }

                diffz = myTransform.position.z % iRaster;
                if (diffz > 0)
                {
                    if (diffz > (iRaster / 2f))
                    {
                        diffz -= iRaster;
                    }
                }
                else
                {
                    if (diffz < -(iRaster / 2f))
                    {
                        diffz += iRaster;
                    }
                }
                myTransform.position -= new Vector3(diff, 0, diffz);

            }


            // Stelle die höhe richtig ein

            int iHeight = 5;

            // A sphere of radius 5 starting 5 units above the position is cast down; the first hit
            // in array order that is tagged Bauplatte or named Bauplatte1 sets the new height, and
            // other hits are passed over.
            cubeHits = Physics.SphereCastAll(myTransform.position + Vector3.up * iHeight, iHeight, -Vector3.up, 1000f);

            bool bFound = false;

            for (int i = 0; i < cubeHits.Length; i++)
            {
                if (cubeHits[i].collider.gameObject.tag == "Bauplatte")
                {
                    myTransform.position -= Vector3.up * cubeHits[i].distance;
                    bFound = true;
                    break;
                }
                if (cubeHits[i].collider.gameObject.name == "Bauplatte1")
                {
                    myTransform.position -= Vector3.up * cubeHits[i].distance;
                    bFound = true;
                    break;
                }
                if (cubeHits[i].collider.gameObject.name != "Stillstandskamera" && cubeHits[i].collider.gameObject.name != "Terrain")
                {
                    bFound = false;
                }
            }

            // Fallback: the object is raised 50 units and a sphere of radius iRaster is cast
            // against the Floor layer only; the hit must also carry the Bauplatte tag, otherwise
            // the method fails.
            if (!bFound)
            {
                myTransform.position += Vector3.up * 50;
                // Raycast nach unten

                if (Physics.SphereCast(myTransform.position, iRaster, -Vector3.up, out downHit, 1000f, layerMask))
                {
                    if (downHit.collider.gameObject.tag != "Bauplatte")
                    {
                        return false;
                    }
                    myTransform.position -= Vector3.up * downHit.distance;
                }
                else
                {
                    Debug.Log("Interner Fehler");
                    return false;
                }
            }
            // Rail yaw is snapped in 22.5-degree steps, finer than the 45 degrees used for wall
            // cubes.
            SetRaster22_5(ref myTransform);

            return true;
        }

        /// <summary>
        /// Snaps x and z to the nearest multiple of raster and, because the subtracted vector
        /// carries the current y, sets y to 0. Example with raster 2: (3.4, 7, -1.2) becomes (4, 0,
        /// -2).
        /// </summary>
        public void RasterLampe(ref Transform myTransform, float raster)
        {
            float diff;
            float diffz;

            diff = myTransform.position.x % raster;
            if (diff > 0)
            {
                if (diff > (raster / 2))
                {
                    diff -= raster;
                }
            }
            else
            {
                if (diff < -(raster / 2))
                {
                    diff += raster;
                }
            }

            diffz = myTransform.position.z % raster;
            if (diffz > 0)
            {
                if (diffz > (raster / 2))
                {
                    diffz -= raster;
                }
            }
            else
            {
                if (diffz < -(raster / 2))
                {
                    diffz += raster;
                }
            }
            myTransform.position -= new Vector3(diff, myTransform.position.y, diffz);

        }

        // Neue Raster Prozeduren test und so...
        // ===============================================

        public void RasterBasis(ref Transform myTransform, float raster)
        {
            // Transform.position is a property and cannot be passed by ref, so it is copied,
            // snapped through the Vector3 overload and written back.
            Vector3 myVector = myTransform.position;

            RasterBasis(ref myVector, raster);

            myTransform.position = myVector;
        }


        /// <summary>
        /// Rounds x and z to the nearest multiple of raster and leaves y unchanged. A remainder of
        /// exactly half is not folded, so ties go toward zero: 3 with raster 2 becomes 2 and -3
        /// becomes -2.
        /// </summary>
        public void RasterBasis(ref Vector3 myVector, float raster)
        {
            float diff;
            float diffz;

            diff = myVector.x % raster;
            if (diff > 0)
            {
                if (diff > (raster / 2))
                {
                    diff -= raster;
                }
            }
            else
            {
                if (diff < -(raster / 2))
                {
                    diff += raster;
                }
            }

            diffz = myVector.z % raster;
            if (diffz > 0)
            {
                if (diffz > (raster / 2))
                {
                    diffz -= raster;
                }
            }
            else
            {
                if (diffz < -(raster / 2))
                {
                    diffz += raster;
                }
            }

            myVector -= new Vector3(diff, 0, diffz);

        }

        /// <summary>
        /// Applies the x and z rounding of RasterBasis to an offset vector; y follows the
        /// half-raster rule of RasterFloat, so with raster 2 a y of 1.6 becomes 1 and -1.6 becomes
        /// -2.
        /// </summary>
        public void RasterPosDiff(ref Vector3 posDiff, float myRaster)
        {
            float diff = posDiff.x % myRaster;
            if (diff > 0)
            {
                if (diff > (myRaster / 2))
                {
                    diff -= myRaster;
                }
            }
            else
            {
                if (diff < -(myRaster / 2))
                {
                    diff += myRaster;
                }
            }

            float diffz = posDiff.z % myRaster;
            if (diffz > 0)
            {
                if (diffz > (myRaster / 2))
                {
                    diffz -= myRaster;
                }
            }
            else
            {
                if (diffz < -(myRaster / 2))
                {
                    diffz += myRaster;
                }
            }

            float diffy = posDiff.y % myRaster;
            if (diffy > 0)
            {
                if (diffy > myRaster / 2)
                {
                    diffy -= myRaster / 2;
                }
            }
            else if (diffy < -myRaster / 2)
            {
                diffy += myRaster;
            }
            posDiff -= new Vector3(diff, diffy, diffz);
        }

        /// <summary>
        /// Positive values go down to a multiple of half the raster: a remainder up to half is
        /// removed entirely, a larger one only down to half. With raster 5, 7.4 gives 5 and 9 gives
        /// 7.5. Negative values round to the nearest full multiple, so -9 gives -10.
        /// </summary>
        public float RasterFloat(float myValue, float myRaster)
        {
            float diff = myValue % myRaster;
            if (diff > 0)
            {
                if (diff > (myRaster / 2))
                {
                    diff -= myRaster / 2;
                }
            }
            else
            {
                if (diff < -(myRaster / 2))
                {
                    diff += myRaster;
                }
            }

            return myValue - diff;
        }




    }
}
