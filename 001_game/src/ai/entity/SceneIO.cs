using System.Collections.Generic;
using game.lua;
using game.manager;
using pure.utils.input;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ai.entity
{
	/// <summary>
	/// Scene input of the local player: gives the host the input handler of the platform, shares
	/// the touch events every handler sends, and answers whether the pointer is over UI. While
	/// locked, the desktop handler ignores input.
	/// </summary>
	public static class SceneIO
	{
		/// <summary>
		/// Layers of the entity colliders (15 and 16) that a scene click hits.
		/// </summary>
		private const int ENTITY_MASK = (1 << 15) | (1 << 16);

		public static readonly TouchEvent events = new TouchEvent();

		public static bool locked { get; set; }

		/// <summary>
		/// Phones take touches (ClickScene clicks the scene to move), other platforms the mouse and
		/// keyboard.
		/// </summary>
		public static void Init(IModelEntity host, SceneIOType type)
		{
			var platform = Application.platform;
			if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
			{
				host.io = type == SceneIOType.ClickScene
					? new AuxIO_PhoneSceneClick(events)
					: (IAuxIO) new AuxIO_Phone(events);
			}
			else
			{
				host.io = new AuxIO_Win(events);
			}
		}

		public static bool IsOverUI()
		{
			var es = EventSystem.current;
			return es && es.IsPointerOverGameObject();
		}

		/// <summary>
		/// Whether any UI lies under the screen position.
		/// </summary>
		public static bool IsOverUI(Vector2 screen)
		{
			var es = EventSystem.current;
			if (!es) return false;
			var list = new List<RaycastResult>();
			es.RaycastAll(new PointerEventData(es) {position = screen}, list);
			return list.Count > 0;
		}

		/// <summary>
		/// Tells Lua which interactive entities lie under the screen position, nearest first; a
		/// click that hits none is not sent.
		/// </summary>
		public static void ClickEntity(Vector2 screen)
		{
			var cam = SceneCenter.mainCamera ? SceneCenter.mainCamera : Camera.main;
			if (!cam) return;
			var hits = Physics.RaycastAll(cam.ScreenPointToRay(screen), 1000, ENTITY_MASK);
			System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
			var ids = new List<long>();
			foreach (var hit in hits)
			{
				var en = hit.collider.GetComponentInParent<IEntityRetriver>()?.entity;
				if (en != null && en.interactive && !ids.Contains(en.id))
					ids.Add(en.id);
			}

			if (ids.Count > 0)
				BridgeNotify.NotifyClickEntity(ids.ToArray(), screen);
		}
	}
}
