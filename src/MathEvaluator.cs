using System;
using System.Collections.Generic;
using System.Globalization;

namespace JointDesignUtils
{
    /// <summary>
    /// Evaluates an arithmetic expression in three steps: Parse, Infix2Postfix, EvaluatePostfix.
    /// Malformed input, a name with no value or an unknown function sets Error and leaves Result 0.
    /// </summary>
    public class MathEvaluator
    {
        // Internal name of the unary minus, to tell it apart from subtraction.
        private const string UnaryMinus = "~";

        private List<Symbol> m_aSymbols = new List<Symbol>();
        private List<Symbol> m_aPostfix = new List<Symbol>();
        private bool m_bError;
        private double m_dfResult;

        /// <summary>
        /// constructor
        /// </summary>
        public MathEvaluator()
        {
            FunctionEvaluator = DefaultFunctionEvaluation;
        }

        /// <summary>
        /// True when the last Parse, Infix2Postfix or EvaluatePostfix failed.
        /// </summary>
        public bool Error
        {
            get { return m_bError; }
        }

        /// <summary>
        /// Value computed by EvaluatePostfix; 0 when Error is set.
        /// </summary>
        public double Result
        {
            get { return m_dfResult; }
        }

        /// <summary>
        /// Evaluates function calls; a returned Symbol of type QType.Error fails the evaluation.
        /// The default handles abs, sqrt, min, max, sin and cos.
        /// </summary>
        public EvaluateFunctionDelegate FunctionEvaluator { get; set; }

        /// <summary>
        /// Splits sExpression into symbols. Numbers use the invariant culture; a name followed by
        /// "(" is a function, any other name a variable. Whitespace only separates.
        /// </summary>
        public void Parse(string sExpression)
        {
            m_aSymbols.Clear();
            m_aPostfix.Clear();
            m_bError = false;
            m_dfResult = 0.0;
            string s = sExpression ?? string.Empty;
            // True when the last symbol ends an operand, so a binary operator may follow.
            bool bAfterOperand = false;
            int i = 0;
            while (i < s.Length && !m_bError)
            {
                char c = s[i];
                int nStart = i++;
                Symbol sym = new Symbol();
                if (Char.IsWhiteSpace(c))
                    continue;
                if (Char.IsDigit(c) || c == '.')
                {
                    while (i < s.Length && (Char.IsDigit(s[i]) || s[i] == '.'))
                        i++;
                    sym.m_name = s.Substring(nStart, i - nStart);
                    sym.m_type = QType.Value;
                    m_bError = bAfterOperand || !Double.TryParse(sym.m_name, NumberStyles.Float,
                                                                 CultureInfo.InvariantCulture, out sym.m_value);
                    bAfterOperand = true;
                }
                else if (Char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (Char.IsLetterOrDigit(s[i]) || s[i] == '_'))
                        i++;
                    sym.m_name = s.Substring(nStart, i - nStart);
                    sym.m_type = s.Substring(i).TrimStart().StartsWith('(') ? QType.Function : QType.Variable;
                    m_bError = bAfterOperand;
                    bAfterOperand = sym.m_type == QType.Variable;
                }
                else
                {
                    sym.m_name = c.ToString();
                    sym.m_type = c == '(' || c == ')' ? QType.Bracket : c == ',' ? QType.Comma : QType.Operator;
                    if (c == '(')
                        m_bError = bAfterOperand;
                    else if (c == '-' && !bAfterOperand)
                        sym.m_name = UnaryMinus;
                    else
                    {
                        m_bError = !bAfterOperand || "+-*/^),".IndexOf(c) < 0;
                        bAfterOperand = c == ')';
                    }
                }
                m_aSymbols.Add(sym);
            }
            if (!bAfterOperand)
                m_bError = true;
        }

        /// <summary>
        /// Orders the parsed symbols into postfix (shunting-yard). A function symbol in the output
        /// carries its argument count in m_value.
        /// </summary>
        public void Infix2Postfix()
        {
            m_aPostfix.Clear();
            Stack<Symbol> aStack = new Stack<Symbol>();
            Stack<int> aArgCounts = new Stack<int>();
            foreach (Symbol sym in m_aSymbols)
            {
                if (m_bError)
                    return;
                if (sym.m_type == QType.Value || sym.m_type == QType.Variable)
                    m_aPostfix.Add(sym);
                else if (sym.m_type == QType.Function || sym.m_name == "(" || sym.m_name == UnaryMinus)
                {
                    // Prefix symbols never pop anything.
                    aStack.Push(sym);
                    if (sym.m_name == "(")
                        aArgCounts.Push(1);
                }
                else if (sym.m_type == QType.Operator)
                {
                    // ^ is right-associative, the others left-associative.
                    int nPrec = Precedence(sym.m_name);
                    while (aStack.Count > 0 && aStack.Peek().m_type == QType.Operator &&
                           Precedence(aStack.Peek().m_name) + (sym.m_name == "^" ? 0 : 1) > nPrec)
                        m_aPostfix.Add(aStack.Pop());
                    aStack.Push(sym);
                }
                else
                {
                    // Comma or ")": unwind to the matching "(".
                    while (aStack.Count > 0 && aStack.Peek().m_name != "(")
                        m_aPostfix.Add(aStack.Pop());
                    m_bError = aStack.Count == 0;
                    if (m_bError)
                        return;
                    int nArgs = aArgCounts.Pop() + 1;
                    if (sym.m_type == QType.Comma)
                    {
                        aArgCounts.Push(nArgs);
                        continue;
                    }
                    aStack.Pop();
                    if (aStack.Count > 0 && aStack.Peek().m_type == QType.Function)
                    {
                        Symbol func = aStack.Pop();
                        func.m_value = nArgs - 1;
                        m_aPostfix.Add(func);
                    }
                }
            }
            while (aStack.Count > 0 && !m_bError)
            {
                // Only operators may be left; a "(" here is unclosed.
                m_bError = aStack.Peek().m_type != QType.Operator;
                m_aPostfix.Add(aStack.Pop());
            }
        }

        /// <summary>
        /// Computes Result from the postfix symbols. A variable has no value and fails, as does a
        /// function the FunctionEvaluator rejects.
        /// </summary>
        public void EvaluatePostfix()
        {
            Stack<double> aValues = new Stack<double>();
            foreach (Symbol sym in m_aPostfix)
            {
                int nOperands = sym.m_type == QType.Function ? (int)sym.m_value
                              : sym.m_type != QType.Operator ? 0 : sym.m_name == UnaryMinus ? 1 : 2;
                m_bError = m_bError || sym.m_type == QType.Variable || aValues.Count < nOperands;
                if (m_bError)
                    break;
                if (sym.m_type == QType.Value)
                    aValues.Push(sym.m_value);
                else if (sym.m_type == QType.Function)
                {
                    object[] aArgs = new object[nOperands];
                    for (int n = nOperands - 1; n >= 0; n--)
                        aArgs[n] = aValues.Pop();
                    Symbol res = new Symbol { m_type = QType.Error };
                    try
                    {
                        res = FunctionEvaluator(sym.m_name, aArgs);
                    }
                    catch (Exception)
                    {
                        res.m_type = QType.Error;
                    }
                    m_bError = res.m_type == QType.Error;
                    aValues.Push(res.m_value);
                }
                else if (sym.m_name == UnaryMinus)
                    aValues.Push(-aValues.Pop());
                else
                {
                    double dfRight = aValues.Pop();
                    double dfLeft = aValues.Pop();
                    aValues.Push(sym.m_name == "+" ? dfLeft + dfRight : sym.m_name == "-" ? dfLeft - dfRight
                               : sym.m_name == "*" ? dfLeft * dfRight : sym.m_name == "/" ? dfLeft / dfRight
                               : Math.Pow(dfLeft, dfRight));
                }
            }
            m_bError = m_bError || aValues.Count != 1;
            m_dfResult = m_bError ? 0.0 : aValues.Pop();
        }

        // Binding strength of an operator; the unary minus sits between * / and ^.
        private static int Precedence(string sOperator)
        {
            return sOperator == "^" ? 4 : sOperator == UnaryMinus ? 3 : sOperator == "*" || sOperator == "/" ? 2 : 1;
        }

        // Default FunctionEvaluator: abs, sqrt, sin and cos of one argument, min and max of one or
        // more. Anything else gives a Symbol of type QType.Error.
        private static Symbol DefaultFunctionEvaluation(string sName, params object[] aArgs)
        {
            Symbol res = new Symbol { m_name = sName, m_type = QType.Result };
            double dfArg = aArgs.Length > 0 ? (double)aArgs[0] : 0.0;
            if (aArgs.Length == 1 && sName == "abs") res.m_value = Math.Abs(dfArg);
            else if (aArgs.Length == 1 && sName == "sqrt") res.m_value = Math.Sqrt(dfArg);
            else if (aArgs.Length == 1 && sName == "sin") res.m_value = Math.Sin(dfArg);
            else if (aArgs.Length == 1 && sName == "cos") res.m_value = Math.Cos(dfArg);
            else if (aArgs.Length > 0 && (sName == "min" || sName == "max"))
            {
                res.m_value = dfArg;
                foreach (object arg in aArgs)
                    res.m_value = sName == "min" ? Math.Min(res.m_value, (double)arg) : Math.Max(res.m_value, (double)arg);
            }
            else
                res.m_type = QType.Error;
            return res;
        }
    }
}
