/*
 * Describes one rendered cell of a list or grid. It holds its data, row, column and index,
 * selection flags, alpha, depth and tween settings. An attached IItemAction handles its callbacks,
 * and a SimpleEvent carries its list events.
 */
using System.Collections;


using pure.ui;
using pure.utils.events;
using pure.utils.tween;

using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
	public interface ISelectableItem
	{
		IItemAction itemAction { get; set; }
		bool isDirty { get; }

		int row { get; set; }
		int column { get; set; }
		int index { get; set; }

		float alpha { get; set; }
		float depth { get; set; }

		bool selectable { get; set; }
		bool selected { get; set; }

		object data { get;set; }
		object referenceObject { get; }

		SimpleEvent<ListEvent> eventHandler { get; }

		UIRendererBase.LayerPolicy layerPolicy { get; set; }

		bool useTween { get; set; }
        EaseType easeType { get; set; }
		float tweenDuration { get; set; }

		Vector2 position { get; }
		bool rendering { get; }

		void MarkDirty();
		/// <summary>
		/// Both overloads move the item; one takes a Vector2 and the other takes x and y.
		/// </summary>
		void MoveTo(Vector2 position);
		void MoveTo( float x , float y);
		void SetScale(float sx, float sy);

		void SetDepth(int val);

		void AddToParent(RectTransform parent);
		void RemoveFromParent(bool autoDispose);

		void DrawNow();

		void SetPrefab(GameObject prefab);

		Vector2 GetPreferSize();

		//=========================================================== drawer
		IEnumerator Fade( float delay , CellFade_Dll.CellInOut inout);
		UIBehaviour GetInteractiveObject();
		T GetComponentInChildren<T>();
		Transform GetTransform();

		void Dispose();
	}
}
