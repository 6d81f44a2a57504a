using UnityEngine;

/// <summary>
/// Waypoints; with isDebug set, red lines join consecutive points in the editor.
/// </summary>
public class Path2: MonoBehaviour {
	
	public bool isDebug = true;
	// radius of sphere
    public float Radius = 2.0f;
	// points
    public Transform[] pointA;
	// property of points array
	public float Length { get{ return pointA.Length; } }
	// index method and get point
	public Vector3 GetPoint(int index){ return pointA[index].transform.position;} 
	
	void OnDrawGizmos()
	{ 
		if(!isDebug)return;
		for (int i = 0; i < pointA.Length; ++i) {
             if (i + 1 < pointA.Length) {
				Debug.DrawLine(pointA[i].transform.position, pointA[i + 1].transform.position, Color.red);
            }
		}
	}
}
