/*
 * Reads a tile map written by NavTileEncode back into an existing NavTileMap. get_buffer accepts
 * the bytes raw or zipped: it checks the leading marker, unzips and checks again on a mismatch,
 * and throws if the marker is still wrong. Decode then reads the header and a nested tile block in
 * the order Encode writes them.
 */
using System;
using pure.refactor.serialize;
using pure.utils.debug;
using UnityEngine;

namespace game.physic
{
    public class NavTileDecode
    {
        private static ByteReader get_buffer(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            var rd = new ByteReader(data);

            var magic_code = rd.ReadUint();

            if (magic_code != 4206676911u)
            {
                data = ByteArrayTools.UnZip(data);
                rd = new ByteReader(data);
                magic_code = rd.ReadUint();
            }

            if (magic_code != 4206676911u)
            {
                throw new Exception("Magic code wrong");
            }

            return rd;
        }
        
        /// <summary>
        /// Null or empty data resets nav to an empty map with default settings. A tile count that
        /// differs from col × row logs an error and zeroes col and row, but leaves tiles unchanged.
        /// The map is filled in place and the same instance is returned.
        /// </summary>
        public static NavTileMap Decode(byte[] data, NavTileMap nav)
        {
            var rd = get_buffer(data);
            if (rd == null)
            {
                nav.row = 0;
                nav.col = 0;
                nav.tileSize = 1;
                nav.sub = 1;
                nav.tiles.Clear();
                nav.diagonalCost = 1.414f;
                nav.version = 1;
                return nav;
            }

            nav.version = rd.ReadInt();
            nav.col = rd.ReadInt();
            nav.row = rd.ReadInt();
            nav.tileSize = rd.ReadFloat();
            nav.sub = rd.ReadInt();
            nav.diagonalCost = rd.ReadFloat();

            var sbuf = rd.ReadChild();
            var count = sbuf.ReadInt();

            if (count != nav.col * nav.row)
            {
                Debug.LogError($"r:{nav.row} x c {nav.col} != size {count}");
                nav.col = 0;
                nav.row = 0;
                return nav;
            }
            
            NavTileMap.Tile[] tiles=new NavTileMap.Tile[count];
            for (int i = 0; i < tiles.Length; i++)
            {
                    // Field order must match write_tiles: mode, maxCount, layer, cost.
                    NavTileMap.Tile tile = new NavTileMap.Tile()
                    {
                        
                        mode = sbuf.ReadByte(),
                        maxCount = sbuf.ReadInt(),
                        layer = sbuf.ReadInt(),
                        cost = sbuf.ReadFloat()
                    };

                    tiles[i] = tile;

            }

            nav.tiles.Set(nav.row, nav.col, tiles);
            return nav;
        }
    }
}
