/*
 * A login bar interface whose SetKeep, SetVersion and SetPhase return the same interface so calls
 * can chain; the error and progress calls return nothing, and the bar is IDisposable.
 */
using System;
using pure.assetdb;

namespace game.entry
{
    public interface ILoginBar : IDisposable
    {
        ILoginBar       SetKeep(bool val);
        ILoginBar       SetVersion(VersionData v);       
        ILoginBar       SetPhase(int v);
        void            ShowError(string err);
        void            ShowErrorCode(int code);
        void            SetProgress(float loaded, float total);
    }
}
