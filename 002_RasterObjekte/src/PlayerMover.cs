using UnityEngine;

// Moves the Player on the ground plane by the direction PlayerInput reads. He walks only over the floor
// of a shown piece (layer Piece from the start of its rise; hidden ones are on PieceHidden) and never
// deeper into an end cap or rock he touches, so one that appears on him does not pin him.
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
    if (!Physics.Raycast(next, Vector3.down, Mathf.Infinity, LayerMask.GetMask("Piece"))) {
      return;
    }
    var body = GetComponent<CapsuleCollider>();
    foreach (var wall in Physics.OverlapSphere(next, body.radius, LayerMask.GetMask("PieceWall", "Obstacles"))) {
      if (Depth(body, wall, next) > Depth(body, wall, transform.position) + 0.0001f) {
        return;
      }
    }
    transform.position = next;
  }

  // How far the body at this position reaches into the wall (0 when apart).
  static float Depth(Collider body, Collider wall, Vector3 position) {
    Vector3 direction;
    float distance;
    Physics.ComputePenetration(body, position, body.transform.rotation, wall, wall.transform.position, wall.transform.rotation, out direction, out distance);
    return distance;
  }
}
