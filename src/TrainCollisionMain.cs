using UnityEngine;

public class TrainCollisionMain : MonoBehaviour
{
    public float repair_mode;
    public float repair_mode_sign = 1f;
    public int collision_type;
    public bool collided;

    void OnTriggerEnter(Collider other)
    {
        // Any trigger sets the flag. Leaving any one of them clears it.
        collided = true;
    }

    void OnTriggerExit(Collider other)
    {
        collided = false;
    }
}
