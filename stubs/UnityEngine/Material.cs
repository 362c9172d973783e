// Stands in for the game engine's Material: a named object, nothing is rendered.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(string name)
		{
			this.name = name;
		}
	}
}
