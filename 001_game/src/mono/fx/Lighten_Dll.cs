using UnityEngine;

namespace game.mono.fx
{
    /// <summary>
    /// A lightning effect between this object and its end object. In fix mode the end stays at
    /// the fixed local point fixEnd; otherwise it is put at endPos in world space, which the
    /// bullets set. The effect faces the end and is stretched along z to reach it.
    /// </summary>
    public abstract class Lighten_Dll : MonoBehaviour
    {
        public Transform end;
        public Transform body;
        public bool fixMode = true;
        public Vector3 fixEnd = Vector3.forward;
        public Vector3 endPos;

        protected void LateUpdate()
        {
            var start = transform.position;
            var target = fixMode ? transform.TransformPoint(fixEnd) : endPos;
            if (end)
            {
                end.position = target;
            }
            if (body)
            {
                var d = target - start;
                body.position = start;
                if (d.sqrMagnitude > 1e-8f)
                {
                    body.rotation = Quaternion.LookRotation(d);
                }
                var s = body.localScale;
                s.z = d.magnitude;
                body.localScale = s;
            }
        }
    }
}
