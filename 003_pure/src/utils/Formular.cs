/*
 * Evaluates arithmetic and logic formulas given as text, with variables written inside braces,
 * such as {hp}*2>5. find compiles each distinct expression string once into a postfix token list
 * and caches it. compile alternates Operand.FindOperand and OperatorFactory.GetOpertate over a
 * shrinking string, ordering operators on a stack, where a lower priorty number binds tighter.
 * Every variable and literal is one shared Operand in _operandCollection, so evaluate only writes
 * values into those objects before calc runs the list on the _opds stack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pure.utils
{
	public class Formular
	{
		public static bool debug = false;

		private string _expression;
		private Stack<object> _token = new Stack<object>();

		/// <summary>
		/// One Operand per variable name or 'const:'-prefixed literal; the token list holds these
		/// same objects, so values written by evaluate are what calc reads.
		/// </summary>
		private Dictionary<string, Operand> _operandCollection = new Dictionary<string, Operand>();
		/// <summary>
		/// Scratch stack for calc, emptied after each run; it belongs to the cached instance, so
		/// every call on that formula uses it.
		/// </summary>
		private Stack<Operand> _opds = new Stack<Operand>();

		private static string leftbrace = "{";
		private static string rightbrace = "}";

		/// <summary>
		/// Both strings must be non-null and non-empty, because compile passes them to
		/// string.Replace, which throws otherwise; formulas already cached keep the delimiters they
		/// were compiled with.
		/// </summary>
		public static void SetBrace(string left, string right)
		{
			Formular.leftbrace = left;
			Formular.rightbrace = right;
		}

		[pure.lua.LuaNameSpace]
		public static object Caculate(string expression, Dictionary<string, object> arguments)
		{
			return Formular.find(expression).evaluate(arguments);
		}

		[XLua.BlackList]
		public static object Caculate(string expression, IFormularDataRetriever retriver = null)
		{
			return Formular.find(expression).evaluate(retriver);
		}

		/// <summary>
		/// The cache key is the raw text, so '1+2' and '1 + 2' compile separately. A failed compile
		/// throws and caches nothing, so the same text is compiled again on its next call; a null
		/// expression throws from ContainsKey.
		/// </summary>
		private static Formular find(string expression)
		{
			if (!s_cache.ContainsKey(expression))
			{
				var fo = new Formular
				{
					_expression = expression,
				};
				if (!fo.compile())
				{
					throw new Exception("Formular compile error");
				}
				s_cache.Add(expression, fo);
				fo.Print();
			}

			return s_cache[expression];
		}
		private static Dictionary<string, Formular> s_cache = new Dictionary<string, Formular>();

		private bool compile()
		{ 
			_token.Clear();

			//处理表达式. 去空格， 修改所有括号为{} 
			// e.g {cur_val * base} > 5 
			_expression = _expression.Replace(" ", string.Empty);
			_expression = _expression.Replace(Formular.leftbrace, "{");
			_expression = _expression.Replace(Formular.rightbrace, "}");

			// Text made only of spaces is also empty by now.
			if (string.IsNullOrEmpty(_expression))
			{
				return false;
			}

			if (check_expression(_expression) == false)
			{
				return false;
			}

			var result = new Stack<object>();
			var opts = new Stack<Operator>();

			// Appending End's symbol gives the scanner a terminator, so the digit scan in
			// FindOperand always stops and the loop reaches End and breaks.
			string rest = _expression + OperatorFactory.GetOperatorName(OperatorType.End);
			int ptr = 0;

			// 第i个假定为常量运算符
			bool isT = true;
			// Each pass reads at most one operand and one operator from the front of rest, so the
			// 101-pass cap bounds how many operators are handled; isT marks where a value is
			// expected next: at the start, after '(' and after any operator.
			while (ptr++ <= 100)
			{
				// The offset restarts at 0 because rest is cut down from the front after every
				// operator.
				int offset = 0;
				var optd = Operand.FindOperand(rest, ref offset, _operandCollection);
				if (optd != null)
				{
					result.Push(optd);
				}
				var optt = OperatorFactory.GetOpertate(rest, ref offset);

				if (optt != null)
				{
					if (optt.type == OperatorType.End)
					{
						break;
					}

					// A '+' or '-' with no operand in front of it, where a value is expected, is a
					// sign. For '-3+2' the '-' becomes 'ng' and the list compiles to 3 ng 2 +.
					if (isT)
					{
						if (optd == null && optt.type == OperatorType.Substract)
						{
							optt = OperatorFactory.GetOperatorByName("ng");
						}
						if (optd == null && optt.type == OperatorType.Add)
						{
							optt = OperatorFactory.GetOperatorByName("pg");
						}
					}

					if (optt.type == OperatorType.LeftBracket)
					{
						opts.Push(optt);
						rest = rest.Substring(offset).Trim();
						isT = true;
						continue;
					}
					// Moves operators down to the nearest '(' into the output and drops that
					// bracket, so neither bracket reaches _token; a value has just closed, so a
					// following '-' is subtraction.
					if (optt.type == OperatorType.RightBracket)
					{
						while (opts.Count > 0)
						{
							if (opts.Peek().type != OperatorType.LeftBracket)
							{
								result.Push(opts.Pop());
							}
							else
							{
								opts.Pop();
								break;
							}
						}

						rest = rest.Substring(offset).Trim();
						isT = false;
						continue;
					}
					if (opts.Count == 0 || opts.Peek().type == OperatorType.LeftBracket)
					{
						opts.Push(optt);
						rest = rest.Substring(offset).Trim();
						isT = true;
						continue;
					}

					// The incoming operator binds tighter than the top, so it waits above it: in
					// {a}+{b}*2, '*' (20) stacks on '+' (25), giving a b 2 * +.
					if (optt.priorty < opts.Peek().priorty)
					{
						opts.Push(optt);
					}
					else
					{
						// Pops every operator of equal or tighter binding until a looser one or
						// '(' is on top, then stacks the new one; popping on equal priority groups
						// left, so 8/4/2 compiles to 8 4 / 2 / and gives 1.
						while (opts.Count > 0)
						{
							if (optt.priorty >= opts.Peek().priorty && opts.Peek().type != OperatorType.LeftBracket)
							{
								result.Push(opts.Pop());
								if (opts.Count == 0)
								{
									opts.Push(optt);
									break;
								}
							}
							else
							{
								opts.Push(optt);
								break;
							}
						}
					}

					rest = rest.Substring(offset).Trim();
					isT = true;
				}
			}

			while (opts.Count > 0)
			{
				result.Push(opts.Pop());
			}

			// Reversing puts the first postfix token on top, so enumerating _token visits tokens
			// front to back.
			while (result.Count > 0)
			{
				_token.Push(result.Pop());
			}

			return true;
		}

		/// <summary>
		/// One pass tracks unmatched '(', '{' and '?' in a single string; a ')', '}' or ':' with no
		/// open partner throws FormatException. Openers still open at the end pass, and the method
		/// returns true whenever it does not throw.
		/// </summary>
		private static bool check_expression(string exp)
		{
			string opt = "";
			Func<string, string, bool> pair_error = (brace, text) =>
			{
				var left = brace.Substring(0, 1);
				var right = brace.Substring(1, 1);
				if (brace.Contains(text))
				{
					if (text == left)
					{
						opt += text;
					}
					else if (text == right)
					{
						if (opt.Contains(left) == false)
						{
							return true;
						}
						opt = opt.Remove(opt.IndexOf(left, StringComparison.Ordinal), 1);
					}
				}
				return false;
			};

			for (int i = 0, j = exp.Length; i < j; i++)
			{
				var chr = exp.Substring(i, 1);
				if (pair_error("()", chr))
				{
					throw new FormatException("() is not pair");
				}
				if (pair_error("{}", chr))
				{
					throw new FormatException("{} is not pair");
				}
				if (pair_error("?:", chr))
				{
					throw new FormatException("?: is not pair");
				}
			}

			return true;
		}

		/// <summary>
		/// Only keys that name an operand of this formula are used; operands not mentioned keep the
		/// values set by the previous call on this cached instance.
		/// </summary>
		private object evaluate(Dictionary<string, object> param)
		{
			if (_token.Count == 0)
			{
				return null;
			}

			foreach (var pair in param)
			{
				Operand operand;
				if (_operandCollection.TryGetValue(pair.Key, out operand))
				{
					operand.data = pair.Value;
				}
			}
			return calc();
		}

		private object evaluate(IFormularDataRetriever data)
		{
			if (_token.Count == 0)
			{
				return null;
			}

			// With no retriever, variables keep their previous values; literals are skipped so
			// their parsed values stay.
			if (data != null)
			{
				foreach (var opd in _operandCollection.Values)
				{
					if (!opd.isConst)
					{
						opd.data = data.Get(opd.name);
					}
				}
			}

			return calc();
		}

		/// <summary>
		/// Operands are pushed; each operator pops as many operands as its kind takes, the leftmost
		/// deepest, and pushes its result. Operators of none of the four kinds, such as '?' and
		/// ',', are stepped over.
		/// </summary>
		private object calc()
		{
			object resultOpd = null;
			foreach (var token in _token)
			{
				if (token is Operand)
				{
					_opds.Push(token as Operand);
					continue;
				}

				var opt = token as Operator;
				// Pops the else value, then the then value, then the condition; '?' was stepped
				// over, so {x}>1?2:3, compiled as x 1 > 2 ? 3 :, picks 2 or 3.
				if (opt is Opt_Trianry)
				{
					var c = _opds.Pop();
					var b = _opds.Pop();
					var a = _opds.Pop();
					var value = (opt as Opt_Trianry).caculate(a, b, c);
					_opds.Push(value);
					continue;
				}
				if (opt is Opt_Binary)
				{
					var b = _opds.Pop();
					var a = _opds.Pop();
					var value = (opt as Opt_Binary).caculate(a, b);
					_opds.Push(value);
					continue;
				}
				if (opt is Opt_Unary)
				{
					var t = _opds.Pop();
					var value = (opt as Opt_Unary).caculate(t);
					_opds.Push(value);
					continue;
				}
				if (opt is Opt_Zero)
				{
					var value = (opt as Opt_Zero).caculate();
					_opds.Push(value);
					continue;
				}
			}

			// Exactly one leftover operand is the answer, boxed as bool or double by its type; any
			// other count returns null.
			if (_opds.Count == 1)
			{
				var opd = _opds.Pop();
				resultOpd = (opd.type == OperandType.BOOLEAN) ? opd.boolean as object : opd.figure as object;
			}
			_opds.Clear();

			return resultOpd;
		}

		private void Print()
		{
			Debug.Log("mid=> " + _expression);
			Debug.Log("compile=> " + string.Join(" ", _token.Select(System.Convert.ToString).ToArray()));
		}
	}
}
