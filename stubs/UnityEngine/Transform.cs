// Stands in for the game engine's Transform: where an object stands, and its parent.
namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 position;
		public Transform parent;
	}
}
