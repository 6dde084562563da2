/*
 * Holds two EventArea references and a Polygen array for inspector setup, with no behaviour.
 */
using pure.utils.polygen;
using UnityEngine;

namespace mono.scene {
    public class AreaCombine : MonoBehaviour {
        
        public EventArea areaA;
        public EventArea areaB;
        
        public Polygen[] polygens = new Polygen[0];
    }
}
