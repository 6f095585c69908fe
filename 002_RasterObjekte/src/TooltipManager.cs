/*
 * Registers itself as the static Instance on Awake and exposes its assigned tooltip through
 * StandartTooltip, which works only after that Awake has run.
 */
using UnityEngine;

public class TooltipManager : MonoBehaviour
{
    [SerializeField] Tooltip standartTooltip;

    public static TooltipManager Instance { get; private set; }
    public static Tooltip StandartTooltip { get => Instance.standartTooltip; }
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
