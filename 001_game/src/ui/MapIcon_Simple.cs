/*
 * Creates a map icon that shows when its module is open, its entity is not dead or inactive, and
 * the host is within the style's range. The constructor takes a pooled prefab, parents it to the
 * container, labels it and starts it hidden until UpdateNow decides.
 */
using game.ai.entity;
using game.mono.data;
using game.physic;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    public class MapIcon_Simple : MapIconBase
    {
        private MapStyle _style;

        public MapIcon_Simple(string name, ISceneObject en, MapContainer_Dll con, MapStyle st, bool rt,int moduleId) : base(en, con, rt, moduleId)
        {
            _style = st;
            var go = GameObjectPool.Get(st.prefab, LifeMode.LongLife);
            transform = go.GetComponent<RectTransform>();
            // Passing false keeps the prefab's local layout values instead of its world position.
            transform.SetParent(con.transform,false);
            var trans = transform.GetComponentInChildren<TextBase>();
            if (trans)
            {
                trans.text = name;
            }
            
            // The icon starts hidden; UpdateNow decides when it appears.
            GameObjectUtils.SetActive(go, false);
        }

        public MapIcon_Simple(string name, ISceneObject en, MapContainer_Dll con, MapStyle st, bool rt) : this(name, en, con, st, rt, -1)
        {
        }

        private bool get_visible(IMovable host)
        {
            if (!moduleOpen)
                return false;
            // Only model entities are checked for the Dead and InActivate modes; other entities
            // skip straight to the range test.
            if (entity is IModelEntity model)
            {
                if (model.mode is ActionMode.Dead or ActionMode.InActivate)
                {
                    return false;
                }
            }
            
            var rg = _style.range;
            return rg.InRange(host.position, entity.position);
        }

        public override bool UpdateNow(double now, IModelEntity host)
        {
            // Stores the visibility in active as well as returning it.
            return active = get_visible(host);
        }
    }
}
