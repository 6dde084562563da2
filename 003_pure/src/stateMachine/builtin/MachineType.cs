/*
 * Defines the string keys that identify state machine node kinds: parameters, machines,
 * transitions, special states, built-in actions, composite actions, decorators and conditions. The
 * composite, decorator and some condition keys use a prefix and a colon, such as
 * "action:sequence", "deco:repeat" or "condition:or". These are const fields, so their values are
 * copied into every caller when it is compiled; changing a value requires rebuilding every user.
 */
namespace pure.stateMachine.builtin {
    public static class MachineType {
        public const string PARAMETER = "parameter";
        public const string MACHINE = "machine";
        public const string TRANSITION = "transition";
        public const string STATE_ACTION = "action";
        public const string STATE_ANY = "any";
        public const string STATE_EXIT = "exit";
        public const string STATE_MACHINE = "state:machine";

        public const string DEBUG_SCOPE = "debugScope";

        /// <summary>
        /// The action keys from here through ACTION_REWIND_PARAMETER are plain camelCase words with
        /// no prefix.
        /// </summary>
        public const string ACTION_PARAM_SET = "paramSetter";
        public const string ACTION_DELAY = "actionDelay";
        public const string ACTION_LUA = "luaAction";
        public const string ACTION_NOTHING = "actionNothing";
        public const string ACTION_SET_INITED = "actionSetInited";
        public const string ACTION_SUB_CONTROL = "actionSubControl";
        public const string ACTION_REWIND_PARAMETER = "actionRewindParam";

        /// <summary>
        /// This key uses the ai: prefix rather than action:, even though it sits with the composite
        /// action keys.
        /// </summary>
        public const string ACTION_BLOCK_BY_PARAM = "ai:blockByParamSet";
        public const string ACTION_SEQUENCE = "action:sequence";
        public const string ACTION_PARALLEL = "action:parallel";
        public const string ACTION_SELECTOR = "action:selector";
        public const string ACTION_PARALLEL_SELECTOR = "action:parallelSelector";
        public const string ACTION_RANDOM_SEQUENCE = "action:randomSequence";

        public const string DECO_RANDOM_ELEMENT = "deco:randomElement";
        public const string DECO_UNTIL_SUCCESS = "deco:untilSuccess";
        public const string DECO_UNTIL_FAILURE = "deco:untilFailure";
        public const string DECO_REPEAT = "deco:repeat";

        public const string CON_ANY = "conditionAny";
        public const string CON_INITED = "conditionCpxInited";

        /// <summary>
        /// This value is all lowercase, unlike the camelCase keys around it, so it has to be
        /// matched exactly as written.
        /// </summary>
        public const string CON_MACHINE_PARAMETER = "parameterchecker";
        public const string CON_LUA = "luaCondition";
        public const string CON_OR = "condition:or";
        public const string CON_AND = "condition:and";
    }
}
