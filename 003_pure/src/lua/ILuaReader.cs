/*
 * Describes an internal reader. ReadFile returns an IEnumerator that is stepped as a coroutine,
 * and progress reports a float.
 */
using System.Collections;
using pure.ticker;

namespace pure.lua {
    interface ILuaReader {
        float progress { get; }
        IEnumerator ReadFile();
    }
}
