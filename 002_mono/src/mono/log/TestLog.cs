/*
 * MonoBehaviour with serialized fields only; no code shown here reads or writes them.
 */
using game.ui;
using pure.utils.memory;
using UnityEngine;

namespace mono.log
{
    public class TestLog : MonoBehaviour
    {
        public int pool;
        public string content;
        public GameObject prefab;
        public GameObject reference;
    }
}
