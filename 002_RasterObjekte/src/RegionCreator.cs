using UnityEngine;
using UnityEngine.EventSystems;

public class RegionCreator : MonoBehaviour, IPointerDownHandler
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Clicking a district passes it to the first NearbyDistrictsCreator found in the scene.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        FindAnyObjectByType<NearbyDistrictsCreator>().DistrictAction(GetComponent<District>());
    }
}
