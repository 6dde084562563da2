/*
 * Declares LocalBoss_Handler as a MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using pure;
using pure.scene;
using pure.lua;
using pure.stateMachine;
using game.ai.entity;

namespace mono.boss
{
	public class LocalBoss_Handler : MonoBehaviour
	{

	}
}
