/*
 * Single-method interface whose Calculate returns a Vector3 on each call.
 */
using pure.lua;
using pure.utils;
using UnityEngine;
using XLua;

namespace game.ai.entity
{
	public interface IDestinySource
	{
		Vector3 Calculate();
	}
}
