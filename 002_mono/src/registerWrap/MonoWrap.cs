/*
 * Runs a one-time registration guarded by a static flag, but RegMono, its only step, has an empty
 * body.
 */
namespace registerWrap 
{
	public class MonoWrap 
	{
		private static bool register = false;

		public static void Init()
		{
			if (!register)
			{
				new MonoWrap().Register();
			}
			register = true;
		}

		private void Register()
		{
            RegMono();
        }
		
        private void RegMono()
        {
        }
	}
}
