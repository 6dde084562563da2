/*
 * Plays an episode prefab over the UI while holding an Episode-mode scene lock. Depending on the
 * source's precast flag, the constructor or Start adds the lock. process then loads, instantiates
 * and parents the prefab, and waits on its Animation, or for five seconds if it has none. The lock
 * is released once the source's duration passes, even if the animation is still playing. The
 * prefab is destroyed when the wait ends or is cut short by the quit button or the entity
 * manager's clear callback.
 */
using System.Collections;
using pure.assetdb;
using pure.lua;
using pure.stateMachine;
using pure.ticker;
using pure.utils.task;
using game.manager;
using game.mediator;
using game.scene;
using game.ui;
using pure.utils.animation;
using pure.utils.memory;
using pure.utils.debug;
using UnityEngine;

namespace game.lua
{
	class Runner_Episode : IControlBlocker
	{
		readonly string  	_file;
		bool _stopped;
		IEpisode _source;
		bool _removed;

		public SceneSpecialMode sceneMode => SceneSpecialMode.Episode;

		internal Runner_Episode(IEpisode src)
		{
			_source = src;
			_file = _source.prefab;

			// Precast episodes lock at construction and others lock in Start, so the lock is added
			// once.
			if (src.precast)
				SceneManager.AddLocker(this);
		}

		void on_scene_clear()
		{
			_stopped = true;
		}

		internal void Start()
		{
			if (!_source.precast)
				SceneManager.AddLocker(this);
			CoroutineTask.StartCoroutine(process());
		}

		IEnumerator process()
		{
			string path = null;
			// When the address can't be resolved, the lock is released here and no prefab is
			// loaded.
			if (!AssetUtils.AddressToPath<GameObject>(_file, out path))
			{
				SceneManager.RemoveLocker(this);
				GlobalLogger.Error($"{_file} lost");
				yield break;
			}
			// Subscribed only after the path resolves and unsubscribed after the wait loop, so a
			// scene clear during playback ends it.
			game.manager.EntityManager.ClearCallback += on_scene_clear;
			var loader = AssetUtils.Load<GameObject>(path, AssetLife.SceneLife);
			while (!loader.isDone) yield return null;
			var pb = Object.Instantiate(loader.asset);
			
			var parent = get_layer();
			pb.transform.SetParent(parent.transform, false);
			var anim = pb.GetComponentInChildren<Animation>();
			var quitButton = pb.GetComponentInChildren<QuitButton_Dll>();

			if (quitButton)
				quitButton.onClick.AddListener(on_click);

			float delta = _source.duration;
			// Unscaled time keeps the deadline independent of time scaling. For example, a
			// duration of 3 at unscaled time 10 releases the lock on the first frame after 13.
			var due = Time.unscaledTime + delta;
			GameObjectUtils.SetActive(pb, true);

			var wait = wait_animation(anim);
			// The loop ends when the animation finishes or when _stopped is set by a click or a
			// scene clear.
			while (wait.MoveNext() && !_stopped)
			{
				if (Time.unscaledTime > due)
					remove_locker();

				yield return null;
			}

			EntityManager.ClearCallback -= on_scene_clear;
			remove_locker();
			Object.DestroyImmediate(pb);
			yield break;
		}

		void remove_locker()
		{
			// This guard is needed because the loop may call remove_locker every frame after the
			// deadline, and it is called again after the loop.
			if (!_removed)
			{
				_removed = true;
				SceneManager.RemoveLocker(this);
			}
		}

		static IEnumerator wait_process(float duration)
		{
			float start = Time.unscaledTime;
			while (Time.unscaledTime - start < duration)
				yield return null;
		}

		static IEnumerator wait_animation(Animation a)
		{
			// Without an Animation component the wait is a plain five seconds.
			var p = a ? a.PlayProcess(PlayMode.StopAll): wait_process(5f);
			while (p.MoveNext())
				yield return null;
		}

		void on_click()
		{
			_stopped = true;
			// Tells the source that the episode was completed early.
			_source?.onQuickComplete();
		}

		static Layer get_layer()
		{
			// Without a UI group, the debug layer hosts the prefab.
			if(CanvasManager.uiGroup == null)
				return CanvasManager.debugUILayer;
			return CanvasManager.uiGroup.GetLayerByName("Top");
		}
	}
}
