using UnityEngine;

/// <summary>
/// A blocker on a siding: kept with chance propability, it holds its path; otherwise it is removed.
/// </summary>
public class Blocker : MonoBehaviour
{
    public float propability = 1f;
    public int path;
    public AudioSource audiosource;

    void Start()
    {
        if (Random.value <= propability)
        {
            PathAnalizer.PA.paths[path] = PathAnalizer.PA.blocker_id;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
