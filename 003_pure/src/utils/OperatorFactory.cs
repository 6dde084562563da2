/*
 * Maps operator spellings to the shared operator instances that compile places in token lists. The
 * static constructor fills the table and records the longest spelling; GetOpertate then matches
 * the longest key at a position and moves the caller's index past it. Lookups by name and by type
 * let compile turn signs into 'ng' or 'pg' and find the End symbol.
 */
using System.Collections.Generic;
using System.Linq;


namespace pure.utils
{
    internal static class OperatorFactory
    {
        /// <summary>
        /// Keys are lower-case spellings, and several keys can share one operator class, such as
        /// '&amp;&amp;' and 'and'; each lookup returns the same stored instance.
        /// </summary>
        private static Dictionary<string, Operator> m_factory;
        private static int maxRange;
        /// <summary>
        /// maxRange starts at 5 and grows to the longest key; with the keys registered here that is
        /// 'random', so it ends at 6.
        /// </summary>
        static OperatorFactory()
        {
            m_factory = new Dictionary<string, Operator>();
            maxRange = 5;
            InitPool();

            foreach (var key in m_factory.Keys)
            {
                if (key.Length > maxRange)
                {
                    maxRange = key.Length;
                }
            }
        }

        /// <summary>
        /// When useBinary is false, a leading '+' or '-' is read as a sign and prt advances by one;
        /// otherwise, and for other characters, the longest-match lookup decides.
        /// </summary>
        internal static Operator GetOpertate(string expression, ref int prt, bool useBinary)
        {
            if (useBinary == false)
            {
                string v = expression.Substring(prt, 1);
                if (v == "+")
                {
                    prt++;
                    return m_factory[OperatorFactory.GetOperatorName(OperatorType.Positive)];
                }
                else if (v == "-")
                {
                    prt++;
                    return m_factory[OperatorFactory.GetOperatorName(OperatorType.Negative)];
                }
            }
            return GetOpertate(expression, ref prt);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unregistered name.
        /// </summary>
        internal static Operator GetOperatorByName(string operatorName)
        {
            return m_factory[operatorName];
        }

        /// <summary>
        /// Tries the longest slice first and shrinks it one character at a time, so '&gt;=' wins
        /// over '&gt;' and 'atan' is read whole; on a match prt moves past the key, otherwise prt
        /// stays put and null is returned.
        /// </summary>
        internal static Operator GetOpertate(string expression, ref int prt)
        {
            int range = maxRange;
            // Near the end the window shrinks to what remains: with prt 3 in a 5-character string,
            // range becomes 2.
            if (prt + range > expression.Length)
            {
                range = expression.Length - prt;
            }

            while (range > 0)
            {
                // Lower-casing makes names case-insensitive, so 'MAX' finds max.
                string key = expression.Substring(prt, range).ToLower();
                Operator opt;
                if (m_factory.TryGetValue(key, out opt))
                {
                    prt = prt + range;
                    return opt;
                }
                range--;
            }

            return null;
        }

        internal static string GetOperatorName(OperatorType type)
        {
            // First throws InvalidOperationException when no entry has the type; where two keys
            // share a type, the dictionary's enumeration order picks the answer.
            return m_factory.First(o => o.Value.type == type).Key;
        }

        private static void InitPool()
        {
            // '@' is the End symbol that compile appends to every expression.
            m_factory.Add(@"@", new Opt_End());

            m_factory.Add(@"(", new Opt_LeftBracket());
            m_factory.Add(@")", new Opt_RightBracket());
            m_factory.Add(@"{", new Opt_LeftBrace());
            m_factory.Add(@"}", new Opt_RightBrace());
            m_factory.Add(@"&", new Opt_Product());
            m_factory.Add(@"|", new Opt_Eithert());

            m_factory.Add(@"!=", new Opt_NotEqual());
            m_factory.Add(@"==", new Opt_Equal());
            m_factory.Add(@">=", new Opt_GreaterEqual());
            m_factory.Add(@">", new Opt_Greater());
            m_factory.Add(@"<=", new Opt_LessEqual());
            m_factory.Add(@"<", new Opt_Less());
            m_factory.Add(@"&&", new Opt_And());
            m_factory.Add(@"and", new Opt_And());
            m_factory.Add(@"||", new Opt_Or());
            m_factory.Add(@"or", new Opt_Or());

            // The unary sign operators, which compile picks by these names.
            m_factory.Add(@"ng", new Opt_Negative());
            m_factory.Add(@"pg", new Opt_Positive());

            m_factory.Add(@"+", new Opt_Add());
            m_factory.Add(@"-", new Opt_Substract());
            m_factory.Add(@"*", new Opt_Multiply());
            m_factory.Add(@"/", new Opt_Divide());
            m_factory.Add(@"%", new Opt_Mod());
            m_factory.Add(@"pow", new Opt_Pow());
            m_factory.Add(@"^", new Opt_Pow());
            m_factory.Add(@"sqrt", new Opt_Sqrt());

            m_factory.Add(@"max", new Opt_Max());
            m_factory.Add(@"min", new Opt_Min());

            m_factory.Add(@"floor", new Opt_FLoor());
            m_factory.Add(@"ceil", new Opt_Ceil());
            m_factory.Add(@"round", new Opt_Round());
            m_factory.Add(@"abs", new Opt_Abs());
            m_factory.Add(@"random", new Opt_Random());

            m_factory.Add(@"sin", new Opt_Sin());
            m_factory.Add(@"cos", new Opt_Cos());
            m_factory.Add(@"tan", new Opt_Tan());
            m_factory.Add(@"atan", new Opt_Atan());

            m_factory.Add("<<", new Opt_LeftShift());
            m_factory.Add(">>", new Opt_RightShift());

            m_factory.Add(@",", new Opt_Comma());

            m_factory.Add(@"?", new Opt_Quest());
            m_factory.Add(@":", new Opt_Colon());
            // ':' and 'if' both map to the ternary's closing operator.
            m_factory.Add(@"if", new Opt_Colon());
        }
    }
}
