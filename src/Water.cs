using UnityEngine;

public class Water : MonoBehaviour
{
    public Material mat;
}
