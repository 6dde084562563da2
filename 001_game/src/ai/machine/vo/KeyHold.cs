/*
 * Maps slots to hold durations in a pooled HashMap. The map is handed back to the pool on Dispose
 * or finalization, and the object must not be used after that. The static IsHold checks whether a
 * host or player entity is currently firing on a given slot.
 */
using System;
using game.ai.entity;
using game.mono.data;
using pure.database.kv;

namespace game.ai.machine.vo
{
    public class KeyHold : IDisposable
    {
        private bool _disposed;
        private HashMap<int, float> _cache = HashMap<int, float>.Get();

        public static bool IsHold(IModelEntity host, int slot)
        {
            // The entity must carry a Host or Player flag, must not be Dead, and must not carry
            // the Chaos buff, before its Fire operation slot is compared.
            if ((host.entityType & (EntityType.Host | EntityType.Player)) == 0) return false;
            if (host.mode == ActionMode.Dead) return false;
            if ((host.buffMode & BuffControlMode.Chaos) != 0) return false;
            return host.operation.TryGet(OperationCode.Fire, out var model) && model.slot == slot;
        }

        public void Add(int slot, float duration)
        {
            // A second Add for the same slot overwrites the earlier duration.
            _cache[slot] = duration;
        }

        public bool TryGet(int slot, out float duration)
        {
            return _cache.TryGet(slot, out duration);
        }

        public void Copy(KeyHold src)
        {
            _cache.Copy(src._cache);
        }

        private void do_dispose()
        {
            // The _disposed flag makes repeat calls do nothing, so the map goes back to the pool
            // only once.
            if (_disposed) return;
            _disposed = true;
            if (_cache != null)
            {
                HashMap<int, float>.Back(_cache);
                _cache = null;
            }
        }

        ~KeyHold()
        {
            do_dispose();
        }

        public void Dispose()
        {
            do_dispose();
            // The map has already been returned, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
