/*
 * Abstract base for test shapes that report whether they overlap a given TestShield.
 */
using UnityEngine;

namespace mono.test.shape {
    public abstract class TestShapeBase : MonoBehaviour {
        /// <summary>
        /// 是否碰撞
        /// </summary>
        public abstract bool Hit( TestShield shild );
    }
}
