/*
 * Keeps a list of event objects for a key, fires them by passing each one to a Lampe,
 * Kugelgenerator or Weiche component, and records how the key is defined and changed as batch
 * steps. defineKey builds the list from batch parameters, prunes it with konsolidieren and writes
 * it through BatchEintragen. changeKey applies add and delete parameters to the existing list.
 * BatchEintragen writes the full definition on its first call; after that it writes only the
 * differences from a snapshot (myBeschreibungAlt, myEventsAlt), which it refreshes after each
 * write. addEvent and delEvent keep myDropdownEventNamen and myEvents in step for the dropdown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// [Serializable] lets Unity store and show these fields wherever the class is used as a field
/// type.
/// </summary>
[Serializable]
public class inObjekt{
    public GameObject myObjekt = null;
    public string myName = null;
    public inTyp myTyp;
    public bool isEnabled = false;
}

[Serializable]
public class evList{
    public int iD;
    public GameObject game = null;
}

[Serializable]
public class Key : MonoBehaviour {
    public List<evList> myEvents = null;
    public List<string> myDropdownEventNamen = null;
    public string myBeschreibung = null;
    /// <summary>
    /// Description as of the last batch write. BatchEintragen compares the current text with it to
    /// decide whether BeschreibungKey changed.
    /// </summary>
    string myBeschreibungAlt = null;
    /// <summary>
    /// Holds the same evList objects as myEvents had at the last write, so additions and removals
    /// are found by reference.
    /// </summary>
    List<evList> myEventsAlt = null;
    Inaktiv myInactiveScript = null;
    Batch myBatchScript = null;
    GameObject myEventDir = null;
    iDscript myIdScript = null;
    /// <summary>
    /// Stays true until the first BatchEintragen call has written the full key step.
    /// </summary>
    bool bErstdurchlauf = true;

    private void Awake() {
        // If no "InaktivierbareObjekte" is found, the following GetComponent calls throw a
        // NullReferenceException.
        GameObject myI = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myI.GetComponent<Inaktiv>();
        myBatchScript = myI.GetComponent<Batch>();
        // Only direct children of this object count as valid events in konsolidieren.
        myEventDir = GameObject.Find("InstObjekte/ObjekteEventsteuerung/Events");
    }

    // Wird beim Anlegen des Events an eine bestimmte Stelle aus dem neuen Dropdownmenü aufgerufen
    public void addEvent(GameObject myNewEvent){
        if(myNewEvent==null) return;
        // On the first event both lists are replaced. The dropdown gets "nichts" as entry 0, so
        // event names start at index 1, and the description becomes "keine". Example: a first call
        // with "E1" gives names ["nichts","E1"] and one evList entry.
        if(myDropdownEventNamen.Count==0){
            myDropdownEventNamen =  new List<string>();
            myDropdownEventNamen.Add("nichts");
            myEvents =  new List<evList>();
            myBeschreibung = "keine";
        }
        myDropdownEventNamen.Add(myNewEvent.name);
        // The new entry's iD stays 0 until BatchEintragen fills it in.
        evList newel = new evList();
        newel.game = myNewEvent;
        myEvents.Add(newel);
    }

    public void delEvent(GameObject myDelEvent){
        // Removes only the first name that matches. Find returns null when no entry refers to the
        // object, and in that case nothing is removed from myEvents.
        myDropdownEventNamen.Remove(myDelEvent.name);
        evList myevl = myEvents.Find(delegate(evList myEL) {return myEL.game == myDelEvent;});
        myEvents.Remove(myevl);
    }

    public void activateKey(){
        // The Event component's mySelectArt decides which component at myDatensatz.pfadName
        // receives activateEvent. Any other kind only shows a message, and the loop goes on to the
        // next event.
        foreach (evList myel in myEvents){
            Event myEvent = myel.game.GetComponent<Event>();
            switch(myEvent.mySelectArt){
                case Eventsteuerung.selectArt.lampe:
                    GameObject.Find(myEvent.myDatensatz.pfadName).GetComponent<Lampe>().activateEvent(myEvent);
                break;
                case Eventsteuerung.selectArt.kugelgenerator:
                    GameObject.Find(myEvent.myDatensatz.pfadName).GetComponent<Kugelgenerator>().activateEvent(myEvent);
                    break;
                case Eventsteuerung.selectArt.weiche:
                    GameObject.Find(myEvent.myDatensatz.pfadName).GetComponent<Weiche>().activateEvent(myEvent);
                break;
                default:
                    myInactiveScript.MessageBox("Noch nicht behandelter Key Typ "+myEvent.mySelectArt.ToString());
                    break;
            }
        }
    }

    public void changeKey(){
        bool bAenderung = false;
        GameObject myI = GameObject.Find("InaktivierbareObjekte");
        myBatchScript = myI.GetComponent<Batch>();
        string myNB = myBatchScript.getParameterString("BeschreibungKey");
        // A null description parameter keeps the current text.
        if (myNB!=null){
            myBeschreibung = myNB;
        }
        int anzAdd = myBatchScript.getParameterInt("ZahlEventsAdd");
        // A count of 0 or Int32.MaxValue adds nothing, and a negative count runs the loop zero
        // times. A count n reads EventIdNeu1..n and PfadEvtNeu1..n, the 1-based names that
        // BatchEintragen writes.
        switch (anzAdd){
            case 0:
                break;
            case Int32.MaxValue:
                break;
            default:
                for (int i=1;i<=anzAdd;i++){
                    evList el = new evList();
                    el.iD = myBatchScript.getParameterInt("EventIdNeu"+i.ToString());
                    // A path that is not found leaves game null in the new entry.
                    el.game = GameObject.Find(myBatchScript.getParameterString("PfadEvtNeu"+i.ToString()));
                    myEvents.Add(el);
                }
                break;
        }
        int anzDel = myBatchScript.getParameterInt("ZahlEventsDel");
        switch (anzDel){
            case 0:
                break;
            case Int32.MaxValue:
                break;
            default:
                int i=1;
                while (i<=anzDel){
                    // Each round matches entries by iD against EventIdDel i and removes only the
                    // first match; no match removes nothing. Example: EventIdDel1 = 7 removes the
                    // first entry with iD 7.
                    evList delEl = myEvents.Find(delegate(evList el) {return el.iD == myBatchScript.getParameterInt("EventIdDel"+i.ToString());});
                    myEvents.Remove(delEl);
                    i++;
                }
                break;
        }
        if (bAenderung){BatchEintragen();}
        myBatchScript.stepEnd();
    }

    public void defineKey () {
        GameObject myI = GameObject.Find("InaktivierbareObjekte");
        myBatchScript = myI.GetComponent<Batch>();
        myBeschreibung =  myBatchScript.getParameterString("BeschreibungKey");
        int anzEvents = myBatchScript.getParameterInt("ZahlEvents");
        myEvents = new List<evList>();
        for (int i =1;i<=anzEvents;i++){
            evList el = new evList();
            int myiD = myBatchScript.getParameterInt("EventID"+i.ToString());
            el.iD = myiD;
            GameObject iEv = GameObject.Find(myBatchScript.getParameterString("PfadEvt"+i.ToString()));
            el.game = iEv;
            myEvents.Add(el);
        }
        // konsolidieren must run before BatchEintragen, which calls GetComponent on every entry's
        // game. Entries whose path was not found have a null game, never match a child, and are
        // dropped here.
        konsolidieren();
        BatchEintragen();
        myBeschreibungAlt = myBeschreibung;
        // The old list is now a copy of the current list, so later edits to myEvents do not show
        // in myEventsAlt.
        myEventsAlt = new List<evList>(myEvents);
        myBatchScript.stepEnd();
    }

    public void BatchEintragen(){
        myBatchScript.setBasis();
        // The first call begins a "Key" step named after this GameObject and stores the whole list
        // numbered from 1. It also overwrites each entry's iD with its object's current iDscript
        // id.
        if (bErstdurchlauf) {
            int batchKeyDaten = myBatchScript.beginStep(this.gameObject.name,1,"Key");;
            int testiD = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(this.gameObject,batchKeyDaten,testiD);
            myBatchScript.addParameter("BeschreibungKey",myBeschreibung);
            myBatchScript.addParameter("ZahlEvents",myEvents.Count);
            int i = 1;
            foreach(evList al in myEvents){
                Event myEV = al.game.GetComponent<Event>();
                int myiD = al.game.GetComponent<iDscript>().iD;
                myBatchScript.addParameter("EventID"+i.ToString(),myiD);
                myBatchScript.addParameter("PfadEvt"+i.ToString(),myBatchScript.getPfadname(al.game));
                al.iD = myiD;
                i++;
            }
            myBeschreibungAlt = myBeschreibung;
            myEventsAlt = new List<evList>(myEvents);
            bErstdurchlauf = false;
            return; 
        }
        // kein Erstdurchlauf
        myBatchScript.setBasis();
        myIdScript = this.gameObject.GetComponent<iDscript>();
        if(myIdScript!=null){
            bool bAenderung = false; // Wenn sich nur die Anzahl ändert darf nur mit der zweiten Methode geändert werden
            if (myBeschreibungAlt != myBeschreibung){ // Eine Änderung setzt die gesamte Bearbeitung in Gang
                myBatchScript.changeParameter("BeschreibungKey",myBeschreibung,myIdScript.iD,myIdScript.iDalt);
                myBatchScript.addParameter("PfadKey",myBatchScript.getPfadname(this.gameObject));
                bAenderung = true; // Der Key muss immer mit geändert werden.
            }
            // Ab hier Änderungen in der Menge der Events
            int iAnzEv = 0;
            // This compares list references. The snapshot is always a separate list, so the
            // element loops below do the real comparison.
            if(myEventsAlt != myEvents){
                foreach(evList el in myEvents){
                    bool gefunden = false;
                    foreach(evList elalt in myEventsAlt){
                        // Entries are compared as object references, so an entry counts as kept
                        // only when the same evList object is in both lists.
                        if (el == elalt){
                            gefunden = true;
                            break;                                
                        }
                    }
                    if(!gefunden){
                        iAnzEv++;
                        int myiD = el.game.GetComponent<iDscript>().iD;
                        // The first change of the whole call goes through changeParameter with the
                        // key's iD and iDalt; later changes go through addParameter. Example: with
                        // the description unchanged and two new events, EventIdNeu1 goes through
                        // changeParameter, then PfadEvtNeu1, EventIdNeu2, PfadEvtNeu2 and
                        // ZahlEventsAdd "2" go through addParameter.
                        if(!bAenderung){  //Key wurde noch nicht geändert
                            myIdScript = this.gameObject.GetComponent<iDscript>();
                            myBatchScript.changeParameter("EventIdNeu"+iAnzEv.ToString(),myiD,myIdScript.iD,myIdScript.iDalt);
                            bAenderung = true;
                        } else {
                            myBatchScript.addParameter("EventIdNeu"+iAnzEv.ToString(),myiD);
                        }
                        myBatchScript.addParameter("PfadEvtNeu"+iAnzEv.ToString(),myBatchScript.getPfadname(el.game));
                        el.iD = myiD;
                    }
                }
                // The counts are written only when they are non-zero, and they are written as
                // strings.
                if (iAnzEv>0) myBatchScript.addParameter("ZahlEventsAdd",iAnzEv.ToString());
                int iAnzEvDel =0;
                foreach(evList elalt in myEventsAlt){
                   bool gefunden = false;
                   foreach(evList el in myEvents){
                        if (el == elalt){
                            gefunden = true;
                            break;                                
                        }
                   }
                   if(!gefunden){  // Eines der alten Events ist weg
                        iAnzEvDel++;
                        if(!bAenderung){  //Key wurde noch nicht geändert
                            // A removed entry is reported by the iD kept in the snapshot entry.
                            myBatchScript.changeParameter("EventIdDel"+iAnzEvDel.ToString(),elalt.iD,myIdScript.iD,myIdScript.iDalt);
                            bAenderung = true;
                        } else {
                            myBatchScript.addParameter("EventIdDel"+iAnzEvDel.ToString(),elalt.iD);
                        }
                    }
                }
                if (iAnzEvDel>0) myBatchScript.addParameter("ZahlEventsDel",iAnzEvDel.ToString());
            }
            // The snapshot is refreshed only when an iDscript was found.
            myBeschreibungAlt = myBeschreibung;
            myEventsAlt = new List<evList>(myEvents);
        }
    }

    /// <summary>
    /// Each pass removes the first entry whose game is not a direct child of myEventDir. Passes
    /// stop when one pass finds every entry present or anz reaches 0. Example: three entries with
    /// the second missing; pass one removes it (anz 2), pass two finds both others and the loop
    /// ends.
    /// </summary>
    public void konsolidieren(){
        bool gefunden= false;
        int anz = myEvents.Count;
        do{
            evList delEvl = null;
            foreach(evList el in myEvents){
                gefunden = false;
                for (int j = 0; j < myEventDir.transform.childCount; j++){
                    if (el.game==myEventDir.transform.GetChild(j).gameObject){gefunden = true; break;}
                }
                if (!gefunden){
                    delEvl = el;
                    break;
                }
            }
            if (!gefunden){
                myEvents.Remove(delEvl);
                anz--;
            }
        } while (!gefunden && anz>0);
    }
}
