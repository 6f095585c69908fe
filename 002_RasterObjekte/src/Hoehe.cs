/*
 * Shows on a TextMesh how far the object named Instrument has risen since Start. It also turns the
 * text to follow the Y rotation of Cylindery, plus myAngle.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hoehe : MonoBehaviour {
    public float myAngle;

    GameObject Zylindery;
    private GameObject Instrument;
    private TextMesh myText;
    private float hoehe;
    private float hoeheAnfang;
    // Use this for initialization
    void Start() {
        myText = GetComponent<TextMesh>();
        Zylindery = GameObject.Find("Cylindery");
        Instrument = GameObject.Find("Instrument");
        hoeheAnfang = Instrument.transform.position.y;
    }

    // Update is called once per frame
    void Update() {
        try {
            hoehe = Instrument.transform.position.y - hoeheAnfang;
        } catch {
            myText = GetComponent<TextMesh>();
            Zylindery = GameObject.Find("Cylindery");
            Instrument = GameObject.Find("Instrument");
            hoeheAnfang = Instrument.transform.position.y;
            hoehe = Instrument.transform.position.y - hoeheAnfang;
        }

        // Values under 0.01, including any drop below the start height, are shown as 0.
        if (hoehe < 0.01f) {
            hoehe = 0f;
        }
        myText.text = hoehe.ToString();

        myText.transform.rotation = Quaternion.Euler(0f, Zylindery.transform.rotation.eulerAngles.y + myAngle, 0f);
    }

    private void OnGui() {
        GUI.Label(new Rect(0f, 0f, 20f, 60f), "Aufruf von Hoehe");
    }
}
