/*
 * Animates the mesh as a wave. Start saves the original vertices, and each frame every vertex is
 * rebuilt from them with a sine offset on y, so offsets never build up over time.
 */
using UnityEngine;

public class PlantWave : MonoBehaviour 
{
	public float scale = 0.1f;
	public float speed = 1.0f;
	public float noiseStrength = 4.0f;
	
	Vector3[] baseHeight;
	
	Mesh mesh;
	
	// Use this for initialization
	void Start () {
		mesh = this.GetComponent<MeshFilter>().mesh;
		baseHeight = mesh.vertices;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3[] vertices = mesh.vertices;
		Vector3 v = Vector3.zero;
		
		float timer = Time.time;
		for(int i=0;i<vertices.Length;i++)
		{
			v = baseHeight[i];
			v.y += Mathf.Sin(timer * speed + v.x + v.y + v.z) * scale;
			vertices[i] = v;
		}
		mesh.vertices = vertices;
		mesh.RecalculateNormals();
	}
}
