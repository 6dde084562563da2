/*
 * Keeps a screen-space name label attached to its entity. Enter registers the label as a
 * HudManager ticker, marks everything dirty and notifies decorators. Each Tick then runs the
 * subclass update and, while the entity should render, draws, shows, repositions and updates
 * decorators; otherwise it hides the label. The ILabelDeco list is read in insertion order for
 * overrides: the last decorator reporting a priority or layer wins, while the first reporting an
 * offset or a non-empty bone wins. The position is the anchor bone projected to canvas space,
 * raised above higher-priority sibling labels, then smoothed with SmoothDamp.
 */
using game.ui;
using pure.ticker;
using pure.utils.memory;
using pure.utils.task;
using pure.stateMachine;

namespace game.ai.entity;

using pure.stateMachine.core;
using System.Collections.Generic;
using UnityEngine;
using manager;

/// <summary>
/// 这是一个名牌块
/// </summary>
public abstract class LabelBase : UIRendererBase, IHud, IAuxGlobalTick
{
    /// <summary>
    /// Default anchor bone when no decorator names one, and the only bone that gets the automatic
    /// stacking offset.
    /// </summary>
    private static readonly int HUD = RoleBone.Hud;

    /// <summary>
    /// Dirty flags gathered by Invalidate between draws; draw_now clears them and
    /// remove_from_manager resets them to All.
    /// </summary>
    private InvalidateCache _invalidCache;
    /// <summary>
    /// Set by Exit; from then on every Tick runs teardown instead of updating.
    /// </summary>
    private bool _exit;
    /// <summary>
    /// Whether the label is currently shown; makes add_to_manager and remove_from_manager act once
    /// per transition.
    /// </summary>
    private bool _on;
    /// <summary>
    /// Set when shown so the next tween snaps to the target instead of smoothing from the old
    /// position.
    /// </summary>
    private bool _born;

    /// <summary>
    /// 运动平滑
    /// </summary>
    public float smooth = 0.06f;

    /// <summary>
    /// Insertion order decides which decorator's override wins.
    /// </summary>
    private IList<ILabelDeco> _decorates = new List<ILabelDeco>();


    /// <summary>
    /// SmoothDamp state in canvas coordinates; z stays 0 because targets come from a Vector2.
    /// </summary>
    private Vector3 _velocity;
    private Vector3 _position;

    /// <summary>
    /// 进入状态机
    /// </summary>
    protected abstract void OnEnter();

    /// <summary>
    /// 要求Entity常规标记
    /// </summary>
    /// <param name="now"></param>
    protected abstract void OnUpdate(double now);

    /// <summary>
    /// 提供渲染
    /// </summary>
    protected abstract void OnDraw();

    /// <summary>
    /// 退出逻辑(不能访问this.entity对象)
    /// </summary>
    protected abstract void OnExit();

    /// <summary>
    /// 模块子节点
    /// </summary>
    protected override Transform renderRoot => transform;

    /// <summary>
    /// Set by the subclass; remove_from_manager returns it to the pool and nulls it, so every use
    /// checks it first.
    /// </summary>
    public RectTransform transform { get; protected set; }

    /// <summary>
    /// HudManager会自动注入值 
    /// </summary>
    public IModelEntity entity { get; private set; }

    /// <summary>
    /// 人物才会渲染
    /// </summary>
    protected virtual bool shouldRender => entity is { isRendering: true };

    /// <summary>
    /// 默认的优先级
    /// </summary>
    public virtual int priority => 0;

    /// <summary>
    /// 默认的层数
    /// 0正常 作为前(近景)后(远景)层次区分
    /// </summary>
    public virtual int layer => 0;

    /// <summary>
    /// 排序距离 小遮挡大
    /// </summary>
    public float depth
    {
        get
        {
            var camera = SceneCenter.mainCamera;
            var root = entity.boneCollection.GetSlot(HUD);
            if (!camera) return float.MaxValue;
            // Viewport z is the distance along the camera's forward axis, and layer outweighs it;
            // e.g. layer 1 at z 30 gives 10030, past any layer-0 label nearer than 10030.
            return camera.WorldToViewportPoint(root.position).z + internal_layer() * 10000f;
        }
    }

    /// <summary>
    /// 设置所属实体
    /// </summary>
    void IAuxiliary.SetEntity(IEntity value)
    {
        // Throws if the entity is not an IModelEntity.
        entity = (IModelEntity)value;
    }

    /// <summary>
    /// 不需要自己设置,HudManager自动设置
    /// </summary>
    /// <param name="deco"></param>
    public void Add(ILabelDeco deco)
    {
        // No duplicate check; the same decorator added twice gets every hook twice.
        _decorates.Add(deco);
    }

    /// <summary>
    /// 查看附加数量
    /// </summary>
    /// <returns></returns>
    public int CountDeco()
    {
        return _decorates.Count;
    }

    /// <summary>
    /// UI高度
    /// </summary>
    /// <returns></returns>
    public int height
    {
        get
        {
            if (!transform) return 0;
            // Truncated to int; get_dynamic_offset stacks labels by this value.
            return (int)transform.rect.height;
        }
    }

    /// <summary>
    /// 删除所有附加效果
    /// </summary>
    public void ClearDeco()
    {
        _decorates.Clear();
    }

    /// <summary>
    /// 进入场景
    /// </summary>
    void IAuxiliary.Enter()
    {
        // Order: start ticking, mark all dirty so the first OnDraw sees a full invalidation, then
        // the subclass, then decorators.
        HudManager.AddTicker(this);
        Invalidate();
        OnEnter();
        foreach (var deco in _decorates) deco.OnEnter(this);
    }

    /// <summary>
    /// 每帧更新
    /// </summary>
    /// <param name="now"></param>
    void ITicker.Tick(double now)
    {
        if (_exit)
        {
            do_exit();
            return;
        }

        // Before SetEntity has run there is nothing to follow, so the frame is skipped.
        if (entity == null)
        {
            return;
        }

        // 下面可能modify entity.boneCollection等的特殊情况
        OnUpdate(now);
        if (shouldRender)
        {
            // Content is drawn before the label is parented and positioned, so a newly shown label
            // already holds current content.
            draw_now();
            add_to_manager();
            update_position();
            update_deco();
        }
        else
        {
            // Hiding also returns the transform to the pool, so the subclass must supply a new one
            // before the label can show again.
            remove_from_manager();
        }
    }

    private void do_exit()
    {
        // Teardown order: stop ticking, hide and pool, decorators, then the subclass.
        HudManager.RemoveTicker(this);
        remove_from_manager();
        foreach (var deco in _decorates) deco.OnExit(this);
        OnExit();
    }

    void IAuxiliary.Exit()
    {
        // Flag first, so any Tick still running afterwards also takes the exit path.
        _exit = true;
        do_exit();
    }

    private void add_to_manager()
    {
        if (_on) return;
        _on = true;
        // _on and _born are set even without a transform, so showing is skipped until the next
        // remove_from_manager.
        _born = true;
        if (!transform) return;

        HudManager.Show(this);

        // Already under the panel: no reparenting, activation or OnShow.
        if (transform.parent == HudManager.panel) return;
        transform.SetParent(HudManager.panel, false);
        GameObjectUtils.SetActive(transform.gameObject, true);
        foreach (var deco in _decorates) deco.OnShow(this);
    }

    private int internal_priority()
    {
        var lv = priority;

        foreach (var deco in _decorates)
        {
            // Last reporting decorator wins; base 0, decorators reporting 5 then 2, gives 2.
            if (deco.GetPriority(this, out var t)) lv = t;
        }

        return lv;
    }

    private int internal_layer()
    {
        var lv = layer;

        foreach (var deco in _decorates)
        {
            if (deco.GetLayer(this, out var t)) lv = t;
        }

        return lv;
    }

    private void remove_from_manager()
    {
        if (!_on) return;
        _on = false;
        if (!transform) return;

        // Hide only applies when the label was actually parented to the panel.
        if (transform.parent == HudManager.panel)
        {
            HudManager.Hide(this);
        }

        GameObjectPool.Back(transform.gameObject);
        transform = null;

        // The next transform starts empty, so everything must be redrawn into it.
        Invalidate(InvalidateType.All);
        foreach (var deco in _decorates) deco.OnHide(this);
    }

    private void update_deco()
    {
        foreach (var deco in _decorates) deco.OnUpdate(this);
    }

    private void update_position()
    {
        if (!transform) return;
        // Falls back to Camera.main when the scene camera is unset.
        var camera = SceneCenter.mainCamera ?? Camera.main;
        if (camera)
        {
            var bone = get_bone();

            var refer = entity.boneCollection.GetSlot(bone).position;
            HudManager.TranslateToCanvas(camera.WorldToScreenPoint(refer), out var anchor);

            // A decorator offset replaces automatic stacking; stacking applies only to the HUD
            // bone.
            if (get_offset(out var poff))
            {
                anchor += poff;
            }
            else if (bone == HUD) // 自动偏移
            {
                anchor.y += get_dynamic_offset();
            }

            anchor = tween(anchor);
            transform.anchoredPosition = anchor;
        }
    }

    private Vector2 tween(Vector2 anchor)
    {
        // Smoothing at or below 0.01 is treated as off, and the label snaps each frame.
        if (smooth <= 0.01f) return anchor;

        if (_born)
        {
            _position = anchor;
            _born = false;
            return anchor;
        }

        // smooth is roughly the time in seconds to reach the target.
        _position = Vector3.SmoothDamp(_position, anchor, ref _velocity, smooth);
        return _position;
    }

    private bool get_offset(out Vector2 o)
    {
        foreach (var deco in _decorates)
        {
            // First decorator that reports an offset wins.
            if (deco.GetOffset(this, out var vo))
            {
                o = vo;
                return true;
            }
        }

        o = default;
        return false;
    }

    /// <summary>
    /// UI可分成永久或显示时锚定
    /// </summary>
    /// <returns></returns>
    private int get_bone()
    {
        foreach (var deco in _decorates)
        {
            var bn = deco.AttachBone(this);

            if (!string.IsNullOrEmpty(bn))
            {
                // First non-empty bone name wins and is hashed into a bone id.
                return RoleBone.Hash(bn);
            }
        }

        return HUD;
    }

    /// <summary>
    /// 自动布局偏移
    /// </summary>
    /// <returns></returns>
    private float get_dynamic_offset()
    {
        // Sums the heights of sibling labels on the same entity with strictly higher priority and
        // no own offset; e.g. this at priority 1, siblings at 0 (20px) and 2 (30px) give 30.
        float h = 0;
        var pri = internal_priority();

        for (var i = 0; i < entity.countAttaches; i++)
        {
            if (entity.GetAttachAt(i) is not LabelBase ui) continue;
            if (ui.get_offset(out _)) continue; // UI自身控制
            var lv = ui.internal_priority();
            // Equal priority is skipped, which also excludes this label itself.
            if (pri >= lv) continue; // 最后绘制小的
            h += ui.height;
        }

        return h;
    }

    protected void Invalidate(InvalidateType property = InvalidateType.All)
    {
        _invalidCache.Add(property);
    }

    protected bool IsInvalidate(InvalidateType property)
    {
        return _invalidCache.Contains(property);
    }

    protected bool IsInvalidate(InvalidateType arg0, InvalidateType arg1)
    {
        return _invalidCache.Contains(arg0, arg1);
    }

    /// <summary>
    /// 立即刷新视图
    /// </summary>
    private void draw_now()
    {
        try
        {
            OnDraw();
        }
        finally
        {
            // Cleared in finally, so a throwing OnDraw still drops its flags.
            _invalidCache.Clear();
        }
    }
}
