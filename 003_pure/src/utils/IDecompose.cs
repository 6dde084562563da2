/*
 * Lists operator and punctuation token kinds, numeric priority levels for them, and the two
 * operand kinds, number and boolean.
 */
namespace pure.utils
{
    /// <summary>
    /// Members have no explicit values, so each number follows declaration order from LeftBrace =
    /// 0. Inserting a member shifts every later one.
    /// </summary>
    enum OperatorType
    {
        LeftBrace, // (
        RightBrace, // )
        LeftBracket,
        RightBracket,
        
        Not, // !
        Positive, // +
        Negative, // -
        
        Sin,
        Cos,
        Tan,
        Atan,
        Pow,
        Sqrt,
        Random,
        Round,
        Max,
        Min,
        
        Muliply, // *
        Divide, // /
        Mod, // %
        Add,
        Floor,
        Ceil,
        Abs,
        Substract, // -

        Less, // <
        LessEqual, // <=
        Greater, // >
        GreaterEqual, // >=
        Eqaul, // ==
        NotEqual, // !=
        
        And, // &&
        Or, // ||
        
        Comma,
        Colon,
        Quest,
        End,
        
        LeftShift,
        RightShift,
        
        Product,
        Either,
        
        Err
    }
    
    /// <summary>
    /// Priorities are plain ints with gaps between the levels. BIT_WISE_LOGICAL takes BIT_WISE's
    /// value of 28, so the two rank equal wherever priorities are compared.
    /// </summary>
    static class OperatePriority
	{
		internal const int BRACE = 3;
		internal const int SIGN = 18;
		internal const int FUNC = 15;

		internal const int MUL_DIV = 20;
		internal const int ADD_SUB = 25;

		internal const int BIT_WISE = 28; 
		internal const int BIT_WISE_LOGICAL = BIT_WISE; 
		internal const int BOOLEAN = 30;

		internal const int BOOLEAN_RELATION = 31;

		internal const int TRIANRY = 35;
		internal const int COMMA = 100; 
	}

    /// <summary>
    /// NUMBER is 0, so a default or uninitialised OperandType reads as NUMBER.
    /// </summary>
    enum OperandType
    {
        NUMBER = 0, // 数
        BOOLEAN // 布尔
    }
}
