/*
 * Serializable value type holding an int, a GameObject reference and a bool, with a constructor
 * that sets all three.
 */
using UnityEngine;

[System.Serializable]
public struct myStr
{
        public int x;
        public GameObject myObj;
        public bool bSchieneBlockRueckwaerts;

        public myStr(int x1, GameObject g1, bool b1)
        {
            x = x1;
            myObj = g1;
            bSchieneBlockRueckwaerts = b1;
        }
}
