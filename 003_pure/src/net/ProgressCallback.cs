/*
 * Reports progress with an increment since the previous report and a flag that says whether
 * loading is done.
 */
namespace pure.net {
    public delegate void ProgressCallback(long increment, bool done);
}
