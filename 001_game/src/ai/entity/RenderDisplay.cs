/*
 * Bit flags for render display parts; DisplayMain|DisplayBone is 5, DisplayNone 0.
 */
using System;
using XLua;

namespace game.ai.entity
{
	[Flags]
	public enum RenderDisplay
	{
		DisplayNone      = 0,
		DisplayBone      = 1,
		DisplayAux       = 2,
		DisplayMain      = 4,
		DisplayAnimation = 8,
		DisplayInstance  = 16,
	}
}
