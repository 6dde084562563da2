/*
 * Timed buff that, while attached, adds its relation flags to the entity's relation by bitwise OR;
 * it never clears flags already set.
 */
using game.ai.entity;
using pure.stateMachine;

namespace game.ai.auxliliary
{
	public class AuxBuff_Relation : TimeoutAuxiliary,IAuxBuff,IRelationModifier
	{
		private readonly Relation _relation;
		public long buffId { get; }
		public AuxBuff_Relation(long id,double due,Relation relation):base(due)
		{
			buffId = id;
			_relation = relation;
		}
		
		void IRelationModifier.Modify(IModelEntity self, ref Relation value)
		{
			value = value | _relation;
		}
	}
}
