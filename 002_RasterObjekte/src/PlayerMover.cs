using UnityEngine;

// Moves the Player on the ground plane by the direction PlayerInput reads; end caps and rocks stop it.
[RequireComponent(typeof(PlayerInput))]
public class PlayerMover : MonoBehaviour {
  public float speed = 4;

  private PlayerInput input;

  void Start() {
    input = GetComponent<PlayerInput>();
  }

  void Update() {
    var direction = input.Inputs.direction;
    var next = transform.position + new Vector3(direction.x, 0, direction.y) * speed * Time.deltaTime;
    if (Physics.OverlapSphere(next, GetComponent<CapsuleCollider>().radius, LayerMask.GetMask("PieceWall", "Obstacles")).Length == 0) {
      transform.position = next;
    }
  }
}
