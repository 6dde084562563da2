/*
 * Filters source text line by line through #if, #elif, #else and #endif directives that sit behind
 * a set prefix, such as "--" for Lua comments. Callers set the prefix and the defined symbols with
 * Prefix and Add. For each line they call TestLine and then Ok, which says whether to keep that
 * line. TestLine keeps a stack of open scopes: each #if pushes one, #elif and #else change the top
 * one in place, and #endif pops it. Directive lines are never kept, and Count lets the caller
 * check that every #if was closed.
 */
using pure.utils.debug;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace pure.lua
{
    public class CodeMacroDefine
    {
        public string file = "";

        readonly HashSet<string> _defines = new HashSet<string>();
        readonly Stack<Scope> _scopes = new Stack<Scope>();
        readonly StringBuilder _stream = new StringBuilder();
        private string _prefix;
        /// <summary>
        /// True while the last tested line was a recognised directive, so Ok drops that line
        /// whatever the scopes say.
        /// </summary>
        private bool _defineline;

        public int Count => _scopes.Count;


        private static readonly string[] supports = { IF, ELSE, ELIF, ENDIF };
        /// <summary>
        /// One #if chain: name is the symbol tested now, inScope says whether it must be defined
        /// (true) or undefined (false), and taken records that an earlier branch of the chain was
        /// active.
        /// </summary>
        class Scope
        {
            public bool Contains(string x) => name == x;
            public bool inScope; public string name;
            public bool taken;
        }
        public CodeMacroDefine Add(string define) { _defines.Add(define); return this; }
        public CodeMacroDefine Prefix(string prefix) { _prefix = prefix; return this; }

        public bool Ok()
        {
            if (_defineline) return false;
            // A line is kept only when every open scope is active.
            return _scopes.All(Active);
        }

        /// <summary>
        /// A scope is active when its name equals any defined symbol; inScope is true for "#if X"
        /// and false for "#if !X", and #else flips it. No define matched: "#if X" drops the block,
        /// "#if !X" keeps it. A branch after one already taken in its chain is never active.
        /// </summary>
        private bool Active(Scope s)
        {
            if (s.taken) return false;
            foreach (var define in _defines)
            {
                if (s.Contains(define)) return s.inScope;
            }
            return !s.inScope;
        }

        bool is_define_line(in string line)
        {
            foreach (var define in supports)
            {
                // With prefix "--", only lines starting with "--#if", "--#else", "--#elif" or
                // "--#endif" pass; a line such as "--#ifdef" also passes here but is rejected
                // later by the keyword switch.
                string pix = _prefix + "#" + define;
                if (line.StartsWith(pix)) return true;
            }
            return false;
        }

        const string IF = "if";
        const string ELSE = "else";
        const string ELIF = "elif";
        const string ENDIF = "endif";
        int _line = 0;

        public void TestLine(string line)
        {
            _line++;
            if (!is_define_line(in line))
            {
                _defineline = false;
                return;
            }

            string name = string.Empty;
            _stream.Clear();
            // state 0 skips text before '#', state 1 collects the keyword and state 2 collects the
            // symbol after a known keyword; spaces end the keyword and are otherwise skipped, so
            // "--#if UNITY_EDITOR" yields name "if" and symbol "UNITY_EDITOR".
            int state = 0;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == ' ')
                {
                    if (state == 1)
                    {
                        name = _stream.ToString().Trim();
                        _stream.Clear();
                        // An unknown keyword returns to state 0, so the rest of the line is
                        // ignored and the name reaches the default case.
                        state = supports.Contains(name) ? 2 : 0;
                    }
                    continue;
                }
                if (c == '#')
                {
                    state = 1;
                    continue;
                }
                if (state != 0)
                {
                    _stream.Append(c);
                }
            }
            // A keyword with nothing after it, such as "--#endif", ends in state 1, so the
            // collected text becomes the name here.
            if (state == 1 && _stream.Length > 0)
            {
                name = _stream.ToString();
            }
            if (string.IsNullOrEmpty(name))
            {
                _defineline = false;
                return;
            }
            string define = _stream.ToString();
            _defineline = true;
            switch (name)
            {
                case IF:
                    {
                        // An #if with no symbol is logged and skipped: no scope is pushed, but the
                        // line still counts as a directive and is dropped.
                        if (string.IsNullOrEmpty(define))
                        {
                            UnityEngine.Debug.LogError("define nothing"); return;
                        }
                        Scope scope = new Scope() { name = define, inScope = true };
                        // A leading "!" inverts the test: "#if !UNITY_EDITOR" stores name
                        // UNITY_EDITOR with inScope false, so the block is kept only when that
                        // symbol is not defined.
                        if (define.StartsWith("!"))
                        {
                            define = define.Substring(1, define.Length - 1);
                            scope.name = define;
                            scope.inScope = false;
                        }
                        _scopes.Push(scope);
                    }
                    break;
                case ELSE:
                    {
                        if (_scopes.Count == 0)
                        {
                            throw new Exception(string.Format("out of range, define is not pair , {0}: {1}", file, _line));
                        }
                        else
                        {
                            // Mark the chain taken if the ending branch was active, then flip
                            // inScope so the else part is active only when no earlier branch was;
                            // for "#if X" with X undefined, taken stays false and the flipped
                            // scope becomes active.
                            _scopes.Peek().taken = _scopes.Peek().taken || Active(_scopes.Peek());
                            _scopes.Peek().inScope = !_scopes.Peek().inScope;
                        }
                    }
                    break;
                case ELIF:
                    {
                        if (string.IsNullOrEmpty(define))
                        {
                            UnityEngine.Debug.Log("define nothing"); return;
                        }
                        var scope = _scopes.Peek();
                        scope.taken = scope.taken || Active(scope);
                        scope.name = define;
                        scope.inScope = true;
                    }
                    break;
                case ENDIF:
                    {
                        if (_scopes.Count == 0)
                        {
                            throw new Exception(string.Format("reach unpaire #endif , {0} : {1}", file, _line));
                        }
                        _scopes.Pop();
                    }
                    break;
                default:
                    // An unrecognised keyword after the prefix is treated as an ordinary line.
                    _defineline = false;
                    break;
            }
        }
    }
}
