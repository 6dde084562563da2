/*
 * Registers five mediator classes with MediatorFactory, each keyed by its own MediatorType value,
 * and a static flag keeps repeated Init calls from registering again.
 */
using game.mediator.enums;
using game.mediator;

namespace registerWrap 
{
	public class MediatorWrap 
	{
		private static bool register = false;

		public static void Init()
		{
			// Only the first Init call registers; later calls just set the flag again.
			if (!register)
			{
				new MediatorWrap().Register();
			}
			register = true;
		}

		private void Register()
		{
            MediatorFactory.Add<BaseMediator>(MediatorType.Base);
            MediatorFactory.Add<FreeMediator>(MediatorType.Free);
            MediatorFactory.Add<CoverMediator>(MediatorType.Cover);
            MediatorFactory.Add<ChildMediator>(MediatorType.Child);
            MediatorFactory.Add<TempMediator>(MediatorType.Temporary);
		}
	}
}
