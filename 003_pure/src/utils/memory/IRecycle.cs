/*
 * Reset contract for reusable objects, plus a two-value lifetime enum.
 */
namespace pure.utils.memory
{
	public interface IRecycle
	{
		void Reset();
	}
	
	public enum LifeMode 
	{
		LongLife,
		SceneLife
	}
}
