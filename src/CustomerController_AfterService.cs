/*
 * Empty MonoBehaviour; its Start and Update methods do nothing.
 */
using UnityEngine;

public class CustomerController_AfterService : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
