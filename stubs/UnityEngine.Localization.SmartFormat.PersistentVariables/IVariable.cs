// Stand-in for UnityEngine.Localization.SmartFormat.PersistentVariables.IVariable: a value a smart string reads by name.
namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    public interface IVariable
    {
        /// <summary>The value to put in place of the placeholder (the selector is not used here).</summary>
        object GetSourceValue(object selector);
    }
}
