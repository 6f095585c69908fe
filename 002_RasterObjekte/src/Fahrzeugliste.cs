/*
 * Pairs a Fahrzeugart with a GameObject, writing and reading both under the keys "fahrzeugart" and
 * "myGame".
 */
using System.Runtime.Serialization;
using System;
using Array = System.Array;

[Serializable]
public class Fahrzeugliste
{
	public Fahrzeugart fahrzeugart;
	public UnityEngine.GameObject myGame;
	public Fahrzeugliste()
	{
		myGame = null;
		fahrzeugart = Fahrzeugart.unbekannt;
	}

	public Fahrzeugliste(SerializationInfo info, StreamingContext myContext) 
	{
		// The field still holds its default value here, but GetType still yields the Fahrzeugart
		// enum type.
		fahrzeugart = (Fahrzeugart)info.GetValue("fahrzeugart", fahrzeugart.GetType());
		myGame = (UnityEngine.GameObject)info.GetValue("myGame", typeof(UnityEngine.GameObject));
	}

	public void GetObjectData(SerializationInfo info, StreamingContext myContext)
	{
		info.AddValue("fahrzeugart", fahrzeugart);
 		info.AddValue("myGame", myGame);
	}
}
