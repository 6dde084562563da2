namespace game.ui {
    /// <summary>
    /// Wraps the object a panel is placed against (AutoPosition_Dll unwraps it to target).
    /// </summary>
    public class SnapData {
        public object target;
    }
}
