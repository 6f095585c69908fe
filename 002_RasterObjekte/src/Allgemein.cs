/*
 * Applies the Batch component's parameter material to a changed object that has a MatScript,
 * records that paint step through bMalen, and always closes the step with stepEnd.
 */
using UnityEngine;

public class Allgemein : MonoBehaviour
{

    private Batch myBatchScript;
    private GameObject myInactive;
    private MatScript myMatScript;

    public void BatchChange(GameObject myObjectChanged, int iDalt)
    {
        // Batch is looked up on InaktivierbareObjekte on the first call only and cached after
        // that.
        if (myBatchScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myBatchScript = myInactive.GetComponent<Batch>();
        }
        myMatScript = myObjectChanged.GetComponent<MatScript>();
        if (myMatScript != null)
        {
            matTyp myNew = myBatchScript.getParameterMaterial();
            if (myNew != matTyp.none)
            {
                myMatScript.ChangeMaterial(myNew);
            }
            myBatchScript.bMalen(myObjectChanged, myNew, true);

        }
        myBatchScript.stepEnd();
    }
}
