/*
 * Holds a multi-object selection and its highlighting. A selection starts either by probing
 * colliders around myPosition with growing spheres or from a given object; further objects can be
 * added and the last one removed. Each highlighted object gets a contrasting material or a black
 * color, and its previous material type and color are pushed onto parallel lists so they can be
 * restored in order. The selection can then be deleted or repainted, both reported to the Batch
 * component, while DalvoZo's bMehrfachSelektion stays raised until the selection ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Auswahl : MonoBehaviour
{
    /// <summary>
    /// Mitte der Sphäre
    /// </summary>
    public Vector3 myPosition;

    public float durchmesser;

    public bool gerastert;

    private int i;
    /// <summary>
    /// Result of the last sphere probe; FortsetzenAuswaehlen scans this same array, so
    /// StartAuswaehlen has to run first.
    /// </summary>
    private Collider[] hitColliders;
    /// <summary>
    /// Last object examined by a scan; Blinken flashes this object.
    /// </summary>
    private GameObject myGame;
    private GameObject myGame2;
    private Inaktiv myInactiveScript;
    /// <summary>
    /// Selected objects in selection order, including block-marked ones and ones without a
    /// Renderer.
    /// </summary>
    private List<GameObject> selectedListGame;
    /// <summary>
    /// Together with selectedListColor, holds one entry per highlighted object, in selection order;
    /// block-marked objects and objects without a Renderer have no entry.
    /// </summary>
    private List<matTyp> selectedListMat;
    /// <summary>
    /// Saved color per highlighted object, or magenta where the restore uses the material type
    /// instead.
    /// </summary>
    private List<Color> selectedListColor;
    /// <summary>
    /// Objects selected without highlighting; every restore skips them.
    /// </summary>
    private List<GameObject> selectedListBlock;
    private Color myColor;
    private Color myColor2;
    /// <summary>
    /// True while a highlight is active; EndeWarten returns its inverse.
    /// </summary>
    private bool bWarten;
    private Batch myBatchScript;
    private DalvoZo myStillstandsScript;

    // Update is called once per frame
    void Update()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        GameObject g = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = g.GetComponentInChildren<Inaktiv>();
        myStillstandsScript = myInactiveScript.GetObject("Stillstandskamera").GetComponent<DalvoZo>();
        myPosition = new Vector3(0f, 0f, 0f);
        // Default probe limit; with 30, the sphere radii tried are 1, 11, 21 and 31.
        durchmesser = 30f;
        gerastert = true;
        i = 0;
    }

    public bool StartAuswaehlen(ref GameObject myGameObject)
    {
        List<string> tags = new List<string>();
        return StartAuswaehlen(ref myGameObject, tags);
    }

    public bool StartAuswaehlen(ref GameObject myGameObject, List<string> tags)
    {
        // A negative limit turns probing off.
        if (durchmesser < 0)
        {
            return false;
        }
        // Raises multi-selection on DalvoZo and calls its lookStop, then starts all four lists
        // empty, so a previous selection is dropped without being restored.
        myStillstandsScript.bMehrfachSelektion = true;
        myStillstandsScript.lookStop();
        bWarten = false;
        selectedListGame = new List<GameObject>();
        selectedListMat = new List<matTyp>();
        selectedListColor = new List<Color>();
        selectedListBlock = new List<GameObject>();
        // The radius starts at 1 and grows by 10 until something is hit or it exceeds durchmesser
        // + 10. For example, with durchmesser 30 the radii 1, 11, 21 and 31 are probed, and the
        // loop stops when the radius reaches 41.
        float myFloat = 1f;
        for (int j = 0; j < 1000; j++)
        {
            hitColliders = Physics.OverlapSphere(myPosition, myFloat);
            if (hitColliders.Length >= 1)
            {
                break;
            }
            else
            {
                myFloat += 10f;
                if (myFloat > durchmesser + 10f)
                {
                    break;
                }
            }
        }
        // hitColliders now holds the last probe's result, which may be empty.
        if (hitColliders.Length >= 1)
        {
            myGame2 = null;
            bool gefunden = false;
            for (i = 0; i < hitColliders.Length; i++)
            {
                myGame = hitColliders[i].gameObject;
                if (myGame != null)
                {
                    if (myGame.GetComponent<Renderer>() != null)
                    {
                        // The first Renderer object that passes the tag filter becomes the
                        // candidate; a later hit replaces it only if it is tagged wandwuerfel and
                        // lies higher than the current candidate.
                        if (!gefunden || (myGame.tag == "wandwuerfel" && myGame.transform.position.y > myGame2.transform.position.y))
                        {
                            // An object whose tag is not listed leaves gefunden false, so the next
                            // hit can still become the first candidate.
                            if (tags.Count > 0)
                            {
                                foreach (string myTag in tags)
                                {
                                    if (myGame.tag == myTag)
                                    {
                                        myGame2 = myGame;
                                        gefunden = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                myGame2 = myGame;
                                gefunden = true;
                            }
                        }
                    }
                }
            }
            if (myGame2 != null)
            {
                selectedListGame.Add(myGame2);
                // Saves the pick's start material type and current color, then shows it in
                // matTyp.schwarz when its color is light (grayscale above 0.8), otherwise in
                // matTyp.weiss.
                myColor = myGame2.GetComponent<Renderer>().material.color;
                matTyp mtOld = myGame2.GetComponent<MatScript>().startMatTyp;
                selectedListMat.Add(mtOld);
                selectedListColor.Add(myColor);
                matTyp mt = matTyp.weiss;
                if (myColor.grayscale > 0.8f)
                {
                    mt = matTyp.schwarz;
                }
                myGame2.GetComponent<Renderer>().sharedMaterial = myGame2.GetComponent<MatScript>().getMaterial(mt);

                bWarten = true;
                myGameObject = myGame2;
                return true;
            }
            else
            {
                myGameObject = null;
                return false;
            }
        }
        else
        {
            myGameObject = null;
            return false;
        }
    }

    public bool StartAuswaehlen2(GameObject myGameObject)
    {
        List<string> tags = new List<string>();
        return StartAuswaehlen2(myGameObject, tags);
    }

    public bool StartAuswaehlen2(GameObject myGameObject, List<string> tags)
    {
        return StartAuswaehlen2(myGameObject, tags, false);
    }

    /// <summary>
    /// Starts a selection from a known object instead of probing. With bBlockMark the object goes
    /// to selectedListBlock without highlighting, so nothing is saved for it. Returns true for any
    /// non-null object, even one without a Renderer, which is then not selected.
    /// </summary>
    public bool StartAuswaehlen2(GameObject myGameObject, List<string> tags, bool bBlockMark)
    {
        myStillstandsScript.bMehrfachSelektion = true;
        myStillstandsScript.lookStop();
        bWarten = false;
        selectedListGame = new List<GameObject>();
        selectedListMat = new List<matTyp>();
        selectedListColor = new List<Color>();
        selectedListBlock = new List<GameObject>();

        if (myGameObject != null && myGameObject.GetComponent<Renderer>() != null)
        {
            if (tags.Count > 0)
            {
                foreach (string myTag in tags)
                {
                    if (myGameObject.tag == myTag)
                    {
                        break;
                    }
                }
            }
        }
        if (myGameObject != null)
        {
            if (myGameObject.GetComponent<Renderer>() != null)
            {
                selectedListGame.Add(myGameObject);
                if (!bBlockMark)
                {
                    markMe(myGameObject);
                }
                else
                {
                    selectedListBlock.Add(myGameObject);
                }
            }
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Highlights an object and pushes exactly one entry onto both saved lists. Objects without a
    /// MatScript, or whose start type is none, get their color saved and turned black; the others
    /// save their start type with magenta as placeholder and switch to matTyp.schwarz above
    /// grayscale 0.5, otherwise to matTyp.weiss.
    /// </summary>
    private void markMe(GameObject myGameObject)
    {
        MatScript myMat = myGameObject.GetComponent<MatScript>();
        if (myMat == null || myMat.startMatTyp == matTyp.none)
        {
            myColor = myGameObject.GetComponent<Renderer>().material.color;
            selectedListColor.Add(myColor);
            selectedListMat.Add(matTyp.none);
            myColor2 = Color.black;
            myGameObject.GetComponent<Renderer>().material.color = myColor2;

        }
        else
        {
            matTyp mtOld = myGameObject.GetComponent<MatScript>().startMatTyp;

            selectedListColor.Add(Color.magenta);
            selectedListMat.Add(mtOld);
            matTyp mt = matTyp.weiss;
            myColor = myGameObject.GetComponent<Renderer>().material.color;
            if (myColor.grayscale > 0.5f)
            {
                mt = matTyp.schwarz;
            }
            myGameObject.GetComponent<Renderer>().sharedMaterial = myGameObject.GetComponent<MatScript>().getMaterial(mt);
        }
        bWarten = true;
    }

    public bool FortsetzenAuswaehlen(ref GameObject myGameObject)
    {
        List<string> tags = new List<string>();
        return FortsetzenAuswaehlen(ref myGameObject, tags);
    }

    /// <summary>
    /// Adds the highest remaining object with a Renderer from the last probe that is not yet
    /// selected, is not tagged Floor and passes the tag filter, then highlights it. Repeated calls
    /// therefore take the hits from the top down, and the method returns false once none is left.
    /// </summary>
    public bool FortsetzenAuswaehlen(ref GameObject myGameObject, List<string> tags)
    {
        myGame2 = null;
        bool gefunden = false;
        for (i = 0; i < hitColliders.Length; i++)
        {
            myGame = hitColliders[i].gameObject;
            if (myGame != null)
            {
                if (myGame.GetComponent<Renderer>() != null)
                {
                    if (!gefunden || myGame.transform.position.y > myGame2.transform.position.y)
                    {
                        if (!selectedListGame.Contains(myGame))
                        {
                            if (myGame.tag != "Floor")
                            {
                                if (tags.Count > 0)
                                {
                                    foreach (string myTag in tags)
                                    {
                                        if (myTag == myGame.tag)
                                        {
                                            myGame2 = myGame;
                                            gefunden = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    myGame2 = myGame;
                                    gefunden = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        if (myGame2 != null)
        {
            selectedListGame.Add(myGame2);
            myGameObject = myGame2;
            markMe(myGameObject);
            return true;
        }
        else
        {
            myGameObject = null;
            return false;
        }
    }

    public bool AuswaehlenWeiter(GameObject myGameObject)
    {
        List<string> tags = new List<string>();
        return AuswaehlenWeiter(myGameObject, tags);
    }

    /// <summary>
    /// Rejects objects that are already selected, tagged Floor, or whose tag is missing from a
    /// non-empty tags list. An object without a Renderer is still added but is not highlighted, so
    /// it has no saved entries.
    /// </summary>
    public bool AuswaehlenWeiter(GameObject myGameObject, List<string> tags)
    {
        if (selectedListGame.Contains(myGameObject))
        {
            return false;
        }
        if (myGameObject.tag == "Floor")
        {
            return false;
        }
        if (tags.Count > 0 && !tags.Contains(myGameObject.tag))
        {
            return false;
        }
        selectedListGame.Add(myGameObject);
        if (myGameObject.GetComponent<Renderer>() != null)
        {
            markMe(myGameObject);
        }
        return true;
    }

    /// <summary>
    /// Undoes the last addition. A highlighted object owns the last entries of the saved lists, so
    /// those are restored and popped only when the object has a Renderer and is not block-marked:
    /// the material type if it is not none, otherwise the color.
    /// </summary>
    public bool AuswaehlenZurueck()
    {
        if (selectedListGame.Count == 0)
        {
            return false;
        }
        GameObject myGame = selectedListGame[selectedListGame.Count - 1];
        if (myGame.GetComponent<Renderer>() != null && !selectedListBlock.Contains(myGame))
        {
            if (selectedListMat[selectedListMat.Count - 1] != matTyp.none)
            {
                myGame.GetComponent<Renderer>().sharedMaterial = myGame.GetComponent<MatScript>().getMaterial(selectedListMat[selectedListMat.Count - 1]);
            }
            else
            {
                myGame.GetComponent<Renderer>().material.color = selectedListColor[selectedListMat.Count - 1];
            }
            selectedListMat.RemoveAt(selectedListMat.Count - 1);
            selectedListColor.RemoveAt(selectedListColor.Count - 1);
        }
        selectedListBlock.Remove(myGame);
        selectedListGame.RemoveAt(selectedListGame.Count - 1);
        return true;
    }

    /// <summary>
    /// True before any highlight, after a failed StartAuswaehlen, and once Blinken has finished.
    /// </summary>
    public bool EndeWarten()
    {
        if (bWarten)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Ends the selection without restoring, so the highlighting stays on the objects.
    /// </summary>
    public void AuswahlAufh()
    {
        selectedListGame.Clear();
        selectedListMat.Clear();
        selectedListColor.Clear();
        selectedListBlock.Clear();
        myStillstandsScript.bMehrfachSelektion = false;
    }

    /// <summary>
    /// Restores each highlighted non-block object, then ends the selection. k advances only when an
    /// object is restored, which matches the order in which entries were pushed. The object's
    /// current MatScript start type decides between restoring the saved type and the saved color.
    /// </summary>
    public void AuswahlAufheben()
    {
        if (selectedListGame == null || selectedListGame.Count == 0)
        {
            return;
        }
        int k = 0;
        foreach (GameObject myGame in selectedListGame)
        {
            if (!selectedListBlock.Contains(myGame))
            {
                if (myGame.GetComponent<MatScript>() != null && myGame.GetComponent<MatScript>().startMatTyp != matTyp.none)
                {
                    if (myGame != null && myGame.GetComponent<Renderer>() != null)
                    {
                        myGame.GetComponent<Renderer>().sharedMaterial = myGame.GetComponent<MatScript>().getMaterial(selectedListMat[k++]);
                    }
                }
                else
                {
                    if (myGame != null && myGame.GetComponent<Renderer>() != null)
                    {
                        myGame.GetComponent<Renderer>().material.color = selectedListColor[k++];
                    }
                }
            }
        }
        selectedListGame.Clear();
        selectedListMat.Clear();
        selectedListColor.Clear();
        selectedListBlock.Clear();
        myStillstandsScript.bMehrfachSelektion = false;
    }

    /// <summary>
    /// Roof parts are resolved upward to the object that has Dach, and the plate named by its first
    /// child's GLink target path gets hasDach cleared; wall cubes run fetchIDs first.
    /// DalvoZo.LDelTree runs before Destroy.
    /// </summary>
    public void AuswahlLoeschen()
    {
        bool bFirst = false;
        foreach (var myGame in selectedListGame)
        {
            if (myGame != null)
            {
                GameObject myHaupt = null;
                if (myGame.tag == "Dachteil")
                {
                    myHaupt = GetDachDir(myGame.transform);
                    GameObject myPlate = GameObject.Find(myHaupt.transform.GetChild(0).GetComponent<GLink>().myCLink.pfadNameZiel);
                    myPlate.GetComponent<RasterObjekte.Bauplatte>().hasDach = false;
                }
                else if (myGame.tag == "wandwuerfel")
                {
                    myGame.GetComponent<RasterObjekte.Wuerfel2>().fetchIDs(myGame);
                    myHaupt = myGame;
                }
                else
                {
                    myHaupt = myGame;
                }
                if (myStillstandsScript == null)
                {
                    myStillstandsScript = GameObject.Find("Stillstandskamera").GetComponent<DalvoZo>();
                }
                myStillstandsScript.LDelTree(myHaupt);
                // Unity's Destroy takes effect at the end of the frame, so myHaupt can still be
                // queried for iDscript below.
                GameObject.Destroy(myHaupt);
                if (myBatchScript == null)
                {
                    GameObject g = GameObject.Find("InaktivierbareObjekte");
                    myBatchScript = g.GetComponent<Batch>();
                }
                iDscript myScript = null;
                try
                {
                    myScript = myHaupt.GetComponent<iDscript>();
                }
                catch
                {

                }
                // Objects with an iDscript are removed from the batch by ID; the others go through
                // deleteMod, where bFirst is false only for the first such object in this call.
                if (myScript != null)
                {
                    myBatchScript.deleteStep(myScript.iD, "");
                }
                else
                {
                    myBatchScript.deleteMod(myHaupt, bFirst, "", 0);
                    bFirst = true;
                }
            }
        }
        selectedListGame.Clear();
        selectedListMat.Clear();
        selectedListColor.Clear();
        myStillstandsScript.bMehrfachSelektion = false;
    }

    /// <summary>
    /// Walks up from the given transform itself until an object with a Dach component is found, so
    /// an ancestor with Dach is expected.
    /// </summary>
    private GameObject GetDachDir(Transform myTrans)
    {
        GameObject myDir = myTrans.gameObject;
        if (myDir.GetComponent<Dach>() == null)
        {
            myDir = GetDachDir(myDir.transform.parent);
        }
        return myDir;
    }

    /// <summary>
    /// Applies myMat to each selected object that has a MatScript and reports it through bMalen,
    /// passing batch on. An object without a MatScript gets a message box and its color from
    /// selectedListColor at its index in the selection. The lists are then cleared without a
    /// restore pass.
    /// </summary>
    public void AuswahlMalen(matTyp myMat, bool batch)
    {
        bool first = false;
        foreach (GameObject myGame in selectedListGame)
        {
            if (myGame != null)
            {
                if (myGame.GetComponent<Renderer>() != null)
                {
                    if (myGame.GetComponent<MatScript>() != null)
                    {
                        myGame.GetComponent<MatScript>().ChangeMaterial(myMat);
                        if (myBatchScript == null)
                        {
                            GameObject g = GameObject.Find("InaktivierbareObjekte");
                            myBatchScript = g.GetComponent<Batch>();
                        }
                        myBatchScript.bMalen(myGame, myMat, first, batch);
                    }
                    else
                    {
                        myInactiveScript.MessageBox("Dieses Objekt kann nicht bemalt werden");
                        myGame.GetComponent<Renderer>().material.color = selectedListColor[selectedListGame.IndexOf(myGame)];
                    }
                }
            }
        }
        selectedListGame.Clear();
        selectedListMat.Clear();
        selectedListColor.Clear();
        myStillstandsScript.bMehrfachSelektion = false;
    }

    /// <summary>
    /// Draws from a second array into which the enum values from the sixth one onward are copied,
    /// retrying while the drawn value is named none or transparent. The index is
    /// floor(|Random.value * length - 0.01|); with length 8, a value of 0 gives 0.01 → 0 and a
    /// value of 1 gives 7.99 → 7.
    /// </summary>
    public matTyp getBunt()
    {
        int[] M_Array = ((int[])System.Enum.GetValues(typeof(matTyp)));
        int[] M_Array2 = new int[M_Array.Length - 4];
        for (int i = 5; i < M_Array.Length; i++)
        {
            M_Array2[i - 5] = M_Array[i];
        }
        int rand;
        string b;
        do
        {
            rand = M_Array2[(int)Mathf.Floor(Mathf.Abs(Random.value * M_Array2.Length - 0.01f))];
            b = System.Enum.GetName(typeof(matTyp), rand);
        } while (b == "none" || b == "transparent");
        return (matTyp)rand;
    }

    /// <summary>
    /// Coroutine: flashes myGame between myColor and myColor2 in one-second steps, then clears
    /// bWarten so that EndeWarten returns true. Without a Renderer it ends at once and leaves
    /// bWarten unchanged.
    /// </summary>
    public IEnumerator Blinken()
    {
        if (myGame.GetComponent<Renderer>() != null)
        {
            yield return new WaitForSeconds(1);
            myGame.GetComponent<Renderer>().material.color = myColor;
            yield return new WaitForSeconds(1);
            myGame.GetComponent<Renderer>().material.color = myColor2;
            yield return new WaitForSeconds(1);
            myGame.GetComponent<Renderer>().material.color = myColor;
            bWarten = false;
        }
    }
}
