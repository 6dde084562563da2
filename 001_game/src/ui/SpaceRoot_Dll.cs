/*
 * Holds inspector-set CombineModelPreview_Dll references; the array starts empty rather than null.
 */
using game.mono;
using game.mono.mono;
using pure.assetdb;
using pure.ui;
using pure.utils;
using pure.refactor;
using UnityEngine;
using UnityEngine.UI;
using pure.utils.debug;
using pure.utils.memory;

namespace game.ui
{
	public abstract class SpaceRoot_Dll : MonoBehaviour
	{

		public CombineModelPreview_Dll[] cbs = new CombineModelPreview_Dll[0];
	}
}
