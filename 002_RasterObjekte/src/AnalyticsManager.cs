/*
 * Keeps one analytics component alive across scene loads, initializes Unity Services when it wakes
 * and then starts analytics collection. Other code reaches it through Instance to stop collection
 * or to request deletion of collected data.
 */
using System;
using UnityEngine;
using Unity.Services.Analytics;
using Unity.Services.Core;



public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager Instance { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    async void Awake()
    {
        // A second copy destroys its own GameObject, so only the first one stays registered in
        // Instance.
        if (Instance!=null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this);
        try
        {
            await UnityServices.InitializeAsync();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        // This still runs when initialization threw, because the exception is only logged.
        StartAnalyticsDataCollection();
    }
    
    public void StartAnalyticsDataCollection()
    {
        AnalyticsService.Instance.StartDataCollection();
    }
    public void StopAnalyticsDataCollection()
    {
        AnalyticsService.Instance.StopDataCollection();
    }
    
    public void DeleteAnalyticsDataCollection()
    {
        AnalyticsService.Instance.RequestDataDeletion();
    }
}
