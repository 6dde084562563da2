/*
 * Describes a mask mesh source. It exposes a transform and fills lists supplied by the caller with
 * vertices and triangle indices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.ui {
    /// <summary>
    /// 扣洞特效对象
    /// </summary>
    public interface IMeshMask {
        Transform transform { get; }
        void GetVertics(List<Vector3> to);
        void GetTriangles(List<int> to);
    }
}
