/*
 * Data for jump links. A JumpPoint is a position with separate animation sets for travelling
 * forward and backward through it. Each set holds preset, main and landing animations plus a block
 * flag. The Clone methods copy all of these deeply, so editing a copy leaves the source untouched.
 */
using pure.physic;
using UnityEngine;

namespace pure.scene.nav.edit
{
    public class JumpAnim
    {
        /// <summary>
        /// -1 means no set or animation is chosen.
        /// </summary>
        public int set = -1;
        public int anim = -1;
        public float duration;
        public bool move;
        internal JumpAnim Clone()
        {
            return new JumpAnim
            {
                set = set,
                anim = anim,
                duration = duration,
                move = move,
            };
        }
    }

    public class JumpSet
    {
        public JumpAnim preset = new JumpAnim();
        public JumpAnim anim = new JumpAnim();
        public JumpAnim land = new JumpAnim();
        public bool block;
        internal JumpSet Clone()
        {
            return new JumpSet
            {
                preset = preset.Clone(),
                anim = anim.Clone(),
                land = land.Clone(),
                block = block,
            };
        }
    }

    public class JumpPoint : pure.utils.polygen.IVertex
    {
        public float x;
        public float y;
        public float z;

        public NavJump parent { get; internal set; }
        public JumpSet forward = new JumpSet();
        public JumpSet backward = new JumpSet();

        public JumpPoint(float tx = 0, float ty = 0, float tz = 0)
        {
            this.x = tx;
            this.y = ty;
            this.z = tz;
        }

        public JumpPoint()
        {
        }

        public Vector3 ToVec()
        {
            return new UnityEngine.Vector3(x, y, z);
        }

        public void Set(float nx, float ny, float nz)
        {
            x = nx;
            y = ny;
            z = nz;
        }

        public void Set(Vector3 position)
        {
            Set(position.x, position.y, position.z);
        }

        /// <summary>
        /// parent is not copied, so the clone starts without one.
        /// </summary>
        public JumpPoint Clone()
        {
            return new JumpPoint(x, y, z)
            {
                forward = forward.Clone(),
                backward = backward.Clone(),
            };
        }
    }
}
