using UnityEngine;

//Dieses Script nimmt die Eingabe über die Maus entgegen.

public class ClickRegister : MonoBehaviour {

	private int iZwischen;

	// Wird aufgerufen wenn die Maus aktiv ist.
	public void OnClick(int i)
	{
		iZwischen = i;
	}

	/// <summary>
	/// Returns the stored click once and resets it to 0, so each click is reported only once.
	/// </summary>
	public int  GetClick()
	{
		int i = iZwischen;
		iZwischen = 0;
		return i;
	}
}
