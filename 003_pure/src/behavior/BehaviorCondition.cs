/*
 * Abstract marker base for condition nodes; it adds nothing beyond BehaviorTree's start and update
 * contract.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

namespace pure.behavior
{

    public abstract class BehaviorCondition<T1, T2> : BehaviorTree<T1, T2> where T1 : class, IBehaviorInput where T2 : class, IBehaviorOutput
    {

        
    }
}
