/*
 * An empty MonoBehaviour added to the scene's minimap camera.
 */
using UnityEngine;

public class CameraMinimap : MonoBehaviour
{
}
