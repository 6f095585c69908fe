/*
 * Character tag asset type that adds nothing to the base character tag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "VariationTagSO", menuName = "Tag/VariationTagSO", order = 51)]
public class VariationTagSO : CharacterTagSO
{
    
}
