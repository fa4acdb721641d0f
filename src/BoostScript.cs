using UnityEngine;
[System.Serializable]

public class BoostScript : MonoBehaviour {
	public float intensity;
	public float bangOffset;
}
