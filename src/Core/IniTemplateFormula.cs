/*
 * Turns the text between a line's first '{' and last '}' into postfix tokens once, at
 * construction, by the shunting-yard method, and rejects malformed formulas with a
 * FormatException. Evaluate runs those tokens on a stack against the caller's variable table,
 * writes assignments back into it, and splices the result between the text before and after the
 * braces. Names are resolved only in Evaluate, so an unknown variable passes parsing and fails
 * when the line is written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace WexInstaller.Core
{
    /// <summary>
    /// A template line that holds a formula in braces, e.g. key_buffer_size={round(memory * myisam)};
    /// the formula's value takes the place of the braces when the line is written. A formula may
    /// assign its value to a variable (name = ...) that later formulas read.
    /// </summary>
    public class IniTemplateFormula : IniTemplateStatic
    {
        /// <summary>
        /// Text before the first '{'; for "key_buffer_size={round(memory * myisam)}M" it is
        /// "key_buffer_size=" and the suffix is "M".
        /// </summary>
        private readonly string prefix;
        private readonly string suffix;

        /// <summary>
        /// The formula in postfix order, as computed.
        /// </summary>
        private readonly List<FormulaToken> postfix = new List<FormulaToken>();

        /// <summary>
        /// Reads the formula; throws a FormatException when it does not parse.
        /// </summary>
        public IniTemplateFormula(string input)
            : base(input)
        {
            int start = input.IndexOf('{');
            int end = input.LastIndexOf('}');
            // With no '}' LastIndexOf gives -1, below start, so the line is rejected, as is one
            // whose last '}' comes before its first '{'.
            if (end < start) throw new FormatException("Unclosed formula: " + input);
            this.prefix = input.Substring(0, start);
            this.suffix = input.Substring(end + 1);
            this.Parse(input.Substring(start + 1, end - start - 1));
        }

        /// <summary>
        /// The line with the formula's value in place of the braces.
        /// </summary>
        public string Evaluate(Dictionary<string, double> variables)
        {
            // Holds tokens rather than numbers so that an assignment target is still a variable
            // name when popped; operands are resolved only as operators consume them.
            Stack<FormulaToken> stack = new Stack<FormulaToken>();
            foreach (FormulaToken token in this.postfix)
            {
                switch (token.TokenValueType)
                {
                    case FormulaTokenType.Number:
                    case FormulaTokenType.Constant:
                    case FormulaTokenType.Variable:
                        stack.Push(token);
                        break;
                    case FormulaTokenType.Assignment:
                        // The value is on top because postfix puts the target first: "x = memory *
                        // .5" becomes x memory .5 * =. The assigned value is also pushed, so it
                        // becomes the line's result.
                        double assigned = Value(stack.Pop(), variables);
                        FormulaToken target = stack.Pop();
                        if (target.TokenValueType != FormulaTokenType.Variable)
                            throw new FormatException("Only a variable can be assigned: " + this.line_as_read);
                        variables[target.TokenValue] = assigned;
                        stack.Push(Number(assigned));
                        break;
                    default:
                        // The right operand is popped first; a unary operator takes only it and
                        // ignores the 0. For 10 - 4, postfix 10 4 - gives right 4, left 10, result
                        // 6.
                        double right = Value(stack.Pop(), variables);
                        stack.Push(Number(Arity(token.TokenValueType) == 1 ? Apply(token.TokenValueType, right, 0)
                            : Apply(token.TokenValueType, Value(stack.Pop(), variables), right)));
                        break;
                }
            }
            // Invariant culture keeps '.' as the decimal point in the written line regardless of
            // the machine's locale.
            return this.prefix + Value(stack.Pop(), variables).ToString(CultureInfo.InvariantCulture) + this.suffix;
        }

        private static double Apply(FormulaTokenType type, double left, double right)
        {
            switch (type)
            {
                case FormulaTokenType.Plus: return left + right;
                case FormulaTokenType.Minus: return left - right;
                case FormulaTokenType.Multiply: return left * right;
                // Division by zero yields infinity or NaN under double arithmetic rather than an
                // exception.
                case FormulaTokenType.Divide: return left / right;
                case FormulaTokenType.Exponent: return Math.Pow(left, right);
                case FormulaTokenType.Min: return Math.Min(left, right);
                case FormulaTokenType.Max: return Math.Max(left, right);
                case FormulaTokenType.UnaryMinus: return -left;
                case FormulaTokenType.Sine: return Math.Sin(left);
                case FormulaTokenType.Cosine: return Math.Cos(left);
                case FormulaTokenType.Tangent: return Math.Tan(left);
                // Math.Round without a mode rounds halves to even, so round(2.5) is 2 and
                // round(3.5) is 4.
                default: return Math.Round(left);
            }
        }

        private static double Value(FormulaToken token, Dictionary<string, double> variables)
        {
            switch (token.TokenValueType)
            {
                case FormulaTokenType.Constant:
                    // Only pi and e are mapped to Constant in Names, so any constant other than pi
                    // is e.
                    return token.TokenValue == "pi" ? Math.PI : Math.E;
                case FormulaTokenType.Variable:
                    double value;
                    if (!variables.TryGetValue(token.TokenValue, out value))
                        throw new FormatException("Unknown variable: " + token.TokenValue);
                    return value;
                default:
                    // Number tokens keep their text, so literals and intermediate results are
                    // parsed here each time they are used.
                    return double.Parse(token.TokenValue, CultureInfo.InvariantCulture);
            }
        }

        private static FormulaToken Number(double value)
        {
            // The round-trip format keeps every bit of an intermediate result when Value parses it
            // back.
            return Token(FormulaTokenType.Number, value.ToString("R", CultureInfo.InvariantCulture));
        }

        private static FormulaToken Token(FormulaTokenType type, string value)
        {
            FormulaToken token;
            token.TokenValue = value;
            token.TokenValueType = type;
            return token;
        }

        /// <summary>
        /// Binary operators, assignment, min and max all fall to 2; a left parenthesis never
        /// reaches the postfix list.
        /// </summary>
        private static int Arity(FormulaTokenType type)
        {
            switch (type)
            {
                case FormulaTokenType.Number:
                case FormulaTokenType.Constant:
                case FormulaTokenType.Variable:
                    return 0;
                case FormulaTokenType.UnaryMinus:
                case FormulaTokenType.Sine:
                case FormulaTokenType.Cosine:
                case FormulaTokenType.Tangent:
                case FormulaTokenType.Round:
                    return 1;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Binding strength of the operators; ^ binds tighter than unary minus, so -2^2 is -4.
        /// </summary>
        private static int Precedence(FormulaTokenType type)
        {
            // Functions and parentheses get 0, below every operator, so the popping loop in Parse
            // always stops at them.
            switch (type)
            {
                case FormulaTokenType.Assignment: return 1;
                case FormulaTokenType.Plus:
                case FormulaTokenType.Minus: return 2;
                case FormulaTokenType.Multiply:
                case FormulaTokenType.Divide: return 3;
                case FormulaTokenType.UnaryMinus: return 4;
                case FormulaTokenType.Exponent: return 5;
                default: return 0;
            }
        }

        /// <summary>
        /// Uses the default case-sensitive comparer, so "PI" or "Round" is read as a variable.
        /// </summary>
        private static readonly Dictionary<string, FormulaTokenType> Names = new Dictionary<string, FormulaTokenType>
        {
            { "pi", FormulaTokenType.Constant }, { "e", FormulaTokenType.Constant },
            { "sin", FormulaTokenType.Sine }, { "cos", FormulaTokenType.Cosine }, { "tan", FormulaTokenType.Tangent },
            { "round", FormulaTokenType.Round }, { "min", FormulaTokenType.Min }, { "max", FormulaTokenType.Max }
        };

        private static readonly Dictionary<char, FormulaTokenType> Operators = new Dictionary<char, FormulaTokenType>
        {
            { '=', FormulaTokenType.Assignment }, { '+', FormulaTokenType.Plus }, { '-', FormulaTokenType.Minus },
            { '*', FormulaTokenType.Multiply }, { '/', FormulaTokenType.Divide }, { '^', FormulaTokenType.Exponent }
        };

        /// <summary>
        /// Reads the formula into tokens and orders them for computing (shunting-yard); a comma
        /// separates the arguments of min and max.
        /// </summary>
        private void Parse(string formula)
        {
            Stack<FormulaToken> operators = new Stack<FormulaToken>();
            // True where an operand is expected next, so a minus there is a unary minus.
            bool operandExpected = true;
            int i = 0;
            while (i < formula.Length)
            {
                char c = formula[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (char.IsDigit(c) || c == '.')
                {
                    int start = i;
                    while (i < formula.Length && (char.IsDigit(formula[i]) || formula[i] == '.')) i++;
                    string number = formula.Substring(start, i - start);
                    double parsed;
                    // A number right after an operand, as in "2 3", is rejected because no operand
                    // is expected there.
                    if (!operandExpected || !double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                        throw new FormatException("Unexpected number in formula: " + formula);
                    this.postfix.Add(Token(FormulaTokenType.Number, number));
                    operandExpected = false;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < formula.Length && (char.IsLetterOrDigit(formula[i]) || formula[i] == '_')) i++;
                    string name = formula.Substring(start, i - start);
                    FormulaTokenType type;
                    // Any name not in Names becomes a variable; whether it exists is checked only
                    // during Evaluate.
                    if (!Names.TryGetValue(name, out type)) type = FormulaTokenType.Variable;
                    if (!operandExpected) throw new FormatException("Unexpected name in formula: " + formula);
                    // Constants and variables go straight to the output; a function waits on the
                    // operator stack and leaves operandExpected true so its '(' is accepted.
                    if (Arity(type) == 0)
                    {
                        this.postfix.Add(Token(type, name));
                        operandExpected = false;
                    }
                    else
                    {
                        // A function takes its arguments in parentheses.
                        if (formula.Substring(i).TrimStart().StartsWith("(") == false)
                            throw new FormatException("Function without parentheses in formula: " + formula);
                        operators.Push(Token(type, name));
                    }
                }
                else if (c == '(')
                {
                    if (!operandExpected) throw new FormatException("Unexpected '(' in formula: " + formula);
                    operators.Push(Token(FormulaTokenType.LeftParenthesis, "("));
                    i++;
                }
                else if (c == ')' || c == ',')
                {
                    // Both ')' and ',' first move pending operators to the output down to the
                    // nearest '('.
                    while (operators.Count > 0 && operators.Peek().TokenValueType != FormulaTokenType.LeftParenthesis)
                        this.postfix.Add(operators.Pop());
                    // No '(' left, or a missing operand as in "()" or "min(1,)", is an error.
                    if (operators.Count == 0 || operandExpected)
                        throw new FormatException("Unbalanced parentheses in formula: " + formula);
                    if (c == ')')
                    {
                        // Drops the '(' and, when a function lies beneath, outputs it after its
                        // arguments: "round(x)" becomes x round.
                        operators.Pop();
                        // The enumeration lists the functions from Sine to Max.
                        if (operators.Count > 0 && operators.Peek().TokenValueType >= FormulaTokenType.Sine && operators.Peek().TokenValueType <= FormulaTokenType.Max)
                            this.postfix.Add(operators.Pop());
                    }
                    else
                    {
                        // The '(' stays on the stack so the next argument is closed by a later ','
                        // or ')'.
                        operandExpected = true;
                    }
                    i++;
                }
                else if (Operators.ContainsKey(c))
                {
                    FormulaTokenType type = Operators[c];
                    // Only '-' may stand where an operand is expected; it becomes a unary minus,
                    // pushed without popping anything, and an operand is still expected.
                    if (operandExpected)
                    {
                        if (type != FormulaTokenType.Minus) throw new FormatException("Operand missing in formula: " + formula);
                        operators.Push(Token(FormulaTokenType.UnaryMinus, "-"));
                    }
                    else
                    {
                        // Left-associative operators first hand on those of equal strength; ^ and =
                        // bind to the right.
                        bool rightAssociative = type == FormulaTokenType.Exponent || type == FormulaTokenType.Assignment;
                        // Pops stronger operators, and equal ones unless right-associative: "8 - 3
                        // - 2" gives 8 3 - 2 -, while "2 ^ 3 ^ 2" gives 2 3 2 ^ ^.
                        while (operators.Count > 0 && (Precedence(operators.Peek().TokenValueType) > Precedence(type)
                            || !rightAssociative && Precedence(operators.Peek().TokenValueType) == Precedence(type)))
                            this.postfix.Add(operators.Pop());
                        operators.Push(Token(type, c.ToString()));
                        operandExpected = true;
                    }
                    i++;
                }
                else
                {
                    // Any other character, such as '%' or a stray '}', rejects the formula.
                    throw new FormatException(string.Format("Unexpected '{0}' in formula: {1}", c, formula));
                }
            }
            while (operators.Count > 0)
            {
                FormulaToken token = operators.Pop();
                // A '(' still on the stack at the end was never closed.
                if (token.TokenValueType == FormulaTokenType.LeftParenthesis)
                    throw new FormatException("Unbalanced parentheses in formula: " + formula);
                this.postfix.Add(token);
            }

            // Each operator must find its operands, and one value must remain.
            int depth = 0;
            foreach (FormulaToken token in this.postfix)
            {
                int arity = Arity(token.TokenValueType);
                if (depth < arity) throw new FormatException("Operand missing in formula: " + formula);
                // Operands add 1, unary tokens 0, binary ones subtract 1; "1 + 2" gives 1, 2, 1.
                // "(1,2)" parses to 1 2 and ends at depth 2, so it fails below.
                depth += 1 - arity;
            }
            if (depth != 1) throw new FormatException("Incomplete formula: " + formula);
        }
    }
}
