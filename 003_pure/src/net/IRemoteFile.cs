namespace pure.net
{
    /// <summary>
    /// One file being fetched from the resource site: the storage services hand it out, and the
    /// queue runs it as it runs any load (ILoadRunner).
    /// </summary>
    public interface IRemoteFile : ILoadRunner
    {
    }
}
