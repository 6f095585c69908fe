using UnityEngine;

// Central controls for all player input, intended to allow for future remapping etc...
public class PlayerInput : MonoBehaviour {
  public class InputData {
    public Vector2 direction;
  }
  
  public InputData Inputs { get; private set; }
  
  void Start () {
    Inputs = new InputData();
  }

  void Update () {
    var hInput = Input.GetAxis("Horizontal");
    var vInput = Input.GetAxis("Vertical");

    // Normalizing makes diagonals as fast as straight moves, and also removes the analog ramp of
    // GetAxis.
    Inputs = new InputData {
      direction = new Vector2(hInput, vInput).normalized                  
    };
  }
}
