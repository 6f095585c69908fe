// Stand-in for the Unity engine: placeholder until the engine types arrive.
namespace UnityEngine { }
