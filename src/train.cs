using UnityEngine;

/// <summary>
/// Moves a car along the vertices of the path mesh; a car with no parent drives itself, and a car
/// with a parent follows it at a fixed distance.
/// </summary>
public class train : MonoBehaviour
{

    public GameObject parent;

    private Vector3[] vertices;

    public float first_axis_distance;
    public float second_axis_distance;
    public float speed ;
    public float accel;
    int cur = 40;
    float calc_speed;
    Vector3 axis_P;
    
    Quaternion quat;



    Vector3 axis_pos(float use_dist, Vector3 pos)

    {
        
        int curSeg = -1;

        int i;



        // Walks back from the target vertex until a vertex lies at least the given distance away;
        // below zero the index wraps round to the last vertex, as the loop does.
        for (i = 1; Vector3.Magnitude(pos - vertices[(cur - i + vertices.Length) % vertices.Length]) < use_dist; i++) { }


        curSeg = (cur - i + vertices.Length) % vertices.Length;



        // If that vertex is the one just before the target, the point is placed straight back
        // along the line towards it.
        if (i == 1)

        {



            
            return pos - use_dist * Vector3.Normalize(pos - vertices[curSeg]);

        
        }
        else
        {



            float a = Vector3.Magnitude(vertices[curSeg] - pos);

            float b = Vector3.Magnitude(vertices[(curSeg + 1) % vertices.Length] - pos);

            float h = Vector3.Magnitude(vertices[(curSeg + 1) % vertices.Length] - vertices[curSeg]);

            // Places the point along the segment where the distance from pos, growing from b to a
            // over its length, reaches use_dist.
            float m = h / (a - b) * (use_dist - b);







            Vector3 position;



            

            position = vertices[(curSeg + 1) % vertices.Length] + m * Vector3.Normalize(vertices[curSeg] - vertices[(curSeg + 1) % vertices.Length]);



            // A following car keeps the segment it found, so the next search starts from there.
            if (parent != null) cur = curSeg;



            return position;



        }

    }






    void Awake()
    {
    }




    void Start()

    {

        Mesh mesh = (Resources.Load("path") as GameObject).transform.Find("default").gameObject.GetComponent<MeshFilter>().sharedMesh;



        vertices = mesh.vertices;


        transform.position = vertices[cur];


    }

    // Update is called once per frame
    void Update()

    {


        speed += accel;
        

       

        if (accel > 0)

        {



            // An acceleration impulse fades by 0.03 each frame down to zero.
            accel = Mathf.Max(accel - 0.03f, 0f);

        }

        if (speed <= 0)

        {

            speed = 0;
            accel = 0;



        }







        if (parent == null)

        {

            calc_speed = speed * Time.deltaTime;


            transform.position += Vector3.Normalize(vertices[cur] - transform.position) * calc_speed;


            axis_P = axis_pos(second_axis_distance, transform.position);


            transform.rotation = Quaternion.LookRotation(axis_P - transform.position);

            // Moves on to the next vertex once it is closer than one frame's step, so the car
            // never overshoots it; the index wraps round to form a loop.
            if (Vector3.Magnitude(vertices[cur] - transform.position) < calc_speed)

            {

                cur = (cur+1) % vertices.Length;



            }






        }
        else

        {


            // Takes the parent's target vertex before searching so both cars use the same segment.
            cur = parent.GetComponent<train>().cur;

            transform.position = axis_pos(first_axis_distance, parent.transform.position);

            axis_P = axis_pos(second_axis_distance, transform.position);

            transform.rotation = Quaternion.LookRotation(axis_P - transform.position);

        }











    }
}
