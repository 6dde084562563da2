/*
 * A touch event record holding the event kind, screen position and delta, world point, touch and
 * finger ids, Unity phase, and whether scene or mediator was hit.
 */
using UnityEngine;

namespace pure.utils.input
{
	public enum TouchEventType
	{
		Nothing,
		Push,
		Drag,
		Press,
		Release,
		Click,
		Over,
		Out
	}
	
	public struct TouchInfo
	{
		public TouchEventType type;
		public Vector2 screen;
		public Vector2 screenDelta;
		public Vector3 world;
		public int touchId;
		public int fingerId;
		public TouchPhase phase;
		public TouchOver over;
	}

	public enum TouchOver
	{
		Scene,
		Mediator
	}
}
