// Stand-in for the Unity engine, written for this project: Material, a shader's named colours (numbers, textures and
// texture offsets are taken but not kept), and Shader.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public int renderQueue { get; set; } = 2000;

		public Material(Shader shader) { }
		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		// A colour never set reads as white, the default of Unity's shaders.
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { }
		public void SetTexture(string propertyName, Texture value) { }
		public void SetTextureOffset(string propertyName, Vector2 offset) { }
	}

	public sealed class Shader : Object
	{
	}
}
