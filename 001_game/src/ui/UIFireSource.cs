/*
 * Fixed attack source for previewing one effect. The effect name is wrapped in a one-item array
 * and exposed as fxlist. All other values are constants: range 0 to 10, animation speed 1, zero
 * IDs and cooldown. Buff queries and canBreak return 0, and setStyle ignores its input.
 */
using game.ai.machine.vo;

namespace game.ui
{
    internal class UIFireSource : IAttackSource
    {
        private string[] _fx;

        public long uuid => 0;
        
        public object fxlist => _fx;
        
        public float minRange => 0;
        
        public float maxRange => 10;
        
        public float animSpeed => 1;
        
        public float fireRangeMul => 0;
        
        public int locateMode => 0;
        
        public string locatePrefab => string.Empty;
        
        public long skillId => 0;
        
        public int typeSkillId => 0;
        
        public int fireMode => 0;//单体
        
        public float cd => 0;

        public float getBuffProperty(int type)
        {
            return 0;
        }
        
        

        public int canBreak(IAttackSource other)
        {
            return 0;
        }

        public void setStyle(int type, string style)
        {
           
        }

        public UIFireSource(string fx)
        {
            _fx = new[]{fx};
        }
    }
}
