/*
 * Empty MonoBehaviour with no members; the imported namespaces go unused.
 */
using UnityEngine;
using game.lua;
using XLua;

namespace mono.test {
    public class TestLuaThread : MonoBehaviour {
    }
}
