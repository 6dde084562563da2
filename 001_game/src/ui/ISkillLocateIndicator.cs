/*
 * An indicator backed by a GameObject that is placed from a position and a location, and can be
 * reset.
 */
using UnityEngine;

namespace game.ui
{
    public interface ISkillLocateIndicator
    {
        GameObject gameObject { get; }

        void SetPosition(Vector3 position, Vector3 location, bool aborting);
        void Reset();
    }
}
