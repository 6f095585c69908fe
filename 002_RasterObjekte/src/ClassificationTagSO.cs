/*
 * Character tag asset that carries a read-only unit classification chosen in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ClassificationTagSO", menuName = "Tag/ClassificationTagSO", order = 51)]
public class ClassificationTagSO : CharacterTagSO
{
    [SerializeField] E_UnitClassification unitClassification;

    public E_UnitClassification UnitClassification { get => unitClassification; }
}
