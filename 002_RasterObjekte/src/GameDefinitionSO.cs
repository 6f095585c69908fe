/*
 * Base class for ScriptableObject definitions that carry a GameId. In the editor the id is
 * normalized on every validation, and derived code may assign only a valid id.
 */
using UnityEngine;

public abstract class GameDefinitionSO : ScriptableObject, IGameIdProvider
{
    [SerializeField] private GameId id;

    public virtual GameId Id => id;

    protected void SetId(GameId value)
    {
        if (!value.IsValid)
        {
            throw new System.ArgumentException("Definition ID must be a valid, non-empty GameId.", nameof(value));
        }

        id = value;
    }

    protected virtual void OnValidate()
    {
        NormalizeIdForEditor(ref id, this, nameof(id));
    }

    /// <summary>
    /// An empty id passes untouched. An id that cannot be normalized is logged against the asset,
    /// left unchanged and reported as false.
    /// </summary>
    protected static bool NormalizeIdForEditor(ref GameId id, Object context, string fieldName)
    {
        if (id.IsEmpty)
        {
            return true;
        }

        if (id.TryGetNormalized(out GameId normalized, out string error))
        {
            id = normalized;
            return true;
        }

        Debug.LogError($"{context.name}: invalid {fieldName}. {error}", context);
        return false;
    }
}
