/*
 * Holds player names and, for each name, a row of ten Spielklasse slots, and writes them through
 * ISerializable as flat keys. Each slot's fields are stored under keys suffixed with i * 10 + j,
 * so name row 2, slot 3 uses "nSpiel23"; because j stays below 10, every suffix is unique. addName
 * grows numName, lNames and the rows together.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Text;

[Serializable]
public class Speicherplaetze : ISerializable
{
    public int                      numName;                // Aktuelle Gesamtzahl an Namen
    public List<string>             lNames;                 // Liste der Namen
    public Spielklasse[][]          mySpiele;               // Spiele

    private Speicherplaetze() {}

    // Deserialisieren
    private Speicherplaetze(SerializationInfo info, StreamingContext myContext)
    {
        // numName from the stream decides how many rows of ten slots are rebuilt. Each slot reads
        // its three keys with the same i * 10 + j suffix used when saving.
        numName = info.GetInt32("nName");
        lNames = (List<string>)info.GetValue("lNames", typeof(List<string>));
        mySpiele = new Spielklasse[numName][];
        for (int i=0;i<numName;i++)
        {
            mySpiele[i] = new Spielklasse[10];
            for (int j = 0; j < 10; j++)
            {
                mySpiele[i][j] = new Spielklasse(info, myContext, i * 10 + j);
            }          
        }
    }
    // Serialisieren
    public virtual void GetObjectData(SerializationInfo info, StreamingContext myContext)
    {
        info.AddValue("nName", numName);            
        info.AddValue("lNames", lNames);            
        // Every mySpiele[i] up to numName must hold ten non-null entries before saving. addName
        // raises numName and creates the matching row.
        for (int i=0; i<numName; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                mySpiele[i][j].GetObjectData(info, myContext, i*10+j);
            }
        }
    }
 
    // Neuen Namen aufnehmen
    public void addName(string nSpieler)
    {
        // Null or empty names are ignored, leaving numName, lNames and the rows unchanged.
        if (nSpieler == null || nSpieler.Length < 1)
        {
            return;
        }
        numName += 1;
        int row = numName - 1;
        // The array grows by one only when it is too short. With numName 0, the first name gets
        // row 0 and slot indices 0 to 9.
        if (mySpiele == null || mySpiele.Length < numName)
        {
            Array.Resize(ref mySpiele, numName);
        }
        mySpiele[row] = new Spielklasse[10];
        for (int j = 0; j < 10; j++)
        {
            mySpiele[row][j] = new Spielklasse(row * 10 + j);
        }
        if (lNames == null)
        {
            lNames = new List<string>();
        }
        lNames.Add(nSpieler);
    }
    
    public void addSpiel(string nSpieler, string nSpiel)
    {
        if (lNames == null || nSpieler == null || nSpieler.Length < 1)
        {
            return;
        }
        lNames.Find(x => x == nSpieler);
    }
    
}

public class Spielklasse
{
    public  string  nSpiel;
    public  string  nSpieler;
    public  string  nFilename;

    private int             _i;             // Eigener Index bei SaveGame/LoadGame

    public Spielklasse(int i)
    {
        _i = i;
    }

    // Deserialisieren
    public Spielklasse(SerializationInfo info, StreamingContext context, int i)
    {
        // The strings are read under the suffix passed in, matching the keys GetObjectData wrote
        // for the same row and slot.
        nSpiel = info.GetString("nSpiel" + i);
        nSpieler = info.GetString("nSpieler" + i);
        nFilename = info.GetString("nFilename" + i);
    }
    // Serialisieren
    public void GetObjectData(SerializationInfo info, StreamingContext context, int i)
    {
        // Achtung "i" hat einen anderen Wert als "_i" 
        info.AddValue("nSpiel"+i, nSpiel);
        info.AddValue("nSpieler" + i, nSpieler);
        info.AddValue("nFilename" + i, nFilename);
    }

}
