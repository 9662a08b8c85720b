using UnityEngine;

public class TexturePerObject : MonoBehaviour
{
    public string texture_name;
    public string shadow_name;
}
