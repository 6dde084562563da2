/*
 * Each tick pins a client bullet to a bone of the model entity named by `info`: it moves to the
 * bone's position, copies only the yaw when `orient` is 1, the full rotation when it is 2, and
 * nothing else for other values. If the target entity is not found, the bullet stays where it is
 * for that tick.
 */
namespace game.ai.client
{
    using game.ai.entity;
    using game.manager;
    using pure.stateMachine;
    using pure.ticker;

    public class Aux_ClientBulletBind : IAuxInternalTick, IAuxiliary, ITicker
    {
        private ClientBullet _bullet;

        public void SetEntity(IEntity entity)
        {
            this._bullet = entity as ClientBullet;
        }

        public void Enter()
        {
        }

        public void Exit()
        {
        }

        public void Tick(double now)
        {
            // A zero target makes `info` false through its implicit bool, so the component
            // detaches itself.
            if (!this.info)
            {
                this._bullet.Detach<Aux_ClientBulletBind>(this);
            }
            else
            {
                IModelEntity entity = EntityManager.Find<IModelEntity>(this.info.target);
                if (entity != null)
                {
                    BoneSlot slot = entity.boneCollection.GetSlot(this.info.bone);
                    this._bullet.MoveTo(slot.position);
                    UnityEngine.Quaternion rotate = slot.rotate;
                    if (info.orient == 1)
                    {
                        _bullet.orientation = rotate.eulerAngles.y;
                    }
                    else
                    if (info.orient == 2)
                    {
                        _bullet.rotate = rotate;
                    }
                }
            }
        }

        public Action_BulletBind info;
    }
}
