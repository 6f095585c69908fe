using UnityEngine;

/// <summary>
/// A joint on the edge of a Piece. The Generator joins it to a connection of a new piece or caps
/// it; the Player touching it raises the hidden piece on the other side.
/// </summary>
public class Connection : MonoBehaviour {
  private Connection other;

  public bool Connected { get; private set; }
  public bool DeadEnd { get; set; }

  public void MarkConnected(Connection connection) {
    other = connection;
    Connected = true;
    connection.other = this;
    connection.Connected = true;
  }

  public void MarkDeadEnd(GameObject endcapPrefab) {
    Instantiate(endcapPrefab, transform.position, transform.rotation, transform.parent);
    GameController.Find().endcapSound.Play();
  }

  public void ActivateConnection() {
    if (!Connected) {
      return;
    }

    // Only the side still hidden rises; touching the connection again does nothing.
    var piece = other.GetComponentInParent<Piece>();
    if (piece.gameObject.layer == LayerMask.NameToLayer("PieceHidden")) {
      piece.Activate();
    }
  }
}
