using UnityEngine;

public class Signal_Arrow : MonoBehaviour
{
}
