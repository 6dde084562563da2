/*
 * Makes one scroll view mirror another: each LateUpdate copies the normalized position of the
 * ScrollRect_Dll under loader onto the one under follow. References are cached lazily and cleared
 * on enable and disable so they are found again after reactivation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public abstract class ScrollViewSync_Dll : MonoBehaviour
    {
        public GameObject loader;
        public GameObject follow;

        private ScrollRect_Dll _rleader;
        private ScrollRect_Dll _rfollow;

        protected void OnEnable()
        {
            _rleader = null;
            _rfollow = null;
        }

        protected void OnDisable()
        {
            _rleader = null;
            _rfollow = null;
        }

        protected void LateUpdate()
        {
            // The search repeats every frame while nothing is found, including when loader is
            // unassigned.
            if (!_rleader)
            {
                _rleader = loader ? loader.GetComponentInChildren<ScrollRect_Dll>() : null;
            }

            if (!_rfollow)
            {
                _rfollow = follow ? follow.GetComponentInChildren<ScrollRect_Dll>() : null;
            }

            if (_rleader && _rfollow && _rleader != null && _rfollow != null)
            {
                // One-way copy each frame; it overrides any scrolling done on the follower itself.
                _rfollow.normalizedPosition = _rleader.normalizedPosition;
            }
        }
    }
}
