/*
 * Reads typed settings out of the XML steps of a batch document, rewrites stored object paths
 * against ID-based paths, walks sub-steps, saves and reloads the document, and replays or copies
 * recorded steps. Each settings reader takes the first ';'-separated field of one named child
 * element and falls back to a fixed default on any failure. Saving writes xdoc[iWP] either to disk
 * or through web requests. Loading flips iWP, keeps it in PlayerPrefs and reloads a scene. The
 * replay and copy coroutines advance frame by frame on shared flags such as bStepRunning,
 * bSubStepRunning, bEndOfChange2 and bAbbruchVonUnten, with frame counters as emergency exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class Batch : MonoBehaviour
{
	/// <summary>
	/// Looks up the child of xBasisX named by the argument and parses its first ';' field as a
	/// Wand.wandart name. For example, a value "A;B" parses "A". An unknown name, a missing element
	/// or a null xBasisX ends in the catch and gives undefined.
	/// </summary>
	public Wand.wandart getParameterWandart(string name)
	{
		try
		{
			XElement xElement = xBasisX.Element(name);
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (Wand.wandart)Enum.Parse(typeof(Wand.wandart), array[0]);
			}
			return Wand.wandart.undefined;
		}
		catch
		{
			return Wand.wandart.undefined;
		}
	}

	public Color getParameterColor()
	{
		return getParameterColor(xBasisX);
	}

	/// <summary>
	/// The first ';' field of "Color" holds four comma-separated floats in RGBA order, so
	/// "1,0,0,1;x" gives opaque red. float.Parse follows the current culture. Fewer than four
	/// numbers, or any unparsable one, throws and yields cyan, which is also the result when the
	/// element is absent.
	/// </summary>
	public Color getParameterColor(XElement myEle)
	{
		try
		{
			XElement xElement = myEle.Element("Color");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';')[0].Split(',');
				Color result = new Vector4(float.Parse(array[0]), float.Parse(array[1]), float.Parse(array[2]), float.Parse(array[3]));
				return result;
			}
			return Color.cyan;
		}
		catch
		{
			return Color.cyan;
		}
	}

	public Lampe.StModus getParameterModusLampe()
	{
		return getParameterModusLampe(xBasisX);
	}

	/// <summary>
	/// Same pattern as the other enum readers: the first ';' field of "StModus" is parsed by name,
	/// and none is returned when the element is absent or parsing throws.
	/// </summary>
	public Lampe.StModus getParameterModusLampe(XElement myEle)
	{
		try
		{
			XElement xElement = myEle.Element("StModus");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (Lampe.StModus)Enum.Parse(typeof(Lampe.StModus), array[0]);
			}
			return Lampe.StModus.none;
		}
		catch
		{
			return Lampe.StModus.none;
		}
	}

	public Kugelgenerator.KGModus getParameterModusKugelgenerator()
	{
		return getParameterModusKugelgenerator(xBasisX);
	}

	/// <summary>
	/// Reads "KGModus" the same way, with none as the fallback for a missing element or an unknown
	/// name.
	/// </summary>
	public Kugelgenerator.KGModus getParameterModusKugelgenerator(XElement myEle)
	{
		try
		{
			XElement xElement = myEle.Element("KGModus");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (Kugelgenerator.KGModus)Enum.Parse(typeof(Kugelgenerator.KGModus), array[0]);
			}
			return Kugelgenerator.KGModus.none;
		}
		catch
		{
			return Kugelgenerator.KGModus.none;
		}
	}

	public enumSig getParameterStatusSignal()
	{
		return getParameterStatusSignal(xBasisX);
	}

	/// <summary>
	/// The "myStatus" element is read here as a signal status. getParameterStatusWeiche reads the
	/// same element name as a switch status, so the caller decides which enum the stored text
	/// belongs to.
	/// </summary>
	public enumSig getParameterStatusSignal(XElement myEle)
	{
		try
		{
			XElement xElement = myEle.Element("myStatus");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (enumSig)Enum.Parse(typeof(enumSig), array[0]);
			}
			return enumSig.none;
		}
		catch
		{
			return enumSig.none;
		}
	}

	public statusWeiche getParameterStatusWeiche()
	{
		return getParameterStatusWeiche(xBasisX);
	}

	/// <summary>
	/// Parses the first ';' field of "myStatus" as statusWeiche, returning none when the element is
	/// missing or the text names no member.
	/// </summary>
	public statusWeiche getParameterStatusWeiche(XElement myEle)
	{
		try
		{
			XElement xElement = myEle.Element("myStatus");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (statusWeiche)Enum.Parse(typeof(statusWeiche), array[0]);
			}
			return statusWeiche.none;
		}
		catch
		{
			return statusWeiche.none;
		}
	}

	public Kugelgenerator.KugelFarbe getParameterFarbeKugel()
	{
		return getParameterFarbeKugel(xBasisX);
	}

	/// <summary>
	/// Parses the first ';' field of "KugelFarbe", with none as the fallback.
	/// </summary>
	public Kugelgenerator.KugelFarbe getParameterFarbeKugel(XElement myEle)
	{
		try
		{
			XElement xElement = myEle.Element("KugelFarbe");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (Kugelgenerator.KugelFarbe)Enum.Parse(typeof(Kugelgenerator.KugelFarbe), array[0]);
			}
			return Kugelgenerator.KugelFarbe.none;
		}
		catch
		{
			return Kugelgenerator.KugelFarbe.none;
		}
	}

	public bombenTyp getParameterBombenTyp()
	{
		return getParameterBombenTyp(xBasisX);
	}

	/// <summary>
	/// Parses the first ';' field of "BombenTyp", with none as the fallback.
	/// </summary>
	public bombenTyp getParameterBombenTyp(XElement myEle)
	{
		try
		{
			XElement xElement = myEle.Element("BombenTyp");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (bombenTyp)Enum.Parse(typeof(bombenTyp), array[0]);
			}
			return bombenTyp.none;
		}
		catch
		{
			return bombenTyp.none;
		}
	}

	public matTyp getParameterMaterial()
	{
		return getParameterMaterial(xBasisX);
	}

	/// <summary>
	/// Parses the first ';' field of "Material" as matTyp, with none as the fallback.
	/// </summary>
	public matTyp getParameterMaterial(XElement myEle)
	{
		try
		{
			XElement xElement = myEle.Element("Material");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (matTyp)Enum.Parse(typeof(matTyp), array[0]);
			}
			return matTyp.none;
		}
		catch
		{
			return matTyp.none;
		}
	}

	/// <summary>
	/// Unlike the readers above, this one has no overload taking an element and always reads from
	/// xBasisX.
	/// </summary>
	public RasterObjekte.schieneRichtung getParameterSchieneRichtung()
	{
		try
		{
			XElement xElement = xBasisX.Element("SchieneRichtung");
			if (xElement != null)
			{
				string[] array = xElement.Value.Split(';');
				return (RasterObjekte.schieneRichtung)Enum.Parse(typeof(RasterObjekte.schieneRichtung), array[0]);
			}
			return RasterObjekte.schieneRichtung.none;
		}
		catch
		{
			return RasterObjekte.schieneRichtung.none;
		}
	}

	/// <summary>
	/// Maps a copy-step number to a floor value stored in "KopSchrEtage" entries of the form
	/// "step;floor", so "3;7" returns 7 for step 3. int.MinValue means no match, and it is also
	/// returned when xEleEtageAlt is null. Parse errors are not caught here.
	/// </summary>
	public int getParameterKopierschrittEtage(int numKopierSchritt)
	{
		if (xEleEtageAlt == null)
		{
			return int.MinValue;
		}
		if (!myInaktivScript.getTestfunktionenEin())
		{
			// With test functions off, only the direct children of xEleEtageAlt are searched, and
			// the first matching step number wins.
			for (int i = 0; i < xEleEtageAlt.Elements().Count(); i++)
			{
				XElement xElement = xEleEtageAlt.Elements().ElementAt(i);
				if (xElement.Name == "KopSchrEtage")
				{
					string[] array = xElement.Value.Split(';');
					int num = int.Parse(array[0]);
					if (numKopierSchritt == num)
					{
						return int.Parse(array[1]);
					}
				}
			}
		}
		else
		{
			// With test functions on, the search covers every descendant of the Body of xdoc[iRP]
			// instead, although a null xEleEtageAlt has already returned above.
			for (int j = 0; j < xdoc[iRP].Element("Batch").Element("Body").Descendants().Count(); j++)
			{
				XElement xElement2 = xdoc[iRP].Element("Batch").Element("Body").Descendants().ElementAt(j);
				if (xElement2.Name == "KopSchrEtage")
				{
					string[] array2 = xElement2.Value.Split(';');
					int num2 = int.Parse(array2[0]);
					if (numKopierSchritt == num2)
					{
						return int.Parse(array2[1]);
					}
				}
			}
		}
		return int.MinValue;
	}

	/// <summary>
	/// Same lookup over the direct children of xEleEtageOriAlt. There is no test-function branch,
	/// so when test functions are on it always returns int.MinValue.
	/// </summary>
	public int getParameterKopierschrittEtageOri(int numKopierSchritt)
	{
		if (xEleEtageOriAlt == null)
		{
			return int.MinValue;
		}
		if (!myInaktivScript.getTestfunktionenEin())
		{
			for (int i = 0; i < xEleEtageOriAlt.Elements().Count(); i++)
			{
				XElement xElement = xEleEtageOriAlt.Elements().ElementAt(i);
				if (xElement.Name == "KopSchrEtage")
				{
					string[] array = xElement.Value.Split(';');
					int num = int.Parse(array[0]);
					if (numKopierSchritt == num)
					{
						return int.Parse(array[1]);
					}
				}
			}
		}
		return int.MinValue;
	}

	/// <summary>
	/// Ends any running step and sub-step state, closes the batch menu and gives mouse look back to
	/// the camera.
	/// </summary>
	public void OnButtonFertigPressed()
	{
		bStepRunning = false;
		bProcessSubStepRunning = false;
		bAbbruchVonUnten = false;
		BatchmenueAushaengen();
		myStillstandskameraScript.bBatchmenue = false;
		myStillstandskameraScript.GetComponent<MouseLook2>().enabled = true;
		myStillstandskameraScript.menuAction = false;
	}

	/// <summary>
	/// Passes bNeu true and bCopy false, so the ID path comes from getIDpfad.
	/// </summary>
	public string PfadAktualisierenNeu(string myPfad, int IdBasis)
	{
		return PfadAktualisierenAllg(myPfad, IdBasis, true, false);
	}

	/// <summary>
	/// Rebuilds myPfad so that its leading segments come from the path getIDpfadNeu returns for
	/// IdBasis, then appends the remaining segments of myPfad. IdBasis 0 returns myPfad unchanged.
	/// An empty lookup returns "", unlike PfadAktualisierenAllg, which returns myPfad in that case.
	/// Example: myPfad "R/A/B/C" with ID path "R/X" gives "R/X/B/C".
	/// </summary>
	public string PfadAktualisierenNeuC(string myPfad, int IdBasis)
	{
		if (IdBasis == 0)
		{
			return myPfad;
		}
		string[] array = myPfad.Split('/');
		string text = "";
		text = getIDpfadNeu(IdBasis);
		if (text == "")
		{
			return "";
		}
		string[] array2 = text.Split('/');
		string text2 = array2[0];
		int num = 0;
		int j = 1;
		// num is an offset between the two segment arrays. It widens or narrows the loop bound and
		// shifts which segment of myPfad is appended once the ID path is used up.
		while (j < array.GetLength(0) + num)
		{
			if (j < array2.GetLength(0))
			{
				// If myPfad has a "Gruppen" segment where the ID path has none, the own segment is
				// kept and the offset becomes -2.
				if (array[j].StartsWith("Gruppen") && !array2[j].StartsWith("Gruppen"))
				{
					text2 = text2 + "/" + array[j];
					num = -2;
				}
				else
				{
					text2 = text2 + "/" + array2[j];
					if (array2[j].StartsWith("Gruppen") && !array[j].StartsWith("Gruppen"))
					{
						// If the ID path has a "Gruppen" segment that myPfad lacks, the loop runs
						// two more rounds, and later segments are taken from myPfad two positions
						// back.
						num = 2;
					}
				}
			}
			else if (array[j - num].Contains("WandRohbau"))
			{
				// A segment containing "WandRohbau" is renamed after the last ID-path segment
				// minus its first four characters, so "Wand12" gives "WandRohbau12".
				text2 = text2 + "/WandRohbau" + array2[array2.Length - 1].Substring(4);
			}
			else
			{
				text2 = text2 + "/" + array[j - num];
			}
			j++;
		}
		return text2;
	}

	public string PfadAktualisierenAlt(string myPfad, int IdBasis)
	{
		return PfadAktualisierenAllg(myPfad, IdBasis, false, false);
	}

	/// <summary>
	/// Shared path rewrite. bCopy takes precedence and uses getIDpfadNeu, then bNeu selects
	/// getIDpfad, otherwise getIDpfadAlt is used. An empty lookup returns myPfad. Example: myPfad
	/// "R/A/B" with ID path "R/Gruppe1/X/Y" sets num to 2 at j=1, copies the four ID segments, then
	/// appends array[2] and gives "R/Gruppe1/X/Y/B".
	/// </summary>
	public string PfadAktualisierenAllg(string myPfad, int IdBasis, bool bNeu, bool bCopy)
	{
		if (IdBasis == 0)
		{
			return myPfad;
		}
		string[] array = myPfad.Split('/');
		string text = "";
		if (bCopy)
		{
			text = getIDpfadNeu(IdBasis);
		}
		else if (bNeu)
		{
			text = getIDpfad(IdBasis);
		}
		else
		{
			text = getIDpfadAlt(IdBasis);
		}
		if (text == "")
		{
			return myPfad;
		}
		string[] array2 = text.Split('/');
		string text2 = array2[0];
		int num = 0;
		int j = 1;
		while (j < array.GetLength(0) + num)
		{
			if (j < array2.GetLength(0))
			{
				text2 = text2 + "/" + array2[j];
				if (array2[j].StartsWith("Gruppe") && !array[j].StartsWith("Gruppe"))
				{
					num = 2;
				}
			}
			else if (array[j - num].Contains("WandRohbau") && array2[array2.Length - 2].StartsWith("Wand"))
			{
				text2 = text2 + "/WandRohbau" + array2[array2.Length - 1].Substring(4);
			}
			else
			{
				text2 = text2 + "/" + array[j - num];
			}
			j++;
		}
		return text2;
	}

	/// <summary>
	/// Returns the ID of the next descendant of xBasisX that carries a Level2 attribute, or -1 when
	/// there is none. While a sub-step is running, it returns the cached myLastID instead.
	/// </summary>
	public int getNextSub()
	{
		if (bSubStepRunning)
		{
			return myLastID;
		}
		IEnumerable<XElement> source = from el in xBasisX.Descendants().Cast<XElement>()
			select el;
		// An empty descendant list returns -1 without clearing myFirstSubStep or iLaufend.
		if (source.Count() == 0)
		{
			return -1;
		}
		while (iLaufend < source.Count())
		{
			if (source.ElementAt(iLaufend).Attribute("Level2") != null)
			{
				// myFirstSubStep remembers the first sub-step found. Meeting that same element
				// again counts as a full cycle, so all state is reset and -1 is returned.
				if (myFirstSubStep == null)
				{
					myFirstSubStep = source.ElementAt(iLaufend);
				}
				else if (myFirstSubStep == source.ElementAt(iLaufend))
				{
					myFirstSubStep = null;
					myLastSubStep = null;
					iLaufend = 0;
					return -1;
				}
				myLastSubStep = source.ElementAt(iLaufend);
				// xBasisX becomes the found element while iLaufend stays at its index, so the next
				// call searches that element's descendants starting from the same index.
				xBasisX = myLastSubStep;
				myLastID = int.Parse(myLastSubStep.Attribute("ID").Value);
				return myLastID;
			}
			iLaufend++;
		}
		// Running past the end resets the cursor and both remembered elements, so the next call
		// starts fresh.
		if (iLaufend == source.Count())
		{
			iLaufend = 0;
			myFirstSubStep = null;
			myLastSubStep = null;
			return -1;
		}
		myInaktivScript.MessageBox("Falsche Stelle erreicht");
		return -1;
	}

	public int getSubStep()
	{
		if (myLastSubStep == null)
		{
			return 0;
		}
		return int.Parse(myLastSubStep.Attribute("ID").Value);
	}

	public void BatchdateiSchreiben(string Dateiname)
	{
		bStepRunning = false;
		// When PlatformSwitcher reports 2 or 3, the document is posted through WebDateiSchreiben
		// and also kept in PlayerPrefs under the file name as key. Otherwise it is written to disk
		// and Blop is called at once.
		if (myInaktivScript.PlatformSwitcher() == 2 || myInaktivScript.PlatformSwitcher() == 3)
		{
			StartCoroutine(WebDateiSchreiben(Dateiname, xdoc[iWP].ToString()));
			PlayerPrefs.SetString(Dateiname, xdoc[iWP].ToString());
		}
		else
		{
			File.WriteAllText(Dateiname, xdoc[iWP].ToString());
			myInaktivScript.Blop();
		}
	}

	/// <summary>
	/// Posts the file name and text as form fields to myPathAbsolut + myPath12. Blop runs after the
	/// request whether it failed or not.
	/// </summary>
	public IEnumerator WebDateiSchreiben(string Dateiname, string Text)
	{
		if (Text == "")
		{
			// An empty text is sent as the marker "!leer!" rather than an empty field.
			Text = "!leer!";
		}
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("dateiname", Dateiname);
		wWWForm.AddField("text", Text);
		using (UnityWebRequest myWWW12 = UnityWebRequest.Post(myPathAbsolut + myPath12, wWWForm))
		{
			yield return myWWW12.SendWebRequest();
			if (myWWW12.isNetworkError || myWWW12.isHttpError)
			{
				myInaktivScript.MessageBox("Internet nicht erreichbar? Fehler beim Sichern: " + myWWW12.error);
			}
		}
		myInaktivScript.Blop();
	}

	/// <summary>
	/// Posts the bytes as a binary form field. On success, it shows them as a hex dump, for example
	/// {1,255} as "01-FF".
	/// </summary>
	public IEnumerator WebDateiSchreibenBin(string Dateiname, byte[] bytes)
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("dateiname", Dateiname);
		wWWForm.AddBinaryData("Bytes", bytes, Dateiname);
		using (UnityWebRequest myWWW12 = UnityWebRequest.Post(myPathAbsolut + myPath12, wWWForm))
		{
			yield return myWWW12.SendWebRequest();
			if (myWWW12.isNetworkError || myWWW12.isHttpError)
			{
				myInaktivScript.MessageBox("Internet nicht erreichbar? Fehler beim Sichern: " + myWWW12.error);
			}
			else
			{
				myInaktivScript.MessageBoxScroll("WebDateiGeschrieben: " + Dateiname + "Binär =\n" + BitConverter.ToString(bytes));
			}
		}
		myInaktivScript.Blop();
	}

	/// <summary>
	/// Sends DirName as the body of a PUT to myPathAbsolut + myPath13. The callback is not invoked
	/// here; it is queued together with the success flag in myCreateDirCallbackList, which is
	/// created on first use.
	/// </summary>
	public IEnumerator WebCreateDir(string DirName, TestenCallback myReturn)
	{
		bool bResult = false;
		using (UnityWebRequest myWWW33 = UnityWebRequest.Put(myPathAbsolut + myPath13, DirName))
		{
			yield return myWWW33.SendWebRequest();
			if (myWWW33.isNetworkError || myWWW33.isHttpError)
			{
				myInaktivScript.MessageBox("Fehler beim Anlegen eines Directorys: " + myWWW33.error);
			}
			else
			{
				bResult = true;
			}
		}
		// The callback entry is queued only after waiting for the end of the frame that follows
		// the request.
		yield return new WaitForEndOfFrame();
		if (myCreateDirCallbackList == null)
		{
			myCreateDirCallbackList = new List<TestenCallbackData>();
		}
		TestenCallbackData testenCallbackData = new TestenCallbackData();
		testenCallbackData.myCallback = myReturn;
		testenCallbackData.bTesten = bResult;
		myCreateDirCallbackList.Add(testenCallbackData);
		myInaktivScript.Blop();
	}

	/// <summary>
	/// Converts the string to UTF-8 bytes; GetBytes adds no byte order mark.
	/// </summary>
	private byte[] StringToByteArray(string str)
	{
		return new UTF8Encoding().GetBytes(str);
	}

	/// <summary>
	/// Prepares a reload of the batch file. The search lists are emptied, the file name, the
	/// restart flag 2, the flipped iWP and cW are stored in PlayerPrefs, and then the scene
	/// "SzeneMinimiert" is loaded asynchronously. The PlayerPrefs writes come before the load so
	/// the values outlast the scene change.
	/// </summary>
	public void BatchdateiLaden(string Dateiname)
	{
		if (myGOSuchList == null)
		{
			myGOSuchList = new List<myGOSuchen>();
		}
		myGOSuchList.Clear();
		if (myGONachladenList != null)
		{
			myGONachladenList.Clear();
		}
		bStepRunning = false;
		bAbbruchVonUnten = false;
		OnButtonSchreibenPressed();
		PlayerPrefs.SetString("Ladedateiname", Dateiname);
		PlayerPrefs.SetInt("BatchRestart", 2);
		// iWP toggles between the two working documents: 0 becomes 1, and any other value becomes
		// 0.
		if (iWP == 0)
		{
			iWP = 1;
		}
		else
		{
			iWP = 0;
		}
		PlayerPrefs.SetInt("iWP", iWP);
		PlayerPrefs.SetInt("cW", cW);
		myAutopilot.isAngelaufen = false;
		mySzenarios.ResetActiveSzenario();
		AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("SzeneMinimiert");
		myInaktivScript.MessageBox("Bitte warten, Szene wird neu geladen");
		asyncOperation.allowSceneActivation = true;
		iNumStepAct = 0;
		if (myButtonReset != null)
		{
			myButtonReset.interactable = false;
		}
	}

	/// <summary>
	/// Unlike BatchdateiSchreiben, this always saves through the web request, whatever the
	/// platform.
	/// </summary>
	public void BatchFehlerdateiSpeichern(string Dateiname)
	{
		StartCoroutine(WebDateiSchreiben(Dateiname, xdoc[iWP].ToString()));
	}

	/// <summary>
	/// Replays the step list built by makeStepList one step at a time. For each index it waits for
	/// the camera script, then waits frames while a step or sub-step is running, and then advances
	/// with OnButtonStepForwardPressedWeiter.
	/// </summary>
	private IEnumerator BatchdateiKomplettEinlesen()
	{
		// The flags are reset only if no run has begun yet, so a run already under way keeps its
		// flags.
		if (!bDurchlaufBegonnen)
		{
			bStepRunning = false;
			bSubStepRunning = false;
			bAbbruchVonUnten = false;
		}
		myInaktivScript = base.gameObject.GetComponent<Inaktiv>();
		int iCount = 0;
		makeStepList();
		iNext = 0;
		// The bound is inclusive, so the loop body runs Count + 1 times. bLastStepRunning is set
		// once ix reaches Count - 1.
		for (ix = 0; ix <= myStepListAct.Count; ix++)
		{
			if (ix >= myStepListAct.Count - 1)
			{
				bLastStepRunning = true;
			}
			while (myStillstandskameraScript == null)
			{
				myStillstandskamera = myInaktivScript.GetObject("Stillstandskamera");
				if (myStillstandskamera != null)
				{
					myStillstandskameraScript = myStillstandskamera.gameObject.GetComponent<DalvoZo>();
				}
				yield return new WaitForEndOfFrame();
			}
			myTime2 = DateTime.Now;
			bDurchlaufBegonnen = true;
			iCount = 0;
			while ((bStepRunning || bSubStepRunning) && !bAbbruchVonUnten)
			{
				yield return new WaitForEndOfFrame();
				int num = iCount + 1;
				iCount = num;
				// 10000 frames of waiting on a single step count as a hang. The run is then ended
				// with a message.
				if (iCount == 10000)
				{
					myInaktivScript.MessageBox("Notausgang Batchdatei komplett einlesen genommen");
					bStepRunning = false;
					break;
				}
			}
			if (iCount >= 10000 || bAbbruchVonUnten)
			{
				break;
			}
			OnButtonStepForwardPressedWeiter();
		}
		if (iCount < 10000 && !bAbbruchVonUnten)
		{
			if (mySzenarios == null)
			{
				mySzenarios = GameObject.Find("Szenarios").GetComponent<Szenarios>();
			}
			if (!mySzenarios.SzenarioSelected())
			{
				myInaktivScript.MessageBox("Fertig");
				myInaktivScript.GetObject("Stillstandskamera").GetComponent<ObjektBedienung>().enabled = true;
			}
		}
		else
		{
			myInaktivScript.MessageBox("Abbruch, iCount = " + iCount);
			StopAllCoroutines();
		}
		// If a scenario is selected, it is reset once the replay finishes or is aborted, and a
		// "SzenarioLadenEnde" step is begun and ended.
		if (mySzenarios != null && mySzenarios.SzenarioSelected())
		{
			mySzenarios.ResetSzenario();
			StopAllCoroutines();
			int iD = beginStep(mySzenarioMerk, 1, "SzenarioLadenEnde");
			endStep(iD);
		}
		bAktiv = false;
		bSzenarioWirdGeladen = false;
		bLastStepRunning = false;
	}

	/// <summary>
	/// Copies a recorded object together with its change history. It first collects the chain of
	/// steps linked by IDchan from iDCopyU, then replays each one and each of its Step descendants
	/// through copyElement or copySubStep. It waits frame by frame for each copy to finish, and
	/// calls kopFertig with iDCopy at the end or on an emergency exit.
	/// </summary>
	public IEnumerator batchCopy(int iDCopyU, Vector3 posDiffKopU, KopieFertig kopFertig, GameObject myGruppeTemp = null)
	{
		bStepRunning = true;
		iDCopy = iDCopyU;
		bAktiv = true;
		bBatchCopy = true;
		bAbbruchVonUnten = false;
		_ = iD[iWP];
		// The change chain is built only when myChangeList is null. It is cleared again at the
		// end, so a list left over from an aborted copy is reused.
		if (myChangeList == null)
		{
			myChangeList = new List<myChList>();
			setBasisC(iDCopyU);
			myChList myChList = new myChList();
			myTempEle = xBasis;
			myChList.xEle = xBasis;
			myChList.ID = int.Parse(xBasis.Attribute("ID").Value);
			myChangeList.Add(myChList);
			_ = myChList.xEle.Attribute("MArt").Value == "non";
			setBasisC();
			// Each step's IDchan names the earlier step it changed, which is looked up among the
			// descendants of xBasis as set by setBasisC(). The chain ends at a step whose MArt is
			// "neu", and the list is then sorted by myChList's own ordering.
			while (myChList.xEle.Attribute("MArt").Value != "neu")
			{
				string iDchanAct = myChList.xEle.Attribute("IDchan").Value;
				IEnumerable<XElement> source = from el in xBasis.Descendants().Cast<XElement>()
					where el.Name == "Step" && el.Attribute("ID").Value == iDchanAct
					select el;
				myChList = new myChList();
				myChList.xEle = source.ElementAt(0);
				myChList.ID = int.Parse(source.ElementAt(0).Attribute("ID").Value);
				myChangeList.Add(myChList);
			}
			myChangeList.Sort();
			xBasis = myTempEle;
		}
		posDiffKop = posDiffKopU;
		bKopRunning = true;
		xBasisX = xBasis;
		bEndOfChange2 = false;
		// New IDs for the copy start one past the current ID counter of the working document, and
		// the starting value is kept in iDcopAlt and iDcopAltStep.
		iDCopy = iD[iWP] + 1;
		iDcopAlt = iDCopy;
		iDcopAltStep = iDCopy;
		for (int j = 0; j < myChangeList.Count; j++)
		{
			xCopy = myChangeList[j].xEle;
			copyElement(xCopy);
			int iCount = 0;
			yield return new WaitForEndOfFrame();
			// Each chain element is waited on until bEndOfChange2 is set and bStepRunning has
			// cleared, with at most 1000 frames before the emergency exit.
			while (!bEndOfChange2 || bStepRunning)
			{
				yield return new WaitForEndOfFrame();
				int num = iCount + 1;
				iCount = num;
				if (iCount == 1000 || bAbbruchDebug || bAbbruchVonUnten)
				{
					myInaktivScript.MessageBox("Notausgang Kopieren genommen");
					bStepRunning = false;
					kopFertig(iDCopy);
					StopAllCoroutines();
					break;
				}
			}
			if (iCount >= 10000 || bAbbruchVonUnten)
			{
				break;
			}
			// The Step elements nested inside the copied element are gathered and sorted before
			// being copied in that order.
			IEnumerable<XElement> xElStep = from el in xCopy.Descendants().Cast<XElement>()
				where el.Name == "Step"
				select el;
			List<myChList> myListDec = new List<myChList>();
			numDes = xElStep.Count();
			for (int l = 0; l < numDes; l++)
			{
				myChList myChList2 = new myChList();
				myChList2.xEle = xElStep.ElementAt(l);
				myChList2.ID = int.Parse(xElStep.ElementAt(l).Attribute("ID").Value);
				myListDec.Add(myChList2);
			}
			myListDec.Sort();
			List<XElement> myTestList = new List<XElement>();
			for (int i = 0; i < numDes; i++)
			{
				myEle = myListDec[i].xEle;
				myTestList.Add(myEle);
				xBasisX = myEle;
				// Steps marked Level2 go through copySubStep, and up to 10000 frames are allowed
				// for the sub-step flags to clear. If they never clear, only a debug log records
				// it.
				if (myEle.Attribute("Level2") != null)
				{
					bProcessSubStepRunning = true;
					copySubStep(myEle);
					bool bRFault = true;
					for (int k = 0; k < 10000; k++)
					{
						yield return new WaitForEndOfFrame();
						if (!bProcessSubStepRunning && !bAbbruchVonUnten && !bSubStepRunning)
						{
							bRFault = false;
							break;
						}
						if (bAbbruchDebug || bAbbruchVonUnten)
						{
							break;
						}
					}
					if (bRFault)
					{
						Debug.Log("Fehler SubSteps Kopieren 1");
					}
				}
				else
				{
					bEndOfChange2 = false;
					bStepRunning = true;
					copyElement(myEle);
					int k = 0;
					yield return new WaitForEndOfFrame();
					while (!bEndOfChange2 || bStepRunning || bSubStepRunning)
					{
						yield return new WaitForEndOfFrame();
						int num = k + 1;
						k = num;
						if (k == 10000 || bAbbruchDebug || bAbbruchVonUnten)
						{
							myInaktivScript.MessageBox("Notausgang Kopieren 2 genommen");
							bStepRunning = false;
							kopFertig(iDCopy);
							StopAllCoroutines();
							break;
						}
					}
					if (k >= 10000 || bAbbruchVonUnten)
					{
						myInaktivScript.MessageBox("Notausgang Kopieren 1 genommen");
						yield return 0;
					}
				}
			}
		}
		bKopRunning = false;
		kopFertig(iDCopy);
		bAktiv = false;
		myChangeList = null;
		bBatchCopy = false;
		yield return 0;
	}

	/// <summary>
	/// Returns the vertical offset myNegPos while the lowered mode is on, for example (0, 5, 0) for
	/// 5; otherwise it returns zero.
	/// </summary>
	public Vector3 getNegPos()
	{
		if (bBeaTief)
		{
			return (float)myNegPos * Vector3.up;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Keeps clones of Bauplatte1 and Terrain in fields, then moves the originals down by myNegPos.
	/// It begins a "BeaTief" step with xBasis and xBasisX temporarily reset by setBasis, restores
	/// both afterwards, and keeps the step element in xEleBeaTief for setIdCopy.
	/// </summary>
	public void startBeaTief()
	{
		myBauplatte1 = GameObject.Find("Bauplatte1");
		myBauplatte1InstTemp = UnityEngine.Object.Instantiate(myBauplatte1);
		myBauplatte1.transform.position += (float)myNegPos * Vector3.down;
		myTerrain = GameObject.Find("Terrain");
		myTerrainInst = UnityEngine.Object.Instantiate(myTerrain);
		myTerrain.transform.position += (float)myNegPos * Vector3.down;
		bBeaTief = true;
		XElement element = xBasis;
		XElement element2 = xBasisX;
		setBasis();
		IDBeginBeaTief = beginStep("Start", 1, "BeaTief");
		xEleBeaTief = xEle;
		xBasis = element;
		xBasisX = element2;
		bIdCopyFehlt = true;
	}

	/// <summary>
	/// Attaches IdCopy to the BeaTief step only once after startBeaTief. Clearing bIdCopyFehlt and
	/// xEleBeaTief makes later calls do nothing.
	/// </summary>
	public void setIdCopy(int myId)
	{
		if (bIdCopyFehlt)
		{
			xEleBeaTief.Add(new XAttribute("IdCopy", myId));
			iDCopyTief = myId;
			bIdCopyFehlt = false;
			xEleBeaTief = null;
		}
	}

	/// <summary>
	/// Delegates to the overload with false.
	/// </summary>
	public void endBeaTief()
	{
		endBeaTief(false);
	}
}
