/*
 * Spawns copies of one character onto free placement points of the caster's team or its enemy team
 * during a battle. CanExecute requires a valid id known to ResourcesManager and at least one free
 * place. Execute repeats the id and null checks itself, then fills places in list order until the
 * count is reached or the places run out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Outdated.Actions
{
    [Serializable]
    public sealed class SpawnerEffect : AbilityEffect
    {
        [SerializeField, GameIdPicker(typeof(UnitInfo))] private GameId characterId;
        [SerializeField, Min(1)] private int count = 1;
        [SerializeField] private SpawnerSide side;
        [SerializeField] private bool markAsTemporary = true;

        public GameId CharacterId
        {
            get => characterId;
            set => characterId = value;
        }

        public int Count
        {
            // Both the getter and the setter clamp to at least one, so a serialized zero still
            // spawns one unit. Validate reads the raw field so it can report that case.
            get => Mathf.Max(1, count);
            set => count = Mathf.Max(1, value);
        }

        public SpawnerSide Side
        {
            get => side;
            set => side = value;
        }

        public bool MarkAsTemporary
        {
            get => markAsTemporary;
            set => markAsTemporary = value;
        }

        public override bool CanExecute(AbilityExecutionContext context)
        {
            // One free place is enough to pass, even when Count asks for more.
            return characterId.IsValid
                && ResourcesManager.Instance != null
                && ResourcesManager.Instance.TryGetUnitInfo(characterId, out _)
                && context.GetFreeSpawnPlaceCount(side) > 0;
        }

        public override void Execute(AbilityExecutionContext context)
        {
            if (!characterId.IsValid) {
                return;
            }

            Team team = context.GetSpawnTeam(side);
            if (team?.country?.Army == null || team.BattleManager == null
                || team.placementPoints == null || ResourcesManager.Instance == null) {
                return;
            }

            int remainingCount = Count;
            // Places are filled in list order and occupied ones are skipped. For example, with
            // Count 3 and two free places, two units spawn and the third is dropped.
            for (int i = 0; i < team.placementPoints.Count && remainingCount > 0; i++) {
                UnitBattlePlace place = team.placementPoints[i];
                if (place == null || place.unitOnBattleboard != null) {
                    continue;
                }

                Unit summon = ResourcesManager.Instance.CreateUnit(characterId);
                // A failed creation ends the whole spawn, and units already spawned stay on the
                // board.
                if (summon == null) {
                    return;
                }

                summon.IsTemporaryUnit = markAsTemporary;
                // The unit joins the country's army before it is placed on the board.
                team.country.Army.Units.Add(summon);
                team.BattleManager.SpawnDuringBattle(team, summon, place);
                remainingCount--;
            }
        }

        public override void Validate(List<string> errors, int abilityIndex, int effectIndex)
        {
            if (!characterId.IsValid) {
                errors.Add($"Ability {abilityIndex}, effect {effectIndex}: spawned character GameId is required.");
            }

            if (count < 1) {
                errors.Add($"Ability {abilityIndex}, effect {effectIndex}: spawn count must be at least one.");
            }
        }
    }
}
