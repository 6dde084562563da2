/*
 * Wraps a UI layer transform with its canvas, camera and event system, and keeps a stack of open
 * mediators in the order they were added. Whenever the stack or the enabled flag changes,
 * visibility is recomputed from the top down. A mediator whose culling component hides lower
 * mediators hides every mediator beneath it. LayerGroup builds a child Layer for each direct child
 * transform and passes visibility calls down to them.
 */
using System;
using System.Collections.Generic;
using game.mediator;
using game.mediator.comp;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
	public class Layer
	{
		public readonly Transform    transform;
		public readonly EventSystem  eventSystem;
		public readonly bool         isSceneUI;
		public readonly Camera       camera;
		public readonly string       name;
		public readonly Canvas       canvas;
		public readonly int          index;
		public readonly int          depth;
		private readonly Canvas      _selfCanvas;
		public          LayerGroup   parent { get; internal set; }
		private         List<MediatorCore> _openMediators = new List<MediatorCore>();

		public RectTransform rect
		{
			get
			{
				var t = transform;
				// Null when the layer transform is not a RectTransform.
				return t is RectTransform self ? self : null;
			}
		}

		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (enabled != value)
				{
					_enabled = value;
					if (_selfCanvas)
					{
						_selfCanvas.enabled = value;
					}
					else
					{
						GameObjectUtils.SetActive(canvas.gameObject, true);
					}

					if (_enabled || _selfCanvas)
					{
						update_sorting();
					}
				}
			}
		}

		public Layer(int idx, Transform t, bool scRelated, int d)
		{
			index         = idx;
			depth         = d;
			transform     = t;
			_selfCanvas   = t.GetComponent<Canvas>();
			// The layer's own Canvas takes priority; otherwise the nearest parent canvas is used.
			canvas        = _selfCanvas ? _selfCanvas : t.GetComponentInParent<Canvas>();
			// Screen-space overlay canvases render without a camera, so camera is null for them.
			camera        = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
			name          = t.name;
			isSceneUI     = scRelated;
			eventSystem   = t.GetComponentInParent<EventSystem>();
		}

		public Layer(int idx, Transform t, int d) : this(idx, t, false, d) { }

		public virtual void SetVisible(bool val)
		{
			if (_selfCanvas)
			{
				_selfCanvas.enabled = val;
			}
		}

		public void AddMediator(MediatorCore med)
		{
			// Adding a mediator that is already on the layer does nothing.
			if (!_openMediators.Contains(med))
			{
				_openMediators.Add(med);
				update_sorting();
			}
		}

		private void update_sorting()
		{
			bool shouldShow = _enabled;
			// Walks down from the most recently added mediator. For example, with A, B and C added
			// in that order and B's culling set to hideBelow, C and B stay visible and A is
			// hidden; when the layer is disabled, all three are hidden.
			for (int i = _openMediators.Count - 1; i >= 0; i--)
			{
				var med = _openMediators[i];
				if (med.visible != shouldShow)
				{
					med.visible = shouldShow;
				}

				if (shouldShow)
				{
					var mediatorCompCulling = med.GetMediatorComponent<MediatorComp_Culling>();
					if (mediatorCompCulling != null && mediatorCompCulling.hideBelow)
					{
						shouldShow = false;
					}
				}
			}
		}

		public void RemoveMediator(MediatorCore med)
		{
			if (_openMediators.Remove(med))
			{
				update_sorting();
			}
		}

		public void CloseAll(MediatorCore exception)
		{
			for (int i = 0; i < _openMediators.Count; i++)
			{
				var core = _openMediators[i];
				if (core != exception)
				{
					core.Hide(null);
				}
			}

			// The excepted mediator is not hidden, but it is still dropped from the list.
			_openMediators.Clear();
		}

		public int GetChildIndex(MediatorCore med)
		{
			return _openMediators.IndexOf(med);
		}

		public void CloseAll()
		{
			CloseAll(null);
		}
	}

	public class LayerGroup : Layer
	{
		private readonly Layer[] _children;
		public readonly  int     numChildren;

		public LayerGroup(int id, Transform t, int d, bool scr) : base(id, t, scr, d)
		{
			_children   = new Layer[transform.childCount];
			numChildren = _children.Length;
			for (int i = 0; i < transform.childCount; i++)
			{
				// C# binds + before <<, so child i gets depth (1 + i) << (16 + depth); with a
				// group depth of 0, the first child gets 65536 and the second 131072.
				_children[i] = new Layer(0, transform.GetChild(i), 1 + i << 16 + depth);
			}
		}

		public override void SetVisible(bool val)
		{
			base.SetVisible(val);
			foreach (var layer in _children)
			{
				layer.SetVisible(val);
			}
		}

		public Layer GetLayerByName(string layer)
		{
			foreach (var child in _children)
			{
				if (child.name == layer)
				{
					return child;
				}
			}

			return null;
		}

		public Layer GetChildAt(int idx)
		{
			if (idx < 0 || idx >= _children.Length)
			{
				return null;
			}

			return _children[idx];
		}
	}
}
