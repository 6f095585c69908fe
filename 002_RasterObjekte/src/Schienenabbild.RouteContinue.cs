/*
 * Extends an existing route (Fahrweg) backwards from a chosen end rail until it meets a rail of
 * that route, then sets signals and switch images for a stored route. FahrwegFortsetzen walks from
 * mySchieneEndeFortsetzen towards mySchieneAnfangFortsetzen by calling suchSchieneKleiner over and
 * over. That method picks the neighbour whose search number is one below iSuchnumAct, lowers
 * iSuchnumAct and may set bBlockwechsel2, so the walk relies on the rails already carrying search
 * numbers from a preceding search. Each rail and block found is put at the front of a separate
 * FahrwegEintrag and highlighted via SchieneEinfaerben; at the end all are stamped with the route
 * number and appended to the existing entry. FahrwegEinstellen reads a stored entry from
 * myFahrwegListe, presses the green button of the signals block by block and sets each Weiche in
 * the rail list together with its sprite.
 */
using System.Resources;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.UI.Image;

public partial class Schienenabbild : MonoBehaviour
{
    // FahrwegFortsetzen: Der Fahrweg muß bereits gesucht, und sowohl myFahrwegAct (der einzugebende) als auch
    // myFahrwegActFortsetzen als self contained Fahrweg an den alten Fahrweg angehängt werden

    void FahrwegFortsetzen()
    {
        // The continuation is gathered in its own entry so blocks and rails can be collected in
        // reverse order and appended to the existing route only once the walk is complete.
        myFahrwegActFortsetzen = new FahrwegEintrag();
        // The existing route is looked up by the start rail's route number if it has one,
        // otherwise by the end rail's route number.
        if (mySchieneAnfangFortsetzen.iFahrwegnummer > 0)
        {
            myFahrwegAct = myFahrwegListe.Find(el => el.iNummerFahrweg == mySchieneAnfangFortsetzen.iFahrwegnummer);
        }
        else
        {
            myFahrwegAct = myFahrwegListe.Find(el => el.iNummerFahrweg == mySchieneEndeFortsetzen.iFahrwegnummer);
        }

        Block myBEAct = null;
        myBEAct = mySchieneEndeFortsetzen.myBlock.GetComponent<Block>();
        // bFW holds the direction flag for the next inserted block, bMyBEAct records whether the
        // block being walked through is already inserted, and bMyStartBlock marks the first rail
        // after entering a new block.
        bool bFW = true;
        bool bMyBEAct=false;
        bool bMyStartBlock= true;

        RasterObjekte.Schiene mySchiene = mySchieneEndeFortsetzen;

        // Each successful suchSchieneKleiner call lowers iSuchnumAct by one, so rails are visited
        // in falling search-number order, e.g. 12, 11, 10, down to the start rail.
        iSuchnumAct = mySchiene.mySuchNummer;
        // The first step is tried only through the Herkunftsschiene and, only if that finds
        // nothing, through the Folgeschienen. A neighbour with the next lower search number must
        // exist here, because the result is dereferenced right away.
        RasterObjekte.Schiene mySchieneKleiner = suchSchieneKleiner(mySchiene,true,false);
        if (mySchieneKleiner==null)
        {
            mySchieneKleiner = suchSchieneKleiner(mySchiene, false, true);
        }
        
        // When the first step already crosses into another block, the direction follows from which
        // end rail of that block was reached: its vorne rail gives forwards, its hinten rail
        // backwards, and any other rail keeps bFW true.
        if (mySchiene.myBlock!=mySchieneKleiner.myBlock)
        {
            // Block gewechselt
            myBEAct = mySchieneKleiner.myBlock.GetComponent<Block>();
            if (mySchieneKleiner.gameObject==myBEAct.mySchieneVorne)
            {
                bFW = true;
            } else if(mySchieneKleiner.gameObject == myBEAct.mySchieneHinten)
            {
                bFW = false;
            }

            // Inserting at index 0 keeps bloeckeFahrweg and bBloeckeFahrwegVorwaerts index-aligned
            // and in start-to-end order, because the walk runs from the end towards the start.
            myFahrwegActFortsetzen.bloeckeFahrweg.Insert(0,myBEAct);
            myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts.Insert(0,bFW);
            myBEAct.bFahrwegVorwaerts = bFW;
            bMyBEAct = true;
        }
        else
        {
            // Block nicht gewechselt
            myBEAct = mySchieneKleiner.myBlock.GetComponent<Block>();
            // Inside the end rail's own block the mapping is inverted: the vorne rail gives
            // backwards and the hinten rail forwards. Any other rail inserts no block and leaves
            // bMyBEAct false, so the loop below inserts the block later.
            if (mySchieneKleiner.gameObject == myBEAct.mySchieneVorne)
            {
                bFW = false;
                myFahrwegActFortsetzen.bloeckeFahrweg.Insert(0, myBEAct);
                myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts.Insert(0, bFW);
                myBEAct.bFahrwegVorwaerts = bFW;
                bMyBEAct = true;
            }
            else if (mySchieneKleiner.gameObject == myBEAct.mySchieneHinten)
            {
                bFW = true;
                myFahrwegActFortsetzen.bloeckeFahrweg.Insert(0, myBEAct);
                myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts.Insert(0, bFW);
                myBEAct.bFahrwegVorwaerts = bFW;
                bMyBEAct=true;                
            }            
        }

        mySchiene = mySchieneKleiner;


        // Schiene nur bearbeiten wenn als FW nicht vorhanden
        if (mySchiene.iFahrwegnummer == 0)
        {
            // The first found rail is recorded and highlighted only if no route holds it yet; a
            // rail that already has a route number is passed through without being added.
            SchieneEinfaerben(mySchiene);
            myFahrwegActFortsetzen.schienenFahrweg.Insert(0, mySchiene);
            // A null is added per rail so that schienenBildFahrwegAlt stays index-aligned with
            // schienenFahrweg; FahrwegEinstellen later writes old images into it by the rail's
            // index.
            myFahrwegActFortsetzen.schienenBildFahrwegAlt.Insert(0, null);
        }

        bool bStopp = false;
        int iCounter = 0;
        // The first search may already have set bBlockwechsel2, so it is cleared here. The outer
        // loop runs the inner loop once per block, and the inner loop ends right after the first
        // rail of a new block has been handled.
        bBlockwechsel2 = false;
        // iCounter is shared by both loops and caps the walk at 10000 rails in total; when it is
        // reached a message box is shown and both loops end.
        while (!bStopp && iCounter < 10000)
        {
            mySchieneKleiner = null;
            bFW = true;
            
            while (!bBlockwechsel2)
            {
                // Every rail on the way needs a neighbour with the next lower search number. The
                // start rail ends the walk and is not added itself, since it already belongs to
                // the old route.
                mySchieneKleiner = suchSchieneKleiner(mySchiene);
                if (mySchieneKleiner == mySchieneAnfangFortsetzen)
                {
                    // angeschlossener Fahrweg erreicht. Fertig.
                    bStopp = true;
                    // The break leaves only the inner loop; bStopp then ends the outer loop.
                    break;
                }

                myFahrwegActFortsetzen.schienenFahrweg.Insert(0, mySchieneKleiner);
                myFahrwegActFortsetzen.schienenBildFahrwegAlt.Insert(0, null);
                SchieneEinfaerben(mySchieneKleiner);

                // A block change reported by suchSchieneKleiner means this rail is the first rail
                // of a new block, so the block state is reset and the rail is evaluated as that
                // block's start rail.
                if (bBlockwechsel2)
                {
                    bFW = true;
                    bMyBEAct = false;
                    bMyStartBlock = true;                    
                }

                // Feststellen ob Block detektiert ist
                if (mySchieneKleiner.GetComponent<Weiche>()!=null)
                {
                    // For a switch, the direction comes from comparing the previous rail (the one
                    // nearer the end) with the switch's Herkunftsschiene, XORed with the rail's
                    // reversed flag in its block. Coming from the Herkunftsschiene with
                    // bSchieneBlockRueckwaerts false gives true ^ false, so bFW is false; with the
                    // flag true it gives true ^ true and bFW stays true.
                    if (!bMyBEAct)
                    {
                        myBEAct = mySchieneKleiner.myBlock.GetComponent<Block>();
                        // Block in Fahrwegrichtung einfügen
                        int iIndex = myBEAct.myBlockSchienen.FindIndex(el => el.mySchiene == mySchieneKleiner.gameObject);
                        if (mySchienensystem.mySchienenliste.Find(el => el.iNumSchiene == mySchieneKleiner.iNumSchiene).Herkunftsschiene.Schiene == mySchiene.gameObject ^ myBEAct.myBlockSchienen[iIndex].bSchieneBlockRueckwaerts)
                        {
                            bFW = false;
                        } else
                        {
                            bFW = true;
                        }                        

                        myFahrwegActFortsetzen.bloeckeFahrweg.Insert(0, mySchieneKleiner.myBlock.GetComponent<Block>());
                        myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts.Insert(0, bFW);
                        mySchieneKleiner.myBlock.GetComponent<Block>().bFahrwegVorwaerts = bFW;
                        bMyBEAct = true;
                    }
                }
                else
                {
                    // Block in Fahrwegrichtung einfügen
                    if (!bMyBEAct)
                    {
                        // A plain rail inserts its block only when it is one of the block's two
                        // end rails; middle rails wait until an end rail of the same block is
                        // reached.
                        if (mySchieneKleiner.gameObject == mySchieneKleiner.myBlock.GetComponent<Block>().mySchieneHinten)
                        {
                            bMyBEAct = true;
                            // Blockrichtung an schienensystem anpassen
                            if (bMyStartBlock)
                            {
                                // When a block is entered at its hinten rail, the code looks one
                                // step further to see whether the route leaves the block again at
                                // once. suchSchieneKleiner changes bBlockwechsel2 and iSuchnumAct,
                                // so both are saved and restored, and the lookahead has no effect
                                // on the walk.
                                bool bBlockAct;
                                int iVorher;
                                RasterObjekte.Schiene myKleinerFahrwegKonflikt;

                                bBlockAct =bBlockwechsel2;
                                iVorher = iSuchnumAct;
                                myKleinerFahrwegKonflikt = suchSchieneKleiner(mySchieneKleiner);
                                bBlockwechsel2 = bBlockAct;
                                // Suchnummer sollte sich nicht ausgewirkt haben!
                                iSuchnumAct = iVorher;
                                // If the lookahead rail lies in another block, the block counts as
                                // backwards only when the previous rail is one of this rail's
                                // Folgeschienen; if the route stays in the block, it is always
                                // backwards. The lookahead must find a rail.
                                if (myKleinerFahrwegKonflikt.myBlock!=mySchieneKleiner.myBlock)
                                {
                                    RasterObjekte.SchienenStruct myStrukt = mySchienensystem.mySchienenliste.Find(el => el.iNumSchiene == mySchieneKleiner.iNumSchiene);
                                    if ((myStrukt.Folgeschiene2!=null && myStrukt.Folgeschiene2.iNumSchiene == mySchiene.iNumSchiene) || (myStrukt.Folgeschiene1!=null && myStrukt.Folgeschiene1.iNumSchiene == mySchiene.iNumSchiene))
                                    {
                                        bFW = false;
                                    }
                                } else
                                {
                                    bFW = false;
                                };
                            }
                            


                            // When the hinten rail is reached after crossing the block, not as its
                            // start rail, bFW keeps its current value, which is true unless a
                            // switch in the same block changed it.
                            myFahrwegActFortsetzen.bloeckeFahrweg.Insert(0, mySchieneKleiner.myBlock.GetComponent<Block>());
                            myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts.Insert(0, bFW);
                            mySchieneKleiner.myBlock.GetComponent<Block>().bFahrwegVorwaerts = bFW;
                        }
                        else if (mySchieneKleiner.gameObject == mySchieneKleiner.myBlock.GetComponent<Block>().mySchieneVorne)
                        {
                            bMyBEAct = true;
                            // The vorne rail mirrors the hinten case: as the first rail of a new
                            // block it keeps bFW, and after the block has been walked through it
                            // gives backwards.
                            if (!bMyStartBlock)
                            {
                                bFW = false;
                            }
                            myFahrwegActFortsetzen.bloeckeFahrweg.Insert(0, mySchieneKleiner.myBlock.GetComponent<Block>());
                            myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts.Insert(0, bFW);
                            mySchieneKleiner.myBlock.GetComponent<Block>().bFahrwegVorwaerts = bFW;
                        }
                    }
                }

                // Only the first rail after a block change counts as the block's start rail.
                bMyStartBlock = false;

                iCounter++;
                if (iCounter>=10000)
                {
                    myInaktivScript.MessageBox("Endlosschleife in \"Fahrweg fortsetzen\"");
                    break;
                }

                // The found rail becomes the base of the next search step.
                mySchiene = mySchieneKleiner;
            }
            // Clearing the flag lets the next inner loop run through the block just entered.
            bBlockwechsel2 = false;
        }

        // Den letzten Block wg der Fahrwegsicherung einsetzen, aber nur wenn die letzte Schiene kein Ende ist!!
        if (!mySchieneEndeFortsetzen.GetComponent<Weiche>())
        {
            // Unless the end rail is a switch, the rest of the end rail's block is added, so the
            // whole last block belongs to the route. Nothing is added if that block was never
            // inserted into the continuation's block list.
            myBEAct = mySchieneEndeFortsetzen.myBlock.GetComponent<Block>();
            // If the block is not found, the loop leaves iBlockIndex equal to Count, and the check
            // below skips the step.
            int iBlockIndex = new int();
            for (iBlockIndex = 0; iBlockIndex < myFahrwegActFortsetzen.bloeckeFahrweg.Count; iBlockIndex++)
            {
                if (myFahrwegActFortsetzen.bloeckeFahrweg[iBlockIndex] == myBEAct) break;
            }
            if (iBlockIndex < myFahrwegActFortsetzen.bloeckeFahrweg.Count)
            {
                // Where the missing rails go depends on whether the block's hinten rail is already
                // listed and on the block's direction flag. Rails already in the list are skipped
                // in all four cases, so no rail is added twice.
                if (myFahrwegActFortsetzen.schienenFahrweg.Find(el => el == myBEAct.mySchieneHinten.GetComponent<RasterObjekte.Schiene>()) != null)
                {
                    // Schiene hinten in der Schienenliste (immer nach hinten eingebunden)
                    if (!myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts[iBlockIndex])
                    {
                        // Schienen bereits andersrum eingebunden->Reihenfolge der Folgeschienen ändern
                        for (int i = mySchieneEndeFortsetzen.myBlock.GetComponent<Block>().myBlockSchienen.Count - 1; i >= 0; i--)
                        {
                            Block.BlockSchiene mySchAct = mySchieneEndeFortsetzen.myBlock.GetComponent<Block>().myBlockSchienen[i];
                            RasterObjekte.Schiene myS = myFahrwegActFortsetzen.schienenFahrweg.Find(el => el == mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            if (myS == null)
                            {
                                // Inserting at index 0 while walking the block list backwards
                                // leaves the added rails at the front in block-list order; e.g.
                                // missing rails A and C end up as A, C before the existing rails.
                                myFahrwegActFortsetzen.schienenFahrweg.Insert(0, mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                                myFahrwegActFortsetzen.schienenBildFahrwegAlt.Insert(0, null);
                                SchieneEinfaerben(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            }
                        }
                    }
                    else
                    {
                        foreach (Block.BlockSchiene mySchAct in mySchieneEndeFortsetzen.myBlock.GetComponent<Block>().myBlockSchienen)
                        {
                            RasterObjekte.Schiene myS = myFahrwegActFortsetzen.schienenFahrweg.Find(el => el == mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            if (myS == null)
                            {
                                // Here the missing rails are appended at the back in block-list
                                // order.
                                myFahrwegActFortsetzen.schienenFahrweg.Add(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                                myFahrwegActFortsetzen.schienenBildFahrwegAlt.Add(null);
                                SchieneEinfaerben(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            }
                        }
                    }
                }
                else
                {
                    if (!myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts[iBlockIndex])
                    {
                        // Schienen bereits andersrum eingebunden->Reihenfolge der Folgeschienen ändern
                        for (int i = mySchieneEndeFortsetzen.myBlock.GetComponent<Block>().myBlockSchienen.Count - 1; i >= 0; i--)
                        {
                            Block.BlockSchiene mySchAct = mySchieneEndeFortsetzen.myBlock.GetComponent<Block>().myBlockSchienen[i];
                            RasterObjekte.Schiene myS = myFahrwegActFortsetzen.schienenFahrweg.Find(el => el == mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            if (myS == null)
                            {
                                // Walking backwards and appending puts the missing rails at the
                                // back in reverse block-list order.
                                myFahrwegActFortsetzen.schienenFahrweg.Add(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                                myFahrwegActFortsetzen.schienenBildFahrwegAlt.Add(null);
                                SchieneEinfaerben(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            }
                        }
                    }
                    else
                    {
                        foreach (Block.BlockSchiene mySchAct in mySchieneEndeFortsetzen.myBlock.GetComponent<Block>().myBlockSchienen)
                        {
                            RasterObjekte.Schiene myS = myFahrwegActFortsetzen.schienenFahrweg.Find(el => el == mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            if (myS == null)
                            {
                                // Walking forwards and inserting at index 0 puts the missing rails
                                // at the front in reverse block-list order.
                                myFahrwegActFortsetzen.schienenFahrweg.Insert(0, mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                                myFahrwegActFortsetzen.schienenBildFahrwegAlt.Insert(0, null);
                                SchieneEinfaerben(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            }
                        }
                    }
                }
            }
        }

        // Fahrwegnummer rein und Ergebnis des ermittelten Fahrwegs
        // eintragen in den FW bzw. an den alten anhängen
        foreach (Block myB in myFahrwegActFortsetzen.bloeckeFahrweg)
        {
            // The route number marks blocks and rails as taken. The first-rail check of a later
            // continuation and FahrwegEinstellen's checks at the route end and at switches compare
            // these numbers.
            myB.iFahrwegnummer = myFahrwegAct.iNummerFahrweg;
        }
        foreach (RasterObjekte.Schiene myS in myFahrwegActFortsetzen.schienenFahrweg)
        {
            myS.iFahrwegnummer = myFahrwegAct.iNummerFahrweg;
        }
        // Neuen Fahrweg an den Fahrweg im Buffer anhängen
        foreach (Block myB in myFahrwegActFortsetzen.bloeckeFahrweg)
        {
            // Appending keeps the old blocks, flags and rails in front, followed by the
            // continuation in start-to-end order.
            myFahrwegAct.bloeckeFahrweg.Add(myB);
        }
        foreach (bool bFw in myFahrwegActFortsetzen.bBloeckeFahrwegVorwaerts)
        {
            myFahrwegAct.bBloeckeFahrwegVorwaerts.Add(bFw);
        }
        foreach (RasterObjekte.Schiene mys in myFahrwegActFortsetzen.schienenFahrweg)
        {
            myFahrwegAct.schienenFahrweg.Add(mys);
        }
    }

    /// <summary>
    /// Highlights a rail by scanning the direct children of myVBZiel for the first GO whose
    /// myLinkGO is the rail's GameObject, then activating that entry's first child if it has one. A
    /// rail without a matching entry is left as it is.
    /// </summary>
    void SchieneEinfaerben(RasterObjekte.Schiene mySchiene)
    {
        for (int i = 0; i < myVBZiel.childCount; i++)
        {
            GO myGO = myVBZiel.GetChild(i).GetComponent<GO>();
            if (myGO != null)
            {
                if (myGO.myLinkGO == mySchiene.gameObject)
                {
                    if (myVBZiel.GetChild(i).transform.childCount>0)
                        myVBZiel.GetChild(i).transform.GetChild(0).gameObject.SetActive(true);

                    break;
                }
            }
        }
    }

    RasterObjekte.Schiene suchSchieneKleiner(RasterObjekte.Schiene mySchiene)
    {
        // Both flags true allow the Herkunftsschiene and both Folgeschienen to be checked.
        return suchSchieneKleiner(mySchiene, true, true);
    }

    /// <summary>
    /// bRichtung1 allows the Herkunftsschiene and bRichtung2 allows both Folgeschienen. They are
    /// checked in the order Herkunftsschiene, Folgeschiene1, Folgeschiene2, and the first neighbour
    /// whose mySuchNummer or myKreisSuchnummer equals iSuchnumAct - 1 wins.
    /// </summary>
    RasterObjekte.Schiene suchSchieneKleiner(RasterObjekte.Schiene mySchiene, bool bRichtung1, bool bRichtung2)
    {
        // A message box is shown when the rail's name equals sNameSuch.
        if (mySchiene.name == sNameSuch)
        {
            myInaktivScript.MessageBox("Schiene " + mySchiene.name + " gefunden");
        }
        // The rail's struct is found by iNumSchiene and must exist in the rail list.
        RasterObjekte.SchienenStruct myStruktAct = mySchienensystem.mySchienenliste.Find(el => el.iNumSchiene == mySchiene.iNumSchiene);
        RasterObjekte.SchienenStruct myStruktKind = null;
        bool bGefunden = false;
        if (myStruktAct.Herkunftsschiene != null)
        {
            if (bRichtung1)
            {
                myStruktKind = myStruktAct.Herkunftsschiene;
                if (myStruktKind.Schiene.GetComponent<RasterObjekte.Schiene>().mySuchNummer == iSuchnumAct - 1 || myStruktKind.Schiene.GetComponent<RasterObjekte.Schiene>().myKreisSuchnummer == iSuchnumAct - 1)
                {
                    // schiene passt!
                    bGefunden = true;
                }
            }
        }
        if (!bGefunden)
        {
            if (myStruktAct.Folgeschiene1 != null)
            {
                if (bRichtung2)
                {
                    myStruktKind = myStruktAct.Folgeschiene1;
                    if (myStruktKind.Schiene.GetComponent<RasterObjekte.Schiene>().mySuchNummer == iSuchnumAct - 1 || myStruktKind.Schiene.GetComponent<RasterObjekte.Schiene>().myKreisSuchnummer == iSuchnumAct - 1)
                    {
                        // schiene passt!
                        bGefunden = true;
                    }
                }
            }
        }
        if (!bGefunden)
        {
            if (myStruktAct.Folgeschiene2 != null)
            {
                if (bRichtung2)
                {
                    myStruktKind = myStruktAct.Folgeschiene2;
                    if (myStruktKind.Schiene.GetComponent<RasterObjekte.Schiene>().mySuchNummer == iSuchnumAct - 1 || myStruktKind.Schiene.GetComponent<RasterObjekte.Schiene>().myKreisSuchnummer == iSuchnumAct - 1)
                    {
                        // schiene passt!
                        bGefunden = true;
                    }
                }
            }
        }
        // When no neighbour fits, null is returned and iSuchnumAct and bBlockwechsel2 stay
        // unchanged, even if myStruktKind was set to a neighbour that was then rejected.
        if (!bGefunden)
        {
            return null;
        }

        RasterObjekte.Schiene myPSchiene = myStruktKind.Schiene.GetComponent<RasterObjekte.Schiene>();
        // This method only ever sets bBlockwechsel2 to true; callers have to clear it themselves.
        if (myPSchiene.myBlock != mySchiene.myBlock)
        {
            bBlockwechsel2 = true;
        }
        // Example: with iSuchnumAct 7 and a Folgeschiene1 whose myKreisSuchnummer is 6, that rail
        // is returned and iSuchnumAct becomes 6, so the next call looks for 5.
        iSuchnumAct=iSuchnumAct-1;

        return myPSchiene;
    }

    /// <summary>
    /// Hier wird das Einstellen des Fahrweges gesteuert.
    /// </summary>
    void FahrwegEinstellen(int iFahrwegnummer)
    {
        // Fahrweg suchen
        if (myLok != null)
        {
            // If a loco is selected, it is marked as being on a route before the route is set.
            myLok.SetLokAufFahrweg(true);
        }

        // The route must exist and hold at least one block, since its last block is read right
        // away.
        myFahrwegAct = myFahrwegListe.Find(el => el.iNummerFahrweg == iFahrwegnummer);
        
        // Status der Signale einstellen. Jeder Block stellt sein Signal am Ende des Fahrweges ein.
        // Im letzten block ist gleichzeitig die Fahrwegsicherung eingebunden
        // Fahrt frei: Schleife durch die Blöcke
        Block myBELastForward = myFahrwegAct.bloeckeFahrweg[myFahrwegAct.bloeckeFahrweg.Count - 1];
        int index = 0;
        // If the last block carries another route number, it belongs to a route this one connects
        // to, and index 1 leaves it out of the signal loop; e.g. with 4 blocks only blocks 0 to 2
        // are visited.
        if (myBELastForward.iFahrwegnummer != iFahrwegnummer)
        {
            // Letzten Eintrag nicht ansteuern
            index = 1;
        }

        // Each visited block except the last one considered gets the signal at its exit in route
        // direction set to green: vorne when the block's flag is forwards, hinten otherwise. With
        // 4 blocks and index 0, blocks 0 to 2 are handled here.
        for (int x = 0; x < myFahrwegAct.bloeckeFahrweg.Count - index; x++)
        {
            Block myBEAct = myFahrwegAct.bloeckeFahrweg[x];
            if (x < myFahrwegAct.bloeckeFahrweg.Count - 1 - index)
            {
                if (myBEAct.bFahrwegVorwaerts)
                {
                    if(myBEAct.mySignalVorne != null)
                    {
                        myBEAct.mySignalVorne.GetComponent<Signal>().OnButtonGruenPressed();
                    }
                }
                else
                {
                    if(myBEAct.mySignalHinten != null)
                    {
                        myBEAct.mySignalHinten.GetComponent<Signal>().OnButtonGruenPressed();
                    }
                }
            }

            // nicht Belegten Block und das Originalsignal
            if (!myFahrwegAct.bFahrwegFuerLok && !myBEAct.GetBelegtRueckwaerts() && !myBEAct.GetBelegtVorwaerts() && x != 0)
            {
                // For a route not bound to a loco, each block after the first that is occupied in
                // neither direction also gets its opposite signal set to green: hinten when
                // forwards, vorne when backwards.
                if (myBEAct.bFahrwegVorwaerts)
                {
                    if(myBEAct.mySignalHinten != null)
                    {
                        myBEAct.mySignalHinten.GetComponent<Signal>().OnButtonGruenPressed();
                    }
                }
                else
                {
                    if(myBEAct.mySignalVorne !=null)
                    {
                        myBEAct.mySignalVorne.GetComponent<Signal>().OnButtonGruenPressed();
                    }
                }
            }
        }

        // prüfen ob schiene am Ende angeschlossen ist
        bool bFahrwegPruefung = false;
        // The end rail's struct is looked up by GameObject. Its Folgeschiene1 is checked first and
        // then its Herkunftsschiene for a rail held by a different non-zero route. Folgeschiene1
        // must exist, and if it does not qualify, so must the Herkunftsschiene.
        RasterObjekte.SchienenStruct myStruktAct = mySchienensystem.mySchienenliste.Find(el => el.Schiene == mySchieneEnde.gameObject);
        RasterObjekte.Schiene myAnschlussS = myStruktAct.Folgeschiene1.Schiene.GetComponent<RasterObjekte.Schiene>();
        if (myAnschlussS.iFahrwegnummer != 0 && myAnschlussS.iFahrwegnummer != mySchieneEnde.iFahrwegnummer)
        {
            // hier auch andere iFahrwegnummer zulassen
            bFahrwegPruefung = true;
        }
        else
        {
            myAnschlussS = myStruktAct.Herkunftsschiene.Schiene.GetComponent<RasterObjekte.Schiene>();
            if (myAnschlussS.iFahrwegnummer != 0 && myAnschlussS.iFahrwegnummer != mySchieneEnde.iFahrwegnummer)
            {
                // hier auch andere iFahrwegnummer zulassen
                bFahrwegPruefung = true;
            }
        }

        if (bFahrwegPruefung)
        {
            // gefundene schiene am Ende ist nicht 0 aber belegt, ist die schiene ein aktiver lokfahrweg?
            FahrwegEintrag myAnschlussF = myFahrwegListe.Find(el => el.iNummerFahrweg == myAnschlussS.iFahrwegnummer);
            // The connection only counts when this route is for a loco and the connected route is
            // neither for a loco nor has a loco assigned; otherwise the end signal is left alone.
            if (!(myFahrwegAct.bFahrwegFuerLok && !myAnschlussF.bFahrwegFuerLok && myAnschlussF.myLok==null))
            {
                bFahrwegPruefung = false;
            }
        }

        if (bFahrwegPruefung)
        {
            // das Signal vom Block am Ende ansteuern
            // Ist der letzte Block auch der des eingebundenen Blocks oder nicht
            Block myBlockActLast = myFahrwegAct.bloeckeFahrweg[myFahrwegAct.bloeckeFahrweg.Count - 1 - index];
            // The last block considered (position Count - 1 - index) gets its exit signal set to
            // green. FindIndex reads the direction flag at the block's first occurrence in the
            // list.
            if (myBlockActLast!=null)
            {
                int iIndex = myFahrwegAct.bloeckeFahrweg.FindIndex(el => el == myBlockActLast);
                if (!myFahrwegAct.bBloeckeFahrwegVorwaerts[iIndex])
                {
                    // Signal hinten verwenden
                    if (myBlockActLast.mySignalHinten!=null)
                    {
                        myBlockActLast.mySignalHinten.GetComponent<Signal>().OnButtonGruenPressed();
                    }
                }
                else
                {
                    if (myBlockActLast.mySignalVorne!=null)
                    {
                        myBlockActLast.mySignalVorne.GetComponent<Signal>().OnButtonGruenPressed();
                    }
                }
            }
        }

        // Each switch on the route is set and redrawn. Only switches whose neighbour before or
        // after them in the rail list is their Herkunftsschiene are handled. The branch taken is
        // the Folgeschiene that carries the same route number or is the route's end rail, with
        // Folgeschiene2 tested first.
        for (int i = 0; i < myFahrwegAct.schienenFahrweg.Count; i++)
        {
            RasterObjekte.Schiene mySchieneAct = myFahrwegAct.schienenFahrweg[i];
            Weiche myWeicheAct = mySchieneAct.GetComponent<Weiche>();
            if (myWeicheAct != null) 
            {
                RasterObjekte.SchienenStruct myStrukt= mySchienensystem.mySchienenliste.Find(el => el.iNumSchiene == mySchieneAct.iNumSchiene);
                // A Folgeschiene2 match stores BildSchwarz as the old image at position i and sets
                // the switch to quer if it had no route setting. An existing setting is kept, and
                // the sprite only mirrors it: BildBogenGruen for quer, BildGeradeGruen otherwise.
                RasterObjekte.Schiene myFolgeS2 = myStrukt.Folgeschiene2.Schiene.GetComponent<RasterObjekte.Schiene>();
                if ((i > 0 && myFahrwegAct.schienenFahrweg[i - 1].gameObject == myStrukt.Herkunftsschiene.Schiene) || (myFahrwegAct.schienenFahrweg.Count > i+1 && myFahrwegAct.schienenFahrweg[i + 1].gameObject == myStrukt.Herkunftsschiene.Schiene))
                {
                    if (mySchieneAct.iFahrwegnummer == myFolgeS2.iFahrwegnummer || myFolgeS2==mySchieneEnde)
                    {
                        Sprite mySpriteAlt = myStrukt.SchieneBild.GetComponent<Image>().sprite;
                        myFahrwegAct.schienenBildFahrwegAlt[i] = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildSchwarz;
                        Image myIm = getBild(mySchieneAct.gameObject).GetComponent<Image>();
                        if (myWeicheAct.getFahrwegWeicheVorwaerts() == statusWeiche.none)
                        {
                            myWeicheAct.setFahrwegWeicheVorwaerts(statusWeiche.quer);
                            myIm.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildBogenGruen;
                        } else
                        {
                            if (myWeicheAct.getFahrwegWeicheVorwaerts() == statusWeiche.quer)
                            {
                                myIm.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildBogenGruen;
                            } else
                            {
                                myIm.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildGeradeGruen;
                            }
                        }
                        
                        // continue skips the Folgeschiene1 check, so each switch is handled at
                        // most once.
                        continue;
                    }
                }
                // For a Folgeschiene1 match, if the struct's current sprite is not one of the two
                // green switch sprites (checked by name), BildSchwarz is saved and BildGeradeGruen
                // is shown; otherwise the sprite follows the existing setting. A switch with no
                // setting becomes gerade.
                myFolgeS2 = myStrukt.Folgeschiene1.Schiene.GetComponent<RasterObjekte.Schiene>();
                if ((i > 0 && myFahrwegAct.schienenFahrweg[i - 1].gameObject == myStrukt.Herkunftsschiene.Schiene) || (myFahrwegAct.schienenFahrweg.Count > i + 1 && myFahrwegAct.schienenFahrweg[i + 1].gameObject == myStrukt.Herkunftsschiene.Schiene))
                {
                    if (mySchieneAct.iFahrwegnummer == myFolgeS2.iFahrwegnummer || myFolgeS2 == mySchieneEnde)
                    {
                        Sprite mySprite = myStrukt.SchieneBild.GetComponent<Image>().sprite;
                        Image myIm = getBild(mySchieneAct.gameObject).GetComponent<Image>();
                        if (mySprite.name != "SchieneWeicheTransGeradeGruen" && mySprite.name != "SchieneWeicheTransBogenGruen")
                        {
                            myFahrwegAct.schienenBildFahrwegAlt[i] = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildSchwarz;
                            myIm.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildGeradeGruen;
                        } else if (myWeicheAct.getFahrwegWeicheVorwaerts() == statusWeiche.gerade)
                        {
                            myIm.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildGeradeGruen;
                        }
                        else
                        {
                            myIm.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildBogenGruen;
                        }
                        if (myWeicheAct.getFahrwegWeicheVorwaerts() == statusWeiche.none)
                        {
                            myWeicheAct.setFahrwegWeicheVorwaerts(statusWeiche.gerade);
                        }
                    }
                }
            }
        }
    }
}
