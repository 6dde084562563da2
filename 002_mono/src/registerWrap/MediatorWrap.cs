using game.mediator.enums;
using game.mediator;

namespace registerWrap 
{
	public class MediatorWrap 
	{
		private static bool register = false;

		public static void Init()
		{
			// Registration runs at most once per process unless Init re-enters while it is
			// running.
			if (!register)
			{
				new MediatorWrap().Register();
			}
			register = true;
		}

		private void Register()
		{
            // Each MediatorType gets one controller class here; NONE falls back to the
            // BaseMediator type.
            MediatorFactory.Add<BaseMediator>(MediatorType.NONE);
            MediatorFactory.Add<FreeMediator>(MediatorType.FREE);
            MediatorFactory.Add<CoverMediator>(MediatorType.COVER);
            MediatorFactory.Add<ChildMediator>(MediatorType.CHILD);
            MediatorFactory.Add<TempMediator>(MediatorType.TEMP);
		}
	}
}
