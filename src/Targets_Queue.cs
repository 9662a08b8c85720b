/*
 * Bundles a type code, target number and fade time into one serializable record filled by its
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class Targets_Queue
{
    public int type;
    public int target_number;
    public float fade_time;

    /// <summary>
    /// Copies each argument into its matching field as given, with no range checks.
    /// </summary>
    public Targets_Queue(int Type, int Target_Number, float Fade_Time)
    {
        this.type = Type;
        this.target_number = Target_Number;
        this.fade_time = Fade_Time;
    }
}
