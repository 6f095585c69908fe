/*
 * On Start, downloads a fixed web page with a UnityWebRequest inside a coroutine, then logs either
 * the error or the whole HTML text. The text is used only for that log.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class TelegraphTextFetcher : MonoBehaviour
{

    void Start()
    {
        StartFetching();
    }

    public void StartFetching()
    {
        StartCoroutine(GetTelegraphArticleText());
    }
    IEnumerator GetTelegraphArticleText()
    {
        // URL статьи на Telegra.ph
        string url = "https://telegra.ph/ERASofREIGN-v040-02-01";

        // Отправляем запрос
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        // Only connection and protocol failures are treated as errors; every other result,
        // including a data processing error, goes to the branch that reads the text.
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.LogError("Error fetching Telegraph article: " + request.error);
        }
        else
        {
            // Получаем HTML код страницы
            string htmlContent = request.downloadHandler.text;

            Debug.Log("Article text received: " + htmlContent);
        }
    }
}
