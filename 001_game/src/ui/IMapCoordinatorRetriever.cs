/*
 * Converts positions between world and screen space through a camera, and returns false when the
 * conversion fails.
 */
using game.cam;
using UnityEngine;

namespace game.ui
{
    public interface IMapCoordinatorRetriever
    {
        bool TryWorldToScreen( ICameraControl cam , Vector3 world , out Vector2 screen);

        bool TryScreenToWorld( ICameraControl cam, Vector2 screen, out Vector3 world);
    }
}
