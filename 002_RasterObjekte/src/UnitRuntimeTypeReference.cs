using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Serializable bridge from scene objects to C# classes deriving from <see cref="Unit"/>.
///
/// The reference stores a fully assembly-qualified type name so duplicate names
/// in different namespaces or assemblies cannot be confused. The cached Type
/// itself is intentionally NOT serialized; Unity rebuilds it in
/// <see cref="OnAfterDeserialize"/>.
/// </summary>
[Serializable]
public sealed class UnitRuntimeTypeReference : ISerializationCallbackReceiver
{
    /// <summary>
    /// Stored as an assembly-qualified name so types with equal names in other namespaces or
    /// assemblies stay distinct.
    /// </summary>
    [SerializeField] private string qualifiedName;

    private Type runtimeType;

    /// <summary>
    /// Currently resolved runtime class. Null means the stored type was not
    /// found, for example because the script asset was deleted or renamed.
    /// </summary>
    public Type Type => runtimeType;

    /// <summary>
    /// Stable type identifier safe to store in scene files and presets.
    /// </summary>
    public string QualifiedName => qualifiedName;

    /// <summary>
    /// True when the reference points to a concrete class with a public parameterless constructor.
    /// </summary>
    public bool IsValid => TryGetValidationError(out _);

    public UnitRuntimeTypeReference()
    {
    }

    public UnitRuntimeTypeReference(Type type)
    {
        Set(type);
    }

    public void Set(Type type)
    {
        runtimeType = type;
        // A null type clears the name to empty, which OnAfterDeserialize maps back to a null Type.
        qualifiedName = type?.AssemblyQualifiedName ?? string.Empty;
    }

    /// <summary>
    /// Verifies that the stored type can be instantiated as a Unit.
    /// </summary>
    public bool TryGetValidationError(out string error)
    {
        if (runtimeType == null)
        {
            error = "A runtime Unit type is required.";
            return false;
        }

        if (!typeof(Unit).IsAssignableFrom(runtimeType))
        {
            error = $"{runtimeType.FullName} does not inherit from {nameof(Unit)}.";
            return false;
        }

        // Abstract or open generic types cannot be created by Activator, so they are rejected
        // here.
        if (runtimeType.IsAbstract || runtimeType.ContainsGenericParameters)
        {
            error = $"{runtimeType.FullName} must be a concrete, non-generic type.";
            return false;
        }

        // Only a public parameterless constructor counts, matching what
        // Activator.CreateInstance(Type) calls.
        if (runtimeType.GetConstructor(Type.EmptyTypes) == null)
        {
            error = $"{runtimeType.FullName} must have a public parameterless constructor.";
            return false;
        }

        error = null;
        return true;
    }

    public Unit CreateInstance()
    {
        if (!TryGetValidationError(out string error))
        {
            throw new InvalidOperationException(error);
        }

        // The cast cannot fail: validation already confirmed Unit is assignable from runtimeType.
        return (Unit)Activator.CreateInstance(runtimeType);
    }

    // Refresh the text form before Unity serializes this field.
    public void OnBeforeSerialize()
    {
        // When the type could not be resolved the old name is kept, so a renamed or deleted script
        // does not wipe the stored reference.
        if (runtimeType != null)
        {
            qualifiedName = runtimeType.AssemblyQualifiedName;
        }
    }

    // Rebind after serialization, including Editor script recompilation.
    public void OnAfterDeserialize()
    {
        // Type.GetType returns null for an unknown name instead of throwing, leaving the reference
        // invalid rather than breaking deserialization.
        runtimeType = string.IsNullOrWhiteSpace(qualifiedName)
            ? null
            : Type.GetType(qualifiedName);
    }
}
