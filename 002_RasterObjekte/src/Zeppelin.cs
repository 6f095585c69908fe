/*
 * Flies a zeppelin across the terrain at a fixed height. It starts at the middle of one of four
 * edges heading inwards, drifts on a slowly changing curve one unit per physics step, and jumps
 * back to a random edge start once it leaves the square. After ten seconds it may clone itself;
 * each clone runs the same start, so copies keep appearing while Inaktiv hands out non-negative
 * numbers. A hit by the object named Oberflieger releases balloons coloured like the hull and
 * recolours the hull.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Zeppelin : MonoBehaviour {
    private GameObject myInaktiv;
    private Inaktiv myInaktivScript;
    private GameObject myNewZeppelin;
    private int myZeppelinNummer;
    private int iBorder;
    private int iSchleife;
    private float fRand;
    private GameObject luftballons;
    public struct sStart {
        public Vector3 sPos;
        public Vector3 sDir;
    }
    private float fHoeheZeppelin = 300.0f;
    private sStart[] sArray = new sStart[4];   // Makro geht nicht sE daher Zahlensalat

    // Use this for initialization
    void Start () {
        Terrain myTerrain = GameObject.Find("Terrain").GetComponent<Terrain>();
        float fRasterkante = 1.0f;
        // Half the terrain width, e.g. 1000 wide gives 500. The starts sit at ±iBorder on the x
        // and z axes, and FixedUpdate treats that square as the flight area.
        iBorder = (int)(myTerrain.terrainData.size.x / fRasterkante / 2.0f);
        sArray[0].sPos = new Vector3(-iBorder, fHoeheZeppelin, 0);
        sArray[0].sDir = new Vector3(1, 0, 0);
        sArray[1].sPos = new Vector3(iBorder, fHoeheZeppelin, 0);
        sArray[1].sDir = new Vector3(-1, 0, 0);
        sArray[2].sPos = new Vector3(0, fHoeheZeppelin, -iBorder);
        sArray[2].sDir = new Vector3(0, 0, 1);
        sArray[3].sPos = new Vector3(0, fHoeheZeppelin, iBorder);
        sArray[3].sDir = new Vector3(0, 0, -1);

        // The expression spans -0.6 to 3.4, and the cast truncates toward zero: 0.1 gives -0.2 and
        // index 0, while 1.0 gives 3.4 and index 3.
        int rand = (int)(Random.value * 4.0f - 0.6f);           // Golf-Problem durch int-cast
        fRand = Random.value;

        transform.position = sArray[rand].sPos;
        transform.forward = sArray[rand].sDir;

        gameObject.transform.Find("Zeppelinrumpf").GetComponent<MatScript>().ChangeMaterial(gameObject.GetComponent<Auswahl>().getBunt());

        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();

        GameObject myVorlagen = GameObject.Find("Vorlagen");

        luftballons = myVorlagen.transform.Find("Luftballons").gameObject;

        myZeppelinNummer = myInaktivScript.GetZeppelinNummer();
        if (myZeppelinNummer >= 0)
        {
            StartCoroutine(startNewZeppelin());
        }
        
    }

    IEnumerator startNewZeppelin()
    {
        yield return new WaitForSeconds(10);
        myNewZeppelin = Instantiate(gameObject);
        // The clone is named two above the received number, e.g. 0 gives Zeppelin2.
        myNewZeppelin.name = "Zeppelin" + (myZeppelinNummer + 2).ToString();

        // neuer Zeppelin soll an den entsprechenden Ordner des Editors in der Hierarchie hängen
        GameObject myZeppeline = GameObject.Find("Zeppeline");
        myNewZeppelin.transform.SetParent(myZeppeline.transform);
        // SetParent keeps the world transform by default, which changes the local scale, so the
        // scale is reset to one.
        myNewZeppelin.transform.localScale = Vector3.one;   // Klassiker !!
        yield return 0;

    }

    void FixedUpdate () {
        if (transform.position.x < -iBorder || transform.position.x > iBorder || transform.position.z < -iBorder || transform.position.z > iBorder)
        {
            // Zeppelin ist außerhalb
            PosNeu();
        }
        else
        {
            // A new steering value is drawn after about 150 physics steps.
            if (iSchleife > 150)
            {
                fRand = Random.value;
                iSchleife = 0;
            } else
            {
                iSchleife++;
            }
            // Turns the heading sideways by at most 0.005 of the right vector per step, left for
            // fRand below 0.5 and right above, giving a gentle arc.
            Vector3 vS = transform.forward + transform.right * 0.01f * (fRand - 0.5f);
            vS.Normalize();
            transform.forward = vS;
            transform.position += vS * 1;
        }
    }

    void PosNeu()
    {
        // Equal weights for 0 to 3; the modulo maps Random.value 1.0 to index 0.
        int rand = (int)(Random.value * 4.0f) % 4;

        transform.position = sArray[rand].sPos;
        transform.forward = sArray[rand].sDir;
        transform.localScale = Vector3.one;
    }

    void OnCollisionEnter(Collision myCollision)
    {
        if (myCollision.gameObject.name == "Oberflieger")
        {
            GameObject myNewBallons = Instantiate(luftballons);
            myNewBallons.transform.position = gameObject.transform.position;
            PosNeu();

            myNewBallons.GetComponent<MatScript>().ChangeMaterial(gameObject.transform.Find("Zeppelinrumpf").gameObject
                    .GetComponent<MatScript>().startMatTyp);
            myNewBallons.SetActive(true);

            // Zeppelinrumpf wieder einfärben
            gameObject.transform.Find("Zeppelinrumpf").gameObject.GetComponent<MatScript>().ChangeMaterial(getBunt());

        }
    }

    // farbige Zeppelinhüllen ermitteln
    public matTyp getBunt()
    {
        int[] array = (int[])System.Enum.GetValues(typeof(matTyp));

        // Enum-Werte von beleuchtet... bis transparent auslesen
        int[] ycha = new int[array.Length - 4];

        // Skips the first five enum values; a draw that lands on none or transparent is repeated.
        for (int i = 5; i < array.Length; i++)
        {
            ycha[i - 5] = array[i];
        }
        int myMat;
        string sMatName;
        do
        {
            // Stays in range: value 0 gives 0, and value 1 gives Length minus 0.01, floored to
            // Length minus 1.
            myMat = ycha[(int)Mathf.Floor(Mathf.Abs(Random.value * ycha.Length - 0.01f))];
            sMatName = System.Enum.GetName(typeof(matTyp), myMat);
        } while (sMatName == "none" || sMatName == "transparent");

        return (matTyp)myMat;
    }
}
