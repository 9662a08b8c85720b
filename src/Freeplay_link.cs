using UnityEngine;

/// <summary>
/// Left by the menu for a freeplay level: the chosen task, train and settings.
/// </summary>
public class Freeplay_link : MonoBehaviour
{
    public string loadFromFile = "";
    public string task;
    public string train;
    public int difficulty;
    public int train_power_type;
    public int time_of_day;
    public int sediment;
    public int train_color_version;
    // 0 summer, 1 autumn, 2 winter, 3 spring
    public int season;
}
