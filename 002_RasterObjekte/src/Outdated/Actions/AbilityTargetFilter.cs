/*
 * Decides which living units a player may pick for one target group, taken from the caster,
 * enemies and allies of an AbilityExecutionContext. GetCandidates builds the list to offer and
 * Accepts checks a single pick. Both apply the same flag rules, including the fallback to the
 * caster when no flag is set. GetPresentationTargets and Validate read the same four flags, for
 * display and for editor error lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Outdated.Actions
{
    /// <summary>
    /// Defines one independent player-selectable target group. Multiple groups
    /// are combined when calculating which units may receive an action.
    /// </summary>
    [Serializable]
    public class AbilityTargetFilter
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the old field names when assets
        /// load.
        /// </summary>
        [FormerlySerializedAs("allowOnlySelfSelection")]
        [SerializeField] private bool selectSelf;
        /// <summary>
        /// New filters default to picking one enemy, so a filter is not automatic until this flag
        /// is cleared.
        /// </summary>
        [SerializeField] private bool selectOneEnemy = true;
        [SerializeField] private bool selectOneAlly;
        [FormerlySerializedAs("allowSelf")]
        [SerializeField] private bool includeSelfAsAlly;

        public bool SelectSelf
        {
            get => selectSelf;
            set => selectSelf = value;
        }

        public bool SelectEnemy
        {
            get => selectOneEnemy;
            set => selectOneEnemy = value;
        }

        public bool SelectAlly
        {
            get => selectOneAlly;
            set => selectOneAlly = value;
        }

        public bool IncludeSelfAsAlly
        {
            get => includeSelfAsAlly;
            set => includeSelfAsAlly = value;
        }

        /// <summary>
        /// The inspector only offers player selection. An all-empty filter
        /// remains a safe automatic action targeted back at its caster.
        /// </summary>
        public bool IsAutomatic => !selectSelf && !selectOneEnemy && !selectOneAlly;

        public List<UnitOnBattleboard> GetCandidates(AbilityExecutionContext context)
        {
            List<UnitOnBattleboard> candidates = new List<UnitOnBattleboard>();
            // Candidates keep insertion order (caster, then enemies, then allies), and a unit
            // reached twice appears only once.
            if (selectSelf) {
                AddCandidate(candidates, context.Caster);
            }

            if (selectOneEnemy) {
                AddCandidates(candidates, context.Enemies);
            }

            if (selectOneAlly) {
                AddCandidates(candidates, context.Allies);
                if (!includeSelfAsAlly && !selectSelf) {
                    // The caster is removed only after the allies are added; a caster already
                    // added through selectSelf is kept, matching Accepts.
                    candidates.Remove(context.Caster);
                }
            }

            // With no flag set, the caster is the only candidate, which is the same unit Accepts
            // allows.
            if (IsAutomatic) {
                AddCandidate(candidates, context.Caster);
            }

            return candidates;
        }

        public bool Accepts(AbilityExecutionContext context, UnitOnBattleboard target)
        {
            // Null and dead units are refused before any flag is checked, the same as in
            // AddCandidate below.
            if (target == null || target.IsDead) {
                return false;
            }

            if (IsAutomatic) {
                return target == context.Caster;
            }

            // Checks run from self to enemies to allies, and the first match accepts. A caster
            // picked through selectSelf passes even when includeSelfAsAlly is off.
            if (selectSelf && target == context.Caster) {
                return true;
            }

            if (selectOneEnemy && Contains(context.Enemies, target)) {
                return true;
            }

            return selectOneAlly
                && Contains(context.Allies, target)
                && (includeSelfAsAlly || target != context.Caster);
        }

        public void GetPresentationTargets(
            out bool self,
            out bool allies,
            out bool enemies)
        {
            // Self is shown when it may be picked directly or when it counts as an ally.
            self = selectSelf || (selectOneAlly && includeSelfAsAlly);
            allies = selectOneAlly;
            enemies = selectOneEnemy;
        }

        public void Validate(List<string> errors, string prefix)
        {
            // Only an includeSelfAsAlly flag set without ally selection is reported. An all-false
            // filter passes because it acts on the caster.
            if (includeSelfAsAlly && !selectOneAlly) {
                errors.Add($"{prefix}: Include Self As Ally requires ally selection.");
            }
        }

        private static bool Contains(
            IReadOnlyList<UnitOnBattleboard> source,
            UnitOnBattleboard target)
        {
            // Linear scan that returns at the first matching entry.
            for (int i = 0; i < source.Count; i++) {
                if (source[i] == target) {
                    return true;
                }
            }

            return false;
        }

        private static void AddCandidates(
            List<UnitOnBattleboard> destination,
            IReadOnlyList<UnitOnBattleboard> source)
        {
            for (int i = 0; i < source.Count; i++) {
                AddCandidate(destination, source[i]);
            }
        }

        private static void AddCandidate(
            List<UnitOnBattleboard> destination,
            UnitOnBattleboard candidate)
        {
            if (candidate != null && !candidate.IsDead && !destination.Contains(candidate)) {
                destination.Add(candidate);
            }
        }
    }
}
