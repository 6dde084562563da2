/*
 * Applies a requested dissolve state to the materials and renderers under the bullet's
 * BulletRenderer, as an auxiliary ticker. Set only records the wanted state. Tick compares it with
 * the last applied state and pushes just the parts that changed. SetEntity with an IBullet must
 * therefore come before the first Tick.
 */
using UnityEngine;
using pure.utils.material;
using pure.stateMachine;
using System.Collections.Generic;

namespace game.ai.firefx
{

    public class BulletDissolver : IAuxInternalTick
    {
        struct shader_val
        {
            internal bool vis;
            internal float val;

            internal bool same(shader_val v)
            {
                return v.vis == vis && Mathf.Abs(v.val - val) < 0.00001f;
            }
        }

        private IBullet _bullet;
        private shader_val _set;
        private shader_val _current;
        private List<Material> _materials;
        private List<Renderer> _renderers;

        public void SetEntity(IEntity entity)
        {
            _bullet = entity as IBullet;
        }

        public void Enter()
        {
        }

        public void Tick(double now)
        {
            // _current starts as not visible with value 0, so Set(false, 0) never touches the
            // materials. Set(true, 0.3) enables the keyword and writes 0.3.
            if (_set.same(_current)) return;
            make_material();
            if (_materials != null)
            {
                if (_set.vis != _current.vis)
                {
                    _materials.EnableKey(ShaderProperty.KDissolveOn, _set.vis);
                    _current.vis = _set.vis;
                }

                // 溶解时间有一个默认值，如果数值没变化，就不需要变化
                if (Mathf.Abs(_set.val - _current.val) > 0.00001f)
                {
                    _renderers.SetFloat(ShaderProperty.DissolveThreshold, _set.val);
                    _current.val = _set.val;
                }
            }
        }

        private void make_material()
        {
            // The lists are built once. While the bullet has no BulletRenderer, nothing is cached
            // and each Tick tries again.
            if (_materials != null) return;
            var rdr = _bullet.GetAttach<BulletRenderer>();
            if (rdr == null) return;
            
            var obj = rdr.gameObject;
            _renderers = new List<Renderer>();
            obj.GetComponentsInChildren(_renderers);
            _materials = new List<Material>();
            foreach (var r in _renderers) _materials.AddRange(r.materials);
        }

        // key是指是否打开dissolve
        // val是溶解程度0~1
        public void Set(bool ok, float val)
        {
            _set = new shader_val
            {
                vis = ok,
                val = val
            };
        }

        public void Exit()
        {
        }
    }
}
