/*
 * Draws a fixed help hint in the top-left corner on every GUI pass.
 */
using UnityEngine;

public class MivevoMenueScript : MonoBehaviour
{
  void OnGUI() {
    GUI.Label(new Rect(0, 0, 200, 20), "Für Hilfe bitte F1 drücken");

  }
}
