/*
 * Carries a single base_train flag; the player's train prefab holds it beside MainTrain.
 */
using UnityEngine;

public class FreeTrain : MonoBehaviour
{
    public bool base_train;
}
