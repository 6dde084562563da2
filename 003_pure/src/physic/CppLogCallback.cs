/*
 * Receives log output as a message string together with an int type code.
 */
namespace pure.physic {
    public delegate void CppLogCallback(string msg, int type);
}
