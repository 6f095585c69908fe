/*
 * Tag asset subtype that serves as the base for the character tag assets.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterTagSO", menuName = "Tag/CharacterTagSO", order = 51)]
public class CharacterTagSO : TagSO
{

}
