/*
 * Installs the global AssetDB. The current copy is chosen over the stream copy only when hot
 * loading is supported, the current version is newer and that copy reads successfully.
 */
using System;
using System.Collections;
using UnityEngine;

namespace pure.assetdb
{
    internal class AppAot_InitAssetDB : AppAotTask
    {
        internal override IEnumerator Start()
        {
            var e = BreakStep.Pause("first load db");
            while (e.MoveNext())
                yield return null;


            if (AssetDB.instance != null)
                throw new Exception("AssetDB already exist , it should not happed");


            var streamV = new VersionData();
            var currentV = new VersionData();
            streamV.ReadStream();
            currentV.ReadCurrent();
            AssetDB dd;
            
            if (AssetUtils.isHotloadSupported && currentV > streamV && AssetDBReader.ReadCurrent(out dd))
            {
                AssetDB.SetInstance(dd);
                yield break;
            }

            if (AssetDBReader.ReadStream(out dd))
            {
                AssetDB.SetInstance(dd);
                yield break;
            }

            // If neither copy can be read, the coroutine never finishes, which halts the whole
            // startup chain at this step.
            Debug.LogError("init asset db fail");
            while (true)
                yield return null;
        }
    }
}
