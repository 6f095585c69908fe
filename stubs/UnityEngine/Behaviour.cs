// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
using UnityStub;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        internal override bool StubEnabledFlag { get { return enabledFlag; } }

        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy && !isDestroyed; } }
    }
}
