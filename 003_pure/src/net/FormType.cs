/*
 * Gives the two form kinds a request can use, WWW and Json.
 */
namespace pure.net {
    public enum FormType {
        WWW,

        Json
    }
}
