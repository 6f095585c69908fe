/*
 * Tag asset type for regions that adds nothing to the base tag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RegionTagSO", menuName = "Tag/RegionTagSO", order = 51)]
public class RegionTagSO : TagSO
{
    
}
