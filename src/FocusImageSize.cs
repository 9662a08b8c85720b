/*
 * Sizes this image as a square whose side is twice the canvas's larger pixel dimension in canvas
 * units; 1920×1080 at scale 1.5 gives 2560.
 */
using UnityEngine;
using UnityEngine.UI;

public class FocusImageSize : MonoBehaviour
{
    void Start()
    {
        float size = Mathf.Max(GameObject.Find("Canvas").GetComponent<Canvas>().pixelRect.width, GameObject.Find("Canvas").GetComponent<Canvas>().pixelRect.height) / GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor * 2;
        GetComponent<Image>().rectTransform.sizeDelta = new Vector2(size, size);
    }
}
