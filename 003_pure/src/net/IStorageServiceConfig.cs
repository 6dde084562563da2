/*
 * Describes a configuration that yields the storage service it describes through GetService.
 */
namespace pure.net {
    public interface IStorageServiceConfig {
        IStorageService GetService();
    }
}
