// Stand-in for UnityEngine.SystemInfo: facts about the machine (fixed values).
using System;

namespace UnityEngine
{
    public class SystemInfo
    {
    }
}
