/*
 * Lets Unity keep a dictionary from int keys to strings: before serialization its pairs are copied
 * into the parallel lists _keys and _values, and after deserialization the dictionary is rebuilt
 * from them; OnGUI lists the entries on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script um Dictionaries sichern zu können - unität kann Dictionaries normal nicht sichern
/// </summary>
public class SerializationCallbackScript : MonoBehaviour, ISerializationCallbackReceiver
{
    public List<int> _keys = new List<int>();
    public List<string> _values = new List<string>();

    public Dictionary<int, string> _myDictionary = new Dictionary<int, string>();

    public void OnBeforeSerialize()
    {
        _keys.Clear();
        _values.Clear();
        foreach (var val in _myDictionary)
        {
            _keys.Add(val.Key);
            _values.Add(val.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        _myDictionary = new Dictionary<int, string>();
        // Only pairs up to the shorter list's length are restored, and a repeated key makes Add
        // throw.
        for (int i = 0; i != Math.Min(_keys.Count, _values.Count); i++)
        {
            _myDictionary.Add(_keys[i], _values[i]);
        }
    }

    private void OnGUI()
    {
        GUILayout.Label("MyDict");
        foreach (var val in _myDictionary)
        {
            GUILayout.Label("Key: " + val.Key + " value: " + val.Value);
        }
    }
}
