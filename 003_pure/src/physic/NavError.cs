/*
 * Gives navigation result codes. OK is 0 and every error is negative, grouped by hundreds: -100s
 * for memory and pointers, -200s for path search, and -300s for target lookup.
 */
namespace pure.physic {
    public enum NavError {
        OK = 0,
        ERR_OUT_MEM = -100,
        ERR_NULL_PTR = -102,
        ERR_OVER_MAX_LOOP = -201,
        ERR_OPEN_EMPTY = -202,
        ERR_PATH_FIND_FAIL = -203,
        ERR_INSUFFICENT_BUFFER = -204,
        ERR_NO_TARGET_FOUND = -301,
    }
}
