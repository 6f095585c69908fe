/// <summary>
/// Marks what can hold an Inventory: a Unit or a Country.
/// </summary>
public interface IInventoryOwner
{
    Inventory Inventory { get; }
}
