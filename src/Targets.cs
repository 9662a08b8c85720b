using UnityEngine;

/// <summary>
/// One target of a mission or freeplay task, parsed from a line of its task file.
/// </summary>
public class Targets
{
    public int type;
    public int station;
    public int path;
    public float radius;
    public float strenght_close;
    public GameObject obj;
    public string name;
    // below zero: untimed
    public float timeLimit;
    public float strenght_open;
    public float strenght_open_end;
    public float min_dist_diff;
    public bool joint;
    public TrainCollisionMain[] wagons_tc_full;
    public TrainCollisionMain[] wagons_tc;

    public Targets(int _type, int _station, int _path, float _radius, float _strenght_close, GameObject _obj, string _name, float _timeLimit, float _strenght_open, float _strenght_open_end, float _min_dist_diff, bool _joint)
    {
        type = _type;
        station = _station;
        path = _path;
        radius = _radius;
        strenght_close = _strenght_close;
        obj = _obj;
        name = _name;
        timeLimit = _timeLimit;
        strenght_open = _strenght_open;
        strenght_open_end = _strenght_open_end;
        min_dist_diff = _min_dist_diff;
        joint = _joint;
        // A null or destroyed obj gives empty wagon lists.
        wagons_tc_full = obj ? obj.GetComponentsInChildren<TrainCollisionMain>() : new TrainCollisionMain[0];
        // A shallow copy: wagons_tc can shrink without touching wagons_tc_full, but both hold the
        // same components.
        wagons_tc = (TrainCollisionMain[])wagons_tc_full.Clone();
    }
}
