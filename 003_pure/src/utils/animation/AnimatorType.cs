/*
 * Keeps Animator parameter hashes for the names this code uses. Each hash is computed with the
 * native NavDll.AnimHash call and recorded in a reverse map, so GetName can turn a hash back into
 * text. The static fields are filled in declaration order when the class initializes. IsMandatory
 * checks a hash against a small fixed list.
 */
using System.Collections.Generic;
using pure.utils.mathTools;

namespace pure.utils.animation
{
    public static class AnimatorType
    {
        public enum Phase
        {
            Enter = 0,
            Mid = 1,
            End = 2,
            Keep = 3,
            Lying = 4
        }

        /// <summary>
        /// Must stay declared before the hash fields, because static initializers run in textual
        /// order and GetHash writes here.
        /// </summary>
        private static readonly Dictionary<int, string> g_names = new Dictionary<int, string>();

        public static int GetHash(string key)
        {
            var v = pure.physic.NavDll.AnimHash(key);
            // Only the first name seen for a hash is recorded; a later name giving the same hash
            // does not replace it.
            if (!g_names.ContainsKey(v))
                g_names.Add(v, key);
            return v;
        }

        public static string GetName(int code)
        {
            string ret;
            if (!g_names.TryGetValue(code, out ret)) return "unknown";
            return ret;
        }

        public static readonly int IsRunning = GetHash("isRunning");
        public static readonly int IsVertigo = GetHash("isVertigo");
        public static readonly int IsDead = GetHash("isDead");
        public static readonly int HasHorse = GetHash("hasHorse");
        public static readonly int Block = GetHash("block");
        public static readonly int SpeedMode = GetHash("speedMode");
        public static readonly int RandomMode = GetHash("randomMode");
        public static readonly int SetMode = GetHash("setMode");
        public static readonly int AwayMode = GetHash("awayMode");
        public static readonly int PhaseMode = GetHash("phaseMode");
        public static readonly int DirMode = GetHash("dirMode");
        public static readonly int AttackMode = GetHash("attackMode");
        public static readonly int AnimSpeed = GetHash("animSpeed");
        public static readonly int TriggerHit = GetHash("Hit");
        public static readonly int TriggerJump = GetHash("Jump");
        public static readonly int TriggerPunch = GetHash("Punch");
        public static readonly int TriggerBackfree = GetHash("Backfree");
        public static readonly int ShieldBroken = GetHash("ShieldBroken");
        public static readonly int HitBack = GetHash("Hitback");
        public static readonly int WeaponMode = GetHash("weaponMode");
        public static readonly int MountMode = GetHash("mountMode");
        public static readonly int GroundMode = GetHash("groundMode");
        /// <summary>
        /// Computed with GUID.GetHashCode rather than GetHash, so it is not added to g_names and
        /// GetName returns "unknown" for it.
        /// </summary>
        public static readonly int HIT_GROUD_EVENT = GUID.GetHashCode("hit_ground_event");

        public static int init()
        {
            // Reading the fields forces the class's static initializers, and with them every
            // GetHash registration, to run before this returns.
            return IsRunning + IsDead + IsVertigo + HasHorse + Block + SpeedMode + RandomMode + SetMode + AwayMode +
                   PhaseMode + DirMode + AttackMode + TriggerHit + TriggerJump + ShieldBroken + HitBack + WeaponMode +
                   MountMode;
        }

        /// <summary>
        /// Declared after Block and IsDead, so their hashes are already set when this array is
        /// built.
        /// </summary>
        private static readonly int[] force_update_types = new int[]
        {
            Block,
            IsDead
        };

        public static bool IsMandatory(int hash)
        {
            for (int i = 0; i < force_update_types.Length; i++)
            {
                if (hash == force_update_types[i])
                    return true;
            }
            return false;
        }
    }
}
