/*
 * A level tile that sits sunk and hidden until Activate raises it by pieceHiddenDepth with an
 * ease-out over activationSpeed seconds, notifying Gen when the rise starts and again when it
 * ends. PushDown and Hide put it into that sunken state, and Show switches it and its obstacle
 * objects back to visible layers. IsColliding tests a candidate position against other pieces, and
 * GetOpenConnections lists the attachment points still free. Editor-exposed methods add or remove
 * Perimeter children on the mesh's vertical faces.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.ProBuilder;
using Ice;
using System;

public class Piece : MonoBehaviour {
  public static float pieceHiddenDepth = 3f;

  [SerializeField] GameObject[] hiddenObstacles;
  [SerializeField] GameObject _spawnPoint;
  [SerializeField] PieceType _type;

  Connection[] connections;
  float activationTimer;

  int hideObstaclesLayer;
  int showObstaclesLayer;

  public GameObject SpawnPoint { get => _spawnPoint; set => _spawnPoint = value; }
  public Generator Gen { get; set; }
  public PieceType Type { get => _type; set => _type = value; }

  private int _collisionMask = -1;

  // Layers which would prevent this pieces from being generated
  public int CollisionMask {
    get {
      // -1 marks the mask as not yet built, so the three-layer mask is computed on first access
      // and cached.
      if (_collisionMask == -1) {
        _collisionMask = LayerMask.GetMask("Piece") | LayerMask.GetMask("PieceHidden") | LayerMask.GetMask("PieceWall");
      }

      return _collisionMask;
    }
  }
  public enum PieceType {
    TODO,
  }

  void Start() {
    // Cached once here, and GetOpenConnections fills it itself if it is called before Start runs.
    connections = GetComponentsInChildren<Connection>();
    hideObstaclesLayer = LayerMask.NameToLayer("ObstaclesHidden");
    showObstaclesLayer = LayerMask.NameToLayer("Obstacles");
  }

  // Used for unhiding pieces
  public void Activate() {
    Show();
    GameController.Find().connectSound.Play();
    activationTimer = 0f;
    Gen.PieceStartActivating(this);
    // set timer
    StartCoroutine(ActivateRoutine());
  }

  // PRIVATE BEGIN
  IEnumerator ActivateRoutine() {
    // ease it moving up into position
      var start = transform.position;
      // The target is measured from the current position, so it is exactly the distance PushDown
      // moved the piece down.
      var end = transform.position + Vector3.up * pieceHiddenDepth;

    while (activationTimer < activationSpeed) {
      activationTimer += Time.deltaTime;
      
      // The progress ratio runs from 0 to 1, so at 0.3s of 0.6s it is 0.5, before the easing
      // shapes it.
      float t = EasingFunction.EaseOutQuart(0, 1, activationTimer / activationSpeed);
      transform.position = Vector3.Lerp(start, end, t);
      yield return null;
    }
    // The last frame can push the ratio past 1, so the position is snapped to the exact end before
    // Gen is told.
    transform.position = end;
    Gen.PieceActivated(this);
  }
  // PRIVATE END

  static float activationSpeed = 0.6f;

  public void PushDown() {
    transform.Translate(Vector3.down * pieceHiddenDepth);
  }

  public void Show() {
    // raycasts can hit this and obstacles object
    gameObject.layer = LayerMask.NameToLayer("Piece");

    // show detail around tile as well (obstacles)
    foreach (var item in hiddenObstacles) {
      item.gameObject.layer = showObstaclesLayer;
    }
  }

  public void Hide() {
      gameObject.layer = LayerMask.NameToLayer("PieceHidden");
  }

  // connectingTo must be supplied to exclude it from collision checks
  public bool IsColliding(Vector3 newPosition, GameObject connectingTo) {
    var collider = GetComponent<Collider>();

    // center of our collider
    var centerOffset = collider.bounds.center - transform.position;
    var moveSpherePos = newPosition + centerOffset;

    // The radius is the half-diagonal of the bounding box, so the sphere encloses it. For extents
    // (1, 0.5, 1) the radius is 1.5, which makes the test conservative.
    var hits = Physics.OverlapSphere(moveSpherePos, collider.bounds.extents.magnitude, CollisionMask);
    foreach (var hit in hits) {
      var piece = hit.GetComponentInParent<Piece>();

      // check if collided with self
      if (hit.gameObject != gameObject && 
          hit.gameObject != connectingTo && 
          piece != this &&
          piece.gameObject != connectingTo) {
        // Any hit that belongs neither to this piece nor to connectingTo blocks placement.
        return true;
      }
    }

    return false;
  }

  [ExposeMethod]
  public void ListCollisions() {
    var collider = GetComponent<Collider>();
    var center = collider.bounds.center;

    // This only checks the "Piece" layer at the current position, unlike IsColliding's mask and
    // target position.
    var hits = Physics.OverlapSphere(center, collider.bounds.extents.magnitude, LayerMask.GetMask("Piece"));
    foreach (var hit in hits) {
      Debug.Log(hit.gameObject.name);
    }
  }

  // adds a perimeter object for each side under this piece
  [ExposeMethod]
  public void CreatePerimeter() {
    var sides = GetSides();

    foreach (var side in sides) {
      var go = new GameObject {
        name = "Perimeter",
        transform = {
          parent = transform
        }
      };
      go.AddComponent<Perimeter>().Align(GetComponent<ProBuilderMesh>(), side);
    }
  }

  IList<Face> GetSides() {
    var pbMesh = GetComponent<ProBuilderMesh>();
    var sides = new List<Face>();

    foreach (var face in pbMesh.faces) {
      // Only faces whose normal is exactly horizontal count as sides. Any tilt, even a slight one,
      // gives a non-zero dot and skips the face.
      if (Vector3.Dot(UnityEngine.ProBuilder.Math.Normal(pbMesh, face), Vector3.up) != 0f) {
        continue;
      }

      sides.Add(face);
    }

    return sides;
  }

  [ExposeMethod]
  public void CleanupPerimeter() {
    // Only children carrying a Perimeter are destroyed, and other children stay.
    ObjectUtil.DestroyChildrenImmediate(gameObject, child => child.GetComponent<Perimeter>() != null);
  }

  // Gets unconnected connections on this piece, matches GetOpenConnections on generator
  public List<Connection> GetOpenConnections() {
    if (connections == null) {
      connections = GetComponentsInChildren<Connection>();
    }

    // A connection counts as open only when it is neither connected nor a dead end, and a new list
    // is built on every call.
    return connections.Where(c => !c.Connected && !c.DeadEnd).ToList();
  }
}
