/*
 * Base for a child renderer owned by a ComplexRenderer. Enter binds it to the parent, the entity
 * and the root transform, and each tick runs the subclass OnTick before transform,
 * bone-replacement and bone-link updates. LinkBone can bind the child to a named bone of another
 * child, the support renderer, found through the parent. boneMode then decides whether the child
 * is parented to that bone, placed at it, turned to the camera, kept unrotated or steered after
 * it. Model changes are reported through Invoke, which marks the parent's child list dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using game.manager;
using game.physic;
using pure;
using pure.scene.asset;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.color;
using pure.utils.material;
using UnityEngine;

namespace game.ai.entity
{
    /// <summary>
    /// 子渲染器基类
    /// </summary>
    public abstract class ChildRendererCore : IChildRenderer, IRenderable
    {
        /// <summary>
        /// How the child follows requireBone; None keeps it under the root with an identity local
        /// pose.
        /// </summary>
        public BoneBundleMode boneMode;
        public string requireBone;
        /// <summary>
        /// Set only through model, which keeps transform in step.
        /// </summary>
        private GameObject _model;

        private IChildRenderer _supportRenderer;
        private FbxBone_Dll _supportBone;
        private Transform _supportBoneTransform;
        private SteeringSeek _seeker;
        /// <summary>
        /// Linkers on the model's root object; each tick they sync from the entity's bone
        /// collection while visible.
        /// </summary>
        private IBoneLinker[] _boneLinks;
        /// <summary>
        /// Bones named in replace, looked up by FetchComponent; names with no match leave null
        /// entries, which update_replace skips.
        /// </summary>
        private FbxBone_Dll[] _replaceBones;

        public abstract ColorMatrix colorTransform { get; set; }
        public abstract bool IsRendering();

        public bool isPhysicSupport => (setting & ChildRendererSetting.Collider) != 0;
        protected bool instantLoad => (setting & ChildRendererSetting.InstantLoad) != 0;
        public bool isPhysic { get; set; }
        public int index { get; set; }
        public string name { get; set; }
        public string[] support { get; set; }
        public string[] replace { get; set; }
        public ChildRendererSetting setting { get; set; }
        protected ComplexRenderer parent { get; private set; }
        public GameObject model
        {
            get => _model;
            protected set
            {
                if (_model!=value)
                {
                    _model = value;
                    // A null transform turns the transform-based methods into no-ops until a new
                    // model is set.
                    transform = _model ? _model.transform : null;
                }
            }
        }

        public GameObject prefab { get; protected set; }

        public virtual bool isOff => !model;

        /// <summary>
        /// True when the model sits directly under the parent model's transform.
        /// </summary>
        bool IChildRenderer.onRoot => transform && transform.parent == root;

        public bool updateLocked { get; set; }
        public bool stopSupport { get; protected set; }
        public int namehash { get; private set; }
        protected Transform transform { get; private set; }
        protected Transform root { get; private set; }
        protected IModelEntity entity { get; private set; }
        public bool visible { get; set; }

        private static void set_transform_parent(Transform self, Transform p)
        {
            // Reparents only on change; worldPositionStays false keeps the local values.
            if (self.parent!=p)
            {
                self.SetParent(p,false);
            }
        }

        void IChildRenderer.SetPosition(Vector3 val)
        {
            if (transform)
            {
                transform.localPosition = val;
            }
        }

        Vector3 IChildRenderer.GetPosition()
        {
            return transform ? transform.localPosition : Vector3.zero;
        }

        public void Enter(ComplexRenderer p)
        {
            parent = p;
            entity = parent.entity;
            root = p.model.transform;
            visible = true;
            // name must be set before Enter, since the hash used for every collection lookup is
            // taken here.
            namehash = RenderCollection.StringToInt(name);
            OnEnter();
        }

        public virtual void GetMaterials(List<Material> to)
        {
        }

        protected virtual void OnEnter()
        {
        }

        void IChildRenderer.Tick(ref ChildContext ctx)
        {
            // OnTick may swap the model first, so the later steps act on the new one.
            OnTick(ref ctx);
            update_transform();
            update_replace();
            update_bonelink();
        }

        protected abstract void OnTick(ref ChildContext ctx);

        void IChildRenderer.LinkBone()
        {
            // Clears the previous binding and unlocks updates. Without a bone mode and bone name
            // the transform keeps its current parent.
            this.updateLocked = false;
            this._supportBone = null;
            this._supportBoneTransform = null;
            this._supportRenderer = null;
            if (boneMode != BoneBundleMode.None && !string.IsNullOrEmpty(requireBone))
            {
                this._supportRenderer = parent.FindSupport(requireBone);
                if (_supportRenderer != null)
                {
                    // The bone is looked up only while the support renderer is visible; otherwise
                    // the child falls back to the root in AttachToBone.
                    this._supportBone = _supportRenderer.visible ? _supportRenderer.FindBone(requireBone) : null;
                    // Checks both a plain null and a destroyed Unity object.
                    this._supportBoneTransform = _supportBone != null && _supportBone ? _supportBone.transform : null;
                }
                AttachToBone();
            }
        }

        bool IChildRenderer.SupportBone(string bone)
        {
            return support != null && support.Contains(bone);
        }

        private void update_transform()
        {
            // Skipped while locked, once the support renderer stops supporting, without a model,
            // or in None mode, so the None case below never runs from here.
            if (updateLocked || _supportRenderer != null && _supportRenderer.stopSupport ||
                !transform || boneMode == BoneBundleMode.None)
                return;
            switch (boneMode)
            {
                // Position and Billboard follow the bone's world position each tick, falling back
                // to the root's local origin when the bone is missing.
                case BoneBundleMode.Position:
                    if (_supportBoneTransform)
                    {
                        transform.position = _supportBoneTransform.position;
                    }
                    else
                    {
                        transform.localPosition = Vector3.zero;
                    }
                    break;
                case BoneBundleMode.None:
                case BoneBundleMode.Transform:
                    transform.localPosition = Vector3.zero;
                    break;
                case BoneBundleMode.Billboard:
                    if (_supportBoneTransform)
                    {
                        transform.position = _supportBoneTransform.position;
                    }
                    else
                    {
                        transform.localPosition = Vector3.zero;
                    }
                    update_billboard();
                    break;
                case BoneBundleMode.RotateFree:
                    transform.localPosition = Vector3.zero;
                    transform.rotation = Quaternion.identity;
                    break;
                case BoneBundleMode.Pursuit:
                    // The seeker chases the bone, or the entity when there is none. It is created
                    // on first use after AttachToBone clears it and is advanced with the entity's
                    // time.
                    var pos = _supportBoneTransform ? _supportBoneTransform.position : entity.position;
                    var ori = entity.orientation;
                    if (_seeker == null)
                    {
                        _seeker = new SteeringSeek(model);
                        _seeker.Start(pos);
                    }

                    _seeker.SetTarget(pos, ori);
                    _seeker.Tick(entity.time.time);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        //始终面对相机
        private void update_billboard()
        {
            // Forward is set opposite to the camera's forward with the camera's up, so the child
            // stays parallel to the view plane; without a main camera the rotation is left
            // unchanged.
            var cam = SceneCenter.mainCamera;
            if (cam)
            {
                var rotate = cam.transform.rotation;
                var fwd = cam.transform.forward * -1;
                var up = cam.transform.up;
                rotate.SetLookRotation(fwd, up);
                transform.rotation = rotate;
            }
        }
        //卸载模型
        protected virtual void RemoveModel()
        {
            // Links and the seeker belong to the old model, so they are dropped before the model
            // is cleared and the parent notified.
            _boneLinks = null;
            _seeker = null;
            var m = model;
            model = null;
            Invoke();
            if (m)
            {
                GameObjectPool.Back(m);
            }
        }

        FbxBone_Dll IChildRenderer.FindBone(string bone)
        {
            // Searches the current model's hierarchy by bone name.
            if (!model) return null;
            return GameObjectUtils.FindBone<FbxBone_Dll>(model, bone);
        }

        private void update_replace()
        {
            // Runs only for physics-flagged, visible children with replacement bones. Each tick
            // re-registers them under the hash of each bone object's name.
            if (!isPhysic || ! visible || _replaceBones ==null)
                return;
            foreach (var bone in _replaceBones)
            {
                if (bone)
                {
                    var name = RoleBone.Hash(bone.name);
                    entity.boneCollection.Replace(name, bone);
                }
            }
        }

        private void update_bonelink()
        {
            if (_boneLinks == null || !visible)
                return;
            foreach (var linker in _boneLinks)
            {
                linker.Sync(entity.boneCollection);
            }
        }

        protected void FetchComponent(GameObject  o)
        {
            // A null or empty replace list clears any earlier array.
            if (replace != null && replace.Length > 0)
            {
                _replaceBones = new FbxBone_Dll[replace.Length];
                for (int i = 0; i < _replaceBones.Length; i++)
                {
                    _replaceBones[i] = GameObjectUtils.FindBone<FbxBone_Dll>(o, replace[i]);
                }
            }
            else
            {
                _replaceBones = null;
            }
            // Reads the root object only, not its children.
            _boneLinks = o.GetComponents<IBoneLinker>();
        }

        protected void ClearReplace()
        {
            _replaceBones = null;
        }

        protected void AttachToBone()
        {
            // Once the support renderer stops supporting, the child is still reparented but keeps
            // its pose.
            bool source = _supportRenderer == null || !_supportRenderer.stopSupport;
            if (transform==false)
            {
                return;
            }
            // A missing bone sends every mode here, so the RotateFree and Pursuit branches run
            // only when the bone exists.
            if (_supportBoneTransform == false || boneMode == BoneBundleMode.None)
            {
                set_transform_parent(transform, root);
                if (source)
                {
                    transform.localPosition = Vector3.zero;
                    transform.localEulerAngles = Vector3.zero;
                    transform.localScale = Vector3.one;
                }
            }
            else if (boneMode == BoneBundleMode.Transform)
            {
                // The bone then moves the child through the hierarchy, and update_transform only
                // zeroes the local position.
                set_transform_parent(transform, _supportBoneTransform);
                if (source)
                {
                    transform.localPosition = Vector3.zero;
                    transform.localEulerAngles = Vector3.zero;
                    transform.localScale = Vector3.one;
                }
            }
            else if (boneMode == BoneBundleMode.Billboard)
            {
                set_transform_parent(transform, root);
                if (source)
                {
                    transform.position = _supportBoneTransform.position;
                }
                update_billboard();
            }
            else if (boneMode == BoneBundleMode.Position)
            {
                set_transform_parent(transform, root);
                if (source)
                {
                    transform.position = _supportBoneTransform.position;
                }
            }
            else if (boneMode == BoneBundleMode.RotateFree)
            {
                // Each tick, update_transform then zeroes the local position and world rotation.
                set_transform_parent(transform, root);
                transform.position = entity.position;
            }
            else if(boneMode == BoneBundleMode.Pursuit)
            {
                // The child moves to the scene root so it can trail the entity freely, and the
                // seeker is cleared so the next tick recreates it.
                transform.position = entity.position;
                set_transform_parent(transform, SceneCenter.rootTransform);
                _seeker = null;
            }
        }

        public virtual void Exit()
        {
            // Unloads the model and drops the support link; LinkBone must run again to rebind.
            RemoveModel();
            _supportRenderer = null;
        }

        protected void Invoke()
        {
            // Called on each model change so the parent rebuilds its view of its children.
            parent.childDirty = true;
        }
        
    }
}
