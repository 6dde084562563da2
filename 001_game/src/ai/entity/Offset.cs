/*
 * Drop interfaces: a curve returning an IEnumerator for stepwise handling of a drop, a modifier
 * applied to its GameObject, and the drop data, marked CSharpCallLua so Lua can supply it.
 */
using UnityEngine;

namespace game.ai.entity
{
	public interface IDropCurve
	{
		System.Collections.IEnumerator Drop(IModelEntity en, IDropData s);
	}

	public interface IDropModifier
	{
		void Modify(IModelEntity en, IDropData s, GameObject go);
	}

	[XLua.CSharpCallLua]
	public interface IDropData
	{
		long id { get; }
		long dropper { get; }
		string color { get; }
		string text { get; }
		string prefab { get; }
		Vector3 src { get; }
		Vector3 dst { get; }
		double begtime { get; }
		float duetime { get; }
		int dropType { get; }
		int variant { get; }

		bool overdue();

		bool canPick(long entity, int auto);

		bool isPicked();
	}
}
