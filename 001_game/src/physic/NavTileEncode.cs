/*
 * Serializes a NavTileMap into bytes as a fixed marker, a header and a nested tile block, in the
 * order NavTileDecode reads them back. No compression is applied here.
 */
using pure.database;
using pure.refactor.serialize;

namespace game.physic
{
    public static class NavTileEncode
    {
        public static byte[] Encode(NavTileMap nav)
        {
            ByteWriter wr = new ByteWriter();

            wr.WriteUint(4206676911u); // magic code
            // The version is always written as 1, not taken from nav.version.
            wr.WriteInt(1); // verion
            wr.WriteInt(nav.col);
            wr.WriteInt(nav.row);
            wr.WriteFloat(nav.tileSize);
            wr.WriteInt(nav.sub);
            
            wr.WriteFloat(nav.diagonalCost);

            write_tiles(nav, wr);

            return wr.ToBuffer();
        }


        /// <summary>
        /// The count comes from nav.tiles.Length; Decode rejects data where it differs from col ×
        /// row.
        /// </summary>
        private static void write_tiles(NavTileMap nav, ByteWriter to)
        {
            ByteWriter tiles = new ByteWriter();
            tiles.WriteInt(nav.tiles.Length);
            for (int i = 0; i < nav.tiles.Length; i++)
            {
                var tile = nav.tiles[i];
                tiles.WriteByte(tile.mode);
                tiles.WriteInt(tile.maxCount);
                tiles.WriteInt(tile.layer);
                tiles.WriteFloat(tile.cost);
            }

            to.WriteChild(tiles);
        }
    }
}
