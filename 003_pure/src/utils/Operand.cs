/*
 * Holds one value in a formula, either a variable filled at evaluation time or a literal parsed at
 * compile time, as a double figure or a boolean. FindOperand reads a braced name or a run of
 * digits from the caller's index, advances that index, and reuses one Operand per key through the
 * formula's dictionary, so every occurrence shares one value slot. The data setter and Create
 * convert incoming values through their invariant-culture text.
 */
using System;
using System.Globalization;

namespace pure.utils
{
    internal class Operand
    {
        /// <summary>
        /// Text between the braces, 'const:' plus the literal, or text built by operators when
        /// Formular.debug is set; ToString returns it.
        /// </summary>
        internal string name;

        internal double figure;

        internal bool boolean;

        /// <summary>
        /// Set for literals; evaluate with a retriever skips these.
        /// </summary>
        internal bool isConst;

        internal OperandType type;

        /// <summary>
        /// A numeric text sets figure; anything else must read 'true' or 'false', and the failed
        /// number parse has already reset figure to 0. type is left unchanged. A null value becomes
        /// empty text, and bool.Parse throws FormatException.
        /// </summary>
        internal object data
        {
            set
            {
                var str = Convert.ToString(value, CultureInfo.InvariantCulture);
                if (!IsNumber(str, out figure))
                {
                    boolean = bool.Parse(str);
                }
            }
        }

        /// <summary>
        /// prt must point at the candidate character; when it opens neither a brace nor a number,
        /// null is returned with prt unchanged.
        /// </summary>
        internal static Operand FindOperand(string exp, ref int prt, System.Collections.Generic.Dictionary<string, Operand> parameterList)
        {
            string ch = exp.Substring(prt, 1);
            if (ch == "{")
            {
                prt++;
                System.Text.StringBuilder p_n = new System.Text.StringBuilder();
                while (prt < exp.Length)
                {
                    ch = exp.Substring(prt++, 1);
                    if (ch == "}")
                    {
                        var key = p_n.ToString();
                        if (!parameterList.ContainsKey(key))
                        {
                            var ope = new Operand() { name = key };
                            parameterList.Add(key, ope);
                        }
                        return parameterList[key];
                    }
                    p_n.Append(ch);
                }
                return null;
            }
            //常量
            else if (IsNumber(ch, out double floatValue))
            {
                // prt was not advanced, so the first digit is read again here; '.' counts as part
                // of the literal, so 2.5 is read whole.
                System.Text.StringBuilder p_n = new System.Text.StringBuilder();
                while (prt < exp.Length)
                {
                    ch = exp.Substring(prt++, 1);
                    if (ch != "." && !IsNumber(ch, out floatValue))
                    {
                        var value = p_n.ToString();
                        var key = "const:" + value;
                        if (!parameterList.ContainsKey(key))
                        {
                            var ope = new Operand() { name = key, isConst = true };
                            if (!IsNumber(value, out ope.figure))
                            {
                                ope.boolean = bool.Parse(value);
                                ope.type = OperandType.BOOLEAN;
                            }
                            parameterList.Add(key, ope);
                        }
                        // prt already moved past the character that ended the literal. For '12+3@'
                        // the loop stops with prt at 3 after reading '+', and this step returns it
                        // to 2, so the operator lookup starts at '+'.
                        prt--;

                        return parameterList[key];
                    }
                    p_n.Append(ch);
                }
            }

            return null;
        }

        /// <summary>
        /// Accepts sign, decimal point, exponent, surrounding whitespace and ',' group separators
        /// under invariant culture, e.g. '1,000.5' gives 1000.5; on failure v is 0.
        /// </summary>
        internal static bool IsNumber(string str, out double v)
        {
            return Double.TryParse(str, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out v);
        }

        private static bool IsBoolean(string str, out bool v)
        {
            return Boolean.TryParse(str, out v);
        }

        /// <summary>
        /// Converts like the data setter but also marks a non-numeric value as BOOLEAN.
        /// </summary>
        internal static Operand Create(string n, object v)
        {
            var o = new Operand() { name = n };
            if (!IsNumber(Convert.ToString(v, CultureInfo.InvariantCulture), out o.figure))
            {
                o.boolean = Boolean.Parse(Convert.ToString(v, CultureInfo.InvariantCulture));
                o.type = OperandType.BOOLEAN;
            }
            return o;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
