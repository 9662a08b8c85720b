using UnityEngine;

public class braker : MonoBehaviour
{
    public int nearpoint;
}
