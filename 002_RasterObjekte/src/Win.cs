using UnityEngine;

// Marks the trigger on the win piece; the Player wins on touching it.
public class Win : MonoBehaviour {
}
