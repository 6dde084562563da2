/*
 * Describes one animation clip: its name, its file, an integer key, and the asset pointers that
 * follow it.
 */
using System.Collections.Generic;
using pure.assetdb;

namespace game.asset
{

    /// <summary>
    /// 动画clip 信息
    /// </summary>
    public interface IAnimClipInfo 
    {
        string            GetClipName();
        string            GetFile();
        int               GetAnimKey();
        IList<AssetPtr>   GetFollows(); 
    }

}
