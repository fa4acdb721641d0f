using UnityEngine;
[System.Serializable]

public class BoostScript : MonoBehaviour {
	public float intensity;
	public float bangOffset;

	/// <summary>
	/// A boost lights the flash at an intensity of 5 to 7 with a random bangOffset (KarScript); it
	/// fades by 20 a second, so it is gone within 0.35 seconds, and then hides itself.
	/// </summary>
	public virtual void Update() {
		if (!renderer.enabled) return;
		intensity = Mathf.Max(intensity - Time.deltaTime * 20, 0);
		renderer.material.SetFloat("_Intensity", intensity);
		renderer.material.SetFloat("_UVOffset", bangOffset);
		if (intensity <= 0) renderer.enabled = false;
	}
}
