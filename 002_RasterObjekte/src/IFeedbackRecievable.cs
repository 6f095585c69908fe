/*
 * Contract for components that take thumbs and text feedback, plus static helpers. One appends
 * feedback as JSON to a local file, one records a Unity Analytics event, and one does both in that
 * order.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Unity.Services.Analytics;
using UnityEngine;

public interface IFeedbackRecievable
{
    void RecieveBooleanFeedback(bool isGoodFeedback);

    void RecieveStringFeedback(string stringFeedback);

    /// <summary>
    /// Each call appends one Newtonsoft JSON record plus the separator under persistentDataPath, so
    /// the file grows as record;record. Errors are logged, not thrown.
    /// </summary>
    public static void SaveFeedback<F>(F eventData, string fileName = "ai-feedback.txt", string separator = "\n;\n")
    {
        try
        {
            string json = JsonConvert.SerializeObject(eventData);

            string path = Application.persistentDataPath + "/" + fileName;

            File.AppendAllText(path, json + separator, Encoding.UTF8);

            Debug.Log("Отзыв сохранён.");
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Ошибка сохранения отзыва:\n{0}", e));
        }
    }

    /// <summary>
    /// Needs AnalyticsService to be initialized by the caller.
    /// </summary>
    public static void SendFeedback<T>(T eventData) where T : Unity.Services.Analytics.Event
    {
        AnalyticsService.Instance.RecordEvent(eventData);
    }

    /// <summary>
    /// The save always runs first; the analytics send is skipped when dataToSend is left at its
    /// default null.
    /// </summary>
    public static void SaveAndSendFeedback<F, T>(F dataToSave, string fileName = "ai-feedback.txt", string separator = "\n;\n", T dataToSend = default) where T : Unity.Services.Analytics.Event
    {
        SaveFeedback(dataToSave, fileName, separator);
        if (dataToSend != null)
        {
            SendFeedback(dataToSend);
        }
    }
}
