namespace pure.behavior
{
    /// <summary>
    /// What a tree run writes its results to.
    /// </summary>
    public interface IBehaviorOutput
    {
    }

    /// <summary>
    /// A root node: it hands out and takes back the work data of one run of its tree.
    /// </summary>
    public interface IBehaviorTreeRoot
    {
        BtWorkData GetWorkData();
        void BackWorkData(BtWorkData data);
    }

    /// <summary>
    /// A node that holds children.
    /// </summary>
    public interface IBTreeGroup
    {
    }

    /// <summary>
    /// A group node that combines its children's results.
    /// </summary>
    public interface IBTreeComposite : IBTreeGroup
    {
    }

    public interface IBTreeCompositeSequence : IBTreeComposite
    {
    }

    public interface IBTreeCompositeSequenceSelector : IBTreeComposite
    {
    }

    public interface IBTreeCompositeParallel : IBTreeComposite
    {
    }
}
