/*
 * Runs after every Update and eases this object toward the focus object's position, moving a
 * fraction of the gap equal to ten times the frame time.
 */
using UnityEngine;

public class CameraSmoothMovement : MonoBehaviour
{
    [SerializeField] private GameObject objectToFocusOn;
    private void LateUpdate()
    {
        Vector3 targetPosition = objectToFocusOn.transform.position;
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, targetPosition, 10f * Time.deltaTime);
        transform.position = smoothedPosition;
    }
}
