/*
 * Spawns copies of the cube found under "Vorlagen" into "InstObjekte" at fixed test positions.
 * TestAufsetzen must run first, because it finds the template and the parent, seeds the name
 * counter and places two cubes. SetzeWuerfel and HalbiereWuerfel rely on that state, and
 * HalbiereWuerfel acts on the most recently made cube.
 */
using UnityEngine;

public class TestHilfe : MonoBehaviour {
	
	/// <summary>
	/// Holds the most recently made cube, which is overwritten by every spawn.
	/// </summary>
	GameObject myWürfel2;
	GameObject myWürfel;
	GameObject instObj;
	Rigidbody myRigid2;
	/// <summary>
	/// Running counter used to build unique names for the cubes.
	/// </summary>
	int iNumWürfelInst;

	public void TestAufsetzen(int iNumWuerfelInst2)
	{
		GameObject vorlObj = GameObject.Find ("Vorlagen");
		// When several children are named "Würfel", the last one in child order becomes the
		// template.
		for (int i=0; i<vorlObj.transform.childCount; i++) {
			GameObject aktObj = vorlObj.transform.GetChild (i).gameObject;
			if (aktObj.name == "Würfel") myWürfel = aktObj;
		}
		instObj = GameObject.Find ("InstObjekte");

		iNumWürfelInst = iNumWuerfelInst2;
		
		MachWuerfel (new Vector3 (-20, 10, -300));
		MachWuerfel (new Vector3 (20, 10, -300));
	}

    void MachWuerfel(Vector3 pos)
    {
        myWürfel2 = (GameObject)Instantiate(myWürfel);
        myWürfel2.transform.parent = instObj.transform;
        // Post-increment puts the old counter into the name: a counter of 5 gives "Würfel15" and
        // leaves the counter at 6.
        myWürfel2.name = "Würfel" + (iNumWürfelInst++ + 10).ToString();

        myRigid2 = myWürfel2.GetComponent<Rigidbody>();
        myRigid2.transform.position = pos;
        myRigid2.transform.rotation = Quaternion.Euler(0, 0, 0);
        // Every axis is frozen while the copy's Wuerfel script is disabled and the object is
        // activated; the next line clears the constraints again, so the cube ends up free.
        myRigid2.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
        myWürfel2.GetComponent<RasterObjekte.Wuerfel>().enabled = false;
        myWürfel2.SetActive(true);
        myRigid2.constraints = RigidbodyConstraints.None;
    }

    /// <summary>
    /// Only the values 1 to 4 spawn a cube; any other value does nothing.
    /// </summary>
    public void SetzeWuerfel(int i)
    {
        switch(i)
        {
            case 1:
                {
                    MachWuerfel(new Vector3(0, 10, -300));
                    break;
                }
            case 2:
                {
                    MachWuerfel(new Vector3(0, 10, -290));
                    break;
                }
            case 3:
                {
                    MachWuerfel(new Vector3(-10, 30, -300));
                    break;
                }
            case 4:
                {
                    MachWuerfel(new Vector3(10, 30, -300));
                    break;
                }
        }
    }

    void MachWuerfelBreiter(Vector3 pos)
    {
        myWürfel2 = (GameObject)Instantiate(myWürfel);
        myWürfel2.transform.parent = instObj.transform;
        myWürfel2.name = "Würfel" + (iNumWürfelInst++ + 10).ToString();

        myRigid2 = myWürfel2.GetComponent<Rigidbody>();
        myRigid2.transform.position = pos;
        myRigid2.transform.rotation = Quaternion.Euler(0, 0, 0);
        // Unlike MachWuerfel, this copy is made twice as wide in X and Z.
        myRigid2.transform.localScale = new Vector3(2, 1, 2);
        myRigid2.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
        myWürfel2.GetComponent<RasterObjekte.Wuerfel>().enabled = false;
        myWürfel2.SetActive(true);
        myRigid2.constraints = RigidbodyConstraints.None;
    }

    public void HalbiereWuerfel()
    {
        // Needs a cube to have been made first, because myRigid2 is null until then. It sets the
        // scale absolutely and moves the cube 5 units toward -Z.
        myRigid2.transform.localScale = new Vector3(1, 1, 0.5f);
        myRigid2.transform.position += new Vector3(0, 0, -5f);

    }

}
