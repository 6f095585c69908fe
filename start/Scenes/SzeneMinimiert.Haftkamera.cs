// The follow camera's menu (the camera and the menu are built with the batch part):
// a menu at the bottom left, as Haftkamera places it, and the ranges of its sliders.
using UnityEngine;
using UnityEngine.UI;

public static partial class SzeneMinimiert
{
    static partial void HaftkameraUndFruehe()
    {
        Transform v = inaktiv.transform.Find("MenueHaftkamera/VerschiebbarerBereich");
        v.parent.gameObject.tag = "MenueUntenLinks"; // counted by Inaktiv; the n-th such menu moves up and right
        Slider s = v.Find("GruppeKamerasteuerung/SliderHorizontal").GetComponent<Slider>();
        s.minValue = -180f; // degrees of turn
        s.maxValue = 180f;
        s = v.Find("GruppeKamerasteuerung/SliderVertikal").GetComponent<Slider>();
        s.minValue = -90f; // degrees of tilt
        s.maxValue = 90f;
        s = v.Find("GruppeGroesse/SliderGroesse").GetComponent<Slider>();
        s.maxValue = 5f; // fGroesse = 0.1 * e^value: 0.1 to about 15
        s.value = Mathf.Log(10f); // 1, as fGroesse starts
    }
}
