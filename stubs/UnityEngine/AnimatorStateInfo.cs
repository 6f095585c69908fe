// Stand-in for UnityEngine.AnimatorStateInfo: which state an Animator layer is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName ?? "";
        }

        /// <summary>True for the state's name, alone or with its layer ("Base Layer.Name").</summary>
        public bool IsName(string name)
        {
            if (name == null || stateName.Length == 0) return false;
            return name == stateName || name.EndsWith("." + stateName) || stateName.EndsWith("." + name);
        }
    }
}
