/*
 * Shows floating combat text for a hit between two entities, driven from Lua. Fly resolves both
 * ids and, when both are live and the target allows it, hands a FlyTextUnit to an Aux_FlyText
 * attached to the target. Once Start registers a unit with the main-thread ticker, it steps one
 * coroutine per tick. That coroutine loads the style and content prefabs named in the Lua table
 * side by side, swaps in replacement prefabs for the follow target and its pets, fills in values
 * and parents the result under a FloatText layer. It then animates the text along curves around
 * the target and returns everything to the pools.
 */
using game.ai.entity;
using game.manager;
using game.mediator;
using game.physic;
using pure.assetdb;
using pure.lua;
using pure.stateMachine;
using pure.ticker;
using pure.utils.debug;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using pure.refactor;
using pure.ui;
using XLua;

namespace game.ui
{
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class FlyTextManager
    {
        /// <summary>
        /// Exposed to Lua and changed only through SetInterval.
        /// </summary>
        public static float interval { get; private set; } = 0.1f;
        
        [LuaNameSpace]
        public static void Fly(long sideA, long sideB, LuaTable tb)
        {
            var a = EntityManager.Find<IModelEntity>(sideA);
            var b = EntityManager.Find<IModelEntity>(sideB);
            do_fly(a, b, tb);
        }

        [LuaNameSpace]
        public static void SetInterval(float v)
        {
            interval = v;
        }

        private static bool ok_fly(IEntity e)
        {
            return e != null && !e.willDispose;
        }

        /// <summary>
        /// Both entities must exist and not be disposing, the table must be non-null and the
        /// target's data must allow blood fly; the target gets an Aux_FlyText on first use.
        /// </summary>
        private static void do_fly(IModelEntity a, IModelEntity b, LuaTable tb)
        {
            a = (a != null && ok_fly(a)) ? a : null;
            b = (b != null && ok_fly(b)) ? b : null;
            
            if(a != null && b != null && tb != null && b.data.showBloodFly)
            {
                var body = b.GetAttach<Aux_FlyText>();
                if (body == null)
                {
                    body = b.Attach(new Aux_FlyText());
                }
                body.Fly(new FlyTextUnit(a, b, tb));
            }
        }
    }

    /// <summary>
    /// load_unit looks this up on a loaded prefab: replacement is used when the target is the
    /// follow target, petHit when the target follows it, petAttack when the attacker does; empty
    /// fields keep the loaded prefab.
    /// </summary>
    public abstract class FlyTextReplacement_Dll : UIBehaviour
    {
        [PropertyDescriptor("主角替换")] public GameObject replacement;
        [PropertyDescriptor("宠物受击替换")] public GameObject petHit;
        [PropertyDescriptor("宠物攻击替换")] public GameObject petAttack;
    }
    
    public class FlyTextUnit : ITicker
    {
        private IModelEntity _sideA, _sideB;
        private IEnumerator _iter;
        private LuaTable _lua;
        /// <summary>
        /// Content units, taken from the pool; released back in load_process after the animation
        /// and set to null.
        /// </summary>
        private List<Unit> _units = ListPool<Unit>.Get();
        
        /// <summary>
        /// Cast from the Lua field valueType, so 0, 1 and 2 map to None, Int and String, and any
        /// other number throws in load.
        /// </summary>
        enum ValueType
        {
            None,
            Int,
            String,
        }
        /// <summary>
        /// A Style unit is the single container; Content units are loaded beside it and parented
        /// under it in put_value.
        /// </summary>
        enum UnitType
        {
            Style,
            Content,
        }
        class Unit
        {
            internal UnitType type;
            internal ValueType valueType;
            internal string skin;
            internal GameObject prefab;
            internal GameObject go;
            internal int intVal;
            internal string strVal;
            /// <summary>
            /// Loading coroutine; load_unit sets this to null when its load ends, which marks the
            /// unit done.
            /// </summary>
            internal IEnumerator process;
        }

        internal FlyTextUnit(IModelEntity a, IModelEntity b, LuaTable lua)
        {
            _sideA = a;
            _sideB = b;
            _lua = lua;
        }
        
        /// <summary>
        /// The Style unit after loading; its pooled object is the root that is parented to the
        /// layer and animated.
        /// </summary>
        private Unit _container;

        /// <summary>
        /// The animation coroutine is created here and stepped once per main-thread tick.
        /// </summary>
        internal void Start()
        {
            GameTicker.mainThreadTicker.Add(this);
            _iter = load_process();
        }

        void ITicker.Tick(double now)
        {
            // Once the coroutine ends, or was never set, the unit unregisters itself.
            if (_iter == null || !_iter.MoveNext())
            {
                _iter = null;
                GameTicker.mainThreadTicker.Remove(this);
            }
        }

        private bool _loadError;
        
        private IEnumerator load_process()
        {
            var cam = SceneCenter.mainCamera ?? Camera.main;
            // Nothing is shown if there is no camera or the target is off screen.
            if (!cam || !VectorMath.InCamera(cam, _sideB.position))
            {
                yield break;
            }
            var ly = get_layer();
            if (ly == null)
            {
                GlobalLogger.Error("no fly text layer");
                yield break;
            }
            // Loading runs inside this coroutine one step per tick, so each pending step costs a
            // frame.
            var e = load();
            while (e.MoveNext()) yield return null;
            
            if (_loadError)
            {
                yield break;
            }
            
            var text = put_value(ly);
            if (!text) yield break;
            var o = _container.go;
            // Start and end offsets come from the target's height and are turned by the
            // orientation of the vector from attacker to target; a NaN orientation is replaced by
            // a random angle in 0 to 360.
            text.CalcOffset(_sideB.height, out var op0, out var op1);
            var or = VectorMath.CalcOrientation(_sideB.position - _sideA.position);
            if (float.IsNaN(or))
            {
                or = 360 * (float)GameTicker.systemRandom.NextDouble();
            }
            op0 = VectorMath.Rotate(op0, or);
            op1 = VectorMath.Rotate(op1, or);
            var start = _sideB.position + op0;
            var end = _sideB.position + op1;
            var st = Time.time;
            // r is the elapsed fraction: with duration 0.8, 0.4 s in gives r 0.5. Each axis has
            // its own curve in corrdCurves, so x, y and z can ease differently between start and
            // end.
            var idv = 1.0f / text.duration;
            var cs = text.corrdCurves;
            while (true)
            {
                var now = Time.time;
                if (now - st > text.duration) break;
                var r = (now - st) * idv;

                //vector3
                var v3 = new Vector3();
                for (var i = 0; i < 3; i++)
                {
                    v3[i] = Mathf.Lerp(start[i], end[i], cs[i].Evaluate(r));
                }

                // If the point can't be mapped into the layer, the animation ends early and the
                // cleanup below still runs.
                if (!CanvasManager.TryWorldToUI(v3, cam, ly, out var p))
                {
                    break;
                }

                text.rectTransform.anchoredPosition = p;
                var t3 = text.scaleCurve.Evaluate(r);
                text.rectTransform.localScale = Vector3.one * t3;
                var al = text.alphaCurve.Evaluate(r);
                text.SetAlpha(al);
                yield return null;
            }
            
            // Content objects, then the container, go back to the pool; the Lua table is disposed
            // here.
            for (var i = 0; i < _units.Count; i++)
            {
                var unit = _units[i];
                GameObjectPool.Back(unit.go);
            }
            
            GameObjectPool.Back(o);
            ListPool<FlyTextUnit.Unit>.Release(_units);
            _units = null;
            _lua.Dispose();
        }
        
        private IEnumerator load()
        {
            // The list is recycled when the using block ends, so the units are copied into
            // _container and _units before that.
            using (var lt = new RecycleListVO<Unit>())
            {
                var list = lt.list;
                var style = _lua.Get<string>("style");
                // The first unit is always the style container; an empty or missing style falls
                // back to a fixed default name.
                style = string.IsNullOrEmpty(style) ? "BloodTextStyle_0" : style;
                list.Add(new Unit {
                    type = UnitType.Style,
                    skin = style,
                });

                var contents = _lua.Get<object[]>("list");
                if (contents == null)
                {
                    _loadError = true;
                    GlobalLogger.Error("no list");
                    yield break;
                }
                for (var i = 0; i < contents.Length; i++)
                {
                    // Entries that aren't Lua tables are skipped, but a table without a style
                    // aborts the whole load.
                    if (!(contents[i] is LuaTable tb))
                    {
                        continue;
                    }
                    var unit = new Unit {
                        skin = tb.Get<string>("style"),
                        type = UnitType.Content,
                    };
                    if (string.IsNullOrEmpty(unit.skin))
                    {
                        _loadError = true;
                        GlobalLogger.Error($"contents[{i}].style lost");
                        yield break;
                    }
                    unit.valueType = (ValueType) tb.Get<int>("valueType");
                    switch (unit.valueType)
                    {
                        case ValueType.None:
                            break;
                        case ValueType.Int:
                            unit.intVal = tb.Get<int>("value");
                            break;
                        case ValueType.String:
                            unit.strVal = tb.Get<string>("value");
                            break;
                        default:
                            throw new System.ArgumentOutOfRangeException();
                    }
                    // An Int value of 0 adds no unit.
                    if(unit.valueType != ValueType.Int || unit.intVal != 0) 
                        list.Add(unit);
                }
                
                for (var i = 0;i < list.Count;i++)
                {
                    var unit = list[i];
                    // All prefab loads start together and are stepped side by side below.
                    unit.process = load_unit(unit);
                }
                
                // Each pass steps every unit. A unit whose MoveNext returns false has already
                // cleared its process, so it gets its pooled object once and then counts as
                // finished; a finished unit with no prefab aborts the load.
                while (true)
                {
                    var finished = true;
                    for (var i = 0; i < list.Count; i++)
                    {
                        var unit = list[i];
                        if (unit.process != null && !unit.process.MoveNext())
                        {
                            if (!unit.prefab)
                            {
                                GlobalLogger.Error($"{i} {unit.skin} lost");
                                _loadError = true;
                                yield break;
                            }
                            unit.go = GameObjectPool.Get(unit.prefab, LifeMode.SceneLife);
                        }
                        if (unit.process != null)
                        {
                            finished = false;
                        }
                    }

                    if (finished)
                    {
                        break;
                    }
                    yield return null;
                }

                for (var i = 0;i < list.Count;i++)
                {
                    var unit = list[i];
                    if (unit.type == UnitType.Style)
                    {
                        _container = unit;
                    }
                    else
                    {
                        _units.Add(unit);
                    }
                }
            }
        }

        
        private static bool is_my_pet(IModelEntity x)
        {
            if (x == null) return false;
            var e = SceneCenter.followTarget as IModelEntity;
            if (e == null) return false;
            // True when x's Follow target slot holds the follow target's id.
            return x.targets.GetSlot(TargetType.Follow).id == e.id;
        }

        private static bool is_pet(IModelEntity x)
        {
            if (x == null) return false;
            // Requires both the Npc entity flag and the Pet npc flag.
            if ((x.entityType & EntityType.Npc) == 0) return false;
            if ((x.npcType & NpcType.Pet) == 0) return false;
            return true;
        }

        private static bool is_host(IEntity x)
        {
            return SceneCenter.followTarget == x;
        }

        private IEnumerator load_unit(Unit unit)
        {
            var loader = new PrefabLoader();
            var e = loader.Load(unit.skin, AssetLife.SceneLife);
            while (e.MoveNext()) yield return null;
            unit.process = null;
            var p = loader.prefab;
            // A failed load leaves prefab null, which the polling loop in load reports as an
            // error.
            if (!p) yield break;

            // Checked in order, so a target that is the follow target never uses pet prefabs, and
            // petAttack applies only when the target is neither.
            if (is_host(_sideB))
            {
                //单机伙伴扣HP特写
                var rpl = p.GetComponent<FlyTextReplacement_Dll>();
                if (rpl && rpl.replacement)
                {
                    p = rpl.replacement;
                }
            }
            else if (is_my_pet(_sideB))
            {
                //可出战宠物
                var rpl = p.GetComponent<FlyTextReplacement_Dll>();
                if (rpl && rpl.petHit)
                {
                    p = rpl.petHit;
                }
            }
            else if (is_my_pet(_sideA))
            {
                var rpl = p.GetComponent<FlyTextReplacement_Dll>();
                if (rpl && rpl.petAttack)
                {
                    p = rpl.petAttack;
                }
            }

            unit.prefab = p;
        }

        private PBloodText_Dll put_value(Layer ly)
        {
            //根据类型替换外观
            var root = _container.go;
            // The container must carry a PBloodText_Dll, which supplies the offsets, duration and
            // curves for the animation.
            var text = root.GetComponentInChildren<PBloodText_Dll>();
            if (!text)
            {
                GlobalLogger.Error($"{root} has no BloodText");
                return null;
            }

            var rt = root.transform;
            // false keeps local values, so the root takes the layer's space instead of holding its
            // world position.
            rt.SetParent(ly.rect, false);
            
            for (var i = 0; i < _units.Count; i++)
            {
                var unit = _units[i];
                switch (unit.valueType)
                {
                    case ValueType.Int:
                        // Objects without an IValueField of the matching type are still shown,
                        // just without a value.
                        unit.go.GetComponent<IValueField<int>>()?.SetValue(unit.intVal);
                        break;
                    case ValueType.String:
                        unit.go.GetComponent<IValueField<string>>()?.SetValue(unit.strVal);
                        break;
                    default: throw new System.ArgumentOutOfRangeException();
                    case ValueType.None:
                        break;
                }
                unit.go.transform.SetParent(rt, false);
                GameObjectUtils.SetActive(unit.go, true);
            }
            // The root is activated only after all children are filled and parented.
            GameObjectUtils.SetActive(root, true);
            
            return text;
        }

        private static Layer get_layer()
        {
            // Uses the scene group's FloatText layer, else the debug UI layer; null only if both
            // are missing.
            var ly = CanvasManager.sceneGroup?.GetLayerByName("FloatText");
            return ly ?? CanvasManager.debugUILayer;
        }
    }
}
