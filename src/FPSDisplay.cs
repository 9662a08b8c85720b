/*
 * Draws the saved version number and a rounded frame rate in the top-left corner. When the ad
 * manager marks a distribution build, the component disables itself in Awake.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    private float deltaTime;
    private Rect rect;    // Укажем обрасть вывода сообщений
    private GUIStyle style;   // А также определим стиль вывода
    private string text;
    private float fps;
    private float version;
    private string[] cacheString = null;

    private void Awake()
    {
        if (Advertisment.AD != null)
        {
            if (Advertisment.AD.For_Distribution)
            {
                enabled = false;
                return;
            }
        }
        version = PlayerPrefs.GetFloat("Version");
        int width = Screen.width;
        int height = Screen.height;
        rect = new Rect(width / 42f, 0, width, height * 2 / 100);
        style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = height * 2 / 100;
        style.normal.textColor = new Color(1f, 0.5f, 0.5f, 1f);
    }

    void Start()
    {
        // 255 prebuilt labels, indexed by fps, avoid building a string every frame. 254 fps and
        // above all show the last label.
        cacheString = new string[255];
        for (int i = 0; i < cacheString.Length; i++)
        {
            cacheString[i] = version.ToString("0.000") + "   " + i.ToString("00");
        }
    }

    /// <summary>
    /// Exponential smoothing: each frame moves the average 10% toward the latest unscaled frame
    /// time.
    /// </summary>
    void Update() => deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

    void OnGUI()
    {
        // Adding 0.5 before truncation rounds the value: deltaTime 0.016 gives 63.
        fps = 1.0f / deltaTime + 0.5f;
        if (fps < 0) fps = 0;
        if ((int)fps < cacheString.Length) text = cacheString[(int)fps];
        else text = cacheString[cacheString.Length - 1];
        GUI.Label(rect, text, style);    // Рисуем строку в проекции GUI
    }
}
