using UnityEngine;
using UnityEngine.EventSystems;

public abstract class TooltipTriggerBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Seconds between the pointer entering and the tooltip appearing.
    /// </summary>
    [SerializeField] private float delay; // Задержка перед отображением
    protected bool stillWaitingForTooltip; // Продолжается ли задержка при выключении объекта

    protected abstract void ReadyToShow();

    public void OnPointerExit(PointerEventData eventData) 
    {
        AbortTooltip();
    }

    void OnDisable()
    {
        AbortTooltip();
    }

    void AbortTooltip()
    {
        // StopAllCoroutines does not cancel Invoke, so the pending ReadyToShow is cancelled too;
        // a quick leave and re-enter then waits the full delay again.
        StopAllCoroutines();
        CancelInvoke("ReadyToShow");
        stillWaitingForTooltip = false;
        Tooltip.Hide();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        stillWaitingForTooltip = true;
        // ReadyToShow is invoked by name, so subclasses must keep that exact name.
        Invoke("ReadyToShow", delay);  // Запуск задержки через N секунд
    }
}
