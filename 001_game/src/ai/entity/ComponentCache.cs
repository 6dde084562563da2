/*
 * Caches components found under a GameObject, one pooled list per component type. The list is
 * filled on first request, including inactive children, and reused afterwards. A later request for
 * the same type returns the cached list whatever GameObject is passed. Lists are created only on
 * the main thread; elsewhere a miss yields default or an empty buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pure.database;
using pure.utils.memory;
using pure.utils.task;

namespace game.ai.entity
{
	internal class ComponentCache : IDisposable
	{
		abstract class CacheBase
		{
			internal Type type;
			internal abstract void Dispose();
		}

		class Cache<T> : CacheBase
		{
			List<T> _list = ListPool<T>.Get();

			/// <summary>
			/// Returns the first component found, or default when there is none.
			/// </summary>
			internal T Get() => _list.Count > 0 ? _list[0] : default(T);

			internal void GetList(List<T> to)
			{
				to.AddRange(_list);
			}

			internal IList<T> GetList()
			{
				return _list;
			}

			internal void Fill(GameObject o)
			{
				o.GetComponentsInChildren(true, _list);
			}

			internal override void Dispose()
			{
				if (_list != null) ListPool<T>.Release(_list);
				_list = null;
			}
		}

		private Cache<T> get_or_create<T>(GameObject obj)
		{
			var t = typeof(T);

			for (int i = 0; i < _cache.Count; ++i)
			{
				if (_cache[i].type == t)
				{
					return _cache[i] as Cache<T>;
				}
			}

			// Off the main thread, null is returned and callers give back default or an empty
			// buffer.
			if (!ThreadSystem.isMainThread) return null;

			var j = new Cache<T>
			{
				type = t
			};
			j.Fill(obj);
			_cache.Add(j);
			return j;
		}

		public T Get<T>(GameObject obj)
		{
			var j = this.get_or_create<T>(obj);
			if (j == null) return default(T);
			return j.Get();
		}

		public IList<T> GetList<T>(GameObject obj)
		{
			if (!obj) return ZeroBuffer<T>.Buffer;
			var j = this.get_or_create<T>(obj);
			if (j == null) return ZeroBuffer<T>.Buffer;
			return j.GetList();
		}

		public void GetList<T>(GameObject obj, List<T> to)
		{
			var j = this.get_or_create<T>(obj);
			if (j == null) return;
			j.GetList(to);
		}

		private bool _disposed;

		public void Dispose()
		{
			this.dispose_list();
			GC.SuppressFinalize(this);
		}

		~ComponentCache()
		{
			this.dispose_list();
		}

		private RecycleList<CacheBase> _cache = new();

		private void clear_cache()
		{
			if (_cache == null) return;
			var li = _cache;
			if (li != null)
			{
				for (var index = 0; index < li.Count; index++)
				{
					li[index].Dispose();
				}

				_cache.Clear();
			}
		}

		public void Clear()
		{
			this.clear_cache();
		}

		private void dispose_list()
		{
			// _disposed makes Dispose and the finalizer release the lists only once.
			if (_disposed) return;
			_disposed = true;

			if (_cache != null)
			{
				clear_cache();
				_cache.Dispose();
				_cache = null;
			}
		}
	}
}
