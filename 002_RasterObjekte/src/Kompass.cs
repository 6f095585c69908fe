/*
 * Keeps a compass object at a fixed world orientation and switches the textures and emission
 * colour of its two layers according to a brightness read from the DalvoZo on its grandparent.
 * Awake caches both layer materials, gives the lower layer its own copy, and takes hue and
 * saturation from the upper emission colour. Update resets the rotation and calls setHelligkeit
 * only when the source brightness differs from the stored one.
 */
using UnityEngine;

public class Kompass : MonoBehaviour {
    public Texture tKompassBlatt = null;
    public Texture tKompassBlattN = null;
    public Texture tKompassBlattSp = null;
    public Texture tKompassBlattSpN = null;
    /// <summary>
    /// Scales the source brightness; results below fHelligkeitsSchwelle switch to the N textures.
    /// </summary>
    public float fHelligkeitDimm = 1f;
    public float fHelligkeitsSchwelle = 0.4f;
    DalvoZo myStillstandsScript = null;
    GameObject myEbeneOben = null;
    Material myMaterialOben = null;
    GameObject myEbeneUnten = null;
    Material myMaterialUnten = null;
    /// <summary>
    /// RGBToHSV in Awake fills colorvalue with the hue, saturation with the saturation and
    /// fHelligkeit with the value; setHelligkeit then replaces fHelligkeit.
    /// </summary>
    float fHelligkeit, saturation, colorvalue;
    Color myColor;

    /// <summary>
    /// Needs a grandparent with DalvoZo and children "EbeneOben" and "EbeneUnten"
    /// each with a Renderer.
    /// </summary>
    void Awake() {
        myStillstandsScript = transform.parent.parent.gameObject.GetComponent<DalvoZo>();
        // Das Material wird zwei mal benötigt, normal und "gelöscht". 1. Matrial holen und 2. Material kopieren
        // Object der oberen Ebene
        myEbeneOben = transform.Find("EbeneOben").gameObject;
        // Material des Objektes Übernehmen
        myMaterialOben = myEbeneOben.GetComponent<Renderer>().sharedMaterial;
        // Object der unteren Ebene
        myEbeneUnten = transform.Find("EbeneUnten").gameObject;
        // Material des Objektes Übernehmen
        myMaterialUnten = myEbeneUnten.GetComponent<Renderer>().sharedMaterial;
        // Ein neues Material anlegen
        // Neues Material dem Object zuweisen
        myEbeneUnten.GetComponent<Renderer>().sharedMaterial = new Material(myMaterialUnten);
        // The lower layer edits its own copy of the material, so its changes reach no other
        // renderer. The upper layer's sharedMaterial is edited directly, and its changes reach
        // every renderer that shares it.
        myEbeneUnten.GetComponent<Renderer>().sharedMaterial.name = "Kompass2";
        myMaterialUnten = myEbeneUnten.GetComponent<Renderer>().sharedMaterial;
        Color.RGBToHSV(myMaterialOben.GetColor("_EmissionColor"), out colorvalue,out saturation, out fHelligkeit);
        setHelligkeit();
    }

    void Update() {
        // Resets the world rotation every frame, so the compass keeps its orientation however its
        // parents turn.
        transform.rotation = Quaternion.identity;
        if (myStillstandsScript.fHelligkeit != fHelligkeit) setHelligkeit();
    }

    void setHelligkeit(){
        // Example with fHelligkeitDimm 1 and threshold 0.4: a source value of 0.5 keeps the normal
        // textures with emission value 0.5. A source value of 0.3 selects the N textures with
        // emission value 1.
        fHelligkeit = myStillstandsScript.fHelligkeit*fHelligkeitDimm;
        if(fHelligkeit < fHelligkeitsSchwelle) {
            myMaterialOben.SetTexture("_MainTex",tKompassBlattN);
            myMaterialOben.SetTexture("_MetallicGlossMap",tKompassBlattN);
            myMaterialOben.SetTexture("_EmissionMap",tKompassBlattN);
            myMaterialUnten.SetTexture("_MainTex",tKompassBlattSpN);
            myMaterialUnten.SetTexture("_MetallicGlossMap",tKompassBlattSpN);
            myMaterialUnten.SetTexture("_EmissionMap",tKompassBlattSpN);
            // Below the threshold the emission uses full value 1, whatever the brightness.
            myColor = Color.HSVToRGB(colorvalue,saturation,1f);
        } else {
            myMaterialOben.SetTexture("_MainTex",tKompassBlatt);
            myMaterialOben.SetTexture("_MetallicGlossMap",tKompassBlatt);
            myMaterialOben.SetTexture("_EmissionMap",tKompassBlatt);
            myMaterialUnten.SetTexture("_MainTex",tKompassBlattSp);
            myMaterialUnten.SetTexture("_MetallicGlossMap",tKompassBlattSp);
            myMaterialUnten.SetTexture("_EmissionMap",tKompassBlattSp);
            myColor = Color.HSVToRGB(colorvalue,saturation,fHelligkeit);
        }
        // Both layers receive the same emission colour.
        myMaterialOben.SetColor("_EmissionColor", myColor);
        myMaterialUnten.SetColor("_EmissionColor", myColor);
    }
}
