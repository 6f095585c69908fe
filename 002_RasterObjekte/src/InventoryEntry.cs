/*
 * Holds one inventory stack: an item id, a count and a wear value. Unity and Newtonsoft.Json both
 * serialize the private fields, while the public getters are left out of JSON. Integrity is kept
 * at zero or above both in the constructor and in SetIntegrity, and quantity changes only through
 * Add.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public sealed class InventoryEntry
{
    public const float DefaultIntegrity = 100f;

    [SerializeField]
    [JsonProperty]
    private GameId itemId;

    [SerializeField]
    [Min(1f)]
    [JsonProperty]
    private int quantity = 1;

    [SerializeField]
    [Min(0f)]
    [JsonProperty]
    private float integrity = DefaultIntegrity;

    [JsonIgnore]
    public GameId ItemId => itemId;
    [JsonIgnore]
    public int Quantity => quantity;
    [JsonIgnore]
    public float Integrity => integrity;

    public InventoryEntry()
    {
    }

    public InventoryEntry(GameId itemId, int quantity)
        : this(itemId, quantity, DefaultIntegrity)
    {
    }

    public InventoryEntry(GameId itemId, int quantity, float integrity)
    {
        this.itemId = itemId;
        this.quantity = quantity;
        this.integrity = Mathf.Max(0f, integrity);
    }

    internal void Add(int amount)
    {
        quantity += amount;
    }

    internal void SetIntegrity(float value)
    {
        integrity = Mathf.Max(0f, value);
    }

    internal bool CanMerge(GameId otherItemId, float otherIntegrity)
    {
        // Mathf.Approximately allows only float rounding error, so stacks at 100 and 100 merge but
        // stacks at 99 and 100 stay separate.
        return itemId == otherItemId && Mathf.Approximately(integrity, otherIntegrity);
    }
}
