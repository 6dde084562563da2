/*
 * Lists the asset kinds and maps Unity object types to them. AssetTypeComparer compares AssetType
 * values directly and hashes each one to its integer value. AssetTypeUtils.GetType<T> first checks
 * for ScriptableObject and Texture subclasses, then looks T up exactly in a table built once in
 * the static constructor, and throws for any other type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// Members take implicit values in declaration order, from Entity as 0 to Animator as 42, all
    /// within the byte base; inserting a member shifts every later value.
    /// </summary>
    public enum AssetType : byte
    {
        Entity,
        PlainText,
        Prefab,
        Sprite,
        Animation,
        Audio,
        Video,
        Material,
        Shader,
        VfxConfig,
        UnityAsset,
        Asset,
        Html,
        Font,
        Json,
        Lua,
        Camera,
        Type,
        Fbx,
        Texture,
        VideoStream,
        Directory,
        Bundle,
        VfxInfo,
        UAI,
        DataOrMachine,
        AudioConfig,
        Machine,
        Localization,
        MachineFile,
        Data,
        VFX,
        Data_Asset,
        Icon,
        Scene,
        Tree,
        Lang,
        Hotfix,
        Buffer,
        Diagram,
        RawVideo,
        SpriteAtlas,
        Animator,
    }

    internal class AssetTypeComparer : IEqualityComparer<AssetType> {
        public bool Equals(AssetType x, AssetType y) {
            return x == y;
        }

        public int GetHashCode(AssetType obj) {
            return (int) obj;
        }
    }
    
    public static class AssetTypeUtils {
        
        private static readonly Dictionary<Type, AssetType> s_types;
        static AssetTypeUtils() {
                var types = new Dictionary<Type, AssetType>();
                types.Add(typeof(GameObject), AssetType.Prefab);
                types.Add(typeof(Sprite), AssetType.Sprite);
                types.Add(typeof(AnimationClip), AssetType.Animation);
                types.Add(typeof(AudioClip),    AssetType.Audio);
                types.Add(typeof(Material),     AssetType.Material);
                types.Add(typeof(Shader),       AssetType.Shader);
                types.Add(typeof(Font),         AssetType.Font);
                types.Add(typeof(Mesh), AssetType.Fbx);
                types.Add(typeof(Texture), AssetType.Texture);
                // Reached only when T is exactly ScriptableObject, since GetType catches
                // subclasses earlier.
                types.Add(typeof(ScriptableObject), AssetType.UnityAsset); 
                s_types = types;
        }

        public static AssetType GetType<T>() where T : UnityEngine.Object {
            var type = typeof(T);
            // Subclass checks run before the table because IsSubclassOf is false for the type
            // itself. For example, Texture2D returns Texture here, Texture itself skips this test
            // and is found in s_types, and Component fits neither and throws.
            if (type.IsSubclassOf(typeof(ScriptableObject))) {
                return AssetType.UnityAsset;
            }

            if (type.IsSubclassOf(typeof(Texture))) {
                return AssetType.Texture;
            }

            AssetType ret;
            if (s_types.TryGetValue(type, out ret)) {
                return ret;
            }

            throw new ArgumentException("<T> " + type.Name + " is not supportable");
        }
    }
}
