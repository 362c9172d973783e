// Stands in for the game engine's UnityEngine.Object: a destroyed object reads as false and equals null.
namespace UnityEngine
{
	public class Object
	{
		private bool destroyed;

		public virtual string name { get; set; }

		internal virtual bool Alive { get { return !destroyed; } }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && o.Alive;
		}

		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a ? a : null, b ? b : null);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Marks the object destroyed at once in this stub, unlike Unity, which destroys it only
		/// after the current Update loop.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (o)
				o.OnDestroyed();
		}

		internal virtual void OnDestroyed()
		{
			destroyed = true;
		}
	}
}
