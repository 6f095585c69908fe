/*
 * Builds new scene objects from the templates under "Vorlagen" (flowers, shrubs, trees, ball
 * generators and further build plates), docks plates next to or above the current one, deletes
 * plates or their containers, and records a finished plate as batch parameters. The plant and
 * generator handlers share one pattern: clone a template, wire it to this plate and its
 * Objektbedienung, then place it either at the camera script's pointer or on this plate.
 * Horizontal docking clones this plate, chooses one of four sides from the camera's position and
 * hands that side to BauplatteAndockenFortsetzen on the clone, which reloads its scene references
 * and calls dockHor. Vertical docking either stacks a plate one storey higher inside a house or
 * snaps it to the pointer. Ending an edit goes through OnButtonFertigPressed: a full parameter set
 * on the first batch run, otherwise only changed link flags, always closed by stepEnd.
 */
using System;
using System.Timers;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using System.ComponentModel;


using UnityEngine.EventSystems;
using Random = System.Random;

///Klasse_Bauplatte
///Diese Klasse verwaltet die Bauplatten und die Aktionen an ihnen
///teils auch an Containern.    Innenausbau.

namespace RasterObjekte
    {
    public partial class Bauplatte : MonoBehaviour
        {
        /// <summary>
        /// Clones "Pflanzen/Blumen/Blume1" from the templates, links it to this plate, places it,
        /// names it with the next flower number from Inaktiv and activates it. SetActive(true) runs
        /// only after every field has been assigned, so if the template is inactive the clone is
        /// inactive too and its enable logic already sees those references.
        /// </summary>
        public void OnButtonBlumeNeuPressed()                    // Methode, bei welcher eine neue Pflanze instanziiert wird. (vorher Blume)
            {
            // The Vorlagen lookup is cached in the field; the three plant handlers and the ball
            // generator search by name only while the field is still null.
            if (myVorlagen == null)                                 // hier das Vorlagenobjekt finden
                {
                myVorlagen = GameObject.Find("Vorlagen");

                }

            // Find uses a path relative to the Vorlagen object, so the template has to sit at
            // exactly Pflanzen/Blumen/Blume1 below it.
            GameObject BlumeClone = (GameObject)Instantiate(myVorlagen.transform.Find("Pflanzen/Blumen/Blume1").gameObject);          // das Objekt erzeugen und ...
            Pflanze myPflanzeScript = BlumeClone.GetComponent<Pflanze>();       // das Skript auch noch

            myPflanzeScript.myObjektBedienung = myObjektBedienung;          // Objektbedienung bleibt die selbe...
            myPflanzeScript.batch = false;                                                  // batch ist true, falls mit dem Objekt danach gebatched werden soll... normalerweise nicht!!

            // The plant stores this plate's flower button; the shrub and tree handlers below
            // assign the same button.
            myPflanzeScript.myButtonPflanzeObjektG = myButtonBlumeNeu.gameObject;
            myPflanzeScript.myBauplatteSelect = gameObject;


            // This temporary empty object only holds this plate's position, so tr4.position.y
            // equals transform.position.y; it is destroyed a few lines below.
            GameObject myEmpty4 = new GameObject();                                // ein "leeres" Game Object
            Transform tr4 = myEmpty4.transform;
            tr4.position = transform.position;

            // A pointer value of Vector3.negativeInfinity counts as "no pointer"; any other value
            // is used as the spawn point.
            if (!myStillstandsScript.GetZeiger().Equals(Vector3.negativeInfinity))
                {
                    BlumeClone.transform.position = myStillstandsScript.GetZeiger();
                    // The argument is the vector from the camera to a point 10 units back along
                    // the view direction and 3 units above the pointer. Example: camera at (0,5,0)
                    // looking along +z, pointer at (0,0,20): (0,0,20) - (0,5,0) - (0,0,10) +
                    // (0,3,0) = (0,-2,10).
                    myStillstandsScript.Nachfahren(myStillstandsScript.GetZeiger() - myStillstandskamera.transform.position - myStillstandskamera.transform.forward * 10f + Vector3.up * 3);
                    // The pointer is cleared once it has been used, so the next creation falls
                    // back to placing the object on the plate unless a new pointer is set.
                    myStillstandsScript.destroyZeiger();
                }
            else
                {
                // Without a pointer the flower's pivot sits centred on the plate, half of
                // thickness above the plate's centre; with thickness 2 and the plate at y = 0 that
                // is y = 1.
                BlumeClone.transform.position = new Vector3(gameObject.transform.position.x, tr4.position.y + thickness /2f, gameObject.transform.position.z);    // Position der Blume
                }
            Destroy(myEmpty4);


            // The camera turns toward the new object only for a non-copy plate and only when the
            // batch script's setPosReleased returns true.
            if (!bCopy && myBatchScript.setPosReleased())
                {
                myStillstandsScript.LookAt(BlumeClone.transform.position);
                }

            // The number comes from Inaktiv, so names follow one sequence across all plates.
            BlumeClone.name = "Blume" + myInactiveScript.GetBlumeNummer().ToString();
            BlumeClone.SetActive(true);

            }

        /// <summary>
        /// Same flow as the flower handler; only the template path, the name prefix and the camera
        /// offset differ, here 50 units back and 15 up.
        /// </summary>
        public void OnButtonStrauchNeuPressed()                    // Methode, bei welcher ein neuer Strauch instanziiert wird. (vorher Blume)
            {
            if (myVorlagen == null)                                 // hier das Vorlagenobjekt finden
                {
                myVorlagen = GameObject.Find("Vorlagen");
                }

            GameObject StrauchClone = (GameObject)Instantiate(myVorlagen.transform.Find("Pflanzen/Straeucher/Busch1").gameObject);          // das Objekt erzeugen und ...

            Pflanze myPflanzeScript = StrauchClone.GetComponent<Pflanze>();         // das Skript auch noch

            myPflanzeScript.myObjektBedienung = myObjektBedienung;          // Objektbedienung bleibt die selbe...
            myPflanzeScript.batch = false;                                                  // batch ist true, falls mit dem Objekt danach gebatched werden soll... normalerweise nicht!!
            myPflanzeScript.myButtonPflanzeObjektG = myButtonBlumeNeu.gameObject;
            myPflanzeScript.myBauplatteSelect = gameObject;

            GameObject myEmpty4 = new GameObject();
            Transform tr4 = myEmpty4.transform;
            tr4.position = transform.position;




            // The offset is larger than for flowers: 50 units back along the view and 15 up from
            // the pointer.
            if (!myStillstandsScript.GetZeiger().Equals(Vector3.negativeInfinity))
                {
                StrauchClone.transform.position = myStillstandsScript.GetZeiger();
                myStillstandsScript.Nachfahren(myStillstandsScript.GetZeiger() - myStillstandskamera.transform.position - myStillstandskamera.transform.forward * 50f + Vector3.up * 15);
                myStillstandsScript.destroyZeiger();
                }
            else
                {
                StrauchClone.transform.position = new Vector3(gameObject.transform.position.x, tr4.position.y + thickness / 2f, gameObject.transform.position.z);    // Position des Strauchs
                }
            Destroy(myEmpty4);


            if (!bCopy && myBatchScript.setPosReleased())
                {
                myStillstandsScript.LookAt(StrauchClone.transform.position);
                }

            StrauchClone.name = "Strauch" + myInactiveScript.GetStrauchNummer().ToString();
            StrauchClone.SetActive(true);

            }


        /// <summary>
        /// Same flow as the flower handler with the tree template "Pflanzen/Baeume/Baum1" and the
        /// widest camera offset: 150 units back and 30 up.
        /// </summary>
        public void OnButtonBaumNeuPressed()                    // Methode, bei welcher ein neuer Baum instanziiert wird. (vorher Blume)
            {
            if (myVorlagen == null)                                 // hier das Vorlagenobjekt finden
                {
                myVorlagen = GameObject.Find("Vorlagen");
                }

            GameObject BaumClone = (GameObject)Instantiate(myVorlagen.transform.Find("Pflanzen/Baeume/Baum1").gameObject);          // das Objekt erzeugen und ...

            Pflanze myPflanzeScript = BaumClone.GetComponent<Pflanze>();         // das Skript auch noch

            myPflanzeScript.myObjektBedienung = myObjektBedienung;          // Objektbedienung bleibt die selbe...
            myPflanzeScript.batch = false;                                                  // batch ist true, falls mit dem Objekt danach gebatched werden soll... normalerweise nicht!!
            myPflanzeScript.myButtonPflanzeObjektG = myButtonBlumeNeu.gameObject;
            myPflanzeScript.myBauplatteSelect = gameObject;

            GameObject myEmpty4 = new GameObject();
            Transform tr4 = myEmpty4.transform;
            tr4.position = transform.position;

            if (!myStillstandsScript.GetZeiger().Equals(Vector3.negativeInfinity))
                {
                BaumClone.transform.position = myStillstandsScript.GetZeiger();
                myStillstandsScript.Nachfahren(myStillstandsScript.GetZeiger() - myStillstandskamera.transform.position - myStillstandskamera.transform.forward * 150f + Vector3.up * 30);
                myStillstandsScript.destroyZeiger();
                }
            else
                {
                BaumClone.transform.position = new Vector3(gameObject.transform.position.x, tr4.position.y + thickness / 2f, gameObject.transform.position.z);    // Position des Baums
                }
            Destroy(myEmpty4);

            if (!bCopy && myBatchScript.setPosReleased())
                {
                myStillstandsScript.LookAt(BaumClone.transform.position);
                }

            BaumClone.name = "Baum" + myInactiveScript.GetBaumNummer().ToString();
            BaumClone.SetActive(true);

            }


        /// <summary>
        /// Parameterless entry point for the button: no copy, no position offset, original ID 0.
        /// </summary>
        public void OnButtonKugelgeneratorNeuPressed()
            {
            OnButtonKugelgeneratorNeuPressed(false,Vector3.zero,0);
            }
        /// <summary>
        /// The bCopy parameter hides the field of the same name, so only the value passed in
        /// reaches the generator. posDiff shifts only the fallback placement, not the pointer
        /// placement.
        /// </summary>
        public void OnButtonKugelgeneratorNeuPressed(bool bCopy, Vector3 posDiff, int IdOri)
            {
            if (myVorlagen == null)                                 // hier das Vorlagenobjekt finden
                {
                myVorlagen = GameObject.Find("Vorlagen");
                }

            GameObject nKugelClone = (GameObject)Instantiate(myVorlagen.transform.Find("Kugelgenerator").gameObject);          // das Objekt erzeugen und ...
            Kugelgenerator myKugelgeneratorScript = nKugelClone.GetComponent<Kugelgenerator>();         // das Skript auch noch

            if (!myStillstandsScript.GetZeiger().Equals(Vector3.negativeInfinity))
                {
                nKugelClone.transform.position = myStillstandsScript.GetZeiger();
                // The camera offset is 50 units back along the view and 5 up from the pointer.
                myStillstandsScript.Nachfahren(myStillstandsScript.GetZeiger() - myStillstandskamera.transform.position - myStillstandskamera.transform.forward * 50f + Vector3.up * 5);
                myStillstandsScript.destroyZeiger();
                }
            else
                {
                // The clone's own y is subtracted and half the plate's height plus 10 is added.
                // Example: plate at (0,2,0) with localScale.y 4, clone at y = 0, posDiff zero: y =
                // 2 + (0 + 2 + 10) = 14.
                nKugelClone.transform.position = transform.position + Vector3.up * (-nKugelClone.transform.position.y + ((transform.localScale.y)/2f) + 10f) + posDiff;    // Position des Kugelgenerators
                }

            myKugelgeneratorScript.myObjectBedienung = myObjektBedienung;          // Objektbedienung bleibt die selbe...
            // Unlike the plants, which always get false, the generator takes over this plate's own
            // batch flag.
            myKugelgeneratorScript.batch = batch;                                                  // batch ist true, falls mit dem Objekt danach gebatched werden soll... normalerweise nicht!!
            myKugelgeneratorScript.myBauplatteSelect = gameObject;
            myKugelgeneratorScript.myButtonKugelgenerator = myButtonKugelgeneratorNeu.gameObject;
            // Post-increment: the generator gets the current counter value and the plate's counter
            // then moves on by one, so generators made from this plate get 0, 1, 2 and so on if
            // the counter starts at 0.
            myKugelgeneratorScript.iNummer = myKugelgeneratorNummer++;
            myKugelgeneratorScript.bCopy = bCopy;
            // Copy state and original ID are passed on unchanged for the generator's own batch
            // handling.
            myKugelgeneratorScript.IdOri = IdOri;

            nKugelClone.SetActive(true);
            }






        /// <summary>
        /// Toggles the house submenu. If the rail submenu is open it is closed first, so at most
        /// one of the two submenus is attached; pressing again detaches the house submenu.
        /// </summary>
        public void OnButtonHausNeuPressed()                    // Methode, bei welcher ein neues Haus instanziiert wird. (vorher Blume)
            {
            if (myToggleSchienen)
                {
                UntermenueSchienensystemAushaengen();
                myToggleSchienen = false; ;
                }
            if (!myToggleHaeuser)
                {
                UntermenueHaeuserEinhaengen();
                myToggleHaeuser = true;
                }
            else
                {
                UntermenueHaeuserAushaengen();
                myToggleHaeuser = false; ;
                }
            }

        /// <summary>
        /// Mirror of the house toggle: it closes an open house submenu first, then toggles the rail
        /// submenu.
        /// </summary>
        public void OnButtonSchienensystemNeuPressed()                    // Methode, bei Auswahl des Menüs für neue Schienensysteme
            {
            if (myToggleHaeuser)
                {
                UntermenueHaeuserAushaengen();
                myToggleHaeuser = false; ;
                }
            if (!myToggleSchienen)
                {
                UntermenueSchienensystemEinhaengen();
                myToggleSchienen = true;
                }
            else
                {
                UntermenueSchienensystemAushaengen();
                myToggleSchienen = false; ;
                }
            }

        /// <summary>
        /// Docks a copy of this plate beside it on the side facing the camera. The side is turned
        /// into a mode of 0 to 3, the clone's position is computed, and the clone continues in
        /// BauplatteAndockenFortsetzen while this plate is disabled.
        /// </summary>
        public void OnButtonBauplatteAndockenPressed()
            {
            myStillstandsScript.lookSuspend();
            // The clone is made from this plate's own GameObject, so it inherits its scale and
            // rotation. The camera's look is suspended while the clone is created.
            GameObject BauplatteClone = (GameObject)Instantiate(gameObject);            // Prefab für neue Bauplatte instanziieren
            myStillstandsScript.lookResume();
            myInactiveScript.GetActGruppe();
            // The camera and its script are fetched again before the direction is computed.
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;    // die Blickkamera besorgen
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
            // The temporary object is kept in a field because delGame destroys it one frame later,
            // on both the success and the abort path.
            myGame = new GameObject();                                                          // ein leeres Objekt, um ersteinmal die Position/Rotation zu berechnen.

            Transform tr4 = myGame.transform;                                                   // dessen Transform bestimmen...

            // dif points from the plate to the camera; with its y removed only the horizontal
            // direction counts.
            Vector3 dif = myStillstandsScript.getPosition() - transform.position;                        // Richtungsunterschied zwischen alter Bauplatte und der Kamera
            dif -= Vector3.up * dif.y;                                                          // nur x-z  bleibt beachtenswert

            Vector3 ksFw = myStillstandskamera.transform.forward;                                             // forward um die Kamera
            ksFw -= Vector3.up * ksFw.y;
            // Below 45 or above 135 degrees the view is mostly along the world z axis, so the z
            // branch is used; in between it is mostly along x.
            float iGamm = Vector3.Angle(ksFw, Vector3.forward);                  // Drehwinkelunterschied zwischen letzte_Bauplatte.forward und Kamera.forward in Grad (0-360)
            if (iGamm < 45f || iGamm > 135f)
                {
                // If the camera is horizontally closer to the plate centre than the plate's z
                // scale, dif is pushed one plate length along z in the viewing direction, so a
                // camera standing over the plate still gives a clear side. Example: z scale 16,
                // camera 3 units toward +z and looking along +z: dif goes from (0,0,3) to
                // (0,0,19).
                if (dif.magnitude < gameObject.transform.localScale.z)                         // falls der Kameraabstand kleiner ist als der Halbwert der Länge der letzten Platte, dann um die Länge addieren
                    {
                    if (Vector3.Dot(ksFw, Vector3.forward) >= 0f)
                        {
                        dif += Vector3.forward * gameObject.transform.localScale.z;
                        }
                    else
                        {
                        dif -= Vector3.forward * gameObject.transform.localScale.z;
                        }
                    }
                }
            else
                {
                // Same correction along x, using the camera's flattened right vector to pick the
                // sign.
                if (dif.magnitude < gameObject.transform.localScale.x)
                    {
                    Vector3 actR = myStillstandskamera.transform.right;
                    actR -= Vector3.up * actR.y;
                    if (Vector3.Dot(actR, Vector3.right) >= 0f)
                        {
                        dif += Vector3.right * gameObject.transform.localScale.x;
                        }
                    else
                        {
                        dif -= Vector3.right * gameObject.transform.localScale.x;
                        }
                    }
                }

            dif = dif.normalized;                                                                    //   volle Richtung

            // int.MinValue marks "no side found". A test passes only when the unit vector from the
            // camera to the plate lies within about 41.4 degrees of an axis (dot product above
            // 0.75). A view from a 45 degree diagonal gives about 0.707 on both axes, so no mode
            // is set and docking aborts.
            int mEtage = int.MinValue;
            if (Vector3.Dot(-dif, Vector3.forward) > 0.75f)
                {
                // Mode 0: the plate lies toward +z from the camera. The x part is removed so dif
                // becomes a pure z direction pointing back to the camera.
                mEtage = 0;
                dif -= Vector3.right * dif.x;
                }
            else if (Vector3.Dot(-dif, Vector3.right) > 0.75f)
                {
                // Mode 1: the plate lies toward +x from the camera; only the x part is kept.
                mEtage = 1;
                dif -= Vector3.forward * dif.z;
                }
            else if (Vector3.Dot(-dif, -Vector3.forward) > 0.75f)
                {
                // Mode 2: the plate lies toward -z from the camera.
                mEtage = 2;
                dif -= Vector3.right * dif.x;
                }
            else if (Vector3.Dot(-dif, -Vector3.right) > 0.75f)
                {
                // Mode 3: the plate lies toward -x from the camera.
                mEtage = 3;
                dif -= Vector3.forward * dif.z;
                }

            // After one component has been removed, normalising gives a unit axis vector such as
            // (0,0,-1).
            dif = dif.normalized;                                                                    //   volle Richtung

            if (mEtage == int.MinValue)
                {
                // When no side is found the clone is removed; the temporary object is still
                // cleaned up by delGame below.
                myInactiveScript.MessageBox("Unklare Richtung beim Andocken. Abbruch");
                Destroy(BauplatteClone);
                }
            else
                      {

                // Moves one plate size along the chosen axis toward the camera. Example: plate at
                // (0,0,0) with scale (10,2,16) in mode 0: dif = (0,0,-1), |Dot| = 16, new position
                // (0,0,-16), so the equally sized clone touches this plate.
                tr4.position = transform.position + dif * (Mathf.Abs(Vector3.Dot(transform.localScale, dif)));

                BauplatteClone.transform.position = tr4.position;
                Bauplatte myBauplatteClonScript = BauplatteClone.GetComponent<Bauplatte>();

                // The clone is a copy of this object, so this check also tells whether this plate
                // has an iDscript. If it has none, a modification of this plate is begun in the
                // batch and its ID is kept in iDalt.
                if (BauplatteClone.GetComponent<iDscript>() == null)
                    {
                    iDalt = myBatchScript.beginMod(gameObject, 1, "Bauplatte");
                    iDscript usD = gameObject.GetComponent<iDscript>();

                    }

                // The clone is marked as a normal interactive plate outside any container, with
                // bFortsetzen set.
                myBauplatteClonScript.batch = false;
                myBauplatteClonScript.bFortsetzen = true;
                myBauplatteClonScript.isInContainer = false;

                // This plate's edit submenu is detached, using the object variant when an
                // Objektbedienung is present.
                if (myObjektBedienung != null)
                    {
                    UntermenueBauplatteBearbeitenObjektAushaengen();
                    myObjektBedienung.UntermenueBauplatteLoeschen();
                    }
                else
                    {
                    UntermenueBauplatteBearbeitenAushaengen();
                    }
                // The clone receives the mode and this plate as reference object. This plate is
                // then disabled so only the clone stays active for editing.
                myBauplatteClonScript.BauplatteAndockenFortsetzen(mEtage,gameObject);
                enabled = false;
                bToggleFortsetzen = false;
                }
            StartCoroutine(delGame());
            }

        

        /// <summary>
        /// Destroys myGame at the end of the frame. Coroutines keep running on a disabled
        /// MonoBehaviour, so this still runs after enabled was set to false above.
        /// </summary>
        private IEnumerator delGame()
            {

            yield return new WaitForEndOfFrame();

            Destroy(myGame);
            myGame = null;
            }

        /// <summary>
        /// Creates a plate from the "Bauplatte" template. Without a pointer it is placed one storey
        /// above this plate, which must sit inside a house (a parent named Etage… or Fundament…).
        /// With a pointer it is snapped to the pointer and, when the pointed object is a plate
        /// inside a house, moved into that house's Innenausbau.
        /// </summary>
        public void OnButtonBauplatteAndockenVPressed()     // erstellt eine komplett neue Bauplatte. orientiert sich dabei an der Position des Cursors
            {

            myVorlagen = GameObject.Find("Vorlagen");
            myBauplatteTemplate = null;

            // The loop does not stop at the first match, so if several children are named
            // "Bauplatte" the last one is used; if none is, the template stays null and
            // Instantiate cannot create a plate.
            for (int i = 0; i < myVorlagen.transform.childCount; i++)
                {
                GameObject go1 = myVorlagen.transform.GetChild(i).gameObject;
                if (go1.name == "Bauplatte")
                    {
                    myBauplatteTemplate = go1;
                    }
                }
            
            
            GameObject BauplatteClone = (GameObject)Instantiate(myBauplatteTemplate);            // Prefab für neue Bauplatte instanziieren

            myInactiveScript.GetActGruppe();

            // myEmpty4 is a field here, unlike the local temporary objects in the plant handlers,
            // and is reused below as the snapping helper for the pointer case.
            myEmpty4 = new GameObject();
            Transform tr4 = myEmpty4.transform;
            // In batch mode the start position comes from the batch script instead of from this
            // plate.
            if (!batch)
                {
                tr4.position = transform.position;
                }
            else
                {
                tr4.position = myBatchScript.getPosition();
                }

            if (myRaster == null)
                {
                myRaster = myStillstandskamera.gameObject.GetComponent<Raster>();
                }

            myRaster.RasterBauplatte(ref tr4, 10f, GetRasterBauplatte,batch);         // auf Raster 2 runden

            // Starting height for stacking: the top of this plate, its y plus thickness.
            float iStAppend = transform.position.y + thickness;
            bool bZeiger = false;

            if (Vector3.Equals(myStillstandsScript.GetZeiger(), Vector3.negativeInfinity))
            {
                bool bFundBas = false,bFundEtg = false;

                // Walks up the parents of this plate and stops at the first ancestor whose name
                // starts with "Etage" or "Fundament".
                Transform tr4c = transform;
                Etage myObErdgeschoss = null;
                
                while (tr4c.parent != null)
                    {
                    tr4c = tr4c.parent;
                    if (tr4c.name.StartsWith("Etage"))
                        {
                        bFundEtg = true;
                        break;
                        }

                    if (tr4c.name.StartsWith("Fundament"))
                        {
                        bFundBas = true;
                        break;
                        }
                    }

                // A null parent here means no such ancestor exists, or the ancestor found is a
                // root object; in both cases the clone and the helper are destroyed and the method
                // returns.
                if (tr4c.parent == null)                    //  Es soll kein neues Haus erzeugt werden
                    {

                    myInactiveScript.MessageBox("Andocken geht nur falls auf einer Bauplatte ein Haus gebaut wird");
                    Destroy(BauplatteClone);
                    BauplatteClone = null;

                    Destroy(myEmpty4);
                    myEmpty4 = null;

                    return;
                    }
                else
                    {
                    if (bFundBas)
                        {
                        // Above a foundation the next storey is Etage1, found under the
                        // foundation's parent at Etagen/Etage1.
                        myObErdgeschoss = tr4c.parent.Find("Etagen/Etage1").GetComponent<Etage>();
                    }
                    else if (bFundEtg)
                        {
                        // The storey number is read from the name after "Etage" and the next one
                        // is looked up. Example: "Etage3" gives 3, so "Etage4" is looked for under
                        // the same parent. A name whose rest is not a whole number makes int.Parse
                        // throw.
                        int iErEt = int.Parse(tr4c.name.Substring(5));
                        iErEt++;
                        Transform trNaechste = tr4c.parent.Find("Etage" + iErEt);
                        if (trNaechste != null)
                            {
                            myObErdgeschoss = trNaechste.GetComponent<Etage>();
                            }
                    }
                    // Without a next storey, for example on the top floor, the height stays at the
                    // plate's top.
                    if (myObErdgeschoss != null)
                        { 
                        // Adds one storey height. Example: plate at y = 0 with thickness 2,
                        // EtagenRaster 3 and EtagenHoehe 2.5 gives 2 + 7.5 = 9.5.
                        iStAppend += myObErdgeschoss.EtagenRaster * myObErdgeschoss.EtagenHoehe;
                        }
                    // x and z come from this plate; y is the higher of camera height and computed
                    // storey height.
                    BauplatteClone.transform.position = new Vector3(transform.position.x, Mathf.Max(myStillstandskamera.transform.position.y, iStAppend), transform.position.z);
                    } 
                }
            else
                {
                Vector3 vZ = myStillstandsScript.GetZeiger();
                // With a pointer the plate is first put half its thickness above the pointer, then
                // snapped through a helper raised another 0.5 units.
                BauplatteClone.transform.position = vZ + thickness/2f * Vector3.up;
                Transform myEmpty4Rast  = myEmpty4.transform;
                myEmpty4Rast.position = BauplatteClone.transform.position + 0.5f * Vector3.up;

                myRaster.RasterBauplatteHaus(ref myEmpty4Rast, thickness);
                BauplatteClone.transform.position = myEmpty4Rast.position;
                // Destroy is deferred to the end of the frame, so myEmpty4's transform is still
                // usable below as tr3.
                Destroy((myEmpty4Rast.gameObject));

                UntermenueBauplatteBearbeitenObjektAushaengen();

                // The pointed object is fetched before destroyZeiger is called.
                GameObject myZeiGO = myStillstandsScript.GetZeigerObject();
                myStillstandsScript.destroyZeiger();
                Bauplatte myZeiB = myZeiGO.GetComponent<Bauplatte>();
                if (myZeiB != null)
                    {
                    // For a plate placed on a plate inside a house the new plate gets fixed
                    // dimensions 10 by 2 by 16 and raster 2.
                    if (myZeiB.isInHaus)
                        {
                        Bauplatte myBau = BauplatteClone.GetComponent<Bauplatte>();
                        myBau.thickness = 2f;
                        myBau.mRaster = 2;
                        BauplatteClone.transform.localScale = new Vector3(10f, 2f, 16f);

                        Vector3 pos1 = BauplatteClone.transform.position;
                        Vector3 scale1 = BauplatteClone.transform.localScale;

                        Transform tr3 = myEmpty4.transform;
                        // The helper is put under the pointed object's parent so getDirParent can
                        // resolve the Innenausbau from there.
                        tr3.SetParent(myZeiGO.transform.parent);

                        getDirParent(ref tr3);

                        myBau.bAufsetzenInHaus = true;
                        myBau.isInHaus = true;

                        // SetParent keeps the world position but adapts the local scale to the new
                        // parent, so scale and position are set again from the saved values.
                        BauplatteClone.transform.SetParent(tr3);
                        BauplatteClone.transform.localScale = scale1;
                        BauplatteClone.transform.position = pos1;

                        // Moves the camera 10 units back along its view and resets its speed
                        // steps.
                        myStillstandsScript.Nachfahren(-myStillstandskamera.transform.forward * 10f);
                        myStillstandsScript.resetGeschwindikeitsSchritte();
                        }
                    }
                BauplatteClone.GetComponent<Bauplatte>().bZeiger = true;
                bZeiger = true;
                
                }

            Destroy(myEmpty4);
            myEmpty4 = null;

            if (!bCopy && myBatchScript.setPosReleased())
                {
                myStillstandsScript.LookAt(BauplatteClone.transform.position);
                }

            Bauplatte myBauplatteClonScript = BauplatteClone.GetComponent<Bauplatte>();
            myBauplatteClonScript.batch = false;


            // Plates made without a pointer are flagged for vertical docking; plates made at a
            // pointer are flagged bAufsetzen instead.
            if (!bZeiger)
                {
                myBauplatteClonScript.bBefehlDockVert = true;
                }
            else
                {
                myBauplatteClonScript.bAufsetzen = true;                            // Wichtig!! Die letzte Bauplatte soll ja nicht weiterverändert werden..
                // This runs after the in-house branch and replaces the thickness of 2 set there
                // with this plate's thickness.
                myBauplatteClonScript.thickness = thickness;
                }
            // The new plate takes over this plate's Objektbedienung before it is activated.
            myBauplatteClonScript.myObjektBedienung = myObjektBedienung;
            BauplatteClone.SetActive(true);
            }

        /// <summary>
        /// Moves myTrBasis to the Innenausbau transform that should hold a new plate. A Container
        /// parent is stepped over first; a Fundament parent leads to Etage1's Innenausbau; an
        /// Innenausbau parent is used directly; any other parent is treated as a child of an Etage,
        /// whose Innenausbau is taken. If the needed Etage component is missing, myTrBasis stays
        /// unchanged.
        /// </summary>
        private void getDirParent(ref Transform myTrBasis)                  // holt die Directory-Eltern.
                                      {   // myTrBasis ist die entsprechende Variable für den Fundamentblock oder den letzten Etagenblock

            if (myTrBasis.parent.GetComponent<Container>()!=null)            // falls das Eltern ein container ist
                {
                myTrBasis = myTrBasis.parent;
                }
            if (myTrBasis.parent.name == "Fundament")
                {
                Etage myObErdgeschoss = myTrBasis.parent.parent.Find("Etagen/Etage1").GetComponent<Etage>();
                    if (myObErdgeschoss != null)
                        {
                        myTrBasis = myObErdgeschoss.transform.Find("Innenausbau");
                        }
                    }
            else if(myTrBasis.parent.name == "Innenausbau")
                    {
                    myTrBasis = myTrBasis.parent;
                    }
            else  // Etage
                {
                    Etage myEtage = (myTrBasis.parent.parent).GetComponent<Etage>();
                    if (myEtage != null)
                        {
                        myTrBasis = myEtage.transform.Find("Innenausbau");
                        }
                }
        }


        /// <summary>
        /// Overload without a reference object; dockHor then receives null.
        /// </summary>
        public void BauplatteAndockenFortsetzen(int mode)
            {
            BauplatteAndockenFortsetzen(mode, null);

            }
        /// <summary>
        /// Sets up a freshly cloned plate. Link flags and found-plate references are cleared so the
        /// plate starts without neighbours. Scene references are looked up again by name, the plate
        /// is renamed with the next plate number, its menu is attached, and dockHor runs with the
        /// given mode. Only after that are bCallback and enabled set to true.
        /// </summary>
        public void BauplatteAndockenFortsetzen(int mode, GameObject myGameLook)
            {
            myBauplatteGefunden=null;
            bLinkNorden=false;
            bLinkSueden=false;
            bLinkOsten=false;
            bLinkWesten=false;
            myBauplScript=null;

            myInactive = GameObject.Find("InaktivierbareObjekte");
            myVorlagen = GameObject.Find("Vorlagen");

            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();

            gameObject.name = "Bauplatte" + myInactiveScript.GetBauplatteNummer().ToString();

            bMenueToggle=false;

            bCallback=false;

            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;    // die Blickkamera besorgen
            myRaster = myStillstandskamera.GetComponent<Raster>();
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
            // getAuswahl fills myAuswahl through its ref parameter.
            myStillstandsScript.getAuswahl(ref myAuswahl);

            instObj = GameObject.Find("InstObjekte");

            myContainerTemplate = myVorlagen.transform.Find("Hausteile/EmptyContainer").gameObject;

            gameObject.GetComponent<MatScript>().persistMat();
            myInactiveScript.GetActGruppe();

            BauplattenmenueEinhaengen();

            if (myGameLook != null)
                {
                // With a reference object its transform is passed to the button-enable update;
                // otherwise only the 2f value is passed.
                KnopffreigabeAktualisieren(2f,myGameLook.transform);
                }
            else
                {
                KnopffreigabeAktualisieren(2f);
                }
            // bAndock is set before dockHor, and bAusgewaehlt right after it.
            bAndock=true;
            dockHor(mode, myGameLook);
            bAusgewaehlt=true;

            bCallback=true;

            isAngelaufen = true;
            enabled=true;

            }

        /// <summary>
        /// Toggles the plate's edit menu. The two checks are separate ifs, so the second one reads
        /// bMenueToggle as BauplattenmenueLoeschen left it.
        /// </summary>
        public void OnButtonMenueBauplatteBearbeitenPressed()
            {
            if (bMenueToggle)
                {
                BauplattenmenueLoeschen();
                }

            if (!bMenueToggle)
                {
                // Plates that are not a base and not in a container get a rigidbody whenever the
                // menu is opened.
                if (!isBasis && !isInContainer)           // Rigidbody einfuegen ist immer nötig bei Menü
                    {
                    myRigidGet();
                    hasRigid = true;
                    }

                BauplattenmenueEinhaengen();
                KnopffreigabeAktualisieren(2f);
                // Unless the plate was placed inside a house, house controls are locked while the
                // menu is open.
                if (!bAufsetzenInHaus)
                    {
                    inHausBedienungenSperren();                         // lasse ein Haus nicht versehentlich verschieben.
                    }
                }
            }
        //Bauplatte loeschen. Alle Werte deaktivieren
        public void OnButtonTeilLoeschenPressed()
            {
            // Button entry point; runs the interactive path.
            OnButtonTeilLoeschenPressed(false);
            }
        /// <summary>
        /// The parameter batch hides the field batch. The plate's batch step is removed by its
        /// iDscript ID, so the plate must carry an iDscript. The menus are detached only when not
        /// called from a batch run, and the GameObject is destroyed on both paths.
        /// </summary>
        public void OnButtonTeilLoeschenPressed(bool batch)
            {
            myBatchScript.deleteStep(gameObject.GetComponent<iDscript>().iD);

            myStillstandsScript.LDelTree(gameObject);

            if (!batch)
            {
                if (myObjektBedienung != null)
                {
                    UntermenueBauplatteBearbeitenObjektAushaengen();
                }
                else
                {
                    UntermenueBauplatteBearbeitenAushaengen();
                }
            bToggleFortsetzen = false;
             }

            Destroy(gameObject);

            }

        /// <summary>
        /// Button entry point; runs the interactive path.
        /// </summary>
        public void OnButtonContainerLoeschenPressed()
            {
            OnButtonContainerLoeschenPressed(false);
            }

        /// <summary>
        /// For a plate in a container the container's step is removed and the container destroyed;
        /// destroying the parent destroys this plate with it. Otherwise only this plate's step is
        /// removed and the plate destroyed.
        /// </summary>
        public void OnButtonContainerLoeschenPressed(bool batch)
            {

            bool bMd = false;

            if (isInContainer)              // wird nicht nur die Bauplatte geloescht, sondern auch der Container
                {
                iDscript myCon=null;
                bMd = true;

                // Any exception while reading the parent's iDscript is swallowed, leaving myCon
                // null.
                try
                    {
                    myCon = gameObject.transform.parent.GetComponent<iDscript>();               // die ID herausfinden - falls überhaupt eine ID vorhanden ist
                    }
                catch
                    {

                    }
                // A container with an ID is removed as a step; one without an ID is removed
                // through deleteMod.
                if (myCon != null)                                                                    // falls vorhanden
                    {
                    myBatchScript.deleteStep(gameObject.transform.parent.GetComponent<iDscript>().iD);
                    }
                else
                    {
                    myBatchScript.deleteMod(gameObject.transform.parent.gameObject);
                    }
                myStillstandsScript.LDelTree(gameObject.transform.parent.gameObject);
                }
            else
                {
                myBatchScript.deleteStep(gameObject.GetComponent<iDscript>().iD);
                myStillstandsScript.LDelTree(gameObject);
                }

            if (!batch)
            {
                if (myObjektBedienung != null)
                {
                    UntermenueBauplatteBearbeitenObjektAushaengen();
                }
                else
                {
                    UntermenueBauplatteBearbeitenAushaengen();
                }
            bToggleFortsetzen = false;
            }


            if (bMd)
            {
                Destroy(gameObject.transform.parent.gameObject);            // auch die Eltern löschen
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Private entry point; runs the interactive path.
        /// </summary>
        private void OnButtonFertigPressed()
            {
            OnButtonFertigPressed(false);
            }

        /// <summary>
        /// Ends an edit: the collider stops being a trigger, the menu is removed unless in batch
        /// mode, and the plate's data is written to the batch. The first call records a full step;
        /// later calls record only changed link flags.
        /// </summary>
        private void OnButtonFertigPressed(bool batch)                                        // "Fertig"-Knopf nachdem vorher "Bearbeiten"-Knopf betätigt wurde.
            {
            gameObject.GetComponent<Collider>().isTrigger=false;

            bAenderung=false;

            if (!batch)
            {
                BauplattenmenueLoeschen();

            }



            // First finish: the plate's batch ID is read before beginStep and stored as the base
            // that later objects refer to.
            if (bFirstBatch)
            {
                int IdBasis = myBatchScript.getID(gameObject);                           // die bisher im Batch ermittelte
                myBatchScript.setBasis(IdBasis);                                                 // ID als Basis speichern. Alle weiteren Objekte werden sie im Sinne von copy hierdranhängen
                int idSc = myBatchScript.beginStep(gameObject.name, 1, "Bauplatte");
                int idC = 0;
                // Only in batch mode is the previous ID taken from the batch script; interactively
                // idC stays 0.
                if (batch)
                    {
                    idC = myBatchScript.getIDalt();
                    }

                // storeIDscript gives the plate its iDscript, read on the next line, whose iDobs
                // is set to 0.
                myBatchScript.storeIDscript(gameObject, idSc, idC);                                  // zu Beginn derWand dieser Bauplatte die ID zuweisen
                iDscript myiDscript = gameObject.GetComponent<iDscript>();
                myiDscript.iDobs = 0;
                myBatchScript.setIdCopy(idSc);

                // A plate placed inside a house also records the ID returned by getIDG as
                // attribute "IdInnenausbau".
                if(bAufsetzenInHaus)
                    {
                    int IDG = myBatchScript.getIDG(gameObject);
                    myBatchScript.addAttribute("IdInnenausbau",IDG);
                    }

                // Copies also record the last original ID, the copy base and the copy's path; the
                // iDscript's iDalt is set to 0 afterwards.
                if (bCopy)                      // Falls einer fehlenden Datei als Vorlage diente
                    {
                    myBatchScript.addAttribute("IdOri", myBatchScript.iDOriLast);           // upIdOri 
                    myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);           // ein Lastwert. Das für den Start der Wand verwendete
                    string p1 = myBatchScript.getPfadname(gameObject);
                    myBatchScript.addParameter("PfadKopie", p1);
                    myiDscript.iDalt=0;                                                                  // Falls der Position variiert wurde, ist es keine "Kopie" im Sinne des Batches, sondern ein ganz normales beginStep
                    }

                // The stored position is offset by the batch script's getNegPos.
                myBatchScript.addParameter("Position", gameObject.transform.position + myBatchScript.getNegPos());
                myBatchScript.addParameter("Rotation", gameObject.transform.rotation);

                myBatchScript.addParameter("Raster", mRaster);                  // muss mit batchMod abgegriffen werden  ***
                                                                                // batchMod :
                                                                                // liesst die ID-Nummer der vorherigen, in Batch gespeicherten Wand.
                                                                                // ersetzt die letzte ID"
                myBatchScript.addParameter("Breite", gameObject.transform.localScale.x);
                myBatchScript.addParameter("Dicke", gameObject.transform.localScale.y);
                myBatchScript.addParameter("Laenge", gameObject.transform.localScale.z);
                // Gravity, placement flags, path, base ID, the four link flags and the four wall
                // flags follow, so the step holds the plate's full state.
                myBatchScript.addParameter("Gravitation", bGrav);
                myBatchScript.addParameter("isBasis", isBasis);
                myBatchScript.addParameter("isInContainer", isInContainer);
                myBatchScript.addParameter("isInHaus", isInHaus);
                myBatchScript.addParameter("isFest", isFest);
                myBatchScript.addParameter("hasDach", hasDach);

                myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
                myBatchScript.addParameter("IdBasis", IdBasis);

                myBatchScript.addParameter("LinkNorden", bLinkNorden);
                myBatchScript.addParameter("LinkSueden", bLinkSueden);
                myBatchScript.addParameter("LinkOsten", bLinkOsten);
                myBatchScript.addParameter("LinkWesten", bLinkWesten);

                myBatchScript.addParameter("bWandNord", bWandNord);
                myBatchScript.addParameter("bWandSued", bWandSued);
                myBatchScript.addParameter("bWandOst", bWandOst);
                myBatchScript.addParameter("bWandWest", bWandWest);


                // Later finishes of this plate take the comparison path below.
                bFirstBatch=false;
                }
            else                                 // notBatchFirst
                {
                // bGeaendert and bMod start false here and are read after
                // EintraegeBatchDateiMachen. iDalt falls back to 0 when the plate has no iDscript.
                bGeaendert = false;
                bMod = false;
                iDalt = 0;

                try
                    {
                    iDalt = gameObject.GetComponent<iDscript>().iD;
                    }
                catch { }

                EintraegeBatchDateiMachen(false);                              // vergleicht die alten und neuen werte

                iDscript myiDscript = gameObject.GetComponent<iDscript>();
               
                // For horizontal docking, with no change or no ID, a modification is begun if bMod
                // is set and each link flag that differs from its stored value is added.
                if (bDockHor)
                    {
                    if (!bGeaendert || iDalt == 0)
                        {
                        if (bMod)
                            {
                            iDalt = myBatchScript.beginMod(gameObject, 1, "Bauplatte");
                            myiDscript = gameObject.GetComponent<iDscript>();
                            bMod = false;
                            }
                        if (bLinkNorden != bLinkNordenAlt)
                            {
                            myBatchScript.addParameter("LinkNorden", bLinkNorden);
                            }
                        if (bLinkSueden != bLinkSuedenAlt)
                            {
                            myBatchScript.addParameter("LinkSueden", bLinkSueden);
                            }
                        if (bLinkOsten != bLinkOstenAlt)
                            {
                            myBatchScript.addParameter("LinkOsten", bLinkOsten);
                            }
                        if (bLinkWesten != bLinkWestenAlt)
                            {
                            myBatchScript.addParameter("LinkWesten", bLinkWesten);
                            }
                        }
                    else
                        {
                        if (bLinkNorden != bLinkNordenAlt)
                            {
                            iDalt = myBatchScript.changeParameter("LinkNorden", bLinkNorden,myiDscript, myBatchScript.getAttributAltInt("ID"));
                            bGeaendert = true;
                            }
                        if (bLinkSueden != bLinkSuedenAlt)
                            {
                            if (!bGeaendert)
                            {
                                iDalt = myBatchScript.changeParameter("LinkSueden", bLinkSueden, myiDscript, myBatchScript.getAttributAltInt("ID"));
                                bGeaendert = true;
                                }
                            else                            // gefährlich, hängt von der Programmstruktur ab, dass nicht nacheinander noch Northe etc aufgetaucht sind
                            { 
                                myBatchScript.addParameter("LinkSueden", bLinkSueden);                            
                                }

                            }
                        if (bLinkOsten != bLinkOstenAlt)
                            {
                            if (!bGeaendert)
                            {
                                iDalt = myBatchScript.changeParameter("LinkOsten", bLinkOsten, myiDscript, myBatchScript.getAttributAltInt("ID"));
                                bGeaendert = true;
                                }
                            else                            // gefährlich, hängt von der Programmstruktur ab, dass nicht nacheinander noch Northe etc aufgetaucht sind
                            { 
                                myBatchScript.addParameter("LinkOsten", bLinkOsten);                            
                                }
                            }
                        if (bLinkWesten != bLinkWestenAlt)
                            {
                            if (!bGeaendert)
                            {
                                iDalt = myBatchScript.changeParameter("LinkWesten", bLinkWesten, myiDscript, myBatchScript.getAttributAltInt("ID"));
                                bGeaendert = true;
                                }
                            else                            // gefährlich, hängt von der Programmstruktur ab, dass nicht nacheinander noch Northe etc aufgetaucht sind
                            { 
                                myBatchScript.addParameter("LinkWesten", bLinkWesten);                            
                                }
                            }

                        }
                    // A plate still without an ID also records its path and base ID.
                    if (iDalt == 0)
                        {
                        myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
                        int IdBasis = myBatchScript.getID(gameObject);

                        myBatchScript.addParameter("IdBasis", IdBasis);
                        }

                    }
                // A vertically docked plate with an ID records path and base ID too.
                if (bDockVert && iDalt != 0)
                    {
                    myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
                    int IdBasis = myBatchScript.getID(gameObject);
                    myBatchScript.addParameter("IdBasis", IdBasis);

                    }
                }

            // For any plate except "Bauplatte1" in a non-copy batch run, and only when
            // setPosReleased returns true, the camera is put 5 units behind the plate and turned
            // toward it.
            if (gameObject.name != "Bauplatte1")
                {
                if (batch && !bCopy)
                    {
                    if (myBatchScript.setPosReleased())
                        {
                        myStillstandskamera.transform.position = gameObject.transform.position - 5f * gameObject.transform.forward;

                        if (!bCopy)
                        {
                            myStillstandsScript.LookAt(gameObject.transform.position);
                            myStillstandsScript.Nachfahren45(-30f * gameObject.transform.forward);
                        }
                        }
                    }

                }

            // The plate is deselected and disabled, so its Update stops until it is enabled again.
            bAusgewaehlt=false;
            enabled=false;

            // Without gravity, a base, container, house or fixed plate loses its rigidbody.
            if (!bGrav)         //  falls eine Bauplatte an ein fundament angedockt wird und Rigidbodies eliminiert werden koennen....
                {
                if (isBasis || isInContainer || isInHaus || isFest)
                    {
                    myRigidDel();
                    if (isBasis || isFest)
                        {
                        bGrav = false;
                        }
                    }
                }
            // A container plate that is not a base but uses gravity gets a rigidbody on its
            // container instead.
            if (isInContainer && !isBasis && bGrav)              //  falls eine Bauplatte in einem Container ist und diese Bauplatte nicht in versehentlich couniert
                {
                myContainerRigidGet();
                }

            if (myObjektBedienung != null)
                {
                myObjektBedienung.UntermenueBauplatteLoeschen();
                }

            // stepEnd runs last on every path, after all parameters of this finish have been
            // added.
            myBatchScript.stepEnd();
            }
        }
    }
