// Stand-in for UnityEngine.Animator: parameters (bool, float, int, trigger), the current state per layer set by Play, speed and controller, kept as state; animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        public void SetBool(string name, bool value) { bools[name] = value; }

        /// <summary>A bool parameter, or whether a trigger is set.</summary>
        public bool GetBool(string name)
        {
            bool b;
            if (bools.TryGetValue(name, out b)) return b;
            return triggers.Contains(name);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public void SetInteger(string name, int value) { ints[name] = value; }

        public int GetInteger(string name)
        {
            int i;
            return ints.TryGetValue(name, out i) ? i : 0;
        }

        /// <summary>Sets the trigger; with no transitions to consume it, it stays set.</summary>
        public void SetTrigger(string name) { triggers.Add(name); }

        public void Play(string stateName) { Play(stateName, -1); }

        public void Play(string stateName, int layer)
        {
            states[layer < 0 ? 0 : layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string s;
            return new AnimatorStateInfo(states.TryGetValue(layerIndex, out s) ? s : "");
        }
    }
}
