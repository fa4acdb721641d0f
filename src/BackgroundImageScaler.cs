using UnityEngine;
[System.Serializable]

public class BackgroundImageScaler : MonoBehaviour {
	public bool animated;
	public float animSpeed;
}
