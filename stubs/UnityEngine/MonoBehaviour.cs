// Stands in for the game engine's MonoBehaviour: a script component that PlayerLoop runs.
namespace UnityEngine
{
	public class MonoBehaviour : Component
	{
	}
}
