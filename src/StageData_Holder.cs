/*
 * Lets a scene object carry a StageData filled in through the Inspector.
 */
using UnityEngine;

public class StageData_Holder : MonoBehaviour {
	public StageData StageData;
	
	void Start () {
	
		}

	void Update () {
	
		}
}
