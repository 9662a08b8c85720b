/*
 * Draws a path with a LineRenderer. Start caches the line, the renderer and the _TintColor value;
 * set_position replaces the points and set_opacity writes a new alpha into the shared material.
 */
using UnityEngine;

public class path_highlight : MonoBehaviour {

	LineRenderer line;
	Vector3[] points;
	Renderer rend;
	Color color;
	int colorID;

	public void set_position(Vector3[] points){
		// Start must have run first, since line is only assigned there.
		line.positionCount = points.Length;
		line.SetPositions(points);
	}

	public void set_opacity(float opacity){
		color.a = opacity;
		// Writes to sharedMaterial, so every renderer using that material shows the new opacity.
		rend.sharedMaterial.SetVector(colorID, color);
	}

	// Use this for initialization
	void Start () {
		line = GetComponent<LineRenderer>();
		rend = GetComponent<Renderer>();
		colorID = Shader.PropertyToID("_TintColor");
		color = rend.sharedMaterial.GetVector(colorID);
	}
}
