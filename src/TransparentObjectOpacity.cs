using UnityEngine;

public class TransparentObjectOpacity : MonoBehaviour
{
    public Vector3 pos;
}
