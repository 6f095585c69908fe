using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;

public partial class Batch : MonoBehaviour
{
    // Methods   chan
    /// <summary>
    /// «begin» des Change-Befehls
    /// </summary>
    /// <param name="iDChanNeu">neue ID - Subchangelement</param>
    /// <param name="iDChanAlt"> ID - Subchangelement, das als nächstes geändert wurde</param>
    /// <param name="iDAltSuch">ID - Gameobjekt, in dessen Skript die Argumente auszutauschen sind; wird nicht genutzt wird, wenn der Änderungsbefehl sich nicht auf ein Skript bezieht</param>
    /// <param name="bBasisSperre">Flag, ob Basissstep für Änderung gesperrt ist</param>
    /// <param name="bBasisU"><b>true</b> - Gameobjekt-ID als Unterschritt in chan, <b>false</b> - als Basissschritt </param>
    /// <returns> ID des Änderungsschrittes</returns>
    public int beginChan(int iDChanNeu, int iDChanAlt, int iDAltSuch, bool bBasisSperre, bool bBasisU = false)
    {
        // finden des zu ändernden Änderungsschrittes, Hinzufügen des «chan»-Elementes (IDchan, Type, Mart=chan)
        if (iDChanAlt < 0)
        {
            // A negative predecessor ID aborts before anything is written; callers receive -1
            // instead of a step ID, and no counter is advanced.
            return -1;
        }
        XElement xBasisC = null;

        XElement xChan = null;

        // Every descendant of Body must carry an "ID" attribute, otherwise the Value access
        // throws. The query is lazy, so each First() below runs the search again over the whole
        // document.
        System.Collections.Generic.IEnumerable<XElement> xSteps =
                    from el in xdoc[iWP].Element("Batch").Element("Body").Descendants().Cast<XElement>()
                    where el.Attribute("ID").Value == iDChanNeu.ToString()
                    select el;

        // First() throws if no entry has the requested ID, so iDChanNeu must name an element
        // already in the log.
        xChan = xSteps.First();

        // When the basis is locked, xBasis keeps whatever an earlier setBasis call chose, and the
        // new step is written there.
        if (!bBasisSperre)
        {
            if (bBasisU)
            {
                // Sub-step mode: the found entry becomes the basis for now, and its parent is kept
                // in xBasisC so the step can be attached one level higher further down.
                xBasis = xSteps.First ();
                xBasisC = xSteps.First().Parent;
            }
            else
            {
                // Base-step mode: the new step is written next to the found entry, as another
                // child of its parent.
                xBasis = xSteps.First().Parent;
            }
        }
        else
        {
            xBasisC = xBasis;
        }

        // An entry without a Status attribute is itself used as the basis, so the change step
        // lands inside it. Line 64 still reads Status, so such an entry must gain the attribute
        // before that line runs.
        if (xChan.Attribute("Status") == null)
        {
            xBasis = xSteps.First ();
            xChan = xBasis;
            xChan.SetAttributeValue("Status", "chan");
        }
        // Entries already marked "mod" or "del" keep that mark; all other entries are flagged
        // "chan" so a rebuild knows a later step changes them.
        if (xChan.Attribute("Status").Value != "mod" && xChan.Attribute("Status").Value != "del")
        {
            xChan.Attribute("Status").Value = "chan";
        }
        // The step ID is taken from the running counter of the write document iWP before the
        // element is built. Each parameter added afterwards takes the next number, so a change
        // with two parameters uses three IDs in a row.
        iD[iWP]++;

        // In sub-step mode the step goes under the parent saved above, not under the found entry.
        // When the basis is locked, xBasisC equals the locked basis.
        if (bBasisU)
        {
            xBasis = xBasisC;
        }

        {
            // Only the text before the first ';' of the old entry is copied in as the initial
            // value. For "3 , 4 , 5;" the step starts with "3 , 4 , 5;".
            string[] ENa = xChan.Value.Split(';');
            // The "Step" element refers back to the edited entry through IDchan and takes over its
            // Type, so a reload can find and replace it.
            xBasis.Add(new XElement("Step",
                        ENa[0] + ";", //alter Wert, falls SoftReset; wird bei Schreiben evtl. angepasst, hier zuerst angelegt
                    new XAttribute("ID", iD[iWP].ToString()),
                    new XAttribute("IDchan", xChan.Attribute("ID").Value),
                    new XAttribute("Type", xChan.Attribute("Type").Value),
                    new XAttribute("MArt", "chan"),
                    new XAttribute("Status", "active")
             ));
            // xEle must be the newly added step, because every addParameter call after this writes
            // into xEle.
            xEle=xBasis.Elements().Last(); //letztes Element der Basis
        }

        //Suchen des letzten Schrittes und hinzufügen von Attributen
        int iidi = iD[iWP];
        // The first Level attribute found on the edited entry decides the level of the step. The
        // loop stops there, so later Level attributes are ignored.
        System.Collections.Generic.IEnumerable<XAttribute> vEa = from el in xChan.Attributes().Cast<XAttribute>() select el;
        for (int iii = 0; iii < vEa.Count(); iii++)
        {
            if (vEa.ElementAt(iii).Name == "Level1")
            {
                // Level1 increments the step counter. Level2 and Level3 also record supStep, which
                // is the current counter of the level above. For example, after step 4 a Level2
                // entry records supStep="4".
                iNumStep[iWP]++;
                xEle.Add(new XAttribute("Level1", iNumStep[iWP].ToString()));
                break;
            }
            if (vEa.ElementAt(iii).Name == "Level2")
            {
                iNumSubStep[iWP]++;
                xEle.Add(new XAttribute("Level2", iNumSubStep[iWP].ToString()));
                xEle.Add(new XAttribute("supStep", iNumStep[iWP].ToString()));
                break;
            }
            if (vEa.ElementAt(iii).Name == "Level3")
            {
                iNumBasic[iWP]++;
                xEle.Add(new XAttribute("Level3", iNumBasic[iWP].ToString()));
                xEle.Add(new XAttribute("supStep", iNumSubStep[iWP].ToString()));
                break;
            }
        }

        //Suchen des Programmblocks. Abfrage, ob auf ID=0 gestellt wird. Dann wird lt. Referenz aus Heap ausgewählt
		GameObject goGOSuchen =null;
        // iDChanAlt == 0 means no earlier change exists, so the game object is looked up by the
        // new ID instead of through the chain of old IDs.
        if (iDChanAlt != 0)
        {
            goGOSuchen = getGOSuchenAlt(iDChanAlt);
            if (goGOSuchen == null)
            {
				// If nothing is registered under iDChanAlt, the search tries iDAltSuch next.
				goGOSuchen = getGOSuchenAlt(iDAltSuch);
            }
        }
        else
        {
			goGOSuchen = getGOSuchenNeu(iDChanNeu);
        }

        //zugriff auf Programmblock und Eintrag in Parameterspeicher Programmblock (iDScript)
        try
        {
			// This block throws if no game object was found or it has no iDscript component. The
			// catch then falls back to storeIDscript with the same step ID.
			myIdScript = goGOSuchen.GetComponent<iDscript>();
            //nummern und IDs geändert
            myIdScript.iD = iD[iWP];
            // The object's iDscript is given the new step ID and the current reload cycle, so the
            // next change to this object links to this step.
            myIdScript.iNachladezyklus = iNachladezyklusAct;

            if (iDAltSuch != 0)
            {
                myIdScript.iDChanAlt = iDAltSuch;

                if (iDChanAlt != 0)
                {
                    myIdScript.iDalt = iDChanAlt;
                    // The object is registered under each old ID that is not 0, so a later lookup
                    // by either ID finds the new step.
                    GOSuchenAdd(myIdScript.gameObject, iDChanAlt, myIdScript.iD);
                    GOSuchenAdd(myIdScript.gameObject, iDAltSuch, myIdScript.iD);
                }
                else
                {
                    myIdScript.iDalt = iDAltSuch;
                    GOSuchenAdd(myIdScript.gameObject, iDAltSuch, myIdScript.iD);
                }
            }
            else
            {
                if (iDChanAlt != 0)
                {
                    myIdScript.iDalt = iDChanAlt;
                    myIdScript.iDChanAlt = iDChanAlt;
                    GOSuchenAdd(myIdScript.gameObject, iDChanAlt, myIdScript.iD);
                }
                else
                {
                    // With no old IDs the object is registered under key 0.
                    GOSuchenAdd(myIdScript.gameObject, 0, myIdScript.iD);
                }
            }
        }
        catch
        {
			storeIDscript(goGOSuchen, iD[iWP], iDChanAlt);
        }

        // iidi holds the step ID saved before the script block, so the caller gets the step ID,
        // not a parameter ID.
        return iidi;
    }

    /// <summary>
    /// Ändern eines Vector3
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myVec">Übergebener Vector3</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter (string name, Vector3 myVec, int iDneu, int iDaltU)
    {
        // The two-argument beginChan overload is not shown here. The value is written into xEle,
        // so this overload must leave xEle on the new step.
        int idi = beginChan(iDneu, iDaltU);
        addParameter (name, myVec);
        return idi;
    }
    /// <summary>
    /// Ändern eines Vector3
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myVec">Übergebener Vector3</param>
    /// <param name="myIdScript">iDScript des Änderungscontainers</param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, Vector3 myVec, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(name, myVec);
        return idi;
    }

    /// <summary>
    /// Hinzufügen eines Vector3
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myVec">Übergebender Vector3</param>
    /// <returns></returns>
    public int addParameter (string name, Vector3 myVec)
    {
        // Every parameter element takes the next ID from the same counter as the steps, which
        // keeps IDs unique within document iWP.
        iD[iWP]++;
        // Components are separated by " , " and the value ends with ";". ToString uses the current
        // culture, so on a system that uses a decimal comma, 1.5 is written as "1,5". The reading
        // side has to split with the same culture.
        xEle.Add(new XElement(name,
                myVec.x.ToString() + " , " + myVec.y.ToString() + " , " + myVec.z.ToString() + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung eines Quaternion
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="quat">Übergebener Quaternion</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, Quaternion quat, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(name, quat);
        return idi;
    }

    /// <summary>
    /// Änderung eines Quaternion
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="quat">Übergebener Quaternion</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, Quaternion quat, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(name, quat);
        return idi;
    }

    /// <summary>
    /// Hinzufügen eines Quaternion
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="quat">Übergebener Quaternion</param>
    /// <returns></returns>
    public int addParameter(string name, Quaternion quat)
    {
        iD[iWP]++;
        // The value stores w, x, y, z first and then, after "E:", the Euler angles for reference.
        // Rotation (0,0,0,1) gives "1 , 0 , 0 , 0; E: 0, 0, 0;".
        xEle.Add(new XElement(name,
                quat.w.ToString() + " , " + quat.x.ToString() + " , " + quat.y.ToString() + " , " + quat.z.ToString() + "; E: " +
                                    quat.eulerAngles.x.ToString() + ", " + quat.eulerAngles.y.ToString() + ", " + quat.eulerAngles.z.ToString() + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung eines Floats
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myFloat">Übergebener Float</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, float myFloat, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(name, myFloat);
        return idi;
    }

    /// <summary>
    /// Änderung eines Floats
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myFloat">Übergebener Float</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter (string name, float myFloat, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter (name, myFloat);
        return idi;
    }

    /// <summary>
    /// Hinzufügen eines Floats
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myFloat">Übergebener Float</param>
    /// <returns></returns>
    public int addParameter(string name, float myFloat)
    {
        iD[iWP]++;
        xEle.Add(new XElement(name,
                myFloat.ToString() + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung eines Int
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myInt">Übergebener Int</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, int myInt, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(name, myInt);
        return idi;
    }

    /// <summary>
    /// Änderung eines Int
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myInt">Übergebener Int</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, int myInt, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(name, myInt);
        return idi;
    }

    /// <summary>
    /// Hinzufügen eines Ints
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myInt">Übergebener Int</param>
    /// <returns></returns>
    public int addParameter(string name, int myInt)
    {
        iD[iWP]++;
        xEle.Add(new XElement(name,
                myInt.ToString() + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung eines Boolean
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myBool">Übergebener Boolean</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, bool myBool, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(name, myBool);
        return idi;
    }

    /// <summary>
    /// Änderung eines Boolean
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myBool">Übergebener Boolean</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns>ID des Änderungscontainers</returns>
    public int changeParameter(string name, bool myBool, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(name, myBool);
        return idi;
    }

    /// <summary>
    /// Hinzufügen eines Booleans
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myBool">Übergebener Boolean</param>
    /// <returns></returns>
    public int addParameter(string name, bool myBool)
    {
        iD[iWP]++;
        xEle.Add(new XElement(name,
                myBool.ToString() + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung eines String
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myString">Übergebener string</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, string myString, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(name, myString);
        return idi;
    }

    /// <summary>
    /// Änderung eines String
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myString">Übergebener string</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(string name, string myString, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(name, myString);
        return idi;
    }

    /// <summary>
    /// Hinzufügen eines Strings
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myString">Übergebener string</param>
    /// <returns></returns>
    public int addParameter(string name, string myString)
    {
        iD[iWP]++;
        xEle.Add(new XElement(name,
                myString + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung der zuletzt manipulierten Wand
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myWandart">Übergebener Wandart</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, Wand.wandart myWandart, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(name, myWandart);
        return idi;
    }

    /// <summary>
    /// Änderung der zuletzt manipulierten Wand
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myWandart">Übergebener Wandart</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(string name, Wand.wandart myWandart, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(name, myWandart);
        return idi;
    }

    /// <summary>
    /// Hinzufügen der zuletzt manipulierten Wand
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myWandart">Übergebener Wandart</param>
    /// <returns></returns>
    public int addParameter(string name, Wand.wandart myWandart)
    {
        iD[iWP]++;
        xEle.Add(new XElement(name,
                myWandart.ToString() + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung des zuletzt manipulierten Textures (Bodentextur)
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myMat">Übergebener Materialtyp</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(string name, matTyp myMat, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(name, myMat);
        return idi;
    }

    /// <summary>
    /// Änderung des zuletzt manipulierten Textures (Bodentextur)
    /// </summary>
    /// <param name="name">Variablenname (immer so schreiben wie die übergebene Variable)</param>
    /// <param name="myMat">Übergebener Materialtyp</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(string name, matTyp myMat, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(name, myMat);
        return idi;
    }

    /// <summary>
    /// Änderung der zuletzt manipulierten Textures (Bodentextur)
    /// </summary>
    /// <param name="myMat">Übergebener Materialtyp</param>
    /// <returns></returns>
    public int addParameter(string name,matTyp myMat)
    {
        iD[iWP]++;
        xEle.Add(new XElement(name,
                myMat.ToString() + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Stores a rail direction enum by its name. There is no matching changeParameter, so a step
    /// has to be open already.
    /// </summary>
    public int addParameter(string name, RasterObjekte.schieneRichtung myRichtung)
    {
        iD[iWP]++;
        xEle.Add(new XElement(name,
                myRichtung.ToString() + ";",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung einer Farbe
    /// </summary>
    /// <param name="myColor">Übergebene Farbe</param>
    /// <returns></returns>
    public int addParameter(Color myColor)
    {
        iD[iWP]++;
        // The element name is always "Color", so at most one color fits cleanly into each step.
        // The value ends with "; " including a trailing space, unlike the other parameters.
        xEle.Add(new XElement("Color",
                myColor.r.ToString() + " , " + myColor.g.ToString() + " , " +    myColor.b.ToString() + " , " + myColor.a.ToString() + "; ",
                new XAttribute("ID", iD[iWP])
        ));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung einer Farbe
    /// </summary>
    /// <param name="myColor">Übergebene Farbe</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(Color myColor, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(myColor);
        return idi;
    }

    /// <summary>
    /// Änderung einer Farbe
    /// </summary>
    /// <param name="myColor">Übergebene Farbe</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(Color myColor, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(myColor);
        return idi;
    }

    /// <summary>
    /// Änderung StModus
    /// </summary>
    /// <param name="StModus">StModus</param>
    /// <returns></returns>
    public int addParameter(Lampe.StModus StModus)
    {
        iD[iWP]++;
        // The enum overloads with a fixed element name ("StModus", "myStatus", "KGModus",
        // "KugelFarbe", "BombenTyp") ignore the field name and store the enum member name.
        xEle.Add(new XElement("StModus",
                StModus.ToString() + ";",
                new XAttribute("ID", iD[iWP])));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung myStatus
    /// </summary>
    /// <param name="myStatus">Signalstatus</param>
    /// <returns></returns>
    public int addParameter(enumSig myStatus)
    {
        iD[iWP]++;
        // Both signal and switch status write an element named "myStatus". The element name alone
        // does not tell the two apart; only the step's Type does.
        xEle.Add(new XElement("myStatus",
                myStatus.ToString() + ";",
                new XAttribute("ID", iD[iWP])));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung myStatus
    /// </summary>
    /// <param name="myStatus">Signalstatus</param>
    /// <returns></returns>
    public int addParameter(statusWeiche myStatus)
    {
        iD[iWP]++;
        xEle.Add(new XElement("myStatus",
                myStatus.ToString() + ";",
                new XAttribute("ID", iD[iWP])));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung KGModus
    /// </summary>
    /// <param name="KGModus">Kugelgeneratormodus</param>
    /// <returns></returns>
    public int addParameter(Kugelgenerator.KGModus KGModus)
    {
        iD[iWP]++;
        xEle.Add(new XElement("KGModus",
                KGModus.ToString() + ";",
                new XAttribute("ID", iD[iWP])));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung KugelFarbe
    /// </summary>
    /// <param name="KugelFarbe">Kugelfarbe</param>
    /// <returns></returns>
    public int addParameter(Kugelgenerator.KugelFarbe KugelFarbe)
    {
        iD[iWP]++;
        xEle.Add(new XElement("KugelFarbe",
                KugelFarbe.ToString() + ";",
                new XAttribute("ID", iD[iWP])));
        return iD[iWP];
    }

    /// <summary>
    /// Änderung des Bombentyps
    /// </summary>
    /// <param name="BombenTyp">Bombentyp</param>
    /// <returns></returns>
    public int addParameter(bombenTyp BombenTyp)
    {
        iD[iWP]++;
        xEle.Add(new XElement("BombenTyp",
                BombenTyp.ToString() + ";",
                new XAttribute("ID", iD[iWP])));
        return iD[iWP];
    }

    /// <summary>
    /// Schreiben Kopierschritt
    /// </summary>
    /// <param name="mySchritt">Kopierschritt der Etage</param>
    /// <returns></returns>
    public int addParameter(Etage.kopierschrittEtage mySchritt)
    {
        // The copy step needs the floor element and a current step. int.MinValue marks the
        // failure, and in that case no ID is used up.
        if (mySchritt == null || xEleEtage == null || xEle == null)
        {
            return int.MinValue;
        }
        iD[iWP]++;
        // The same ID is written into two places, the floor element and the current step, so both
        // copies refer to the same copy step.
        xEleEtage.Add(new XElement("KopSchrEtage",
            mySchritt.schrittnummer.ToString() + ";" + mySchritt.iDalt.ToString () + ";",
                new XAttribute("ID", iD[iWP])));
        xEle.Add(new XElement("KopSchrEtage",
            mySchritt.schrittnummer.ToString() + ";" + mySchritt.iDalt.ToString () + ";",
            new XAttribute("ID", iD[iWP])));
        return iD[iWP];
    }


    /// <summary>
    /// Änderung von StModus
    /// </summary>
    /// <param name="StModus">StModus</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(Lampe.StModus StModus, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(StModus);
        return idi;
    }

    /// <summary>
    /// Änderung von StModus
    /// </summary>
    /// <param name="StModus">StModus</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(Lampe.StModus StModus, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(StModus);
        return idi;
    }

    /// <summary>
    /// Änderung von KGModus
    /// </summary>
    /// <param name="KGModus">Kugelgeneratormodus</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(Kugelgenerator.KGModus KGModus, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(KGModus);
        return idi;
    }

    /// <summary>
    /// Änderung von KGModus
    /// </summary>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(Kugelgenerator.KGModus KGModus, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(KGModus);
        return idi;
    }

    /// <summary>
    /// Änderung von Kugelfarbe
    /// </summary>
    /// <param name="KugelFarbe">Kugelfarbe</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(Kugelgenerator.KugelFarbe KugelFarbe, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(KugelFarbe);
        return idi;
    }

    /// <summary>
    /// Änderung von Kugelfarbe
    /// </summary>
    /// <param name="KugelFarbe">Kugelfarbe</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(Kugelgenerator.KugelFarbe KugelFarbe, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(KugelFarbe);
        return idi;
    }

    /// <summary>
    /// Änderung von myStatus
    /// </summary>
    /// <param name="myStatus">Signalstatus</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(enumSig myStatus, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(myStatus);
        return idi;
    }

    /// <summary>
    /// Änderung von myStatus
    /// </summary>
    /// <param name="myStatus">Signalstatus</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(enumSig myStatus, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(myStatus);
        return idi;
    }
    
    /// <summary>
    /// Änderung von myStatus
    /// </summary>
    /// <param name="myStatus">Signalstatus</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(statusWeiche myStatus, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(myStatus);
        return idi;
    }

    /// <summary>
    /// Änderung von myStatus
    /// </summary>
    /// <param name="myStatus">Signalstatus</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(statusWeiche myStatus, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(myStatus);
        return idi;
    }

    /// <summary>
    /// Änderung von bombenTyp
    /// </summary>
    /// <param name="myBombenTyp">Bombentyp</param>
    /// <param name="iDneu"></param>
    /// <param name="iDaltU"></param>
    /// <returns></returns>
    public int changeParameter(bombenTyp myBombenTyp, int iDneu, int iDaltU)
    {
        int idi = beginChan(iDneu, iDaltU);
        addParameter(myBombenTyp);
        return idi;
    }

    /// <summary>
    /// Änderung von bombenTyp
    /// </summary>
    /// <param name="myBombenTyp">Bombentyp</param>
    /// <param name="myIdScript">ididScript-Container des Änderungscontainers</param>
    /// <param name="iDaltU">Gameobject-ID im Skript, das das Objekt des alten Änderungscontainers in der Liste behält</param>
    /// <returns></returns>
    public int changeParameter(bombenTyp myBombenTyp, iDscript myIdScript, int iDaltU)
    {
        int idi = beginChan(myIdScript, iDaltU);
        addParameter(myBombenTyp);
        return idi;
    }

    /// <summary>
    /// Hinzufügen eines Attributes
    /// </summary>
    /// <param name="name">Name des Attributes</param>
    /// <param name="iD">Wert des Attributes</param>
    public void addAttribute (string name, int iD)
    {
        // The attribute is added to the current step. Adding an attribute with the same name twice
        // throws in LINQ to XML.
        xEle.Add(new XAttribute(name, iD.ToString()));
    }
    // Methods   chan

    /// <summary>
    /// Setzt den xBasis-Wert auf den letzten Basisschritt (Level0)
    /// </summary>
    public void setBasis()
    {
        // Body becomes the basis. xEle is reset so that no parameter ends up in the step written
        // last.
        xBasis = xdoc[iWP].Element("Batch").Element("Body");
        if (bKopRunning)
        {
            // During a copy run, xBasisX follows the new basis.
            xBasisX = xBasis;
        }
        xEle = null; //letztes Batch-Attribut löschen, falls Unterelement (Parameter) definiert wird 
    }

    /// <summary>
    /// Setzt den xBasis-Wert auf den letzten Basisschritt (Level0)
    /// </summary>
    public void setBasisC()
    {
        xBasis = xdoc[iWP].Element("Batch").Element("Body");
        if (bKopRunning)
        {
            xBasisX = xBasis;
        }
        // xBasisX is set in every case, so the condition above has no effect of its own here.
        xBasisX = xBasis;
    }

    /// <summary>
    /// Setzt den xBasis-Wert auf den übergebenen Basisschritt (Level0)
    /// </summary>
    /// <param name="iD">Basisschritt-ID</param>
    public void setBasis(int iD)
    {
        xBasis = xdoc[iWP].Element("Batch").Element("Body");
        // Every descendant must carry an ID attribute, otherwise Value throws.
        System.Collections.Generic.IEnumerable<XElement> xElea =
                    from el in xBasis.Descendants().Cast<XElement>()
                    where el.Attribute("ID").Value == iD.ToString()
                    select el;

        // The basis only moves when the ID matches exactly one element. If the ID is missing or
        // matches twice, the basis stays at Body.
        if (xElea.Count() == 1)
        {
            xBasis = xElea.First();
        }

        xEle = null; //letztes Batch-Attribut löschen, falls Unterelement (Parameter) definiert wird 
    }

    /// <summary>
    /// Setzt den xBasis-Wert auf den übergebenen Basisschritt (Level0)
    /// </summary>
    /// <param name="iD">Basisschritt-ID</param>
    public void setBasisC(int iD)
    {
        xBasis = xdoc[iWP].Element("Batch").Element("Body");
        System.Collections.Generic.IEnumerable<XElement> xElea =
                    from el in xBasis.Descendants().Cast<XElement>()
                    where el.Attribute("ID").Value == iD.ToString()
                    select el;

        if (xElea.Count() == 1)
        {
            xBasis = xElea.First();
        }
        xBasisX = xBasis;
    }
    /// <summary>
    /// Setzt den xBasis-Wert auf das angelegte Element in der letzten Basisschicht und setzt es zugleich in das Element, in das geschrieben wird
    /// </summary>
    /// <param name="iD">Letztes gespeichertes Elment im Basisschritt</param>
    public void setBasisSetEle(int iD)
    {
        xBasis = xdoc[iWP].Element("Batch").Element("Body");
        System.Collections.Generic.IEnumerable<XElement> xElea =
                    from el in xBasis.Descendants().Cast<XElement>()
                    where el.Attribute("ID").Value == iD.ToString()
                    select el;

        if (xElea.Count() == 1)
        {
            xBasis = xElea.First();
        }

        // Even when no element was found, xEle is set to Body, so later parameters are then
        // written directly under Body.
        xEle = xBasis;
    }

    /// <summary>
    /// Setzt den xBasis-Wert auf das zuletzt angelegte Element und setzt es zugleich in das Element, in das geschrieben wird
    /// </summary>
    public void setBasisSetEleEnde()
    {
        // This searches for the most recently assigned ID of the write document, which is the
        // element created last.
        xBasis = xdoc[iWP].Element("Batch").Element("Body");
        System.Collections.Generic.IEnumerable<XElement> xElea =
                    from el in xBasis.Descendants().Cast<XElement>()
                    where el.Attribute("ID").Value == iD[iWP].ToString()
                    select el;

        if (xElea.Count() == 1)
        {
            xBasis = xElea.First();
        }
        xBasisX = xBasis;
        xEle = xBasis;
    }

    /// <summary>
    /// Setzt den xBasis-Wert auf den Body und setzt ihn zugleich in das Element, in das geschrieben wird
    /// </summary>
    public void setBasisSetEle()
    {
        xBasis = xdoc[iWP].Element("Batch").Element("Body");
        xBasisX = xBasis;
        xEle = xBasis;
    }

    /// <summary>
    /// Setzt den xBasis-Wert auf den im System vorher festgelegten Schritt
    /// </summary>
    public void setBasisR()
    {
        setBasisR(iDaltStep);
    }

    /// <summary>
    /// Setzt den xBasis-Wert auf den übergebenen Schritt
    /// </summary>
    /// <param name="iD">Übergebener Schritt</param>
    public void setBasisR(int iD)
    {
        // Unlike setBasis, this reads from document iRP rather than the write document iWP, and
        // changes xBasisR only.
        xBasisR = xdoc[iRP].Element("Batch").Element("Body");
        System.Collections.Generic.IEnumerable<XElement> xElea =
                    from el in xBasisR.Descendants().Cast<XElement>()
                    where el.Attribute("ID").Value == iD.ToString()
                    select el;

        if (xElea.Count() == 1)
        {
            xBasisR = xElea.First();
        }
        // During a copy run, xBasisX stays on the write side and is not moved to the read
        // document.
        if (!bKopRunning)
        {
            xBasisX = xBasisR;
        }
    }

    /// <summary>
    /// Setzt den xBasis-Wert auf den ersten Schritt
    /// </summary>
    public void setBasisRBody()
    {
        xBasisR = xdoc[iRP].Element("Batch").Element("Body");
    }

    /// <summary>
    /// Verknüpft den Malvorgang mit dem Batch-System und zeichnet diese in die Datei
    /// </summary>
    /// <param name="myGame">Gameobjekt mit dem verknüpft wird</param>
    /// <param name="myMat">Materialtyp (zumeist Bodentextur)</param>
    /// <param name="batch">wenn <b>true</b> wird Änderung im Änderungsmechanismus angewendet</param>
    /// <returns></returns>
    public bool bMalen(GameObject myGame, matTyp myMat, bool batch)
    {
        // The current value of the bChan field decides how the four-argument overload is called.
        return bMalen(myGame, myMat, bChan, batch);
    }
}
