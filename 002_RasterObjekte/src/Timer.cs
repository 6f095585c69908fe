/*
 * Adds frame time until timer seconds have passed, then resets itself and fires eventOnElapsed, so
 * each StartTimer gives one run. Disabling the object resets the timer, or with
 * pauseTimerOnDisable pauses it and resumes it on enable if it was running.
 */
using UnityEngine;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{
    [SerializeField] public float timer = 1;

    [SerializeField] public bool autoStart = true;
    [SerializeField] public bool pauseTimerOnDisable;
    [SerializeField] UnityEvent eventOnElapsed;

    bool wasTimerActiveBeforeDisable;
    float elapsedTime;
    bool timerIsActive;

    public void StartTimer()
    {
        elapsedTime = 0;
        timerIsActive = true;
    }

    public void ResetTimer()
    {
        elapsedTime = 0;
        timerIsActive = false;
    }
    public void PauseTimer()
    {
        timerIsActive = false;
    }
    public void ResumeTimer()
    {
        timerIsActive = true;
    }

    public void ElapsedTimer()
    {
        // The reset comes before the invoke, so a listener can call StartTimer to begin a fresh
        // run.
        ResetTimer();
        eventOnElapsed.Invoke();
    }
    void Start()
    {
        if (autoStart)
        {
            StartTimer();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (timerIsActive)
        {
            elapsedTime += Time.deltaTime;
            // The >= check after adding the frame's delta fires on the first frame at or past the
            // limit; a timer of 0 fires on the first active frame.
            if (elapsedTime >= timer)
            {
                ElapsedTimer();
            }
        }
    }

    private void OnDisable()
    {
        if (pauseTimerOnDisable)
        {
            wasTimerActiveBeforeDisable = timerIsActive;
            timerIsActive = false;
        }
        else
        {
            ResetTimer();
        }
    }

    private void OnEnable()
    {
        if (pauseTimerOnDisable)
        {
            if (wasTimerActiveBeforeDisable)
            {
                ResumeTimer();
            }
            wasTimerActiveBeforeDisable = false;
        }
    }
}
