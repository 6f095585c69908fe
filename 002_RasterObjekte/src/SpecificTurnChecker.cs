/*
 * Fires the configured actions when the game manager's new-turn event reports exactly turnToCheck;
 * it subscribes in Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpecificTurnChecker : MonoBehaviour
{
    [SerializeField] GameManager gameManager;
    [SerializeField][Min(0)] int turnToCheck;
    [SerializeField] UnityEvent onTurnActions; 
    void Start()
    {
        gameManager.newTurn.AddListener(NewTurn);
    }

    private void NewTurn(int turnNumber)
    {
        if (turnNumber == turnToCheck)
        {
            onTurnActions.Invoke();
        }
    }
}
