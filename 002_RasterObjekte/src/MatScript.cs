/*
 * Resolves a matTyp value to a Material by passing its name to Inaktiv.GetMaterial on the scene
 * object InaktivierbareObjekte, and puts the result on this object's Renderer. Each public entry
 * point looks up Inaktiv before calling getMat, which reads it and leaves its answer in myMat.
 * startMatTyp is the lasting type, while myMatTypAct is the one set by the change calls.
 * ChangeMaterialNeu and ChangeMaterialColorNeu work on a Material or Color directly.
 */
using UnityEngine;

public class MatScript : MonoBehaviour
{


    /// <summary>
    /// persistMat applies this type and ChangeMaterial overwrites it, while ChangeMaterialTemp
    /// leaves it alone.
    /// </summary>
    public matTyp startMatTyp;
    /// <summary>
    /// When false, Awake disables the component; that only stops Unity callbacks, and the public
    /// methods below still work when called.
    /// </summary>
    public bool selfInit;
    /// <summary>
    /// Holds the result of the most recent lookup; getMat and getMatX write it and callers read it
    /// immediately after.
    /// </summary>
    private Material myMat;

    /// <summary>
    /// An empty string selects the per-object copy branch in ChangeMaterialNeu and the
    /// instanced-material branch in ChangeMaterialColorNeu.
    /// </summary>
    public string myMatPath = "";
    /// <summary>
    /// Stays none until ChangeMaterial or ChangeMaterialTemp sets it, so getMatAct falls back to
    /// startMatTyp until then.
    /// </summary>
    private matTyp myMatTypAct;
    private Inaktiv myInactivScript;

    public void Awake()
    {
        if (!selfInit)
        {
            //  default
            enabled = false;
        }

    }

    public void Start()
    {
    }


    /// <summary>
    /// Applies startMatTyp to the renderer; does nothing for matTyp.none or when the object has no
    /// Renderer.
    /// </summary>
    public void persistMat()
    {
        if (startMatTyp == matTyp.none)
        {
            //	default
            return;
        }

        // getMat reads myInactivScript, so it is set here before the lookup; every public method
        // that calls getMat repeats this.
        GameObject g2 = GameObject.Find("InaktivierbareObjekte");
        myInactivScript = g2.GetComponent<Inaktiv>();

        Renderer myRend = gameObject.GetComponent<Renderer>();
        if (myRend == null)
        {
            return;

        }

        getMat(startMatTyp);
        myRend.sharedMaterial = myMat;
    }

    /// <summary>
    /// Returns the looked-up material without touching the Renderer; none returns null before any
    /// scene lookup.
    /// </summary>
    public Material getMaterial(matTyp myMatTyp)
    {
        if (myMatTyp == matTyp.none)
        {
            return null;

        }

        GameObject g2 = GameObject.Find("InaktivierbareObjekte");
        myInactivScript = g2.GetComponent<Inaktiv>();


        getMat(myMatTyp);
        return myMat;

    }

    /// <summary>
    /// Passes the enum member's name as the key; any value without a case, including none, leaves
    /// myMat null.
    /// </summary>
    private void getMat(matTyp myMatTyp)
    {
        switch (myMatTyp)
        {
            case matTyp.Holz:
                myMat = myInactivScript.GetMaterial("Holz");
                break;
            case matTyp.Leinen:
                myMat = myInactivScript.GetMaterial("Leinen");
                break;
            case matTyp.Stein:
                myMat = myInactivScript.GetMaterial("Stein");
                break;
            case matTyp.Gras:
                myMat = myInactivScript.GetMaterial("Gras");
                break;
            case matTyp.weiss:
                myMat = myInactivScript.GetMaterial("weiss");
                break;
            case matTyp.schwarz:
                myMat = myInactivScript.GetMaterial("schwarz");
                break;
            case matTyp.rot:
                myMat = myInactivScript.GetMaterial("rot");
                break;
            case matTyp.gelb:
                myMat = myInactivScript.GetMaterial("gelb");
                break;
            case matTyp.gruen:
                myMat = myInactivScript.GetMaterial("gruen");
                break;
            case matTyp.blau:
                myMat = myInactivScript.GetMaterial("blau");
                break;
            case matTyp.rosa:
                myMat = myInactivScript.GetMaterial("rosa");
                break;
            case matTyp.transparent:
                myMat = myInactivScript.GetMaterial("transparent");
                break;
            case matTyp.linienShader:
                myMat = myInactivScript.GetMaterial("linienShader");
                break;

            case matTyp.CursorGruen:
                myMat = myInactivScript.GetMaterial("CursorGruen");
                break;
            case matTyp.CursorRot:
                myMat = myInactivScript.GetMaterial("CursorRot");
                break;




            default:
                myMat = null;
                break;
        }


    }



    /// <summary>
    /// Same lookup as getMat without the none check; none falls to default and returns
    /// null.
    /// </summary>
    public Material getMatX(matTyp myMatTyp)
    {

        GameObject g2 = GameObject.Find("InaktivierbareObjekte");
        myInactivScript = g2.GetComponent<Inaktiv>();


        switch (myMatTyp)
        {
            case matTyp.Holz:
                myMat = myInactivScript.GetMaterial("Holz");
                break;
            case matTyp.Leinen:
                myMat = myInactivScript.GetMaterial("Leinen");
                break;
            case matTyp.Stein:
                myMat = myInactivScript.GetMaterial("Stein");
                break;
            case matTyp.Gras:
                myMat = myInactivScript.GetMaterial("Gras");
                break;
            case matTyp.weiss:
                myMat = myInactivScript.GetMaterial("weiss");
                break;
            case matTyp.schwarz:
                myMat = myInactivScript.GetMaterial("schwarz");
                break;
            case matTyp.rot:
                myMat = myInactivScript.GetMaterial("rot");
                break;
            case matTyp.gelb:
                myMat = myInactivScript.GetMaterial("gelb");
                break;
            case matTyp.gruen:
                myMat = myInactivScript.GetMaterial("gruen");
                break;
            case matTyp.blau:
                myMat = myInactivScript.GetMaterial("blau");
                break;
            case matTyp.rosa:
                myMat = myInactivScript.GetMaterial("rosa");
                break;
            case matTyp.transparent:
                myMat = myInactivScript.GetMaterial("transparent");
                break;
            case matTyp.linienShader:
                myMat = myInactivScript.GetMaterial("linienShader");
                break;

            case matTyp.CursorGruen:
                myMat = myInactivScript.GetMaterial("CursorGruen");
                break;
            case matTyp.CursorRot:
                myMat = myInactivScript.GetMaterial("CursorRot");
                break;




            default:
                myMat = null;
                break;
        }



        return myMat;

    }

    /// <summary>
    /// Example: with startMatTyp Holz and no change call yet, this gives Holz; after
    /// ChangeMaterialTemp(rot) it gives rot.
    /// </summary>
    public matTyp getMatAct()
    {
        if (myMatTypAct == matTyp.none)
        {
            return startMatTyp;
        }
        else
        {
            return myMatTypAct;
        }

    }

    /// <summary>
    /// Sets both the active and the lasting type, so a later persistMat reapplies the same
    /// material.
    /// </summary>
    public void ChangeMaterial(matTyp myMatTyp)
    {
        if (myMatTyp == matTyp.none)
        {
            return;

        }



        myMatTypAct = myMatTyp;

        Renderer myRend = gameObject.GetComponent<Renderer>();

        GameObject g2 = GameObject.Find("InaktivierbareObjekte");
        myInactivScript = g2.GetComponent<Inaktiv>();


        getMat(myMatTyp);
        myRend.sharedMaterial = myMat;
        startMatTyp = myMatTyp;



    }

    /// <summary>
    /// Changes only the active type and the Renderer. Example: start with Holz, then
    /// ChangeMaterialTemp(rot) shows rot; persistMat then puts Holz back while getMatAct still
    /// reports rot.
    /// </summary>
    public void ChangeMaterialTemp(matTyp myMatTyp)
    {
        if (myMatTyp == matTyp.none)
        {
            return;

        }



        myMatTypAct = myMatTyp;

        Renderer myRend = gameObject.GetComponent<Renderer>();

        GameObject g2 = GameObject.Find("InaktivierbareObjekte");
        myInactivScript = g2.GetComponent<Inaktiv>();


        getMat(myMatTyp);
        myRend.sharedMaterial = myMat;


    }

    /// <summary>
    /// With an empty myMatPath, reading Renderer.material makes an instance for this renderer
    /// alone, so the colour stays local. With a path set, the shared material is recoloured for
    /// every renderer using it.
    /// </summary>
    public void ChangeMaterialColorNeu(Color myColor)
    {
        Renderer myRend = gameObject.GetComponent<Renderer>();

        if (myMatPath == "")
        {
            GameObject g2 = GameObject.Find("InaktivierbareObjekte");
            myInactivScript = g2.GetComponent<Inaktiv>();


            myMat = gameObject.GetComponent<Renderer>().material;
            myMat.color = myColor;
            myInactivScript.GetActGruppe();


        }
        // After the branch above, sharedMaterial is the new instance, so this sets the same colour
        // again; any exception here is swallowed.
        try
        {
            myRend.sharedMaterial.color = myColor;
        }
        catch
        {
            //  Nix machen
        }
    }

    /// <summary>
    /// Both null checks return before any change, so a missing material or Renderer leaves the
    /// object as it was.
    /// </summary>
    public void ChangeMaterialNeu(Material myMat2)
    {
        if (myMat2 == null)
        {
            return;
        }

        Renderer myRend = gameObject.GetComponent<Renderer>();

        if (myRend == null)
        {
            return;
        }

        // With an empty path a copy is built from shader, texture and colour and assigned to
        // the renderer.
        if (myMatPath == "")
        {
            GameObject g2 = GameObject.Find("InaktivierbareObjekte");
            myInactivScript = g2.GetComponent<Inaktiv>();


            // The copy takes only shader, main texture and colour; other properties start at the
            // shader's defaults, and later edits do not reach myMat2.
            myMat = new Material(myMat2.shader);
            myMat.mainTexture = myMat2.mainTexture;
            myMat.color = myMat2.color;
            myInactivScript.GetActGruppe();
            myRend.sharedMaterial = myMat;
            return;
        }
        try
        {
            // With a path set, the passed material itself is shared, so colour changes made
            // through sharedMaterial also show on its other users.
            myMat = myMat2;
            myRend.sharedMaterial = myMat;
        }
        catch
        {
            //  Nix machen
        }
    }



}
