namespace pure.physic {
    public partial struct PhysicStatus {
        /// <summary>
        /// No physics at all: no gravity, geometry, collision or avoidance.
        /// </summary>
        public const PhysicMode disabled = PhysicMode.None;
    }
}
