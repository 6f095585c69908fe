/*
 * Reconciles the single-player army with date-limited gift heroes in three passes. First, heroes
 * whose setting no longer matches today are taken out of their district and the army and parked in
 * LimitedTimeEndedUnits. Second, parked heroes whose date matches again return to Units. Third,
 * each configured setting whose date matches today creates a new hero, unless one with that
 * definition is already in Units or recorded in DiedHeroes. The passes depend on running in this
 * order within one Initialize call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

public class LimitedTimeBonusesManager : MonoBehaviour
{
    [SerializeField] List<LimitedTimeHeroSetting> listOfHeroes;
    private void Start()
    {
        
    }
    public void Initialize()
    {
        
        // 1. Убираем просроченных временных
        // 2. Возвращаем тех, вернулась дата
        // 3. Дарим новых
        Army armyOfPlayer = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Army;
        // Removal happens afterwards with RemoveAll, because changing Units while enumerating it
        // would throw.
        foreach (var hero in armyOfPlayer.Units)
        {
            if((hero.LimitedTimeHeroSetting != null) && (!hero.LimitedTimeHeroSetting.CheckDate()))
            {
                Debug.Log("Подаренный Персонаж уходит (время вышло).");
                var placementInfo 
                    = DistrictInfo.FindRegionPlacementInfoForCharacter(hero);

                if(placementInfo.isInRegion)
                {
                    GameManager.Instance.gameSession
                        .FindDistrictById(placementInfo.regionId).RemoveCharacter(hero);
                }
                armyOfPlayer.LimitedTimeEndedUnits.Add(hero);
            }
        }
        // This uses the same predicate as the loop above, so exactly the heroes just parked are
        // removed.
        armyOfPlayer.Units.RemoveAll(hero => (hero.LimitedTimeHeroSetting != null) 
                                             && (!hero.LimitedTimeHeroSetting.CheckDate()));
        
        
        // Only heroes with a non-null setting were parked, so the setting is read here without a
        // check. A hero parked a moment ago fails CheckDate and stays parked.
        foreach (var hero in armyOfPlayer.LimitedTimeEndedUnits)
        {
            if (hero.LimitedTimeHeroSetting.CheckDate())
            {
                armyOfPlayer.Units.Add(hero);
                Debug.Log("Подаренный Персонаж вернулся:");
                ShowMessage(hero.LimitedTimeHeroSetting.dateMessage);
            }
        }
        armyOfPlayer.LimitedTimeEndedUnits.RemoveAll( hero => hero.LimitedTimeHeroSetting.CheckDate());
        
        
        foreach (var heroSetting in listOfHeroes)
        {
            if(heroSetting.CheckDate())
            {
                // 1. Если он уже был подарен и он умер - ничего не делаем!
                // 1.1 Если же он подарен, но он не умер: 
                // 1.1.1 ничего не делаем
                var diedHero = armyOfPlayer.DiedHeroes.Find(x => x.DefinitionId == heroSetting.unitInfoToGift.Id);
                if (diedHero != null)
                {
                    Debug.Log($"Не дарим {heroSetting.unitInfoToGift.Id}: " +
                              $"уже был подарен и уже умер!");
                }
                else
                {
                    // Because this runs after the return pass, a hero brought back moments ago is
                    // found here and not gifted twice.
                    var unit = armyOfPlayer.Units.Find(x => x.DefinitionId == heroSetting.unitInfoToGift.Id);
                    if (unit != null)
                    {
                        Debug.Log($"Не дарим {heroSetting.unitInfoToGift.Id}: " +
                                  $"он уже был подарен и активен!");
                    }
                    else
                    {
                        // 2. Досюда мы дошли если дата подходит и он нигде не находится в игре сейчас
                        var hero = heroSetting.unitInfoToGift.CreateUnitInstance();
                        // The setting is attached so that later Initialize calls can expire this
                        // hero.
                        hero.LimitedTimeHeroSetting = heroSetting;
                        armyOfPlayer.Units.Add(hero);
                        ShowMessage(heroSetting.dateMessage);
                    }
                }
            }
        }
    }
    public void ShowMessage(LocalizedString dateMessage)
    {
        Debug.Log($"Сегодня ({DateTime.Now}) подарен Персонаж: " +
                            $"{dateMessage.GetLocalizedString()}");
    }
}
