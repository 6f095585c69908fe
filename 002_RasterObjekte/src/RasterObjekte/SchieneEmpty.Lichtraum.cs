/*
 * Checks whether a new track piece fits, by moving and rotating a clearance-profile object
 * ("Lichtraumprofil") along the piece's path and testing each position with Rigidbody sweep tests.
 * The path depends on the track type: straight, a bumper, a 22.5° arc, or a switch, which is
 * straight or a 45° arc plus a backward sweep. Poses, the arc frame (myEmpty2/myTrans2), the last
 * hit and the step counter iStatic live in fields. With bDebug or bDebug2 set, a call stops after
 * one step and returns 2, and the next call resumes from iStatic. The other methods delete a
 * strand's tracks, detach menu button listeners and forward a track-laying call.
 */
using UnityEngine;
using UnityEngine.UI;

// Skript verwaltet dden Schienenpfad der im Train Station Maker gelegt wird

namespace RasterObjekte
{
    public partial class SchieneEmpty : MonoBehaviour
    {
        /// <summary>
        /// Returns a result code for a piece of type typ and sweep length laenge. nachRechts picks
        /// the side an arc bends to. A track hit at the far end is returned through game, and the
        /// backward sweep of the curved switch uses game2. bAnfangsSchiene adds a downward check
        /// and a check behind the piece. bAbwaerts makes Terrain and Bauplatte1 hits count on
        /// straight pieces.
        /// </summary>
        int CheckLichte(schieneTyp typ, float laenge, bool nachRechts, ref GameObject game,
            bool bKurve, ref GameObject game2, bool bAnfangsSchiene, bool bAbwaerts)
        {
            // Besides the listed codes, the curved switch branch can return 5, when both its
            // forward arc and its backward sweep found a track to join.
            int iErgebnis = 0;                  // Abfrageergebnis 1 - belegt 0 - alles frei 2 - Unterbrechung eingeleitet 3 - Kurve-Gerade-Anshcluss 4 - Kurven-Kurven-Anschluss
            // Vertical offset added above the track transform for every profile placement in this
            // method.
            float fmehr = 9.41f;

            // The helper object is created once, hidden, and reused, so myTrans2 can hold a fixed
            // start frame while the profile moves along an arc.
            if (myEmpty2 == null)
            {
                myEmpty2 = new GameObject();
                myEmpty2.name = "xxx3";
                myEmpty2.SetActive(false);
            }

            // The profile is activated and fetched on each call, and most exits deactivate it
            // again, so every new early return needs a matching deActivate.
            myScript.activate("Lichtraumprofil");
            myLichtraum = myScript.GetObject("Lichtraumprofil");
            // Sweep tests move the rigidbody's colliders from the current transform, so each sweep
            // below is preceded by placing the profile.
            Rigidbody rb = myLichtraum.GetComponent<Rigidbody>();
            // Test der Anfangsschiene nach unten
            if (bAnfangsSchiene)
            {
                bool bGut = true;
                // Lifts the profile to camera height plus fmehr above the track, then sweeps it
                // straight down a distance of camera height plus 12.5.
                myLichtraum.transform.position = myTrans.position + (myStillstandsKamera.transform.position.y + fmehr) * Vector3.up;
                RaycastHit[] sweepHits = rb.SweepTestAll(-myTrans.up,
                                myStillstandsKamera.transform.position.y+ 12.5f);
                // Holds the nearest Bauplatte hit seen so far; starting at 1000 means any other
                // collider is rejected until a plate has been met.
                float fDistance = 1000;
                for (int i = 0; i < sweepHits.Length; i++)
                {
                    // These named colliders never count as obstacles for the downward test.
                    if (sweepHits[i].collider.name == "Stillstandskamera") continue;
                    if (sweepHits[i].collider.name == "Terrain") continue;
                    if (sweepHits[i].collider.name == "Bauplatte1") continue;
                    if (sweepHits[i].collider.name == "ZeigerCursor") continue;

                    // Plate hits only lower the reference distance; they never fail the test
                    // themselves.
                    if (sweepHits[i].collider.tag == "Bauplatte")
                    {
                        if (fDistance > sweepHits[i].distance)
                            fDistance = sweepHits[i].distance;
                    }
                    else
                    {
                        // A non-plate collider nearer than the nearest plate recorded so far means
                        // something sits between the piece and its base, so the test fails.
                        if (sweepHits[i].distance < fDistance)
                        {
                            bGut = false;
                            break;
                        }
                    }
                }

                // Failing the downward test ends the check at once with 1, before any sweep along
                // the track.
                if (!bGut)
                {
                    myScript.deActivate("Lichtraumprofil");
                    return 1;
                }
            }


            // In either debug mode the profile is not reset, so a resumed call continues from the
            // position the previous step left it in.
            if (!bDebug2)
                if (!bDebug)
                {
                    myLichtraum.transform.position = new Vector3(myTrans.position.x,
                    myTrans.position.y + fmehr, myTrans.position.z);
                    myLichtraum.transform.rotation = myTrans.rotation;
                }

            // Sweep Lichtraum

            switch (typ)
            {
                // Both straight types share the same sweep; geradeV only differs in how a hit
                // track is reported.
                case schieneTyp.gerade:
                case schieneTyp.geradeV:
                    int i;
                    // In debug mode the pass resumes at iStatic; the value 5 means all passes were
                    // done, so counting starts again at 0.
                    if (bDebug)
                        i = iStatic == 5 ? 0 : iStatic;
                    else
                        i = 0;
                    // Up to five sweeps: each pass ends the loop with a result, unless the blocker
                    // is the origin track, which shifts the profile 1 unit forward and retries.
                    // Five origin hits in a row leave the result at 0.
                    for (; i < 5; i++)
                    {
                        bool b1 = false;
                        float fDistance = 1000;
                        GameObject myGame = null;
                        // Sweeps the whole piece length along the profile's forward axis;
                        // SweepTestAll returns every collider on the way.
                        RaycastHit [] myHits = rb.SweepTestAll(myLichtraum.transform.forward, laenge - 0);
                        for (int j = 0; j < myHits.Length; j++)
                        {
                            if (myHits[j].collider.name == "Stillstandskamera") continue;
                            // Terrain and Bauplatte1 are ignored unless bAbwaerts is set, in which
                            // case they fall through to the tag checks below.
                            if (myHits[j].collider.name == "Terrain" && !bAbwaerts) continue;
                            if (myHits[j].collider.name == "Bauplatte1" && !bAbwaerts) continue;

                            // Plate hits record the nearest plate and its object; with bAbwaerts
                            // even a plate counts as blocking.
                            if (myHits[j].collider.tag == "Bauplatte")
                            {
                                if (fDistance > myHits[j].distance)
                                {
                                    fDistance = myHits[j].distance;
                                    myGame = myHits[j].collider.gameObject;
                                    if (bAbwaerts)
                                        b1 = true;
                                }
                            }
                            else
                            {
                                // A non-plate collider nearer than the nearest plate recorded so
                                // far blocks the piece and ends the scan of this sweep.
                                if (myHits[j].distance < fDistance)
                                {
                                    myGame = myHits[j].collider.gameObject;
                                    b1 = true;
                                    break;
                                }
                            }
                        }
                        if (b1)
                        {
                            // Overlap with the track the piece starts from is expected: shifting 1
                            // unit forward and sweeping again moves the profile past it.
                            if (herkunftsSchiene != null && myGame == herkunftsSchiene.Schiene)
                            {
                                myLichtraum.transform.position = myLichtraum.transform.position + myLichtraum.transform.forward;
                                if (bDebug)
                                {
                                    myScript.MessageBox("Debug Unterbrechung");
                                    iStatic = i + 1;
                                    return 2;
                                }
                                continue;
                            }
                            // fDistance here is the nearest plate distance seen before the blocker
                            // (1000 if none), not the track's own distance, so without an earlier
                            // plate hit any laenge below 1005 passes this test.
                            if (myGame.tag == "Schiene")
                            {
                                // Ist es eine Kreuzung
                                if (typ == schieneTyp.geradeV || fDistance > laenge - 5)
                                {
                                    game = myGame;
                                }
                            }
                            // Any blocker gives 1, even when a track was handed back through game.
                            iErgebnis = 1;
                            break;
                        }
                        else
                        {
                            // A sweep with no blocker means the path is free; debug mode reports
                            // the step as 2 instead.
                            if (bDebug)
                            {
                                iStatic = i + 1;
                                myScript.MessageBox("Debug Unterbrechung leer");
                                return 2;
                            }
                            iErgebnis = 0;
                            break;
                        }
                    }


                    // Keeps the profile's final position for later use.
                    mPosition = myLichtraum.transform.position;
                    break;
                case schieneTyp.gebogen:
                {
                    // The arc is checked in 10 steps, each sweeping laenge/10 forward.
                    float schritte = 10f;
                    int k;
                    // Resumes at iStatic in debug mode; 10 means a finished run and restarts at 0.
                    if (bDebug)
                        k = iStatic == schritte ? 0 : iStatic;
                    else
                        k = 0;

                    // The start pose is saved and the frame set only on step 0 in debug mode;
                    // resumed calls reuse the fields from the first call.
                    if (bDebug)
                    {
                        if (k == 0)
                        {
                            mPosition = myLichtraum.transform.position;
                            mQuat = myLichtraum.transform.rotation;
                            mScal = myLichtraum.transform.localScale;
                            // myTrans2 keeps the start pose fixed, so every step position below is
                            // computed from the same origin, not from the moving profile.
                            myTrans2 = myEmpty2.transform;
                            myTrans2.position = myLichtraum.transform.position;
                            myTrans2.rotation = myLichtraum.transform.rotation;

                            // Widens the profile by 10% along x for the arc sweep; the saved mScal
                            // is restored after the loop.
                            myLichtraum.transform.localScale = new Vector3(
                                myLichtraum.transform.localScale.x * 1.1f, 
                                myLichtraum.transform.localScale.y,
                                myLichtraum.transform.localScale.z);

                            // quer is the sideways direction the arc bends to: right of the track,
                            // or left when nachRechts is false.
                            quer= myTrans.right;
                            if (!nachRechts)
                                quer = -quer;
                        }
                    }
                    else
                    {
                        // Outside debug mode the same setup as step 0 runs on every call.
                        mPosition = myLichtraum.transform.position;
                        mQuat = myLichtraum.transform.rotation;
                        mScal = myLichtraum.transform.localScale;
                        myTrans2 = myEmpty2.transform;
                        myTrans2.position = myLichtraum.transform.position;
                        myTrans2.rotation = myLichtraum.transform.rotation;

                        myLichtraum.transform.localScale = new Vector3(
                            myLichtraum.transform.localScale.x * 1.1f, 
                            myLichtraum.transform.localScale.y,
                            myLichtraum.transform.localScale.z);

                        quer = myTrans.right;
                        if (!nachRechts)
                            quer = -quer;
                    }

                    // Steps k = 0..9 place the profile along the arc, so the last step is at k/10
                    // = 0.9.
                    for (; k < schritte; k++)
                    {
                        // Forward share is k/10 of laenge; sideways share is
                        // kQuer·laenge·sin(π/8·k/10)/sin(π/8). Example k = 5: forward 0.5·laenge,
                        // sideways about 0.51·kQuer·laenge.
                        myLichtraum.transform.position = (myTrans2.position + myTrans2.forward * laenge * (k / schritte)
                            + quer * kQuer * laenge * (Mathf.Sin(Mathf.PI/8*(k/schritte)) / Mathf.Sin(Mathf.PI / 8)));

                        // Heading turns by 22.5·k/10 degrees, e.g. 20.25° on the last step k = 9,
                        // with the sign chosen by the bend side.
                        if (nachRechts)
                            myLichtraum.transform.rotation = myTrans2.rotation * Quaternion.Euler(0, 22.5f * k / schritte, 0);
                        else
                            myLichtraum.transform.rotation = myTrans2.rotation *Quaternion.Euler(0, -22.5f * k / schritte, 0);
                        // SweepTest reports only the nearest hit along laenge/10 from the current
                        // step position.
                        if (rb.SweepTest(myLichtraum.transform.forward, out hitInfo2, laenge / schritte))
                        {
                            // Hits on the origin or following track are passed over outside debug
                            // mode, and the loop goes on to the next step.
                            if (herkunftsSchiene != null && hitInfo2.collider.gameObject == herkunftsSchiene.Schiene || 
                                folgeSchiene != null && hitInfo2.collider.gameObject == folgeSchiene.Schiene)
                            {
                                if (bDebug)
                                {
                                    myScript.MessageBox("Debug Unterbrechung");
                                    iStatic = k + 1;
                                    return 2;
                                }
                            }
                            else
                            {
                                // In debug mode a hit on the object named like mySchiene2 pauses
                                // with its own message.
                                if (bDebug && hitInfo2.collider.gameObject.name == mySchiene2.gameObject.name)
                                {
                                    iStatic = k + 1;
                                    myScript.MessageBox("Debug Unterbrechung 2");
                                    return 2;
                                }
                                else
                                 if (hitInfo2.collider.gameObject.tag == "Schiene" && k == schritte - 1)
                                {
                                    // Only a track hit on the last step counts as a join: it is
                                    // handed back through game and the loop ends with 1, so the
                                    // pose is restored below.
                                    game = hitInfo2.collider.gameObject;
                                    iErgebnis = 1;
                                    break;
                                }
                                // Any other hit, or a track hit before the last step, ends the
                                // check with 1 at once.
                                myScript.deActivate("Lichtraumprofil");
                                return 1;
                            }
                        }
                        else
                        {
                            // A free step continues silently outside debug mode; in debug mode it
                            // pauses after each step.
                            if (bDebug)
                            {
                                iStatic = k + 1;
                                myScript.MessageBox("Debug Unterbrechung 3");
                                return 2;
                            }
                        }
                    }
                    // Puts back the pose and the unwidened scale saved before the loop.
                    myLichtraum.transform.position = mPosition;
                    myLichtraum.transform.rotation = mQuat;
                    myLichtraum.transform.localScale = mScal; 
                    break;
                }
                // The bumper check sweeps up to five times, stepping 1 unit forward past the
                // origin (or following) track each time it is hit.
                case schieneTyp.Prellbock:
                    for (int i9 = 0; i9 < 5; i9++)
                    {
                        // myHits and hitInfo2 here are fields, shared with the check behind a
                        // starting track.
                        myHits = rb.SweepTestAll(myLichtraum.transform.forward, laenge);
                        bool bTreffer = false;
                        for (int j = 0; j < myHits.Length; j++)
                        {
                            // The first hit that is not the camera is taken as the blocker; other
                            // names and tags are not filtered here.
                            if (myHits[j].collider.gameObject.name == "Stillstandskamera") continue;
                            bTreffer = true;
                            hitInfo2 = myHits[j];
                            break;
                        }
                        if (bTreffer)
                        {
                            // herkunftsSchiene takes precedence: when it is set, folgeSchiene is
                            // not considered, and any other hit fails with 1.
                            if (herkunftsSchiene != null)
                            {
                                if (hitInfo2.collider.gameObject == herkunftsSchiene.Schiene)
                                {
                                    myLichtraum.transform.position = myLichtraum.transform.position + myLichtraum.transform.forward;
                                }
                                else
                                {
                                    myScript.deActivate("Lichtraumprofil");
                                    return 1;
                                }
                            }
                            else
                                if (folgeSchiene != null)
                            {
                                if (hitInfo2.collider.gameObject == folgeSchiene.Schiene)
                                {
                                    myLichtraum.transform.position = myLichtraum.transform.position + myLichtraum.transform.forward;
                                }
                                else
                                {
                                    myScript.deActivate("Lichtraumprofil");
                                    return 1;
                                }
                            }
                            else
                            {
                                // A bumper with neither neighbour set is reported as inconsistent
                                // and treated as blocked.
                                myScript.MessageBox("Inkonsistenz Check Lichte");
                                myScript.deActivate("Lichtraumprofil");
                                return 1;
                            }
                        }
                        else
                        {
                            // No blocker within laenge means the bumper fits: 0.
                            myScript.deActivate("Lichtraumprofil");
                            return 0;
                        }

                    }
                    // Five sweeps that all met the neighbour track end as blocked.
                    myScript.deActivate("Lichtraumprofil");
                    return 1;

                // A switch is checked as a straight sweep when bKurve is false, otherwise as a 45°
                // arc followed by a backward sweep.
                case schieneTyp.Weiche:
                    if (!bKurve)
                    {
                        // Resumes at iStatic in debug mode; 5 means a finished run and restarts at
                        // 0.
                        int j;
                        if (bDebug)
                            j = iStatic == 5 ? 0 : iStatic;
                        else
                            j = 0;
                        for (; j < 5; j++)
                        {
                            // Every hit first moves the profile 1/5 unit forward, so a retry after
                            // an origin hit starts slightly further along.
                            if (rb.SweepTest(myLichtraum.transform.forward, out hitInfo2, laenge))
                            {
                                myLichtraum.transform.position = myLichtraum.transform.position + myLichtraum.transform.forward/5;
                                // herkunftsSchiene must be set here; an origin hit is skipped
                                // outside debug mode and the next pass runs.
                                if (hitInfo2.collider.gameObject == herkunftsSchiene.Schiene)
                                {
                                    if (bDebug)
                                    {
                                        myScript.MessageBox("Debug Unterbrechung");
                                        iStatic = j + 1;
                                        return 2;
                                    }
                                }
                                else
                                {
                                    // A track hit within 2.5 of the far end counts as a join (3,
                                    // handed back through game); example laenge 20: hits beyond
                                    // 17.5. Any other hit gives 1.
                                    if (hitInfo2.collider.gameObject.tag == "Schiene" && hitInfo2.distance > laenge - 2.5f)
                                    {
                                        game = hitInfo2.collider.gameObject;
                                        iErgebnis = 3;
                                        break;
                                    }
                                    iErgebnis = 1;
                                    break;
                                }
                            }
                            else
                            {
                                // A free sweep gives 0; five origin hits in a row also leave 0.
                                iErgebnis = 0;
                                break;
                            }
                        }
                        // Keeps the profile's final position for later use.
                        mPosition = myLichtraum.transform.position;
                        break;
                    }
                    else
                    {
                        // Kurve
                        float fSchritte = 10f;

                        // Bei Weiche nach Rechts fbPrellbock, bei "Schleifenweiche" eine kleine Kurve schrittweise prüfen
                        // bei langen Schienenstücken auch von der Mitte aus der Weiche prüfen
                        if (!bDebug2)
                        {
                            // In debug mode the arc resumes at iStatic; 10 restarts at 0. With
                            // bDebug2 set this arc is skipped, as it was completed before the
                            // backward phase.
                            int k;
                            if (bDebug)
                                k = iStatic == fSchritte ? 0 : iStatic;
                            else
                                k = 0;

                            // Same setup as the plain arc: save the pose once, fix the frame in
                            // myTrans2, widen x by 10%, pick the bend side; resumed debug calls
                            // reuse it.
                            if (bDebug)
                            {
                                if (k == 0)
                                {
                                    mPosition = myLichtraum.transform.position;
                                    mQuat = myLichtraum.transform.rotation;
                                    mScal = myLichtraum.transform.localScale;
                                    myTrans2 = myEmpty2.transform;
                                    myTrans2.position = myLichtraum.transform.position;
                                    myTrans2.rotation = myLichtraum.transform.rotation;

                                    myLichtraum.transform.localScale = new Vector3(
                                        myLichtraum.transform.localScale.x * 1.1f,
                                        myLichtraum.transform.localScale.y,
                                        myLichtraum.transform.localScale.z);

                                    quer = myTrans2.right;
                                    if (!nachRechts)
                                        quer = -quer;
                                }
                            }
                            else
                            {
                                mPosition = myLichtraum.transform.position;
                                mQuat = myLichtraum.transform.rotation;
                                mScal = myLichtraum.transform.localScale;
                                myTrans2 = myEmpty2.transform;
                                myTrans2.position = myLichtraum.transform.position;
                                myTrans2.rotation = myLichtraum.transform.rotation;

                                myLichtraum.transform.localScale = new Vector3(
                                    myLichtraum.transform.localScale.x * 1.1f,
                                    myLichtraum.transform.localScale.y,
                                    myLichtraum.transform.localScale.z);

                                // quer comes from myTrans2, which carries the profile's rotation.
                                quer = myTrans2.right;
                                if (!nachRechts)
                                    quer = -quer;
                            }

                            // With t = k/9, the steps k = 0..9 run from the start (t = 0) to the
                            // full arc end (t = 1).
                            for (; k < fSchritte; k++)
                            {
                                // Forward part is laenge·t·cos(π/4·t)/cos(π/4), sideways part is
                                // (√2 − 0.9975)·laenge·t·sin(π/4·t)/sin(π/4). At t = 1 this gives
                                // laenge forward and (√2 − 0.9975)·laenge sideways.
                                myLichtraum.transform.position = ((myTrans2.position 
                                    + myTrans2.forward * laenge * (k / (fSchritte-1))
                                    * Mathf.Cos((Mathf.PI / 4) * (k / (fSchritte-1))) / Mathf.Cos(Mathf.PI / 4))
                                    + quer * (Mathf.Sqrt(2) - 0.9975f) * laenge * (k / (fSchritte - 1))
                                    * (Mathf.Sin((Mathf.PI / 4) * (k / (fSchritte - 1)))
                                    / Mathf.Sin(Mathf.PI / 4)));

                                // Heading turns by 45·t degrees, e.g. 15° at k = 3 and 45° at k =
                                // 9.
                                if (nachRechts)
                                    myLichtraum.transform.rotation = myTrans2.rotation *
                                        Quaternion.Euler(0, 45f * k / (fSchritte - 1), 0);
                                else
                                    myLichtraum.transform.rotation = myTrans2.rotation
                                        * Quaternion.Euler(0, -45f * k / (fSchritte - 1), 0);

                                // The profile is pulled back by laenge/10 − 1 (a division, then
                                // minus 1) so the sweep of laenge/10 covers the stretch around the
                                // step point. Example laenge 20: start 1 unit behind, sweep 2
                                // units.
                                myLichtraum.transform.position -= myLichtraum.transform.forward * (laenge / fSchritte-1);
                                if (rb.SweepTest(myLichtraum.transform.forward, out hitInfo2, laenge / fSchritte))
                                {
                                    // The pull-back is undone on both branches, so the next step
                                    // and the saved end position use the true arc point.
                                    myLichtraum.transform.position += myLichtraum.transform.forward * (laenge / fSchritte-1);

                                    // herkunftsSchiene must be set; origin hits are skipped
                                    // outside debug mode.
                                    if (hitInfo2.collider.gameObject == herkunftsSchiene.Schiene)
                                    {
                                        if (bDebug)
                                        {
                                            myScript.MessageBox("Debug Unterbrechung");
                                            iStatic = k + 1;
                                            return 2;
                                        }
                                    }
                                    else
                                    {
                                        // In debug mode a hit on the object named like mySchiene2
                                        // pauses with its own message.
                                        if (bDebug && hitInfo2.collider.gameObject.name == mySchiene2.gameObject.name)
                                        {
                                            iStatic = k + 1;
                                            myScript.MessageBox("Debug Unterbrechung 2");
                                            return 2;
                                        }
                                        else
                                         if (hitInfo2.collider.gameObject.tag == "Schiene" && k == fSchritte - 1)
                                        {
                                            // On the last step a track hit farther than laenge/10
                                            // − 2.5 counts as a join (3); for laenge up to 25 that
                                            // limit is at most 0, so any track hit qualifies.
                                            if (hitInfo2.collider.gameObject.tag == "Schiene" && hitInfo2.distance > laenge / fSchritte- 2.5)
                                            {
                                                game = hitInfo2.collider.gameObject;
                                                iErgebnis = 3;
                                                break;
                                            }
                                            iErgebnis = 1;
                                            break;
                                        }
                                        // Any non-origin hit before the last step, or a non-track
                                        // hit on it, blocks the piece and returns 1.
                                        myScript.deActivate("Lichtraumprofil");
                                        return 1;
                                    }
                                }
                                else
                                {
                                    // In debug mode free steps pause, except the last one, which
                                    // sets 2 and falls through to the backward phase.
                                    myLichtraum.transform.position += myLichtraum.transform.forward * (laenge / fSchritte - 1);
                                    if (bDebug)
                                    {
                                        iStatic = k + 1;
                                        myScript.MessageBox("Debug Unterbrechung 3");
                                        if (iStatic != fSchritte)
                                            return 2;
                                        iErgebnis = 2;
                                    }                                    
                                }
                            }
                        }

                        // The backward sweep runs unless the last arc step already returned a
                        // plain block.
                        if (iErgebnis != 1)
                        {
                            // Moves from debug phase one to phase two: bDebug is cleared, bDebug2
                            // set and the counter reset, so the next calls resume in the backward
                            // sweep.
                            if (bDebug)
                            {
                                bDebug = false;
                                bDebug2 = true;
                                iStatic = 0;
                                myTrans2.position = myLichtraum.transform.position;

                                // myDirection is the horizontal unit vector of the profile's yaw;
                                // e.g. yaw 90° gives Vector3.right.
                                myDirection = Vector3.forward * Mathf.Cos(myLichtraum.transform.rotation.eulerAngles.y * Mathf.PI / 180) +
                                    Vector3.right * Mathf.Sin(myLichtraum.transform.rotation.eulerAngles.y * Mathf.PI / 180);
                            }

                            // Phase two resumes at iStatic; 5 restarts at 0. Outside debug mode
                            // the frame is anchored at the arc end, where the loop left the
                            // profile.
                            int j;
                            if (bDebug2)
                                j = iStatic == 5 ? 0 : iStatic;
                            else
                            {
                                j = 0;
                                myTrans2.position = myLichtraum.transform.position;

                                myDirection = Vector3.forward * Mathf.Cos(myLichtraum.transform.rotation.eulerAngles.y * Mathf.PI / 180) +
                                    Vector3.right * Mathf.Sin(myLichtraum.transform.rotation.eulerAngles.y * Mathf.PI / 180);
                            }

                            // Five positions go back from the arc end along myDirection at
                            // laenge·j/4; example laenge 20: 0, 5, 10, 15 and 20 units back.
                            for (; j < 5; j++)
                            {
                                myLichtraum.transform.position = myTrans2.position - myDirection * laenge * (j / 4f);

                                // Each step sweeps laenge/5 opposite to the profile's forward
                                // axis, with the arc-end rotation kept.
                                if (rb.SweepTest(-myLichtraum.transform.forward, out hitInfo2, laenge / 5))
                                {
                                    // herkunftsSchiene must be set; an origin hit skips straight
                                    // to the next position.
                                    if (hitInfo2.collider.gameObject == herkunftsSchiene.Schiene)
                                    {
                                        if (bDebug)
                                        {
                                            myScript.MessageBox("Debug Unterbrechung 4");
                                            iStatic = j + 1;
                                            return 2;
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        // A track farther than laenge/5 − 2.5 (1.5 for laenge 20)
                                        // is handed back through game2; the result becomes 5 if
                                        // the arc already found a join (3), otherwise 3. Any other
                                        // hit gives 1.
                                        if (hitInfo2.collider.gameObject.tag == "Schiene" && hitInfo2.distance > laenge / 5 - 2.5f)
                                        {
                                            game2 = hitInfo2.collider.gameObject;
                                          
                                            if (iErgebnis == 3)
                                                iErgebnis = 5;
                                            else
                                                iErgebnis = 3;
                                            break;
                                        }
                                        else
                                        {
                                            iErgebnis = 1;
                                            break;
                                        }
                                    }
                                }
                                // In phase two each step that found nothing pauses the check.
                                if (bDebug2)
                                {
                                    iStatic = j + 1;
                                    myScript.MessageBox("Debug Unterbrechung 4");
                                    return 2;
                                }
                            }
                        }
                        // Restores the pose and scale saved before the arc; debug pauses return
                        // before this and keep the changed pose for the next call.
                        myLichtraum.transform.position = mPosition;
                        myLichtraum.transform.rotation = mQuat;
                        myLichtraum.transform.localScale = mScal;                        
                    }
                    break;
                default:
                    // An unhandled type leaves the result at 0, so a starting track still gets the
                    // check behind it.
                    myScript.MessageBox("CheckLichte: Nicht behandelter Schienentyp");
                    break;
            }

            // A starting track that is free ahead is also checked behind: the profile is turned
            // 180° and swept over the length of the SchienePrellbock template under myVorlagen,
            // with the same rules as the bumper case.
            if (bAnfangsSchiene && iErgebnis == 0)
            {
                myLichtraum.transform.position = new Vector3(myTrans.position.x,
                myTrans.position.y + fmehr, myTrans.position.z);
                myLichtraum.transform.rotation = Quaternion.Euler(myTrans.rotation.eulerAngles.x,
                    myTrans.rotation.eulerAngles.y + 180,myTrans.rotation.eulerAngles.z);

                int i;
                for (i = 0; i < 5; i++)
                {
                    // The sweep length is read from the template's Schiene component on each pass.
                    myHits = rb.SweepTestAll(myLichtraum.transform.forward, myVorlagen.transform.Find("SchienePrellbock").
                        gameObject.GetComponent<Schiene>().laengeSchiene);
                    bool bTreffer = false;
                    for (int j = 0; j < myHits.Length; j++)
                    {
                        if (myHits[j].collider.gameObject.name == "Stillstandskamera") continue;
                        bTreffer = true;
                        hitInfo2 = myHits[j];
                        break;
                    }
                    if (bTreffer)
                    {
                        // As in the bumper case, herkunftsSchiene takes precedence over
                        // folgeSchiene, and a neighbour hit moves the profile 1 unit further.
                        if (herkunftsSchiene != null)
                        {
                            if (hitInfo2.collider.gameObject == herkunftsSchiene.Schiene)
                            {
                                myLichtraum.transform.position = myLichtraum.transform.position + myLichtraum.transform.forward;
                            }
                            else
                            {
                                myScript.deActivate("Lichtraumprofil");
                                return 1;
                            }
                        }
                        else
                        if (folgeSchiene != null)
                        {
                            if (hitInfo2.collider.gameObject == folgeSchiene.Schiene)
                            {
                                myLichtraum.transform.position = myLichtraum.transform.position + myLichtraum.transform.forward;
                            }
                            else
                            {
                                myScript.deActivate("Lichtraumprofil");
                                return 1;
                            }
                        }
                        else
                        {
                            myScript.MessageBox("Inkonsistenz Check Lichte");
                            myScript.deActivate("Lichtraumprofil");
                            return 1;
                        }
                    }
                    else
                    {
                        // Nothing behind the starting track means the piece fits: 0.
                        myScript.deActivate("Lichtraumprofil");
                        return 0;
                    }

                }
                // Five sweeps that all met the neighbour track count as blocked.
                myScript.deActivate("Lichtraumprofil");
                return 1;
            }


            // In debug modes the profile stays active between the stepping calls.
            if (!bDebug && !bDebug2)
                myScript.deActivate("Lichtraumprofil");

            return iErgebnis; 
        }

        // Gebe alle Schienen, die Bauplatten und die Menüs, Buttons und Textur für die Schnittstelle aus der 
        // Schienenliste dieses Schienenstrangs
        private void deleteSchienen()
        {
            // Suche das Child, das die Instanzen der Bauplatten enthält
            GameObject kinderRahmen1 = gameObject.transform.Find("Bloecke").gameObject;
            // Gehe durch das Child und vernichte alle Bauplatten
            for (int i = 0; i < kinderRahmen1.transform.childCount; i++)
                Destroy(kinderRahmen1.transform.GetChild(i).gameObject);
            // Gehe die Schienenliste durch und vernichte alle Schienen
            foreach (SchienenStruct s in mySchienenliste)
            {
                // Track objects are destroyed only for entries with iNumSchiene above 0; every
                // entry's SchieneBild is destroyed.
                if (s.iNumSchiene > 0)
                {
                   // Unity's Destroy takes effect at the end of the frame, so the list can still
                   // be read after these calls.
                   Destroy(s.Schiene);
                }
                Destroy(s.SchieneBild);
            }
            // Leere die Schienenliste dieses Schienenstrangs
            mySchienenliste.Clear();
            // After this the list is null, so it must be assigned again before the strand lays or
            // iterates tracks.
            mySchienenliste = null;
        }

        /// <summary>
        /// Detaches the track-laying menu: each button drops its listeners and its reference, then
        /// the menu is deactivated. The null checks let the method run more than once.
        /// </summary>
        public void MenueSchienenLegenAushaengen()
        {
            if (myUnterbrechenButton != null)
            {
                myUnterbrechenButton.onClick.RemoveAllListeners();
                myUnterbrechenButton = null;
            }
            // This button drops only its OnButtonSchienenLegenPressed handler and keeps its
            // reference, unlike the others.
            if (mySchienenLegenButton != null)
            mySchienenLegenButton.onClick.RemoveListener(OnButtonSchienenLegenPressed);
            if (myLoeschenButton != null)
            {
                myLoeschenButton.onClick.RemoveAllListeners();
                myLoeschenButton = null;
            }
            if (myZurueckButton != null)
            {
                myZurueckButton.onClick.RemoveAllListeners();
                myZurueckButton = null;
            }
            if (myFertigButton != null)
            {
                myFertigButton.onClick.RemoveAllListeners();
                myFertigButton = null;
            }
            if (myMehrButton != null)
            {
                myMehrButton.onClick.RemoveAllListeners();
                myMehrButton = null;
            }



            // Deactivation runs even when no button was attached.
            myScript.deActivate("MenueSchienenLegen");
        }

        /// <summary>
        /// Detaches the extended menu the same way: listeners removed, references cleared, menu
        /// deactivated.
        /// </summary>
        public void MenueSchieneMehrAushaengen()
        {
            if (myAbschliessenButton != null)
            {
                myAbschliessenButton.onClick.RemoveAllListeners();
                myAbschliessenButton = null;
            }

            if (myAuswahlButton != null)
            {
                myAuswahlButton.onClick.RemoveAllListeners();
                myAuswahlButton = null;
            }

            if (myAuswahlButtonGeschlossen != null)
            {
                myAuswahlButtonGeschlossen.onClick.RemoveAllListeners();
                myAuswahlButtonGeschlossen = null;
            }

            if (myAbbruchButton != null)
            {
                myAbbruchButton.onClick.RemoveAllListeners();
                myAbbruchButton = null;
            }

            if (myWeicheLinksButton != null)
            {
                myWeicheLinksButton.onClick.RemoveAllListeners();
                myWeicheLinksButton = null;
            }

            if (myWeicheRechtsButton != null)
            {
                myWeicheRechtsButton.onClick.RemoveAllListeners();
                myWeicheRechtsButton = null;
            }

            if (myWeicheLinksRButton != null)
            {
                myWeicheLinksRButton.onClick.RemoveAllListeners();
                myWeicheLinksRButton = null;
            }

            if (myWeicheRechtsRButton != null)
            {
                myWeicheRechtsRButton.onClick.RemoveAllListeners();
                myWeicheRechtsRButton = null;
            }

            if (myWeicheKRechtsButton != null)
            {
                myWeicheKRechtsButton.onClick.RemoveAllListeners();
                myWeicheKRechtsButton = null;
            }

            if (myWeicheKLinksButton != null)
            {
                myWeicheKLinksButton.onClick.RemoveAllListeners();
                myWeicheKLinksButton = null;
            }

            // The signal buttons lose their listeners but keep their references.
            if (mySignalRueckwaertsButton != null)
            {
                mySignalRueckwaertsButton.onClick.RemoveAllListeners();
            }

            if (mySignalVorwaertsButton != null)
            {
                mySignalVorwaertsButton.onClick.RemoveAllListeners();
            }

            // Deactivation runs even when no button was attached.
            myScript.deActivate("MenueSchieneMehr");
        }

        /// <summary>
        /// Overload that forwards the direction with false as the second argument.
        /// </summary>
        private void FolgeschieneLegen(schieneRichtung i)
        {
            FolgeschieneLegen(i, false);
        }
    }
}
