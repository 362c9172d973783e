// Stands in for the game engine's GameObject: a named, tagged object holding components.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();

		private readonly List<Component> components = new List<Component>();

		public string tag;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public Transform transform { get; private set; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			// Awake waits for the next Step here; Unity calls it within AddComponent.
			if (component is MonoBehaviour behaviour)
				PlayerLoop.fresh.Add(behaviour);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault(c => c);
		}

		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T component = t.gameObject.GetComponent<T>();
				if (component != null)
					return component;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag gives an empty array here; Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return all.Where(g => g.tag == tag).ToArray();
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			all.Remove(this);
		}
	}
}
