/*
 * On Start, asks a build-distribution API for the latest Windows build version and compares it
 * with Application.version, logging whether a different one exists. The request runs in a
 * coroutine, and the using block disposes it after the reply.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class VersionChecker : MonoBehaviour
{

    string itchIoApiUrl = "https://itch.io/api/1/x/wharf/latest?target=pelralio/eras-of-reign&channel=windows";
    void Start()
    {
        StartCoroutine(CheckForUpdate());
    }
    IEnumerator CheckForUpdate()
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(itchIoApiUrl))

        {
            yield return webRequest.SendWebRequest();

            if (webRequest.result == UnityWebRequest.Result.ConnectionError || webRequest.result == UnityWebRequest.Result.ProtocolError)

            {
                Debug.LogError("Ошибка при проверке обновлений: " + webRequest.error);
            }
            else
            {
                string json = webRequest.downloadHandler.text;
                ProcessVersionInfo(json);
            }
        }
    }
    void ProcessVersionInfo(string json)
    {
        LatestBuildInfo latestInfo = JsonUtility.FromJson<LatestBuildInfo>(json);
        string latestVersion = latestInfo.latest.version;
        string currentVersion = Application.version;

        // This is plain string inequality, so any difference counts, whether older or newer; for
        // example, 1.2 and 1.10 differ.
        if (currentVersion != latestVersion)
        {
            Debug.Log($"Доступна новая версия: {latestVersion}");
        }
        else
        {
            Debug.Log("У вас установлена последняя версия.");
        }
    }

    /// <summary>
    /// JsonUtility maps fields by name, so these fields must match the JSON keys latest and
    /// version.
    /// </summary>
    [System.Serializable]
    class LatestBuildInfo

    {
        public BuildInfo latest;
    }
    [System.Serializable]
    class BuildInfo
    {
        public string version;
    }
}
