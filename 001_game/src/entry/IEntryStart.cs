/*
 * An entry task whose Start returns an IEnumerator for step-by-step running.
 */
using System.Collections;

namespace game.entry
{

    public interface IEntryStart : ITreeTask
    {
        IEnumerator Start();
    }
}
