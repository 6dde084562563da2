/*
 * Converts a JSON node into a storage service configuration.
 */
using pure.utils.json;

namespace pure.net {
    public delegate IStorageServiceConfig ParseStorgeConfigCallback(JsonNode jo);
}
