/*
 * Names every kind of token a formula can contain.
 */
namespace WexInstaller.Core
{
    public enum FormulaTokenType
    {        
        /// <summary>
        /// Value zero, so a default FormulaToken has this kind.
        /// </summary>
        None,        
        Number,
        Constant,
        Variable,
        Assignment,
        Plus,
        Minus,
        Multiply,
        Divide,
        Exponent,
        UnaryMinus,
        Sine,
        Cosine,
        Tangent,
        Round,
        Min,
        Max,
        LeftParenthesis,
        RightParenthesis
    }
}
