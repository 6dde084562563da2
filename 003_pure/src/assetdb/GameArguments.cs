/*
 * Serializable start-up settings: log policies, read and server modes, bind options, candidate
 * config URIs, and the entrance and config asset paths.
 */
using System;
using pure.database;
using pure.net;
using pure.refactor;
using pure.ui;
using UnityEngine;
using XLua;

namespace pure.assetdb {
    [Serializable]
    public class GameArguments {
        public string androidPackage;
        public string[] configURIs = new string[0];
        public string[] assemblies = new string[0];
        public EntryLogPolicy entryLog;
        public AssetLogPolicy assetLog;
        public AssetReadMode readMode;
        public ServerMode serverMode;
        [EnumFlag]
        public BindMethod bindMethod;
        public AssetLoadMethod animLoadMethod;
        public bool bindAsync;
        public bool pcDebuging;
        public bool forceNoNewwork;
        public LayerSetting_Dll layerSetting;
        public int uriIndex;

        /// <summary>
        /// Excluded from serialization, so it has to be assigned at runtime.
        /// </summary>
        [NonSerialized]
        public GameObject root;
        
        [Asset(typeof(GameObject), "")]
        public string entrance;
        
        public string activity = "main.GameActivity";
        
        [Asset(typeof(ConfigureData_Dll), "asset")]
        public string configData = string.Empty;

        /// <summary>
        /// Returns a fixed placeholder string for any index outside configURIs. With the defaults,
        /// an empty array and index 0, the placeholder is what comes back.
        /// </summary>
        public string GetConfigURL() {
            if (uriIndex < 0 || uriIndex >= configURIs.Length) {
                return "__none_config_uri__";
            }
            
            return configURIs[uriIndex];
        }
    }
}
