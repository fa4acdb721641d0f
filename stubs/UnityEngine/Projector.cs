// Stand-in for the Unity engine, written for this project: Projector, which throws a material onto what lies below it (nothing is drawn).
namespace UnityEngine
{
	public class Projector : Behaviour
	{
		public Material material { get; set; }
		public float orthographicSize { get; set; } = 10f;
	}
}
