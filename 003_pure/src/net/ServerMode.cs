/*
 * Chooses between running standalone and running against a server.
 */
namespace pure.net {
    public enum ServerMode {
        Standalone,
        Server
    }
}
