/*
 * PathPoint holds a position plus three optional animation descriptors (begin, in-motion, end)
 * read from a binary stream. An animation counts as present only when the point has an animation
 * set and neither its set nor its phase is -1. PhysicStatus wraps a PhysicMode flag set with one
 * bool property per flag, and converts implicitly to and from PhysicMode, int and short.
 */
using UnityEngine;
using XLua;

namespace pure.physic {
    public struct PathPoint {
        /// <summary>
        /// The -1 set and phase values mark an animation as absent for the has* properties.
        /// </summary>
        private static Anim defaultAnim = new Anim {
            set = -1,
            phase = -1,
            duration = 0,
            move = false
        };

        #region define
        public struct Anim {
            public int set;
            public int phase;
            public float duration;
            public bool move;

            public int mask {
                get {
                    // set goes in the upper 16 bits and phase in the lower 16. For example, set 2
                    // and phase 5 give 131077. Because the OR runs on signed ints, a phase of -1
                    // gives a mask of -1 whatever the set is.
                    return set << 16 | phase;
                }
            }
        }
        #endregion

        public float x;
        public float y;
        public float z;

        public bool hasAnimSet;
        public bool block;
        /// <summary>
        /// 开始动画.
        /// </summary>
        public Anim begin;
        /// <summary>
        /// 行进中动画.
        /// </summary>
        public Anim anim;
        /// <summary>
        /// 结束动画.
        /// </summary>
        public Anim end;

        [CSharpCallLua,]
        public bool hasPreset { get { return hasAnimSet && begin.set != -1 && begin.phase != -1; ; } }
        [CSharpCallLua,]
        public bool hasAnim { get { return hasAnimSet && anim.set != -1 && anim.phase != -1; ; } }
        [CSharpCallLua,]
        public bool hasEnd { get { return hasAnimSet && end.set != -1 && end.phase != -1; ; } }

        /// <summary>
        /// Wire layout: three floats, a bool, and, only when that bool is true, a block bool and
        /// three animations, each stored as int set, int phase, float duration and bool move. When
        /// the bool is false, block is not read and keeps its previous value.
        /// </summary>
        public void Read(ref refactor.serialize.UnSafeByteReaderStruct ba) {
            x = ba.ReadFloat();
            y = ba.ReadFloat();
            z = ba.ReadFloat();

            hasAnimSet = ba.ReadBool();
            if (hasAnimSet) {
                block = ba.ReadBool();

                begin.set = ba.ReadInt();
                begin.phase = ba.ReadInt();
                begin.duration = ba.ReadFloat();
                begin.move = ba.ReadBool();

                anim.set = ba.ReadInt();
                anim.phase = ba.ReadInt();
                anim.duration = ba.ReadFloat();
                anim.move = ba.ReadBool();

                end.set = ba.ReadInt();
                end.phase = ba.ReadInt();
                end.duration = ba.ReadFloat();
                end.move = ba.ReadBool();
            } else {
                begin = defaultAnim;
                anim = defaultAnim;
                end = defaultAnim;
            }
        }
        /// <summary>
        /// Reads the same layout as the struct reader overload, but through the IByteReader
        /// interface.
        /// </summary>
        public void Read(ref refactor.serialize.IByteReader ba) {
            x = ba.ReadFloat();
            y = ba.ReadFloat();
            z = ba.ReadFloat();

            hasAnimSet = ba.ReadBool();
            if (hasAnimSet) {
                block = ba.ReadBool();

                begin.set = ba.ReadInt();
                begin.phase = ba.ReadInt();
                begin.duration = ba.ReadFloat();
                begin.move = ba.ReadBool();

                anim.set = ba.ReadInt();
                anim.phase = ba.ReadInt();
                anim.duration = ba.ReadFloat();
                anim.move = ba.ReadBool();

                end.set = ba.ReadInt();
                end.phase = ba.ReadInt();
                end.duration = ba.ReadFloat();
                end.move = ba.ReadBool();
            } else {
                begin = defaultAnim;
                anim = defaultAnim;
                end = defaultAnim;
            }
        }


        public Vector3 ToVec3() {
            return new Vector3(x, y, z);
        }
        /// <summary>
        /// Only the position changes; the animation data and flags are left as they are.
        /// </summary>
        public void Set(Vector3 v) {
            x = v.x;
            y = v.y;
            z = v.z;
        }
        public override string ToString() {
            return string.Format("({0},{1},{2})", x, y, z);
        }
    }

    public struct PhysicStatus {
        PhysicMode _mode;

        #region define
        public bool useGravity {
            get {
                // Each property tests or sets a single flag bit and leaves the other bits as they
                // are.
                return ((_mode & PhysicMode.UseGravity) != 0);
            }
            set {
                if (value) {
                    _mode |= PhysicMode.UseGravity;
                } else {
                    _mode &= ~PhysicMode.UseGravity;
                }
            }
        }

        public bool useGeometry {
            get {
                return ((_mode & PhysicMode.UseGeometry) != 0);
            }
            set {
                if (value) {
                    _mode |= PhysicMode.UseGeometry;
                } else {
                    _mode &= ~PhysicMode.UseGeometry;
                }
            }
        }
        public bool useRvo {
            get {
                return ((_mode & PhysicMode.UseRvo) != 0);
            }
            set {
                if (value) {
                    _mode |= PhysicMode.UseRvo;
                } else {
                    _mode &= ~PhysicMode.UseRvo;
                }
            }
        }

        public bool useCollide {
            get {
                return ((_mode & PhysicMode.UseCollide) != 0);
            }
            set {
                if (value) {
                    _mode |= PhysicMode.UseCollide;
                } else {
                    _mode &= ~PhysicMode.UseCollide;
                }
            }
        }

        #endregion
        #region const convert

        public static implicit operator PhysicMode(PhysicStatus v) {
            return v._mode;
        }
        public static implicit operator PhysicStatus(PhysicMode v) {
            return new PhysicStatus(v);
        }
        /// <summary>
        /// The cast to short keeps only the low 16 bits of the mode value.
        /// </summary>
        public static implicit operator short(PhysicStatus v) {
            return (short)v._mode;
        }
        public static implicit operator int(PhysicStatus v) {
            return (int)v._mode;
        }
        /// <summary>
        /// Any int is accepted as a bit pattern, with no check against defined flags.
        /// </summary>
        public static implicit operator PhysicStatus(int v) {
            return new PhysicStatus((PhysicMode)v);
        }

        public PhysicStatus(PhysicMode mode = PhysicMode.None) {
            _mode = mode;
        }
        public PhysicStatus(PhysicStatus v) {
            _mode = v._mode;
        }
        #endregion
        public override string ToString() {
            return string.Format("physic: {0}", _mode);
        }
    }
}
