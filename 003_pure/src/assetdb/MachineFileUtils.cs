/*
 * Finds a state machine controller by name by asking each Asset_Machine in the Machine sheet for
 * it.
 */
using System;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.utils.fileTools;
using pure.utils.json;
using UnityEngine;

namespace pure.assetdb {
    public static class MachineFileUtils {
        public static bool Contains(string name) {
            CpxController ctrl;
            return TryGet(name, out ctrl);
        }

        public static bool TryGet(string name, out CpxController ctrl) {
            return tryfind_assetdbase(name, out ctrl);
        }

        private static bool tryfind_assetdbase(string name, out CpxController ctrl) {
            ctrl = null;
            if (string.IsNullOrEmpty(name)) {
                return false;
            }

            // Only names containing a dot go through FileTools.GetFileName; plain names are used
            // as given.
            if (name.IndexOf(".", StringComparison.Ordinal) != -1) {
                name = FileTools.GetFileName(name);
            }

            // Scans the sheet in enumeration order and returns the first controller found, so the
            // cost grows with the sheet's size; non-machine assets are skipped.
            foreach (var asset in AssetDB.instance.Sheet(AssetType.Machine)) {
                var mac = asset as Asset_Machine;
                if (null != mac) {
                    ctrl = mac.GetData(name);
                    if (null != ctrl) {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
