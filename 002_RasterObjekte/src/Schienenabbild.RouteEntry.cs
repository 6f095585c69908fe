/*
 * Builds one route from a chosen end rail back to a chosen start rail: it colours the rails it
 * passes, sets the switches on the way and records the blocks with their travel direction.
 * FahrwegEintragen walks backwards with suchSchieneKleiner, starting at mySchieneEnde and stopping
 * at mySchieneAnfang or where no further rail is found. New rails and blocks are inserted at index
 * 0, so the lists end up ordered from the start side towards the end rail. It then adds the
 * remaining rails of the start and end blocks, numbers every block and rail that is not yet owned
 * by a route, and appends the route to myFahrwegListe.
 */
using UnityEngine;
using UnityEngine.UI;


public partial class Schienenabbild : MonoBehaviour
{

    /// <summary>
    /// Reads mySchieneEnde, mySchieneAnfang, myLok and the selection flags, and changes shared
    /// state: the route counter, the fields bBlockwechsel2 and iSuchnumAct, switch states, block
    /// directions and the iFahrwegnummer of blocks and rails.
    /// </summary>
    void FahrwegEintragen()
    {
        this.myFahrwegAct = new FahrwegEintrag();

        // With a single or a batch locomotive selection, the route is tied to myLok; otherwise
        // bFahrwegFuerLok keeps its default from FahrwegEintrag.
        if (this.bLokAusgewaehlt || this.bLokAusgewaehltBatch)
        {
            this.myFahrwegAct.bFahrwegFuerLok = true;
            this.myFahrwegAct.myLok = this.myLok;
        }

        // The route number is one more than the previous maximum, so each call uses a number no
        // earlier call used.
        this.iNumFahrwegMax += 1;
        this.myFahrwegAct.iNummerFahrweg = this.iNumFahrwegMax;
        Block myBEAct = null;
        myBEAct = this.mySchieneEnde.myBlock.GetComponent<Block>();

        // Holds the direction of the block being inserted next; it is reassigned before every
        // insertion except when a rail is at neither end of its block, where it keeps its last
        // value.
        bool bBFVorwaerts = true;

        //Von Schiene zu Schiene
        RasterObjekte.Schiene mySchieneAct = this.mySchieneEnde;
        // Set before any call to suchSchieneKleiner in this method.
        this.iSuchnumAct = this.mySchieneEnde.mySuchNummer;
        // The end rail joins the route only if no route owns it yet; the list is still empty here,
        // so Add puts it at index 0.
        if ((mySchieneAct.iFahrwegnummer == 0))
        {
            this.SchieneEinfaerben(mySchieneAct);
            this.myFahrwegAct.schienenFahrweg.Add(mySchieneAct);
            // schienenBildFahrwegAlt gets a null entry for every rail added, at the same position,
            // so it stays index-aligned with schienenFahrweg.
            this.myFahrwegAct.schienenBildFahrwegAlt.Add(null);
        }
        // First search uses the flag pair (true, false); if that finds nothing, the second search
        // uses (false, true).
        RasterObjekte.Schiene mySchieneKleiner = this.suchSchieneKleiner(mySchieneAct, true, false); // Erste normale Schiene suchen
        bool bBlockeingefuegt = false;
        bool bschiene2frei = false;
        if ((mySchieneKleiner == null))
        {
            mySchieneKleiner = this.suchSchieneKleiner(mySchieneAct, false, true);
        }

        //Wieder den letzen Block anfasen und überprüfen ob es weitergeht. Darauf achten, dass, falls der Block aufgeteilt wird, nur einmal eingefügt wird.
        if ((!(mySchieneAct.myBlock == mySchieneKleiner.myBlock)))
        {
            //Block bei der letzten Schiene (mySchieneAct)
            myBEAct = mySchieneAct.myBlock.GetComponent<Block>();


            // The end rail and the next rail lie in different blocks, so both blocks are inserted
            // here: the end rail's block is false when that rail is its front rail and true when
            // it is its back rail, otherwise it keeps the initial true.
            if ((mySchieneAct.gameObject == myBEAct.mySchieneVorne)) // Am vorderen Ende letzte Schiene
            {
                bBFVorwaerts = false;
            }
            else if ((mySchieneAct.gameObject == myBEAct.mySchieneHinten)) // Am hinteren Ende letzte Schiene
            {
                bBFVorwaerts = true;
            }
            // Block and direction lists are always inserted together at the same index, so
            // bBloeckeFahrwegVorwaerts[k] belongs to bloeckeFahrweg[k].
            this.myFahrwegAct.bloeckeFahrweg.Insert(0, myBEAct);
            this.myFahrwegAct.bBloeckeFahrwegVorwaerts.Insert(0, bBFVorwaerts);
            // The end block's own direction flag is only overwritten when no route owns the block
            // yet; the second block's flag below is always overwritten.
            if ((myBEAct.iFahrwegnummer == 0))
            {
                myBEAct.bFahrwegVorwaerts = bBFVorwaerts;
            }

            // Direction of the next block is the reverse of the end block's rule: entering at its
            // front gives true, at its back false.
            myBEAct = mySchieneKleiner.myBlock.GetComponent<Block>();
            if ((mySchieneKleiner.gameObject == myBEAct.mySchieneVorne)) // Am vorderen Ende Block
            {
                bBFVorwaerts = true;
            }
            else if ((mySchieneKleiner.gameObject == myBEAct.mySchieneHinten)) // Am hinteren Ende Block
            {
                bBFVorwaerts = false;
            }
            else if (myBEAct.myBlockSchienen.Find(j => j.mySchiene == mySchieneKleiner.gameObject).bSchieneBlockRueckwaerts)
                // bei Innenliegenden Blöcken (Adresse falsch, beginnt hinten, statt vorne)
            {
                // For a rail inside the block, the BlockSchiene reverse flag decides: reversed
                // gives true, otherwise false.
                bBFVorwaerts = true;
            }
            else
            {
                bBFVorwaerts = false;
            }
            // Inserted at 0 after the end block, so this block ends up before it in the list.
            this.myFahrwegAct.bloeckeFahrweg.Insert(0, myBEAct);
            this.myFahrwegAct.bBloeckeFahrwegVorwaerts.Insert(0, bBFVorwaerts);
            myBEAct.bFahrwegVorwaerts = bBFVorwaerts;
            // bBlockeingefuegt tells the loop below that the block of the current rail is already
            // recorded, so it is not inserted twice.
            bBlockeingefuegt = true;
        }
        else
        {
            // Both rails share one block: it is recorded now only when the next rail is an end of
            // that block, with front giving false and back giving true.
            myBEAct = mySchieneKleiner.myBlock.GetComponent<Block>();
            if ((mySchieneKleiner.gameObject == myBEAct.mySchieneVorne)) // Am vorderen Ende Block
            {
                bBFVorwaerts = false;
                this.myFahrwegAct.bloeckeFahrweg.Insert(0, myBEAct);
                this.myFahrwegAct.bBloeckeFahrwegVorwaerts.Insert(0, bBFVorwaerts);
                myBEAct.bFahrwegVorwaerts = bBFVorwaerts;
                bBlockeingefuegt = true;
            }
            else if ((mySchieneKleiner.gameObject == myBEAct.mySchieneHinten)) // Am hinteren Ende 
            {
                bBFVorwaerts = true;
                this.myFahrwegAct.bloeckeFahrweg.Insert(0, myBEAct);
                this.myFahrwegAct.bBloeckeFahrwegVorwaerts.Insert(0, bBFVorwaerts);
                myBEAct.bFahrwegVorwaerts = bBFVorwaerts;
                bBlockeingefuegt = true;
            }
        }

        // The second rail becomes the current rail and goes to the front of the route.
        mySchieneAct = mySchieneKleiner;
        this.SchieneEinfaerben(mySchieneAct);
        this.myFahrwegAct.schienenFahrweg.Insert(0, mySchieneAct);
        this.myFahrwegAct.schienenBildFahrwegAlt.Insert(0, null);

        //Schleife: Von einer Schiene zur nächsten und Blocks überprüfen und hinzufügen bis man am anderen Ende ist oder keine Verbindung mehr hat.
        bool bfertig = false;
        // i counts rails across both loops and bounds the whole walk to 10000 steps.
        int i = 0;
        Weiche myWeiche;
        int iIndex;
        // The outer loop restarts the inner one each time a block change ends it; & evaluates both
        // sides, which here makes no difference.
        while ((!bfertig & i < 10000))
        {
            // bBlockwechsel2 is a field that this method only resets to false; it becomes true
            // only through the calls made inside the inner loop.
            this.bBlockwechsel2 = false;
            mySchieneKleiner = null;
            bBFVorwaerts = true;
            while ((!this.bBlockwechsel2))
            {
                // With a single argument, suchSchieneKleiner returns the next rail towards the
                // start; null means no connection, which ends the walk without reaching
                // mySchieneAnfang.
                mySchieneKleiner = this.suchSchieneKleiner(mySchieneAct);
                if ((mySchieneKleiner == null))
                {
                    bfertig = true;
                    break;
                }
                // When the current rail is a switch, its backward setting is chosen by which
                // follow rail the walk leaves on: Folgeschiene2 gives quer, Folgeschiene1 gives
                // gerade.
                myWeiche = mySchieneAct.GetComponent<Weiche>();
                if ((myWeiche != null))
                {
                    RasterObjekte.SchienenStruct myStructAct = mySchienensystem.mySchienenliste.Find(el => el.iNumSchiene == mySchieneAct.iNumSchiene);

                    if (mySchieneKleiner.iNumSchiene == myStructAct.Folgeschiene2.Schiene.GetComponent<RasterObjekte.Schiene>().iNumSchiene)
                    {
                        myWeiche.setFahrwegWeicheRueckwaerts(statusWeiche.quer);
                    }
                    else if (mySchieneKleiner.iNumSchiene == myStructAct.Folgeschiene1.Schiene.GetComponent<RasterObjekte.Schiene>().iNumSchiene)
                    {
                        myWeiche.setFahrwegWeicheRueckwaerts(statusWeiche.gerade);
                    }

                    // The forward setting comes from which follow rail is already in the route,
                    // which means the walk came from that branch; it is only set while still none,
                    // so an existing forward setting is kept.
                    if (this.myFahrwegAct.schienenFahrweg.Find(el => el.gameObject == myStructAct.Folgeschiene2.Schiene) != null)
                    {
                        if ((myWeiche.getFahrwegWeicheVorwaerts() == statusWeiche.none))
                        {
                            myWeiche.setFahrwegWeicheVorwaerts(statusWeiche.quer);
                        }
                    }
                    else if (this.myFahrwegAct.schienenFahrweg.Find(el => el.gameObject == myStructAct.Folgeschiene1.Schiene) != null)
                    {
                        if (myWeiche.getFahrwegWeicheVorwaerts() == statusWeiche.none)
                        {
                            myWeiche.setFahrwegWeicheVorwaerts(statusWeiche.gerade);
                        }
                    }
                }
                // Inserted at 0, so the rail nearest the start stays first in the list.
                this.myFahrwegAct.schienenFahrweg.Insert(0, mySchieneKleiner);
                this.myFahrwegAct.schienenBildFahrwegAlt.Insert(0, null);
                this.SchieneEinfaerben(mySchieneKleiner);
                // A block change reported during this step resets the direction to true, allows
                // the next block to be inserted and marks bschiene2frei for this rail only.
                if ((this.bBlockwechsel2))
                {
                    bBFVorwaerts = true;
                    bBlockeingefuegt = false;
                    bschiene2frei = true;
                }
                // The first switch rail of a not yet recorded block records that block.
                if ((mySchieneKleiner.GetComponent<Weiche>() != null))
                {
                    if (!bBlockeingefuegt)
                    {
                        myBEAct = mySchieneKleiner.myBlock.GetComponent<Block>();
                        iIndex = myBEAct.myBlockSchienen.FindIndex(bs => bs.mySchiene == mySchieneKleiner.gameObject);
                        // Direction is the XOR of two facts: whether the walk arrives from the
                        // switch's Herkunftsschiene, and whether the rail is stored reversed in
                        // its block; for example arriving from the origin on a non-reversed rail
                        // gives true XOR false, so the direction is false.
                        if ((this.mySchienensystem.mySchienenliste.Find(el => el.iNumSchiene == mySchieneKleiner.iNumSchiene).Herkunftsschiene.Schiene == mySchieneAct.gameObject ^ myBEAct.myBlockSchienen[iIndex].bSchieneBlockRueckwaerts))
                        {
                            bBFVorwaerts = false;
                        }
                        else
                        {
                            bBFVorwaerts = true;
                        }
                        this.myFahrwegAct.bloeckeFahrweg.Insert(0, mySchieneKleiner.myBlock.GetComponent<Block>());
                        this.myFahrwegAct.bBloeckeFahrwegVorwaerts.Insert(0, bBFVorwaerts);
                        mySchieneKleiner.myBlock.GetComponent<Block>().bFahrwegVorwaerts = bBFVorwaerts;
                        bBlockeingefuegt = true;
                    }
                }
                else if (!bBlockeingefuegt)
                {
                    // A plain rail records its block only when it is the block's back or front
                    // rail; a rail inside the block leaves it for a later rail.
                    if ((mySchieneKleiner.gameObject == mySchieneKleiner.myBlock.GetComponent<Block>().mySchieneHinten))
                    {
                        bBlockeingefuegt = true;
                        // At the back rail the direction becomes false only when the block change
                        // was flagged on this same rail; otherwise the current value is used.
                        if (bschiene2frei)
                        {
                            bBFVorwaerts = false;
                        }
                        this.myFahrwegAct.bloeckeFahrweg.Insert(0, mySchieneKleiner.myBlock.GetComponent<Block>());
                        this.myFahrwegAct.bBloeckeFahrwegVorwaerts.Insert(0, bBFVorwaerts);
                        mySchieneKleiner.myBlock.GetComponent<Block>().bFahrwegVorwaerts = bBFVorwaerts;
                    }
                    else if ((mySchieneKleiner.gameObject == mySchieneKleiner.myBlock.GetComponent<Block>().mySchieneVorne))
                    {
                        bBlockeingefuegt = true;
                        // At the front rail the rule is inverted: the direction becomes false
                        // unless the block change was flagged on this rail.
                        if (!bschiene2frei)
                        {
                            bBFVorwaerts = false;
                        }
                        this.myFahrwegAct.bloeckeFahrweg.Insert(0, mySchieneKleiner.myBlock.GetComponent<Block>());
                        this.myFahrwegAct.bBloeckeFahrwegVorwaerts.Insert(0, bBFVorwaerts);
                        mySchieneKleiner.myBlock.GetComponent<Block>().bFahrwegVorwaerts = bBFVorwaerts;
                    }
                }

                // Cleared after each rail, so bschiene2frei affects only the rail on which the
                // block change was flagged.
                bschiene2frei = false;
                // Reaching the start rail ends both loops: break leaves the inner loop and bfertig
                // stops the outer one.
                if ((mySchieneKleiner == mySchieneAnfang))
                {
                    myBEAct = mySchieneKleiner.myBlock.GetComponent<Block>();
                    bfertig = true;
                    break;
                }
                i += 1;
                // At the limit a message box is shown, and the outer condition i < 10000 ends the
                // walk with the route as far as it got.
                if ((i >= 10000))
                {
                    myInaktivScript.MessageBox("Endlosschleife in \"Fahrweg eintragen\"");
                    break;
                }
                // Only reached when the walk goes on, so the next search starts from the rail just
                // added.
                mySchieneAct = mySchieneKleiner;
            }
            this.bBlockwechsel2 = false;
        }

        //Schienen vor dem Start suchen
        if ((mySchieneAnfang.GetComponent<Weiche>() == null))
        {
            // Unless the start rail is a switch, the rest of its block is added: rails not in the
            // route and owned by no route (iFahrwegnummer <= 0).
            myBEAct = mySchieneAnfang.myBlock.GetComponent<Block>();
            iIndex = 0;
            // Linear search for the start block; iIndex then selects its direction in
            // bBloeckeFahrwegVorwaerts.
            for (; iIndex < this.myFahrwegAct.bloeckeFahrweg.Count; iIndex++)
            {
                if ((this.myFahrwegAct.bloeckeFahrweg[iIndex] == myBEAct))
                {
                    break;
                }
            }
            // Whether the block's front rail is already in the route and the block direction
            // together choose the order of the block rails and whether they go to the front or the
            // back of the list.
            if ((this.myFahrwegAct.schienenFahrweg.Find(el => el == myBEAct.mySchieneVorne.GetComponent<RasterObjekte.Schiene>()) == null))
            {
                if (this.myFahrwegAct.bBloeckeFahrwegVorwaerts[iIndex])
                {
                    // Walking the block rails from last to first and appending at the back keeps
                    // them in reversed block order after the rails already present.
                    for (int el = mySchieneAnfang.myBlock.GetComponent<Block>().myBlockSchienen.Count - 1; el >= 0; el--)
                    {
                        Block.BlockSchiene mySchAct = mySchieneAnfang.myBlock.GetComponent<Block>().myBlockSchienen[el];
                        mySchieneAct = this.myFahrwegAct.schienenFahrweg.Find(sch => sch == mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        if ((mySchieneAct == null & mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer <= 0))
                        {
                            this.myFahrwegAct.schienenFahrweg.Add(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            this.myFahrwegAct.schienenBildFahrwegAlt.Add(null);
                            this.SchieneEinfaerben(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        }
                    }
                }
                else
                {
                    // Walking first to last while inserting at 0 reverses them: block rails A, B,
                    // C end up as C, B, A before the existing rails.
                    foreach (Block.BlockSchiene el in mySchieneAnfang.myBlock.GetComponent<Block>().myBlockSchienen)
                    {
                        mySchieneAct = this.myFahrwegAct.schienenFahrweg.Find(sch => sch == el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        if ((mySchieneAct == null & el.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer <= 0))
                        {
                            this.myFahrwegAct.schienenFahrweg.Insert(0, el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            this.myFahrwegAct.schienenBildFahrwegAlt.Insert(0, null);
                            this.SchieneEinfaerben(el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        }
                    }
                }
            }
            else if ((this.myFahrwegAct.bBloeckeFahrwegVorwaerts[iIndex]))
            {
                // Walking last to first while inserting at 0 keeps block order: C, then B, then A
                // are inserted, giving A, B, C at the front of the list.
                for (int el = mySchieneAnfang.myBlock.GetComponent<Block>().myBlockSchienen.Count - 1; el >= 0; el--)
                {
                    Block.BlockSchiene mySchAct = mySchieneAnfang.myBlock.GetComponent<Block>().myBlockSchienen[el];
                    mySchieneAct = this.myFahrwegAct.schienenFahrweg.Find(sch => sch == mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                    if ((mySchieneAct == null & mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer <= 0))
                    {
                        this.myFahrwegAct.schienenFahrweg.Insert(0, mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        this.myFahrwegAct.schienenBildFahrwegAlt.Insert(0, null);
                        this.SchieneEinfaerben(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                    }
                }
            }
            else
            {
                // Appended in block order after the rails already in the route.
                foreach (Block.BlockSchiene el in mySchieneAnfang.myBlock.GetComponent<Block>().myBlockSchienen)
                {
                    mySchieneAct = this.myFahrwegAct.schienenFahrweg.Find(sch => sch == el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                    if ((mySchieneAct == null & el.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer <= 0))
                    {
                        this.myFahrwegAct.schienenFahrweg.Add(el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        this.myFahrwegAct.schienenBildFahrwegAlt.Add(null);
                        this.SchieneEinfaerben(el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                    }
                }
            }
        }


        //Schienen am Ende suchen
        if ((mySchieneEnde.GetComponent<Weiche>() == null))
        {
            // Same completion for the end block, except that the choice is keyed to its back rail
            // and the direction test is negated.
            myBEAct = mySchieneEnde.myBlock.GetComponent<Block>();
            iIndex = 0;
            for (; iIndex < this.myFahrwegAct.bloeckeFahrweg.Count; iIndex++)
            {
                if ((this.myFahrwegAct.bloeckeFahrweg[iIndex] == myBEAct))
                {
                    break;
                }
            }

            // Back rail already in the route: reverse direction fills from the front in block
            // order, forward direction appends in block order.
            if ((this.myFahrwegAct.schienenFahrweg.Find(el => el == myBEAct.mySchieneHinten.GetComponent<RasterObjekte.Schiene>()) != null))
            {
                if ((!this.myFahrwegAct.bBloeckeFahrwegVorwaerts[iIndex]))
                {
                    for (var el = mySchieneEnde.myBlock.GetComponent<Block>().myBlockSchienen.Count - 1; el >= 0; el--)
                    {
                        Block.BlockSchiene mySchAct = mySchieneEnde.myBlock.GetComponent<Block>().myBlockSchienen[el];
                        mySchieneAct = this.myFahrwegAct.schienenFahrweg.Find(sch => sch == mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        if ((mySchieneAct == null & mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer <= 0))
                        {
                            this.myFahrwegAct.schienenFahrweg.Insert(0, mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            this.myFahrwegAct.schienenBildFahrwegAlt.Insert(0, null);
                            this.SchieneEinfaerben(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        }
                    }
                }
                else
                {
                    foreach (Block.BlockSchiene el in mySchieneEnde.myBlock.GetComponent<Block>().myBlockSchienen)
                    {
                        mySchieneAct = this.myFahrwegAct.schienenFahrweg.Find(sch => sch == el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        if ((mySchieneAct == null & el.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer <= 0))
                        {
                            this.myFahrwegAct.schienenFahrweg.Add(el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                            this.myFahrwegAct.schienenBildFahrwegAlt.Add(null);
                            this.SchieneEinfaerben(el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        }
                    }
                }
            }
            else if ((!this.myFahrwegAct.bBloeckeFahrwegVorwaerts[iIndex]))
            {
                for (int el = mySchieneEnde.myBlock.GetComponent<Block>().myBlockSchienen.Count - 1; el >= 0; el--)
                {
                    Block.BlockSchiene mySchAct = mySchieneEnde.myBlock.GetComponent<Block>().myBlockSchienen[el];
                    mySchieneAct = this.myFahrwegAct.schienenFahrweg.Find(sch => sch == mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                    if ((mySchieneAct == null & mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer <= 0))
                    {
                        this.myFahrwegAct.schienenFahrweg.Add(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        this.myFahrwegAct.schienenBildFahrwegAlt.Add(null);
                        this.SchieneEinfaerben(mySchAct.mySchiene.GetComponent<RasterObjekte.Schiene>());
                    }
                }
            }
            else
            {
                foreach (Block.BlockSchiene el in mySchieneEnde.myBlock.GetComponent<Block>().myBlockSchienen)
                {
                    mySchieneAct = this.myFahrwegAct.schienenFahrweg.Find(sch => sch == el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                    if ((mySchieneAct == null & el.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer <= 0))
                    {
                        this.myFahrwegAct.schienenFahrweg.Insert(0, el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                        this.myFahrwegAct.schienenBildFahrwegAlt.Insert(0, null);
                        this.SchieneEinfaerben(el.mySchiene.GetComponent<RasterObjekte.Schiene>());
                    }
                }
            }
        }

        // Setzte Fahrwegnummern
        foreach (Block myBlock in this.myFahrwegAct.bloeckeFahrweg)
        {
            // Blocks and rails owned by another route keep that route's number; only unowned ones
            // (zero or negative) take this route's number.
            if ((myBlock.iFahrwegnummer <= 0))
            { // Falls nicht schon Fahrwegnummer gesetzt wurde.
                myBlock.iFahrwegnummer = this.myFahrwegAct.iNummerFahrweg;
            }
        }
        foreach (RasterObjekte.Schiene mySch in this.myFahrwegAct.schienenFahrweg)
        {
            if ((mySch.iFahrwegnummer <= 0))
            { // Falls nicht schon Fahrwegnummer gesetzt wurde.
                mySch.iFahrwegnummer = this.myFahrwegAct.iNummerFahrweg;
            }
        }
        // The finished route is appended to myFahrwegListe; myFahrwegAct still refers to it after
        // the call.
        this.myFahrwegListe.Add(this.myFahrwegAct);
    }
}
