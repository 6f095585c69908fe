using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    /// <summary>
    /// Destroy the game object after destroy time
    /// </summary>
    /// <param name="destroyTime">Seconds until destruction; nothing happens if not positive.</param>
    public void SetDestructionTime(float destroyTime)
    {
        // A zero or negative time skips Destroy, so the object is kept.
        if (destroyTime > 0)
        {
            Destroy(gameObject, destroyTime);
        }
    }
}
