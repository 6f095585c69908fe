using System;
using System.Collections;
using UnityEngine;

public class RenderTextureScreenshot : MonoBehaviour
{
    public Camera targetCamera;

    [HideInInspector] public Texture2D screenshot;

    /// <summary>
    /// Runs as a coroutine: onDone receives a Base64 PNG string, and screenshot keeps the
    /// Texture2D.
    /// </summary>
    public void CreateAndSaveScreenshot(Action<string> onDone)
    {

        StartCoroutine(CaptureCamera(onDone));
    }

    private IEnumerator CaptureCamera(Action<string> onDone)
    {
        // Waits until the frame has finished rendering before capturing.
        yield return new WaitForEndOfFrame();
        // Создаем RenderTexture с размерами экрана
        int width = Screen.width;
        int height = Screen.height;
        RenderTexture renderTexture = new RenderTexture(width, height, 24);

        // Назначаем RenderTexture в качестве целевой текстуры для камеры
        RenderTexture previousTargetTexture = targetCamera.targetTexture;
        bool cameraWasEnabled = targetCamera.enabled;
        targetCamera.targetTexture = renderTexture;

        // Camera.Render still draws a disabled camera, so the capture comes from the explicit call
        // below.
        targetCamera.enabled = false;

        // Запускаем рендеринг камеры
        targetCamera.Render();

        // Активируем RenderTexture
        RenderTexture.active = renderTexture;

        // Создаем новую текстуру (Texture2D) размером с RenderTexture
        Texture2D targetTexture = new Texture2D(width, height, TextureFormat.RGB24, false);

        // Копируем пиксели из RenderTexture в Texture2D
        targetTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // ReadPixels reads from RenderTexture.active, which is why the render texture is made
        // active first.
        targetTexture.Apply();

        // Сбрасываем активную RenderTexture
        RenderTexture.active = null;
        // The camera gets its own target and state back before the render texture is destroyed.
        targetCamera.targetTexture = previousTargetTexture;
        targetCamera.enabled = cameraWasEnabled;

        // Удаляем временную RenderTexture
        Destroy(renderTexture);

        this.screenshot = targetTexture;
        string base64String = Convert.ToBase64String(targetTexture.EncodeToPNG());


        onDone?.Invoke(base64String);
    }
}
