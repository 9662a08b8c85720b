/*
 * Turns this object so its forward axis points from a shifted point on LookTo toward itself. It
 * recomputes only when LookTo moves or the shift changes, and only if no listed TrainCollisionMain
 * reports a collision.
 */
using UnityEngine;

public class Bashnya : MonoBehaviour
{
    public Transform LookTo;
    public Vector3 LookTo_shift;
    Vector3 last_pos;
    Vector3 LookTo_shift_last;

    public TrainCollisionMain[] tc_to_check;
    bool collision_check;
    void Start()
    {
      
    }
    public void ForceSetRotation()
    {
        transform.localRotation = Quaternion.identity;
    }
    void Update()
    {
        // The x shift follows the first checker's repair state, so tc_to_check needs at least one
        // element; repair_mode 1 with sign -1 gives -3.
        LookTo_shift.x = tc_to_check[0].repair_mode * 3f*tc_to_check[0].repair_mode_sign;
        if (last_pos != LookTo.position || LookTo_shift_last != LookTo_shift) 
        {
            collision_check = false;
            for (int i = 0; i < tc_to_check.Length; i++)
            {
                if (tc_to_check[i].collided)
                {
                    collision_check = true;
                    break;
                }
            }
            // While blocked, last_pos is not updated, so the turn is tried again on a later frame.
            if (!collision_check)
            {
                last_pos = LookTo.position;
                LookTo_shift_last = LookTo_shift;
                transform.rotation = Quaternion.LookRotation(this.transform.position - LookTo.TransformPoint(LookTo_shift));
            }
            
        }


    }
}
