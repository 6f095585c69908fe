using UnityEngine;

/// <summary>
/// Data asset of one item or artifact, found by its GameId.
/// </summary>
[CreateAssetMenu(fileName = "ItemSO", menuName = "Item/ItemSO", order = 51)]
public class ItemSO : GameDefinitionSO
{
    public ItemDefinition itemDefinition;
}
