namespace game.mono.fow
{
    /// <summary>
    /// A cell of the fog map, x across and y along the world z axis.
    /// </summary>
    public struct FowMapPos
    {
        public int x;
        public int y;

        public FowMapPos(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Cell counts of the fog map.
    /// </summary>
    public struct FowMapSize
    {
        public int w;
        public int h;
    }
}
