/*
 * Marks its GameObject to be skipped by Unity UI layout groups.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui
{
	public abstract class LayoutIgore_Dll : UIBehaviour, ILayoutIgnorer
	{
		public bool ignoreLayout
		{
			get { return true; }
		}
	}
}
