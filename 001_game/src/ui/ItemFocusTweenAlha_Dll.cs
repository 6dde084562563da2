/*
 * Fades a graphic when its item gains or loses focus. In play mode it cross-fades the alpha to 1
 * on select and to 0 on deselect over duration seconds, ignoring time scale. Outside play mode it
 * sets the alpha at once, without a tween.
 */
using pure.ticker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui
{
	public abstract class ItemFocusTweenAlha_Dll : UIBehaviour, IFocusEffect
	{
		public float duration = 0.1f;
		public Graphic graphic;
		
		public void OnSelect(bool val)
		{
            if(graphic)
            {
                if(!Application.isPlaying)
                {
                    graphic.canvasRenderer.SetAlpha(val ? 0 : 1);
                    return;
                }

	            graphic.CrossFadeAlpha(!val ? 0 : 1, duration, true);
            }
		}
	}
}
