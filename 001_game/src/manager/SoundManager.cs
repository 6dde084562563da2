/*
 * Plays a UI sound by address on the shared UI audio source, loading the clip in a coroutine, and
 * gives Lua conversions between prefab addresses and GUIDs.
 */
using System.Collections;
using pure.assetdb;
using pure.lua;
using pure.ui;
using pure.utils.mathTools;
using pure.utils.task;
using UnityEngine;
using XLua;

namespace game.manager
{
[LuaCallCSharp]
[LuaNameSpace]
public static class SoundManager
{
    [LuaNameSpace]
    public static void PlaySound(string snd)
    {
        var aud = UIManager.uiAudioSource;
        if (aud && aud.isActiveAndEnabled) {
            CoroutineTask.StartCoroutine(do_playsound(snd));
        }
    }

    /// <summary>
    /// Stops quietly when the address has no path, the asset is missing, or the source has become
    /// unusable. The clip loads asynchronously, is polled each frame, and then replaces whatever
    /// clip the source held before Play.
    /// </summary>
    static IEnumerator do_playsound(string snd) {

        if (!AssetUtils.AddressToPath<AudioClip>(snd, out var path)) {
            yield break;
        }

        if (!AssetUtils.Contains<AudioClip>(path)) {
            yield break;
        }
        
        var aud = UIManager.uiAudioSource;
        if (!aud || !aud.isActiveAndEnabled) {
            yield break;
        }
        
        var req = AssetUtils.Load<AudioClip>(path);
        while (!req.isDone) { yield return null; }
        var clip = req.asset;
        if (clip) {
            aud.clip = clip;
            aud.Play();
        }
    }
}
}

namespace game.lua {
/// <summary>
/// Both methods convert between a GameObject address and its HashCode GUID through AssetUtils.
/// </summary>
[LuaCallCSharp]
[LuaNameSpace]
public static class BridgeCallAsset
{
    
    [LuaNameSpace]
    public static HashCode PrefabPathToGuid(string file)
    {
        return AssetUtils.AddressToGUID<GameObject>( file );
    }


    [LuaNameSpace]
    public static string PrefabGuidToPath(HashCode code)
    {
        return AssetUtils.GUIDToPath<GameObject>( code );
    }
}
}
