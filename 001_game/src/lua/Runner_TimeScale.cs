/*
 * Applies a temporary time scale while holding an IOLock scene lock. The constructor adds the
 * lock, and Start runs process on a long-life coroutine. process registers a TimeScalar that
 * expires after the duration, then releases the lock once that much unscaled time has passed.
 */
using System.Collections;
using pure.ticker;
using pure.utils.task;
using pure.utils.memory;
using game.scene;
using UnityEngine;

namespace game.lua
{
	public class Runner_TimeScale : IControlBlocker
	{
		readonly float 	_scale, _duration;
		bool _removed;

		public SceneSpecialMode sceneMode => SceneSpecialMode.IOLock;

		internal Runner_TimeScale(float scale, float duration)
		{
			_scale = scale;
			_duration = duration;
			
			// The lock is taken at construction, before Start, so the scene is locked even before
			// the coroutine begins.
			SceneManager.AddLocker(this);
		}

		internal void Start()
		{
			CoroutineTask.StartCoroutine(process(), LifeMode.LongLife);
		}

		IEnumerator process()
		{
			TimeScalar.Add(new TimeScalar
			{
				scalar = _scale,
				duetime = SystemTime.GetTime() + _duration
			});
			
			// Measuring with unscaled time keeps the applied scale from stretching the wait. A
			// duration of 2 at unscaled time 5 holds the lock until the first frame after 7.
			var due = Time.unscaledTime + _duration;
			while (Time.unscaledTime <= due)
			{
				yield return null;
			}
			remove_locker();
		}

		void remove_locker()
		{
			// _removed stops a repeated call from removing the lock twice.
			if (!_removed)
			{
				_removed = true;
				SceneManager.RemoveLocker(this);
			}
		}
	}
}
