using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the map camera: to an object (a battle's district) and back, and the intro flight from
/// its start point to the map view at the start of a new game; scrolls it while a screen edge is held
/// (left or right).
/// </summary>
public class CameraController : MonoBehaviour
{
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private Vector3 objectViewOffset = new Vector3(0, 10, -5);
    [SerializeField] private Vector3 introStartPosition;
    [SerializeField] private Vector3 introEndPosition;
    [SerializeField] private float introDuration = 3f;
    [SerializeField] private float edgeScrollSpeed = 10f;

    private Vector3 previousPosition;
    private Coroutine movement;

    private Transform CameraTransform => cameraTransform != null ? cameraTransform : transform;

    /// <summary>
    /// Remembers where the camera was and moves it over the object within the given seconds (0 moves at once).
    /// </summary>
    public void MoveCameraToAnObject(GameObject target, float duration)
    {
        previousPosition = CameraTransform.position;
        MoveTo(target.transform.position + objectViewOffset, duration);
    }

    public void ReturnCameraToPreviousPosition()
    {
        MoveTo(previousPosition, 0);
    }

    public void StartIntroAnimationTween()
    {
        CameraTransform.position = introStartPosition;
        MoveTo(introEndPosition, introDuration);
    }

    /// <summary>
    /// The right screen edge's input, each frame it is held: the camera scrolls right.
    /// </summary>
    public void ScrollRight()
    {
        Scroll(Vector3.right);
    }

    /// <summary>
    /// The left screen edge's input: the camera scrolls left.
    /// </summary>
    public void ScrollLeft()
    {
        Scroll(Vector3.left);
    }

    /// <summary>
    /// Nothing moves while a window or a battle locks camera input.
    /// </summary>
    private void Scroll(Vector3 direction)
    {
        if (InputManager.Instance != null && InputManager.Instance.LockCameraInput) return;
        CameraTransform.position += direction * edgeScrollSpeed * Time.deltaTime;
    }

    private void MoveTo(Vector3 destination, float duration)
    {
        if (movement != null)
        {
            StopCoroutine(movement);
            movement = null;
        }
        if (duration <= 0)
        {
            CameraTransform.position = destination;
            return;
        }
        movement = StartCoroutine(Move(destination, duration));
    }

    private IEnumerator Move(Vector3 destination, float duration)
    {
        Vector3 start = CameraTransform.position;
        float passed = 0;
        while (passed < duration)
        {
            passed += Time.deltaTime;
            CameraTransform.position = Vector3.Lerp(start, destination, Mathf.SmoothStep(0, 1, passed / duration));
            yield return null;
        }
        CameraTransform.position = destination;
        movement = null;
    }
}
