/*
 * A Gamble-mode marker that sits 4 units below the kar chosen by gambleTarget. Its scale pulses,
 * it spins at that kar's wheelSpeed in degrees per second, and it takes that kar's colour whenever
 * the target changes.
 */
using UnityEngine;
[System.Serializable]

public class DropTargetScript : MonoBehaviour {
	public int lastTarget;
	public float angle;
	
	public DropTargetScript() {
		// Starting at -1 makes the first visible frame set the colour.
		lastTarget = -1;
	}
	
	public void Start() {
		transform.eulerAngles = new Vector3(0,0,0);
	}
	
	// Update is called once per frame
	public void LateUpdate () {
		if(CamScript.gameMode != (int)GameMode.Gamble || (CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused)) {
			renderer.enabled = false;
			lastTarget = -1;
		}
		else {
			renderer.enabled = true;
			// A negative target index leaves the marker where it is.
			if(CamScript.targetIndices[CamScript.singletonCam.gambleTarget] >= 0) transform.position = new Vector3(CamScript.kars[CamScript.targetIndices[CamScript.singletonCam.gambleTarget]].transform.position.x,
				CamScript.kars[CamScript.targetIndices[CamScript.singletonCam.gambleTarget]].transform.position.y-4,
				CamScript.kars[CamScript.targetIndices[CamScript.singletonCam.gambleTarget]].transform.position.z);
			if(lastTarget != CamScript.singletonCam.gambleTarget) {
				lastTarget = CamScript.singletonCam.gambleTarget;
				renderer.material.SetColor("_Color", CamScript.singletonCam.colours[CamScript.kars[CamScript.targetIndices[CamScript.singletonCam.gambleTarget]].colourChoice]);
			}
			// The scale swings between 20 and 30.
			transform.localScale = Vector3.one*(25+5*Mathf.Sin(Time.time*6));
			transform.eulerAngles = new Vector3(0, angle, 0);
			// Repeat keeps the angle within 0 to 360.
			angle = Mathf.Repeat(angle + CamScript.kars[CamScript.targetIndices[CamScript.singletonCam.gambleTarget]].wheelSpeed * Time.deltaTime, 360f);
		}
	}
}
