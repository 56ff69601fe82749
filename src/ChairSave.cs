using UnityEngine;

/// <summary>
/// Empty component with no data or behaviour.
/// </summary>
public class ChairSave : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
