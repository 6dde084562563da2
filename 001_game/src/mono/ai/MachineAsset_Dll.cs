using pure.assetdb;
using pure.refactor;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.mono.ai {
    /// <summary>
    /// Base of the MachineAsset component (mono.dll): the machine source that names its machine in
    /// the machine assets (MachineFileUtils) instead of holding its bytes as MachineData_Dll does.
    /// </summary>
    public abstract class MachineAsset_Dll : MachineSource {
        [Asset("machine")] public string fileURL = string.Empty;

        public override CpxController GetControl() {
            if (!MachineFileUtils.TryGet(fileURL, out var ctrl))
                Debug.LogError(name + " machine [" + fileURL + "] lost");
            return ctrl;
        }
    }
}
