using pure.stateMachine.machine;
using UnityEngine;

namespace game.mono.ai {
    /// <summary>
    /// Base of the MachineData component (mono.dll): the machine source that holds its controller's
    /// bytes. They are decoded on first use and the controller is kept until new bytes are set.
    /// </summary>
    public abstract class MachineData_Dll : MachineSource {
        [SerializeField] [HideInInspector] private byte[] _data = new byte[0];

        private CpxController _control;

        public override CpxController GetControl() {
            if (_control == null && _data != null && _data.Length != 0)
                _control = CpxDecoder.DecodeSingle(_data);
            return _control;
        }

        public void SetData(byte[] val) {
            _data = val;
            _control = null;
        }
    }
}
