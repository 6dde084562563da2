/*
 * Flags enum declaring only None 0 and Masked 1.
 */
using System;
using pure.stateMachine;
using pure.ticker;
using UnityEngine;
using UnityEngine.Rendering;
using XLua;

namespace game.ai.entity
{
	[Flags]
	public enum RenderMask
	{
		None       = 0,
		Masked     = 1,
	}
}
