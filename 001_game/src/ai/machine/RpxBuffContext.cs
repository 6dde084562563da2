/*
 * Runs a buff-controlled behaviour for one entity as a state-machine context. Start reads the
 * entity from the input and, if its buffMode contains this context's mode bit, looks up a matching
 * SourceBuff and runs that buff's root tree through a SceneActRunner_Normal. The subclass's
 * default behaviour (OnBuffEnter, UpdateBuff) runs when no source exists or the source's update
 * mode is WithDefault. Tick completes the context once the bit is gone, and Clean exits the tree
 * and calls OnBuffExit.
 */
using game.ai.entity;
using game.ai.scenetree;
using game.ai.auxliliary;
using game.mono.data;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.database.tree;

namespace game.ai.machine
{
    public abstract class RpxBuffContext : RpxContext
    {
        SceneActRunner_Normal _runner;
        SourceBuff _source;

        protected abstract BuffControlMode buffMode { get; }

        /// <summary>
        /// Bit test, e.g. buffMode 0b0100 against model.buffMode 0b0110 gives true.
        /// </summary>
        protected bool hasBuff => model != null && (model.buffMode & buffMode) != 0;

       protected IModelEntity model { get; private set; }

        internal void Start(CpxInput input)
        {
            model = input.GetEntity<IModelEntity>();

            // Without the bit the context completes at once; no runner is built and OnBuffEnter is
            // not called.
            if (!hasBuff)
            {
                status = CompStatus.COMPLETE;
                return;
            }
            var has = model.buffCollection.TryGet(buffMode, out _source);

            status = CompStatus.RUNING;
            if (has)
            {
                _runner = new SceneActRunner_Normal(_source.root);
                _runner.SetEntity(model);
                _runner.Enter();
            }
            // With WithDefault the subclass behaviour starts alongside the tree instead of being
            // replaced by it.
            if (!has || _source.update == SourceBuff.UpdateMode.WithDefault)
                OnBuffEnter();
        }

        protected abstract void OnBuffEnter();

        internal void Tick(CpxInput input)
        {
            if (!hasBuff)
            {
                status = CompStatus.COMPLETE;
                return;
            }

            if (_runner != null)
            {
                _runner.Tick(input.now);
                // A finished tree is exited and dropped; from then on _runner is null, so
                // UpdateBuff runs every tick whatever the update mode.
                if (_runner.Done) dispose_tree();
            }

            if (_runner == null || _source.update == SourceBuff.UpdateMode.WithDefault)
                UpdateBuff(input.now);
        }

        protected abstract void UpdateBuff(double now);

        protected abstract void OnBuffExit();

        protected void RemoveAuxBuff(BuffControlMode m)
        {
            // Walks backward so detaching by index does not shift attachments not yet visited.
            var i = model.countAttaches;
            while (--i >= 0)
            {
                var aux = model.GetAttachAt(i) as AuxBuff_Control;
                if (aux != null && (aux.mode & m) != 0)
                    model.Detach(i);
            }
        }

        protected void RemoveAuxBuff()
        {
            RemoveAuxBuff(buffMode);
        }

        void dispose_tree()
        {
            if (_runner != null)
            {
                _runner.Exit();
                _runner = null;
            }
        }

        /// <summary>
        /// Sealed so subclasses hook exit through OnBuffExit; the finally block clears the source
        /// and model even if OnBuffExit throws.
        /// </summary>
        protected sealed override void Clean()
        {
            try
            {
                dispose_tree();
                OnBuffExit();
            }
            finally
            {
                _source = null;
                model = null;
            }
        }
    }
}
