/*
 * Sequential enum Color, Float, Bool, valued 0 to 2.
 */
namespace game.ai.entity
{
	public enum ShaderPropertyType
	{
		Color,
		Float,
		Bool
	}
}
