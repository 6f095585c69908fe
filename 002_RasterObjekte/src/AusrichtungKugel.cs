/*
 * Each frame keeps this object at the Verschiebung object's position, turned only to the
 * Instrument object's yaw with pitch and roll set to zero.
 */
using UnityEngine;

public class AusrichtungKugel : MonoBehaviour
{
    private GameObject myInstrument;
    private GameObject myVerschiebung;
    private Rigidbody myRigid;

    private void Start()
    {
        myInstrument = GameObject.Find("Instrument");
        myVerschiebung = GameObject.Find("Verschiebung");
        myRigid = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        try
        {
            myRigid.transform.rotation = Quaternion.Euler(0, myInstrument.transform.rotation.eulerAngles.y, 0);
            myRigid.transform.position = myVerschiebung.transform.position;
        }
        catch
        {
            // On any failure, such as an object not yet present, the references are looked up
            // again and the copy is retried next frame.
            myInstrument = GameObject.Find("Instrument");
            myVerschiebung = GameObject.Find("Verschiebung");
            myRigid = GetComponent<Rigidbody>();
        }
    }
}
