/*
 * Builds and edits an XML log of build steps, one document per index iWP, where every Step and
 * child element takes a fresh ID from the counter iD[iWP]. New steps are always appended under the
 * cursor xBasis, and the step just written is kept in xEle. beginStepAllg, beginMod and deleteMod
 * add steps; endStep moves the cursor back out of a group; deleteStep marks a step and its IDchan
 * chain "del" and appends a Del record. Level counters iNumStep, iNumSubStep and iNumBasic only
 * ever rise here, so level numbers keep counting across the whole document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using UnityEngine;
using UnityEngine.UI;

using RasterObjekte;

public partial class Batch : MonoBehaviour
{
	/// <summary>
	/// Appends a Step whose text is a newline, tabs and name followed by ';'. MArt is "non" when
	/// bNon is set, whatever bChan says; otherwise it is "neu" without bChan and "chan" with it.
	/// Tabs are one plus one per ancestor beyond the first: with xBasis at Body under Batch the
	/// count is 1, giving "\t", and inside a group under Body it is "\t\t". Returns the new ID.
	/// </summary>
	private int beginStepAllg(string name, int level, string type, bool bChan, bool bNon)
	{
		if (myButtonReset !=null)
			myButtonReset.interactable=true;
		
		indentString="\t";
		
		for (int i=0; i<xBasis.Ancestors ().Count()-1;i++)
		{
			indentString+="\t";
		}
		iD[iWP]++;
		if (bNon)
		{
			xBasis.Add (new XElement ("Step",
			                          "\n"+indentString+name+";",
			                          new XAttribute ("ID", iD[iWP].ToString ()),
			                          new XAttribute ("Type", type),
									  new XAttribute ("MArt", "non"),
			                          new XAttribute ("Status", "active")
			                          )
			            );
			
		}
		else if (!bChan)
		{
			xBasis.Add (new XElement ("Step",
			                          "\n"+indentString+name+";",
			                          new XAttribute ("ID", iD[iWP].ToString ()),
			                          new XAttribute ("Type", type),
									  new XAttribute ("MArt", "neu"),
			                          new XAttribute ("Status", "active")
			                          )
			            );
			
		}
		else
		{
			xBasis.Add (new XElement ("Step",
			                          "\n"+indentString+name+";",
			                          new XAttribute ("ID", iD[iWP].ToString ()),
			                          new XAttribute ("Type", type),
									  	  new XAttribute ("MArt", "chan"),
			                          new XAttribute ("Status", "active")
			                          )
				            
			            );
		}
		{
			// Finds the new element again by its ID among xBasis's direct children; this relies on
			// IDs being unique there, and First throws if nothing matches.
			IEnumerable<XElement> rec = from el in xBasis.Elements()
				where el.Attribute ("ID").Value == iD[iWP].ToString ()
					select el;
			
			xEle = rec.First ();
		}

		// A bad level is logged and the ID is returned at once, so the step stays in the tree
		// without a level attribute, no group descent happens and iDFirstCopy is not set.
		if (level < 1 || level > 3)
		{
			Debug.LogError ("Schrittaufruf mit falschem Level in Batch-Datei");
			return iD[iWP];
		}

		// supStep holds the current count of the level above. After two level-1 steps, a level-2
		// step gets supStep "2" and its Level2 value from the document-wide sub-step counter.
		switch (level)
		{
			case 1:
			{
				iNumStep[iWP]++;
				xEle.Add (new XAttribute ("Level1", iNumStep[iWP].ToString ()));
				break;
			}
			case 2:
			{
				iNumSubStep[iWP]++;
				xEle.Add (new XAttribute ("Level2", iNumSubStep[iWP].ToString ()));
				xEle.Add (new XAttribute ("supStep", iNumStep[iWP].ToString ()));
					
				break;
			}
			case 3:
			{
				iNumBasic[iWP]++;
				xEle.Add (new XAttribute ("Level3", iNumBasic[iWP].ToString ()));
				xEle.Add (new XAttribute ("supStep", iNumSubStep[iWP].ToString ()));
				break;
			}
		}
		
		// A "Gruppe" step becomes the new cursor, so later steps nest inside it until endStep is
		// called with its ID.
		if (type=="Gruppe")
			xBasis =xEle;
		
		// Only the first step created while iDFirstCopy is negative sets it.
		if (iDFirstCopy<0)
			iDFirstCopy=iD[iWP];

		return iD[iWP];
	}

	/// <summary>
	/// Stores the element with IdNeu in xEleEtage (null unless exactly one match). The cursor is
	/// then moved with setBasisR or setBasisC to record the old base in xEleEtageAlt, and
	/// afterwards the saved xBasis is written back: to xBasisR in the first case, to xBasis and
	/// xBasisX in the second.
	/// </summary>
	public void SetxEleEtage(bool bNeu, int IdU, int IdNeu)
	{		
		xEleEtage = getEleNeu (IdNeu);

		XElement saveXBasis;
		if (!bNeu)
		{
			saveXBasis=xBasis;
			this.setBasisR (IdU);
			this.xEleEtageAlt = xBasisR;
			xBasisR = saveXBasis;
		}
		else
		{
			saveXBasis=xBasis;
			this.setBasisC (IdU);
			xEleEtageAlt = xBasis;
			xBasis = saveXBasis;
			xBasisX = saveXBasis;
		}
	}
	
	/// <summary>
	/// Searches every descendant of Body that has an ID attribute and returns null for zero or
	/// several matches.
	/// </summary>
	private XElement getEleNeu(int IdNeu)
	{
		XElement xdo =xdoc [iWP].Element ("Batch").Element ("Body");
		IEnumerable<XElement> rec = null;
		
		rec =from eluu in xdo.Descendants()
			where ((eluu).Attribute("ID") !=null) && eluu.Attribute ("ID").Value == IdNeu.ToString ()
			select eluu;
		
		if (rec == null || rec.Count () != 1)
		{
			return null;
		}
		
		return rec.ElementAt (0);
	}
	/// <summary>
	/// Works like SetxEleEtage, but takes the step last written (xEle) as the element, so it must
	/// follow the call that created that step.
	/// </summary>
	public void SetxEleEtageOri(bool bNeu, int IdU)
	{		
		
		xEleEtageOri= xEle;
		
		XElement saveXBasis;
		if (!bNeu)
		{
			saveXBasis=xBasis;
			this.setBasisR (IdU);
			this.xEleEtageOriAlt = xBasisR;
			xBasisR = saveXBasis;
		}
		else
		{
			saveXBasis=xBasis;
			this.setBasisC (IdU);
			xEleEtageOriAlt = xBasis;
			xBasis = saveXBasis;
			xBasisX = saveXBasis;
		}
	}
	
	/// <summary>
	/// Restarts from Body and sets the cursor to the parent of the element with this ID; closing a
	/// group this way returns to the element that holds it. First throws when the ID is absent.
	/// </summary>
	public void endStep(int iDent)
	{
		xBasis =xdoc [iWP].Element ("Batch").Element ("Body");
		IEnumerable<XElement> rec = from el in xBasis.Descendants()
				where el.Attribute ("ID").Value == iDent.ToString ()
				select el;
			
		xBasis = rec.First ().Parent;
		
		

	}


	/// <summary>
	/// An ID of 0 is ignored. Otherwise the step and all its descendants are marked "del", any
	/// IDchan links are followed and marked the same way, and a Del record pointing to the original
	/// via IDdel is appended under the parent of the last element visited.
	/// </summary>
	public void deleteStep(int iDent, string myDelTyp = "")
	{
		if (iDent == 0)
			return;
		
		xBasis =xdoc [iWP].Element ("Batch").Element ("Body");
		{
			IEnumerable<XElement> rec = from el in xBasis.Descendants()
				where el.Attribute ("ID").Value == iDent.ToString ()
				select el;
			
			xBasis = rec.First ().Parent;
		
		
			XElement dbEntry;
			dbEntry = rec.First ();
			dbEntry.Attribute ("Status").Value = "del";
			// Entries with a Level2 attribute get a Level2 Del record; all others get a Level1
			// record.
			bool bMainStep = false;
			if (dbEntry.Attribute ("Level2")!=null)
				bMainStep = true;
			{
				IEnumerable<XElement> rec2 = from el in dbEntry.Descendants()
					select el;
				// The empty catch skips descendants without a Status attribute, so children such
				// as Pfad do not stop the marking.
				for (int i = 0; i < rec2.Count ();i++)
				{
					try
					{
						rec2.ElementAt (i).Attribute ("Status").Value = "del";
					}catch
					{
					}
				}
			
		
			
			
			}
			XElement chanEntry = dbEntry;
			int iDchan = 0;

			// A missing IDchan leaves 0 and ends the loop. Each linked ID is searched only under
			// the parent of the previous entry. Example: step 12 with IDchan="5" finds 5 there,
			// marks it, and then checks 5's own IDchan.
			do
			{
				iDchan = 0;
				try
				{
					iDchan=int.Parse (chanEntry.Attribute ("IDchan").Value);
				} catch
				{
				}
				if (iDchan != 0)
				{
					rec = from el in xBasis.Descendants()
						where el.Attribute ("ID").Value == iDchan.ToString ()
						select el;
					
					if (rec == null || rec.Count () == 0)
					{
						iDchan = 0;
						break;
					}
					xBasis = rec.First ().Parent;
					
					
					chanEntry = rec.First ();
					chanEntry.Attribute ("Status").Value = "del";
				IEnumerable<XElement> rec2 = from el in chanEntry.Descendants()
						select el;
					for (int i = 0; i < rec2.Count (); i++)
					{
						try
						{
							rec2.ElementAt (i).Attribute ("Status").Value = "del";
						} catch
						{
						}
					}
				
				}

			} while(iDchan != 0);
			

			iD[iWP]++;
			// The Del record's text is the deleted entry's text up to the first ';', including its
			// newline and tabs.
			string[] sTeile = dbEntry.Value.Split (';');
		    if (myDelTyp == "")
			{
				if (!bMainStep)
				{
					iNumStep[iWP]++;
					xBasis.Add (new XElement ("Step",
						sTeile [0],
						new XAttribute ("ID", iD[iWP].ToString ()),
						new XAttribute ("IDdel", dbEntry.Attribute ("ID").Value),
						new XAttribute ("Type", "Del"),
						new XAttribute ("Level1", iNumStep[iWP].ToString ()),
						new XAttribute ("Status", "del")
																				)
					            ); 
				}
				else
				{
					iNumSubStep[iWP]++;
					xBasis.Add (new XElement ("Step",
						sTeile [0],
						new XAttribute ("ID", iD[iWP].ToString ()),
						new XAttribute ("IDdel", dbEntry.Attribute ("ID").Value),
						new XAttribute ("Type", "Del"),
						new XAttribute ("Level2", iNumSubStep[iWP].ToString ()),
						new XAttribute ("Status", "del")
																				)
									); 
				}
			} else
			{
				// With a delete type, the DelTyp child takes ID iD+1, and the counter is advanced
				// again afterwards so that ID is not reused.
				if (!bMainStep)
				{
					iNumStep[iWP]++;
					xBasis.Add (new XElement ("Step",
						sTeile [0],
						new XAttribute ("ID", iD[iWP].ToString ()),
						new XAttribute ("IDdel", dbEntry.Attribute ("ID").Value),
						new XAttribute ("Type", "Del"),
						new XAttribute ("Level1", iNumStep[iWP].ToString ()),
						new XAttribute ("Status", "del"),
						new XElement ("DelTyp",
							myDelTyp + ";",
							new XAttribute ("ID", (iD[iWP] + 1).ToString ())
						)
																				)
					            ); 
				}
				else
				{
					iNumSubStep[iWP]++;
					
					xBasis.Add (new XElement ("Step",
						sTeile [0],
						new XAttribute ("ID", iD[iWP].ToString ()),
						new XAttribute ("IDdel", dbEntry.Attribute ("ID").Value),
						new XAttribute ("Type", "Del"),
						new XAttribute ("Level2", iNumSubStep[iWP].ToString ()),
						new XAttribute ("Status", "del"),
						new XElement ("DelTyp",
							myDelTyp + ";",
							new XAttribute ("ID", (iD[iWP] + 1).ToString ())
						)
																				)
					            ); 
				
				}
				iD[iWP]++;
				
				
			}
			// The Del record was appended last, so xEle now refers to it.
			xEle = xBasis.Elements ().Last ();
		}

	
	}

	/// <summary>
	/// Logs the removal of a game object as a "Dmo" step, Level2 when bSpChan is set and Level1
	/// otherwise. Each child added (IdBasis, Pfad, DelTyp, IdBPL) uses up a new ID.
	/// </summary>
	public void deleteMod(GameObject myGame, bool bSpChan = false, string myDelTyp = "", int myIdBPL = 0)
	{

		int myBasisT = getID (myGame);

		// beginChan runs only when the object's ID differs from the previous call. Otherwise the
		// earlier myBas2 is reused as the base, unless the object has no ID.
		if (myBasisT !=0 && myBasisT !=myBasisTAlt)
		{
			myBas2=beginChan (myBasisT, 0, 0, false, true);
			myBasisTAlt = myBasisT;
		}
		else if (myBasisT == 0)
		{
			myBas2 = 0;
			myBasisTAlt = 0;
		}
		if (myBas2 != 0)
		{
			setBasis (myBas2);
		} else { setBasis (); }
		
		// Unlike beginStepAllg, every ancestor up to the root counts: with xBasis at Body under
		// Batch the loop runs once, giving "\t\t".
		indentString="\t";
		XElement test=xBasis;
		while(test.Parent !=null)
		{
			indentString+="\t";
			test = test.Parent;
		}
		iD[iWP]++;
		if (!bSpChan)
		{
			iNumStep[iWP]++;
			xBasis.Add (new XElement ("Step",
				"\n"+indentString+myGame.name+";",
				new XAttribute ("ID", iD[iWP].ToString ()),
				new XAttribute ("Type", "Dmo"),
				new XAttribute ("Level1", iNumStep[iWP].ToString ()),
				new XAttribute ("Status", "del")
																		)
							); 
		}
		else
		{
			iNumSubStep[iWP]++;
			xBasis.Add (new XElement ("Step",
				"\n"+indentString+myGame.name+";",
				new XAttribute ("ID", iD[iWP].ToString ()),
				new XAttribute ("Type", "Dmo"),
				new XAttribute ("Level2", iNumSubStep[iWP].ToString ()),
				new XAttribute ("Status", "del")
																		)
						); 
			
		}
		{
			IEnumerable<XElement> rec = from el in xBasis.Elements ()
				where el.Attribute ("ID").Value == iD[iWP].ToString ()
					select el;
			
			xEle = rec.First ();
		
			// IDchan links this step to its base, so deleteStep's chain walk also reaches that
			// base.
			if (myBas2 !=0)
			{
			xEle.Add(new XAttribute("IDchan", myBas2.ToString()));
				iD[iWP]++;
				xEle.Add (new XElement ("IdBasis", myBas2.ToString(),new XAttribute ("ID", iD[iWP].ToString ())));
			}
		}
		
		string pathAlt = getPfadname (myGame);
		iD[iWP]++;
		xEle.Add (new XElement ("Pfad", pathAlt,
			new XAttribute ("ID", iD[iWP].ToString ())
																));

		if (myDelTyp != "")
		{
			iD[iWP]++;
			xEle.Add (new XElement ("DelTyp", myDelTyp,
				new XAttribute ("ID", iD[iWP].ToString ())
																	));

		}
			
		if (myIdBPL != 0)
		{
			iD[iWP]++;
			xEle.Add (new XElement ("IdBPL", myIdBPL,
				new XAttribute ("ID", iD[iWP].ToString ())
																	));
				
		}

	}

	/// <summary>
	/// The overloads pass "" for pathAlt and 0 for the old ID and the base ID when not given;
	/// beginModAlg uses idAllgemein as the base.
	/// </summary>
	public int beginMod(GameObject myGame, int level, string type)
	{
		return this.beginMod (myGame, level, type, "", 0, 0);
	}


	public int beginMod(GameObject myGame, int level, string type, int iDalt)
	{
		return this.beginMod (myGame, level, type, "", iDalt, 0);
	}
    public int beginMod(GameObject myGame, int level, string type, string pathAlt)
    {
        return this.beginMod (myGame, level, type, pathAlt, 0, 0);
	}

	public int beginModAlg(GameObject myGame, int level, string type)
	{
		return this.beginMod (myGame, level, type, "", 0, this.idAllgemein);
	}

	/// <summary>
	/// Appends a "mod" step under a base element. The base ID comes from idAlg when it is nonzero,
	/// then from getIDG, and then from the first sibling Bauplatte flagged isFirst. When none of
	/// these is above 0 it returns -1, after the ID has already been counted and passed to
	/// storeIDscript.
	/// </summary>
	public int beginMod(GameObject myGame, int level, string type, string pathAlt, int iDaltMod, int idAlg)
	{
		if (myButtonReset !=null)
			myButtonReset.interactable=true;

		iD[iWP]++;
		if (iDaltMod == 0)
			storeIDscript (myGame, iD[iWP], iD[iWP]);
		else
			storeIDscript (myGame, iD[iWP], iDaltMod);

		
		int idA = 0;
		if (idAlg != 0)
			idA = idAlg;
		else
		{
			idA = getIDG (myGame);
			
			if (idA == 0)
			{
				Transform gu = myGame.transform.parent;
				for (var i = 0; i < gu.childCount; i++)
				{
					Bauplatte bo = gu.GetChild (i).GetComponent<Bauplatte> ();
					if (bo == null)
						continue;
					if (bo.isFirst)
					{
						idA = bo.GetComponent<iDscript> ().iD;
						break;
					}
				}
			}
			if (idA <= 0)
				return - 1;
		
		}

		setBasis (idA);
		// A base already marked "mod" keeps that status; any other status is set to "chan".
		if (xBasis.Attribute ("Status").Value != "mod")
		{
			xBasis.Attribute ("Status").Value = "chan";
		}

		indentString="\t";
		XElement test=xBasis;
		for (var i = 0; i < test.Ancestors ().Count ()-1; i++)
		{
			indentString += "\t";
		}
		
		
		
		
		// IDchan holds the base ID, so deleting this step later also marks the base "del" through
		// deleteStep's loop.
		xBasis.Add (new XElement ("Step",
			"\n"+indentString+myGame.name+";",
			new XAttribute ("ID", iD[iWP].ToString ()),
			new XAttribute ("Type", type),
			new XAttribute ("MArt", "mod"),
			new XAttribute ("Status", "mod"),
			new XAttribute ("IDchan", idA)
																)
					); 

  IEnumerable<XElement> rec = from el in xBasis.Elements()
                              where el.Attribute("ID").Value == iD[iWP].ToString()
                              select el;

  xEle = rec.First();

  // On a bad level the ID is returned before the Pfad and IdBasis parameters are added.
  if (level < 1 || level > 3)
  {
    Debug.LogError("Schrittaufruf mit falschem Level in Batch-Datei");
    return iD[iWP];
  }

  int ret = iD[iWP];

  switch (level)
    {
      case 1:
        {
          iNumStep[iWP]++;
          xEle.Add(new XAttribute("Level1", iNumStep[iWP].ToString()));
          break;
        }
      case 2:
        {
          iNumSubStep[iWP]++;
          xEle.Add(new XAttribute("Level2", iNumSubStep[iWP].ToString()));
          xEle.Add(new XAttribute("supStep", iNumStep[iWP].ToString()));

          break;
        }
      case 3:
        {
          iNumBasic[iWP]++;
          xEle.Add(new XAttribute("Level3", iNumBasic[iWP].ToString()));
          xEle.Add(new XAttribute("supStep", iNumSubStep[iWP].ToString()));
          break;
        }
    }
	// An explicit pathAlt is used as given; otherwise the path is computed from the object.
	if (pathAlt == "")
	{
   addParameter("Pfad", getPfadname (myGame));
	}
	else
	{
	addParameter("Pfad", pathAlt);
	}

  addParameter ("IdBasis", idA);

		return ret;
	}
	
	/// <summary>
	/// Uses iDChanAlt as the search ID as well and passes true, false to the full overload;
	/// deleteMod calls that overload with the flags false, true.
	/// </summary>
	public int beginChan(int iDChanNeu, int iDChanAlt)
	{
		return this.beginChan (iDChanNeu, iDChanAlt, iDChanAlt, true, false);
	}
	
	public int beginChan(int iDChanNeu, int iDChanAlt, int iDAltSuch)
	{
		return this.beginChan (iDChanNeu, iDChanAlt, iDAltSuch, false, false);
	}

	/// <summary>
	/// Takes the new and old IDs from the iDscript and searches with iDChanAlt.
	/// </summary>
	public int beginChan(iDscript myIdScript, int iDChanAlt)
	{
		   return this.beginChan (myIdScript.iD, myIdScript.iDalt, iDChanAlt, true,false);
	}
}
