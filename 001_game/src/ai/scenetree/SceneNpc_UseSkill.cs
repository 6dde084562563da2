/*
 * Makes the host entity cast one skill. Through Request, it also checks that the skill's data and
 * effect files exist. OnStart gets or creates an AttackVO for the skill id and hands it to a new
 * AttackRunner held in the per-run Context. OnUpdate ticks that runner each frame until it reports
 * Done. In quick mode the skill is not started, or a running one is disposed at once, and the node
 * completes. Request walks the Skill row, then its FxSource row, then the fire-effect tree file,
 * and appends an error at the first missing link.
 */
namespace game.ai.scenetree
{
    using game.ai.entity;
    using game.ai.firefx;
    using pure.assetdb;
    using pure.behavior;
    using pure.database;
    using pure.database.tree;

    [TreeAttribute("scene:useSkill")]
    public sealed class SceneNpc_UseSkill : SceneActBase, IObjectCollection<UnityEngine.GameObject>
    {
        /// <summary>
        /// Row key into the Skill table. It is used both to build the attack and to look up data in
        /// Request.
        /// </summary>
        public int skill;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            // Quick processing skips the cast and reports success.
            if (input.mode == ProcessMode.Quick)
            {
                context.status = CompStatus.COMPLETE;
            }
            else
            {
                game.ai.machine.vo.AttackVO vo;
                // If no AttackVO can be obtained, the node fails instead of running.
                if (game.lua.BridgeSkillUtils.GetOrCreateTempSkill(this.skill, out vo))
                {
                    context.status = CompStatus.RUNING;
                    context.Start(input.host, vo);
                }
                else
                {
                    context.status = CompStatus.FAILURE;
                }
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                // If quick mode arrives mid-cast, the runner is disposed so the attack stops
                // instead of playing out.
                if (input.mode == ProcessMode.Quick)
                {
                    context.Clear();
                    context.status = CompStatus.COMPLETE;
                }
                else if (!context.MoveNext(input.now))
                {
                    context.status = CompStatus.COMPLETE;
                }
            }
            // Maps status to the result: RUNING keeps running, COMPLETE gives Success, and FAILURE
            // from OnStart gives Failure.
            if (context.status != CompStatus.RUNING)
            {
                if (context.status != CompStatus.COMPLETE)
                {
                    return BehaviorStatus.Failure;
                }
                return BehaviorStatus.Success;
            }
            return BehaviorStatus.Running;
        }

        public void Request(ObjectCollectionContext<UnityEngine.GameObject> ctx)
        {
            // A missing Skill row stops the check here, so the FxSource and file errors are never
            // reported for it.
            if (DataManager.SelectOne<int>("Skill", this.skill) == null)
            {
                ctx.AppendError(string.Format("技能 {0} 丢失 ", this.skill));
            }
            else
            {
                string skillId = DataManager.ReadTypeData<int, string>("Skill", this.skill, "id");
                string skillName = DataManager.ReadTypeData<int, string>("Skill", this.skill, "name");
                // Builds a label such as "id|name" that the later error messages use to identify
                // the skill.
                string label = skillId + "|" + skillName;
                int id = DataManager.ReadTypeData<int, int>("Skill", this.skill, "fxSourceId");
                if (DataManager.SelectOne<int>("FxSource", id) == null)
                {
                    ctx.AppendError(string.Format("技能 {0} 的fxsource {1} 丢失 ", label, id));
                }
                else
                {
                    string file = DataManager.ReadTypeData<int, string>("FxSource", id, "fx");
                    FireFxRoot root;
                    // An empty fx field is treated the same as a file that cannot be loaded.
                    if (!string.IsNullOrEmpty(file) && pure.assetdb.TreeFileUtils.TryGet<FireFxRoot>(file, out root))
                    {
                        // Each behaviour tree under the effect root that can collect GameObjects
                        // adds its own requests and errors to the same context.
                        root.Foreach(delegate (BehaviorTree<FireFxInput, FireFxOutput> r) {
                            IObjectCollection<UnityEngine.GameObject> item = r as IObjectCollection<UnityEngine.GameObject>;
                            if (item != null)
                            {
                                item.Request(ctx);
                            }
                        }, true);
                    }
                    else
                    {
                        // Substitutes "None" so the message still names something when the fx
                        // field is empty.
                        file = string.IsNullOrEmpty(file) ? "None" : file;
                        ctx.AppendError(string.Format("技能 {0} 的 fxsource {1}的文件 {2} 丢失 ", new object[] { label, id, file }));
                    }
                }
            }
        }

        private class Context : BTContext
        {
            private AttackRunner _runner;

            internal void Start(IModelEntity host, game.ai.machine.vo.AttackVO vo)
            {
                this._runner = new AttackRunner();
                // The runner is entered here, before the first Tick from MoveNext.
                this._runner.SetEntity(host).SetVO(vo).Enter();
            }

            /// <summary>
            /// Returns true while the runner is still working. Once the runner is Done, it drops
            /// the runner and returns false, and every later call also returns false.
            /// </summary>
            internal bool MoveNext(double now)
            {
                if (this._runner != null)
                {
                    this._runner.Tick(now);
                    if (!this._runner.Done)
                    {
                        return true;
                    }
                    this._runner = null;
                }
                return false;
            }

            /// <summary>
            /// Disposes and drops the runner. Does nothing when no runner is held.
            /// </summary>
            internal void Clear()
            {
                if (this._runner != null)
                {
                    this._runner.Dispose();
                    this._runner = null;
                }
            }

            /// <summary>
            /// Runs when the context is reset, so a runner that is still attacking is disposed as
            /// well.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                this.Clear();
            }
        }
    }
}
