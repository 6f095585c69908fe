/*
 * Rebuilds a link's stored hierarchy path after loading or copying. It keeps the matching reverse
 * link on the target object in step by searching the target's GLink(Clone) children.
 */
using UnityEngine;
[System.Serializable]
public class GLink : MonoBehaviour {
    public cLink myCLink;
	// Use this for initialization
	void Start () {
	}
	
    // Wenn geladen oder kopiert wird
    public void CorrectPath(GameObject myGame)
    {
        if (myGame == null)
        {
            return;
        }
        GameObject upObject = myGame;
        string correctPath = "";
        // Builds the path upward, for example Kugel under Gruppe under InstObjekte gives
        // InstObjekte/Gruppe/Kugel. myGame must sit below an object named InstObjekte.
        while (upObject.name != "InstObjekte")
        {
            correctPath = "/" + upObject.name + correctPath;
            upObject = upObject.transform.parent.gameObject;
        }
        correctPath = "InstObjekte" + correctPath;


        string myPfadMerk = myCLink.myPfad;
        myCLink.myPfad = correctPath;
        GameObject myZiel = GameObject.Find(myCLink.pfadNameZiel);
        // Only the first child whose target equals the old path is rewritten to the new path.
        for (int m = 0; m < myZiel.transform.childCount; m++)
        {
            GameObject childLC = myZiel.transform.GetChild(m).gameObject;
            if (childLC.name == "GLink(Clone)")
            {
                GLink myGLink = childLC.GetComponent<GLink>();
                if (myPfadMerk == myGLink.myCLink.pfadNameZiel)
                {
                    myGLink.myCLink.pfadNameZiel = myCLink.myPfad;
                    break;
                }
            }
        }
    }
}
