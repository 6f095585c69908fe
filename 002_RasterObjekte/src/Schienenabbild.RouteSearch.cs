using System.Collections.Generic;
using UnityEngine;
using RasterObjekte;

public partial class Schienenabbild : MonoBehaviour
{
    /// <summary>
    /// Route search (a wave, front by front): every track of myFront carries the search number
    /// iNummer - 1; each neighbour it can be left to gets iNummer. A track is entered through its
    /// side 1 (from its Herkunftsschiene) or its side 2 (from Folgeschiene1/2) and is left through
    /// the other side, so a train never turns on a track or runs from one switch branch into the
    /// other. The entered side is locked (bSperreAnschluss1/2); a track already numbered is
    /// not entered again. The start track (number 1, no side locked) is left on both sides. Returns
    /// true as soon as mySchieneEnde is numbered, false when the wave dies out. The back-trace
    /// suchSchieneKleiner then walks from the end down the numbers, and SuchnummernLoeschen
    /// resets numbers and locks.
    /// myVorgaenger is the front of the step before (null at the start); its tracks are not
    /// entered again.
    /// </summary>
    bool SuchnummerEintragen(int iNummer, List<Schiene> myFront, List<Schiene> myVorgaenger)
    {
        return SuchnummerWelle(iNummer, myFront, myVorgaenger, mySchieneEnde, 0, false);
    }

    /// <summary>
    /// The same wave for extending a route from mySchieneAnfangFortsetzen to
    /// mySchieneEndeFortsetzen. The tracks of the route being extended are not entered, so the
    /// wave cannot run back along it; only its end track may be reached, which closes a loop
    /// (bKreisSchliessen). Closing a loop also stamps the end track's loop fields
    /// (myKreisSuchnummer and the side lock bSperreAnschluss1Kreis/2Kreis).
    /// </summary>
    bool SuchnummerEintragenFortsetzen(int iNummer, List<Schiene> myFront, List<Schiene> myVorgaenger)
    {
        return SuchnummerWelle(iNummer, myFront, myVorgaenger, mySchieneEndeFortsetzen, mySchieneAnfangFortsetzen.iFahrwegnummer, bKreisSchliessen);
    }

    private bool SuchnummerWelle(int iNummer, List<Schiene> myFront, List<Schiene> myVorgaenger, Schiene myZiel, int iFahrwegGesperrt, bool bKreis)
    {
        List<Schiene> myFrontNeu = new List<Schiene>();
        foreach (Schiene mySchieneAct in myFront)
        {
            SchienenStruct myStruktAct = mySchienensystem.mySchienenliste.Find(el => el.iNumSchiene == mySchieneAct.iNumSchiene);
            if (myStruktAct == null)
            {
                continue;
            }
            // Entered through side 1 it leaves through side 2 and the other way round; the start
            // track has no locked side and is left through both.
            bool bStart = mySchieneAct.mySuchNummer == 1;
            bool bAusgang1 = bStart || mySchieneAct.bSperreAnschluss2;
            bool bAusgang2 = bStart || mySchieneAct.bSperreAnschluss1;
            if (bAusgang1)
            {
                if (Betreten(myStruktAct, myStruktAct.Herkunftsschiene, iNummer, myVorgaenger, myZiel, iFahrwegGesperrt, bKreis, myFrontNeu)) return true;
            }
            if (bAusgang2)
            {
                if (Betreten(myStruktAct, myStruktAct.Folgeschiene1, iNummer, myVorgaenger, myZiel, iFahrwegGesperrt, bKreis, myFrontNeu)) return true;
                if (Betreten(myStruktAct, myStruktAct.Folgeschiene2, iNummer, myVorgaenger, myZiel, iFahrwegGesperrt, bKreis, myFrontNeu)) return true;
            }
        }
        if (myFrontNeu.Count == 0)
        {
            return false;
        }
        return SuchnummerWelle(iNummer + 1, myFrontNeu, myFront, myZiel, iFahrwegGesperrt, bKreis);
    }

    /// <summary>
    /// Enters the neighbour myStruktNach from myStruktVon: numbers it with iNummer and locks the
    /// side it is entered through. Returns true when it is the target.
    /// </summary>
    private bool Betreten(SchienenStruct myStruktVon, SchienenStruct myStruktNach, int iNummer, List<Schiene> myVorgaenger, Schiene myZiel, int iFahrwegGesperrt, bool bKreis, List<Schiene> myFrontNeu)
    {
        if (myStruktNach == null || myStruktNach.Schiene == null)
        {
            return false;
        }
        Schiene mySchieneNach = myStruktNach.Schiene.GetComponent<Schiene>();
        if (mySchieneNach == null || mySchieneNach.mySuchNummer == 1)
        {
            return false;
        }
        if (myVorgaenger != null && myVorgaenger.Contains(mySchieneNach))
        {
            return false;
        }
        // Side 1 faces the Herkunftsschiene, side 2 the followers.
        bool bSeite1 = myStruktNach.Herkunftsschiene == myStruktVon;
        if (!bSeite1 && myStruktNach.Folgeschiene1 != myStruktVon && myStruktNach.Folgeschiene2 != myStruktVon)
        {
            return false;
        }
        if (mySchieneNach == myZiel)
        {
            mySchieneNach.mySuchNummer = iNummer;
            if (bSeite1) mySchieneNach.bSperreAnschluss1 = true; else mySchieneNach.bSperreAnschluss2 = true;
            if (bKreis)
            {
                mySchieneNach.myKreisSuchnummer = iNummer;
                if (bSeite1) mySchieneNach.bSperreAnschluss1Kreis = true; else mySchieneNach.bSperreAnschluss2Kreis = true;
            }
            return true;
        }
        // The tracks of the route being extended are not entered (continuation only).
        if (iFahrwegGesperrt != 0 && mySchieneNach.iFahrwegnummer == iFahrwegGesperrt)
        {
            return false;
        }
        if (mySchieneNach.mySuchNummer != -1 || mySchieneNach.bSperreAnschluss1 || mySchieneNach.bSperreAnschluss2)
        {
            return false;
        }
        mySchieneNach.mySuchNummer = iNummer;
        if (bSeite1) mySchieneNach.bSperreAnschluss1 = true; else mySchieneNach.bSperreAnschluss2 = true;
        myFrontNeu.Add(mySchieneNach);
        return false;
    }
}
