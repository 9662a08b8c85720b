using UnityEngine;

public class rotation_switch : MonoBehaviour
{
    public static rotation_switch RS;
    public bool is_rotating;

    void Awake()
    {
        // The last instance to wake is the one kept in RS.
        RS = this;
    }
}
