/*
 * Serves as the scene's central registry, counter source and shared-flag store. Awake registers
 * the enabled cameras and the Lichtraumprofil object in myList, fills the material list and seeds
 * each numbering counter. The seed is the highest trailing number found in the matching object
 * names under InstObjekte. Start adds the canvases below this object and below Szenarios, then
 * fetches the DalvoZo script that the check box and mouse handling rely on. Other scripts later
 * switch myList entries on and off by name, draw fresh numbers, show message and check boxes, and
 * toggle gravity by walking InstObjekte to add or remove Rigidbodies, while the build, explosion
 * and group flags coordinate with Batch, Flusssteuerung and ObjektBedienung.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Inaktiv : MonoBehaviour
{
    /// <summary>
    /// Name-indexed registry behind activate, deActivate, GetObject, getCam and the message boxes.
    /// Entries are read, changed and written back by index, so isEnabled updates persist even
    /// though inObjekt is handled like a value. Lookups return the first entry with a matching
    /// name, so a later duplicate name is never reached.
    /// </summary>
    public List<inObjekt> myList = new List<inObjekt>();
    /// <summary>
    /// Filled by fillMatList in a fixed order. Renew calls fillMatList again without clearing, so
    /// entries can repeat, but GetMaterial only ever returns the first match.
    /// </summary>
    public List<Material> myListMaterial = new List<Material>();
    public  Canvas[] myInactiveMenues;
    /// <summary>
    /// Canvases found under the Szenarios object at Start. Renew does not collect them again.
    /// </summary>
    private  Canvas[] myInactiveMenues2;
    public Camera[] myCameras;
    public GameObject Lichtraumprofil;
    public spStatus eSpielstatus;
    /// <summary>
    /// Per-type numbering counters. Awake seeds them, either from 1 or from one above the highest
    /// number already used in the scene; the Get...Nummer methods advance them.
    /// </summary>
    public int iWandNummer, iDachNummer, iBaumNummer, iStrauchNummer;
    public int iBlumeNummer, iMeshNummer, iTuerNummer, iTreppeNummer;
    public int iLampeNummer, iFensterNummer, iKopierzaehler, iMaterialNummer;
    public int iGruppenNummer, iSchienenNetzNummer, iBauplatteNummer, iHausNummer;
    public int iWuerfelNummer, iLokNummer, iZugNummer, iWagengruppeNummer;
    /// <summary>
    /// iZeppelinNummer starts at the default 0, so GetZeppelinNummer hands out 0 through 9 and then
    /// -1 once the limit of 10 is reached.
    /// </summary>
    public int iZeppelinNummer, iMaxZeppelinNummer=10, iContainerNummer, iKugelgeneratorNummer;
    public int myContainerNumber = int.MinValue;
    public int iEventNummer, iKeyNummer, iSignalNummer;
    public int iActKugelZahl, iMaxKugelZahl=150, iBombeNummer;
    public bool stopLok;
    private GameObject parent;
    private GameObject actGruppe;
    private Materialien myMat;
    private bool bZugsteuerungAktiv;
    private Batch myBatchScript;
    private DalvoZo myStillstandsScript;
    /// <summary>
    /// Cursor for ListGruppe: the index of the next child of InstObjekte/Gruppen to return, with 0
    /// meaning no walk is in progress.
    /// </summary>
    private int iNumGRList;
    /// <summary>
    /// Pairs a found scene object with the slash-separated path under which the search reached it.
    /// </summary>
    public class MySearchDirInfo
    {
        /// <summary>
        /// The matched folder or object; the scans read the children of this object.
        /// </summary>
        public GameObject MySearchDir;
        /// <summary>
        /// Built as "/InstObjekte/.../Name" by searchLevel; the root entry added by getSearchDir
        /// holds just "InstObjekte".
        /// </summary>
        public string Path;
    }
    /// <summary>
    /// Rebuilt by every getSearchDir call, so each base scan sees only the folders matching its own
    /// search string.
    /// </summary>
    private List<MySearchDirInfo> myActualSearchList;
    /// <summary>
    /// Callback kept from CheckBox until CheckBoxReturn invokes it with the button that was
    /// pressed.
    /// </summary>
    private myCheckDelegate myCheckMerk;
    private GameObject myCheckBoxG;
    private Button myButtonJa, myButtonNein;
    /// <summary>
    /// Has to finish before Start and before any other script draws numbers, because the counters
    /// are seeded here from the names already present in the scene.
    /// </summary>
    void Awake()
    {
        // Sets the invariant culture for the current thread, so number formatting and parsing use
        // '.' and no grouping, whatever the OS locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        parent = this.gameObject;
        // Camera.allCameras returns only enabled cameras, so cameras that are disabled at load are
        // not registered here.
        myCameras = Camera.allCameras;
        foreach (Camera cam in myCameras)
        {
            inObjekt myCamera = new inObjekt()
            {
                myObjekt = cam.gameObject,
                myName = cam.name,
                myTyp = inTyp.Camera,
                isEnabled = false
            };
            myList.Add(myCamera);
            // Every registered camera starts switched off; activate later switches one on and the
            // others off.
            cam.gameObject.SetActive(false);
        }

        // The Lichtraumprofil object has to exist at this path when the scene loads. If it is
        // missing, Find returns null and reading .gameObject throws, which aborts the rest of
        // Awake.
        Lichtraumprofil = parent.transform.Find("/InaktivierbareObjekte/Lichtraumprofil").gameObject;
        inObjekt myLRP = new inObjekt()
        {
            myObjekt = Lichtraumprofil,
            myName = Lichtraumprofil.name,
            myTyp = inTyp.Lichtraumprofil,
            isEnabled = false
        };
        myList.Add(myLRP);
        // fillMatList reads its materials from this Materialien component, so myMat must be
        // assigned before that call.
        myMat = Lichtraumprofil.GetComponent<Materialien>();
        fillMatList();
        // Deactivated only after its Materialien component has been read, so the materials stay
        // available while the object is hidden.
        Lichtraumprofil.SetActive(false);
        eSpielstatus = spStatus.Fliegen;
        // Seeded from the highest existing wall number. Example: walls ending in 3 and 7 give a
        // base of 7, so iWandNummer is 8, and because GetWandNummer pre-increments, the first new
        // wall gets 9.
        iWandNummer = getWandBase()+1;
        iDachNummer = 1;
        iBaumNummer = getBaumBase()+1;
        iStrauchNummer = getStrauchBase()+1;
        iBlumeNummer = getBlumeBase()+1;
        iMeshNummer = 1;
        iTuerNummer = 1;
        iTreppeNummer = 1;
        iLampeNummer = 1;
        iFensterNummer = 1;
        iKopierzaehler = 1;
        iMaterialNummer = 1;
        // Seeded one above the highest trailing number among the direct children of
        // InstObjekte/Gruppen, so StartGruppe never reuses a number that is in the scene.
        iGruppenNummer = getGnumBase() + 1;
        iWuerfelNummer = 1;
        // getBauplatteBase starts its maximum at 1, so this counter is at least 2 even when no
        // Bauplatte exists.
        iBauplatteNummer = getBauplatteBase() + 1;
        iSchienenNetzNummer = getSchienenNetzBase() + 1;
        iHausNummer = 1;
        iLokNummer = getLokBase()+1;
        // Starts at 0 because GetZugNummer increments before returning, so the first train number
        // is 1.
        iZugNummer = 0;
        iWagengruppeNummer = 1;
        iContainerNummer = getContainerBase() + 1;
        iKugelgeneratorNummer = 1;
        iActKugelZahl = 0;
        iEventNummer = 1;
        iKeyNummer = 1;
        iSignalNummer = 1;
        iBombeNummer = 1;
        iNumGRList = 0;
        // May be null if no Batch sits on this object. gravOnOff checks for that and BauenLaeuft
        // fetches it again, but EndGruppe and SetActGruppe use it directly.
        myBatchScript = this.gameObject.GetComponent<Batch>();
    }
    /// <summary>
    /// Runs after every Awake, so the cameras and Lichtraumprofil are already in myList when the
    /// menus are appended here.
    /// </summary>
    void Start()
    {
        // The true argument includes inactive canvases. Each one is registered as a Menue and
        // switched off, so menus appear only through activate.
        myInactiveMenues = parent.GetComponentsInChildren<Canvas>(true);
        foreach (Canvas cam in myInactiveMenues)
        {
            inObjekt myCamera = new inObjekt()
            {
                myObjekt = cam.gameObject,
                myName = cam.gameObject.name,
                myTyp = inTyp.Menue,
                isEnabled = false
            };
            myList.Add(myCamera);
            cam.gameObject.SetActive(false);
        }
        // The Szenarios object must exist and be active, because GameObject.Find only returns
        // active objects and a null result throws here.
        myInactiveMenues2 = GameObject.Find("Szenarios").GetComponentsInChildren<Canvas>(true);
        foreach (Canvas cam in myInactiveMenues2)
        {
            inObjekt myCamera = new inObjekt()
            {
                myObjekt = cam.gameObject,
                myName = cam.gameObject.name,
                myTyp = inTyp.Menue,
                isEnabled = false
            };
            myList.Add(myCamera);
            cam.gameObject.SetActive(false);
        }
        // Found by name in myList, which at this point holds the Awake cameras, Lichtraumprofil
        // and the menus. CheckBox, relMouse and myCheckboxReturn depend on this DalvoZo reference.
        myStillstandsScript = GetObject("Stillstandskamera").GetComponent<DalvoZo>();
    }
    /// <summary>
    /// Pre-increments, unlike most getters, and raises iWuerfelNummer to at least the new wall
    /// number. Example: iWandNummer 8 and iWuerfelNummer 1 return 9 and leave iWuerfelNummer at 9.
    /// </summary>
    public int GetWandNummer()
    {
        iWandNummer++;
        if (iWuerfelNummer < iWandNummer)
        {
            iWuerfelNummer = iWandNummer;
        }
        return iWandNummer;
    }
    /// <summary>
    /// Post-increment getter, the pattern most of the following counters share: it returns the
    /// current value and then advances. A counter seeded with 1 yields 1, 2, 3 and so on.
    /// </summary>
    public int GetDachNummer()
    {
        return iDachNummer++;
    }
    public int GetBaumNummer()
    {
        return iBaumNummer++;
    }
    public int GetStrauchNummer()
    {
        return iStrauchNummer++;
    }
    public int GetBlumeNummer()
    {
        return iBlumeNummer++;
    }
    public int GetMeshNummer()
    {
        return iMeshNummer++;
    }
    public int GetTuerNummer()
    {
        return iTuerNummer++;
    }
    public int GetTreppeNummer()
    {
        return iTreppeNummer++;
    }
    public int GetLampeNummer()
    {
        return iLampeNummer++;
    }
    public int GetFensterNummer()
    {
        return iFensterNummer++;
    }
    public int GetKopierzaehler()
    {
        return iKopierzaehler++;
    }
    public int GetMaterialNummer()
    {
        return iMaterialNummer++;
    }
    public int GetHausNummer()
    {
        return iHausNummer++;
    }
    public int GetSchieneNetzNummer()
    {
        return iSchienenNetzNummer++;
    }
    public int GetBauplatteNummer()
    {
        return iBauplatteNummer++;
    }
    public int GetWuerfelNummer()
    {
        return iWuerfelNummer++;
    }
    public int GetLokNummer()
    {
        return iLokNummer++;
    }
    /// <summary>
    /// Pre-increment, so with the Awake seed of 0 the sequence starts at 1.
    /// </summary>
    public int GetZugNummer()
    {
        iZugNummer++;
        return iZugNummer;
    }
    public int GetWagengruppeNummer()
    {
        return iWagengruppeNummer++;
    }
    /// <summary>
    /// Hands out at most iMaxZeppelinNummer numbers. Once the counter reaches the limit it returns
    /// -1 and leaves the counter where it is, so every further call also returns -1 until the
    /// counter changes.
    /// </summary>
    public int GetZeppelinNummer()
    {
        if (iZeppelinNummer == iMaxZeppelinNummer)
        {
            return -1;
        }
        else
        {
            return iZeppelinNummer++;
        }
    }
    public int GetContainerNummer()
    {
        return iContainerNummer++;
    }
    public int GetKugelgeneratorNummer()
    {
        return iKugelgeneratorNummer++;
    }
    public int GetEventNummer()
    {
        return iEventNummer++;
    }
    public int GetKeyNummer()
    {
        return iKeyNummer++;
    }
    public int GetSignalNummer()
    {
        return iSignalNummer++;
    }
    public int GetBombeNummer()
    {
        return iBombeNummer++;
    }
    /// <summary>
    /// Returns the highest trailing number among the direct children of InstObjekte/Gruppen, or 0
    /// if there are none. Every child name must end in a digit: with no trailing digits the
    /// substring is empty and Int32.Parse throws a FormatException.
    /// </summary>
    private int getGnumBase()
    {
        GameObject searchDir = GameObject.Find("InstObjekte/Gruppen");
        int retVal = 0;
        for (int i = 0; i < searchDir.transform.childCount; i++)
        {
            GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
            string gName = searchObject.name;
            int j;
            // Scans backwards to the last non-digit. For "Gruppe12" it stops at index 5 ('e') and
            // parses "12". The loop never tests index 0, so the first character is always left out
            // of the number.
            for (j = gName.Length - 1; j > 0; j--)
                if (gName[j] < '0' || gName[j] > '9') break;
            int number = Int32.Parse(gName.Substring(j + 1));
            if (number > retVal) retVal = number;
        }
        return retVal;
    }
    /// <summary>
    /// Collects Schiene-tagged objects at two levels: the direct children of InstObjekte, and the
    /// direct children of each group under InstObjekte/Gruppen. Deeper objects are not examined.
    /// </summary>
    private int getSchienenNetzBase()
    {
        int retVal = 0;
        GameObject searchDir = GameObject.Find("InstObjekte");
        for (int i = 0; i < searchDir.transform.childCount; i++)
        {
            GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
            if (searchObject.tag != "Schiene") continue;
            string stuckName = searchObject.name;
            int j;
            for (j = stuckName.Length - 1; j > 0; j--)
                if (stuckName[j] < '0' || stuckName[j] > '9') break;
            int number = Int32.Parse(stuckName.Substring(j + 1));
            if (number > retVal) retVal = number;
        }
        // Second pass over the group members. Objects one level below a group are compared against
        // the same running maximum.
        searchDir = GameObject.Find("InstObjekte/Gruppen");
        for (int k = 0; k < searchDir.transform.childCount; k++)
        {
            GameObject group = searchDir.transform.GetChild(k).gameObject;
            for (int l = 0; l < group.transform.childCount; l++)
            {
                GameObject searchObject = group.transform.GetChild(l).gameObject;
                if (searchObject.tag != "Schiene") continue;
                string stuckName = searchObject.name;
                int j;
                for (j = stuckName.Length - 1; j > 0; j--)
                    if (stuckName[j] < '0' || stuckName[j] > '9') break;
                int number = Int32.Parse(stuckName.Substring(j+1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Same two-level scan as getSchienenNetzBase, but for Bauplatte tags and with a floor of 1
    /// instead of 0.
    /// </summary>
    private int getBauplatteBase()
    {
        int retVal = 1;
        GameObject searchDir = GameObject.Find("InstObjekte");
        for (int i = 0; i < searchDir.transform.childCount; i++)
        {
            GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
            if (searchObject.tag != "Bauplatte") continue;
            string stuckName = searchObject.name;
            int j;
            for (j = stuckName.Length - 1; j > 0; j--)
                if (stuckName[j] < '0' || stuckName[j] > '9') break;
            int number = Int32.Parse(stuckName.Substring(j + 1));
            if (number > retVal) retVal = number;
        }
        searchDir = GameObject.Find("InstObjekte/Gruppen");
        for (int k = 0; k < searchDir.transform.childCount; k++)
        {
            GameObject group = searchDir.transform.GetChild(k).gameObject;
            for (int l = 0; l < group.transform.childCount; l++)
            {
                GameObject searchObject = group.transform.GetChild(l).gameObject;
                if (searchObject.tag != "Bauplatte") continue;
                string stuckName = searchObject.name;
                int j;
                for (j = stuckName.Length - 1; j > 0; j--)
                    if (stuckName[j] < '0' || stuckName[j] > '9') break;
                int number = Int32.Parse(stuckName.Substring(j+1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Uses fixed folder paths: InstObjekte/Pflanzen/Blumen plus Pflanzen/Blumen inside each group.
    /// Every group must contain that path, or Find returns null and the .gameObject access throws.
    /// </summary>
    private int getBlumeBaseAlt()
    {
        int retVal = 0;
        GameObject searchDir = GameObject.Find("InstObjekte/Pflanzen/Blumen");
        for (int i = 0; i < searchDir.transform.childCount; i++)
        {
            GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
            if (searchObject.tag != "Pflanze") continue;
            string stuckName = searchObject.name;
            int j;
            for (j = stuckName.Length - 1; j > 0; j--)
                if (stuckName[j] < '0' || stuckName[j] > '9') break;
            int number = Int32.Parse(stuckName.Substring(j + 1));
            if (number > retVal) retVal = number;
        }
        searchDir = GameObject.Find("InstObjekte/Gruppen");
        for (int k = 0; k < searchDir.transform.childCount; k++)
        {
            GameObject group = searchDir.transform.GetChild(k).gameObject;
            // Each group is expected to have a Pflanzen/Blumen folder; this lookup has no null
            // check.
            GameObject pflanzenDir = group.transform.Find("Pflanzen/Blumen").gameObject;
            for (int l = 0; l < pflanzenDir.transform.childCount; l++)
            {
                GameObject searchObject = pflanzenDir.transform.GetChild(l).gameObject;
                if (searchObject.tag != "Pflanze") continue;
                string stuckName = searchObject.name;
                // Get Number
                int j;
                for (j = stuckName.Length - 1; j > 0; j--)
                    if (stuckName[j] < '0' || stuckName[j] > '9') break;
                int number = Int32.Parse(stuckName.Substring(j + 1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Fixed-path variant for trees: InstObjekte/Pflanzen/Baeume and each group's Pflanzen/Baeume.
    /// It has the same requirement that every group contains that folder.
    /// </summary>
    private int getBaumBaseAlt()
    {
        int retVal = 0;
        GameObject searchDir = GameObject.Find("InstObjekte/Pflanzen/Baeume");
        for (int i = 0; i < searchDir.transform.childCount; i++)
        {
            GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
            if (searchObject.tag != "Pflanze") continue;
            string stuckName = searchObject.name;
            int j;
            for (j = stuckName.Length - 1; j > 0; j--)
                if (stuckName[j] < '0' || stuckName[j] > '9') break;
            int number = Int32.Parse(stuckName.Substring(j + 1));
            if (number > retVal) retVal = number;
        }
        searchDir = GameObject.Find("InstObjekte/Gruppen");
        for (int k = 0; k < searchDir.transform.childCount; k++)
        {
            GameObject group = searchDir.transform.GetChild(k).gameObject;
            GameObject pflanzenDir = group.transform.Find("Pflanzen/Baeume").gameObject;
            for (int l = 0; l < pflanzenDir.transform.childCount; l++)
            {
                GameObject searchObject = pflanzenDir.transform.GetChild(l).gameObject;
                if (searchObject.tag != "Pflanze") continue;
                string stuckName = searchObject.name;
                // Get Number
                int j;
                for (j = stuckName.Length - 1; j > 0; j--)
                    if (stuckName[j] < '0' || stuckName[j] > '9') break;
                int number = Int32.Parse(stuckName.Substring(j+1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Fixed-path variant for shrubs, with the same two-level layout and the same requirement for a
    /// Pflanzen/Straeucher folder in every group.
    /// </summary>
    private int getStrauchBaseAlt()
    {
        int retVal = 0;
        GameObject searchDir = GameObject.Find("InstObjekte/Pflanzen/Straeucher");
        for (int i = 0; i < searchDir.transform.childCount; i++)
        {
            GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
            if (searchObject.tag != "Pflanze") continue;
            string stuckName = searchObject.name;
            int j;
            for (j = stuckName.Length - 1; j > 0; j--)
                if (stuckName[j] < '0' || stuckName[j] > '9') break;
            int number = Int32.Parse(stuckName.Substring(j + 1));
            if (number > retVal) retVal = number;
        }
        searchDir = GameObject.Find("InstObjekte/Gruppen");
        for (int k = 0; k < searchDir.transform.childCount; k++)
        {
            GameObject group = searchDir.transform.GetChild(k).gameObject;
            GameObject pflanzenDir = group.transform.Find("Pflanzen/Straeucher").gameObject;
            for (int l = 0; l < pflanzenDir.transform.childCount; l++)
            {
                GameObject searchObject = pflanzenDir.transform.GetChild(l).gameObject;
                if (searchObject.tag != "Pflanze") continue;
                string stuckName = searchObject.name;
                // Get Number
                int j;
                for (j = stuckName.Length - 1; j > 0; j--)
                    if (stuckName[j] < '0' || stuckName[j] > '9') break;
                int number = Int32.Parse(stuckName.Substring(j+1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Finds the highest number among Pflanze-tagged children of every folder named "Baeume" at any
    /// depth under InstObjekte, plus the direct children of InstObjekte itself. The folder list
    /// comes from getSearchDir.
    /// </summary>
    private int getBaumBase()
    {
        int retVal = 0;
        // Overwrites myActualSearchList; the foreach below then reads the list this call just
        // built.
        getSearchDir("Baeume");
        foreach (MySearchDirInfo file in myActualSearchList)
        {
            GameObject searchDir = file.MySearchDir;
            for (int i = 0; i < searchDir.transform.childCount; i++)
            {
                GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
                if (searchObject.tag != "Pflanze") continue;
                string stuckName = searchObject.name;
                int j;
                for (j = stuckName.Length - 1; j > 0; j--)
                    if (stuckName[j] < '0' || stuckName[j] > '9') break;
                int number = Int32.Parse(stuckName.Substring(j + 1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Same search as getBaumBase over every folder named "Blumen".
    /// </summary>
    private int getBlumeBase()
    {
        int retVal = 0;
        getSearchDir("Blumen");
        foreach (MySearchDirInfo file in myActualSearchList)
        {
            GameObject searchDir = file.MySearchDir;
            for (int i = 0; i < searchDir.transform.childCount; i++)
            {
                GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
                if (searchObject.tag != "Pflanze") continue;
                string stuckName = searchObject.name;
                int j;
                for (j = stuckName.Length - 1; j > 0; j--)
                    if (stuckName[j] < '0' || stuckName[j] > '9') break;
                int number = Int32.Parse(stuckName.Substring(j + 1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Same search as getBaumBase over every folder named "Straeucher".
    /// </summary>
    private int getStrauchBase()
    {
        int retVal = 0;
        getSearchDir("Straeucher");
        foreach (MySearchDirInfo file in myActualSearchList)
        {
            GameObject searchDir = file.MySearchDir;
            for (int i = 0; i < searchDir.transform.childCount; i++)
            {
                GameObject searchObject = searchDir.transform.GetChild(i).gameObject;
                if (searchObject.tag != "Pflanze") continue;
                string stuckName = searchObject.name;
                int j;
                for (j = stuckName.Length - 1; j > 0; j--)
                    if (stuckName[j] < '0' || stuckName[j] > '9') break;
                int number = Int32.Parse(stuckName.Substring(j + 1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Selects by Wand component rather than by tag, so any child carrying a Wand counts, whatever
    /// its tag. The number comes from the name of the GameObject that owns the component.
    /// </summary>
    private int getWandBase()
    {
        int retVal = 0;
        getSearchDir("Waende");
        foreach (MySearchDirInfo file in myActualSearchList)
        {
            GameObject pathObject = file.MySearchDir;
            for (int i = 0; i < pathObject.transform.childCount; i++)
            {
                Wand scriptContent = pathObject.transform.GetChild(i).gameObject.GetComponent<Wand>();
                if (scriptContent == null) continue;
                string wandName = scriptContent.name;
                int j;
                for (j = wandName.Length - 1; j > 0; j--)
                    if (wandName[j] < '0' || wandName[j] > '9') break;
                int number = Int32.Parse(wandName.Substring(j + 1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Scans folders named "Decken" for children with a Container component. Their trailing numbers
    /// seed iContainerNummer.
    /// </summary>
    private int getContainerBase()
    {
        int retVal = 0;
        getSearchDir("Decken");
        foreach (MySearchDirInfo file in myActualSearchList)
        {
            GameObject pathObject = file.MySearchDir;
            for (int i = 0; i < pathObject.transform.childCount; i++)
            {
                Container scriptContent = pathObject.transform.GetChild(i).gameObject.GetComponent<Container>();
                if (scriptContent == null) continue;
                string wandName = scriptContent.name;
                int j;
                for (j = wandName.Length - 1; j > 0; j--)
                    if (wandName[j] < '0' || wandName[j] > '9') break;
                int number = Int32.Parse(wandName.Substring(j + 1));
                if (number > retVal) retVal = number;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Resets the search list and adds InstObjekte itself first, so the callers also scan its
    /// direct children. The recursion then adds every deeper folder whose name equals searchString.
    /// Returns true if at least one such folder was found.
    /// </summary>
    private bool getSearchDir(string searchString)
    {
        myActualSearchList = new List<MySearchDirInfo>();
        MySearchDirInfo searchInfo;
        string parentDir = "InstObjekte";
        GameObject searchDir = GameObject.Find(parentDir);
        searchInfo = new MySearchDirInfo();
        searchInfo.MySearchDir = searchDir;
        searchInfo.Path = parentDir;
        myActualSearchList.Add(searchInfo);
        return searchLevel(searchString, searchDir, "");
    }
    /// <summary>
    /// Depth-first walk. Subtrees named "Hausteile" are skipped entirely. A matching child is
    /// recorded and still descended into, so a same-named folder nested inside it is added as well.
    /// </summary>
    private bool searchLevel(string searchString, GameObject myDir, string myPath)
    {
        // Extends the path with the current folder. Example: starting at InstObjekte with "" and
        // finding child Baeume gives "/InstObjekte/Baeume".
        myPath += "/" + myDir.name;
        bool retVal = false;
        for (int i = 0; i < myDir.transform.childCount; i++)
        {
            GameObject child = myDir.transform.GetChild(i).gameObject;
            if (child.name == "Hausteile") continue;
            if (child.name == searchString)
            {
                MySearchDirInfo searchInfo = new MySearchDirInfo();
                searchInfo.MySearchDir = child;
                searchInfo.Path = myPath + "/" + myDir.transform.GetChild(i).gameObject.name;
                myActualSearchList.Add(searchInfo);
                retVal = true;
            }
            bool retVal1 = false;
            if (child.transform.childCount > 0)
            {
                retVal1 = searchLevel(searchString, child, myPath);
            }
            if (retVal1)
            {
                retVal = true;
            }
        }
        return retVal;
    }
    /// <summary>
    /// Switches on the first entry with this name and records it as enabled. Returns false if no
    /// entry has the name.
    /// </summary>
    public bool activate(string name)
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].myName == name)
            {
                try
                {
                    myList[i].myObjekt.SetActive(true);
                }
                catch
                {
                    // langwierige Suche bei toten Links
                    Renew();
                    // Reached when the stored object reference no longer works, for example after
                    // the object was destroyed. Renew rebuilds myList from the scene and the
                    // lookup is repeated.
                    return activate(name);
                }
                inObjekt obj = myList[i];
                obj.isEnabled = true;
                myList[i] = obj;
                // Each call bumps the menu-corner counter, even for a menu that is already active.
                // deActivate undoes one bump per call.
                if (obj.myTyp == inTyp.Menue)
                {
                    if (obj.myObjekt.tag == "MenueUntenLinks")
                    {
                        iNumMenueLinksUnten++;
                    }
                    else if (myList[i].myObjekt.tag == "MenueUntenRechts")
                    {
                        iNumMenueRechtsUnten++;
                    }
                }
                // Switching a camera on switches every other registered camera off, both in the
                // scene and in the isEnabled flags, so activate leaves only this camera running.
                if (myList[i].myTyp == inTyp.Camera)
                {
                    for (int j = 0; j < myList.Count; j++)
                    {
                        if (j != i && myList[j].myTyp == inTyp.Camera)
                        {
                            myList[j].myObjekt.SetActive(false);
                            inObjekt obj1 = myList[j];
                            obj1.isEnabled = false;
                            myList[j] = obj1;
                        }
                    }
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Like activate, but without the rebuild on failure and without switching other cameras off,
    /// so several cameras can run at the same time.
    /// </summary>
    public bool activateCam(string name)
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].myName == name)
            {
                myList[i].myObjekt.SetActive(true);
                inObjekt obj = myList[i];
                obj.isEnabled = true;
                myList[i] = obj;
                if (obj.myTyp == inTyp.Menue)
                {
                    if (obj.myObjekt.tag == "MenueUntenLinks")
                    {
                        iNumMenueLinksUnten++;
                    }
                    else if (myList[i].myObjekt.tag == "MenueUntenRechts")
                    {
                        iNumMenueRechtsUnten++;
                    }
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns null when the name is unknown or when the named entry has no Camera component.
    /// </summary>
    public Camera getCam(string name)
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].myName == name)
            {
                return myList[i].myObjekt.GetComponent<Camera>();
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the Camera of the first enabled entry. Cameras are registered before menus, so an
    /// enabled camera is found first. With no camera enabled, an enabled menu can come first, and
    /// its missing Camera gives null.
    /// </summary>
    public Camera getCam()
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].isEnabled)
            {
                return myList[i].myObjekt.GetComponent<Camera>();
            }
        }
        return null;
    }
    /// <summary>
    /// Mirror of activate: switches the entry off and lowers the matching menu-corner counter.
    /// Returns false for an unknown name.
    /// </summary>
    public bool deActivate(string name)
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].myName == name)
            {
                myList[i].myObjekt.SetActive(false);
                inObjekt obj = myList[i];
                obj.isEnabled = false;
                myList[i] = obj;
                if (obj.myTyp == inTyp.Menue)
                {
                    if (obj.myObjekt.tag == "MenueUntenLinks")
                    {
                        iNumMenueLinksUnten--;
                    }
                    else if (myList[i].myObjekt.tag == "MenueUntenRechts")
                    {
                        iNumMenueRechtsUnten--;
                    }
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Reports the bookkeeping flag kept by activate and deActivate, not the object's actual
    /// activeSelf state.
    /// </summary>
    public bool isEnabled(string name)
    {
        foreach (inObjekt obj in myList)
        {
            if (obj.myName == name)
            {
                return obj.isEnabled;
            }
        }
        return false;
    }
    /// <summary>
    /// Matches on Material.name, so the lookup depends on the asset names from the Materialien
    /// component; the first match wins.
    /// </summary>
    public Material GetMaterial(string myName)
    {
        foreach (Material mat in myListMaterial)
        {
            if (mat.name == myName)
            {
                return mat;
            }
        }
        return null;
    }
    public GameObject GetObject(string myName)
    {
        foreach (inObjekt obj in myList)
        {
            if (obj.myName == myName)
            {
                return obj.myObjekt;
            }
        }
        return null;
    }
    /// <summary>
    /// Puts the text into the MBScript of every entry named MessageBoxUI and shows it. The loop
    /// does not stop at the first match.
    /// </summary>
    public void MessageBox(string myText)
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].myName == "MessageBoxUI")
            {
                myList[i].myObjekt.GetComponent<MBScript>().text = myText;
                myList[i].myObjekt.gameObject.SetActive(true);
            }
        }
    }
    public void MessageBoxScroll(string myText)
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].myName == "MessageBoxUIScroll")
            {
                myList[i].myObjekt.GetComponent<MBScriptScroll>().text = myText;
                myList[i].myObjekt.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Shows CheckBoxUI with the text and wires the Ja and Nein buttons to CheckBoxReturn, which
    /// passes true or false to myCheckDel. Uses myStillstandsScript, so it needs Start to have run.
    /// </summary>
    public void CheckBox(string myText, myCheckDelegate myCheckDel)
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].myName == "CheckBoxUI")
            {
                myCheckMerk = myCheckDel;
                myCheckBoxG = myList[i].myObjekt;
                myCheckBoxG.transform.Find("VerschiebbarerBereich/Rahmen/Rahmen2/Infotext2").gameObject.GetComponent<Text>().text = myText;
                myCheckBoxG.SetActive(true);
                GameObject myJa = myCheckBoxG.transform.Find("VerschiebbarerBereich/MBButtonJa").gameObject;
                myButtonJa = myJa.GetComponent<Button>();
                // Listeners are added on each call. CheckBoxReturn removes them again before
                // invoking the callback.
                myButtonJa.onClick.AddListener(() => { CheckBoxReturn(true); });
                GameObject myNein = myCheckBoxG.transform.Find("VerschiebbarerBereich/MBButtonNein").gameObject;
                myButtonNein = myNein.GetComponent<Button>();
                myButtonNein.onClick.AddListener(() => { CheckBoxReturn(false); });
                // Keeps LockMouse's result so that relMouse releases the mouse only when this lock
                // was recorded.
                bMausGesperrt=myStillstandsScript.LockMouse();
    }
        }
    }
    /// <summary>
    /// Clears all listeners from both buttons, hides the box and then calls the stored callback.
    /// CheckBox must have run first so that myCheckBoxG and myCheckMerk are set.
    /// </summary>
    public void CheckBoxReturn(bool bOn)
    {
        if (myButtonNein != null)
        {
            myButtonNein.onClick.RemoveAllListeners();
            myButtonNein = null;
        }
        if (myButtonJa != null)
        {
            myButtonJa.onClick.RemoveAllListeners();
            myButtonJa = null;
        }
        myCheckBoxG.SetActive(false);
        myCheckMerk(bOn);
    }
    /// <summary>
    /// Shows every registered object regardless of its flag. resetEnabled restores the state
    /// recorded in isEnabled afterwards.
    /// </summary>
    public void setAllActive()
    {
        for(int i=0;i<myList.Count;i++)
        {
            myList[i].myObjekt.SetActive(true);
        }
    }
    /// <summary>
    /// Makes each registered object's active state match its isEnabled flag again.
    /// </summary>
    public void resetEnabled()
    {
        for (int i = 0; i < myList.Count; i++)
        {
            if (myList[i].isEnabled)
            {
                myList[i].myObjekt.SetActive(true);
            }
            else
            {
                myList[i].myObjekt.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Rebuilds myList from the scene. Cameras under Oberflieger, including inactive ones, are
    /// registered disabled and switched off. Then every camera that is still enabled is registered
    /// as enabled.
    /// </summary>
    private void Renew()
    {
        myList.Clear();
        Camera[] alleCams = GameObject.Find("Oberflieger").GetComponentsInChildren<Camera>(true);
        foreach (Camera cam in alleCams)
        {
            inObjekt myCamera = new inObjekt()
            {
                myObjekt = cam.gameObject,
                myName = cam.name,
                myTyp = inTyp.Camera,
                isEnabled = false
            };
            myList.Add(myCamera);
            cam.gameObject.SetActive(false);
        }
        // Runs after the Oberflieger cameras were deactivated, so only cameras outside that branch
        // are collected here and flagged as enabled.
        myCameras = Camera.allCameras;
        foreach (Camera cam in myCameras)
        {
            inObjekt myCam = new inObjekt()
            {
                myObjekt = cam.gameObject,
                myName = cam.name,
                myTyp = inTyp.Camera,
                isEnabled = true
            };
            myList.Add(myCam);
        }

        // Unlike Awake, this looks up Lichtraumprofil relative to this object. It must be a direct
        // child here.
        Lichtraumprofil = this.gameObject.transform.Find("Lichtraumprofil").gameObject;
        inObjekt myLRP = new inObjekt()
        {
            myObjekt = Lichtraumprofil,
            myName = Lichtraumprofil.name,
            myTyp = inTyp.Lichtraumprofil,
            isEnabled = false
        };
        myList.Add(myLRP);
        myMat = Lichtraumprofil.GetComponent<Materialien>();
        // Appends the materials again on top of those from Awake, because myListMaterial is not
        // cleared.
        fillMatList();
        Lichtraumprofil.SetActive(false);
        // Only this object's own canvases are registered again; the Szenarios canvases from Start
        // are not part of the rebuilt list.
        myInactiveMenues = this.gameObject.GetComponentsInChildren<Canvas>(true);
        foreach (Canvas cam in myInactiveMenues)
        {
            inObjekt myCamera = new inObjekt()
            {
                myObjekt = cam.gameObject,
                myName = cam.gameObject.name,
                myTyp = inTyp.Menue,
                isEnabled = false
            };
            myList.Add(myCamera);
            cam.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Appends the sixteen materials of myMat in a fixed order. Materials are looked up by name, so
    /// the order only matters for callers that index the list.
    /// </summary>
    private void fillMatList()
    {
        myListMaterial.Add(myMat.holz);
        myListMaterial.Add(myMat.leinen);
        myListMaterial.Add(myMat.stein);
        myListMaterial.Add(myMat.gras);
        myListMaterial.Add(myMat.weiss);
        myListMaterial.Add(myMat.schwarz);
        myListMaterial.Add(myMat.rot);
        myListMaterial.Add(myMat.gelb);
        myListMaterial.Add(myMat.gruen);
        myListMaterial.Add(myMat.rosa);
        myListMaterial.Add(myMat.blau);
        myListMaterial.Add(myMat.transparent);
        myListMaterial.Add(myMat.linienShader);
        myListMaterial.Add(myMat.CursorGruen);
        myListMaterial.Add(myMat.CursorRot);
        myListMaterial.Add(myMat.durchsichtig);
    }

    /// <summary>
    /// Makes a group's name unique and marks it as the active group. The bare name "Gruppe" always
    /// gets the next group number, for example "Gruppe5", leaving the counter at 6. Any other name
    /// gets a number only if InstObjekte/Gruppen already has a child with that name. Returns the
    /// final name.
    /// </summary>
    public string StartGruppe(GameObject myGame)
    {
        if (myGame.name == "Gruppe")
        {
            myGame.name += iGruppenNummer++;
        }
        else
        {
            // Test, ob schon ein Gruppenobjekt existiert
            GameObject go = GameObject.Find("InstObjekte").transform.Find("Gruppen").gameObject;
            Transform found = go.transform.Find(myGame.name);
            if (found != null)
            {
                myGame.name += iGruppenNummer++;
            }
        }
        actGruppe = myGame;
        return myGame.name;
    }

    /// <summary>
    /// Lets Batch close the group first, then clears the active group. Needs myBatchScript to be
    /// set.
    /// </summary>
    public void EndGruppe()
    {
        myBatchScript.endGruppe();
        actGruppe = null;
    }

    /// <summary>
    /// Gruppenobjekt mit gName wird zurückgeliefert
    /// Wenn nicht vorhanden, wird null zurückgegeben
    /// </summary>
    /// <param name="gName"></param>
    /// <returns></returns>
    public GameObject GetGruppe(string gName)
    {
        // InstObjekte must be active and contain Gruppen, otherwise this chain throws instead of
        // returning null.
        GameObject go = GameObject.Find("InstObjekte").transform.Find("Gruppen").gameObject;
        Transform found = go.transform.Find(gName);
        if (found == null)
        {
            return null;
        }
        go = found.gameObject;
        return go;
    }

    public int GetListGruppeLength()
    {
        GameObject go = GameObject.Find("InstObjekte").transform.Find("Gruppen").gameObject;
        return go.transform.childCount;
    }
    /// <summary>
    /// Iterates the groups one per call. With three groups: ListGruppe(true) returns child 0, and
    /// the following false calls return children 1 and 2, then null. The null also resets the
    /// cursor, so a new walk starts with true.
    /// </summary>
    public GameObject ListGruppe(bool start)
    {
        GameObject iop = GameObject.Find("InstObjekte").transform.Find("Gruppen").gameObject;
        GameObject retVal;
        if (start)
        {
            // Anzahl Children soll ermittelt werden und iNumGRList = 1, wenn ohne NULL-Rückmeldung fortgesetzt wird
            if (iop.transform.childCount == 0)
            {
                iNumGRList = 0;
                return null;
            }
            retVal = iop.transform.GetChild(0).gameObject;
            iNumGRList = 1;
        }
        else
        {
            // Returning null resets the cursor. A false call with no walk in progress (cursor 0)
            // returns child 0, or null when Gruppen is empty.
            if (iNumGRList == iop.transform.childCount)
            {
                iNumGRList = 0;
                return null;
            }
            retVal = iop.transform.GetChild(iNumGRList++).gameObject;
        }
        return retVal;
    }
    /// <summary>
    /// Returns null for an index at or past the end. The index must not be negative, because
    /// GetChild throws on negative values.
    /// </summary>
    public GameObject GetListGruppeInd(int index)
    {
        GameObject iop = GameObject.Find("InstObjekte").transform.Find("Gruppen").gameObject;
        if (iop.transform.childCount <= index)
        {
            return null;
        }
        GameObject retVal;
        retVal = iop.transform.GetChild(index).gameObject;
        return retVal;
    }
    public GameObject GetActGruppe()
    {
        return actGruppe;
    }
    /// <summary>
    /// Gruppenobjekt myGame wird als Aktuelle Gruppe eingestellt.
    /// Voraussetzung: myGame ist Child von InstObjekte/Gruppen
    /// Wenn nicht, wird -1 zurückgeliefert, ansonsten 0.
    /// Damit wird auch die Gruppe als zu verwaltendes Batch-Objekt gesetzt.
    /// </summary>
    /// <param name="myGame"></param>
    /// <returns></returns>
    public int SetActGruppe(GameObject myGame)
    {
        // Only the direct parent's name is checked. An object without a parent throws here.
        Transform merk = myGame.transform.parent;
        if (merk.name == "Gruppen")       
        {
            // Batch learns the new group before the active group changes, so later batch steps
            // refer to it.
            myBatchScript.setGruppe(myGame);
            actGruppe = myGame;
            return 0;
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Gravitationscheckbox
    /// </summary>
    /// <param name="b"></param>
    public void OnChangeGROn(bool b)
    {
        // Applies the new state to the scene and confirms it in the message box.
        if (b)
        {
            gravOnOff(true);
            MessageBox("Gravitation Ein");
        }
        else
        {
            gravOnOff(false);
            MessageBox("Gravitation Aus");
        }
    }
    /// <summary>
    /// Sets both gravity toggles so exactly one matches bOn, then applies the state the same way
    /// the UI path does.
    /// </summary>
    public void gravOnOffBatch(bool bOn)
    {
        Toggle toggleOn = GetObject("MenueEinstellungen").transform.Find("VerschiebbarerBereich/GruppeGravitation/GrEin").gameObject.GetComponent<Toggle>();
        Toggle toggleOff = GetObject("MenueEinstellungen").transform.Find("VerschiebbarerBereich/GruppeGravitation/GrAus").gameObject.GetComponent<Toggle>();
        if (bOn)
        {
            toggleOn.isOn = true;
            toggleOff.isOn = false;
        }
        else
        {
            toggleOn.isOn = false;
            toggleOff.isOn = true;
        }
        gravOnOff(bOn);
    }
    /// <summary>
    /// When Batch is present, the change is recorded as a batch step named GlobGravitation. The
    /// step is opened before the scene walk and closed after it, so the walk falls inside the step.
    /// </summary>
    public void gravOnOff(bool bOn)
    {
        if (myBatchScript != null)
        {
            myBatchScript.setBasis();
            myBatchScript.beginStep("GlobGravitation", 1, "Gravitation");
            myBatchScript.addParameter("Wert", bOn);
        }
        GameObject searchDir = GameObject.Find("InstObjekte");
        proceedLevel(bOn, searchDir);
        if (myBatchScript != null)
        {
            myBatchScript.stepEnd(15.0f);
        }
    }
    /// <summary>
    /// Recursive walk over myDir's children. Each child is handled by its tag, and separately
    /// checked for a Wand component. Descent into a child stops when it became a single rigid body
    /// (a Container or a Wand), so its parts do not get bodies of their own.
    /// </summary>
    public void proceedLevel(bool bOn, GameObject myDir)
    {
        for (int i = 0; i < myDir.transform.childCount; i++)
        {
            bool proceedChildren = true;
            GameObject child = myDir.transform.GetChild(i).gameObject;
            // Hausteile subtrees are neither processed nor descended into.
            if (child.name == "Hausteile")
            {
                continue;
            }
            if (child.name.StartsWith("Dach"))
            {
                Debug.Log(child.name);
            }
            // bOn: an existing body is freed and given gravity. Without one, a body of mass 100 is
            // added unless the plate is a basis or sits in a container. Off: the body is removed.
            // Destroy takes effect at the end of the frame, not immediately.
            if (child.tag == "Bauplatte")
            {
                RasterObjekte.Bauplatte myBplatte = child.GetComponent<RasterObjekte.Bauplatte>();
                if (bOn)
                {
                    Rigidbody myRigid = myBplatte.GetComponent<Rigidbody>();
                    // A plate inside a container is left alone in both branches: it keeps any body
                    // it has and gets no new one.
                    if (myRigid != null && !myBplatte.isInContainer)
                    {
                        // Constraints und Gravitation des Rigidbody einschalten
                        myRigid.constraints = RigidbodyConstraints.None;
                        myRigid.useGravity = true;
                    }
                    else if (!myBplatte.isBasis && !myBplatte.isInContainer)
                    {
                        myRigid = child.AddComponent<Rigidbody>();
                        if (myRigid != null)
                        {
                            // A plate outside the top level is expected to sit two levels below an
                            // Etage, which is then marked via bRigidSp. If the grandparent has no
                            // Etage, the access throws.
                            if (myBplatte.transform.parent.name != "InstObjekte")
                            {
                                Etage myEtage = myBplatte.transform.parent.parent.gameObject.GetComponent<Etage>();
                                myEtage.bRigidSp = true;
                            }
                            myRigid.useGravity = true;
                            myBplatte.hasRigid = true;
                            myRigid.mass = 100f;
                            myRigid.drag = 1f;
                            myRigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
                        }
                    }
                }
                else
                {
                    Rigidbody myRigid = child.GetComponent<Rigidbody>();
                    if (myRigid != null)
                    {
                        Destroy(myRigid);
                        myBplatte.hasRigid = false;
                    }
                }
            }
            else if (child.tag == "wandwuerfel")
            {
                // Wuerfel2 blocks get a light body (mass 1.5) and their flags set. The null check
                // covers the case where AddComponent does not add a Rigidbody.
                RasterObjekte.Wuerfel2 myWuerfel = child.GetComponent<RasterObjekte.Wuerfel2>();
                if (myWuerfel != null)
                {
                    if (bOn)
                    {
                        Rigidbody myRigid = child.AddComponent<Rigidbody>();
                        if (myRigid != null)
                        {
                            try
                            {
                                // Looks for the Etage four levels up. A missing ancestor throws
                                // and goes to the empty catch, so the block still gets its body.
                                Etage myEtage = myWuerfel.transform.parent.parent.parent.parent.gameObject.GetComponent<Etage>();
                                if (myEtage != null)
                                {
                                    myEtage.bRigidSp = true;
                                }
                            }
                            catch
                            {
                                // Störungsverhütung, da ein Wuerfel auch in einer Gruppe platziert sein kann
                            }
                            myRigid.useGravity = true;
                            myRigid.mass = 1.5f;
                            myRigid.drag = 1f;
                            myRigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
                            myWuerfel.bHasRigid = true;
                            myWuerfel.bGravOn = true;
                        }
                    }
                    else
                    {
                        // Clears both flags only when a body was actually present.
                        Rigidbody myRigid = child.GetComponent<Rigidbody>();
                        if (myRigid != null)
                        {
                            Destroy(myRigid);
                            myWuerfel.bHasRigid = false;
                            myWuerfel.bGravOn = false;
                        }

                    }
                }
            }
            else if (child.tag == "Container")
            {
                // Containers that are not a basis get a body, either reused or newly added.
                // Descent stops afterwards, so the container's contents move with it.
                Container myContainer = child.GetComponent<Container>();
                if (myContainer != null)
                {
                    if (bOn)
                    {
                        if(!myContainer.isBasis)
                        {
                            Rigidbody myRigid=null;
                            myRigid = child.GetComponent<Rigidbody>();
                            if(myRigid==null)
                            {
                                myRigid = child.AddComponent<Rigidbody>();
                            }
                            myRigid.constraints = RigidbodyConstraints.None;
                            myRigid.useGravity = true;
                            if (myRigid != null)
                            {
                                if (myContainer.transform.parent.name != "InstObjekte")
                                {
                                    // The grandparent must carry an Etage when the container is
                                    // not a direct child of InstObjekte.
                                    Etage myEtage = myContainer.transform.parent.parent.gameObject.GetComponent<Etage>();
                                    myEtage.bRigidSp = true;
                                }
                                myRigid.useGravity = true;
                                myRigid.mass = 1.5f;
                                myRigid.drag = 1f;
                                myContainer.bHasRigid = true;
                                myRigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
                                proceedChildren = false;
                            }
                        }
                    }
                    else
                    {
                        Rigidbody myRigid = child.GetComponent<Rigidbody>();
                        if (myRigid != null)
                        {
                            Destroy(myRigid);
                            myContainer.bHasRigid = false;
                        }
                    }
                }
            }
            else if (child.tag == "Hausteil")
            {
                // Hausteil objects get a body with default mass and drag. No Etage is marked for
                // them.
                if (bOn)
                {
                    Rigidbody myRigid = child.AddComponent<Rigidbody>();
                    if (myRigid != null)
                    {
                        myRigid.useGravity = true;
                        myRigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
                    }
                }
                else
                {
                    Rigidbody myRigid = child.GetComponent<Rigidbody>();
                    if (myRigid != null)
                    {
                        Destroy(myRigid);
                    }
                }
            }
            else if (child.tag == "Dachteil")
            {
                if (bOn)
                {
                    MeshRenderer mr = child.GetComponent<MeshRenderer>();
                    // && binds tighter than ||. A Dachteil gets a body if its parent starts with
                    // "Dach" and its grandparent is Daecher, or if it has a MeshRenderer and its
                    // parent is Daecher itself.
                    if (child.transform.parent.name.StartsWith("Dach") &&
                        child.transform.parent.parent.name == "Daecher" ||
                        mr != null && child.transform.parent.name == "Daecher")
                    {
                        Rigidbody myRigid = child.AddComponent<Rigidbody>();
                        if (myRigid != null)
                        {
                            myRigid.useGravity = true;
                            myRigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
                        }
                    }
                }
                else
                {
                    Rigidbody myRigid = child.GetComponent<Rigidbody>();
                    if (myRigid != null)
                    {
                        Destroy(myRigid);
                    }
                }
            }
            // Checked independently of the tag branches above, so an object that matches a tag and
            // also has a Wand goes through both.
            Wand myWand = null;
            try
            {
                myWand = child.GetComponent<Wand>();
            }
            catch
            {
                // wenn Komposition
            }
            if (myWand != null)
            {
                if (bOn)
                {

                    Rigidbody myRigid = child.GetComponent<Rigidbody>();
                    // A wall that already has a body is left unchanged, and its children are still
                    // walked.
                    if (myRigid == null)
                    {
                        myRigid = child.AddComponent<Rigidbody>();
                        if (myRigid != null)
                        {
                            try
                            {
                                // This walks from the wall's transform up to its Etage. If the
                                // path does not exist the exception takes the catch, which removes
                                // the body and sets bHasRigids instead.
                                Etage myEtage = myWand.transform.parent.parent.gameObject.GetComponent<Etage>();
                                // Reached only when the grandparent lookup did not throw; a
                                // missing Etage component just skips the marking.
                                if (myEtage != null)
                                {
                                    myEtage.bRigidSp = true;
                                }
                                myRigid.useGravity = true;
                                myRigid.mass = 1.5f;
                                myRigid.drag = 1f;
                                myRigid.collisionDetectionMode = CollisionDetectionMode.Continuous;
                                myWand.bHasRigid = true;
                                // After a successful setup, descent stops so the wall's parts move
                                // as one body.
                                proceedChildren = false;
                            }
                            catch
                            {
                                // Wenn Wand nicht vorgesehen
                                Destroy(myRigid);
                                myWand.bHasRigid = false;
                                // On failure the new body is scheduled for removal, and
                                // proceedChildren stays true, so the wall's children are still
                                // walked.
                                myWand.bHasRigids = true;
                                myRigid = null;
                            }
                        }
                    }
                }
                else
                {
                    Rigidbody myRigid = child.GetComponent<Rigidbody>();
                    if (myRigid != null)
                    {
                        Destroy(myRigid);
                    }
                }
            }
            // Leaves are not recursed into. For a Container or Wand that just got a body,
            // proceedChildren is false, so its subtree is skipped.
            if (child.transform.childCount > 0)
            {
                if (proceedChildren)
                {
                    proceedLevel(bOn, child);
                }
            }
        }
    }
    /// <summary>
    /// Stores the train-control flag; this class only stores it and hands it back through
    /// GetZugsteuerungStatus.
    /// </summary>
    public void SetZugsteuerungStatus(bool zSt)
    {
        bZugsteuerungAktiv = zSt;
    }
    public bool GetZugsteuerungStatus()
    {
        return bZugsteuerungAktiv;
    }
    /// <summary>
    /// Cursor into myActualSearchListLoks for ListLoks, with the same meaning as iNumGRList for
    /// groups.
    /// </summary>
    private int iNumLokList;
    private List<MySearchDirInfo> myActualSearchListLoks;
    /// <summary>
    /// Iterates the locomotives one per call. A true call rebuilds the list and returns the first
    /// entry; false calls return the following ones and then null, which resets the cursor. Since
    /// Awake leaves the list empty, false calls before any true call return null.
    /// </summary>
    public GameObject ListLoks(bool start)
    {
        GameObject sceneInventory = GameObject.Find("InstObjekte");
        GameObject retVal = null;
        if (start)
        {
            getSearchLok("Lok");
            if (myActualSearchListLoks.Count == 0)
            {
                iNumLokList = 0;
                return null;
            }
            retVal = myActualSearchListLoks[0].MySearchDir;
            iNumLokList = 1;
        }
        else
        {
            if (iNumLokList == myActualSearchListLoks.Count)
            {
                iNumLokList = 0;
                return null;
            }
            retVal = myActualSearchListLoks[iNumLokList++].MySearchDir;
        }
        return retVal;
    }
    /// <summary>
    /// Returns the highest trailing number among the found locomotives, or 0 if none are found.
    /// Example: "Lok 12" stops at the space and parses "12". The list is cleared afterwards, so
    /// ListLoks has to start over with true.
    /// </summary>
    private int getLokBase()
    {
        GameObject sceneInventory = GameObject.Find("InstObjekte");
        getSearchLok("Lok");
        if (myActualSearchListLoks.Count == 0)
        {
            return 0;
        }
        int retVal = 0;
        for (int i=0;i< myActualSearchListLoks.Count;i++){
            string kommentar = myActualSearchListLoks[i].MySearchDir.name;
            int j;
            for (j = kommentar.Length - 1; j > 0; j--)
            {
                if (kommentar[j] < '0' || kommentar[j] > '9')
                {
                    break;
                }
            }
            int number = Int32.Parse(kommentar.Substring(j + 1));
            if (number > retVal)
            {
                retVal = number;
            }

        }
        myActualSearchListLoks.Clear();
        return retVal;
    }
    /// <summary>
    /// Rebuilds the lok list. An active object named "Lok 1" anywhere in the scene is added first
    /// with an empty path and no Lok check. Then InstObjekte is searched recursively, so "Lok 1"
    /// can appear twice if it sits under InstObjekte.
    /// </summary>
    private bool getSearchLok(string searchString)
    {
        myActualSearchListLoks = new List<MySearchDirInfo>();
        MySearchDirInfo searchInfo;
        GameObject sceneInventory = GameObject.Find("InstObjekte");
        GameObject parentDir = GameObject.Find("Lok 1");
        if (parentDir != null)
        {
            searchInfo = new MySearchDirInfo();
            searchInfo.MySearchDir = parentDir;
            searchInfo.Path = "";
            myActualSearchListLoks.Add(searchInfo);
        }
        return searchLevelLok(searchString, sceneInventory, "");
    }
    /// <summary>
    /// Depth-first walk that skips Hausteile subtrees. It records active children whose name starts
    /// with searchString and that carry a Lok component, and it still descends into matches.
    /// </summary>
    private bool searchLevelLok(string searchString, GameObject myDir, string myPath)
    {
        myPath += "/" + myDir.name;
        bool retVal = false;
        for (int i = 0; i < myDir.transform.childCount; i++)
        {
            GameObject child = myDir.transform.GetChild(i).gameObject;
            if (child.name == "Hausteile") continue;
            // A child name shorter than the search string does not match. The prefix must
            // also match exactly, so "Lokomotive" matches "Lok" as well.
            if (child.name.StartsWith(searchString, StringComparison.Ordinal))
            {
                // activeInHierarchy excludes objects below an inactive parent, so hidden
                // locomotives are not listed or numbered.
                if (child.activeInHierarchy)
                {
                    if (child.GetComponent<Lok>() != null)
                    {
                        MySearchDirInfo searchInfo = new MySearchDirInfo();
                        searchInfo.MySearchDir = child;
                        searchInfo.Path = myPath + "/" + myDir.transform.GetChild(i).gameObject.name;
                        myActualSearchListLoks.Add(searchInfo);
                        retVal = true;
                    }
                }
            }
            bool retVal1 = false;
            if (child.transform.childCount > 0)
            {
                retVal1 = searchLevelLok(searchString, child, myPath);
            }
            if (retVal1)
            {
                retVal = true;
            }
        }
        return retVal;
    }
    /// <summary>
    /// index must lie within the list built by the last ListLoks(true) call; outside that range the
    /// list indexer throws.
    /// </summary>
    public GameObject GetListLokInd(int index)
    {
        GameObject iop = myActualSearchListLoks[index].MySearchDir;
        return iop;
    }
    public int getKugelZahl()
    {
        return iActKugelZahl;
    }
    public void inkrKugelZahl()
    {
        iActKugelZahl++;
    }
    /// <summary>
    /// Never goes below zero: at 0, a decrement to -1 is undone straight away.
    /// </summary>
    public void dekrKugelZahl()
    {
        iActKugelZahl--;
        if (iActKugelZahl < 0)
        {
            iActKugelZahl++;
        }
    }
    private bool bBlopLaeuft;
    /// <summary>
    /// Hides the BlipBlop panel and shows it again with the new text. The display stays up until
    /// Blop clears bBlopLaeuft.
    /// </summary>
    public void Blip(string text)
    {
        GetObject("BlipBlop").SetActive(false);
        StopCoroutine(BlipBlop(text));
        bBlopLaeuft = true;
        StartCoroutine(BlipBlop(text));
    }
    /// <summary>
    /// Clearing the flag lets the waiting loop in BlipBlop end within about one second.
    /// </summary>
    public void Blop()
    {
        bBlopLaeuft = false;
    }
    /// <summary>
    /// Shows the text, then checks the flag once per second. After at most 10000 checks the loop
    /// ends anyway. It then sets the Animator's "Fertig" bool and hides the panel two seconds
    /// later.
    /// </summary>
    private IEnumerator BlipBlop(string text)
    {
        int timeOut = 0;
        GameObject myBlipBlop = GetObject("BlipBlop");
        Text myText = myBlipBlop.transform.Find("VerschiebbarerBereich/Infotext").gameObject.GetComponent<Text>();
        myText.text = text;
        myBlipBlop.SetActive(true);
        while (bBlopLaeuft)
        {
            yield return new WaitForSeconds(1.0f);
            if (timeOut++ >= 10000) break;
        }
        Animator myAnim = myBlipBlop.GetComponent<Animator>();
        myAnim.SetBool("Fertig", true);
        yield return new WaitForSeconds(2.0f);
        myBlipBlop.SetActive(false);
    }

    /// <summary>
    /// 1= Editor und sonstige Plattformen
    /// 2= WebGL
    /// 3=stand alone für WIN
    /// </summary>
    /// <returns></returns>
    public int PlatformSwitcher()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return 2;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return 1;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return 3;
        }
        // Every platform not named above, the WebGL, Windows editor and Windows player checks,
        // also gets 1.
        return 1;
    }
    private bool bToggleTestfunktionen=false;
    /// <summary>
    /// Flips the flag and returns its new value.
    /// </summary>
    public bool toggleTestfunktionen()
    {
        bToggleTestfunktionen = !bToggleTestfunktionen;
        return bToggleTestfunktionen;
    }
    public bool getTestfunktionenEin()
    {
        return bToggleTestfunktionen;
    }
    /// <summary>
    /// Reports building in progress while Batch is active or while BauEintragen has objects that
    /// have not yet been reported through BauFertig.
    /// </summary>
    public bool BauenLaeuft()
    {
        if (myBatchScript == null)
        {
            myBatchScript = this.gameObject.GetComponent<Batch>();
        }
        if (myBatchScript.bAktiv)
        {
            return true;
        }
        return bBauenLaeuft;
    }
    /// <summary>
    /// Counts activations of menus tagged MenueUntenLinks and MenueUntenRechts. activate and
    /// activateCam raise these counters, deActivate lowers them.
    /// </summary>
    public int iNumMenueLinksUnten = 0;
    public int iNumMenueRechtsUnten = 0;
    /// <summary>
    /// Objects currently being built. bBauenLaeuft stays true while the list is not empty.
    /// </summary>
    private List<GameObject> myBauList;
    public bool bBauenLaeuft;
    public bool bExplosionLaeuft;
    public void BauEintragen(GameObject myObject)
    {
        if (myObject == null)
        {
            return;
        }
        if (myBauList == null)
        {
            myBauList = new List<GameObject>();
        }
        // Duplicates are allowed. List.Remove removes one occurrence at a time, so each entry
        // needs its own BauFertig.
        myBauList.Add(myObject);
        bBauenLaeuft = true;
    }
    public void BauFertig(GameObject myObject)
    {
        if (myObject == null)
        {
            return;
        }
        if (myBauList == null)
        {
            return;
        }
        // Removing an object that is not listed changes nothing, but if the list is already empty
        // the flag is still cleared.
        myBauList.Remove(myObject);
        if (myBauList.Count == 0)
        {
            bBauenLaeuft = false;
        }

    }
    // Falls eine Explosion ansteht, etwas bewegt wird.
    public bool ExplosionLaeuft()
    {
        return bExplosionLaeuft;
    }
    public void StartExplosion()
    {
        bExplosionLaeuft = true;
    }
    /// <summary>
    /// Clears all monitored objects and the flag at once, without consulting Flusssteuerung.
    /// </summary>
    public void EndExplosion()
    {
        if (myBewegungsUList != null)
        {
            myBewegungsUList.Clear();
        }
        bExplosionLaeuft = false;
    }
    /// <summary>
    /// Objects whose movement is being monitored. bExplosionLaeuft stays true until this list
    /// empties and Flusssteuerung is not busy.
    /// </summary>
    private List<GameObject> myBewegungsUList;

    public void AddBewegungsUeberwachung(GameObject myObject)
    {
        if (myObject == null)
        {
            return;
        }
        if (myBewegungsUList == null)
        {
            myBewegungsUList = new List<GameObject>();
        }
        myBewegungsUList.Add(myObject);
        bExplosionLaeuft = true;
    }
    private Flusssteuerung myFlusssteuerung;
    /// <summary>
    /// Removes the object, then clears bExplosionLaeuft only if Flusssteuerung is idle and nothing
    /// is left to monitor. Needs a Flusssteuerung on this object, because it is fetched without a
    /// null check.
    /// </summary>
    public void RemoveBewegungsUeberwachung(GameObject myObject)
    {
        if (myObject != null)
        {
            if (myBewegungsUList != null)
            {
                myBewegungsUList.Remove(myObject);
            }
        }
        if (myFlusssteuerung == null)
        {
            myFlusssteuerung = this.gameObject.GetComponent<Flusssteuerung>();
        }
        // While Flusssteuerung is busy, the flag stays set even with an empty list. A later call,
        // even one with a null object, checks again.
        if (myFlusssteuerung.bFlusssteuerungBeschaeftigt)
        {
            return;
        }
        if (myBewegungsUList != null)
        {
            if (myBewegungsUList.Count == 0)
            {
                bExplosionLaeuft = false;
            }
        }
        else
        {
            bExplosionLaeuft = false;
        }

    }
    private bool bLOD0sperren=false;
    public void SetLOD0sperren()
    {
        bLOD0sperren = true;
    }
    public void ResetLOD0sperren()
    {
        bLOD0sperren = false;
    }
    public bool GetLOD0sperren()
    {
        return bLOD0sperren;
    }
    public void SetIniValues()
    {
    }
    /// <summary>
    /// When set, gruppeIsKonsistent skips its check and always reports 0.
    /// </summary>
    private bool bSperreGruppenkonsistenzpruefung = false;
    public void setSperreGruppenkonsistenzpruefung()
    {
        bSperreGruppenkonsistenzpruefung = true;
    }
    public void resetSperreGruppenkonsistenzpruefung()
    {
        bSperreGruppenkonsistenzpruefung = false;
    }
    /// <summary>
    /// ObjectBedienung on the Stillstandskamera object, fetched when myCheckboxReturn first needs
    /// it.
    /// </summary>
    private ObjektBedienung myOB;
    private bool bKollisionssperreWegenBearbeitung = false;
    /// <summary>
    /// myObject scanning dafür, ob die zu bearbeitende Gruppe mit ihm konsistent ist.
    /// </summary>
    /// <param name="myObject">Ein zu platzierendes Objekt</param>
    /// <returns></returns>
    public int gruppeIsKonsistent(GameObject myObject)
    {
        // Returns 0 when the check is switched off, when the object is null, or when it fits the
        // active group. Returns 1 when the object sits in a group other than the active one, or
        // when no group is active. Returns 2 when it sits outside any group while a group is
        // active. bMausGesperrt is reset on every call that passes the switch.
        if (bSperreGruppenkonsistenzpruefung)
        {
            return 0;
        }
        bMausGesperrt = false;
        // Kann Prüfung evtl. aufhören?
        if (myObject == null)
        {
            return 0;
        }
        bKeineGruppe = false;
        Transform myTransform = myObject.transform;
        // Climbs the ancestors until InstObjekte or a root is reached. The first ancestor whose
        // name starts with "Gruppe" decides the result. Example: an object under Gruppe3 while
        // Gruppe5 is active stores Gruppe3 in myGruppeFremd and returns 1.
        while (myTransform.parent != null)
        {
            if (myTransform.parent == null) break;
            if (myTransform.name == "InstObjekte") break;
            myTransform = myTransform.parent;
            if (myTransform.name.StartsWith("Gruppe"))
            {
                if (GetActGruppe() == null)
                {
                    myGruppeFremd = myTransform;
                    return 1;
                }
                if (myTransform.name == GetActGruppe().name)
                {
                    break;
                }
                myGruppeFremd = myTransform;
                return 1;
            }
        }
        // The climb only ends here with no parent when it reached a root without meeting a
        // "Gruppe" ancestor. Example: an object directly under a root-level InstObjekte with an
        // active group returns 2.
        if (myTransform.parent == null)
        {
            if (GetActGruppe() != null)
            {
                bKeineGruppe = true;
                return 2;
            }
        }
        return 0;
    }
    /// <summary>
    /// The foreign group found by gruppeIsKonsistent, which myCheckboxReturn switches to on Yes. It
    /// is not cleared after use.
    /// </summary>
    private Transform myGruppeFremd;
    /// <summary>
    /// Set by gruppeIsKonsistent when it returns 2; it tells myCheckboxReturn to end the current
    /// group rather than switch groups.
    /// </summary>
    private bool bKeineGruppe = false;
    /// <summary>
    /// Answer handler for the group-change question. It releases the mouse first and ignores the
    /// answer when gruppeIsKonsistent found nothing. Yes switches to the foreign group or ends the
    /// current one; No sets bSperreGruppenwechsel. Both paths then lock the mouse again and call
    /// ObjektBedienung.Start.
    /// </summary>
    public void myCheckboxReturn(bool bYes)
    {
        relMouse();
        if (myGruppeFremd == null)
        {
            if (!bKeineGruppe)
            {
                return;
            }
        }
        if (myOB == null)
        {
            myOB = myStillstandsScript.GetComponent<ObjektBedienung>();
        }
        if (bYes)
        {
            if (!bKeineGruppe)
            {
                SetActGruppe(myGruppeFremd.gameObject);
                MessageBox("Neue Gruppe: " + myGruppeFremd.name);
            }
            else
            {
                EndGruppe();
            }
        }
        else
        {
            myOB.bSperreGruppenwechsel = true;
        }
        myStillstandsScript.LockMouse();
        myOB.Start();
    }
    /// <summary>
    /// Falls mittels des Stillstandsscrips um Wechsel zu einer anderen Gruppe gefragt wird und dieses Script die
    /// Maus dann freigibt, damit der User antworten kann. Beim Drücken des Ja- oder Nein-Buttons wir dann die Maus
    /// wieder eingespeert und also dafür braucht Inaktiv dieses Script ja auch.
    /// </summary>
    private bool bMausGesperrt = false;
    /// <summary>
    /// Releases the mouse only when CheckBox recorded a lock. gruppeIsKonsistent clears that flag,
    /// so after it runs no release happens until CheckBox locks again.
    /// </summary>
    public void relMouse()
    {
        if (bMausGesperrt)
        {
            myStillstandsScript.ReleaseMouse();
            bMausGesperrt = false;
        }
    }
    public bool getKollisionssperreWegenBearbeitung()
    {
        return bKollisionssperreWegenBearbeitung;
    }
    /// <summary>
    /// Stores the flag; this class only stores it and hands it back through
    /// getKollisionssperreWegenBearbeitung.
    /// </summary>
    public void setKollisionssperreWegenBearbeitung(bool bOn)
    {
        bKollisionssperreWegenBearbeitung = bOn;
    }
}
