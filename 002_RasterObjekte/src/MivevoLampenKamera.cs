/*
 * Each frame, moves the camera with the arrow keys and zooms with the plus and minus keys. Holding
 * Escape opens an OnGUI menu, disables MouseLook and shows the cursor while the camera stays where
 * it is. The menu quits, resumes, returns to the pose saved in Start, or toggles windows whose
 * sliders set fHelligkeit and fVolume.
 */
using System;
using RasterObjekte;
using UnityEngine;

/// <summary>
/// Same camera controls as MivevoErstesScript, plus zoom, a volume window, and a resume that
/// keeps the current pose.
/// </summary>
public class MivevoLampenKamera : MonoBehaviour
{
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
        sPosition = transform.position;
        sRotation = transform.rotation;

        myMouse = GetComponent<MouseLook>();
    }

    // Update is called once per frame
    void Update()
    {
        ChangePosition();

        // Held Escape sets the menu again on every frame and leaves the pose alone.
        if (Input.GetKey(KeyCode.Escape)){
            menu = true;
            myMouse.enabled = false;

            Debug.Log("Escape gedrückt");

            Cursor.visible = true;
        }
    }

    public float fHelligkeit = 1f;

    public float fSpot = 20f;

    /// <summary>
    /// Starts at half volume.
    /// </summary>
    public float fVolume = 0.5f;

    private bool showPopUpWindow;
    private bool showPopUpWindow2;

    void Awake() {
        showPopUpWindow = false;
        showPopUpWindow2 = false;
    }

    void OnGUI() {
        if (!menu) {
            GUILayout.Label("Für Menü bitte Escape drücken!");
        }
        else {
            Rect rect = new Rect(20, 150, 200, 50);

            Rect rect2 = new Rect(20, 220, 200, 50);

            if (GUILayout.Button("Beenden")) {
                AppHelper.Quit();
            }

            // Unlike "zum Anfang", resuming keeps the pose.
            if (GUILayout.Button("Weiter")) {
                menu = false;
                myMouse.enabled = true;
            }

            // Returns to the pose captured in Start and closes the menu in the same click.
            if (GUILayout.Button("zum Anfang")) {
                menu = false;
                myMouse.enabled = true;
                transform.position = sPosition;
                transform.rotation = sRotation;
            }

            if (GUILayout.Button("Licht")) {
                showPopUpWindow = !showPopUpWindow;
            }

            if (showPopUpWindow) {
                rect = GUI.Window (0, rect, getHelligkeit, "Bitte Helligkeit eingeben!"); 
            }

            // The window toggled here keeps fVolume between 0 and 1 through getVolume.
            if (GUILayout.Button("Lautstärke")) {
                fVolume = GUILayout.HorizontalSlider(fVolume, 0f, 100f);
                showPopUpWindow2 = !showPopUpWindow2;
            }

            if (showPopUpWindow2) {
                rect2 = GUI.Window (1, rect2, getVolume, "Bitte Lautstärke eingeben!");
            }
        }
    }

    void ChangePosition()
    {
        if (Input.GetKey (KeyCode.UpArrow)) {
            transform.Translate (Vector3.forward * tSpeed * Time.deltaTime);
        }
        if (Input.GetKey (KeyCode.DownArrow)) {
            transform.Translate (Vector3.back * tSpeed * Time.deltaTime);
        }
        if (Input.GetKey (KeyCode.LeftArrow)) {
            transform.Translate (Vector3.left * tSpeed * Time.deltaTime);
        }
        if (Input.GetKey (KeyCode.RightArrow)) {
            transform.Translate (Vector3.right * tSpeed * Time.deltaTime);
        }
        // Each frame the key is held narrows the field of view by 0.1, zooming in; at 60 frames
        // per second one second of holding changes it by 6 degrees. Steps stop once it is zero or
        // below.
        if (Input.GetKey(KeyCode.Equals) || Input.GetKey(KeyCode.KeypadPlus))
        {
            if (GetComponent<Camera>().fieldOfView > 0)
                GetComponent<Camera>().fieldOfView -= 0.1f;
        }
        // Widens the view in the same steps until it reaches about 180 degrees.
        if (Input.GetKey(KeyCode.Minus) || Input.GetKey(KeyCode.KeypadMinus))
        {
            if (GetComponent<Camera>().fieldOfView < 180)
                GetComponent<Camera>().fieldOfView += 0.1f;
        }
    }

    void getHelligkeit(int windowID) {
        fHelligkeit = GUILayout.HorizontalSlider(fHelligkeit, 0f, 2f);
    }

    void getSpot(int windowID) {
        fSpot = GUILayout.HorizontalSlider(fSpot, 0f, 50f);
    }

    /// <summary>
    /// Slider limited to 0 to 1, the range of an AudioSource volume.
    /// </summary>
    void getVolume(int windowID) {
        fVolume = GUILayout.HorizontalSlider(fVolume, 0f, 1f);
    }
}
