// Stand-in for the Unity engine: legacy Animation, Animator and their assets. Nothing is sampled; the play state,
// parameters and clips the code sets are held and read back.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public sealed class AnimationClip : Motion
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        // no curves are held: sampling moves nothing
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class Motion : Object { }

    public sealed class AnimationState : TrackedReference
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip != null ? clip.wrapMode : WrapMode.Default; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
    }

    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists) => exists != null;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => m_States.Exists(s => s.enabled);
        public AnimationState this[string name] => m_States.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState(clip, newName));
        }
        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); }
        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
        public AnimationClip GetClip(string name) => this[name]?.clip;

        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => clip != null && Play(clip.name, mode);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        /// <summary>
        /// The mode is ignored: every other state is stopped, as Unity does only for
        /// PlayMode.StopAll, while StopSameLayer there stops only the states of the same layer.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            var state = this[animation];
            if (state == null && clip != null && clip.name == animation) { AddClip(clip, animation); state = this[animation]; }
            if (state == null) return false;
            foreach (var s in m_States) if (s != state) s.enabled = false;
            state.enabled = true; state.time = 0f; state.weight = 1f;
            return true;
        }
        public void Stop() { foreach (var s in m_States) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in m_States) s.time = 0f; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which applies the current animation states to
        /// the object.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() => m_States.GetEnumerator();
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name]
        {
            get => m_Overrides.TryGetValue(name, out var c) ? c : runtimeAnimatorController != null ? Array.Find(runtimeAnimatorController.animationClips, x => x != null && x.name == name) : null;
            set => m_Overrides[name] = value;
        }
        public AnimationClip this[AnimationClip clip] { get => this[clip.name]; set => this[clip.name] = value; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, (AnimatorControllerParameterType type, float value, string name)> m_Params = new Dictionary<int, (AnimatorControllerParameterType, float, string)>();
        private readonly Dictionary<int, (int hash, AnimatorStateInfo info)> m_States = new Dictionary<int, (int, AnimatorStateInfo)>();
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        // the parameters the code has set (no controller asset is read)
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var kv in m_Params) list.Add(new AnimatorControllerParameter { name = kv.Value.name, type = kv.Value.type });
                return list.ToArray();
            }
        }

        // the hash the engine uses for names (CRC-32 of the UTF-8 bytes)
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            int h = (int)~crc;
            lock (s_Names) s_Names[h] = name;
            return h;
        }
        private static string NameOf(int id) { lock (s_Names) return s_Names.TryGetValue(id, out var n) ? n : id.ToString(); }

        private void Set(int id, AnimatorControllerParameterType type, float value) { m_Params[id] = (type, value, NameOf(id)); }
        private float Get(int id) => m_Params.TryGetValue(id, out var p) ? p.value : 0f;

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Set(id, AnimatorControllerParameterType.Bool, value ? 1 : 0); }
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Get(id) != 0;
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, AnimatorControllerParameterType.Int, value); }
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => (int)Get(id);
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, AnimatorControllerParameterType.Float, value); }
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Get(id);
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// The trigger stays set here until it is overwritten, while in Unity a transition that
        /// consumes it resets it.
        /// </summary>
        public void SetTrigger(int id) { Set(id, AnimatorControllerParameterType.Trigger, 1); }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            // Layer -1 is stored as layer 0 and the time is clamped at zero. The shorter overloads
            // pass 0, where Unity's default normalizedTime is negative infinity.
            m_States[Math.Max(layer, 0)] = (stateNameHash, new AnimatorStateInfo { normalizedTime = Math.Max(normalizedTime, 0f) });
        }
        // no controller asset is read: every state the code names may be played
        public bool HasState(int layerIndex, int stateID) => runtimeAnimatorController != null;
        /// <summary>
        /// Always false in this stub; in Unity it is true while a transition runs on the layer.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
        public void Rebind() { m_States.Clear(); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which evaluates the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
