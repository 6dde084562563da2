/*
 * Source interfaces for wander radius, circle speed and steering smoothing, plus a serializable
 * struct of force and speed limits, mass and velocity.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using XLua;

namespace game.ai.entity
{
	
	public interface IWanderSource 
	{
		float GetRadius();
		float GetCircleSpeed();
	}
	
	public interface ISteeringSource
	{
		float GetSmooth();
	}

	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	public struct SteeringVO
	{
		public float   maxForce;

		public float   maxSpeed;

		public float   maxVelocity;

		public float   mass;

		public Vector3 velocity;
	}
}
