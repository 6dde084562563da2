/*
 * Holds one entity's operation values, indexed by operation code. ModelEntity.Tick clears the
 * table every frame. Storing an operation with non-zero action and io switches the entity to
 * manual mode. The class also keeps a bit mask of active slots and decides whether the client or
 * the server drives the entity.
 */
using game.ai.client;
using game.manager;
using game.mono.data;
using pure.ticker;
using pure.utils;
using pure.utils.debug;
using pure.utils.input;

namespace game.ai.entity
{
    /// <summary>
    /// 事件
    /// </summary>
    public class OperationCollection
    {
        private static readonly int SIZE = OperationVO.SIZE;

        public IAuxServerReceiver receiver;

        public TimeVo lastOptTime;
        public TimeVo time;
        private readonly OperationVO[] _vo = new OperationVO[SIZE];
        public OperateAuthority mode = OperateAuthority.Server;
        public AIAutoMode autoMode;
        public long lockFrame;
        public long unlockFrame;
        /// <summary>
        /// -1 sets every bit, so all 64 slots start active.
        /// </summary>
        private long _activeslots = -1;

        private IModelEntity _entity;

        public void SetSlotActive(int slot, bool value)
        {
            // For example, slot 3 maps to bit 8. C# masks a long shift count to 0–63, so slot 67
            // maps to the same bit as slot 3.
            long bit = 1L << slot;
            if (value)
            {
                _activeslots |= bit;
            }
            else
            {
                _activeslots &= ~bit;
            }
        }

        public bool GetSlotActive(int slot)
        {
            long bit = 1L << slot;
            return (_activeslots & bit) != 0;
        }

        /// <summary>
        /// Reads a copy under the lock. Returns true only when the stored code matches and the
        /// action is non-zero, so entries left by Clear() with action 0 report false.
        /// </summary>
        public bool TryGet(int code, out OperationVO vo)
        {
            lock (_vo)
                vo = _vo[code];
            return vo.code == code && vo.action != 0;
        }

        public bool TryGet(OperationCode opcode, out OperationVO vo)
        {
            return TryGet((int) opcode, out vo);
        }

        /// <summary>
        /// Resets the entry to default, which also sets its code field to 0.
        /// </summary>
        public void Clear(int code)
        {
            lock (_vo)
                _vo[code] = default;
        }

        /// <summary>
        /// Refills every entry with its own index as code and an empty action.
        /// </summary>
        public void Clear()
        {
            lock (_vo)
            {
                for (int ix = 0; ix < SIZE; ix++)
                    _vo[ix] = new OperationVO {code = ix};
            }
        }

        public OperationVO Get(int at)
        {
            lock (_vo)
                return _vo[at];
        }

        public OperationCollection Set(IModelEntity en)
        {
            _entity = en;
            return this;
        }

        /// <summary>
        /// Out-of-range codes are logged and ignored. Accepted values are stamped with the current
        /// frame before they are stored.
        /// </summary>
        public void Set(OperationCode code, OperationVO value)
        {
            lock (_vo)
            {
                if (code < 0 || (int) code >= SIZE)
                {
                    GlobalLogger.Error($"{code} is not support code type");
                    return;
                }

                value.frame = time.frame;
                _vo[(int) code] = value;
                if (value.action != 0 && value.io != 0)
                    StartManual();
            }
        }

        public void StartManual()
        {
            lastOptTime = time;
            _entity.opMode = OperateMode.Manual;
        }

        /// <summary>
        /// Entities that are not followed are always server-driven. For the followed entity, client
        /// leading and client-required checks win first. Auto mode, Server mode, or a Dead or
        /// InActivate state then fall back to Server; otherwise the configured mode applies.
        /// </summary>
        public OperateAuthority GetAuthority()
        {
            if (_entity == SceneCenter.followTarget)
            {
                if (_entity.aiLeader == AILeading.ByClient)
                    return OperateAuthority.Client;
                if (SceneCenter.ClientMust(_entity))
                    return OperateAuthority.Client;
                if (autoMode == AIAutoMode.Auto || mode == OperateAuthority.Server)
                    return OperateAuthority.Server;
                var md = _entity.mode;
                if (md == ActionMode.Dead || md == ActionMode.InActivate)
                    return OperateAuthority.Server;
                return mode;
            }

            return OperateAuthority.Server;
        }
    }
}
