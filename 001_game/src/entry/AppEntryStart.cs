// ReSharper disable InconsistentNaming
using System.Collections;

namespace game.entry
{
    public class AppEntryStarter : IEntryStart, ITreeTask
    {
        public int indent => 0;

        /// <summary>
        /// The four start steps run in this order inside a GameTask_Sequence.
        /// </summary>
        private static GameTask[] get_task()
        {
            return new GameTask[]
            {
                new BeginTask_LoadConfig(),
                new BeginTask_InitSystem(),
                new BeginTask_RotateApp(),
                new BeginTask_Login(),
            };
        }

        /// <summary>
        /// Runs the sequence one indent level deeper than this starter, stepping it once per frame.
        /// If the sequence failed, its error message is logged, and the enumerator still ends
        /// normally in either case.
        /// </summary>
        public IEnumerator Start()
        {
            using (new EntryPrint(this))
            {
                var task = new GameTask_Sequence()
                {
                    tasks = get_task(),
                    indent = indent + 1,
                };

                var e1 = task.Execute();
                while (e1.MoveNext()) yield return null;

                if (task.error)
                {
                    pure.utils.debug.GlobalLogger.Error(task.errmsg);
                }
            }
        }
    }

    internal abstract class BeginTask : GameTask
    {
    }

    internal class BeginTask_HideLogo : BeginTask
    {
        protected override IEnumerator Run()
        {
            // Waits one frame, then destroys the start logo if there is one and clears the
            // reference.
            yield return null;

            if (entity.startLogo != null)
            {
                entity.startLogo.Destroy();
                entity.startLogo = null;
            }

            isDone = true;
        }
    }

    internal class BeginTask_BindWrap : GameTask
    {
        private const pure.assetdb.BindMethod bindMethod = pure.assetdb.BindMethod.lua_only;
        private const bool async = false;

        /// <summary>
        /// bind ends in its first step, so binding with the lua_only method happens synchronously
        /// on the first MoveNext.
        /// </summary>
        protected override IEnumerator Run()
        {
            var e2 = bind();
            while (e2.MoveNext()) yield return null;
        }

        private IEnumerator bind()
        {
            new pure.assetdb.BindRunner(bindMethod).Bind();
            yield break;
        }
    }
}
