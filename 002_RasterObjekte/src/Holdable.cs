/*
 * Turns left-button presses into either a click or a hold. A press starts a timer that Update
 * advances each frame while pressed, and crossing holdDuration raises OnHold once. On release,
 * OnHoldRelease is raised if OnHold fired during that press, and OnClickRelease otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Holdable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public event Action OnClickRelease; 
    public event Action OnHold;
    public event Action OnHoldRelease;

    [SerializeField] private float holdDuration;
    private float elapsedTime;
    private bool isPressed;
    private bool isOnHoldInvoked;

    public void OnPointerDown(PointerEventData eventData)
    {
        if(eventData.button == PointerEventData.InputButton.Left)
        {
            elapsedTime = 0;
            isPressed = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (isOnHoldInvoked)
            {
                isOnHoldInvoked = false;
                OnHoldRelease?.Invoke();
            }
            else
            {
                OnClickRelease?.Invoke();
            }

            isPressed = false;
        }
    }

    private void CheckHolding()
    {
        elapsedTime += Time.deltaTime;

        // The comparison is strictly greater. With holdDuration 0.5, a release at 0.3 s counts as
        // a click, while at 0.6 s OnHold has already fired and the release counts as a hold
        // release.
        if (!isOnHoldInvoked && elapsedTime > holdDuration)
        {
            isOnHoldInvoked = true;
            OnHold?.Invoke();
        }
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isPressed) 
        { 
            CheckHolding(); 
        }
    }
}
