/*
 * Works like MBScript but reads the label at VerschiebbarerBereich/Rahmen2/Infotext2, a text
 * nested one frame deeper. Update mirrors the public text into that label every frame, and OnGUI
 * keeps searching children until it finds the MBButton to hook up.
 */
using UnityEngine;
using UnityEngine.UI; //damit auf Unity UI zugegriffen werden kann, default: using UnityEngine.UI

public class MBScriptScroll : MonoBehaviour
{

    public string text;
    private Text myInfotext;
    private Transform myInfotextR;
    private Transform myBuTrans;
   private Button myButton;

  
    

    void Start()
    {


        //verschiebbarer Bereich

        myInfotextR = transform.Find("VerschiebbarerBereich/Rahmen2/Infotext2");
        myInfotext = myInfotextR.GetComponentInChildren<Text>();

        myBuTrans = transform.gameObject.transform.Find("VerschiebbarerBereich/MBButton");









    }

    // Update is called once per frame
    void Update()
    {
        myInfotext.text = text;
    }

    void OnGUI()
    {
        // The search covers inactive children and stops at the first button named MBButton, so
        // only that one gets the click handler.
        if (myButton == null)
        {
            Button[] b = gameObject.GetComponentsInChildren<Button>(true);


            foreach (var x in b)
            {


                if (x.name == "MBButton")
                {
                    myButton = x;
                    myButton.onClick.AddListener(OnButtonMBOKPressedxx);
                    return;

                }
            }
        }
    }

    public void OnButtonMBOKPressedxx()
    {
        // Clearing the field as well as the label keeps Update from writing the old message back
        // after the panel is reactivated.
        text = "";
        myInfotext.text = "";
        gameObject.SetActive(false);
    }
}
