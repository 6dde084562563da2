/*
 * Holds the personality numbers for one NPC: a serialized array of property units, an honor value,
 * nine integer trait values that each start at 500, a range for calling help and a two-component
 * investigate range. GetValue lets other code read any of these traits by its string name instead
 * of by field.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace game.ai.personality
{
    [Serializable]
    public class Personality
    {
        [SerializeField]
        protected NpcPropertyUnit[]      _units = Array.Empty<NpcPropertyUnit>();
        
        public int honor;                                                         // 秉性

        public int firm          = 500;                                           // 坚定值
        public int voluntary     = 500;                                           // 自愿值
        public int justice       = 500;                                           // 正义值
        public int guard         = 500;                                           // 守护值
        public int alarm         = 500;                                           // 警惕值
        public int duty          = 500;                                           // 职责值
        public int seekHelp      = 500;                                           // 求助值
        public int help          = 500;                                           // 帮助值
        public int survival      = 500;                                           // 逃脱值

        /// <summary>
        /// The inspector limits this value to between 0.1 and 50.
        /// </summary>
        [Range(0.1f,50)]
        public float callHelpRange = 2;

        public Vector2 investigateRange = new Vector2(2,5);

        /// <summary>
        /// Looks a trait up by exact, case-sensitive name. Any name that is not listed, null
        /// included, falls to the default case and returns 0, so a misspelt key quietly reads as
        /// zero instead of failing.
        /// </summary>
        public float GetValue(string key)
        {
            switch (key)
            {
                case "firm"       : return firm      ;                               // 坚定值
                case "voluntary"  : return voluntary ;                               // 自愿值         
                case "justice"    : return justice   ;                               // 正义值         
                case "guard"      : return guard     ;                               // 守护值         
                case "alarm"      : return alarm     ;                               // 警惕值         
                case "duty"       : return duty      ;                               // 职责值         
                case "seekHelp"   : return seekHelp  ;                               // 求助值         
                case "help"       : return help      ;                               // 帮助值         
                case "survival"   :
                // Both spellings resolve to the survival field.
                case "survivial"  : return survival  ;                               // 逃脱值
                // Honor is matched here too, although it has no default value of 500 like the
                // other traits.
                case "honor" : return honor;
                default: return 0;
            }
        }
    }
}
