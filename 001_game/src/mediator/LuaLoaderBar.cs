/*
 * Progress bar whose display is handled by a Lua table cast to ILuaBar. The C# side keeps a list
 * of progress units, and each Update sums their values, feeds a speed tracker and passes current,
 * total and speed to Lua. Errors and phase changes are forwarded to Lua, with any exception logged
 * instead of thrown. Dispose tells Lua to clean up, then releases the interface.
 */
using System.Collections.Generic;
using pure.net;
using pure.utils;
using pure.utils.debug;
using pure.utils.memory;
using game.ui;
using pure.utils.task;
using UnityEngine;
using XLua;
using Object = UnityEngine.Object;

namespace game.mediator
{
    public class LuaLoaderBar : UIRendererBase, IProgressBar
    {
        private ILuaBar _lua;
        public LuaLoaderBar(GameObject go,LuaTable lua)
        {
            renderRoot = go.transform;
            // onInit runs immediately, so the Lua table must provide it, and it receives the bar
            // before any other call.
            _lua = lua.Cast<ILuaBar>();
            _lua.onInit(this);
        }

        public void Start(IProgressable unit)
        {

        }
        private readonly List<IProgressable> _units = new List<IProgressable>();

        public void Add(IProgressable unit)
        {
            // A unit already in the list is ignored, so it is counted only once.
            if (_units != null && !_units.Contains(unit))
                _units.Add(unit);
        }

        public void Remove(IProgressable unit)
        {
            if (_units != null) _units.Remove(unit);
        }

        public void Error(IProgressable unit)
        {
            try
            {
                _lua.onError(this, unit.description);
            }
            catch (System.Exception e)
            {
                GlobalLogger.Error(e);
            }
        }

        public void Error(string message)
        {
            try
            {
                _lua.onError(this, message);
            }
            catch (System.Exception e)
            {
                GlobalLogger.Error(e);
            }
        }

        readonly DownloadSpeed _speeder = new DownloadSpeed();

        public void Update()
        {
            // Units at 30 of 100 and 50 of 200 give 80 of 300. With no units, both values passed
            // on are 0.
            var totalValue = 0F;
            var currentValue = 0F;

            for (var i = 0; i < _units.Count; i++)
            {
                totalValue += _units[i].totalValue;
                currentValue += _units[i].currentValue;
            }

            _speeder.Update(currentValue, totalValue);
            // Unlike the other Lua calls, onUpdate is not wrapped in a try here.
            _lua.onUpdate(this, currentValue, totalValue, _speeder.speed);
        }

        public void SetPhase(int phase)
        {
            try
            {
                _lua.setPhase(this, phase);
            }
            catch (System.Exception e)
            {
                GlobalLogger.Error(e);
            }
        }

        public void Clear()
        {
            // Resets the speed tracker and units but keeps the Lua binding for reuse.
            _speeder.Clear();
            _units.Clear();
        }

        public void Dispose()
        {
            if (_lua != null)
            {
                // onDestroy runs before the Lua interface is disposed. Nulling _lua makes a second
                // Dispose skip the Lua calls.
                _lua.onDestroy(this);
                _lua.Dispose();
                _lua = null;
            }
            _units.Clear();
        }
        protected override Transform renderRoot { get; }

        public bool visible { get; set; }

        public override string ToString()
        {
            return "LuaLoaderBar " + GameObjectUtils.GetFullPath(renderRoot, null);
        }
    }
}
