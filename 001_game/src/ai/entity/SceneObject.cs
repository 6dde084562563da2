/*
 * Building-block interfaces for scene entities: animation access, scale, rotation by quaternion or
 * orientation with LookAt toward a point or a movable target, scene-object identity with map icon
 * and nearby data, plus controller, retriever and watcher hooks.
 */
using System;
using System.Collections.Generic;
using game.mono.data;
using game.physic;
using game.ui;
using pure.stateMachine;
using pure.ticker;
using UnityEngine;

namespace game.ai.entity
{
	public interface IAnimable : IEntity, ITicker, IDisposable
	{
		AnimCollection animCollection { get; }
	}

	public interface IScalable
	{
		float scale { get; set; }
	}

	public interface IRotatable
	{
		Quaternion rotate { get; set; }

		float orientation { get; set; }

		float localOrient { get; }

		void LookAt(Vector3 position);

		void LookAt(IMovable target);
	}

	public interface ISceneObject : IMovable, IEntity, ITicker, IDisposable
	{
		int missionSymbol { get; set; }

		IMapIconGenerator mapGenerator { get; set; }

		EntityType entityType { get; set; }

		NearbyData nearbyData { get; set; }

		T GetComponentInChildren<T>();

		IList<T> GetComponentsInChildren<T>();
	}

	public interface IEntityController
	{
		void SetEntity(IModelEntity entity);

		/// <summary>
		/// Pause and Resume come as a pair; UpdateNow advances the controller with an explicit
		/// time.
		/// </summary>
		void Pause();

		void Resume();

		void UpdateNow(double now);
	}

	public interface IEntityRetriver
	{
		IModelEntity entity { get; }
	}

	public interface IEntityWatcher
	{
		void OnEntityAwake(IModelEntity entity);
	}
}
