/*
 * Fills one shop card for a character that can be looked at but not hired: art, name, max health
 * and defense, the info-opener link and the status check. It also opens a fresh era window when
 * OpenErasWindow is called.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

//Маленькая карточка в шопе, описывающая юнита, который может открываться, но всегда недоступен проигрывателю для армии.
public class CharacterCollectionTeaser : MonoBehaviour
{
    [SerializeField] private Image characterArt;
    [SerializeField] private TMP_Text unitNameText;
    [SerializeField] private TMP_Text healthsText;
    [SerializeField] private TMP_Text defPointsText;
    [SerializeField] private Button buttonToOpenCharacterInfo;
    [SerializeField] private Button buttonToOpenEras;
    [SerializeField] private StandartWindow erasWindow;
    [SerializeField] private UnitInfoOpener unitInfoOpener;
    [SerializeField] private CharacterStatusView characterStatusView;
    [SerializeField] private RectTransform characterArtRect;

    void Awake()
    {
        
    }

    public void Initialize(UnitInfo unitInfo)
    {
        characterArt.sprite = unitInfo.Art;
        // The pivot is applied together with the sprite, so each character's head lines up in the
        // same place on the card.
        ApplyHeadAlignment(unitInfo.MainArtHeadPivot);
        unitNameText.text = unitInfo.UnitName;
        healthsText.text = unitInfo.MaxDeaths.ToString();
        defPointsText.text = unitInfo.MaxDefPoints.ToString();
        unitInfoOpener.Initialize(unitInfo);
        // The status view gets its target first, because Check reads characterToCheck.
        characterStatusView.characterToCheck = unitInfo;
        characterStatusView.Check();
    }

    private void ApplyHeadAlignment(Vector2 headPivot)
    {
        // Moving the pivot to the head point and zeroing anchoredPosition puts that head point
        // right on the anchor. For example, a pivot of (0.5, 0.8) puts the spot 80% up the image
        // there.
        characterArtRect.pivot = headPivot;
        characterArtRect.anchoredPosition = Vector2.zero;
    }

    public void OpenErasWindow()
    {
        // Each call makes a new window from the serialized template, so opening it twice gives two
        // windows.
        StandartWindow erasWindowInstance = Instantiate(erasWindow);
        erasWindowInstance.GetComponent<StandartWindow>().Open();
    }
}
