using UnityEngine;

/// <summary>
/// The track of a level: points with their block and path, which train holds or reserves each
/// block and path (train id, or -1 when free), the switches in route order and the stations.
/// Index 0 of blocks and paths stands for none and stays -1.
/// </summary>
public class PathAnalizer : MonoBehaviour
{
    public static PathAnalizer PA;

    public Vector3[] points;
    // above 0.5: electrified
    public float[] electricity;
    public int[] points_block;
    public int[] points_path;
    public int[] blocks;
    public int[] blocks_reserve;
    public int[] paths;
    public int[] paths_reserve;
    public int[] switch_point_number;
    // the main train's next switch, 7 ints as in switches
    public int[] switch_info = new int[7];
    // 7 ints a switch, in route order
    public int[] switches;
    public int blocker_id;
    // station of each path, or -1
    public int[] paths_station;
    // type of each station; 3 is a siding
    public int[] station_types;

    int switch_num;

    void Awake()
    {
        PA = this;
    }

    public int get_next_point(int p, int inc)
    {
        int n = (p + inc) % points.Length;
        return n < 0 ? n + points.Length : n;
    }

    public int get_prev_point(int p, int inc)
    {
        return get_next_point(p, -inc);
    }

    static bool held(int holder, int reserve, int id)
    {
        return (holder != -1 && holder != id) || (reserve != -1 && reserve != id);
    }

    public bool checkoccupation_and_reservation(int path, int id)
    {
        return held(paths[path], paths_reserve[path], id);
    }

    // 0 free, 2 held by a blocker, 1 held or reserved by another train
    public int checkoccupation_and_reservation_2(int path, int id)
    {
        if (!checkoccupation_and_reservation(path, id))
        {
            return 0;
        }
        return paths[path] == blocker_id ? 2 : 1;
    }

    /// <summary>
    /// Whether the block or path that follows the point's own, going by inc, is held or reserved
    /// by a train other than id.
    /// </summary>
    public bool checkoccupation_and_reservationnext(int point, int inc, int id)
    {
        int block = points_block[point];
        int path = points_path[point];
        for (int p = get_next_point(point, inc); p != point; p = get_next_point(p, inc))
        {
            int b = points_block[p];
            int pt = points_path[p];
            if (b != block || pt != path)
            {
                return (b != block && held(blocks[b], blocks_reserve[b], id)) || (pt != path && checkoccupation_and_reservation(pt, id));
            }
        }
        return false;
    }

    // Moves switch_info on to the next switch of the route, in place.
    public void switch_detect_shift()
    {
        switch_num = (switch_num + 1) % (switches.Length / 7);
        System.Array.Copy(switches, switch_num * 7, switch_info, 0, 7);
    }

    int nearest_point(Vector3 pos)
    {
        int best = 0;
        for (int i = 1; i < points.Length; i++)
        {
            if ((points[i] - pos).sqrMagnitude < (points[best] - pos).sqrMagnitude)
            {
                best = i;
            }
        }
        return best;
    }

    int train_path()
    {
        return points_path[nearest_point(GameObject.Find("train").transform.position)];
    }

    public bool check_train_is_on_station()
    {
        return paths_station[train_path()] != -1;
    }

    public bool check_train_is_near_right_station(int station, int path)
    {
        int p = train_path();
        return p == path && paths_station[p] == station;
    }

    public int get_station_type_by_target_num(int n)
    {
        return station_types[controls.CTRL.targets[n].station];
    }

    public bool check_wagons_of_maintrain_is_on_station(int n)
    {
        foreach (GameObject w in ObjectsGenerator.OG.maintrain.wagon)
        {
            if (points_path[nearest_point(w.transform.position)] != controls.CTRL.targets[n].path)
            {
                return false;
            }
        }
        return true;
    }
}
