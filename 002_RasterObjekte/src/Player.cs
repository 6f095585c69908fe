/*
 * Player character that projects the mouse onto a horizontal plane at foot height to aim a throw
 * target clamped to maxThrowDist. It holds at most one pickup and throws a ball by spawning the
 * matching prefab with velocity toward that target. Trigger contacts drive the gameplay: they
 * activate connections, win, kill, or collect items. Each event is reported to the GameController
 * found in Start.
 */
using UnityEngine;

public class Player : MonoBehaviour {
  public GameObject headlampLight;
  public PickupDefinition[] pickupDefinitions;

  public float maxThrowDist;
  public Pickup.Type pickup;
  public GameObject throwIndicator;

  public bool HasPickup => pickup != Pickup.Type.EMPTY;
  public bool HasThrowable => pickup == Pickup.Type.BALL;

  /// <summary>
  /// The foot is taken as one unit below the pivot.
  /// </summary>
  public Vector3 footPosition => transform.position + Vector3.down * 1;

  [System.Serializable]
  public class PickupDefinition {
    public Pickup.Type type;
    public GameObject prefab;
  }

  public bool killable = true;
  GameController gc;
  private Vector3 throwPosition = Vector3.zero;
  
  void Start() {
    gc = GameController.Find();
  }

  void Update() {
    var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
    var pl = new Plane(Vector3.up, footPosition);
    float distance;
    if (pl.Raycast(ray, out distance)) {
      // With the foot at the origin, a hit at (6,0,8) and maxThrowDist 5, the offset clamps to
      // (3,0,4). If the ray misses the plane, the previous target is kept.
      var sphere = Vector3.ClampMagnitude(ray.GetPoint(distance) - footPosition, maxThrowDist);
      throwPosition = footPosition + sphere;
    } 

    if (HasThrowable) {
      if (throwIndicator != null) {
        throwIndicator.SetActive(true);
        throwIndicator.transform.position = throwPosition;
      }

      if (Input.GetMouseButtonDown(0)) {
        Throw();
      }
    } else if (throwIndicator != null) {
      throwIndicator.SetActive(false);
    }
  }

  public void EnableHeadlamp() {
    headlampLight.SetActive(true);
  }

  public void DisableHeadlamp() {
    headlampLight.SetActive(false);
  }

  public bool TryPickupItem(Pickup p) {
    // Batteries are used at once and never fill the slot, so they are collected even when an item
    // is held.
    if (p.type == Pickup.Type.BATTERY) {
      gc.PickupBattery();
      gc.pickupSound.Play();
      return true;
    }

    if (pickup != Pickup.Type.EMPTY) {
      // The slot is full, so the item is refused and stays in the world.
      return false;
    }

    gc.NotifyItemPickedUp(p);
    pickup = p.type;
    gc.pickupSound.Play();
    
    return true;
  }

  void Throw() {
    GameObject prefab = null;
    foreach (var pd in pickupDefinitions) {
      if (pd.type == pickup) {
        prefab = pd.prefab;
        break;
      }
    }

    // The held item is cleared before the prefab check, so with no matching definition it is
    // dropped without anything being spawned.
    pickup = Pickup.Type.EMPTY;

    // no throwable item :/
    if (prefab == null) { 
      return;
    }

    var throwVector = throwPosition - footPosition;

    var go = Instantiate(prefab, transform.position + (transform.up * 0.25f), Quaternion.identity) as GameObject;
    var rb = go.GetComponent<Rigidbody>();

    if (rb != null) {
      // The speed is twice the aim offset, so a target 4 units away gives 8.
      rb.velocity = throwVector * 2;
      // This is the integer Range overload, so each axis gets a whole number from -1 to 9.
      rb.angularVelocity = new Vector3(
        UnityEngine.Random.Range(-1, 10),
        UnityEngine.Random.Range(-1, 10),
        UnityEngine.Random.Range(-1, 10)
      );

      gc.throwSound.Play();
    }

    gc.NotifyItemThrown(go.GetComponent<Pickup>());
  }

  // delagte to gc
  void Die() {
    if (killable) {
      gc.Death();
    }
  }

  private void OnTriggerEnter(Collider other) {
    // The checks run in priority order, so an object with several of these components triggers
    // only the first match.
    var connection = other.GetComponent<Connection>();
    var pickup = other.GetComponent<Pickup>();
    if (connection != null) {
      connection.ActivateConnection();
    } else if (other.GetComponent<Win>() != null) {
      gc.Win();
    } else if (other.GetComponent<Enemy>() != null) {
      Die();
    } else if (pickup != null) {
      Debug.Log($"Trying to pickup, mine is {this.pickup}");
      if (TryPickupItem(pickup)) {
        // The world object is removed only when the pickup was accepted.
        Destroy(pickup.gameObject);
      }
    } else {
      return;
    }
  }
}
