/*
 * Condition that reads an entity property, optionally divides it by another property, and compares
 * the result with targetValue using compareMode.
 */
using game.ai.entity;
using pure.stateMachine.machine;
using pure.utils.enumeration;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.machine.condition.core
{
    [CpxCondition("runtimeparameter")]
    public class AICon_RuntimeParameter : CpxCondition
    {
        public int paramType;
        public ValueCompareType compareMode;
        public ValueMethod valueType;
        public int denominatorType;
        public float targetValue;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity != null)
            {
                var value = entity.propertyCollection.Get(paramType);
                // With Percent, the value is divided by the property named by denominatorType. For
                // example, 30 over 120 gives 0.25, which is then compared with a targetValue of
                // 0.25.
                if (valueType == ValueMethod.Percent)
                {
                    var denominator = entity.propertyCollection.Get(denominatorType);
                    value /= denominator;
                }

                return value.Compare(targetValue, compareMode);
            }

            // An entity that is not a model entity fails for every compare mode.
            return false;
        }
    }
}
