/*
 * Drives one unit's token on the battle board. It links the unit data to its board slot, shows
 * health and defence text, status hints and floating effect text, and routes clicks according to
 * mode. Initialize must run first: it sets the unit, team and battle manager and picks the mode.
 * The mode decides whether a click withdraws the unit or selects it as an ability target. Damage
 * and healing take their numbers from the unit data, then this component updates text, animation
 * and audio. On defeat it frees the slot and destroys itself after a delay.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

public class UnitOnBattleboard : MonoBehaviour
{
    [SerializeField] private Holdable holdable;
    [SerializeField] private UnitInfoOpener unitInfoOpener;

    [SerializeField] private PortraitSetter portraitSetter;

    [SerializeField] private AudioSource audioSource;

    [SerializeField] private GameObject freezingHint;
    [SerializeField] private GameObject shieldHint;

    [SerializeField] private TMP_Text healthsText; 
    [SerializeField] private TMP_Text defPointsText;

    [HideInInspector] public Unit unit;

    public PortraitSetter PortraitSetter { get => portraitSetter; }

    private bool possibelTarget;
    /// <summary>
    /// Setting the flag also toggles the portrait's possible-target marker. NextTurn writes the
    /// field directly after hiding the marker itself.
    /// </summary>
    public bool PossibelTarget { get => possibelTarget; 
        set {
            possibelTarget = value;
            if (possibelTarget)
                PortraitSetter.ShowPossibleTargetSelection(true);
            else
                PortraitSetter.ShowPossibleTargetSelection(false);
        }
    }

    public AudioSource AudioSource { get => audioSource; }

    [HideInInspector] public Team team;
    [HideInInspector] public UnitBattlePlace unitBattlePlace;

    /// <summary>
    /// Compares defence points only, not health.
    /// </summary>
    public bool IsDamaged { get => unit.CurrentDefPoints < unit.MaxDefPoints; }

    [SerializeField] private Color standartHealthColor;
    [SerializeField] private Color criticalHealthColor;

    [SerializeField] private EffectsTextManager effectsTextManager;


    /// <summary>
    /// Every token subscribes in Awake and unsubscribes in OnDestroy, so one Invoke clears the
    /// turn, target and selection markers on all live tokens.
    /// </summary>
    public static UnityEvent nextTurnUnitEvent = new UnityEvent();


    private bool isDead;
    public bool IsDead { get => isDead; 
        set {
            isDead = value;
        } 
    }


    bool isFreezed;
    public bool IsFreezed
    {
        get => isFreezed;
        set
        {
            isFreezed = value;
            // Each true assignment shows the hint and the localized label again, even if the unit
            // is already frozen; false only hides the hint.
            if (isFreezed)
            {
                freezingHint.SetActive(true);
                ShowEffectText(new LocalizedString("Names_and_Terms", "Freeze").GetLocalizedString(), Color.white, E_Corner.middle);
            }
            else
            {
                freezingHint.SetActive(false);
            }
        }
    }

    bool isShielded;
    public bool IsShielded
    {
        get => isShielded;
        set {
            // True when the new value differs from the stored one, so the hint and the floating
            // text appear only on a real change; repeating the same value is silent.
            if (!isShielded == value)
            {
                if (value == true)
                {
                    shieldHint.SetActive(true);
                    ShowEffectText(new LocalizedString("Names_and_Terms", "Shield").GetLocalizedString(), Color.green, E_Corner.middleLeft);
                    
                }
                else
                {
                    shieldHint.SetActive(false);
                    ShowEffectText("-"+new LocalizedString("Names_and_Terms", "Shield").GetLocalizedString(), Color.red, E_Corner.topLeft);
                }
            }
            isShielded = value; 
        }
    }

    private BattleManager battleManager;

    private bool itemBattleStartEffectsApplied;

    private void Awake()
    {
        holdable.OnHold += UnitHolded;
        nextTurnUnitEvent.AddListener(NextTurn);
    }

    public void NextTurn()
    {
        portraitSetter.ShowYourTurn(false);
        portraitSetter.ShowPossibleTargetSelection(false);
        portraitSetter.ShowTargetSelection(false);
        possibelTarget = false;
    }

    /// <summary>
    /// A shield absorbs the whole hit and is spent, giving an all-zero report without touching the
    /// unit's stats. Otherwise the unit data computes the report and this token shows the loss.
    /// </summary>
    public void RecieveDamage(float damage, UnitOnBattleboard damageDealer, bool allowDamageAudioLine = true)
    {
        Debug.Log("Получем урон.");
        DamageReport damageReport;
        if (isShielded) 
        {
            Debug.Log("Но не получаем))0)0) У нас был щит!");
            IsShielded = false;
            damageReport = new DamageReport();
            damageReport.factialDamageRecieved = 0;
            damageReport.hasDied = false;
            damageReport.healthHasBeenLost = false;
            GetComponent<Animator>().SetTrigger("Damage");
        }
        else
        {
            damageReport = unit.RecieveDamage(damage, damageDealer, this);
            UpdateStats();
            ShowEffectText("-" + damageReport.factialDamageRecieved.ToString(), Color.red, E_Corner.bottomLeft);

            // Losing health counts as defeat here. The token is added to the team's defeated list,
            // marked dead and released from its slot, and defence is shown as 0/max.
            if (damageReport.healthHasBeenLost)
            {
                Debug.Log("Юнит потерял одно здоровье.");
                team.DefeatedUnits.Add(this);
                IsDead = true;
                unitBattlePlace.unitOnBattleboard = null;
                defPointsText.text = 0.ToString() + "/" + unit.MaxDefPoints.ToString();
            }

            if (damageReport.healthHasBeenLost)
            {
                GetComponent<Animator>().SetTrigger("Defeat");
                // The one-second delay lets the Defeat animation play before the object is
                // destroyed.
                Invoke(nameof(DestroyDuringOngoingBattle), 1);
            }
            else
            {
                GetComponent<Animator>().SetTrigger("Damage");
            }

            if (allowDamageAudioLine)
            {
                unit.GetUnitInfo().PlayDamageAudioLine(audioSource);
            }
        }

        // The hit sound also plays for shielded hits. A shielded hit never reports a death, so it
        // cannot open the hero death screen.
        battleManager.PlayRandomHitSound();
        if (this.unit.GetUnitInfo().UnitClassification == E_UnitClassification.Hero && damageReport.hasDied)
        {
            battleManager.DeathScreenRequest(this.unit);
        }
    }
    public void RecieveHeal(float heal, UnitOnBattleboard healDealer, bool allowHealAudioLine = true)
    {
        // When the dealer has unit data, its configured heal rule reshapes the amount first. The
        // number shown is what the unit reports as actually received.
        if (healDealer?.unit != null)
        {
            heal = healDealer.unit.CalculateConfiguredHeal(heal);
        }
        Debug.Log("Получем хил.");
        var healRecieved = unit.RecieveHeal(heal, healDealer);
        UpdateStats();
        ShowEffectText("+" + healRecieved.ToString(), Color.green, E_Corner.bottomLeft);
        GetComponent<Animator>().SetTrigger("Heal");
        if (allowHealAudioLine)
        {
            unit.GetUnitInfo().PlayHealAudioLine(audioSource);
        }
    }

    public void SettingNotActive()
    {
        gameObject.SetActive(false);
    }
    public void DestroyDuringOngoingBattle()
    {
        // Frees the slot only if it still points to this token, so a unit placed there during the
        // defeat delay stays linked.
        if (unitBattlePlace.unitOnBattleboard == this)
        {
            unitBattlePlace.unitOnBattleboard = null;
        }
        Destroy(gameObject);
    }
    private void OnDestroy()
    {
        nextTurnUnitEvent.RemoveListener(NextTurn);
    }
    public void UnitClickedAsTarget()
    {
        // Two-click confirmation, active only while an ability is selected (index not -1). A first
        // click on a marked target makes it the selected target; a second click on the same token
        // fires the ability event with that index.
        if (possibelTarget && battleManager.SelectedAbilityIndex != -1)
        {
            if (battleManager.SelectedTarget == this)
            {
                Debug.Log("Юнит нажат в режиме выбора цели дважды. Подтверждаем использование способности.");
                BattleManager.abilitySelected.Invoke(battleManager.SelectedAbilityIndex);
            }
            else
            {
                Debug.Log("Юнит нажат в режиме выбора цели. Цель выбрана.");
                battleManager.NewTargetAccepted(this);
                PortraitSetter.ShowPossibleTargetSelection(false);
                PortraitSetter.ShowTargetSelection(true);
            }
        }
        else
        {
            Debug.Log("Юнит нажат в режиме выбора цели, но он не помечен как \"потенциальная цель\" - игнорируем. Или не выбрана способность.");
        }
    }
    public void UnitClickedWirthdraw()
    {
        PlaceUnitCancelRequest();
    }
    public void UnitHolded()
    {
        Debug.Log("Юнит зажат.");
        unitInfoOpener.OpenUnit();
    }
    // Start is called before the first frame update
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        
    }

    public void Initialize(Unit unit, Team team, BattleManager battleManager, bool isInBattle = false)
    {
        this.unit = unit;
        this.team = team;
        this.battleManager = battleManager;
        var unitInfo = unit.GetUnitInfo();
        PortraitSetter.Initialize(unitInfo);
        UpdateStats();
        unitInfoOpener.Initialize(unitInfo);
        // Outside battle the token starts in withdrawal mode. In battle it starts in
        // target-selection mode, which also applies the unit's battle-start item effects.
        if (!isInBattle)
        {
            SetMode(E_PlaceUnitMode.Withdrawal);
        }
        else
        {
            SetMode(E_PlaceUnitMode.FightSelection);
        }
    }

    public void UpdateStats()
    {
        var unitInfo = unit.GetUnitInfo();
        SetColoredHealthBar(defPointsText, unit.CurrentDefPoints, unit.MaxDefPoints, standartHealthColor, criticalHealthColor);
        SetColoredHealthBar(healthsText, unit.CurrentHealth, unit.MaxHealthPoints, standartHealthColor, criticalHealthColor);
    }

    public void SetMode(E_PlaceUnitMode mode)
    {
        // Withdrawal only adds its click handler. The other mode removes that handler before
        // adding target selection, so a token switched into battle no longer withdraws on click.
        if (mode == E_PlaceUnitMode.Withdrawal)
        {
            holdable.OnClickRelease += UnitClickedWirthdraw;
        }
        else
        {
            holdable.OnClickRelease -= UnitClickedWirthdraw;
            holdable.OnClickRelease += UnitClickedAsTarget;
            ApplyBattleStartItemEffects();
        }
    }

    private void ApplyBattleStartItemEffects()
    {
        // The flag limits these effects to once per token, however often battle mode is set.
        if (itemBattleStartEffectsApplied || unit == null)
        {
            return;
        }

        itemBattleStartEffectsApplied = true;

        // A shield consumed here shows the shield hint and text through IsShielded; a self-freeze
        // item freezes the unit from the start.
        if (unit.ConsumeShieldForBattleStart())
        {
            IsShielded = true;
        }

        if (unit.StartsBattlesWithSelfFreeze())
        {
            IsFreezed = true;
        }
    }

    /// <summary>
    /// Succeeds only for an empty slot of the same team, and then links the token and slot to each
    /// other. Outside battle the ready button is rechecked. Otherwise a warning is logged and false
    /// is returned with nothing changed.
    /// </summary>
    public bool PlaceUnitRequest(UnitBattlePlace unitBattlePlace, bool isInBattle = false)
    {
        if (unitBattlePlace.Team == team)
        {
            if (unitBattlePlace.unitOnBattleboard == null)
            {
                this.unitBattlePlace = unitBattlePlace;
                unitBattlePlace.unitOnBattleboard = this;
                if (isInBattle == false)
                {
                    battleManager.CheckReadyButton();
                }
                return true;
            }
            else
            {
                Debug.LogWarning("Это место нашей команды уже занято другим юнитом!");
            }
        }
        else
        {
            Debug.LogWarning("Это место для вражеской команды!");
        }
        return false;
    }

    public void PlaceUnitCancelRequest()
    {
        // Clearing the pending placement fires the shared event, which hides every slot's
        // highlighter, before the slot is freed and the token destroyed.
        UnitBattlePlace.ExpectedUnitPlacement = null;
        unitBattlePlace.unitOnBattleboard = null;
        battleManager.CheckReadyButton();
        TheArmyUI.armyChanged?.Invoke();
        Destroy(gameObject);
    }

    public void ShowEffectText(string effectText, Color color, E_Corner corner = E_Corner.random)
    {
        effectsTextManager.ShowEffectText(effectText, color, corner);
    }

    public static void SetColoredHealthBar(TMP_Text uiText, float currentValue, float maxValue, Color standartHealthColor, Color criticalHealthColor)
    {
        // A max of 1 prints a plain "current/max". Otherwise the current value is tinted between
        // the critical and standard colors by t = current/max, e.g. 3 of 10 gives t = 0.3, a color
        // 30% of the way toward standard. The color goes into a TextMeshPro rich-text tag as RGBA
        // hex, and the max stays untinted.
        if (maxValue == 1)
        {
            uiText.text = currentValue.ToString() + "/" + maxValue.ToString();
        }
        else
        {

            float t = currentValue / maxValue;
            // Интерполируем между red и green
            Color color = Color.Lerp(criticalHealthColor, standartHealthColor, t);
            uiText.text = string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGBA(color) ,currentValue) + "/" + maxValue.ToString();
        }

    }

}
