/*
 * Character tag asset variant that adds one serialized integer with no accessor.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterTagSO2", menuName = "Tag/CharacterTagSO2", order = 51)]
public class CharacterTagSO2 : CharacterTagSO
{
    [SerializeField] int gg;
}
