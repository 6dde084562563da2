using pure.utils.mathTools;

namespace game.ai.entity
{
	/// <summary>
	/// What one render slot shows, as the scripts send it: how it is displayed, the prefab (for
	/// DisplayInstance the npc instance id, for DisplayAnimation the parameter in m2 and its value
	/// in m3), the bone it goes on and the skin variant. The default slot shows nothing.
	/// </summary>
	public struct RenderSlot
	{
		public int display;
		public HashCode prefab;
		public int bone;
		public int index;
		public int variant;

		public RenderDisplay rdisplay => (RenderDisplay) display;

		/// <summary>
		/// A slot without a prefab stands for removal.
		/// </summary>
		public bool Available()
		{
			return !prefab.Equals(HashCode.Zero);
		}

		public static bool operator ==(RenderSlot a, RenderSlot b)
		{
			return a.display == b.display && a.bone == b.bone && a.index == b.index && a.variant == b.variant &&
			       a.prefab.Equals(b.prefab);
		}

		public static bool operator !=(RenderSlot a, RenderSlot b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is RenderSlot s && s == this;
		}

		public override int GetHashCode()
		{
			return prefab.GetHashCode() ^ (bone * 397) ^ display;
		}

		public override string ToString()
		{
			return $"RenderSlot({rdisplay}, {prefab}, bone {bone}, index {index}, variant {variant})";
		}
	}
}
