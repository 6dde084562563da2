namespace game.ai.machine
{
    /// <summary>
    /// How the host moves, as written to the MOVE_MODE machine parameter: 0 stops, 1 follows a
    /// held move, 2 walks to a clicked point, 4 goes to the target to act on it (these are the
    /// numbers the task and move actions write directly).
    /// </summary>
    public enum MoveMode
    {
        Normal = 0,
        Shift = 1,
        Click = 2,
        Interact = 4,
    }
}
