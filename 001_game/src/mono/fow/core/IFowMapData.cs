/*
 * Grid map data generated from a start point, per-cell step sizes and a height range, then read as
 * a boolean for each (i, j) cell.
 */
namespace game.mono.fow.core {
    public interface IFowMapData {
        void GenerateMapData(float beginx, float beginy, float deltax, float deltay, float heightRange);
        bool isPregeneration { get; }
        bool this[int i, int j] { get; }
    }
}
