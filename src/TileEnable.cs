using UnityEngine;

public class TileEnable : MonoBehaviour
{
}
