using UnityEngine;

public class Signal_Arrow_on_screen : MonoBehaviour
{
    public float target_dist;
}
