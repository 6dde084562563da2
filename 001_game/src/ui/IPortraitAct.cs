/*
 * Starts and stops an action on a model placed within a world transform.
 */
using UnityEngine;

namespace game.ui
{
    public interface IPortraitAct
    {
        void StartAction(GameObject model , Transform world );
        void StopAction();
        void Dispose();
    }
}
