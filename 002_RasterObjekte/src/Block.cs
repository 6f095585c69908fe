/*
 * Keeps the display state of one track block: whether it is occupied forward or backward (never
 * both), or by a standing train, and which locomotive and first and last wagon are in it. It also
 * tracks which turnouts must be unlocked once the block is cleared. Occupancy changes call
 * AnzeigeAktualisieren, which passes the block to the Schienenabbild found in Start. Start must
 * therefore have run before any of these setters is used.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

public class Block : MonoBehaviour
{
    public int iBlocknummer;
    public List<BlockSchiene> myBlockSchienen;
    public bool bIsZwischenstueck;
    public bool bIsBelegtVorwaerts;
    public bool bIsBelegtRueckwaerts;
    public bool bIsBelegtStill;

    public int iFahrwegnummer;
    public GameObject mySignalVorne;
    public GameObject mySignalHinten;

    public GameObject myLok;
    public GameObject ersterWagen;
    public GameObject letzterWagen;

    public List<Fahrzeugliste> fahrzeugliste;

    public GameObject WagenGruppe;
    public bool bAnzeigesperre;

    public GameObject mySchieneVorne;
    public GameObject mySchieneHinten;

    public bool bVorne;
    public bool bFahrwegVorwaerts = true;

    Schienenabbild mySchienenabbild;
    public List<Weiche> myWeichenToRelease;

    /// <summary>
    /// Schienenabbild is read from transform.parent.parent, so the block must sit two levels below
    /// that object. fahrzeugliste is replaced with an empty list, which discards anything assigned
    /// in the Inspector.
    /// </summary>
    void Start()
    {
        mySchienenabbild = this.transform.parent.parent.gameObject.GetComponent<Schienenabbild>();
        fahrzeugliste = new List<Fahrzeugliste>();
    }
    public bool GetBelegtVorwaerts()
    {
        return bIsBelegtVorwaerts;
    }
    public bool GetBelegtRueckwaerts()
    {
        return bIsBelegtRueckwaerts;
    }
    public bool GetBelegtStill()
    {
        return bIsBelegtStill;
    }

    /// <summary>
    /// These getters return references to the fields themselves, so a caller can assign through
    /// them without going through the setters.
    /// </summary>
    public ref GameObject GetErsterWagen()
    {
        return ref ersterWagen;
    }

    public ref GameObject GetLetzterWagen()
    {
        return ref letzterWagen;
    }

    public ref GameObject GetLok()
    {
        return ref myLok;
    }

    /// <summary>
    /// Does nothing if the block is already forward. Otherwise it clears backward, because the two
    /// directions exclude each other, and refreshes the display.
    /// </summary>
    public void BelegtVorwaertsSetzen()
    {
        if (bIsBelegtVorwaerts)
        {
            return;
        }

        bIsBelegtRueckwaerts = false;
        bIsBelegtVorwaerts = true;
        AnzeigeAktualisieren();
    }
    /// <summary>
    /// Mirror of BelegtVorwaertsSetzen for the backward direction.
    /// </summary>
    public void BelegtRueckwaertsSetzen()
    {
        if (bIsBelegtRueckwaerts)
        {
            return;
        }

        bIsBelegtRueckwaerts = true;
        bIsBelegtVorwaerts = false;
        AnzeigeAktualisieren();
    }
    /// <summary>
    /// The standing flag is independent of direction, and the display is refreshed even if the flag
    /// was already set.
    /// </summary>
    public void BelegtStillSetzen()
    {
        bIsBelegtStill = true;
        AnzeigeAktualisieren();
    }
    public void ErsterWagenSetzen(GameObject myWU)
    {
        this.ersterWagen = myWU;
    }
    public void LetzterWagenSetzen(GameObject myWU)
    {
        this.letzterWagen = myWU;
    }
    public void LokSetzen(GameObject myLokU)
    {
        this.myLok = myLokU;
    }
    /// <summary>
    /// A block that holds a WagenGruppe keeps its standing flag.
    /// </summary>
    public void BelegtStillLoeschen()
    {
        if (this.WagenGruppe != null)
        {
            return;
        }

        bIsBelegtStill = false;
        AnzeigeAktualisieren();
    }

    /// <summary>
    /// Clears both directions, unlocks every turnout queued by WeicheMerkenFreigeben and drops the
    /// loco and wagon references. The display is refreshed only if a direction flag was set, and
    /// bIsBelegtStill is left unchanged.
    /// </summary>
    public void BelegtLoeschen()
    {
        bool bKorrektur = false;

        if (bIsBelegtRueckwaerts)
        {
            bIsBelegtRueckwaerts = false;
            bKorrektur = true;
        }
        if (bIsBelegtVorwaerts)
        {
            bIsBelegtVorwaerts = false;
            bKorrektur = true;
        }

        if (myWeichenToRelease != null)
        {
            foreach (Weiche myWeiche2 in myWeichenToRelease)
            {
                myWeiche2.SetWeicheGesperrt(false);
            }
            myWeichenToRelease.Clear();
            myWeichenToRelease = null;
        }

        this.myLok = null;
        this.ersterWagen = null;
        this.letzterWagen = null;

        if (bKorrektur)
        {
            AnzeigeAktualisieren();
        }
    }

    public void AnzeigeAktualisieren()
    {
        mySchienenabbild.BlockabbildAktualisieren(this, bVorne);
    }

    /// <summary>
    /// A null turnout is ignored. An unoccupied block unlocks the turnout at once; an occupied one
    /// queues it so that BelegtLoeschen unlocks it later.
    /// </summary>
    public void WeicheMerkenFreigeben(Weiche myWeiche)
    {
        if (myWeiche == null)
        {
            return;
        }

        if (bIsBelegtRueckwaerts == false && bIsBelegtVorwaerts == false)
        {
            myWeiche.SetWeicheGesperrt(false);
            return;
        }

        if (myWeichenToRelease == null)
        {
            myWeichenToRelease = new List<Weiche>();
        }
        myWeichenToRelease.Add (myWeiche);
    }

    [System.Serializable]
    public class BlockSchiene
    {
        public GameObject mySchiene;
        public bool bSchieneBlockRueckwaerts;
        public BlockSchiene()
        {
            this.bSchieneBlockRueckwaerts = false;
        }
        /// <summary>
        /// Only whether mySchiene was set is stored, so the object itself is not restored.
        /// </summary>
        public BlockSchiene(SerializationInfo info, StreamingContext myContext)
        {
            mySchiene = null;
            bSchieneBlockRueckwaerts = (bool)info.GetValue("bSchieneBlockRueckwaerts", bSchieneBlockRueckwaerts.GetType());
        }
        public void GetObjectData(SerializationInfo info, StreamingContext myContext)
        {
            // The cast uses UnityEngine.Object's bool conversion, so false is stored for a null or
            // destroyed object.
            info.AddValue("mySchiene", (bool)(mySchiene));
            info.AddValue("bSchieneBlockRueckwaerts", bSchieneBlockRueckwaerts);
        }
    }
}
