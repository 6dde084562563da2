/*
 * Map icons for NPC entities, with a movie clip overlay showing the entity's mission symbol as a
 * frame. Create accepts only model entities whose data is Aux_Npc and picks the first style with a
 * prefab matching the map size. Each icon takes a pooled prefab instance and sorts its PImage_Dll
 * children: the one named movie becomes the overlay, any other becomes the base image. The icon
 * starts hidden. UpdateNow then recomputes visibility, shows the base image only when the module
 * is open, and switches the movie frame whenever the symbol changes.
 */
using game.ai.entity;
using game.physic;
using pure.ui;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    public abstract class MapIconGen_Dll_Movie : MapIconGenBase
    {
        public MapStyle[] styles = new MapStyle[0];

        private class MapIcon : MapIconBase
        {
            private MapStyle _style;
            private readonly PMovieClip_Dll _movie;
            private readonly PImage_Dll _movieImage;
            private readonly PImage_Dll _baseImage;
            /// <summary>
            /// Last mission symbol applied, starting at -1. A first symbol of 2 sets frame 2 and
            /// shows the overlay. A first symbol of -1 changes nothing, because the overlay was
            /// already disabled in the constructor.
            /// </summary>
            private int _index = -1;

            public MapIcon(
                ISceneObject en,
                MapStyle st,
                MapContainer_Dll con,
                bool rt,
                int moduleId
            ) : base(en, con, rt, moduleId)
            {
                this._style = st;
                var vo = GameObjectPool.Get(st.prefab, LifeMode.LongLife);
                transform = vo.GetComponent<RectTransform>();
                // When several images are not named movie, the last one found becomes the base
                // image.
                foreach (var image in transform.GetComponentsInChildren<PImage_Dll>())
                {
                    if (image.name == "movie")
                    {
                        _movie = image.GetComponent<PMovieClip_Dll>();
                        _movieImage = image;
                    }
                    else _baseImage = image;
                }

                set_active(_movieImage, false);
                // The GameObject starts inactive, matching active's default of false, so the first
                // visible UpdateNow activates it.
                GameObjectUtils.SetActive(vo, false);
            }

            public override bool UpdateNow(double now, IModelEntity host)
            {
                // An icon with a movie shows when the entity has a mission symbol of 0 or more,
                // even if its module is closed. Without a symbol, the module must be open. In both
                // cases the entity must be alive and in range. Example: symbol 3 with the module
                // closed shows the icon with frame 3 and no base image.
                var visible = ((_movie && entity.missionSymbol >= 0) || moduleOpen) && is_visible(host);
                // Assignment, not comparison: this stores visible in active and then tests it.
                if (active = visible)
                {
                    // The base image follows the module state separately, so a symbol-only icon
                    // shows just the overlay.
                    set_active(_baseImage, moduleOpen);
                    update_movie_symbol();
                }

                return visible;
            }

            private void update_movie_symbol()
            {
                // The frame and the overlay state change only when the symbol differs from the
                // last one applied.
                if (_movie && _index != entity.missionSymbol)
                {
                    _index = entity.missionSymbol;
                    if (_index >= 0)
                    {
                        _movie.frameIndex = _index;
                        set_active(_movieImage, true);
                    }
                    else
                    {
                        set_active(_movieImage, false);
                    }
                }
            }

            private static void set_active(PImage_Dll c, bool val)
            {
                if (c && c.enabled != val)
                    c.enabled = val;
            }

            private bool is_visible(IMovable host)
            {
                var model = entity as IModelEntity;
                if (model != null)
                {
                    // Dead and inactivated model entities are always hidden, before the range
                    // check runs.
                    var md = model.mode;
                    // no show dead, pre-dead
                    if (md == game.mono.data.ActionMode.Dead || md == game.mono.data.ActionMode.InActivate)
                        return false;
                }

                // The range is tested from the host's position to the entity's position using this
                // icon's style.
                return _style.range.InRange(host.position, entity.position);
            }
        }

        public override IMapIcon Create(MapContainer_Dll map, ISceneObject entity)
        {
            if (styles == null || styles.Length == 0) return null;
            // Anything other than a model entity whose data is Aux_Npc gets no icon from this
            // generator.
            if (!(entity is IModelEntity obj))
                return null;
            if (!(obj.data is Aux_Npc))
                return null;

            var size = map.sizeType;
            for (int i = 0, j = styles.Length; i < j; i++)
            {
                var style = styles[i];
                if (style.prefab && (style.mapType & size) != 0)
                {
                    // The style's module id is passed on, so the icon's moduleOpen gate comes from
                    // the chosen style.
                    return new MapIcon(obj, style, map, rotate, style.moduleId);
                }
            }

            return null;
        }

        public override bool Visible(ISceneObject self, MapSize size, Vector3 to)
        {
            for (int i = 0, j = styles.Length; i < j; i++)
            {
                var style = styles[i];
                if (style.prefab && (style.mapType & size) != 0)
                {
                    return style.range.InRange(to, self.position);
                }
            }

            return false;
        }
    }
}
