/*
 * Drives a colour menu for painting scene objects. mInitialize activates "MenueFarbauswahl", can
 * move its scroll panel beside a given button, and hooks each named colour button to a handler
 * that stores the chosen material. mStop unhooks everything and deactivates the menu. Painting
 * goes through mMalen, which hands the choice to Auswahl, or through mMalenDirekt, which changes
 * one object's material at once and registers it with Batch. Both refuse until a colour has been
 * clicked, and getBunt resolves the random Bunt choice per object.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class malen : MonoBehaviour 
{
	public GameObject myButtonBearbeitenG;
	GameObject myInactive;
	Inaktiv myInactiveScript;
	DalvoZo myStillstandsScript;
	Batch myBatchScript;
	GameObject myMenueFarbauswahl;
	Button myButtonWeiss;
	Button myButtonSchwarz;
	Button myButtonBunt;
	Button myButtonRot;
	Button myButtonBlau;
	Button myButtonGruen;
	Button myButtonGelb;
	Button myButtonHolz;
	Button myButtonStein;
	Button myButtonGras;
	Button myButtonRosa;
	Button [] myButtons;
	/// <summary>
	/// The material chosen by the last colour click; it is none while Bunt is selected.
	/// </summary>
	matTyp myMat;
	bool bBunt=false;
	bool bHolz=false;
	bool bStein=false;
	bool bGras=false;
	/// <summary>
	/// Set by any colour handler and cleared by mInitialize and mStop; painting is refused while it
	/// is false.
	/// </summary>
	bool bClicked=false;
	Auswahl myAuswahl;


	public	void mInitialize()
	{
		// Initialization counts as done once myButtonBlau is set. mStop clears it, so the next
		// call wires the menu again.
		if (myButtonBlau!=null)
		{
			return;
		}
		GameObject myGOInactive = GameObject.Find("InaktivierbareObjekte");
		myInactiveScript=myGOInactive.GetComponentInChildren<Inaktiv>();
		myStillstandsScript = GameObject.Find ("Stillstandskamera").GetComponent<DalvoZo> ();

		myInactiveScript.activate("MenueFarbauswahl");
		myMenueFarbauswahl=myInactiveScript.GetObject("MenueFarbauswahl"); 

		myAuswahl = gameObject.GetComponent<Auswahl> ();
		bClicked = false;

		// The panel is moved only when a Bearbeiten button was assigned before this call.
		if (myButtonBearbeitenG != null) 
		{
			GameObject myVB = myMenueFarbauswahl.transform.Find ("VerschiebbarerBereichMalen").gameObject;

			if (myVB != null)
			{
				StartCoroutine (setPosMalen (myVB, myButtonBearbeitenG));

			}

		}

		// These are collected after the activate call, because GetComponentsInChildren<Button>()
		// without includeInactive returns only active buttons.
		myButtons = myMenueFarbauswahl.GetComponentsInChildren<Button>();

		// Buttons are matched by exact name, and any button with another name gets no handler.
		foreach (var item in myButtons)
		{
			if (item.name=="ButtonBunt")
			{
				myButtonBunt=item;
				myButtonBunt.onClick.AddListener (OnClickBunt);
			}
			if (item.name=="ButtonWeiss")
			{
				myButtonWeiss=item;
				myButtonWeiss.onClick.AddListener (OnClickWeiss);
			}
			if (item.name=="ButtonSchwarz")
			{
				myButtonSchwarz=item;
				myButtonSchwarz.onClick.AddListener (OnClickSchwarz);
			}
			if (item.name=="ButtonRot")
			{
				myButtonRot=item;
				myButtonRot.onClick.AddListener (OnClickRot);
			}
			if (item.name=="ButtonBlau")
			{
				myButtonBlau=item;
				myButtonBlau.onClick.AddListener (OnClickBlau);	
			}
			if (item.name=="ButtonGruen")
			{
				myButtonGruen=item;
				myButtonGruen.onClick.AddListener (OnClickGruen);
			}
			if (item.name=="ButtonGelb")
			{
				myButtonGelb=item;
				myButtonGelb.onClick.AddListener (OnClickGelb);
			}
			if (item.name=="ButtonHolz")
			{
				myButtonHolz=item;
				myButtonHolz.onClick.AddListener (OnClickHolz);
			}
			if (item.name=="ButtonRosa")
			{
				myButtonRosa=item;
				myButtonRosa.onClick.AddListener (OnClickRosa);
			}
			if (item.name=="ButtonStein")
			{
				myButtonStein=item;
				myButtonStein.onClick.AddListener (OnClickStein);
			}
			if (item.name=="ButtonGras")
			{
				myButtonGras=item;
				myButtonGras.onClick.AddListener (OnClickGras);
			}

		}

	}

	IEnumerator setPosMalen (GameObject myVB, GameObject myButtonG)
	{
		// This waits until the frame has finished, then places the panel 500 units right of and
		// 334 units below the button's position.
		yield return new WaitForEndOfFrame ();
		myVB.GetComponent<RectTransform>().position = myButtonG.GetComponent<RectTransform> ().position + 500*Vector3.right-334*Vector3.up;

	}


	public void	mStop()
	{	
		bClicked = false; 
		// All listeners are removed and the fields cleared, so the next mInitialize wires fresh
		// listeners. A button that never existed is skipped.
		try
		{
			if (myButtonWeiss != null) myButtonWeiss.onClick.RemoveAllListeners ();
			if (myButtonSchwarz != null) myButtonSchwarz.onClick.RemoveAllListeners ();
			if (myButtonBunt != null) myButtonBunt.onClick.RemoveAllListeners ();
			if (myButtonRot != null) myButtonRot.onClick.RemoveAllListeners ();
			if (myButtonBlau != null) myButtonBlau.onClick.RemoveAllListeners ();
			if (myButtonGruen != null) myButtonGruen.onClick.RemoveAllListeners ();
			if (myButtonGelb != null) myButtonGelb.onClick.RemoveAllListeners ();
			if (myButtonHolz != null) myButtonHolz.onClick.RemoveAllListeners ();
			if (myButtonStein != null) myButtonStein.onClick.RemoveAllListeners ();
			if (myButtonRosa != null) myButtonRosa.onClick.RemoveAllListeners ();
			if (myButtonGras != null) myButtonGras.onClick.RemoveAllListeners ();

			myButtonWeiss=null;
			myButtonSchwarz=null;
			myButtonBunt=null;
			myButtonRot=null;
			myButtonBlau=null;
			myButtonGruen=null;
			myButtonGelb=null;
			myButtonHolz=null;
			myButtonStein=null;
			myButtonRosa=null;
			myButtonGras=null;

			myButtons=null;
		} 
		catch 
		{
		}

		// mStop can run before mInitialize, so the Inaktiv script may still need looking up here.
		if (myInactiveScript == null)
		{
			GameObject myGOInactive = GameObject.Find("InaktivierbareObjekte");
			myInactiveScript=myGOInactive.GetComponentInChildren<Inaktiv>();
		}
		myInactiveScript.deActivate("MenueFarbauswahl");
		// Clearing this means a later mInitialize skips panel placement unless a button is
		// assigned again.
		myButtonBearbeitenG=null;

	}

	/// <summary>
	/// This needs mInitialize to have set myAuswahl. The material and batch flag go to
	/// Auswahl.AuswahlMalen, which does the actual painting.
	/// </summary>
	public bool mMalen(bool batch)	
	{
		if (!bClicked)
		{
			myInactiveScript.MessageBox ("Bitte Farbe klicken");
			return false;
		}
		myAuswahl.AuswahlMalen(myMat,batch);
		return true;

	}

	public bool mMalenDirekt(GameObject myGame, bool batch)	
	{
		if (!bClicked)
		{
			myInactiveScript.MessageBox ("Bitte Farbe klicken");
			return false;
		}

		// A none material without Bunt leaves nothing to paint, but it still counts as success.
		if ((myMat == matTyp.none)&&(bBunt==false))
		{
			return true;
		}
		MatScript ms = null;
		// An exception from the lookup is swallowed and leaves ms null, so the object is skipped
		// with success.
		try {
		 		ms = myGame.GetComponent<MatScript>();
		}
		catch  {
		}
		if (ms == null)
		{
			return true;
		}
		// Objects named LOD1Wand get their material through UnSichtbar.SetMaterial and are not
		// passed to Batch.
		if (myGame.name=="LOD1Wand")
		{
			myGame.GetComponent<UnSichtbar>().SetMaterial(myGame.GetComponent<MatScript>().getMatX(myMat));
		}
		else
		{
			// Bunt draws a separate random material for every object painted.
			if (bBunt==true)
			{
				matTyp myMat1=getBunt();
				myGame.GetComponent<MatScript>().ChangeMaterial(myMat1); //läßt das Material sofort wechseln
				// The Batch script is looked up on first use and then kept.
				if (myBatchScript == null)
				{
					GameObject myGOInactive = GameObject.Find("InaktivierbareObjekte");
					myBatchScript=myGOInactive.GetComponent<Batch>();
				}
				myBatchScript.bMalen(myGame,myMat1, false,batch);

			}
			else
			{
				myGame.GetComponent<MatScript>().ChangeMaterial(myMat); //läßt das Material sofort wechseln
				if (myBatchScript == null)
				{
					GameObject myGOInactive = GameObject.Find("InaktivierbareObjekte");
					myBatchScript=myGOInactive.GetComponent<Batch>();
				}
				myBatchScript.bMalen(myGame,myMat, false,batch);

			}

		}

		// The flag is set only when the painted object is DalvoZo's current gLookAct.
		if (myStillstandsScript.gLookAct == myGame)
		{
			myStillstandsScript.bRueckfaerbSperre = true;
		}
	
	return true;
	}

	/// <summary>
	/// Picks a random material from the enum values at index 5 onward. It draws again while the
	/// name is none, transparent, linienShader, or contains Cursor or durchsichtig.
	/// </summary>
	public matTyp getBunt()
	{
		Array values = Enum.GetValues(typeof(matTyp));
		int[] myArray = (int [])values;
		int[] myArray1 = new int[myArray.Length-4];

		for (int i=5;i<myArray.Length;i++)
		{
			myArray1[i-5]=myArray[i];
		}

		int myI;
		String s;
		do 
		{
			// Random.value lies in [0,1], and Abs and Floor of value*Length-0.01 keep the index
			// between 0 and Length-1. For example, length 16 with value 1 gives floor(15.99),
			// which is 15.
			myI = myArray1[(int) Mathf.Floor(Mathf.Abs(UnityEngine.Random.value*myArray1.Length-0.01f))];

			s=Enum.GetName( typeof( matTyp ), myI ); 
		} while (s == "none" || (s == "transparent" || s.Contains ("Cursor") || s == "linienShader" || s.Contains ("durchsichtig")));

		return ((matTyp)myI);
	}

	
	/// <summary>
	/// This returns the same flag as getClicked.
	/// </summary>
	public bool mGetClicked()
	{
		return bClicked;
	}

	/// <summary>
	/// Each colour handler stores its material, clears Bunt and marks a colour as chosen.
	/// OnClickBunt instead stores none with Bunt set.
	/// </summary>
	public void OnClickWeiss()	
	{	
		myMat = matTyp.weiss;
		bBunt = false;
		bClicked = true;
	}	
	public void OnClickSchwarz()
	{
		myMat = matTyp.schwarz;
		bBunt = false;
		bClicked = true;
	}	
	public void OnClickBunt()
	{
		myMat = matTyp.none;
		bBunt = true;
		bClicked = true;
	}	
	public void OnClickRot()
	{
		myMat = matTyp.rot;
		bBunt = false;
		bClicked = true;
	}	
	public void OnClickBlau()
	{
		myMat = matTyp.blau;
		bBunt = false;
		bClicked = true;
	}	
	public  void OnClickGruen()
	{
		myMat = matTyp.gruen;
		bBunt = false;
		bClicked = true;
	}	
	public  void OnClickGelb()
	{
		myMat = matTyp.gelb;
		bBunt = false;
		bClicked = true;
	}	
	public  void OnClickHolz()
	{
		myMat =matTyp.Holz;
		bBunt = false;
		bClicked = true;
	}	
	public  void OnClickStein()
	{
		myMat = matTyp.Stein;
		bBunt = false;
		bClicked = true;
	}
	public  void OnClickGras()
	{
		myMat = matTyp.Gras;
		bBunt = false;
		bClicked = true;
	}	
	public  void OnClickRosa()
	{
		myMat = matTyp.rosa;
		bBunt = false;
		bClicked = true;
	}

	public  bool getClicked()
	{
		return bClicked;
	}

}
