/*
 * Interfaces for a HUD element's depth and RectTransform and for label decorators with enter,
 * update, exit, show and hide callbacks. The Get methods follow the try pattern: they return
 * whether they supply a value and write it to the out parameter.
 */
using UnityEngine;

namespace game.ai.entity
{
	public interface IHud
	{
		float depth { get; }

		RectTransform transform { get; }
	}

	public interface ILabelDeco
	{
		void OnEnter(LabelBase label);

		void OnUpdate(LabelBase label);

		void OnExit(LabelBase label);

		void OnShow(LabelBase label);

		void OnHide(LabelBase label);

		bool ForceRender(LabelBase label);

		string AttachBone(LabelBase label);

		bool GetPriority(LabelBase label, out int lv);

		bool GetLayer(LabelBase label, out int lv);

		bool GetOffset(LabelBase label, out Vector2 lv);
	}

	public interface ILabelDecoSource
	{
		ILabelDeco GetDeco();
	}
}
