/*
 * Sets this tile's texture tiling from its parent's scale, once, at the end of the first frame.
 */
using UnityEngine;
using System.Collections;

public class CorrectTile : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(cTile());
    }

    private IEnumerator cTile()
    {
        yield return new WaitForEndOfFrame();
        // Values are rounded to whole tiles; a parent scale of 2.8 by 1.07 gives 30 by 5.
        int scaleX = System.Convert.ToInt32(30 * gameObject.transform.parent.localScale.x / 2.8f);
        int scaleZ = System.Convert.ToInt32(5 * gameObject.transform.parent.localScale.z / 1.07f);
        Vector2 new_scale = new Vector2(scaleX, scaleZ);
        this.gameObject.GetComponent<Renderer>().material.mainTextureScale = new_scale;
        yield return 0;
    }
}
