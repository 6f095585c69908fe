using UnityEngine;

/// <summary>
/// A creature spawned on a piece. It runs at the player and turns to a thrown ball; its trigger
/// kills the Player on touch.
/// </summary>
public class Enemy : MonoBehaviour {
  public float speed;

  private Player player;
  private Transform target;

  public void SetPlayer(Player p) {
    player = p;
    target = p.transform;
  }

  public void NotifyThrowable(Pickup p) {
    if (p != null) {
      target = p.transform;
    }
  }

  public void NotifyPickupBall(Pickup p) {
    target = player.transform;
  }

  void Update() {
    // A ball that is gone leaves the player as the target again.
    if (target == null && player != null) {
      target = player.transform;
    }
    if (target == null) {
      return;
    }

    // Moves on its own height, so it stays on the piece it stands on.
    var goal = new Vector3(target.position.x, transform.position.y, target.position.z);
    transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
  }
}
