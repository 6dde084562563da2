namespace pure.utils.input
{
    /// <summary>
    /// Marks the on-screen sticks and skill triggers that drive an entity's input heap.
    /// </summary>
    public interface IJoystick
    {
    }
}
