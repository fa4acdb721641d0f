/*
 * While playing, spins the child tagged Level about Y, turning levelSpinVel.y from radians to
 * degrees. It also publishes that child as CamScript.levelParent.
 */
using UnityEngine;
[System.Serializable]

public class DrillScript : MonoBehaviour {
	public GameObject myChild;
	float rotation;
	
	// Use this for initialization
	public void Start () {
		foreach(Transform item in transform) {
			if(item.gameObject.CompareTag("Level")) myChild = item.gameObject;
		}
		rotation = 0;
	}
	
	// Update is called once per frame
	public void Update () {
		if(CamScript.mainMenu == MenuState.Playing) {
			CamScript.levelParent = myChild.transform;
			// rotation builds up in radians, turning opposite to levelSpinVel.y.
			rotation -= CamScript.levelSpinVel.y*Time.deltaTime;
			if(myChild != null) myChild.transform.eulerAngles = new Vector3(-90, rotation*180/Mathf.PI, 0);
		}
	}
}
