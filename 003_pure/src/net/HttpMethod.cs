/*
 * Gives the two HTTP verbs available here, GET and POST.
 */
namespace pure.net {
    public enum HttpMethod {
        Get,
        Post
    }
}
