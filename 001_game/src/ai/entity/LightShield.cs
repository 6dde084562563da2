/*
 * Places a flat shield segment in front of a host entity. Every Tick recomputes its centre from
 * the host's position, its orientation plus a fixed angle, and a distance; the Lua table supplies
 * angle, distance and width. Then the base entity ticks. Only when the centre moves are the end
 * points rebuilt and the shield re-inserted into the scene AOI. The shield cannot move itself,
 * records who broke it and with which attack, and leaves its AOI block on dispose.
 */
using game.ai.machine.vo;
using XLua;

namespace game.ai.entity;

using physic;
using manager;
using pure.physic;
using pure.ticker;
using pure.utils.mathTools;
using pure.stateMachine.core;
using UnityEngine;

/// <summary>
/// 光盾模块化
/// </summary>
public sealed class LightShield : ComplexEntity, ILightShield
{
    public int hit { get; set; }

    public float width { get; }
    public float angle { get; }

    public float distance { get; }

    public Vector3 position { get; private set; }
    public Vector3 localPosition => position;
    public float radius { get; set; }

    public float height { get; set; }
    public float speed { get; set; }
    public IAoiBlock aoiblock { get; set; }
    public IAoi aoi => SceneCenter.aoi;
    public IPhysicScene navScene => host?.navScene;

    public PhysicStatus physicStatus { get; set; }
    public Movement movement { get; set; }
    public Vector3 velocity { get; set; }
    public Vector3 preferVelocity { get; set; }
    public float maxSpeed { get; set; }
    public int triangle { get; set; }
    public short navLayer { get; set; }
    public RvoData rvo { get; set; }

    public float orientation { get; private set; }
    public Vector3 pointA { get; private set; }
    public Vector3 pointB { get; private set; }

    public mono.data.ActionMode mode { get; set; }

    public IModelEntity host { get; set; }

    public AnimCollection animCollection { get; }

    private IModelEntity _broker;
    private IAttackSource _attackSrc;

    public LightShield(LuaTable tb)
    {
        animCollection = new();
        width = tb.Get<float>("width");
        distance = tb.Get<float>("distance");
        angle = tb.Get<float>("angle");
        // The collision radius spans half the shield's width.
        radius = width * 0.5f;
    }

    public override void Initialize()
    {
    }

    private void calc_position()
    {
        // Without a host the previous position is kept.
        if (host == null) return;
        orientation = host.orientation + angle;
        var middle = VectorMath.Rotate(Vector3.forward, orientation);
        var newpos = host.position + middle * distance;
        // Unchanged position skips the rebuild and the AOI reinsert.
        if (newpos != position)
        {
            position = newpos;
            Vector3 v;
            // (-z, 0, x) is perpendicular to the facing in the XZ plane; facing (0,0,1) and width
            // 2 put pointA at position+(1,0,0) and pointB at position-(1,0,0).
            v = new(-middle.z, 0, middle.x);
            pointA = position - v.normalized * width * 0.5f;
            pointB = position + v.normalized * width * 0.5f;
            aoi?.Insert(this);
        }
    }

    public override void Tick(double now)
    {
        calc_position();
        base.Tick(now);
    }

    public float DistanceTo(IMovable tgt)
    {
        return (tgt.position - position).magnitude;
    }

    public void MoveTo(Vector3 coords)
    {
        pure.utils.debug.GlobalLogger.Error("shield move is not available");
    }

    public ShapeShield GetShape()
    {
        // Uses the host position with distance and orientation, not the computed centre.
        return new() { position = host.position, orient = orientation, width = width, distance = distance };
    }

    private void do_dispose()
    {
        aoiblock?.Remove(this);
    }

    public void SetBroken(IModelEntity broker, IAttackSource src)
    {
        _broker = broker;
        _attackSrc = src;
    }

    public bool GetBroken(out IModelEntity broker, out IAttackSource src)
    {
        broker = _broker;
        src = _attackSrc;
        // Counts as broken only once a breaker is set.
        return broker != null;
    }

    protected override void DoDispose(bool disposing)
    {
        do_dispose();
        base.DoDispose(disposing);
    }
}
