/*
 * Character tag asset that also stores a read-only origin country.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AffiliationTagSO", menuName = "Tag/AffiliationTagSO", order = 51)]
public class AffiliationTagSO : CharacterTagSO
{
    [SerializeField] E_Country originCountry;
    public E_Country OriginCountry { get => originCountry; }
}
