/*
 * Hides its own game object when Hide is called; Play has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using Unity.Services.Analytics;
using Newtonsoft.Json;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;
using Object = UnityEngine.Object;
using System;

public class StoryPlayer : MonoBehaviour
{
    public void Play()
    {
    }

    public void Hide()
    {
        // Deactivating the game object also disables its children and stops this component's
        // updates until something reactivates it.
        gameObject.SetActive(false);
    }
}
