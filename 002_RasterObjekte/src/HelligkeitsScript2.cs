/*
 * Drives scene lighting from a DalvoZo component's brightness values. Start finds the DalvoZo, the
 * skybox materials and the area light. Each frame, Update then sets this object's light from those
 * values, derives the area light and ambient colour from it, and picks a skybox by intensity band.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HelligkeitsScript2 : MonoBehaviour {

    private String[] skyboxesText = {"SkyNightStarry", "SkyMoonShine", "SkyDawn", "SkyOvercast01", "Sunny 01A"};

    private DalvoZo myScript;

    private Material[] mySkyboxes;

    private int iSkybox = 0;

    private GameObject myAreaLight;
    private Light myAreaLightScript;
    private Light myDirectionalLightScript;

    void Start() {
        GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>().activate("Stillstandskamera");

        myScript = FindObjectOfType<DalvoZo>();

        // This call also returns loaded assets that are not in the scene. Each material is stored
        // in the slot whose skyboxesText name it matches, and a name with no match leaves its slot
        // null.
        Material[] myArray = Resources.FindObjectsOfTypeAll<Material>();
        mySkyboxes = new Material[skyboxesText.Length];
        foreach (Material item in myArray) {
            //skybox
            for (int i = 0; i < skyboxesText.Length; i++) {
                if (item.name == skyboxesText[i]) {
                    mySkyboxes[i] = item;
                }
            }
        }
        myAreaLight = GameObject.Find("Area Light");
        myAreaLightScript = myAreaLight.GetComponent<Light>();
        myDirectionalLightScript = GetComponent<Light>();
    }
    
    void Update() {
        // Skips frames until a DalvoZo has been found.
        if (myScript) {

            myDirectionalLightScript.intensity = myScript.fHelligkeit * 3.0f * myScript.bHelligkeit;

            // The area light gets a thirtieth of the directional intensity, so 0.6 gives 0.02.
            myAreaLightScript.intensity = myDirectionalLightScript.intensity / 30;

            // The bands are tested in rising order. An intensity of 0.5 fails the 0.1 and 0.3
            // checks and picks index 2, while 1.2 or more picks the last name.
            if (myDirectionalLightScript.intensity < 0.1f) {
                iSkybox = 0;
            }
            else if (myDirectionalLightScript.intensity < 0.3f) {
                iSkybox = 1;
            }
            else if (myDirectionalLightScript.intensity < 0.7f) {
                iSkybox = 2;
            }
            else if (myDirectionalLightScript.intensity < 1.2f) {
                iSkybox = 3;
            }
            else {
                iSkybox = skyboxesText.Length-1;
            }
            RenderSettings.skybox = mySkyboxes[iSkybox];
            RenderSettings.ambientLight =
                new Color(GetComponent<Light>().intensity / 20, GetComponent<Light>().intensity / 20,
                    GetComponent<Light>().intensity / 20);

        }
    }
}
