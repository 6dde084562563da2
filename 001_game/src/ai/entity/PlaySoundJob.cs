using System.Collections;
using pure.assetdb;
using pure.utils.debug;
using pure.utils.task;
using UnityEngine;

namespace game.ai.entity
{
    /// <summary>
    /// Plays an audio asset once from a new source under the entity's bone (the model root when
    /// the bone is not found); the source is destroyed when the clip ends.
    /// </summary>
    public struct PlaySoundJob
    {
        private const string SOURCE = "__SOUND_SOURCE__";

        public void Call(IModelEntity self, string part, string asset)
        {
            if (self == null || self.isDisposed) return;
            if (!AssetUtils.AddressToPath<AudioClip>(asset, out var path))
            {
                GlobalLogger.Error($"{self.name} sound not found: {asset}");
                return;
            }

            var bone = self.boneCollection.Select(part);
            var follow = bone ? bone.transform : self.GetAttach<IModelRenderer>()?.model?.transform;
            if (!follow) return;
            CoroutineTask.StartCoroutine(play(follow, path));
        }

        private static IEnumerator play(Transform follow, string path)
        {
            var req = AssetUtils.Load<AudioClip>(path);
            while (!req.isDone)
                yield return null;
            var clip = req.asset;
            // The model may be gone by the time the clip has loaded.
            if (!clip || !follow) yield break;
            var go = new GameObject(SOURCE);
            go.transform.SetParent(follow, false);
            var src = go.AddComponent<AudioSource>();
            src.clip = clip;
            src.Play();
            Object.Destroy(go, clip.length);
        }
    }
}
