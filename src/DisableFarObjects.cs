/*
 * Holds a distance unit, which the level's objects root sets to 100.
 */
using UnityEngine;

public class DisableFarObjects : MonoBehaviour
{
    public float unit;
}
