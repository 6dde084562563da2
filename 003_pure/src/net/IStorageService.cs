/*
 * Describes a storage service that produces loaders and remote files for requests. SetName and
 * SetVersion return the service so the calls can be chained, and GetUniqueId identifies it.
 */
namespace pure.net {
    public interface IStorageService {
        IRemoteMemoryLoader GetLoader(Request req);

        IStorageService SetName(string file);
        IStorageService SetVersion(long v);
        string GetUniqueId();

        IRemoteFile GetFile(Req_File req);
        IRemoteFile GetAsset(Req_AssetFile req);
        IRemoteFileLoader GetFileLoader(Req_File req);
    }
}
