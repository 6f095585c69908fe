/*
 * Tracks whether its object touches something. Contact clears inLuft. The first contact starts a
 * coroutine that sets inLuft again at each frame end until reset is true.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class InLuft : MonoBehaviour {
    public bool inLuft;

    public bool reset;

    private bool bCoroutineStarted;

    void OnCollisionStay() {
        if (!bCoroutineStarted) {
            bCoroutineStarted = true;
            StartCoroutine(ResetInLuft());
        }
        inLuft = false;
    }

    IEnumerator ResetInLuft() {
        while(!reset) {
            inLuft = true;
            yield return new WaitForEndOfFrame();
        }
        bCoroutineStarted = false;
        yield return 0;
    }
}
