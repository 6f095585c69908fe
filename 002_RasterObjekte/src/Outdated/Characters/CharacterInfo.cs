/*
 * A character asset whose abilities are AbilityDefinitionSO entries, shown to older code as a
 * plain Ability list. SynchronizeAbilities rebuilds that list from NewAbilities on enable, on
 * validate, on every Abilities read and before a unit is created, so both lists stay
 * index-aligned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Outdated.Characters
{
    [CreateAssetMenu(fileName = "CharacterInfo", menuName = "Characters/Scriptable Character", order = 51)]
    public class CharacterInfo : UnitInfo
    {
        [Header("Scriptable Abilities")]
        [Space]
        [SerializeReference]
        public List<AbilityDefinitionSO> NewAbilities = new List<AbilityDefinitionSO>();

        /// <summary>
        /// This list is not serialized; it exists only at runtime and is refilled from
        /// NewAbilities.
        /// </summary>
        [NonSerialized] private List<Ability> compatibilityAbilities;

        /// <summary>
        /// Each read clears and refills the same list instance, so a reference a caller holds
        /// changes on later reads.
        /// </summary>
        public override List<Ability> Abilities {
            get {
                SynchronizeAbilities();
                return compatibilityAbilities;
            }
        }

        private void OnEnable()
        {
            SetRuntimeType(typeof(ScriptableCharacterUnit));
            SynchronizeAbilities();
        }

        public override Unit CreateUnitInstance()
        {
            if (!Id.IsValid) {
                throw new InvalidOperationException(name + " has no valid GameId.");
            }

            SynchronizeAbilities();
            ScriptableCharacterUnit unit = new ScriptableCharacterUnit();
            unit.Initialize(Id);
            return unit;
        }

        public IReadOnlyList<string> GetValidationErrors()
        {
            List<string> errors = new List<string>();
            if (NewAbilities == null || NewAbilities.Count == 0) {
                // An empty or null ability list gives this single error and skips the per-entry
                // checks.
                errors.Add("Ability index 0 is required.");
                return errors;
            }

            for (int i = 0; i < NewAbilities.Count; i++) {
                AbilityDefinitionSO ability = NewAbilities[i];
                if (ability == null) {
                    errors.Add($"Ability {i}: definition is missing.");
                    continue;
                }

                ability.Validate(errors, i);
            }

            return errors;
        }

        protected override void OnValidate()
        {
            // The runtime type is set and the abilities are rebuilt before the base validation
            // runs.
            SetRuntimeType(typeof(ScriptableCharacterUnit));
            SynchronizeAbilities();
            base.OnValidate();
        }

        private void SynchronizeAbilities()
        {
            NewAbilities ??= new List<AbilityDefinitionSO>();
            compatibilityAbilities ??= new List<Ability>();
            compatibilityAbilities.Clear();

            for (int i = 0; i < NewAbilities.Count; i++) {
                AbilityDefinitionSO ability = NewAbilities[i];
                // Null entries stay null, so position i here matches NewAbilities[i].
                compatibilityAbilities.Add(ability?.GetCompatibilityView());
            }
        }
    }
}
