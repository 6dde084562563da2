/*
 * A HUD label that shows one pooled prefab instance for an entity and holds a due time that
 * getDuetime returns. The constructor looks on the prefab for a component that supplies a
 * decoration, and AddLua can add a Lua-driven one; the decoration stored last decides
 * shouldRender. OnDraw rebuilds the view only when the style is marked invalid, and draw_style
 * hands any previous instance back to GameObjectPool before taking a new one.
 */
using game.ai.entity;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace dorlabex.entity.label
{
    /// <summary>
    /// 有限资源重生倒计时 Label
    /// </summary>
    public class BossReviveLabel : LabelBase
    {
        private readonly GameObject _prefab;
        private          long       _duetime;
        private          ILabelDeco _deco;

        /// <summary>
        /// Chains to the prefab constructor first, so the decoration lookup runs before the due
        /// time is stored.
        /// </summary>
        public BossReviveLabel(GameObject prefab, long duetime) : this(prefab, null, Color.white)
        {
            _duetime = duetime;
        }


        public BossReviveLabel(GameObject prefab, string text, Color color)
        {
            _prefab                                       = prefab;

            var deco = _prefab.GetComponent<ILabelDecoSource>();
            // A prefab without an ILabelDecoSource leaves _deco null, so shouldRender is false
            // until AddLua supplies one.
            if (deco == null) return;
            _deco = deco.GetDeco();
            Add(_deco);



        }
        
        public void AddLua(string lua)
        {
            // Replaces _deco for the shouldRender check; a decoration added earlier is not removed
            // here.
            _deco = new LabelDeco_Lua(lua);
            Add(_deco);
        }

        protected override void OnDraw()
        {
            if (!IsInvalidate(InvalidateType.Style))
            {
                return;
            }

            draw_style();
        }

        // --- Style ---------------------------------

        private void draw_style()
        {
            // Returning the old instance first keeps repeated style redraws from piling up
            // objects.
            if (transform)
            {
                GameObjectPool.Back(transform.gameObject);
                transform = null;
            }

            if (!_prefab)
            {
                return;
            }

            var go = GameObjectPool.Get(_prefab);
            transform = go.GetComponent<RectTransform>();
            // The instance is named after the owning entity's id, for example BossReviveLabel_42
            // for id 42.
            go.name   = $"BossReviveLabel_{entity.id}";
        }

      

     
        protected override void OnEnter()
        {
        }

        protected override void OnUpdate(double now)
        {
        }

        protected override void OnExit()
        {
        }

        // --- Overrides ------------------------------

        public override int priority => 1;
        public override int layer    => -2;

        protected override bool shouldRender => _deco != null?_deco.ForceRender(this):false;


        /// <summary>
        /// 有限资源重生的到期时间
        /// </summary>
        public long getDuetime()
        {
            return _duetime;
        }
    }
}
