/*
 * Adapts a Lua table to ILabelDeco. The constructor finds the named script, takes an instance from
 * its "new" function when one exists, and caches each optional callback. Every hook calls its
 * function with the instance, the label and the entity id, falling back to the bone/force fields
 * or a "not provided" false result. OnExit runs the destroy callback, then disposes the table and
 * the show, hide, update, init and destroy functions.
 */
using pure.lua;
using UnityEngine;
using XLua;

namespace game.ai.entity;

/// <summary>
/// 支持lua的数据
/// </summary>
public class LabelDeco_Lua : ILabelDeco
{
    /// <summary>
    /// Null when the script is not found; every function field then stays null, so hooks fall back
    /// to defaults.
    /// </summary>
    private LuaTable _lua;

    /// <summary>
    /// 附加到骨骼
    /// </summary>
    public string bone = string.Empty;

    /// <summary>
    /// 强制渲染Hud,否则考虑像素面积
    /// </summary>
    public bool force;

    readonly LuaFunction _onshow, _onhide, _destory, _init, _onupdate, _foceRender, _attachBone, _priority, _offset, _layer;

    public LabelDeco_Lua(string lua)
    {
        if (!LuaManager.TryGet(lua, out var lt))
        {
            _lua = null;
            return;
        }

        // With a "new" function each decorator gets its own table; otherwise the module table
        // itself is used.
        _lua = lt.TryGet("new", out LuaFunction f) ? f.Func<LuaTable>() : lt;

        // A missing key leaves the field null, meaning this hook uses its default.
        _lua.TryGet("onShow", out _onshow);
        _lua.TryGet("onHide", out _onhide);
        _lua.TryGet("onInit", out _init);
        _lua.TryGet("onDestory", out _destory);
        _lua.TryGet("onUpdate", out _onupdate);
        _lua.TryGet("forceRender", out _foceRender);
        _lua.TryGet("attachBone", out _attachBone);
        _lua.TryGet("getPriority", out _priority);
        _lua.TryGet("getLayer", out _layer);
        _lua.TryGet("offset", out _offset);
    }

    private void call_lua(LuaFunction call, LabelBase label)
    {
        if (call == null) return;
        // Arguments are the instance (self), the label and the entity id, so label.entity must be
        // set.
        call.Action(_lua, label, label.entity.id);
    }

    void ILabelDeco.OnEnter(LabelBase label)
    {
        call_lua(_init, label);
    }

    void ILabelDeco.OnShow(LabelBase label)
    {
        call_lua(_onshow, label);
    }

    void ILabelDeco.OnHide(LabelBase label)
    {
        call_lua(_onhide, label);
    }

    bool ILabelDeco.ForceRender(LabelBase label)
    {
        if (_foceRender != null)
        {
            return _foceRender.Func<LuaTable, LabelBase, long, bool>(_lua, label, label.entity.id);
        }

        return force;
    }

    public string AttachBone(LabelBase label)
    {
        if (_attachBone != null)
        {
            return _attachBone.Func<LuaTable, LabelBase, long, string>(_lua, label, label.entity.id);
        }

        return bone;
    }

    bool ILabelDeco.GetPriority(LabelBase label, out int lv)
    {
        if (null != _priority)
        {
            // Returning true makes this value override the label's priority.
            lv = _priority.Func<LuaTable, LabelBase, long, int>(_lua, label, label.entity.id);
            return true;
        }

        lv = 0;
        return false;
    }

    bool ILabelDeco.GetLayer(LabelBase label, out int lv)
    {
        if (null != _layer)
        {
            lv = _layer.Func<LuaTable, LabelBase, long, int>(_lua, label, label.entity.id);
            return true;
        }

        lv = 0;
        return false;
    }

    bool ILabelDeco.GetOffset(LabelBase label, out Vector2 lv)
    {
        if (null != _offset)
        {
            // A provided offset disables automatic stacking for this label.
            lv = _offset.Func<LuaTable, LabelBase, long, Vector2>(_lua, label, label.entity.id);
            return true;
        }

        lv = default;
        return false;
    }

    void ILabelDeco.OnUpdate(LabelBase label)
    {
        call_lua(_onupdate, label);
    }

    void ILabelDeco.OnExit(LabelBase label)
    {
        // Runs before disposal so the callback can still use its table.
        call_lua(_destory, label);

        _lua?.Dispose();
        _onshow?.Dispose();
        _onhide?.Dispose();
        _onupdate?.Dispose();
        _init?.Dispose();
        _destory?.Dispose();
    }
}
