using System;
using UnityEngine;

namespace game.mono.data
{
    /// <summary>
    /// A move along curves, one per axis, each over 0..1 of the way.
    /// </summary>
    public abstract class CurveData_Dll : MonoBehaviour
    {
        [Serializable]
        public class Axis
        {
            public float min;
            public float max = 1;
            public AnimationCurve curve = new AnimationCurve();
        }

        public Axis axisX = new Axis();
        public Axis axisY = new Axis();
        public Axis axisZ = new Axis();
    }
}
