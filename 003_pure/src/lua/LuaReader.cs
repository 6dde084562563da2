/*
 * Reads Lua script sources into LuaBufferCollection. In game mode the reader loads a meta asset;
 * otherwise it reads files on a worker thread. Start picks the reader and finishes when that
 * reader's coroutine does, and progress forwards to the chosen reader, so it is only valid after
 * Start.
 */
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using pure.assetdb;
using pure.utils.task;
using pure.database;
using pure.utils.debug;

namespace pure.lua
{
    class LuaReader
    {
        ILuaReader _reader;

        public float progress => _reader.progress;

        static ILuaReader get_reader()
        {
            if (AssetUtils.isGameMode)
                return new LuaReader_Game();

            return new LuaReader_Editor();
        }

        public IEnumerator Start()
        {
            _reader = get_reader();

            IEnumerator e = _reader.ReadFile();
            while (e.MoveNext())
                yield return null;
        }


        class LuaReader_Editor : ILuaReader
        {
            public float progress { get; private set; }
            int _threadStatus;
            IEnumerator ILuaReader.ReadFile()
            {
                ThreadSystem.Run(read_files);
                // Polls once per frame until the worker increments the flag; GlobalLogger.Release
                // is called on every wait.
                while (_threadStatus < 1)
                {
                    GlobalLogger.Release();
                    yield return null;
                }
            }

            void read_files()
            {
                LuaBufferCollection.ReadBuiltin();
                progress = 0.5f;
                LuaBufferCollection.ReadRuntime();
                progress = 1f;
                // Interlocked makes the completion flag visible to the polling coroutine on the
                // main thread.
                Interlocked.Increment(ref _threadStatus);
            }
        }

        class LuaReader_Game : ILuaReader
        {
            public float progress => 0;
            IEnumerator ILuaReader.ReadFile()
            {
                yield return null;

                var db = AssetDB.instance;
                // The meta asset is found by its file suffix; without it nothing can be loaded, so
                // the reader throws.
                var meta = db.Sheet(AssetType.Lua).SelectOne<Asset_Lua>(o => o.file.EndsWith(Asset_Lua.metaFile));
                if (meta == null)
                    throw new Exception("meta.b lost");

                IEnumerator e = assetdb.BreakStep.Pause("Before AssetLua.read");
                while (e.MoveNext())
                    yield return null;

                if (!meta.available)
                {
                    // Web reads load asynchronously through a coroutine, while other modes read
                    // synchronously; meta that is already available is not reloaded.
                    if (AssetDB.readMode == AssetReadMode.WebHttp)
                    {
                        e = meta.Load();
                        while (e.MoveNext())
                            yield return null;
                    }
                    else
                        meta.Read();
                }
                e = assetdb.BreakStep.Pause("After AssetLua.read");
                while (e.MoveNext())
                    yield return null;

                LuaBufferCollection.SetMeta(meta);
            }
        }
    }
}
