/*
 * Declares the station kinds as a nested enum; the component holds no state.
 */
using UnityEngine;

public class StationTypes : MonoBehaviour {
	public enum Types {TypeA, TypeB, CashWindow}; 

}
