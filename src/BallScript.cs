using UnityEngine;
[System.Serializable]

public class BallScript : MonoBehaviour {
	public bool isHeavy;
	public bool untouched;
	public float heatFactor;
	public SelectFireScript selectorInst;
}
