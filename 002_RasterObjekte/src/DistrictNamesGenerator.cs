/*
 * Names the map's districts from a text file on Start: each non-blank line, in order, becomes the
 * GameObject name of the next District found under "World_map".
 */
using UnityEngine;
using System.IO;
using System;

public class DistrictNamesGenerator: MonoBehaviour
{
    public string filePath;
    void Start()
    {
        GenerateNames();
    }

    public void GenerateNames()
    {
        string[] lines = null;
        bool readingSuccess = true;
        try
        {
            lines = File.ReadAllLines(filePath); //read the txt
        }
        catch (IOException ce)
        {
            Debug.LogError("Ошибка при создании имён Районов!\n("+ce+")");
            readingSuccess = false;
        }
        // If reading threw an IOException, the error has been logged and no district is renamed.
        if (readingSuccess)
        {
            District[] districts = GameObject.Find("World_map").GetComponentsInChildren<District>();
            int nameIndex = 0;
            for (int i = 0; i < districts.Length; i++)
            {
                if (nameIndex >= lines.Length)
                {
                    return;
                }
                // Blank lines are skipped without using up a district; e.g. lines "A", "", "B"
                // name the first two districts A and B, and once lines run out the remaining
                // districts keep their names.
                while (nameIndex < lines.Length && lines[nameIndex].Equals(""))
                {
                    nameIndex++;
                }
                if (nameIndex >= lines.Length)
                {
                    return;
                }
                districts[i].name = lines[nameIndex++];
            }
        }
    }
}
