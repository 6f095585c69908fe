/*
 * A clickable board slot that belongs to a team and holds at most one unit. A static pending unit
 * is shared by all slots, and setting it fires a static event. Each live slot reacts to that event
 * by showing its highlighter while a unit is pending and hiding it once the pending unit is
 * cleared. Pressing an empty slot while a unit is pending spawns that unit there.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnitBattlePlace : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private BattleManager battleManager;
    [SerializeField] private GameObject highlighter;

    [HideInInspector] public UnitOnBattleboard unitOnBattleboard;

    private Team team;
    public Team Team { get => team; set => team = value; }

    /// <summary>
    /// Every assignment raises the shared event, even null to null, so all slots re-sync their
    /// highlighters.
    /// </summary>
    public static Unit ExpectedUnitPlacement { get => expectedUnitPlacement; 
        set {
            expectedUnitPlacement = value;
            expectedUnitChanged?.Invoke();
        }
    }
    private static UnityEvent expectedUnitChanged = new UnityEvent();

    private static Unit expectedUnitPlacement;

    private Image imageComponent;
    private Color normalColor;
    [SerializeField] private Color highlightedColor;

    // Start is called before the first frame update
    private void Start()
    {
        imageComponent = GetComponent<Image>();
        normalColor = imageComponent.color;
        // Paired with the removal in OnDestroy so the static event never calls into a destroyed
        // slot.
        expectedUnitChanged.AddListener(ReactToExpectedUnitChange);
    }

    private void OnDestroy()
    {
        expectedUnitChanged.RemoveListener(ReactToExpectedUnitChange);
    }

    // Update is called once per frame
    private void Update()
    {
        
    }

    /// <summary>
    /// The spawned unit checks team and occupancy in PlaceUnitRequest. Afterwards the pending unit
    /// is cleared, which turns off all highlighters, and the army UI is told to refresh.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("aga");
        if (ExpectedUnitPlacement != null)
        {
            if (unitOnBattleboard == null)
            {
                GameObject newUnitOnBattleboard = Instantiate(battleManager.unitOnBattleboardPrefab, transform);
                newUnitOnBattleboard.GetComponent<UnitOnBattleboard>().Initialize(ExpectedUnitPlacement, Team, battleManager);
                newUnitOnBattleboard.GetComponent<UnitOnBattleboard>().PlaceUnitRequest(this);

                ExpectedUnitPlacement = null;
                TheArmyUI.armyChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// Skips the pending-unit check, but team and occupancy are still checked by PlaceUnitRequest.
    /// </summary>
    public void AutoPlaceUnit(Unit unit)
    {
        GameObject newUnitOnBattleboard = Instantiate(battleManager.unitOnBattleboardPrefab, transform);
        newUnitOnBattleboard.GetComponent<UnitOnBattleboard>().Initialize(unit, Team, battleManager);
        newUnitOnBattleboard.GetComponent<UnitOnBattleboard>().PlaceUnitRequest(this);
    }

    /// <summary>
    /// The slot's GameObject name must be an integer, e.g. "3" gives 3; any other name makes
    /// int.Parse throw.
    /// </summary>
    public int GetId()
    {
        return int.Parse(gameObject.name);
    }

    private void ReactToExpectedUnitChange()
    {
        if (expectedUnitPlacement == null)
        {
            StopExpectingUnit();
        }
        else
        {
            StartExpectingUnit();
        }
    }
    private void StartExpectingUnit()
    {
        highlighter.SetActive(true);
    }
    private void StopExpectingUnit()
    {
        highlighter.SetActive(false);
    }
}
