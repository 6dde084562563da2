using game.ai.entity;
using game.mono.data;
using pure.stateMachine;

namespace game.ai.auxliliary
{
    /// <summary>
    /// Timed buff that ORs its control mode flags into the entity's control value and, while it
    /// carries Frozen, halts animation.
    /// </summary>
    public class AuxBuff_Control : TimeoutAuxiliary,IAuxBuff,IAnimSpeedModifier,IControlModeModifier
    {
        public long buffId { get; }
        public BuffControlMode mode { get; }
        public AuxBuff_Control(long id, double due, BuffControlMode m):base(due)
        {
            this.buffId = id;
            this.mode = m;
        }
        void IControlModeModifier.Modify(IModelEntity self, ref BuffControlMode value, ref BuffControlMode xor)
        {
            value = value | this.mode;
        }
        void IAnimSpeedModifier.Modify(IModelEntity self, ref float value)
        {
            // Locked entities always animate at speed 1, which overrides the freeze; for other
            // modes the Frozen check sets speed 0, and without Frozen the value is left as is.
            switch (self.mode)
            {
                case ActionMode.Locked:
                    value = 1; return;
            }

            if ((this.mode & BuffControlMode.Frozen) != 0)
                value = 0;
        }
    }
}
