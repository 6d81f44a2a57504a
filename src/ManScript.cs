using UnityEngine;

/// <summary>
/// Holds the figure object that a catch on this collider hides.
/// </summary>
public class ManScript : MonoBehaviour
{
	public GameObject man;

	// Use this for initialization
	void Start () 
	{
	}
}
