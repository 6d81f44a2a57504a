/*
 * Loads the GamePlay scene as soon as this scene starts.
 */
using System.Collections; 
using UnityEngine; 
	
public class LoadingScript : MonoBehaviour
{
	 IEnumerator Start() { 
	    Application.LoadLevel("GamePlay");
	    yield return 0; 
    }
}
