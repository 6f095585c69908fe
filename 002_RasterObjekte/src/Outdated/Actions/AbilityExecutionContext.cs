/*
 * Bundles the caster, the chosen target and both sides for one ability use, and turns an effect's
 * target kind into a concrete list of living units. Effects pass a predicate into ResolveTargets.
 * AddCandidate drops null, dead and duplicate units before that predicate runs. Random kinds first
 * collect the whole side and then keep a random subset. The spawn helpers map a side to the
 * caster's team or its enemy team and count that team's free placement points. The properties are
 * get-only, so WithSelectedTarget builds a new context instead of changing this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Outdated.Actions
{
    public sealed class AbilityExecutionContext
    {
        public ScriptableCharacterUnit CasterUnit { get; }
        public UnitOnBattleboard Caster { get; }
        public UnitOnBattleboard SelectedTarget { get; }
        public IReadOnlyList<UnitOnBattleboard> Allies { get; }
        public IReadOnlyList<UnitOnBattleboard> Enemies { get; }

        public AbilityExecutionContext(
            ScriptableCharacterUnit casterUnit,
            UnitOnBattleboard caster,
            UnitOnBattleboard selectedTarget,
            IReadOnlyList<UnitOnBattleboard> allies,
            IReadOnlyList<UnitOnBattleboard> enemies)
        {
            // Only the caster unit is required. Caster and SelectedTarget may be null, and the
            // null-safe access in GetSpawnTeam and AddCandidate relies on that.
            CasterUnit = casterUnit ?? throw new ArgumentNullException(nameof(casterUnit));
            Caster = caster;
            SelectedTarget = selectedTarget;
            // Null side lists become empty arrays, so the loops below need no null check.
            Allies = allies ?? Array.Empty<UnitOnBattleboard>();
            Enemies = enemies ?? Array.Empty<UnitOnBattleboard>();
        }

        public AbilityExecutionContext WithSelectedTarget(UnitOnBattleboard selectedTarget)
        {
            return new AbilityExecutionContext(
                CasterUnit,
                Caster,
                selectedTarget,
                Allies,
                Enemies);
        }

        public Team GetSpawnTeam(SpawnerSide side)
        {
            Team ownTeam = Caster?.team;
            // With no caster both sides yield null, which GetFreeSpawnPlaceCount reports as zero
            // free places.
            return side == SpawnerSide.Own ? ownTeam : ownTeam?.enemyTeam;
        }

        public int GetFreeSpawnPlaceCount(SpawnerSide side)
        {
            Team team = GetSpawnTeam(side);
            if (team?.placementPoints == null) {
                return 0;
            }

            int count = 0;
            for (int i = 0; i < team.placementPoints.Count; i++) {
                UnitBattlePlace place = team.placementPoints[i];
                // A place counts as free when it exists and holds no unit; null entries in the
                // list are skipped.
                if (place != null && place.unitOnBattleboard == null) {
                    count++;
                }
            }

            return count;
        }

        public List<UnitOnBattleboard> ResolveTargets(
            AbilityEffectTarget target,
            int randomTargetCount,
            bool includeCaster,
            Predicate<UnitOnBattleboard> predicate = null)
        {
            List<UnitOnBattleboard> targets = new List<UnitOnBattleboard>();

            switch (target) {
                case AbilityEffectTarget.SelectedAbilityTarget:
                    AddCandidate(targets, SelectedTarget, predicate);
                    break;
                case AbilityEffectTarget.Caster:
                    AddCandidate(targets, Caster, predicate);
                    break;
                case AbilityEffectTarget.AllAllies:
                case AbilityEffectTarget.RandomAllies:
                    AddCandidates(targets, Allies, predicate);
                    // The caster is removed after filtering, so includeCaster only matters for the
                    // two ally kinds; enemy kinds ignore it.
                    if (!includeCaster) {
                        targets.Remove(Caster);
                    }
                    break;
                case AbilityEffectTarget.AllEnemies:
                case AbilityEffectTarget.RandomEnemies:
                    AddCandidates(targets, Enemies, predicate);
                    break;
                default:
                    break;
            }

            if (target != AbilityEffectTarget.RandomAllies
                && target != AbilityEffectTarget.RandomEnemies) {
                return targets;
            }

            // At least one and at most all candidates are kept. With 5 candidates, a count of 0
            // keeps 1 and a count of 7 keeps 5. With no candidates the count is 0 and the loop
            // does not run.
            int count = Mathf.Min(Mathf.Max(1, randomTargetCount), targets.Count);
            // This is a partial Fisher-Yates shuffle: each slot i swaps with a random slot from i
            // onward, so the first count entries form a random subset without repeats.
            for (int i = 0; i < count; i++) {
                int exchange = UnityEngine.Random.Range(i, targets.Count);
                (targets[i], targets[exchange]) = (targets[exchange], targets[i]);
            }

            if (targets.Count > count) {
                targets.RemoveRange(count, targets.Count - count);
            }

            return targets;
        }

        private static void AddCandidates(
            List<UnitOnBattleboard> destination,
            IReadOnlyList<UnitOnBattleboard> source,
            Predicate<UnitOnBattleboard> predicate)
        {
            for (int i = 0; i < source.Count; i++) {
                AddCandidate(destination, source[i], predicate);
            }
        }

        private static void AddCandidate(
            List<UnitOnBattleboard> destination,
            UnitOnBattleboard candidate,
            Predicate<UnitOnBattleboard> predicate)
        {
            // Null, dead and already listed units are dropped before the predicate, so the
            // predicate never receives null.
            if (candidate == null || candidate.IsDead || destination.Contains(candidate)) {
                return;
            }

            if (predicate == null || predicate(candidate)) {
                destination.Add(candidate);
            }
        }
    }
}
