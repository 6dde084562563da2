/*
 * Registers teleport points and entrances in a shared static list and answers queries about them.
 * Components join the list in OnSceneStart and leave it in OnDisable; entrances also release any
 * moves that were waiting for their id, and teleports create a scene entity, plus a map entry when
 * an icon generator exists. Whether a teleport can be used comes either from a fixed value or from
 * running a behaviour tree from a SceneActData_Dll for the given entity. The nested entity updates
 * nearby and renderer visibility each tick, and the nested map icon shows the place name or a
 * placeholder depending on a second limitation.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.ai.scenetree;
using game.mono.ai;
using game.mono.data;
using game.ui;
using pure.behavior;
using pure.utils.events;
using pure.utils.memory;
using UnityEngine;

namespace game.mono.mono {
    public abstract class Teleport_Dll : AwakableMono {
        /// <summary>
        /// Every teleport and entrance that has started and is not disabled; the queries below scan
        /// it in list order.
        /// </summary>
        private static readonly List<Teleport_Dll> teleports = new();

        /// <summary>
        /// Carries (entrance id, entrance) to MoveToEntrance requests made before that entrance
        /// registered.
        /// </summary>
        private static SimpleEvent<long, Teleport_Dll> delayEnter = new();

        [pure.refactor.ComponentGUID]
        public                                               long             id;
        [pure.refactor.EnumDescriptor]
        public                                               TeleportType     type;
        public                                               NearbyData       nearbyData;
        public                                               int              targetScene;
        public                                               long             targetEntrance;
        public                                               bool             visibleAsActive;
        private                                              teleport_entity  _entity;
        public                                               range.Range_Data range = new();
        public                                               MapStyle[]       mapStyles     = new MapStyle[0];
        public                                               SceneActData_Dll limitation;
        public                                               SceneActData_Dll labelLimitation;
        public                                               TeleportActiveMode activeMode;
        public                                               bool             activeValue;
        public                                               float            detectInterval = 0.5f;
        private                                              string           _name;
        private                                              SceneInput       _input  = new SceneInput();
        private                                              SceneOutput      _output = new SceneOutput();
        /// <summary>
        /// Read from the Place table by targetScene on first use and cached; an empty result is
        /// read again on each access, since the cache test uses IsNullOrEmpty.
        /// </summary>
        internal                                             string           placeName => string.IsNullOrEmpty(_name) ? (_name = pure.database.DataManager.ReadTypeData<int, string>("Place", targetScene, "name")): _name;

        /// <summary>
        /// Returns the first registered component, in list order, whose range contains the entity
        /// and whose limitation passes; entrances never match because InArea excludes them.
        /// </summary>
        public static bool TryGetTeleportUnderPosition(IModelEntity e, out Teleport_Dll tel) {
            for (int i = 0; i < teleports.Count; i++) {
                if (teleports[i].IsAvailable(e)) {
                    tel = teleports[i];
                    return true;
                }
            }

            tel = null;
            return false;
        }

        /// <summary>
        /// Clears the given list, then fills it with every usable component of any type whose
        /// targetScene matches, and reports whether any was found.
        /// </summary>
        public static bool TryFind(IModelEntity              entity,        int targetScene,
                                   IList<Teleport_Dll> to) {
            to.Clear();
            for (int i = 0; i < teleports.Count; i++) {
                if (teleports[i].targetScene == targetScene && teleports[i].can_use(entity)) {
                    to.Add(teleports[i]);
                }
            }

            return to.Count > 0;
        }
        
        /// <summary>
        /// Like TryFind but only Teleport-type components, keeping the one closest to the entity by
        /// squared distance; ties keep the earlier one because the comparison is strict.
        /// </summary>
        public static bool TryFindNearestTeleport(IModelEntity              entity,        int targetScene,
                                   out Teleport_Dll tel) {
            Teleport_Dll best = null;
            float        dis  = float.MaxValue;
            for (int i = 0; i < teleports.Count; i++) {
                Teleport_Dll t = teleports[i];
                if (t.type == TeleportType.Teleport && t.targetScene == targetScene && t.can_use(entity)) {
                    float ss = (entity.position - t.transform.position).sqrMagnitude;
                    if (ss < dis) {
                        best = t;
                        dis  = ss;
                    }
                }
            }

            tel = best;
            // UnityEngine.Object converts implicitly to bool, so a null best returns false.
            return best;
        }

        /// <summary>
        /// Matches both id and Entrance type, so a non-entrance sharing the id is ignored.
        /// </summary>
        private static bool tryfind_entrance(long entranceId, out Teleport_Dll tel) {
            for (int i = 0; i < teleports.Count; i++) {
                if (entranceId == teleports[i].id && teleports[i].type == TeleportType.Entrance) {
                    tel = teleports[i];
                    return true;
                }
            }

            tel = null;
            return false;
        }

        /// <summary>
        /// Places the entity at the entrance now if it is registered; otherwise defers the move
        /// until an entrance with that id runs OnSceneStart.
        /// </summary>
        public static void MoveToEntrance(IModelEntity en, long entranceId) {
            if (tryfind_entrance(entranceId, out Teleport_Dll entrancemd)) {
                enter_posit(en, entrancemd);
                return;
            }
            // Each waiting call adds a listener that acts once, on its own entrance id, and then
            // removes itself, so other pending requests stay.
            System.Action<long, Teleport_Dll> wait = null;
            wait = (a, c) => {
                if (a == entranceId) {
                    delayEnter.RemoveListener(wait);
                    enter_posit(en, c);
                }
            };
            delayEnter.AddListener(wait);

        }
        
        /// <summary>
        /// Puts the entity at a random point of the entrance's range and turns it to the entrance's
        /// yaw.
        /// </summary>
        private static void enter_posit(IModelEntity en, Teleport_Dll c) {
            en.MoveTo(c.RandomPosition());
            en.orientation = c.transform.eulerAngles.y;
        }

        public override void OnSceneStart() {
            // The Contains check keeps a repeated call from adding a second entry.
            if (!teleports.Contains(this)) {
                teleports.Add(this);
            }

            // A move that waited for this entrance goes on once the entrance is registered.
            if (type == TeleportType.Entrance) {
                delayEnter.Invoke(id, this);
            }

            // Only Teleport-type components get an entity; entrances get none.
            if (type == TeleportType.Teleport) {
                make_entity();
            }
        }

        /// <summary>
        /// Creates at most one entity per component. An icon generator on the same object takes
        /// precedence over one built from mapStyles; without either, the entity is added to
        /// EntityManager but not to MapManager.
        /// </summary>
        private void make_entity() {
            if (_entity != null) {
                return;
            }

            IMapIconGenerator generator = GetComponent<IMapIconGenerator>();
            if (generator == null && mapStyles != null && mapStyles.Length != 0) {
                generator = new map_generator(mapStyles, this);
            }

            _entity = new teleport_entity(this, nearbyData) { id = id };
            if (generator != null) {
                _entity.mapGenerator = generator;
                MapManager.Add(_entity);
            }

            manager.EntityManager.Add(_entity);
        }

        private Vector3 RandomPosition() {
            return range.GetRandomPosition(transform.position);
        }

        /// <summary>
        /// Available means the position lies in this component's range and the use limitation
        /// passes for the entity.
        /// </summary>
        public bool IsAvailable(IModelEntity p) {
            return InArea(p.position) && can_use(p);
        }

        public bool InArea(Vector3 p) {
            // Entrances are never in area, so position lookups only return non-entrance
            // components.
            return type != TeleportType.Entrance && range.InRange(p, transform.position);
        }

        private bool can_use(IModelEntity en) {
            return is_active(en, limitation);
        }

        private bool is_label_visible(IModelEntity en) {
            return is_active(en, labelLimitation);
        }

        /// <summary>
        /// ByValue mode ignores entity and limitation and returns activeValue. Otherwise a null
        /// entity is inactive, a missing limitation means active, and a present one runs its
        /// behaviour tree once with the entity as host and the entity's clock as now; only Success
        /// counts as active.
        /// </summary>
        private bool is_active(IModelEntity en, SceneActData_Dll lim) {
            if (activeMode == TeleportActiveMode.ByValue) {
                return activeValue;
            }

            if (en == null) {
                return false;
            }

            if (lim) {
                SceneActRoot root = lim.GetControl();
                // _input and _output are reused by every evaluation on this component and disposed
                // after each run.
                _input.root     = root;
                _input.host     = en;
                _input.now      = en.time.time;
                _input.workData = root.GetWorkData();
                BehaviorStatus status = root.Update(_input, _output);
                _input.Dispose();
                _output.Dispose();
                return status == BehaviorStatus.Success;
            }

            return true;
        }

        /// <summary>
        /// A disabled component stops answering the static queries, while its entity lives on until
        /// OnDestroy.
        /// </summary>
        protected void OnDisable() {
            teleports.Remove(this);
        }

        protected void OnDestroy() {
            if (_entity != null) {
                _entity.Dispose();
                _entity = null;
            }
        }


        /// <summary>
        /// Scene entity for a Teleport-type component with a fixed radius of 2; it drives the
        /// nearby prompt and, when visibleAsActive is set, the child renderers.
        /// </summary>
        private                                                                class teleport_entity : StaticEntityBase {
            private readonly                                                             bool _hasDialog;
            private                                                                      Teleport_Dll _tele;
            private readonly                                                             Renderer[] _renders;
            private                                                                      bool _visible;

            public teleport_entity(Teleport_Dll t, NearbyData near) : base(t.transform) {
                entityType = EntityType.Teleport;
                _tele      = t;
                radius     = 2;
                // Records whether any child has a dialog component; such teleports keep their
                // nearby prompt visible regardless of the limitation.
                _hasDialog = t.GetComponentInChildren<NpcDialogData_Dll>();
                nearbyData = near;
                set_nearby_visible(_hasDialog);
                if (_tele.visibleAsActive) {
                    // Renderers are gathered only with visibleAsActive, which is also the only
                    // case in which update_visible touches them.
                    _renders =  t.GetComponentsInChildren<Renderer>();
                }

                // Starts true, so update_visible writes to renderers only once the computed state
                // first differs from true.
                _visible = true;
            }

            public override void Tick(double now) {
                base.Tick(now);
                // Dialog teleports return here and so never update renderer visibility.
                if (_hasDialog) {
                    set_nearby_visible(true);
                    return;
                }

                // The nearby prompt follows whether the scene's follow target, when it is a model
                // entity, may use the teleport; otherwise it is hidden.
                IModelEntity team = manager.SceneCenter.followTarget as IModelEntity;
                if (team != null && _tele.can_use(team)) {
                    set_nearby_visible(true);
                }
                else {
                    set_nearby_visible(false);
                }

                update_visible();
            }

            private void update_visible() {
                IModelEntity team = manager.SceneCenter.followTarget as IModelEntity;
                if (team == null || !_tele.visibleAsActive) {
                    return;
                }

                // Same check as can_use; renderers are written only when the result changes.
                bool val = _tele.is_active(team, _tele.limitation);
                if (val != _visible) {
                    _visible = val;
                    foreach (var render in _renders) {
                        render.enabled = val;
                    }
                }
            }

            private void set_nearby_visible(bool val) {
                if (nearbyData != null) {
                    nearbyData.visible = val;
                }
            }
        }

        /// <summary>
        /// Map icon built from one MapStyle; it is active while the host lies within the style's
        /// range of the teleport and shows the place name or ??? depending on labelLimitation.
        /// </summary>
        private class map_icon : MapIconBase {
            private readonly TextBase   _text;
            private readonly Teleport_Dll _teleport;
            private readonly MapStyle   _style;

            public map_icon(MapStyle st, Teleport_Dll tel, ISceneObject en, MapContainer_Dll con, int moduleId) : base(en, con, false, moduleId) {
                _teleport = tel;
                _style    = st;
                // The icon object comes from a scene-lifetime pool and starts inactive.
                GameObject go = GameObjectPool.Get(st.prefab, LifeMode.SceneLife);
                GameObjectUtils.SetActive(go, false);
                transform = go.GetComponent<RectTransform>();
                transform.name = tel.name;
                _text          = go.GetComponentInChildren<TextBase>();
            }

            public override bool UpdateNow(double now, IModelEntity host) {
                // The label is rewritten only when active changes, for example on entering the
                // range, not on every update.
                bool now_best = _style.range.InRange(host.position, entity.position);
                if (now_best != active) {
                    active = now_best;
                    update_text(host);
                }

                return now_best;
            }

            private void update_text(IModelEntity host) {
                // Leaving the range keeps the previous text, since the text is written only while
                // active.
                if (_text && active) {
                    bool islabelact = _teleport.is_label_visible(host);
                    _text.text = islabelact ? _teleport.placeName : "???";
                }
            }
        }

        /// <summary>
        /// Builds icons from the first style that has a prefab and shares a bit with the map's size
        /// type; later matching styles are ignored.
        /// </summary>
        class map_generator : IMapIconGenerator {
            private readonly Teleport_Dll    _tel;
            private readonly MapStyle[] _styles;

            public map_generator(MapStyle[] prefab, Teleport_Dll tel) {
                _styles = prefab;
                _tel    = tel;
            }

            public IMapIcon Create(MapContainer_Dll map, ISceneObject en) {
                for (int i = 0; i < _styles.Length; i++) {
                    MapStyle xy = _styles[i];
                    // mapType and sizeType are bit flags, so any common bit is a match: a style
                    // marked for two sizes matches either.
                    if (xy.prefab && (xy.mapType & map.sizeType) != 0) {
                        return new map_icon(xy, _tel, en, map, xy.moduleId);
                    }
                }

                return null;
            }

            /// <summary>
            /// Uses the same first-match rule as Create, testing the style's range between the
            /// target point and this object's position; no matching style means hidden.
            /// </summary>
            public bool Visible(ISceneObject self, MapSize size, Vector3 to) {
                for (int i = 0; i < _styles.Length; i++) {
                    MapStyle xy = _styles[i];
                    if (xy.prefab && (xy.mapType & size) != 0) {
                        return xy.range.InRange(to, self.position);
                    }
                }

                return false;
            }
        }
    }
}
