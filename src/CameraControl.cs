/*
 * An empty MonoBehaviour that the game scene adds to its main camera.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
}
