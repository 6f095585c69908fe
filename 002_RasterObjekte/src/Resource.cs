/*
 * Holds an integer resource amount with an optional upper cap and a switch that allows or blocks
 * negative values. Callers pick one of two setters: one only blocks negatives when they are
 * disallowed, the other also clamps to the cap and logs a Unity warning whenever it changes the
 * value. Newtonsoft.Json rebuilds instances through the three-argument constructor, and both
 * setter properties are kept out of JSON. Comparison operators read the amount, while arithmetic
 * operators return new instances that keep the left operand's cap and flag without applying either
 * rule.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using TMPro;


public class Resource
{
    public int Quantity => quantity;
    private int quantity;
    private int limit; //-1 = без лимита

    [JsonIgnore]
    public int QuantityIgnoringLimits
    {
        get => quantity;
        set
        {
            // Only the floor is enforced here; the cap is ignored, so this path can push the
            // amount past the limit.
            if (isNegativeAllowed == false)
                if (value < 0)
                    value = 0;

            quantity = value;
        }
    }

    [JsonIgnore]
    public int QuantityProccessingLimits
    {
        get
        {
            return quantity;
        }
        set
        {
            // The cap is applied only when a real limit is set. Example: limit 100, quantity 90,
            // assigning 120 stores 100.
            if (value > limit) // если добавляем больше разрешенного лимита, но только если он есть
                if (limit != -1)
                    if (quantity > limit) // если при начислении бонусов мы уже перешли через лимит
                    {
                        value = quantity;
                        Debug.LogWarning("Нельзя превышать лимит, но он уже был превышен" 
                            + $"(было внутриигровое бонусное начисление?), поэтому новое значение реса = {quantity}"

                            + " - совпадает с прошлым превышением (новое не начислили)");
                    }
                    else
                    {
                        value = limit;
                        Debug.LogWarning($"Нельзя превышать лимит, поэтому новое значение реса = {limit} - совпадает с лимитом.");
                    }

            // The floor check runs after capping, so a value that ends up negative becomes 0 when
            // negatives are blocked.
            if (value < 0)
                if (isNegativeAllowed == false)
                {
                    value = 0;
                    Debug.LogWarning("Нельзя уходить в минус, поэтому новое значение реса = 0.");
                }

            quantity = value;
        }
    }
 
    public int Limit 
    {
        get => limit;
        set => limit = value;
    }

    private bool isNegativeAllowed = true;
    public bool IsNegativeAllowed { get => isNegativeAllowed; set => isNegativeAllowed = value; }

    /// <summary>
    /// Leaves quantity and limit at 0 and negatives allowed, so the limit-processing setter treats
    /// 0 as the cap until Limit is set.
    /// </summary>
    public Resource() { }

    public Resource(int limit, bool isNegativeAllowed)
    {
        this.limit = limit;
        this.isNegativeAllowed = isNegativeAllowed;
    }

    /// <summary>
    /// Used by Newtonsoft.Json when deserializing; the parameter names match Quantity, Limit and
    /// IsNegativeAllowed.
    /// </summary>
    [JsonConstructor]
    public Resource(int quantity, int limit, bool isNegativeAllowed)
    {
        this.quantity = quantity;
        this.limit = limit;
        this.isNegativeAllowed = isNegativeAllowed;
    }

    /// <summary>
    /// Produces "5/10" for quantity 5 with limit 10, or just "5" when the limit is -1.
    /// </summary>
    public override string ToString()
    {
        string json = quantity.ToString();
        if (limit != -1)
            json += "/" + limit;
        return json;
    }

    /// <summary>
    /// Equality stays by reference; the == operator with an int compares the amount instead.
    /// </summary>
    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    #region операторы сравнений и математические
    //сравнение меньше
    public static bool operator <(Resource resource, int value)
    {
        return resource.Quantity < value;
    }

    //обратное сравнение
    public static bool operator <(int value, Resource resource)
    {
        return resource.Quantity > value;
    }

    //сравнение больше
    public static bool operator >(int value, Resource resource)
    {
        return resource.Quantity < value;
    }

    //обратное сравнение
    public static bool operator >(Resource resource, int value)
    {
        return resource.Quantity > value;
    }

    public static bool operator <=(Resource resource, int value)
    {
        return resource.Quantity <= value;
    }

    public static bool operator >=(Resource resource, int value)
    {
        return resource.Quantity >= value;
    }

    public static bool operator ==(Resource resource, int value) //==
    {
        return resource.Quantity == value;
    }

    public static bool operator !=(Resource resource, int value) //!=
    {
        return !(resource.Quantity == value);
    }

    /// <summary>
    /// Writes the fields directly, so neither the cap nor the negative rule is applied to the sum.
    /// </summary>
    public static Resource operator +(Resource res1, int quantity) //+
    {
        return new Resource() { quantity = res1.quantity + quantity, limit = res1.limit,
            isNegativeAllowed = res1.isNegativeAllowed };
    }

    /// <summary>
    /// Only res1's limit and flag are carried over; res2 contributes just its amount.
    /// </summary>
    public static Resource operator +(Resource res1, Resource res2) //+
    {
        return new Resource()
        {
            quantity = res1.quantity + res2.quantity,
            limit = res1.limit,
            isNegativeAllowed = res1.isNegativeAllowed
        };
    }

    /// <summary>
    /// Example: quantity 3 times 4 gives a new resource with quantity 12 and res1's limit, even if
    /// that is over the limit.
    /// </summary>
    public static Resource operator *(Resource res1, int quantity) //*
    {
        return new Resource() { quantity = res1.quantity * quantity, limit = res1.limit,
            isNegativeAllowed = res1.isNegativeAllowed };
    }

    public static Resource operator -(Resource res1, int quantity) //-
    {
        return new Resource() { 
            quantity = res1.quantity - quantity, limit = res1.limit,
            isNegativeAllowed = res1.isNegativeAllowed };
    }
    #endregion
}
