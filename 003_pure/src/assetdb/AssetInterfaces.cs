using System;
using System.Collections;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;
using pure.utils.task;
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// An asset kept as a file of its own, which the download queue can fetch and check.
    /// </summary>
    public interface IFileAsset
    {
        string id { get; }
        string filePath { get; }
        long version { get; }
        long fileSize { get; }
        AssetStorge storge { get; set; }
        HashCode hashCode { get; }
    }

    /// <summary>
    /// A running load of one engine asset; asset is set once isDone is true and error is false.
    /// </summary>
    public interface IAssetTask<out T> : ICoTask
    {
        T asset { get; }
    }

    public interface IReleasableAsset
    {
        void ReleaseAsset(AssetLife life);
        void UnloadIfNotUsed();
    }

    /// <summary>
    /// A data file holding several named items.
    /// </summary>
    public interface IMulitDataAsset<out T>
    {
        T GetData(string fileName);
    }

    /// <summary>
    /// The first stage of the start: prepares the catalogue, config and code before the game runs.
    /// </summary>
    public interface IAotLoader
    {
        AotLoaderSetting loaderBar { get; set; }
        UpLoadHotfixMetaCallback metaUploader { set; }
        string[] assemblies { set; }
        string[] metadatas { set; }
        GameObject root { get; set; }
        IEnumerator Start();
    }

    /// <summary>
    /// The loading bar shown during the first stage: its prefab and the child path of its value field.
    /// </summary>
    [Serializable]
    public class AotLoaderSetting
    {
        public string prefab;
        public string bar;
    }

    /// <summary>
    /// Hands an assembly's metadata to the runtime; 0 means it was taken.
    /// </summary>
    public delegate int UpLoadHotfixMetaCallback(byte[] meta, string path);

    /// <summary>
    /// Marks a type shipped with the player, with the version of its layout.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public class ScriptAotAttribute : Attribute
    {
        public readonly int version;

        public ScriptAotAttribute(int version = ScriptVersion.AOT_VERSION)
        {
            this.version = version;
        }
    }

    /// <summary>
    /// Marks a type delivered by hot update, with the version of its layout.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public class ScriptHotfixAttribute : Attribute
    {
        public readonly int version;

        public ScriptHotfixAttribute(int version)
        {
            this.version = version;
        }
    }
}
