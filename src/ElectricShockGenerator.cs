/*
 * Scatters a fixed number of electric shock objects over the path's switch points and does nothing
 * in realistic mode. Start registers a single static instance and destroys any duplicate. It then
 * reads the point, electricity and switch arrays from the path object and places the shocks.
 * restart moves the same objects to new random spots. Shocks on points with electricity under 0.5
 * are kept inactive.
 */
using UnityEngine;

public class ElectricShockGenerator : MonoBehaviour
{
    /// <summary>
    /// Set by the first generator to start; OnDestroy clears it only if it still points to this
    /// one.
    /// </summary>
    public static ElectricShockGenerator instance;

    public GameObject obj;

    GameObject[] ElectricShocks;
    public int quantity;

    int switch_points;

    int step;

    Vector3[] points;

    int[] switch_point_number;

    int rnd_step;

    float[] electricity;

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        // In realistic mode this returns before the instance and the shock arrays are set up.
        if (GameObject.Find("Interface Camera").GetComponent<controls>().realistic_mode_value)
            return;
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        ElectricShocks = new GameObject[quantity];

        points = GameObject.Find("path").GetComponent<PathAnalizer>().points;
        electricity = GameObject.Find("path").GetComponent<PathAnalizer>().electricity;
        switch_point_number = GameObject.Find("path").GetComponent<PathAnalizer>().switch_point_number;
        // Splits the switch points into quantity + 1 equal parts; the random offset of up to 9
        // points, cut short by the last switch point, is added on top of each part's start.
        step = switch_point_number.Length / (quantity + 1);

        for (int i = 0; i < quantity; i++)
        {
            // Example: 100 switch points and 4 shocks give step 20, so shock i sits at switch
            // index 20·i plus 0–9.
            rnd_step = Random.Range(0, Mathf.Min(10, switch_point_number.Length - i * step));

            ElectricShocks[i] = Instantiate(obj, new Vector3(0, 0, 0), Quaternion.identity);
            ElectricShocks[i].transform.position = points[switch_point_number[i * step + rnd_step]];
            // In Chinese mode each shock is turned to face the point get_next_point gives for its
            // switch point.
            if (Advertisment.AD != null && Advertisment.AD.Is_Chinese)
            {
                int next_point = PathAnalizer.PA.get_next_point(switch_point_number[i * step + rnd_step], 1);
                ElectricShocks[i].transform.LookAt(points[next_point]);
            }

            ElectricShocks[i].name += i.ToString();
            // Shocks on unelectrified points are still created but left inactive, so restart can
            // move and reuse them.
            if (electricity[switch_point_number[i * step + rnd_step]] < 0.5f)
            {

                ElectricShocks[i].SetActive(false);
            }
        }
    }

    public void restart()
    {
        if (GameObject.Find("Interface Camera").GetComponent<controls>().realistic_mode_value)
            return;
        for (int i = 0; i < quantity; i++)
        {

            // The offset here goes up to 29, wider than the range used in Start, and is cut short
            // by the last switch point the same way.
            rnd_step = Random.Range(0, Mathf.Min(30, switch_point_number.Length - i * step));
            ElectricShocks[i].transform.position = points[switch_point_number[i * step + rnd_step]];
            if (Advertisment.AD != null && Advertisment.AD.Is_Chinese)
            {
                int next_point = PathAnalizer.PA.get_next_point(switch_point_number[i * step + rnd_step], 1);
                ElectricShocks[i].transform.LookAt(points[next_point]);
            }

            // Both branches are needed because a shock moved from an unelectrified spot onto the
            // wire must be turned back on.
            if (electricity[switch_point_number[i * step + rnd_step]] < 0.5f)
            {

                ElectricShocks[i].SetActive(false);
            }
            else
            {
                ElectricShocks[i].SetActive(true);
            }
        }
    }
}
