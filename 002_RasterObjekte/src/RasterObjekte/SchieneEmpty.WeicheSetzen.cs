/*
 * Places switch tracks in the track editor and keeps the block bookkeeping in step. WeicheSetzen
 * creates a switch from the "SchieneWeiche" template at posLast and heading winkelLast, and
 * orients it as the curved or straight variant. CheckLichte then decides whether the switch is
 * rejected, only shown, joined to a neighbouring track or left with a new open end. The shared
 * editor state (posLast, winkelLast, iNumFolgeschienen, iNumSpitze, herkunftsSchiene,
 * folgeSchiene, myBlock, batch and the filler-cylinder markers) is changed in place, so each call
 * continues where the previous placement ended. Free placements are written as a batch step by
 * BatchEintragWeicheMachen, and SignalAnlegenBatch replays a recorded signal step. BlockSpalten
 * walks the linked track structs in both directions from one track to split the current block
 * there.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;

namespace RasterObjekte
{
    public partial class SchieneEmpty : MonoBehaviour
    {
        /// <summary>
        /// Splits myBlock at mySchieneG. A first walk follows the links from the start track and
        /// tags every track still in the block with x = 0, -1, -2, ...; if that walk comes back to
        /// mySchieneG the block is a ring and nothing changes. Otherwise a second walk goes the
        /// other way, tagging x = 1, 2, .... After sorting, tracks with x &lt;= 0 stay in the old
        /// block and tracks with x &gt; 0 move to a newly created block.
        /// </summary>
        private void BlockSpalten(bool bVorwaerts, GameObject mySchieneG)
        {
            myStr myStrAct = new myStr();
            // Toggled whenever the neighbour's link of the same kind points back at the current
            // track, meaning the two are joined with opposite sense; the next step then uses the
            // other link field, so the walk does not turn back.
            bool bToggleRueckwaerts = false;
            // Rebuilt on every call; holds each track found together with its position tag x.
            mySuchList = new List<myStr>();
            int ii = 0;
            Schiene mySchienenScript;
            mySchienenScript = mySchieneG.GetComponent<Schiene>();
            SchienenStruct actSchiene = mySchienenliste.Find(x => x.Schiene == mySchieneG);
            SchienenStruct nachsterSchiene = actSchiene;
            // Each walk is capped at the number of tracks in the old block.
            int iAnzahl = myBlockScript.myBlockSchienen.Count;
            bool bCondition = false;
            for (int i = 0; i < iAnzahl; i++)               // alle Folgeschienen der Blockschiene
            {
                // The XOR of the three flags picks the link: true follows Herkunftsschiene, false
                // follows Folgeschiene1. For example, bVorwaerts true with orientierung and the
                // toggle false goes via Herkunftsschiene.
                if (bVorwaerts ^ mySchienenScript.orientierung ^ bToggleRueckwaerts)
                {
                    // A missing link ends the walk; at i = 0 this means not even the start track
                    // is added.
                    if (nachsterSchiene.Herkunftsschiene == null)
                    {
                        break;
                    }
                    // Reaching the start track again after the first step means the block is a
                    // closed loop; bCondition then skips the split.
                    if (nachsterSchiene.Schiene == mySchieneG && i > 0)
                    {
                        bCondition = true;
                        break;
                    }
                    // A track owned by another block marks the block boundary.
                    if (nachsterSchiene.Schiene.GetComponent<Schiene>().myBlock != myBlock)
                    {
                        break;
                    }
                    else
                    {
                        myStrAct.myObj = nachsterSchiene.Schiene;
                        // The direction flag the track had in the old block is carried over.
                        Block.BlockSchiene bs = myBlock.GetComponent<Block>().myBlockSchienen.Find(el => el.mySchiene == myStrAct.myObj);
                        myStrAct.bSchieneBlockRueckwaerts = bs.bSchieneBlockRueckwaerts;
                        // The first walk counts down, so the start track gets 0 and tracks further
                        // away get -1, -2, and so on.
                        myStrAct.x = ii--;
                        mySuchList.Add(myStrAct);
                    }
                    // Step to the neighbour, toggling first if it is joined the other way round.
                    SchienenStruct SchienenS = nachsterSchiene.Herkunftsschiene;
                    if (SchienenS.Herkunftsschiene == nachsterSchiene)
                        bToggleRueckwaerts = !bToggleRueckwaerts;
                    nachsterSchiene = SchienenS;
                }
                else
                {
                    // Same steps as the branch above, but following Folgeschiene1.
                    if (nachsterSchiene.Folgeschiene1 == null)
                    {
                        break;
                    }
                    if (nachsterSchiene.Schiene == mySchieneG && i > 0)
                    {
                        bCondition = true;
                        break;
                    }
                    if (nachsterSchiene.Schiene.GetComponent<Schiene>().myBlock != myBlock)
                    {
                        break;
                    }
                    else
                    {
                        myStrAct.myObj = nachsterSchiene.Schiene;
                        Block.BlockSchiene bs = myBlock.GetComponent<Block>().myBlockSchienen.Find(el => el.mySchiene == myStrAct.myObj);
                        myStrAct.bSchieneBlockRueckwaerts = bs.bSchieneBlockRueckwaerts;
                        myStrAct.x = ii--;
                        mySuchList.Add(myStrAct);
                    }
                    SchienenStruct SchienenS = nachsterSchiene.Folgeschiene1;
                    if (SchienenS.Folgeschiene1 == nachsterSchiene)
                        bToggleRueckwaerts = !bToggleRueckwaerts;
                    nachsterSchiene = SchienenS;
                }
            }
            // Reached only when the first walk found no ring.
            if (bCondition == false)
            {    // Rückwärtssuche
                // Tags for the reverse walk start at 1, so they never clash with the start track's
                // 0.
                ii = 1;
                bToggleRueckwaerts = false;
                nachsterSchiene = actSchiene;
                for (int i = 0; i < iAnzahl; i++)                             // beim Rückwärtssuchen müssen die Schienen in umgekehrter Reihenfolge angeordnet werden
                {
                    // Uses the opposite link to the first walk for the same flags. Here the step
                    // is taken before the block test, so the start track is not added a second
                    // time.
                    if (bVorwaerts ^ mySchienenScript.orientierung ^ bToggleRueckwaerts)
                    {
                        if (nachsterSchiene.Folgeschiene1 == null)
                        {
                            break;
                        }
                        SchienenStruct SchienenS = nachsterSchiene.Folgeschiene1;
                        if (SchienenS.Folgeschiene1 == nachsterSchiene)
                            bToggleRueckwaerts = !bToggleRueckwaerts;
                        nachsterSchiene = SchienenS;
                        if (nachsterSchiene.Schiene.GetComponent<Schiene>().myBlock != myBlock)
                        {
                            break;
                        }
                        else
                        {
                            myStrAct.myObj = nachsterSchiene.Schiene;
                            Block.BlockSchiene bs = myBlock.GetComponent<Block>().myBlockSchienen.Find(el => el.mySchiene == myStrAct.myObj);
                            myStrAct.bSchieneBlockRueckwaerts = bs.bSchieneBlockRueckwaerts;
                            myStrAct.x = ii++;
                            mySuchList.Add(myStrAct);
                        }
                    }
                    else
                    {
                        // Mirror of the branch above, stepping via Herkunftsschiene.
                        if (nachsterSchiene.Herkunftsschiene == null)
                        {
                            break;
                        }
                        myStrAct.myObj = nachsterSchiene.Schiene;
                        SchienenStruct SchienenS = nachsterSchiene.Herkunftsschiene;
                        if (SchienenS.Herkunftsschiene == nachsterSchiene)
                            bToggleRueckwaerts = !bToggleRueckwaerts;
                        nachsterSchiene = SchienenS;
                        if (nachsterSchiene.Schiene.GetComponent<Schiene>().myBlock != myBlock)
                        {
                            break;
                        }
                        else
                        {
                            myStrAct.myObj = nachsterSchiene.Schiene;
                            Block.BlockSchiene bs = myBlock.GetComponent<Block>().myBlockSchienen.Find(el => el.mySchiene == myStrAct.myObj);
                            myStrAct.bSchieneBlockRueckwaerts = bs.bSchieneBlockRueckwaerts;
                            myStrAct.x = ii++;
                            mySuchList.Add(myStrAct);
                        }
                    }
                }
                // alles sortieren
                mySuchList.Sort((a, b) => a.x.CompareTo(b.x));
                // The old block's list is rebuilt from the sorted tags. Entries with x <= 0 come
                // out farthest first and end with the start track; for example, tags -2, -1, 0
                // give the order far, near, start.
                myBlockScript.myBlockSchienen.Clear();
                foreach (myStr s in mySuchList)
                {
                    if (s.x <= 0)
                    {
                        Block.BlockSchiene bs = new Block.BlockSchiene();
                        bs.mySchiene = s.myObj;
                        if (s.myObj.GetComponent<Schiene>().rueckwaerts ^ s.myObj.GetComponent<Schiene>().orientierung)
                        {
                            bs.bSchieneBlockRueckwaerts = true;
                        }
                        bs.bSchieneBlockRueckwaerts = s.bSchieneBlockRueckwaerts;
                        myBlockScript.myBlockSchienen.Add(bs);

                    }
                }
                // Equal counts mean the second walk found nothing past the start track, so no new
                // block is needed.
                if (myBlockScript.myBlockSchienen.Count == mySuchList.Count)                          // haben wir alle unserer alten Schienen drin?
                {
                    return;
                }
                // The old block now ends at the split track.
                myBlockScript.mySchieneHinten = mySchieneG;
                // myBlock and myBlockScript are switched to the new block, so later placements in
                // this editor go into it.
                myBlock = Instantiate(myBlockTemplate);
                myBlock.transform.SetParent(myBlockDir);
                myBlock.name = getBlocknummer();        // wird mit der ID versehen!!!
                myBlockScript = myBlock.GetComponent<Block>();
                myBlockScript.iBlocknummer = iBlocknummer++;
                myBlockScript.bIsZwischenstueck = false;
                // Front and rear are first set to the start track's Folgeschiene1 neighbour; the
                // loop below then moves the rear along with each added track.
                myBlockScript.mySchieneVorne = actSchiene.Folgeschiene1.Schiene;
                myBlockScript.mySchieneHinten = actSchiene.Folgeschiene1.Schiene;
                myBlock.SetActive(true);
                // alles sortieren
                foreach (myStr s in mySuchList)
                {
                    // Entries with x > 0 come in ascending order, nearest first, so
                    // mySchieneHinten ends on the farthest one.
                    if (s.x > 0)
                    {
                        Block.BlockSchiene bs = new Block.BlockSchiene();
                        bs.mySchiene = s.myObj;
                        if (s.myObj.GetComponent<Schiene>().rueckwaerts ^ s.myObj.GetComponent<Schiene>().orientierung)
                        {
                            bs.bSchieneBlockRueckwaerts = true;
                        }
                        bs.bSchieneBlockRueckwaerts = s.bSchieneBlockRueckwaerts;

                        myBlockScript.myBlockSchienen.Add(bs);
                        myBlockScript.mySchieneHinten = s.myObj;
                        // Ownership moves to the new block, so later boundary tests by block see
                        // the split.
                        s.myObj.GetComponent<Schiene>().myBlock = myBlock;
                    }
                }
            }
        }
        /// <summary>
        /// Replays a recorded signal step on mySchiene. batch is held true only around the
        /// SignalAnlegen call and is cleared afterwards on both paths.
        /// </summary>
        public void SignalAnlegenBatch(Schiene mySchiene)
        {
            batch = true;
            mySchieneX = mySchiene;
            bool bRueckwaerts = false;
            // The "vorwaerts" parameter is read into bRueckwaerts; if getParameterBoolRef returns
            // false, no signal is placed.
            if(myBatchScript.getParameterBoolRef ("vorwaerts", ref bRueckwaerts)==true)
            {
                SignalAnlegen(bRueckwaerts);
            }
            batch = false;
        }
        /// <summary>
        /// Places one switch at posLast facing winkelLast. links, bRueckwaerts and bOri set the
        /// mirroring and direction, bKurve picks the curved variant, and bBatch marks a replayed
        /// step. CheckLichte's code 1 rejects and destroys the switch and code 2 only activates it.
        /// Otherwise the switch goes into a block and, if no neighbour was joined, an open end is
        /// registered, the batch step is written and posLast moves on.
        /// </summary>
        public void WeicheSetzen(bool links, bool bRueckwaerts, bool bOri, bool bBatch, bool bKurve)
        {
            // Both signal buttons are disabled while a switch is being placed.
            if(mySignalRueckwaertsButton!=null)
            {
                mySignalRueckwaertsButton.enabled = false;
                mySignalVorwaertsButton.enabled = false;
            }
            batch = bBatch;
            // Templates are looked up by name under "Vorlagen" on every call. If several children
            // share a name the last one wins, and if a name is absent the earlier myWeiche or
            // myWeicheBild stays in use.
            GameObject mySchienenVorlagenlist = GameObject.Find("Vorlagen");
            for (int i = 0; i < mySchienenVorlagenlist.transform.childCount; i++)
            {
                GameObject childgameObject = mySchienenVorlagenlist.transform.GetChild(i).gameObject;
                if (childgameObject.gameObject.name == "SchieneWeiche")
                    myWeiche = childgameObject;
                if (childgameObject.gameObject.name == "SchieneWeicheMenue")
                {
                    myWeicheBild = childgameObject;
                }
            }
            if (bDebug || bDebug2)
            {
                if (mySchiene2 != null)
                {
                    UnityEngine.Object.Destroy(mySchiene2);      // damit's nicht unübersichtlich wird im Debug Modus
                    UnityEngine.Object.Destroy(mySchieneBildInst);
                }
            }
            mySchiene2 = UnityEngine.Object.Instantiate(myWeiche);
            typSchiene = schieneTyp.Weiche;
            mySchieneBildInst = UnityEngine.Object.Instantiate(myWeicheBild);
            // When the image has a GO component, it is linked back to the new switch.
            GO myGO = mySchieneBildInst.GetComponent<GO>();
            if (myGO != null)
            {
                myGO.myLinkGO = mySchiene2;
                myGO.myBildName = myWeicheBild.name;
            }
            mySchiene2.transform.SetParent(gameObject.transform);
            myScript2 = mySchiene2.GetComponent<Schiene>();
            mySchiene2.transform.position = posLast;
            myScript2.orientierung = bOri; // alle anderen Schienen könen mit der Schiene gedreht werden, bei der Weiche geht's net, da sie bei ihrer Dehnung entgegengesetzt orientiert sein muss.
            // All three end orientations start from the current ori.
            myScript2.ori1 = ori;
            myScript2.ori2 = ori;
            myScript2.ori3 = ori;
            myScript2.rueckwaerts = bRueckwaerts;
            Quaternion rot = Quaternion.identity;
            float fNeigung = 0f;
            Schiene mySchieneNeigungScript = null;
            // The slope comes from the adjacent track: herkunftsSchiene when it is set, otherwise
            // folgeSchiene.
            if (herkunftsSchiene != null)
                mySchieneNeigungScript = herkunftsSchiene.Schiene.GetComponent<Schiene>();
            else
                mySchieneNeigungScript = folgeSchiene.Schiene.GetComponent<Schiene>();
            if (mySchieneNeigungScript != null)
                fNeigung = mySchieneNeigungScript.neigung;                          // Schiene nimmt die Neigung an, z. B. bei platzieren einer Kurve nach einer geneigten Schiene
            // On a slope, posLast and the switch are both moved by posKorrektur, down for a
            // negative slope and up for a positive one. Because posLast itself changes, the ends
            // and the next placement use the shifted point.
            if (fNeigung != 0f)
            {
                if (fNeigung < 0f)
                {
                    posLast -= posKorrektur;
                    mySchiene2.transform.position -= posKorrektur;
                }
                else
                {
                    posLast += posKorrektur;
                    mySchiene2.transform.position += posKorrektur;
                }
            }
            if (bKurve)
            {
                // Interactively, links is inverted and bNachRechts gets the inverted value.
                // BatchEintragWeicheMachen records this inverted links, so the batch branch uses
                // it unchanged and bNachRechts matches it in both cases.
                if (!bBatch)
                {
                    bNachRechts = !links;
                    links = !links;
                }
                else
                {
                    bNachRechts = links;
                }
                myScript2.links = links;
                // bOri is cleared for a backward curved switch; later calls and the batch record
                // receive the cleared value.
                if (bRueckwaerts)
                    bOri = false;
                // The rotation is built in two steps: first a yaw of winkelLast, with a 180° roll
                // for the left-hand mirror, then an extra yaw of -135° for left or +135° for
                // right.
                rot = mySchiene2.transform.rotation;
                if (links)
                    mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast, 180f) * rot;
                else
                    mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast, 0) * rot;
                rot = mySchiene2.transform.rotation;
                if (links)
                {

                    mySchiene2.transform.rotation = Quaternion.Euler(0, -135f, 0) * rot;
                    // winkel1 follows that extra yaw; for example, winkelLast 90 on the left
                    // passes -45 to justWinkel.
                    myScript2.winkel1 = justWinkel(winkelLast - 135);
                }
                else
                {
                    mySchiene2.transform.rotation = Quaternion.Euler(0, 135f, 0) * rot;
                    myScript2.winkel1 = justWinkel(winkelLast + 135);
                }
                myScript2.artSchiene = schieneArt.Fortsetzung;
                // vVor is the heading winkelLast in the ground plane and vNach is perpendicular to
                // it on the right. For winkelLast 0 they are (0,0,1) and (1,0,0); for 90 they are
                // (1,0,0) and (0,0,-1).
                Vector3 vVor = Vector3.forward * Mathf.Cos(winkelLast * Mathf.Deg2Rad) + Vector3.right * Mathf.Sin(winkelLast * Mathf.Deg2Rad);
                Vector3 vNach = -Vector3.forward * Mathf.Sin(winkelLast * Mathf.Deg2Rad) + Vector3.right * Mathf.Cos(winkelLast * Mathf.Deg2Rad);
                if (links)
                {
                    // ende1 lies one track length ahead and (sqrt(2) - 0.9975), about 0.4167
                    // lengths, to the side: +vNach for links, -vNach otherwise. The switch is
                    // moved by the same offset. Example: length 2, winkelLast 0 and links give
                    // posLast + (0.833, 0, 2).
                    myScript2.ende1 = posLast + vVor * mySchiene2.GetComponent<Schiene>().laengeSchiene + vNach * mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2)-0.9975f);
                    mySchiene2.transform.position += vVor * mySchiene2.GetComponent<Schiene>().laengeSchiene + vNach * mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2) - 0.9975f);
                }
                else
                {
                    myScript2.ende1 = posLast + vVor * mySchiene2.GetComponent<Schiene>().laengeSchiene - vNach * mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2) - 0.9975f);
                    mySchiene2.transform.position += vVor * mySchiene2.GetComponent<Schiene>().laengeSchiene - vNach * mySchiene2.GetComponent<Schiene>().laengeSchiene * (Mathf.Sqrt(2) - 0.9975f);
                }
            }
            else    // gerade Weiche
            {
                // For the straight variant bNachRechts keeps links unchanged, while the stored
                // links is mirrored when exactly one of bRueckwaerts and bOri is set.
                bNachRechts = links;
                if (bRueckwaerts ^ bOri)
                    myScript2.links = !links;
                else
                    myScript2.links = links;
                rot = mySchiene2.transform.rotation;
                // bOri XOR oRueckwaerts decides whether the switch is laid reversed. If so, it is
                // first turned 180° about x, ende1 lies one length behind posLast along its
                // forward axis, it is moved there, and winkel1 is winkelLast + 180 passed through
                // justWinkel. If not, ende1 is posLast and winkel1 is winkelLast.
                if (bOri ^ oRueckwaerts)
                    mySchiene2.transform.rotation = Quaternion.Euler(180, 0, 0) * rot;
                rot = mySchiene2.transform.rotation;
                if (links)
                    mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast, 180f) * rot;
                else
                    mySchiene2.transform.rotation = Quaternion.Euler(0, winkelLast, 0) * rot;
                myScript2.artSchiene = schieneArt.Fortsetzung;
                if (bOri ^ oRueckwaerts)
                {
                    myScript2.ende1 = posLast - mySchiene2.transform.forward * mySchiene2.GetComponent<Schiene>().laengeSchiene;
                    mySchiene2.transform.position -= mySchiene2.transform.forward * mySchiene2.GetComponent<Schiene>().laengeSchiene;
                }
                else
                {
                    myScript2.ende1 = posLast;
                }
                if (bOri ^ oRueckwaerts)
                {
                    myScript2.winkel1 = justWinkel(winkelLast + 180f);
                } 
                else
                {
                    myScript2.winkel1 = winkelLast;
                }
            }
            // The cursor transform is reset to the placement point and heading before the
            // clearance check.
            myTrans.position = posLast;
            myTrans.rotation = Quaternion.Euler(0, winkelLast, 0);
            // The name is "Schiene", plus this object's name from index 12 on, plus the next track
            // number; gameObject.name must be at least 12 characters long or Substring throws. For
            // example, iNumFolgeschienen 4 gives the suffix 5.
            mySchiene2.name = "Schiene" + gameObject.name.Substring(12) + (iNumFolgeschienen + 1);
            gAbschluss = null;
            // CheckLichte gets the switch length and side, may fill gAbschluss and gAbschluss2
            // with tracks the switch would touch, and returns the code handled below.
            int ret = CheckLichte(typSchiene, myScript2.laengeSchiene, bNachRechts, ref gAbschluss, bKurve, ref gAbschluss2, false, false);
            switch (ret)
            {
                // No room: the switch and its image are destroyed and the references cleared, and
                // the method returns without advancing any counter.
                case 1:
                    myScript.MessageBox("Kein Platz für Weiche, Lichtraumprofil verletzt");
                    Destroy(mySchiene2);
                    Destroy(mySchieneBildInst);
                    mySchiene2 = null;
                    myScript2 = null;
                    batch = false;
                    return;
                // The switch is shown but is not added to a block, registered or recorded.
                case 2:
                    mySchiene2.SetActive(true);
                    batch = false;
                    return;
                // A neighbouring track was hit; the switch must meet it exactly or it is removed.
                case 3:
                    if (gAbschluss != null)
                    {
                        myScript3 = gAbschluss.GetComponent<Schiene>(); // Schiene Abschluss
                        // winkelLast is saved so it can be restored if the join fails after
                        // datenEintragen.
                        float last = winkelLast;
                        datenEintragen(links, bOri ^ oRueckwaerts, bKurve);
                        float fWi = 0f;
                        Vector3 vEnd = Vector3.zero;
                        // For a plain track, the end tested is ende2 with winkel2 when
                        // oRueckwaerts is set, and ende1 with winkel1 otherwise.
                        if (myScript3.typSchiene != schieneTyp.Weiche)
                        {
                            float fWinkel = 0f;
                            if (oRueckwaerts)
                            {
                                fWinkel = myScript3.winkel2;
                                vEnd = myScript3.ende2;
                            }
                            else
                            {
                                fWinkel = myScript3.winkel1;
                                vEnd = myScript3.ende1;
                            }
                            // passts can change fWinkel through ref. On success the switch takes
                            // the next number, and the hit track's tested end becomes a connection
                            // that points at the new switch.
                            if (passts(ref fWinkel, vEnd, true))
                            {
                                iNumFolgeschienen++;
                                eintragenUebersicht(schieneTyp.Weiche, links, bOri, bKurve);
                                // The struct at iNumSpitze and the hit track's struct are loaded
                                // into the shared mySchienenStruct2/3 and myScript3/4 fields
                                // before KorrekturSchienenliste and
                                // SchlussbehandlungWeicheMitAnschluss run.
                                mySchienenStruct2 = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                                myScript3 = mySchienenStruct2.Schiene.GetComponent<Schiene>(); // Schiene Spitze
                                mySchienenStruct3 = mySchienenliste.Find(x => x.Schiene == gAbschluss);
                                myScript4 = mySchienenStruct3.Schiene.GetComponent<Schiene>();  // Schiene rechts
                                KorrekturSchienenliste(bOri, bRueckwaerts, bKurve, gAbschluss, gAbschluss2);
                                // When building backwards, the join is at the hit track's ende2,
                                // linked via Folgeschiene1; when building forwards it is at ende1,
                                // linked via Herkunftsschiene. CloseEnde gets that end's position.
                                if (oRueckwaerts)
                                {
                                    mySchienenStruct3.ende2 = endeTyp.anschluss;
                                    mySchienenStruct3.Folgeschiene1 = mySchienenliste.Find(x => x.iNumSchiene == iNumFolgeschienen);
                                    CloseEnde(myScript4.ende2);
                                }
                                else
                                {
                                    mySchienenStruct3.ende1 = endeTyp.anschluss;
                                    mySchienenStruct3.Herkunftsschiene = mySchienenliste.Find(x => x.iNumSchiene == iNumFolgeschienen);
                                    CloseEnde(myScript4.ende1);
                                }

                                SchlussbehandlungWeicheMitAnschluss(bOri, bRueckwaerts, links, bKurve);
                                // Set after a successful join in either branch.
                                bVorlaeufigAbgeschlossen = true;
                            }
                            else
                            {
                                // On failure the switch is removed, winkelLast is restored and no
                                // counter changes.
                                myScript.MessageBox("Weiche kann nicht eingefügt werden");
                                Destroy(mySchiene2);
                                Destroy(mySchieneBildInst);
                                winkelLast = last;
                                mySchiene2 = null;
                                myScript2 = null;
                                batch = false;

                                return;
                            }
                        }
                        else
                        {
                            // If the hit track is a switch, its struct comes from hitInfo2's
                            // collider rather than gAbschluss. Its open ends are tried with passts
                            // in the order 1, 2, 3, stopping at the first that fits.
                            bool bOK = false;
                            mySchienenStruct2 = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                            myScript3 = mySchienenStruct2.Schiene.GetComponent<Schiene>(); // Schiene Spitze
                            mySchienenStruct3 = mySchienenliste.Find(x => x.Schiene == hitInfo2.collider.gameObject);
                            myScript4 = mySchienenStruct3.Schiene.GetComponent<Schiene>();  // Schiene rechts
                            if (!bOK)
                            {
                                if (mySchienenStruct3.ende1 == endeTyp.offen)
                                {
                                    fWi = myScript4.winkel1;
                                    vEnd = myScript4.ende1;
                                    bOK = passts(ref fWi, vEnd, true);
                                }
                                if (mySchienenStruct3.ende2 == endeTyp.offen && !bOK)
                                {
                                    fWi = myScript4.winkel2;
                                    vEnd = myScript4.ende2;
                                    bOK = passts(ref fWi, vEnd, true);
                                }
                                if (mySchienenStruct3.ende3 == endeTyp.offen && !bOK)
                                {
                                    fWi = myScript4.winkel3;
                                    vEnd = myScript4.ende3;
                                    bOK = passts(ref fWi, vEnd, true);
                                }
                            }
                            if (bOK)
                            {
                                iNumFolgeschienen++;
                                eintragenUebersicht(schieneTyp.Weiche, links, bOri, bKurve);
                                KorrekturSchienenliste(bOri,bRueckwaerts, bKurve);

                                // v is the end of the new switch that should meet the target:
                                // ende1 when oRueckwaerts, bOri and bRueckwaerts XOR to true,
                                // otherwise ende2.
                                Vector3 v;
                                if (oRueckwaerts ^ bOri ^ bRueckwaerts)
                                    v = myScript2.ende1;
                                else
                                    v = myScript2.ende2;
                                // The joined end is the first open one within squared distance 0.5
                                // of v, about 0.71 units. ende1 links through Herkunftsschiene,
                                // ende2 through Folgeschiene1 and ende3 through Folgeschiene2.
                                if (mySchienenStruct3.ende1 == endeTyp.offen &&  Vector3.SqrMagnitude(myScript4.ende1 - v) < 0.5f)
                                {
                                    mySchienenStruct3.ende1 = endeTyp.anschluss;
                                    mySchienenStruct3.Herkunftsschiene = mySchienenliste.Find(x => x.iNumSchiene == iNumFolgeschienen);
                                    CloseEnde(myScript4.ende1);
                                }
                                else if (mySchienenStruct3.ende2 == endeTyp.offen && Vector3.SqrMagnitude(myScript4.ende2 - v) < 0.5f)
                                {
                                    mySchienenStruct3.ende2 = endeTyp.anschluss;
                                    mySchienenStruct3.Folgeschiene1 = mySchienenliste.Find(x => x.iNumSchiene == iNumFolgeschienen);
                                    CloseEnde(myScript4.ende2);
                                }
                                else if (mySchienenStruct3.ende3 == endeTyp.offen && Vector3.SqrMagnitude(myScript4.ende3 - v) < 0.5f)
                                {
                                    mySchienenStruct3.ende3 = endeTyp.anschluss;
                                    mySchienenStruct3.Folgeschiene2 = mySchienenliste.Find(x => x.iNumSchiene == iNumFolgeschienen);
                                    CloseEnde(myScript4.ende3);
                                }
                                else
                                    myScript.MessageBox("Inkonsistenz Schienenliste");

                                SchlussbehandlungWeicheMitAnschluss(bOri, bRueckwaerts, links, bKurve);

                                bVorlaeufigAbgeschlossen = true;
                            }
                            else
                            {
                                // As with a plain track, the switch is removed and winkelLast is
                                // restored.
                                myScript.MessageBox("Weiche kann nicht vor anderer Weiche eingefügt werden");
                                Destroy(mySchiene2);
                                Destroy(mySchieneBildInst);
                                winkelLast = last;
                                mySchiene2 = null;
                                myScript2 = null;
                                batch = false;
                                return;
                            }
                        }
                    }
                    break;
                default:                 // kein Anschluss einer Schiene
                    // With no neighbour, the switch just takes the next track number.
                    iNumFolgeschienen++;
                    break;
            }

            // A filler cylinder is added at posLast when building backwards or when the previous
            // placement flagged one. It is yawed to winkelLast and parented to the switch, or to
            // mySchieneScript if mySchiene2 is null, and the flag is then consumed.
            if (oRueckwaerts || bMerkerFuellzylinder)
            {
                GameObject myCylObj = Instantiate(myFuellzylinder);
                myCylObj.transform.position = posLast;
                Transform T = myCylObj.transform.Find("Fuellzylinder");
                T.localPosition = Vector3.zero;
                rot = T.transform.rotation;
                T.transform.rotation = Quaternion.Euler(0, winkelLast, 0) * rot;
                if (mySchiene2 == null)
                {
                    myCylObj.transform.SetParent(mySchieneScript.transform, true);                  // Inserte the cylinder dor replacing the track
                }
                else
                {
                    myCylObj.transform.SetParent(mySchiene2.transform, true);                  // Inserte the cylinder dor replacing the track
                }
                myCylObj.SetActive(true);
                bMerkerFuellzylinder = false;
            }
            // A second pending filler is promoted: posLast and winkelLast take the saved second
            // position, the flag for the next placement is set, and the saved slots are marked
            // empty with negative infinity and NaN.
            if (bMerkerFuellzylinder2)
            {
                bMerkerFuellzylinder = true;
                bMerkerFuellzylinder2 = false;
                posLast = posLast2;
                posLast2 = Vector3.negativeInfinity;
                winkelLast = winkelLast2;
                winkelLast2 = float.NaN;
            }
            mySchiene2.SetActive(true);
            // If the current block is not an intermediate piece, a new block holding only this
            // switch is created and marked as one. Otherwise the switch is appended to the current
            // block and becomes its front.
            if (!myBlockScript.bIsZwischenstueck)
            {
                myBlock = UnityEngine.Object.Instantiate(myBlockTemplate);
                myBlock.transform.SetParent(myBlockDir);
                myBlock.name = getBlocknummer();        // wird mit der ID versehen!!!
                myBlockScript = myBlock.GetComponent<Block>();
                myBlockScript.iBlocknummer = iBlocknummer++;
                Block.BlockSchiene bs = new Block.BlockSchiene();
                bs.mySchiene = mySchiene2;
                // The direction flag is rueckwaerts XOR orientierung; for example, true and false
                // give true, and equal values leave the default false.
                if (mySchiene2.GetComponent<Schiene>().rueckwaerts ^ mySchiene2.GetComponent<Schiene>().orientierung)
                {
                    bs.bSchieneBlockRueckwaerts = true;
                }
                myBlockScript.myBlockSchienen = new List<Block.BlockSchiene>();
                myBlockScript.myBlockSchienen.Add(bs);
                myBlockScript.mySchieneVorne = mySchiene2;
                myBlockScript.mySchieneHinten = mySchiene2;
                myBlockScript.bIsZwischenstueck = true;
                myBlock.SetActive(true);
            }
            else
            {
                Block.BlockSchiene bs = new Block.BlockSchiene();
                bs.mySchiene = mySchiene2;
                if (mySchiene2.GetComponent<Schiene>().rueckwaerts ^ mySchiene2.GetComponent<Schiene>().orientierung)
                {
                    bs.bSchieneBlockRueckwaerts = true;
                }
                myBlockScript.myBlockSchienen.Add(bs);
                myBlockScript.mySchieneVorne = mySchiene2;
            }
            myScript2.myBlock = myBlock;
            // Free placement: the switch is entered in the lists, its branch end is registered as
            // a new open end and the batch step is written; then the cursor moves on along the
            // main line.
            if (gAbschluss == null)
            {
                mySchienenStruct2 = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                myScript3 = mySchienenStruct2.Schiene.GetComponent<Schiene>();
                datenEintragen(links, bOri ^ oRueckwaerts, bKurve);             // Wird ansonsten im Folgeblock erledigt
                eintragenUebersicht(schieneTyp.Weiche, links, (bOri ^ oRueckwaerts), bKurve);
                KorrekturSchienenliste(bOri, bRueckwaerts, true, bKurve, gAbschluss, gAbschluss2);
                // The counter is increased first, so a value of 2 makes this end number 3.
                iNumOffeneEnden++;
                OffeneEndenStruct ofen = new OffeneEndenStruct();
                ofen.numEnde = iNumOffeneEnden;
                ofen.nSchiene = iNumFolgeschienen;
                ofen.nSchieneOri = iNumFolgeschienen;
                OffeneEndenAnfangStruct ofenAnfang = new OffeneEndenAnfangStruct();
                ofenAnfang.numEnde = iNumOffeneEnden;
                ofenAnfang.nSchiene = iNumFolgeschienen;
                ofen.nSchiene = iNumFolgeschienen;
                // The branch end is ende2 for the curved variant and ende3 for the straight one;
                // both lists get the same point.
                if (bKurve)
                {
                    ofen.Ende = myScript2.ende2;
                    ofen.EndeOri = myScript2.ende2;
                    ofenAnfang.Ende = myScript2.ende2;
                } 
                else
                {
                    ofen.Ende = myScript2.ende3;
                    ofen.EndeOri = myScript2.ende3;
                    ofenAnfang.Ende = myScript2.ende3;
                }
                offeneEnden.Add(ofen);
                offeneEndenAnfang.Add(ofenAnfang);
                // Recorded with the values as changed above, for example the inverted links of a
                // curved switch and bOri cleared for a backward curve.
                BatchEintragWeicheMachen(bOri, bRueckwaerts, links, bKurve);
                // Building continues from ende1 when the switch lies reversed (bOri XOR
                // oRueckwaerts), otherwise from ende2.
                if (bOri ^ oRueckwaerts)
                    posLast = myScript2.ende1;
                else
                    posLast = myScript2.ende2;
                // The new switch becomes the neighbour for the next piece, as herkunftsSchiene
                // when building forwards and as folgeSchiene when building backwards; the other is
                // cleared. The next call reads its slope from whichever is set.
                if (!oRueckwaerts)
                {
                    herkunftsSchiene = mySchienenliste.Find(x => x.iNumSchiene == iNumFolgeschienen);
                    folgeSchiene = null;
                }
                else
                {
                    folgeSchiene = mySchienenliste.Find(x => x.iNumSchiene == iNumFolgeschienen);
                    herkunftsSchiene = null;
                }
                // iNumSpitze now points at the switch, and the next placement gets a filler
                // cylinder.
                iNumSpitze = iNumFolgeschienen;
                bMerkerFuellzylinder = true;
                myTrans.position = posLast;
                myTrans.rotation = Quaternion.Euler(0, winkelLast, 0);
                // The camera is placed 10 units above and 20 units behind the cursor, looking
                // along its heading.
                myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10f - myTrans.forward.normalized * 20f, myTrans.rotation);
            }
            // Only replayed steps schedule stepEndDelayed; batch is cleared on every path that
            // reaches the end.
            if (batch)
                StartCoroutine(stepEndDelayed());
            batch = false;
        }
        /// <summary>
        /// Predicate that accepts any track.
        /// </summary>
        private static bool myRetTrue(GameObject mySchiene)
        {
            return true;
        }
        /// <summary>
        /// Writes one batch step of type "Weiche", named after the new switch, with its ID,
        /// placement flags and final transform. Interactively the ID is stored as 0; during replay
        /// the step's recorded "ID" attribute is reused.
        /// </summary>
        private void BatchEintragWeicheMachen(bool bOri, bool bRueckwaerts, bool links, bool bKurve)
        {
            int Step = myBatchScript.beginStep(mySchiene2.name, 1, "Weiche");
            iDscript iD = gameObject.GetComponent<iDscript>();
            // IDnet is the iD of the iDscript on this editor object.
            myBatchScript.addParameter("IDnet", iD.iD);
            if (!batch)
            {
                myBatchScript.storeIDscript(mySchiene2, Step, 0);
            }
            else
            {
                int ID = myBatchScript.getAttributInt("ID");
                myBatchScript.storeIDscript(mySchiene2, Step, ID);
            }
            myBatchScript.addParameter("rueckwaerts", bRueckwaerts);
            myBatchScript.addParameter("Kurve", bKurve);
            myBatchScript.addParameter("links", links);
            myBatchScript.addParameter("Ori", bOri);
            // Position and rotation are read after the slope and curve offsets applied in
            // WeicheSetzen.
            myBatchScript.addParameter("Position", mySchiene2.transform.position);
            myBatchScript.addParameter("Rotation", mySchiene2.transform.rotation);
        }
        /// <summary>
        /// Shortcut that passes false for the extra flag and no end tracks.
        /// </summary>
        private void KorrekturSchienenliste(bool bOri, bool bRueckwaerts, bool bKurve)
        {
            KorrekturSchienenliste(bOri, bRueckwaerts, false, bKurve, null, null);
        }
        /// <summary>
        /// Passes false for the extra flag and forwards both end tracks; WeicheSetzen uses true
        /// only for a free placement.
        /// </summary>
        private void KorrekturSchienenliste(bool bOri, bool bRueckwaerts, bool bKurve, GameObject gAbschluss, GameObject gAbschluss2)
        {
            KorrekturSchienenliste(bOri, bRueckwaerts, false, bKurve, gAbschluss, gAbschluss2);
        }
    }
}
