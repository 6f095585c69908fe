using System;
using UnityEngine;

/// <summary>
/// Marks a GameId field for a catalog picker.
///
/// `TargetType` names the asset type whose catalog entries are offered;
/// it defaults to `UnityEngine.ScriptableObject`.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class GameIdPickerAttribute : PropertyAttribute
{
    public Type TargetType { get; }

    public GameIdPickerAttribute()
    {
        TargetType = typeof(UnityEngine.ScriptableObject);
    }

    /// <summary>
    /// Passing null falls back to ScriptableObject, so TargetType is never null.
    /// </summary>
    public GameIdPickerAttribute(Type targetType)
    {
        TargetType = targetType ?? typeof(UnityEngine.ScriptableObject);
    }
}
