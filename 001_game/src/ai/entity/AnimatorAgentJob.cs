/*
 * Helpers write animator parameter values into an entity's AnimCollection rather than into an
 * Animator. Each write copies the stored parameter and sets its type and value. A Float, Int or
 * Bool write is skipped when nothing changed; otherwise the parameter's frame and the collection's
 * frame are both incremented, so a reader can detect the change. The part jobs address the
 * collection for a named bone, while AnimatorSetJob and AnimatorPlayJob address the main
 * collection. The speed job first lets every attach implementing IAnimSpeedModifier adjust the
 * value, then writes the speed.
 */
using pure.utils.debug;
using UnityEngine;
using game.mono;
using pure.stateMachine;
using pure.utils.animation;

namespace game.ai.entity
{
    public struct AnimatorPartSetJob
    {
        public void Call(IAnimable self, string bone, string property, AnimatorControllerParameterType type, float val)
        {
            if (self == null || self.isDisposed) return;
            // The name is hashed with Animator.StringToHash, then the call goes to the int
            // overload.
            var hashForProperty = Animator.StringToHash(property);
            Call(self, bone, hashForProperty, type, val);
        }

        public void Call(IAnimable self, string bone, int property, AnimatorControllerParameterType type, float val)
        {
            if (self == null || self.isDisposed) return;
            var ac = self.animCollection[bone];
            var arg = ac[property];
            var tmpVal = arg;
            tmpVal.type = type;
            tmpVal.value = val;
            // A Trigger write is never skipped, so firing it again with the same value 1 still
            // registers. Any type outside the four listed throws.
            switch (type)
            {
                case AnimatorControllerParameterType.Float:
                case AnimatorControllerParameterType.Int:
                case AnimatorControllerParameterType.Bool:
                    if (tmpVal == arg) return;
                    break;
                case AnimatorControllerParameterType.Trigger:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // The parameter's own frame and the bone collection's frame both go up, marking the
            // change.
            tmpVal.frame++;
            ac[property] = tmpVal;
            ac.frame++;
        }
    }

    public struct AnimatorPartPlayJob
    {
        public void Call(IAnimable self, string bone, int state)
        {
            // A state id is written as a Trigger with value 1 on the given bone.
            new AnimatorPartSetJob().Call(self, bone, state, AnimatorControllerParameterType.Trigger, 1);
        }
    }

    struct AnimatorPartRewindJob
    {
        public void Call(IModelEntity self, string bone)
        {
            if (self == null || self.isDisposed) return;
            GlobalLogger.Error("NotImplementMethod");
        }
    }

    public struct AnimatorSetJob
    {
        /// <summary>
        /// Unlike the part version, properties for which AnimatorType.IsMandatory is true are
        /// always written, even when unchanged, and unknown types are not rejected.
        /// </summary>
        private static void intenal_call(AnimCollection.Collection main,
            int property,
            AnimatorControllerParameterType type,
            float val)
        {
            var arg = main[property];
            var tmpVal = arg;
            tmpVal.type = type;
            tmpVal.value = val;
            if (!AnimatorType.IsMandatory(property))
            {
                switch (type)
                {
                    case AnimatorControllerParameterType.Float:
                    case AnimatorControllerParameterType.Int:
                    case AnimatorControllerParameterType.Bool:
                        if (tmpVal == arg) return;
                        break;
                    default:
                        break;
                }
            }
            tmpVal.frame++;
            main[property] = tmpVal;
            main.frame++;
        }
        private static void intenal_call(IAnimable self,
            int property,
            AnimatorControllerParameterType type,
            float val)
        {
            // A null or disposed animable is ignored here, but the AnimCollection overloads have
            // no such guard.
            if (self == null || self.isDisposed) return;
            intenal_call(self.animCollection.main, property, type, val);
        }
        /// <summary>
        /// Returns this so calls can be chained. SetInt and the other setters return a new instance
        /// instead, which is the same thing because the struct has no fields.
        /// </summary>
        public AnimatorSetJob Call(IAnimable self, int property, AnimatorControllerParameterType type, float val)
        {
            intenal_call(self, property, type, val);
            return this;
        }
        
        public AnimatorSetJob Call(AnimCollection ac, int property, AnimatorControllerParameterType type, float val)
        {
            intenal_call(ac.main, property, type, val);
            return this;
        }
        
        public AnimatorSetJob Call(AnimCollection.Collection ac, int property, AnimatorControllerParameterType type, float val)
        {
            intenal_call(ac, property, type, val);
            return this;
        }

        
        public AnimatorSetJob SetInt(IAnimable self, int property, int val)
        {
            intenal_call(self, property, AnimatorControllerParameterType.Int, val);
            return new AnimatorSetJob();
        }
        
        public AnimatorSetJob SetBool(IAnimable self, int property, bool val)
        {
            // A bool is stored as 1 for true and 0 for false.
            intenal_call(self, property, AnimatorControllerParameterType.Bool, val ? 1 : 0);
            return new AnimatorSetJob();
        }

        public AnimatorSetJob SetFloat(IAnimable self, int property, float val)
        {
            intenal_call(self, property, AnimatorControllerParameterType.Float, val);
            return new AnimatorSetJob();
        }

        public AnimatorSetJob Trigger(IAnimable self, int property)
        {
            intenal_call(self, property, AnimatorControllerParameterType.Trigger, 1);
            return new AnimatorSetJob();
        }
    }

    public struct AnimatorPlayJob
    {
        public void Call(IAnimable self, int state)
        {
            new AnimatorSetJob().Call(self, state, AnimatorControllerParameterType.Trigger, 1);
        }
    }

    struct AnimatorRewindJob
    {
        public void Call(IModelEntity self)
        {
            if (self == null || self.isDisposed) return;
            GlobalLogger.Error("NotImplementMethod");
        }
    }

    struct AnimatorSpeedJob
    {
        public void Call(IModelEntity self, float value)
        {
            if (self == null || self.isDisposed) return;
            // Attaches are visited in index order and take value by ref, so each modifier sees the
            // result of the ones before it.
            var _cnt = self.countAttaches;
            for (var _ind = 0; _ind < _cnt; _ind++)
            {
                var _att = self.GetAttachAt(_ind) as IAnimSpeedModifier;
                if (_att == null) continue;
                _att.Modify(self, ref value);
            }
            var ac = self.animCollection.main;
            // A change of 0.0001 or less is ignored. For example, 1.00005 against a stored 1.0
            // writes nothing and leaves the frame alone.
            if (System.Math.Abs(ac.speed - value) <= 0.0001) return;
            ac.frame++;
            ac.speed = value;
        }
    }
}
