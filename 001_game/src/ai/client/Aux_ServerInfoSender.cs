/*
 * Reports this entity's transform, animation changes and terrain layer through BridgeNotify while
 * the client leads its AI or the server lacks operate authority. Enter snapshots position,
 * orientation and layer as the last-sent baseline and hashes source into _source. Each Tick
 * compares current values against that baseline and sends only what changed. Set overwrites the
 * baseline without sending, while SuddenMove moves the entity and sends at once with mode 2.
 */
using game.ai.entity;
using game.lua;
using game.mono.data;
using pure.stateMachine;
using pure.ticker;
using pure.utils.mathTools;
using pure.utils.memory;
using System.Collections.Generic;
using UnityEngine;

namespace game.ai.client
{
    public class Aux_ServerInfoSender : IAuxInternalTick
    {
        public string source;

        private int _source;
        private IModelEntity _entity;
        private TerrainLayer _layer;
        private Vector3 _position;
        private float _orient;

        void IAuxiliary.SetEntity(IEntity entity)
        {
            this._entity = (IModelEntity)entity;
        }

        void IAuxiliary.Enter()
        {
            this._position = this._entity.position;
            this._orient = this._entity.orientation;
            this._layer = this._entity.terrain;
            // source must be set before Enter, because its hash tags every notification sent
            // afterwards.
            this._source = GUID.GetHashCode(source);
        }

        void IAuxiliary.Exit()
        {
        }

        void ITicker.Tick(double now)
        {
            if (_entity.aiLeader == AILeading.ByClient || _entity.operation.GetAuthority() != OperateAuthority.Server)
            {
                send_position();
                send_animation();
                send_terrain();
            }
        }

        public void Set(Vector3 p, float o)
        {
            this._position = p;
            this._orient = o;
        }

        public void SuddenMove(Vector3 p, float o)
        {
            this._position = p;
            this._orient = o;
            this._entity.MoveTo(p);
            this._entity.orientation = o;
            BridgeNotify.NotifyTransform(this._entity.id, this._source, this._position, this._orient,
                this._entity.operation.lockFrame,
                    2);
        }

        private void send_position()
        {
            bool drt = false;
            // The baseline updates only when a send happens, so slow drift accumulates: steps of
            // 0.05 send once the entity is more than 0.1 units (squared 0.01) from the last sent
            // point.
            if ((this._entity.position - this._position).sqrMagnitude > 0.01)
            {
                drt = true;
                this._position = this._entity.position;
            }

            if (Mathf.Abs(this._entity.orientation - this._orient) > 1)
            {
                this._orient = this._entity.orientation;
                drt = true;
            }

            // One notification carries both position and orientation when either changed, sent
            // with mode 0.
            if (drt)
            {
                BridgeNotify.NotifyTransform(this._entity.id, this._source, this._position, this._orient,
                    this._entity.operation.lockFrame, 0);
            }
        }

        /// <summary>
        /// Kept across ticks and passed the entity's main collection each tick. The list it fills
        /// holds the animation actions to send, and an empty list means nothing is sent.
        /// </summary>
        private AnimCollection.Collection _anims = new AnimCollection.Collection();

        private void send_animation()
        {
            AnimCollection.Collection collection = this._entity.animCollection.main;
            // The pooled list sits in a using block, so it is disposed on the early return as
            // well.
            using (RecycleListVO<Action_Animation> vo = new RecycleListVO<Action_Animation>())
            {
                List<Action_Animation> list = vo.list;
                this._anims.Update(collection, list);
                if (list.Count == 0)
                {
                    return;
                }

                long lockFrame = this._entity.operation.lockFrame;
                foreach (Action_Animation info in list)
                {
                    BridgeNotify.NotifyAnmiator(this._entity.id, this._source, info, lockFrame);
                }
            }
        }

        private void send_terrain()
        {
            // A layer notification is sent only on change, and the new layer becomes the baseline.
            if (this._layer != this._entity.terrain)
            {
                this._layer = this._entity.terrain;
                BridgeNotify.NotifyTerrainLayer(this._entity.id, this._source, (int)this._layer);
            }
        }
    }
}
