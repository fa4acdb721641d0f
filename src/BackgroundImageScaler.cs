using UnityEngine;
[System.Serializable]

public class BackgroundImageScaler : MonoBehaviour {
	public bool animated;
	public float animSpeed;
	private float offset;

	/// <summary>
	/// While animated, the backdrop's clouds drift sideways by animSpeed texture widths a second
	/// (setupLevel: 0.1 for Sandstorm's sand, 0.01 for the clouds of the other levels).
	/// </summary>
	public virtual void Update() {
		if (!animated) return;
		offset = Mathf.Repeat(offset + animSpeed * Time.deltaTime, 1);
		renderer.material.SetTextureOffset("_CloudTex", new Vector2(offset, 0));
	}
}
