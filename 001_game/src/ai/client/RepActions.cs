/*
 * Defines replicated action records: Lua-callable value structs, each holding an entity id and a
 * payload, whose Execute applies that payload to client-side entities. Most actions look up their
 * target in EntityManager, report a missing model entity through BridgeNotify and skip it; bullet
 * actions skip missing bullets silently. Several act only when the entity is
 * SceneCenter.followTarget. Others create an auxiliary on first use and update it on later calls,
 * or forward themselves to the entity's operation receiver.
 */
namespace game.ai.client
{
    using game.ai.auxliliary;
    using game.ai.entity;
    using game.ai.firefx;
    using game.ai.machine;
    using game.lua;
    using game.manager;
    using game.mono.data;
    using game.mono.fx;
    using game.scene;
    using game.ui;
    using pure.assetdb;
    using pure.lang;
    using pure.lua;
    using pure.stateMachine;
    using pure.stateMachine.core;
    using pure.ticker;
    using pure.utils.animation;
    using pure.utils.color;
    using pure.utils.debug;
    using pure.utils.mathTools;
    using pure.utils.material;
    using pure.utils.timeScale;
    using System.Collections.Generic;
    using UnityEngine;

    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_AIMode
    {
        public long id;
        public long frame;
        public double time;
        /// <summary>
        /// A missing entity is only logged as a warning here, not reported through BridgeNotify,
        /// and `mode` is cast straight to ActionMode.
        /// </summary>
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                GlobalLogger.Warn($"Entity {id} lost");
                return;
            }
            entity.mode = (ActionMode) mode;
        }
        public int mode;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_Animation
    {
        public long id;
        public double time;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            // Animator speed is applied unconditionally, ahead of the authority rules below.
            if (name == AnimatorType.AnimSpeed)
            {
                new AnimatorSpeedJob().Call(entity, value);
            }
            else
            {
                // A parameter applies when forced by mode 1, when the server holds authority, or
                // when this frame is the one recorded at unlock. With unlockFrame 120, frame 120
                // applies, while frame 119 under client authority with mode 0 is dropped.
                bool apply = (mode == 1) || (entity.operation.GetAuthority() == OperateAuthority.Server) || (entity.operation.unlockFrame == frame);
                // Weapon, mount and attack mode parameters override the rule above and are always
                // applied.
                if (((((name == AnimatorType.WeaponMode) || (name == AnimatorType.MountMode)) || (name == AnimatorType.AttackMode))))
                {
                    apply = true;
                }
                if (apply)
                {
                    AnimatorControllerParameterType type = (UnityEngine.AnimatorControllerParameterType)this.type;
                    new AnimatorSetJob().Call(entity, name, type, value);
                }
            }
        }


        public override string ToString()
        {
            string name = AnimatorType.GetName(this.name);
            return $"AA(n:[{name} | {this.name}],t:{this.type},v:{this.value},f:{this.frame}";
        }
        public int type;
        public int mode;
        public int name;
        public long frame;
        public float value;

        private enum UpdateMode
        {
            KForce = 1,
        }
    }

    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_AutoMode
    {
        public long id;

        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            // Only the followed entity takes the auto mode; any other entity is ignored even if it
            // is found.
            if (entity != null && entity == SceneCenter.followTarget)
            {
                entity.operation.autoMode = (AIAutoMode) mode;
                
            }
        }
        public int mode;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_BoneVisible
    {
        public long id;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            // Only a value of exactly 1 shows the bone; any other integer hides it.
            entity.shaderCollection.SetVisible(bone, visible == 1);
        }

        public int bone;
        public int visible;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_BuffControl
    {
        public long id;

        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            // Buff control is limited to the follow target; other hosts log an error and change
            // nothing.
            if (entity != SceneCenter.followTarget)
            {
                Debug.LogError($"Host[{id}] is not followTarget");
                return;
            }
            // The component is created on first use, so repeated actions only update the mode of
            // that one attachment.
            Aux_ServerBuffControl attach = entity.GetAttach<Aux_ServerBuffControl>();
            if (attach == null)
            {
                attach = new Aux_ServerBuffControl();
                entity.Attach<Aux_ServerBuffControl>(attach);
            }
            attach.mode = mode;
        }
        public int mode;

    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_BuffShow
    {
        public long id;

        public long buffId;

        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }

            // A nonzero frame adds a renderer; a zero frame removes every renderer carrying this
            // buffId.
            if (this.frame != 0L)
            {
                // If the prefab hash does not resolve to a path, nothing is attached.
                string str = AssetUtils.GUIDToPath<GameObject>(this.prefab);
                if (!string.IsNullOrEmpty(str))
                {
                    buff_server_renderer attach = new buff_server_renderer(str, this.duetime) { buffId = buffId, bone = bone };
                    entity.Attach<buff_server_renderer>(attach);
                }
            }
            else
            {
                // Walking indices downward keeps Detach(index) from shifting entries not yet
                // visited, so duplicate renderers for one buff are all removed.
                int index = entity.countAttaches;
                while (--index >= 0)
                {
                    buff_server_renderer renderer = (entity.GetAttachAt(index)) as buff_server_renderer;
                    if (((renderer != null)) && (renderer.buffId == this.buffId))
                    {
                        entity.Detach(index);
                    }
                }
            }
        }

        /// <summary>
        /// Buff renderer that follows a bone; its buffId is what the removal branch matches on.
        /// </summary>
        private class buff_server_renderer : AuxRendererBase, IAuxBuff, IAuxiliary
        {

            public buff_server_renderer(string prefab, double due) : base(prefab, due)
            {
            }

            public long buffId { get; internal set; }
            internal int bone;

            /// <summary>
            /// Only position follows the bone; rotation is left unchanged.
            /// </summary>
            protected override void UpdatePosition(Transform go, double now)
            {
                if (go)
                {
                    Transform transform = go.transform;
                    transform.position = this.entity.boneCollection.GetSlot(bone).position;
                }
            }

        }
        public long frame;
        public double duetime;
        public int bone;
        public HashCode prefab;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_BulletAdd
    {
        public long id;
        public long owner;
        public int index;
        public UnityEngine.Vector3 position;
        public UnityEngine.Vector3 rotate;
        public UnityEngine.Vector3 velocity;
        public void Execute()
        {
            // Bullets are only built on this client when bullet drawing is enabled or the owner is
            // the followed entity; otherwise the action does nothing.
            if ((BrigeAutoFight.GetDrawBullet() ||
                (SceneCenter.followTarget is IModelEntity entity && entity.id == owner)))
            {
                ClientBullet bullet = EntityManager.Find<ClientBullet>(id);
                // An existing bullet with this id is reused, so a repeated add only refreshes its
                // renderer and transform.
                if (bullet == null)
                {
                    bullet = new ClientBullet();
                    bullet.id = id;
                    bullet.owner = owner;
                    bullet.Start();
                    EntityManager.Add<ClientBullet>(bullet);
                }
                add_renderer(bullet);
                bullet.MoveTo(position);
                float dt = UnityEngine.Time.deltaTime;
                // The render position snaps to the reported position, while serverPos is
                // extrapolated by one frame: position (0,0,0), velocity (10,0,0) and deltaTime
                // 0.02 give (0.2,0,0).
                bullet.serverPos = this.position + this.velocity * dt;
                bullet.rotate = UnityEngine.Quaternion.Euler(this.rotate);
                // Rotate holds Euler degrees; the full rotation becomes a quaternion and
                // orientation keeps only the yaw.
                bullet.orientation = this.rotate.y;
            }
        }

        /// <summary>
        /// Keeps at most one renderer per index: an existing renderer with the same idx ends the
        /// call, and an unresolved prefab attaches nothing.
        /// </summary>
        private void add_renderer(IComplexEntity entity)
        {
            foreach(var r in entity.GetAttachs<BulletRenderer>())
            {
                if (r.idx == index) return;
            }
            string str = AssetUtils.GUIDToPath<GameObject>(this.prefab);
            if (!string.IsNullOrEmpty(str))
            {
                var buffer = new BulletRenderer(str);
                buffer.idx = this.index;
                entity.Attach<BulletRenderer>(buffer);
            }
        }

        public int bindscreen;
        public HashCode prefab;
    }
    [XLua.GCOptimize]
    [LuaNameSpace]
    [XLua.LuaCallCSharp]
    public struct Action_BulletBind
    {
        public long id;

        /// <summary>
        /// A bind counts as present only when its target is nonzero; Aux_ClientBulletBind relies on
        /// this to detach itself.
        /// </summary>
        public static implicit operator bool(Action_BulletBind exists)
        {
            return exists.target != 0L;
        }


        public int bone;
        public long target;
        public int orient;
        public Vector3 offset;
        public Vector3 rotate;

        public void Execute()
        {
            ClientBullet entity = EntityManager.Find<ClientBullet>(id);
            if (entity != null)
            {
                // The bind component is created once and then overwritten with each new action, so
                // the latest bind wins; the same copy is also stored on the bullet.
                Aux_ClientBulletBind bind = entity.GetAttach<Aux_ClientBulletBind>();
                if (bind == null)
                {
                    bind = entity.Attach<Aux_ClientBulletBind>(new Aux_ClientBulletBind());
                }
                bind.info = this;
                entity.binding = this;
            }
        }
    }
    [XLua.GCOptimize]
    [LuaNameSpace]
    [XLua.LuaCallCSharp]
    public struct Action_BulletLighten
    {
        public long id;

        public void Execute()
        {
            ClientBullet entity = EntityManager.Find<ClientBullet>(id);
            if (entity == null)
            {
                return;
            }
            // A zero sideA clears every render modifier on the bullet, not only the links this
            // action added.
            if (sideA == 0)
            {
                entity.modifiers.Clear();
            }
            else
            {
                var a = EntityManager.Find<IModelEntity>(sideA);
                var b = EntityManager.Find<IModelEntity>(sideB);
                if (a!= null && b != null)
                {
                    // Each nonzero action adds one more link without removing earlier ones; both
                    // entities must exist at the time of the call.
                    IBulletRenderModifier mod = new bullet_light_link() { vo = this, a = a, b = b };
                    entity.modifiers.Add(mod);
                }
            }
        }

        private class bullet_light_link : IBulletRenderModifier
        {
            internal Action_BulletLighten vo;
            internal IModelEntity a;
            internal IModelEntity b;

            /// <summary>
            /// Each call moves the bullet to bone A of the first entity and stretches the lightning
            /// end to bone B of the second, so the link tracks both entities.
            /// </summary>
            public void Modify(IBullet bullet, GameObject go)
            {
                bullet.MoveTo(this.a.boneCollection.GetSlot(this.vo.boneA).position);
                Lighten_Dll componentInChildren = go.GetComponentInChildren<Lighten_Dll>();
                if (componentInChildren)
                {
                    componentInChildren.endPos = this.b.boneCollection.GetSlot(this.vo.boneB).position;
                }
            }
        }

        public long frame;
        public double time;
        public long owner;

        public bool bind;
        public long sideA;
        public int boneA;
        public long sideB;
        public int boneB;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_BulletTransform
    {
        public long id;
        public int index;
        public UnityEngine.Vector3 position;
        public UnityEngine.Vector3 rotate;
        public int bindscreen;
        public void Execute()
        {
            ClientBullet entity = EntityManager.Find<ClientBullet>(id);
            if (entity != null)
            {
                // Unlike BulletAdd, only serverPos changes; the render position is not snapped
                // here.
                entity.serverPos = this.position;
                entity.rotate = UnityEngine.Quaternion.Euler(this.rotate);
                entity.orientation = this.rotate.y;
            }
        }
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_DeadFall
    {
        public long id;
        public UnityEngine.Vector3 position;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            // Forwarded to the entity's operation receiver; without a receiver the action is
            // dropped.
            entity.operation.receiver?.Recv(this);
        }
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_FireDone
    {
        public long id;
        public long uuid;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            // Clears the finished attack from the entity's attack collection by its uuid.
            entity.attackCollection.Remove(this.uuid);
        }

        public long frame;
        public double time;
        public int ret;
    }

    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_HitColor
    {
        public long id;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            entity.Attach<Aux_HitColor>(Aux_HitColor.Get());
        }

        public uint color;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_HitInfo
    {

        public void Execute()
        {
            IModelEntity entity = SceneCenter.followTarget as IModelEntity;
            // Acts only when the followed entity is the victim (sideB) and the hit is not
            // self-inflicted.
            if ((entity == null) || (this.sideA == this.sideB) || (this.sideB != entity.id))
            {
                return;
            }

            // Stamps the entity's current frame as the time of the last hit.
            entity.hitCollection.hitFrame = entity.time.frame;
            IModelEntity target = EntityManager.Find<IModelEntity>(sideA);
            // With fight-back enabled and a player attacker, the attacker becomes HostFocus unless
            // the current focus is already a player, so a player focus is never swapped for
            // another.
            if ((target != null) && (target.entityType == EntityType.Player) && (BrigeAutoFight.GetFightBack()))
            {
                IModelEntity current = entity.targets.Get(TargetType.HostFocus);
                if ((current == null) || (current.entityType != EntityType.Player))
                {
                    entity.targets.Set(TargetType.HostFocus, target);
                }
            }
        }
        public int frame;
        public double time;
        public long sideA;
        public int valueA;
        public long sideB;
        public int valueB;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_IOLock
    {
        public long id;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if ((entity != null) && (entity == SceneCenter.followTarget))
            {
                // The status number is taken as the authority; Server records lockFrame, and
                // anything else records the unlockFrame that Action_Animation compares frames
                // with.
                OperateAuthority authority = (OperateAuthority)this.status;
                entity.operation.mode = authority;
                if (authority == OperateAuthority.Server)
                {
                    entity.operation.lockFrame = this.frame;
                }
                else
                {
                    entity.operation.unlockFrame = this.frame;
                }
                // Mirrors the lock into the state machine so its states can see that a skill holds
                // control.
                entity.runtimeController.GetParam().SetBool(AIMachineParameter.IS_LOCK_BY_SKILL, entity.operation.mode == OperateAuthority.Server);
            }
        }

        public int status;
        public long frame;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_PhysicMode
    {
        public long id;
        public void Execute()
        {
          
        }

        public int mode;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_RemoveEntity
    {
        public long id;
        public void Execute()
        {
            IEntity entity = EntityManager.Find<IEntity>(id);
            // Static entities are never removed; others are only marked for later disposal.
            if ((entity != null) && (!(entity is StaticEntityBase)))
            {
                entity.MarkWillDispose();
            }
        }
        public long frame;
        public UnityEngine.Vector3 position;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_ShaderSlot
    {
        public long id;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            // The visibility key toggles the whole entity, visible when value is above 0.1,
            // instead of setting a shader property.
            if (this.property == ShaderProperty.KEY_VISIBLE)
            {
                entity.visible = value > 0.1;
            }
            else
            {
                // A result of -1 means the hash maps to no property, and the action is skipped.
                int propertyId = ShaderProperty.HashToProperty(this.property);
                if (propertyId != -1)
                {
                    new SetShaderPropertyFloatJob().Call(entity, propertyId, this.value);
                }
            }
        }

        public double time;
        public int body;
        public int type;
        public int property;
        public long frame;
        public float value;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_SpeakBubble
    {
        public long id;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            double now = entity.time.time;
            // Bubbles already past their due time are dropped; the rest show for the remaining
            // time, e.g. duetime 12.5 at now 10 gives 2.5 seconds.
            if (now >= duetime)
            {
                return;
            }
            string str = AssetUtils.GUIDToPath<GameObject>(this.prefab);
            if (!string.IsNullOrEmpty(str))
            {

                string word = XLang.GetWord(this.word);
                // Both a resolved prefab path and a non-empty localized word are needed before a
                // bubble is attached.
                if (!string.IsNullOrEmpty(word))
                {
                    var buffer = new SpeakBubble() { content = word, prefab = str, fontSize = this.font, color = ColorUtils.IntToColor(this.color), duration = (float)(duetime - now) };
                    entity.Attach<SpeakBubble>(buffer);
                }
            }
        }

        public int color;
        public int word;
        public int font;
        public HashCode prefab;
        public double duetime;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_SpeedMulti
    {
        public long id;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            // The speed multiplier applies only to the followed entity, through one component
            // created on first use.
            if (entity == SceneCenter.followTarget)
            {
                Aux_ServerSpeedMulti multi = entity.GetAttach<Aux_ServerSpeedMulti>();
                if (multi == null)
                {
                    multi = new Aux_ServerSpeedMulti();
                    entity.Attach<Aux_ServerSpeedMulti>(multi);
                }
                multi.speed = this.multi;
            }
        }
        public float multi;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_TerrainLayer
    {
        public long id;
        public void Execute()
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(id);
            if (entity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
           
            // The host entity keeps its own terrain layer; only other entities take the replicated
            // one.
            if (entity.isHost == false)
            {
                entity.terrain = (TerrainLayer)this.layer;
            }
        }
        public long layer;
    }
    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_TimeScale
    {
        public long id;

        public void Execute()
        {
            ClientBullet entity = EntityManager.Find<ClientBullet>(id);
            if (entity != null)
            {
                // The time scale applies to bullets only; c0 and c1 go straight into the
                // TimeScale.
                entity.timeScale = new TimeScale(this.c0, this.c1);
                entity.timeScaleType = (TimeScaleType)this.type;
            }
        }
        public long frame;
        public double time;
        public int type;
        public float c0;
        public float c1;
    }

    [XLua.GCOptimize]
    [XLua.LuaCallCSharp]
    [LuaNameSpace]
    public struct Action_Transform
    {
        public long id;
        public long frame;
        public UnityEngine.Vector3 position;
        public UnityEngine.Vector3 rotate;
        public int mode;
        public override string ToString()
        {
            return $"AT(id:{id}, frame:{frame}, pos:{position}, rot:{rotate})";
        }
        public void Execute()
        {
            IModelEntity enetity = EntityManager.Find<IModelEntity>(id);
            if (enetity == null)
            {
                BridgeNotify.ReportMissingEntity(id);
                return;
            }
            // Transforms are not applied here but handed to the operation receiver; without one
            // they are dropped.
            enetity.operation.receiver?.Recv(this);
        }
    }
}
