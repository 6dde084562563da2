/*
 * Shows 3D avatar models inside a UI canvas, under a hidden root object parented to the canvas
 * space. AvatarImage3D_Dll builds one child per entry in parts: a single-prefab AvatarImageBone
 * for Simple parts, or an AvatarImageCombine for Complex parts, which merges auxiliary meshes onto
 * a main body. Render slots given through ChangeRenderer are stored, then sent to the matching
 * child on the next OnRender. Each child loads its prefab in an IEnumerator that is advanced one
 * step per Render call. Animator parameters set on the image's shared AnimCollection are pushed to
 * each child's animator once its load is done. AvatarImageRotater_Dll turns horizontal drags into
 * the image's extra rotation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using game.ai.entity;
using game.mono.avatar;
using pure.assetdb;
using pure.database;
using pure.refactor;
using pure.scene.asset;
using pure.ui;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using XLua;

namespace game.ui
{
    /// <summary>
    /// Lifetime runs OnEnter, then repeated OnRender, then OnExit. The root and children exist only
    /// between OnEnter and OnExit, so most lookups return null outside that span.
    /// </summary>
    public abstract class AvatarImage3D_Dll : Graphic3D, IUIElement
    {
        [Serializable]
        public struct AvatarPart
        {
            public string             name;
            public string             baseBone;
            /// <summary>
            /// Parts are matched to children by RoleBone.Hash(name), and type chooses which child
            /// class is built.
            /// </summary>
            [EnumDescriptor] public BoneBundleMode  mode;
            [EnumDescriptor] public RendererType type;
        }

        /// <summary>
        /// The base yaw in degrees around Y. The drag offset in rotate is added to it, so 180 with
        /// a rotate of 30 gives 210.
        /// </summary>
        public float                   orient = 180;
        public AvatarPart[]            parts  = new AvatarPart[0];
        [NonSerialized] public float   rotate;
        /// <summary>
        /// Shared animator parameters. Each child's own collection copies these into its Animator
        /// through _ac.Update during Render.
        /// </summary>
        internal readonly      AnimCollection anim = new AnimCollection();

        private GameObject             _root;
        private AvatarChild[]          _children;
        private RenderSlot[]           _slots;
        public  bool                   clearAnimatorOnDisable = true;
        /// <summary>
        /// Only the Size flag is used here. It tells draw_data that _slots must be sent to the
        /// children again.
        /// </summary>
        private InvalidateCache        _invalid;

        public override GameObject renderTarget { get { return _root; } }

        private float orientation { get { return orient + rotate; } }

        string IUIElement.name      => name;
        Transform IUIElement.transform => transform;
        

        public Transform rootTransform {
            get {
                if (!_root) return null;
                return _root.transform;
            }
        }

        /// <summary>
        /// Size is raised again when slots were set before, so the freshly made children get the
        /// stored slots on the next render.
        /// </summary>
        protected override void OnEnter()
        {
            make_root();
            make_children();
            if (null != _slots) _invalid.Add(InvalidateType.Size);
            rotate = 0;
        }

        /// <summary>
        /// All children are created before any child is entered, and image is set before Enter. A
        /// part type other than Simple or Complex throws.
        /// </summary>
        private void make_children()
        {
            _children = new AvatarChild[parts.Length];
            for (int i = 0; i < parts.Length; ++i) {
                var p = parts[i];
                switch (p.type) {
                case RendererType.Simple:
                    _children[i] = new AvatarImageBone() { info = p, bone = RoleBone.Hash(p.name) };
                    break;
                case RendererType.Complex:
                    _children[i] = new AvatarImageCombine() { info = p, bone = RoleBone.Hash(p.name) };
                    break;
                default: throw new ArgumentOutOfRangeException();
                }
            }
            for (int i = 0; i < _children.Length; ++i) {
                _children[i].image = this;
                _children[i].Enter();
            }
        }

        /// <summary>
        /// Drops pending triggers and puts the root back at the origin with the current
        /// orientation.
        /// </summary>
        public void OnFire()
        {
            clear_animator();
            reset_position();
        }

        /// <summary>
        /// Only Trigger parameters are removed, from the shared collection and from every child.
        /// This keeps a fired trigger from being sent again.
        /// </summary>
        private void clear_animator()
        {
            anim.main.RemoveByType(AnimatorControllerParameterType.Trigger);
            if (_children != null) {
                for (int i = 0; i < _children.Length; ++i) {
                    _children[i].ClearAnimator();
                }
            }
        }

        private void reset_position()
        {
            if (_root) {
                _root.transform.localPosition = Vector3.zero;
                _root.transform.localRotation = Quaternion.Euler(0, orientation, 0);
            }
        }

        /// <summary>
        /// An existing root is reused, which includes one parked by remove_root. Layer 5 is Unity's
        /// built-in UI layer.
        /// </summary>
        private void make_root()
        {
            if (!_root) {
                _root                                                                        = new GameObject();
                _root.name                                                                   = "__AVATAR_ROOT_$" + this.name + "__";
                _root.hideFlags                                                              = HideFlags.DontSave | HideFlags.NotEditable;
            }
            _root.transform.SetParent(canvas.space);
            _root.layer                    = 5;
            _root.transform.localPosition  = Vector3.zero;
            _root.transform.localRotation  = Quaternion.Euler(0, orientation, 0);
            GameObjectUtils.SetActive(_root, true);
        }

        internal void OnRenderChange() {}

        /// <summary>
        /// Returns the prefab of the first child whose part-name hash equals bne, or null.
        /// </summary>
        internal GameObject BonePrefab(int bne)
        {
            if (_children == null) return null;
            foreach (var c in _children) {
                if (c.bone == bne) return c.prefab;
            }
            return null;
        }
        
        private AvatarChild find_child_type(RendererType t)
        {
            if (_children == null) return null;
            foreach (var c in _children) {
                if (c.info.type == t) return c;
            }
            return null;
        }

        private AvatarChild find_child_bone(int bone)
        {
            if (_children == null) return null;
            foreach (var c in _children) {
                if (c.bone == bone) return c;
            }
            return null;
        }

        /// <summary>
        /// Children are asked in parts order, and the first one that finds the bone wins.
        /// </summary>
        internal Transform GetBone(int bone)
        {
            if (_children == null) return null;
            foreach (var c in _children) {
                var b = c.Find(bone);
                if (b) return b;
            }

            return null;
        }
        
        public void SetAnimator(int p, int v)
        {
            var job = new AnimatorSetJob();
            job.Call(anim.main, p, AnimatorControllerParameterType.Int, v);
        }

        /// <summary>
        /// Bools are sent as the Int type with 1 or 0.
        /// </summary>
        public void SetAnimator(int p, bool v)
        {
            var job = new AnimatorSetJob();
            job.Call(anim.main, p, AnimatorControllerParameterType.Bool, v? 1 : 0);
        }

        public void SetAnimator(int p, float v)
        {
            var job = new AnimatorSetJob();
            job.Call(anim.main, p, AnimatorControllerParameterType.Float, v);

        }

        public void SetAnimator(AnimCollection c)
        {
            // Copying the collection from itself is skipped. Otherwise only main's parameters are
            // copied.
            if (ReferenceEquals(c, anim)) return;
            anim.main.Copy(c.main);
        }

        public void ChangeRenderer(LuaTable tb)
        {
            // A null table becomes an empty array, which draw_data then treats as nothing to
            // apply.
            var slots = tb != null ? tb.Cast<RenderSlot[]>() : ZeroBuffer<RenderSlot>.Buffer;
            ChangeRenderer(slots);
        }

        /// <summary>
        /// Slots are only stored here. They reach the children during the next OnRender, through
        /// draw_data.
        /// </summary>
        public void ChangeRenderer(RenderSlot[] slots)
        {
            _slots = slots;
            _invalid.Add(InvalidateType.Size);
        }

        private void draw_data()
        {
            // Clearing removes every flag, so each stored slot is applied once per ChangeRenderer
            // or OnEnter.
            if (!_invalid.Contains(InvalidateType.Size)) return;
            _invalid.Clear();
            if (_slots == null || _slots.Length == 0) {
                return;
            }

            foreach (var ss in _slots) {
                RenderSlot slot = ss;
                // An animation slot sets the int parameter whose id is prefab.m2 to prefab.m3, on
                // the shared collection.
                if (slot.rdisplay == RenderDisplay.DisplayAnimation) {
                    AnimatorSetJob job = new AnimatorSetJob();
                    job.Call(anim, (int)slot.prefab.m2, AnimatorControllerParameterType.Int, (int)slot.prefab.m3);
                } else if (
                    (slot.rdisplay & (RenderDisplay.DisplayBone | RenderDisplay.DisplayAux | RenderDisplay.DisplayMain)) !=
                    0) {
                    // These checks use equality, so a slot with more than one display flag set
                    // passes the test above but reaches no child.
                    if (slot.rdisplay == RenderDisplay.DisplayMain || slot.rdisplay == RenderDisplay.DisplayAux) {
                        var child = find_child_type(RendererType.Complex);
                        if (child != null) {
                            // Triggers are cleared before the combined body changes, so old
                            // triggers are not sent to the new model.
                            clear_animator();
                            child.Change(slot);
                        }
                    } else if (slot.rdisplay == RenderDisplay.DisplayBone) {
                        // Bone slots go to the child built for the part whose name hash equals
                        // slot.bone.
                        var child = find_child_bone(slot.bone);
                        if (child != null) child.Change(slot);
                    }
                }
            }
        }

        protected override void OnRender()
        {
            if (!canvas || !_root) return;
            // Follows the canvas if its space object changed since make_root, and asks for a
            // rebuild.
            if (canvas.space && _root.transform.parent != canvas.space) {
                _root.transform.SetParent(canvas.space);
                MarkRebuild();
            }

            draw_data();
            // Position and rotation are only driven by the image when the policy has the matching
            // flag. Otherwise their last values stay.
            if ((policy & PositionPolicy.CalcPosition) != 0)
                _root.transform.localPosition = CalcWorldByAnchor(anchor);
            if ((policy & PositionPolicy.CalcRotation) != 0) 
                _root.transform.localRotation = Quaternion.Euler(0, orientation, 0);

            for (int i = 0; i < _children.Length; ++i) {
                _children[i].Render();
            }
        }

        public override void OnOrderChange(int v)
        {
            if (_children != null) {
                foreach (var child in _children) {
                    child.OnOrderChange(v);
                }
            }
        }

        private void remove_children()
        {
            if (_children != null) {
                foreach (var child in _children) {
                    child.Exit();
                }
                _children = null;
            }
        }

        /// <summary>
        /// When a long-lived holder exists, the root is deactivated and moved under it instead of
        /// destroyed. _root is kept, so the next OnEnter reuses it.
        /// </summary>
        private void remove_root()
        {
            if (!_root) return;
            if (GameObjectUtils.longLiveObject) {
                GameObjectUtils.SetActive(_root, false);
                _root.transform.SetParent(GameObjectUtils.longLiveObject.transform);
                return;
            }
            DestroyImmediate(_root);
            _root = null;
        }

        protected override void OnExit()
        {
            remove_children();
            remove_root();
            // Turning clearAnimatorOnDisable off keeps the shared parameters across a disable and
            // enable.
            if(clearAnimatorOnDisable)
                anim.main.Clear();
        }

        protected override void OnDestroy()
        {
            if (_root) {
                DestroyImmediate(_root);
                _root = null;
            }
        }
    }
    
    /// <summary>
    /// Shows one pooled prefab for a Simple part. A new slot restarts loading, and the animator and
    /// transform are only updated once the load has finished.
    /// </summary>
    class AvatarImageBone : AvatarChild
    {
        private RenderSlot            _main;
        private FbxBone_Dll[]         _bones;
        private GameObject            _model;
        private Animator              _animator;
        private IEnumerator           _process;
        private readonly AnimCollection.Collection _ac = new AnimCollection.Collection();

        private GameObject _prefab;
        internal override GameObject prefab => _prefab;

        internal override void Enter() {}

        internal override void Exit()
        {
            remove_model();
            _ac.Clear();
            _main = default;
        }

        /// <summary>
        /// Steps the load by one MoveNext per call. While it runs, animator and transform updates
        /// are held back.
        /// </summary>
        internal override void Render()
        {
            if (_process != null) {
                if (!_process.MoveNext()) _process = null;
            }

            if (_process == null) {
                if (_animator) {
                    _ac.Update(_animator, image.anim.main);
                }

                if (_model) {
                    UpdateTransform(_model.transform);
                }
            }
        }

        internal override void OnOrderChange(int v)
        {
            SetLayer(_model);
        }
        
        
        internal override void ClearAnimator()
        {
            _ac.RemoveByType(AnimatorControllerParameterType.Trigger);
        }

        internal override void Change(RenderSlot slot)
        {
            // An equal slot is ignored. The iterator body only starts on its first MoveNext, so
            // the old model goes back to the pool on the next Render, not here.
            if (_main == slot) return;
            else {
                _main    = slot;
                _process = load_process();
            }
        }

        private readonly SkinBoneEffect _skinEffect = new SkinBoneEffect();
        
        private IEnumerator load_process()
        {
            remove_model();
            var loader = new PrefabLoader();
            // instantLoad chooses between loader.Read and loader.Load. Either enumerator is
            // stepped once per frame. If no prefab comes back, no model is made.
            var yes    = instantLoad ? loader.Read(_main.prefab, AssetLife.SceneLife) : loader.Load(_main.prefab,AssetLife.SceneLife);
            while (yes.MoveNext()) yield return null;
            if (loader.prefab) {
                _model = GameObjectPool.Get(loader.prefab, LifeMode.SceneLife);
                _animator = _model.GetComponentInChildren<Animator>();
                if (_animator) {
                    // AlwaysAnimate keeps the animator updating even when Unity would otherwise
                    // cull it.
                    _animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                }
                _bones    = _model.GetComponentsInChildren<FbxBone_Dll>();
                _model.transform.SetParent(image.rootTransform, false);
                _prefab                    = loader.prefab;

                SetLayer(_model);
                GameObjectUtils.SetActive(_model, true);
                // Every renderer under the pooled object is switched on.
                var rnds = _model.GetComponentsInChildren<Renderer>();
                foreach (var r in rnds) {
                    r.enabled = true;
                }

                UpdateTransform(_model.transform);
                build_variant();
                Invoke();
            }
        }

        /// <summary>
        /// Old skin effects are cleared before the slot's variant is applied to the model, and then
        /// played.
        /// </summary>
        private void build_variant()
        {
            _skinEffect.Clear();
            new SkinVariantBuilder() {
                obj     = _model,
                variant = _main.variant,
                effects = _skinEffect
            }.Execute();
            _skinEffect.Play();
        }

        /// <summary>
        /// The model goes back to the pool. Cached references and parameter state are reset, so the
        /// next model starts clean.
        /// </summary>
        private void remove_model()
        {
            if (_model) {
                GameObjectPool.Back(_model);
                _model = null;
            }

            _animator = null;
            _bones    = null;
            _prefab = null;
            _ac.Clear();
            _skinEffect.Clear();
        }

        /// <summary>
        /// Linear search over the model's bone components, comparing name hashes. Destroyed bones
        /// are skipped.
        /// </summary>
        internal override Transform Find(int bhash)
        {
            if (_bones != null) {
                foreach (var b in _bones) {
                    if (b && RoleBone.Hash(b.name) == bhash) return b.transform;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Builds a Complex part: a main body prefab plus auxiliary prefabs, keyed by bone hash, merged
    /// onto the body's SkinnedMeshRenderer. Size marks a body change and Select marks an auxiliary
    /// change. Any of these restarts buildprocess.
    /// </summary>
    class AvatarImageCombine : AvatarChild
    {
        private RenderSlot             _main;
        /// <summary>
        /// Auxiliary entries by slot bone hash. An entry whose prefab is null still has to be
        /// loaded.
        /// </summary>
        private readonly Dictionary<int, AvatarPart>   _auxilary = new Dictionary<int, AvatarPart>();
        /// <summary>
        /// Filled from the body's bone components in buildprocess, and used by Find.
        /// </summary>
        private readonly Dictionary<int, FbxBone_Dll>  _bonespace = new Dictionary<int, FbxBone_Dll>();
        private SkinnedMeshRenderer    _smr;
        private Animator               _animator;
        private GameObject             _model;
        private GameObject             _prefab;
        private InvalidateCache        _invalidate;
        private RecruisiveMeshCombiner _combine;
        private AnimCollection.Collection     _ac = new AnimCollection.Collection();
        private readonly SkinBoneEffect _skinEffect = new SkinBoneEffect();

        private IEnumerator _process;

        /// <summary>
        /// A different main slot drops the cached prefab, so buildprocess loads it again.
        /// </summary>
        private void change_main(RenderSlot val)
        {
            if (_main != val) {
                _main      = val;
                _prefab    = null;
                _invalidate.Add(InvalidateType.Size);
            }
        }

        private void change_auxilary(RenderSlot slot)
        {
            // An unavailable slot removes that bone's entry. Select is only raised if an entry was
            // really removed.
            if (false == slot.Available()) {
                if (_auxilary.TryGetValue(slot.bone, out var _)) {
                    _auxilary.Remove(slot.bone);
                    _invalidate.Add(InvalidateType.Select);
                }

                return;
            }

            if (!_auxilary.TryGetValue(slot.bone, out var val)) {
                val = new AvatarPart();
                _auxilary.Add(slot.bone, val);
            }

            // A new slot for the bone resets prefab and avatar, which queues a reload in
            // buildprocess.
            if(val.slot != slot){
                val.slot    = slot;
                val.prefab  = null;
                val.avatar  = null;
                _invalidate.Add(InvalidateType.Select);
            }
        }

        
        /// <summary>
        /// Any slot other than DisplayMain is treated as auxiliary.
        /// </summary>
        internal override void Change(RenderSlot slot)
        {
            if (slot.rdisplay == RenderDisplay.DisplayMain) {
                change_main(slot);
            }
            else {
                change_auxilary(slot);
            }
        }
        
        internal override Transform Find(int bhash)
        {
            if (_bonespace.TryGetValue(bhash, out var bone)) {
                if (bone) return bone.transform;
            }

            return null;
        }

        /// <summary>
        /// Every bit of the flags is raised, so the first Render starts a full build.
        /// </summary>
        internal override void Enter()
        {
            _invalidate.Add((InvalidateType)~0);
        }

        internal override void Exit()
        {
            _prefab = null;
            _main      = default;
            _auxilary.Clear();
            remove_model();
            _smr     = null;
            if (_combine != null) {
                _combine.Dispose();
                _combine = null;
            }

            // Raises every flag again, so that entering a second time rebuilds from scratch.
            _invalidate.Add((InvalidateType)~0);
        }

        internal override void Render()
        {
            // Any pending change restarts the build. A build still in progress is dropped rather
            // than finished, before it takes a load of the old slots into the changed ones.
            if (_invalidate.Contains(InvalidateType.Size) || _invalidate.Contains(InvalidateType.Select)) {
                _process = buildprocess();
            }
            
            if (_process != null) {
                if (!_process.MoveNext()) _process = null;
            }

            if (_process == null) {
                if (_animator) {
                    _ac.Update(_animator, image.anim.main);
                }

                if (_model) {
                    UpdateTransform(_model.transform);
                }
            }
            
        }


        internal override void ClearAnimator()
        {
            _ac.RemoveByType(AnimatorControllerParameterType.Trigger);
        }

        private IEnumerator buildprocess()
        {
            // The flags are copied before clearing, so this build works from a snapshot of what
            // changed. Changes made later start a new build. With no model the body is built too,
            // since a build dropped while loading it has already taken its change.
            var changes = _invalidate;
            _invalidate.Clear();
            var loader = new PrefabLoader();
            IEnumerator e;
            if (changes.Contains(InvalidateType.Size) || !_model) {
                remove_model();
                // The cached body prefab is reused unless change_main cleared it.
                if (!_prefab) {
                    e = instantLoad ? loader.Read(_main.prefab, AssetLife.SceneLife) : loader.Load(_main.prefab, AssetLife.SceneLife);
                    while (e.MoveNext()) yield return null;
                    // A failed load ends the build with the flags already cleared. Since no model
                    // exists, the next change of any kind rebuilds the body.
                    if (!loader.prefab) yield break;
                    _prefab = loader.prefab;
                }

                // The body is instantiated here, not taken from a pool. remove_model destroys it
                // 0.1 seconds later.
                _model                 = GameObjectUtils.Instantiate(_prefab);
                GameObjectUtils.SetActive(_model, true);
                _model.hideFlags       = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                _model.transform.SetParent(image.rootTransform, false);
                _smr      = _model.GetComponentInChildren<SkinnedMeshRenderer>();
                _animator = _model.GetComponentInChildren<Animator>();
                if (_animator) {
                    _animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                    _animator.speed       = 1f;
                }

                var bnes = _model.GetComponentsInChildren<FbxBone_Dll>();
                for (int i = 0; i < bnes.Length; ++i) {
                    var bone = bnes[i];
                    int h    = RoleBone.Hash(bone.name);
                    // Each bone is indexed by name hash for Find and added to the skin effects.
                    _bonespace.Add(h, bnes[i]);
                    _skinEffect.Add(bone);
                }
            }

            if (_auxilary.Count > 0) {
                AvatarPart avatarPart;
                // Each pass loads one entry that has no prefab yet, until none are left. A failed
                // load or a prefab without AvatarInfo_Dll ends the whole build before combining.
                while ((avatarPart = _auxilary.Values.FirstOrDefault(o => !o.prefab)) != null) {
                    e = instantLoad ? loader.Read(avatarPart.slot.prefab, AssetLife.SceneLife) : loader.Load(avatarPart.slot.prefab, AssetLife.SceneLife);
                    while (e.MoveNext()) yield return null;

                    if (!loader.prefab) yield break;
                    avatarPart.prefab = loader.prefab;

                    avatarPart.avatar = avatarPart.prefab.GetComponent<AvatarInfo_Dll>();
                    if (!avatarPart.avatar) {
                        GlobalLogger.Error($"{avatarPart.prefab} has no AvatarInfo", avatarPart.prefab);
                        yield break;
                    }
                }

                // A pooled list holds all entries. The previous combiner is disposed and the
                // effects are stopped before the new combiner merges the parts onto _smr.
                using (var recy = new RecycleListVO<AvatarPart>()) {
                    var parts = recy.list;
                    parts.AddRange(_auxilary.Values);
                    if (_combine != null) {
                        _combine.Dispose();
                    }
                    _skinEffect.Stop();
                    _combine = new RecruisiveMeshCombiner() {
                        smr = _smr,
                        skinEffect = _skinEffect
                    };
                    _combine.Combine(parts);
                }
            }

            if (_model) {
                SetLayer(_model);
                UpdateTransform(_model.transform);
                GameObjectUtils.SetActive(_model, true);
                // The mesh stays hidden for at least one frame, until layer 0 of the animator has
                // left any transition. The first visible frame then shows the applied parameters.
                if (_animator) {
                    _smr.enabled = false;
                    _ac.Update(_animator, image.anim.main);
                    yield return null;
                    while (_animator.IsInTransition(0)) {
                        yield return null;
                    }

                    _smr.enabled = true;
                }
            }

            // The effects are played and Invoke is called only when the build reaches its end, not
            // when it stops early.
            _skinEffect.Play();
            Invoke();
        }

        internal override void OnOrderChange(int v)
        {
            SetLayer(_model);
        }
        
        private void remove_model()
        {
            if (_model) {
                // The destroy is delayed by 0.1 seconds, and references are dropped at once so a
                // new body can be built.
                MonoBehaviour.Destroy(_model, 0.1f);
                _model = null;
            }

            _bonespace.Clear();
            _skinEffect.Clear();
            _animator = null;
            _ac.Clear();
        }
    }

    /// <summary>
    /// Drag rotation for an AvatarImage3D_Dll. It changes the image's rotate, which OnRender adds
    /// to orient.
    /// </summary>
    public abstract class AvatarImageRotater_Dll:UnityEngine.EventSystems.UIBehaviour, UnityEngine.EventSystems.IDragHandler,UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
    {
        public AvatarImage3D_Dll image;
        public float flexiblity = 0.1f;
        /// <summary>
        /// The pointer x and the image rotation, captured on the first drag event after a release.
        /// </summary>
        private float _startx;
        private bool _press = false;
        private float _startrotate;
        void UnityEngine.EventSystems.IPointerDownHandler.OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            
        }

        /// <summary>
        /// Ends the drag, so the next drag captures new start values.
        /// </summary>
        void UnityEngine.EventSystems.IPointerUpHandler.OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            _press = false;
        }

        void UnityEngine.EventSystems.IDragHandler.OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (image)
            {
                // The first drag event captures the start, so each offset is measured from there,
                // not from the previous event.
                if (false == _press)
                {
                    _press = true;
                    _startx = eventData.position.x;
                    _press = true;
                    _startrotate = image.rotate;
                }
                // For example, 300 pixels to the left at 0.1 gives an extra 30 degrees. The modulo
                // keeps the offset between -360 and 360.
                var offset = (_startx - eventData.position.x) * flexiblity;
                offset = offset % 360.0f;
                image.rotate = offset + _startrotate;
            }
        }

        /// <summary>
        /// Resets the press state, so a drag cut short by disabling does not carry its start into
        /// the next one.
        /// </summary>
        protected override void OnDisable()
        {
            _press = false;
            base.OnDisable();
        }
    }
}
