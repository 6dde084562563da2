/*
 * Condition node that compares one property of a chosen entity against a configured value. The
 * entity is the host for Self; for any other target type it is a side of the attack message in
 * input.message, where ActivePart picks sideA and anything else picks sideB. Entities under the
 * chaos control mode skip the comparison and pass or fail at random.
 */
using game.ai.entity;
using game.ai.personality.core;
using game.ai.personality.message;
using game.mono.data;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.utils.enumeration;
using pure.utils.mathTools;
using pure.utils.memory;
using System;
using UnityEngine;

namespace game.ai.personality.condition
{
    /// <summary>
    /// 对方属性
    /// </summary>
    [TreeAttribute("person:property")]
    public class Personality_Property : PersonalityBase
    {
        public int propertyId;
        public ActionTarget targetType;
        public ValueCompareType compare;
        public float value;
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            var model = input.host;
            // Any non-Self target type needs an attack message, otherwise this throws.
            if (targetType != ActionTarget.Self)
            {
                if (!(input.message is Message_Attack atk))
                    throw new Exception($"targetType {targetType} require attack message");
                model = targetType == ActionTarget.ActivePart ? atk.sideA : atk.sideB;
            }
            // A missing side, such as the null sideB of a sight-iterator message, fails here
            // instead of throwing.
            if (model == null || !model.active)
                return BehaviorStatus.Failure;
            // Under chaos, a nextRandom of 0.3 gives Success and 0.7 gives Failure, whatever the
            // property holds.
            if ((model.buffMode & BuffControlMode.Chaos) != 0)
            {
                if (model.nextRandom >= 0.5f)
                    return BehaviorStatus.Failure;
                else
                    return BehaviorStatus.Success;
            }
            var pvalue = model.propertyCollection.Get(propertyId);
            var result = pvalue.Compare(value, compare);
            var state = result ? BehaviorStatus.Success : BehaviorStatus.Failure;
            // Only failures are logged, and only when the input's debuging flag is set.
            if (input.debuging && state == BehaviorStatus.Failure)
                Debug.Log($"{model.name}.{propertyId} [{pvalue}] {compare} {value} is false");
            return state;
        }
    }
}
