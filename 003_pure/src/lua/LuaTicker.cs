/*
 * Drives the Lua GameTicker module every tick and lets C# code pause it for a scope. Start binds
 * GameTicker.updateNow; each Tick passes the local time to it, then reads back time and bias and
 * hands them to SystemTime.
 */
using System;
using UnityEngine;
using XLua;
using pure.ticker;
using pure.utils.debug;

namespace pure.lua
{
    class LuaTicker : ITicker
    {
        LuaFunction _updator;
        LuaEnv _env;
        float _prev;
        bool _pause;
        LuaTable _tb;

        internal void Start()
        {
            _env = LuaManager.luaState;
            if (!LuaManager.TryGet("GameTicker", out _tb))
                throw new Exception("GameTicker lost");

            if (!_tb.TryGet("updateNow", out _updator))
                throw new Exception("GameTicker.updateNow is not function");
        }

        public void Pause()
        {
            _pause = true;
        }

        public void Resume()
        {
            _pause = false;
        }

        public void Tick(double now)
        {
            if (!_pause)
            {
                _updator.Action(SystemTime.GetTime());
                var serverTime = _tb.Get<double>("time");
                var serverBias = _tb.Get<float>("bias");
                SystemTime.SetServerTime(serverTime, serverBias);
                tick_env();
            }
        }

        //强制的，因为gc不及时会有问题（可能会有泄漏）
        void tick_env()
        {
            var now = Time.unscaledTime;
            // Runs the environment's Tick at most once per 30 seconds of unscaled time; because
            // _prev starts at 0, the first run happens once unscaled time passes 30.
            if (now > _prev + 30f)
            {
                _env.Tick() ;
                _prev = now;
            }
        }

        public void Dispose()
        {
            if (_updator != null)
                _updator.Dispose();

            _updator = null;
            _tb = null;
        }
    }

    /// <summary>
    /// Pauses the active ticker on construction and resumes it on Dispose, so it is meant for a
    /// using block; with no ticker, it only logs an error.
    /// </summary>
    public class LuaTickerPause : IDisposable
    {
        LuaTicker _ticker;
        public LuaTickerPause()
        {
            _ticker = LuaManager.ticker;
            if (_ticker == null)
            {
                GlobalLogger.Error("fuck ticker is nil");
                return;
            }

            _ticker.Pause();
        }

        public void Dispose()
        {
            if (_ticker != null)
            {
                _ticker.Resume();
                _ticker = null;
            }
        }
    }
}
