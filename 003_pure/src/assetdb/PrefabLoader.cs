/*
 * Resolves a prefab reference, given as an address string or a HashCode GUID, to a file path
 * through AssetUtils, then runs an AssetUtils load or read request as a coroutine and stores the
 * resulting GameObject in prefab. The resolving overload of fetch_asset writes the path into
 * _file, and internal_load or internal_reader reads it, so each Load or Read call resolves first
 * and loads second. The caller must step the returned IEnumerator to its end before checking
 * prefab or error. With warn on, failures to resolve or to load are logged.
 */
using System.Collections;
using JetBrains.Annotations;
using pure.utils.debug;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.assetdb
{
    public class PrefabLoader
    {
        /// <summary>
        /// When true, resolve and load failures go to GlobalLogger.Error; otherwise they pass
        /// silently and only error shows them.
        /// </summary>
        private readonly bool _warn;
        [CanBeNull] public GameObject prefab { get; private set; }

        /// <summary>
        /// True whenever prefab is null or destroyed, which covers the time before any load
        /// completes and a load that produced no asset.
        /// </summary>
        public bool error => !prefab;

        [PublicAPI] public PrefabLoader(bool warn)
        {
            _warn = warn;
            prefab = null;
        }

        public PrefabLoader() : this(false)
        {
        }

        /// <summary>
        /// Path written by the last fetch_asset call and read by internal_load or internal_reader,
        /// so one instance should run only one Load or Read at a time.
        /// </summary>
        private string _file;

        private bool fetch_asset([NotNull] string def)
        {
            return AssetUtils.AddressToPath<GameObject>(def, out _file);
        }

        private bool fetch_asset(HashCode def)
        {
            // A null or empty path from GUIDToPath counts as not found.
            _file = AssetUtils.GUIDToPath<GameObject>(def);
            return !string.IsNullOrEmpty(_file);
        }

        [NotNull]
        public IEnumerator Load([NotNull] string def, AssetLife life = AssetLife.SceneLife)
        {
            if (!fetch_asset(def))
            {
                if (_warn)
                {
                    GlobalLogger.Error(def + " is not prefab");
                }

                yield break;
            }

            // The inner coroutine is stepped once per frame rather than yielded, so the outer
            // enumerator ends in the same frame as internal_load.
            var e = internal_load(life);

            while (e.MoveNext())
            {
                yield return null;
            }
        }

        [NotNull]
        public IEnumerator Load(HashCode def, AssetLife life = AssetLife.SceneLife)
        {
            if (!fetch_asset(def))
            {
                if (_warn)
                {
                    GlobalLogger.Error($"{def} is not prefab");
                }

                yield break;
            }

            var e = internal_load(life);

            while (e.MoveNext())
            {
                yield return null;
            }
        }

        [NotNull]
        private IEnumerator internal_load(AssetLife life)
        {
            var loader = AssetUtils.Load<GameObject>(_file, life);

            while (!loader.isDone)
            {
                yield return null;
            }

            prefab = loader.asset;

            if (!prefab && _warn)
            {
                GlobalLogger.Error("prefab load error at " + _file);
            }
        }

        [NotNull]
        public IEnumerator Read([NotNull] string def, AssetLife life = AssetLife.SceneLife)
        {
            if (!fetch_asset(def))
            {
                if (_warn)
                {
                    GlobalLogger.Error(def + " is not prefab");
                }

                yield break;
            }

            var e = internal_reader(life);

            while (e.MoveNext())
            {
                yield return null;
            }
        }

        [NotNull]
        public IEnumerator Read(HashCode def, AssetLife life = AssetLife.SceneLife)
        {
            if (!fetch_asset(def))
            {
                if (_warn)
                {
                    GlobalLogger.Error($"{def} is not prefab");
                }

                yield break;
            }

            var e = internal_reader(life);

            while (e.MoveNext())
            {
                yield return null;
            }
        }

        [NotNull]
        private IEnumerator internal_reader(AssetLife life)
        {
            var reader = AssetUtils.Read<GameObject>(_file, life);
            while (!reader.isDone)
            {
                yield return null;
            }

            prefab = reader.asset;

            if (!prefab && _warn)
            {
                GlobalLogger.Error("prefab [" + _file + "] internal_reader fail");
            }
        }
    }
}
