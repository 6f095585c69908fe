/*
 * Stores one Resource per E_Resource key and serializes as an ordinary JSON object keyed by enum
 * values. The class-level JsonConverter attribute sends every serialization through
 * ResourcesDictionaryConverter, which writes a plain Dictionary copy and reads one back into a new
 * instance. The constructors can create an empty map, a map filled from every enum name, or a deep
 * copy of another map. Writing through the indexer changes the Resource already stored under a key
 * rather than replacing it.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class ResourcesDictionaryConverter : JsonConverter<ResourcesDictinary>
{
    public override void WriteJson(JsonWriter writer, ResourcesDictinary value, JsonSerializer serializer)
    {
        // A plain Dictionary copy is serialized because passing value itself would pick up this
        // same converter again through the attribute and recurse.
        serializer.Serialize(writer, value.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
    }

    public override ResourcesDictinary ReadJson(JsonReader jsonReader, Type objectType, ResourcesDictinary existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Newtonsoft reads the keys from their enum names or numbers, so the result is an ordinary
        // dictionary that still needs rewrapping.
        Dictionary<E_Resource, Resource> backingDictionary = serializer.Deserialize<Dictionary<E_Resource, Resource>>(jsonReader);

        // Convert the backing dictionary to your ResourcesDictinary
        ResourcesDictinary resourcesDictionary = new ResourcesDictinary();
        foreach (var kvp in backingDictionary)
        {
            // Add is called on the parameterless, empty instance, so keys arriving from a
            // dictionary cannot collide.
            resourcesDictionary.Add(kvp.Key, kvp.Value);
        }

        return resourcesDictionary;
    }
}
// For a dictionary with an enum for a key, that has to manually be serialized.
// the logic is, if you initialize it with the added bool, it adds every enum value;
//     otherwise, it initializes as an empty dictionary
[JsonConverter(typeof(ResourcesDictionaryConverter))]
public class ResourcesDictinary : IDictionary<E_Resource, Resource>
{
    private Dictionary<E_Resource, Resource> _backingDictionary;

    /// <summary>
    /// The bool argument is never read; calling this overload is what selects the fill-every-key
    /// behaviour.
    /// </summary>
    public ResourcesDictinary(bool gg)
    {
        _backingDictionary = new Dictionary<E_Resource, Resource>();

        string[] everyEnumResource = Enum.GetNames(typeof(E_Resource));
        for (int i = 0; i < everyEnumResource.Length; i++)
        {
            Resource theResource;
            // Each name is parsed back to its enum value so that it can be used as the key.
            E_Resource everyEnumResourceType = (E_Resource)Enum.Parse(typeof(E_Resource), everyEnumResource[i]);
            if (everyEnumResourceType == E_Resource.VictoryPoints || everyEnumResourceType == E_Resource.Nothing)
            {
                // These two keys get Resource(-1, false), while every other key gets the default
                // Resource.
                theResource = new Resource(-1, false);
            } else {
                theResource = new Resource();
            }
            Add(everyEnumResourceType, theResource);
        }
    }

    public ResourcesDictinary()
    {
        _backingDictionary = new Dictionary<E_Resource, Resource>();
    }
    public ResourcesDictinary(ResourcesDictinary resources)
    {
        // Each entry gets a new Resource built from Quantity, Limit and IsNegativeAllowed, so
        // changing the copy leaves the source's Resource objects untouched.
        _backingDictionary = resources.ToDictionary(kvp => kvp.Key, kvp => new Resource(kvp.Value.Quantity, kvp.Value.Limit, kvp.Value.IsNegativeAllowed));
    }
    public virtual void Add(E_Resource key, Resource value)
    {
        _backingDictionary.Add(key, value);
    }

    public virtual Resource this[E_Resource key]
    {
        get { return _backingDictionary[key]; }
        // The setter copies only value.Quantity into the stored Resource, so the key must already
        // exist and value's other fields are ignored.
        set { _backingDictionary[key].QuantityProccessingLimits = value.Quantity; }
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<E_Resource, Resource> kvp in _backingDictionary)
        {
            var value = kvp.Value;
            // A Limit of -1 drops the suffix; a key K with Quantity 3 and Limit 10 prints "K =
            // 3/10; ", and with Limit -1 prints "K = 3; ".
            sb.Append($"{kvp.Key} = {value.Quantity}{(value.Limit != -1 ? ("/" + value.Limit) : "")}; ");
        }
        return sb.ToString();
    }

    #region Other Main IDictionary Functions
    public ICollection<E_Resource> Keys => _backingDictionary.Keys;
    public ICollection<Resource> Values => _backingDictionary.Values;
    public int Count => _backingDictionary.Count;
    public bool IsReadOnly => ((IDictionary<E_Resource, Resource>)_backingDictionary).IsReadOnly;
    /// <summary>
    /// This pair overload writes straight to the backing dictionary and skips the virtual Add, so a
    /// subclass override of Add does not see these calls.
    /// </summary>
    public void Add(KeyValuePair<E_Resource, Resource> item) => _backingDictionary.Add(item.Key, item.Value);
    public void Clear() => _backingDictionary.Clear();

    public bool Contains(KeyValuePair<E_Resource, Resource> item) => ((ICollection<KeyValuePair<E_Resource, Resource>>)_backingDictionary).Contains(item);
    public bool ContainsKey(E_Resource key) => _backingDictionary.ContainsKey(key);

    public void CopyTo(KeyValuePair<E_Resource, Resource>[] array, int arrayIndex) => ((ICollection<KeyValuePair<E_Resource, Resource>>)_backingDictionary).CopyTo(array, arrayIndex);

    public IEnumerator<KeyValuePair<E_Resource, Resource>> GetEnumerator() => _backingDictionary.GetEnumerator();
    public bool Remove(E_Resource key) => ((IDictionary<E_Resource, Resource>)_backingDictionary).Remove(key);
    public bool Remove(KeyValuePair<E_Resource, Resource> item) => ((ICollection<KeyValuePair<E_Resource, Resource>>)_backingDictionary).Remove(item);
    public bool TryGetValue(E_Resource key, out Resource value) => _backingDictionary.TryGetValue(key, out value);
    IEnumerator IEnumerable.GetEnumerator() => _backingDictionary.GetEnumerator();
    #endregion
}
