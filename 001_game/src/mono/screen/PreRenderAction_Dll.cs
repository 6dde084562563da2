/*
 * Logs a message on every OnPreRender, in edit mode too.
 */
using UnityEngine;
namespace game.mono.screen
{
    [ExecuteInEditMode]
    public abstract  class PreRenderAction_Dll : MonoBehaviour
    {
        protected void OnPreRender()

        {
            Debug.Log("on pre render");
        }
    }
}
