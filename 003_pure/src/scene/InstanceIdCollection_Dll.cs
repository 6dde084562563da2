/*
 * Keeps a serialized list of id and object pairs so that scene objects can be referred to by an
 * integer and found again. The component registers with GameObjectUtils when enabled and
 * unregisters when destroyed. Lookups scan the list outside play mode and use a dictionary, built
 * lazily, during play. GetObjectInstance adds unknown objects under their own instance id, after
 * first pruning stale entries. JSON output is produced only for the server-side usage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pure.ticker;
using pure.utils.debug;
using pure.utils.json;
using pure.utils.memory;
using XLua;

namespace pure.scene
{
	[ExecuteInEditMode]
	public abstract class InstanceIdCollection_Dll : MonoBehaviour, IJsonable
	{
		[SerializeField]
		[HideInInspector]
		private InstancePair[] _list = new InstancePair[0];

		[BlackList]
		public JsonDataUsage jsonUsage => JsonDataUsage.ServerSide;

		protected void OnEnable()
		{
			GameObjectUtils.Add(this);
		}

		/// <summary>
		/// Built on the first lookup during play and never rebuilt, so pairs added after that are
		/// not seen by dictionary_search.
		/// </summary>
		private Dictionary<int, UnityEngine.Object> _runtime; 

		internal bool TryGet<T>(int id, out T obj) where T : UnityEngine.Object
		{
			// When not playing, the list can still change, so the linear scan is used to always
			// see its current state.
			if (GameTicker.playing == false || Application.isPlaying == false)
			{
				return iterate_search(id, out obj);
			}
			else
			{
				return dictionary_search(id, out obj);
			}
		}

		private bool dictionary_search<T>(int id, out T obj) where T : UnityEngine.Object
		{
			if (_runtime == null)
			{
				_runtime = new Dictionary<int, UnityEngine.Object>(_list.Length);
				for (var i = 0; i < _list.Length; i++)
				{
					var key = _list[i].id;
					var value = _list[i].obj;
					// Destroyed objects are skipped. When an id repeats, the first pair is kept
					// and the later one is only logged.
					if (value)
					{
						if (_runtime.ContainsKey(key))
						{
							GlobalLogger.Error($"id {id} conflict {value}, {_runtime[key]}");
						}
						else
						{
							_runtime.Add(key, value);
						}
					}
				}
			}

			if (_runtime.TryGetValue(id, out var rt))
			{
				// A match of the wrong type yields null and returns false, the same result as a
				// miss.
				obj = rt is T v ? v : null;
				return obj;
			}

			obj = default;
			return false;
		}

		protected void OnDestroy()
		{
			GameObjectUtils.Remove(this);
		}

		public IList<UnityEngine.Object> ToArray()
		{
			var rt = new List<UnityEngine.Object>();
			foreach (var pair in _list)
			{
				rt.Add(pair.obj);
			}

			return rt;
		}

		private bool iterate_search<T>(int id, out T obj) where T : UnityEngine.Object
		{
			for (var i = 0; i < _list.Length; i++)
			{
				if (_list[i].id == id)
				{
					var rt = _list[i].obj;
					obj = rt is T v ? v : null;
					return obj;
				}
			}

			obj = default;
			return false;
		}

		/// <summary>
		/// Drops pairs whose object is destroyed, is neither a Component nor a GameObject, or whose
		/// hierarchy path starts with "editor" in any letter case. The loop walks backwards so that
		/// RemoveAt does not shift entries that have not been checked yet.
		/// </summary>
		private void purge_null()
		{
			bool removable(UnityEngine.Object o)
			{
				if (o == false)
				{
					return true;
				}

				GameObject go = null;
				if (o is Component com)
				{
					go = com.gameObject;
				}
				else if (o is GameObject goo)
				{
					go = goo;
				}

				if (go == false || go as UnityEngine.Object == null)
				{
					return true;
				} 
				
				var path = GameObjectUtils.GetFullPath(go.transform);
				if (path.ToLower().StartsWith("editor"))
				{
					return true;
				}

				return false;
			}

			using var wrap = new RecycleListVO<InstancePair>();
			var list = wrap.list;
			list.AddRange(_list);
			for (var i = list.Count - 1; i >= 0; i--)
			{
				if (removable(list[i].obj))
				{
					list.RemoveAt(i);
				}
			}

			_list = list.ToArray();
		}

		/// <summary>
		/// A read-only lookup that neither prunes nor adds. It returns -1 for a null or destroyed
		/// object and for an unknown one.
		/// </summary>
		[BlackList]
		internal int TryGetInstanceId(UnityEngine.Object obj)
		{
			if (obj == false)
			{
				return -1;
			}

			for (var i = 0; i < _list.Length; i++)
			{
				if (_list[i].obj == obj)
				{
					return _list[i].id;
				}
			}

			return -1;
		}

		[BlackList]
		internal int GetObjectInstance(UnityEngine.Object obj)
		{
			purge_null();

			if (obj == false)
			{
				return -1;
			}

			for (var i = 0; i < _list.Length; i++)
			{
				if (_list[i].obj == obj)
				{
					return _list[i].id;
				}
			}

			// A new object is keyed by its own instance id. The array grows by exactly one slot
			// per added object.
			var id = obj.GetInstanceID();
			var arr = new InstancePair[_list.Length + 1];
			Array.Copy(_list, arr, _list.Length);
			arr[arr.Length - 1] = new InstancePair {id = id, obj = obj};
			_list = arr;

			return id;
		}

		[BlackList]
		internal void CheckConflict()
		{
			// Only reports repeated ids; the list is left unchanged.
			var dict = new Dictionary<int, UnityEngine.Object>();
			for (var i = 0; i < _list.Length; i++)
			{
				var pair = _list[i];
				if (dict.TryGetValue(pair.id, out var v))
				{
					Debug.LogError($"key {pair.id} conflict between {pair.obj} : {v}");
				}
				else
				{
					dict.Add(pair.id, pair.obj);
				}
			}
		}

		internal bool Contains(UnityEngine.Object o)
		{
			foreach (var pair in _list)
			{
				if (pair.obj == o)
				{
					return true;
				}
			}

			return false;
		}

		[BlackList]
		public JsonObject ToJson(JsonDataUsage usage)
		{
			// Client-side usage gets null, so nothing is serialized for the client.
			if (usage == JsonDataUsage.ClientSide)
			{
				return null;
			}

			var rt = new JsonObject
			{
				["monoType"] = "instance_collection"
			};
			
			purge_null();
			
			var array = new JsonArray();
			for (var i = 0; i < _list.Length; i++)
			{
				var item = new JsonObject
				{
					["id"] = _list[i].id,
					["obj"] = JsonSerializer.Serialize(_list[i].obj, true),
				};
				array.Add(item);
			}

			rt["_list"] = array;
			return rt;
		}

		[Serializable]
		private class InstancePair
		{
			[SerializeField]
			public int id;

			[SerializeField]
			public UnityEngine.Object obj;
		}
	}
}
