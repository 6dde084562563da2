/*
 * When enabled, waits one frame at a time until SceneCenter.root exists. It then puts root's
 * nameSprite into the IImage on this object. Each enable starts a new wait.
 */
using System.Collections;
using game.manager;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    [RequireComponent(typeof(IImage))]
    public abstract class MapLabel_Dll : UIBehaviour
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(Draw());
        }

        private IEnumerator Draw()
        {
            while (!SceneCenter.root)
            {
                yield return null;
            }

            var e = GetComponent<IImage>();
            if (e != null)
                e.sprite = SceneCenter.root.nameSprite;
        }
    }
}
