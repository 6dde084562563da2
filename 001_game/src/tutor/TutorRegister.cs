/*
 * The base for tutorial registers: each one registers under tutorKey with TutorCenter in Start.
 * Subclasses supply the focus lookup but cannot override Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.tutor
{
    [DisallowMultipleComponent]
    public abstract class TutorRegister : UIBehaviour
    {
        public string tutorKey;
        public string tutorChn;

        public abstract TutorRegisterType registerType { get; }
        public abstract UIBehaviour GetFocus(object arg);

        protected sealed override void Start()
        {
            TutorCenter.Register(tutorKey, this);
        }
    }
}
