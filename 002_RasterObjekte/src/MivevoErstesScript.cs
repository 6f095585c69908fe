/*
 * Moves the camera with the arrow keys every frame. Holding Escape opens an OnGUI menu: the camera
 * returns to the pose saved in Start, MouseLook is disabled and the cursor is shown. The menu can
 * quit, resume after another reset to the start pose, or toggle two slider windows for fHelligkeit
 * (0 to 2) and fSpot (0 to 50).
 */
using UnityEngine;
using RasterObjekte;

public class MivevoErstesScript : MonoBehaviour
{
    /// <summary>
    /// Movement speed in units per second; each step is scaled by Time.deltaTime, so the speed does
    /// not depend on frame rate.
    /// </summary>
    public float tSpeed = 10f;
    public float rSpeed = 50f;

    public bool menu;

    private Vector3 sPosition;
    private Quaternion sRotation;

    private MouseLook myMouse;

    private bool aBool;
    private int iCount;

    public static class AppHelper
    {

        public static void Quit()
        {
            Application.Quit();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Pose captured once at startup; both Escape and the Weiter button return to it.
        sPosition = transform.position;
        sRotation = transform.rotation;

        myMouse = GetComponent<MouseLook>();
    }

    // Update is called once per frame
    void Update()
    {
        ChangePosition();

        // GetKey stays true on every frame the key is held, so the reset and the log entry repeat
        // until the key is released.
        if (Input.GetKey(KeyCode.Escape)){
            menu = true;
            myMouse.enabled = false;

            Debug.Log("Escape gedrückt");

            transform.position = sPosition;
            transform.rotation = sRotation;

            Cursor.visible = true;
        }
    }

    public float fHelligkeit = 1f;

    public float fSpot = 20f;

    private bool showPopUpWindow;

    void Awake() {
        showPopUpWindow = false;
    }

    void OnGUI() {
        if (!menu) {
            GUILayout.Label("Für Menü bitte Escape drücken!");
        }
        else {
            // Both window rects are fixed positions that are built anew on every OnGUI call.
            Rect rect = new Rect(20, 100, 200, 50);

            Rect rect2 = new Rect(20, 170, 200, 50);

            if (GUILayout.Button("Beenden")) {
                AppHelper.Quit();
            }

            if (GUILayout.Button("Weiter")) {
                menu = false;
                myMouse.enabled = true;
                transform.position = sPosition;
                transform.rotation = sRotation;
            }  

            if (GUILayout.Button("Licht")) {
                // One toggle opens or closes both windows; ids 0 and 1 keep them distinct for
                // GUI.Window.
                showPopUpWindow = !showPopUpWindow;
            }

            if (showPopUpWindow) {
                rect = GUI.Window (0, rect, getHelligkeit, "Bitte Helligkeit eingeben!"); 
                rect2 = GUI.Window (1, rect2, getSpot, "Bitte Spot regeln!");
            }
        }
    }

    void ChangePosition()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            transform.Translate(Vector3.forward * tSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            transform.Translate(Vector3.back * tSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            transform.Translate(Vector3.left * tSpeed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            transform.Translate(Vector3.right * tSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Window callback; the slider writes straight into the public field on every GUI pass while
    /// the window is open.
    /// </summary>
    void getHelligkeit(int windowID) {
        fHelligkeit = GUILayout.HorizontalSlider(fHelligkeit, 0f, 2f);
    }

    void getSpot(int windowID) {
        fSpot = GUILayout.HorizontalSlider(fSpot, 0f, 50f);
    }
}
