namespace game.ui
{
    /// <summary>
    /// The actions a ListEvent carries; Click is 0, the one that changes the selection.
    /// </summary>
    public static class ListEventType
    {
        public const int Click = 0;
    }
}
