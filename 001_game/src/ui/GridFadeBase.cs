/*
 * Keeps at most one fade coroutine running per component. Fade stops the previous one before
 * starting the subclass's DoFade, and disabling stops every coroutine, so an interrupted fade
 * never resumes.
 */
using System.Collections;
using UnityEngine;

namespace game.ui
{
    /// <summary>
    /// 转场效果基础类
    /// </summary>
    public abstract class GridFadeBase : MonoBehaviour
    {
        /// <summary>
        /// 转场效果
        /// </summary>
        private Coroutine _process;


        protected abstract IEnumerator DoFade(IDataPane pane, CellFade_Dll.CellInOut inout, System.Action call);

        public void Fade(IDataPane pane, CellFade_Dll.CellInOut inout, System.Action callBack)
        {
            if (_process != null) StopCoroutine(_process);
            _process = StartCoroutine(DoFade(pane, inout, callBack));
        }

        protected void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
