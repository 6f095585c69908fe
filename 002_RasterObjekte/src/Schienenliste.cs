/*
 * Builds a mirror of the rail network at startup: it takes the rail entries kept by the
 * SchieneEmpty component on the same object and, under a new child object named Schienenliste,
 * creates one object per entry whose Schienenliste component holds the rail, its origin and
 * follow-on rails, and the type, orientation, reverse flag and block read from the rail's Schiene
 * component.
 */
using UnityEngine;

public class Schienenliste : MonoBehaviour
{

    public GameObject Herkunftsschiene;
    public GameObject Folgeschiene1;
    public GameObject Folgeschiene2;
    public GameObject Schiene;
    public RasterObjekte.schieneTyp TypSchiene;
    public bool Orientierung;
    public bool Rueckwaerts;
    public GameObject Block;

    // Start is called before the first frame update
    void Start()
    {
        RasterObjekte.SchieneEmpty mySchieneEmpty = gameObject.GetComponent<RasterObjekte.SchieneEmpty>();
        GameObject gameObjectList = new GameObject();
        gameObjectList.name = "Schienenliste";
        gameObjectList.transform.SetParent(transform);

        for (int i = 0; i < mySchieneEmpty.mySchienenliste.Count; i++)
        {
            RasterObjekte.SchienenStruct schiene = mySchieneEmpty.mySchienenliste[i];

            GameObject gObj = new GameObject();
            gObj.AddComponent<Schienenliste>();
            Schienenliste mySchienenliste = gObj.GetComponent<Schienenliste>();
            // Disabled before its Start can run, so the new copy does not build another list of
            // its own and recurse over the same entries.
            mySchienenliste.enabled = false;

            // Setting name on the component renames its game object, giving the rail's name
            // followed by its type name.
            mySchienenliste.name = schiene.Schiene.name + schiene.Schiene.GetComponent<RasterObjekte.Schiene>().typSchiene.ToString();
            mySchienenliste.transform.SetParent(gameObjectList.transform);
            // Neighbours missing from the entry stay null on the copy.
            if (schiene.Herkunftsschiene != null)
            {
                mySchienenliste.Herkunftsschiene = schiene.Herkunftsschiene.Schiene;
            }
            if (schiene.Folgeschiene1 != null)
            {
                mySchienenliste.Folgeschiene1 = schiene.Folgeschiene1.Schiene;
            }
            if (schiene.Folgeschiene2 != null)
            {
                mySchienenliste.Folgeschiene2 = schiene.Folgeschiene2.Schiene;
            }
            mySchienenliste.Schiene = schiene.Schiene;
            mySchienenliste.TypSchiene = schiene.Schiene.GetComponent<RasterObjekte.Schiene>().typSchiene;
            mySchienenliste.Orientierung = schiene.Schiene.GetComponent<RasterObjekte.Schiene>().orientierung;
            mySchienenliste.Rueckwaerts = schiene.Schiene.GetComponent<RasterObjekte.Schiene>().rueckwaerts;
            mySchienenliste.Block = schiene.Schiene.GetComponent<RasterObjekte.Schiene>().myBlock;
        }
    }
}
