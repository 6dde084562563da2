/*
 * Holds native result codes. OK, equal to 0, is the only member declared.
 */
namespace pure.cpp {
    public enum GameCppError {
        OK = 0,

    }
}
