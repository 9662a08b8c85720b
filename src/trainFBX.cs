/*
 * Moves the object along the vertex positions of the path resource's mesh at speed units per
 * second, in vertex order, and wraps back to vertex 0 after the last one.
 */
using UnityEngine;

public class trainFBX : MonoBehaviour
{
    private Vector3[] vertices;
    public float speed;
    int cur;

    private void Start()
    {
        Mesh mesh = (Resources.Load("path") as GameObject).GetComponent<MeshFilter>().sharedMesh;

        vertices = mesh.vertices;

        cur = 0;

        transform.position = vertices[cur];

    }

    void Update()
    {
        // MoveTowards stops exactly on the vertex, so the frame after arrival only advances cur
        // and does not move.
        if (transform.position != vertices[cur])

        {

            transform.position = Vector3.MoveTowards(transform.position, vertices[cur],
                                                  speed * Time.deltaTime);

        }

        else
        {

            cur = (cur + 1) % vertices.Length;

        }


    }
}
