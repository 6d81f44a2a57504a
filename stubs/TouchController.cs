// Stand-in for the on-screen stick: GetAxis gives where the touch screen (the host) holds it, -1..1.
using UnityEngine;

public class TouchController : MonoBehaviour
{
	public static float horizontal, vertical;
	
	public float GetAxis(string axisName)
	{
		return axisName == "Horizontal" ? horizontal : vertical;
	}
}
