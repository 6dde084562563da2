/*
 * Keeps one icon per scene object on a UI map and repositions the icons every tick around the
 * followed entity. While enabled it mirrors MapManager: existing entities get icons on enable, and
 * later Add, Remove and Clear events update the icon dictionary. Disabling exits every icon. Each
 * tick maps world positions through the map control and subtracts the scroll offset. It then
 * either keeps icons within the map's round or rectangular edge or places them freely, and finally
 * converts the result to anchored positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using game.ai.entity;
using game.manager;
using pure.ticker;
using pure.ui;
using pure.utils.debug;
using pure.utils.mathTools;
using game.physic;

namespace game.ui
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class MapContainer_Dll : UIBehaviour,IMapControl,ITicker
    {
        [SerializeField]
        private MapSymbol[] _defineSymbols=new MapSymbol[0];
        
        [SerializeField]
        private MapControl_Dll _control;
        private RectTransform _rectTransform;
        [SerializeField]
        private RectTransform _container;
        
        /// <summary>
        /// Maps each scene object to its icon; Enter is called when an icon is stored and Exit when
        /// it is dropped.
        /// </summary>
        private Dictionary<ISceneObject, IMapIcon> _renderers=new Dictionary<ISceneObject, IMapIcon>();

        public RectTransform container => _container;

        public MapSize sizeType => _control ? _control.sizeType : MapSize.Big;
        
        protected ImageShape shape => _control ? _control.shape : ImageShape.Round;

        public RectTransform rectTransform => _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());

        Vector2 IMapControl.offset { set => _offset = value; }

        /// <summary>
        /// Degrees subtracted from an entity's orientation when its icon is rotated.
        /// </summary>
        public float cameraRotate { set => _camRotate = value; }

        /// <summary>
        /// When true, icons are limited to the map edge and measured from the pivot; when false,
        /// only the offset and anchor shifts apply.
        /// </summary>
        public bool camFollow = true;
        private Vector2 _offset;
        private float _camRotate;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!_control)
            {
                // Falls back to the nearest MapControl_Dll in the parents when none was assigned.
                _control = GetComponentInParent<MapControl_Dll>();
            }
            foreach (var en in MapManager.entityList)
            {
                add_item(en);
            }
            MapManager.AddListener(on_entity_change);
        }

        private void on_entity_change(ISceneObject en, int act)
        {
            switch ((MapManager.Action) act)
            {
                case MapManager.Action.Add:
                {
                    add_item(en);
                    break;
                }
                case MapManager.Action.Remove:
                {
                    remove_item(en);
                    break;
                }
                case MapManager.Action.Clear:
                {
                    clear_items();
                    break;
                }
            }
        }
        
        
        
        private void add_item(ISceneObject en)
        {
            if (!_renderers.ContainsKey(en))
            {
                // An entity's own generator takes precedence over the symbol table; a null icon is
                // not stored, so a later Add event can try again.
                var renderer = en.mapGenerator!=null
                    ? en.mapGenerator.Create(this,en)
                    : create_default_item(en);
                if (renderer!= null)
                {
                    _renderers.Add(en,renderer);
                    renderer.Enter();
                }
            }
        }
        
        private void remove_item(ISceneObject en)
        {
            if (_renderers.TryGetValue(en, out var r))
            {
                r.Exit();
                _renderers.Remove(en);
            }
        }
        
        private void clear_items()
        {
            foreach (var r in _renderers.Values)
            {
                r.Exit();
            }
            _renderers.Clear();
        }

        private IMapIcon create_default_item(ISceneObject en)
        {
            if (tryget(en.entityType,out var symbol))
            {
                return symbol.Create(this,en);
            }
            return null;
        }

        void ITicker.Tick(double now)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            // Icons are only moved while the follow target is a model entity.
            if (!(SceneCenter.followTarget is IModelEntity follow))
            {
                return;
            }

            var r = rectTransform.rect;
            var size = r.size;
            var pivot = rectTransform.pivot;
            // Places the rect so the pivot is the origin. With size 200x100 and pivot (0.5,0.5) it
            // spans (-100,-50) to (100,50), and rad is 50.
            r.position = -Vector2.Scale(size, pivot);
            var rc = r.center;
            var rad = Mathf.Min(size.x, size.y) * 0.5f;
            foreach (var re in _renderers)
            {
                var en = re.Key;
                var rr = re.Value;
                // An icon whose UpdateNow returns false keeps its last position and rotation for
                // this tick.
                if (!rr.UpdateNow(now,follow))
                {
                    continue;
                }
                if (rr.rotatable && en is IRotatable rope)
                {
                    // Example: an orientation of 30 and a camera rotation of 10 give a z angle of
                    // 140.
                    rr.rectTransform.eulerAngles = new Vector3(0, 0,
                        180 - rope.orientation - _camRotate); 
                }

                if (_control.TryWorld2Map(en.position, out var pos))
                {
                    if (camFollow)
                    {
                        pos -= _offset;
                        switch (shape)
                        {
                            case ImageShape.Round:
                                // Round maps clamp icons to a circle of radius rad around the
                                // pivot: with rad 50, (80,0) becomes (50,0).
                                pos=Vector2.ClampMagnitude(pos, rad);
                                break;
                            default:
                                // Other shapes use the point that RectMath2F.Interset returns for
                                // r, rc and pos when it reports one; otherwise pos is unchanged.
                                if (RectMath2F.Interset(r, rc, pos, out var v))
                                {
                                    pos = v;
                                } 
                                break;
                        }
                        
                        var anchorMin = rr.rectTransform.anchorMin;
                        // Converts the pivot-relative point to an offset from anchorMin. Size
                        // 200x100, pivot (0.5,0.5) and anchorMin (0,0) give (100,50), so (30,-20)
                        // becomes (130,30).
                        var ofs = Vector2.Scale(size, pivot - anchorMin);
                        pos += ofs;
                        rr.rectTransform.anchoredPosition = pos;
                    }
                    else
                    {
                        pos -= _offset;
                        var anchorMin = rr.rectTransform.anchorMin;
                        // Without following, anchorMin scaled by the size is subtracted instead:
                        // anchorMin (0.5,0.5) on 200x100 removes (100,50).
                        var ofs = Vector2.Scale(size, anchorMin);
                        pos -= ofs;
                        rr.rectTransform.anchoredPosition = pos;
                    }
                }
            }
        }

        private bool tryget(EntityType t,out MapSymbol symbol)
        {
            for (var i = 0; i < _defineSymbols.Length; i++)
            {
                var s = _defineSymbols[i];
                // The first symbol sharing any flag bit with the entity type wins, so array order
                // decides overlaps.
                if ((s.type & t) != 0)
                {
                    symbol = s;
                    return true;
                }
            }

            symbol = null;
            return false;
        }

        void IMapControl.OnSceneChange()
        {
            
        }

        protected override void OnDisable()
        {
            // Icons are rebuilt from entityList on the next enable, so all of them are exited
            // here.
            MapManager.RemoveListener(on_entity_change);
            clear_items();
            base.OnDisable();
        }
    }

   
}
