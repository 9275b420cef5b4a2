/*
 * Holds one formula token: its raw text paired with its kind.
 */
namespace WexInstaller.Core
{    
    public struct FormulaToken
    {
        public string TokenValue;
        public FormulaTokenType TokenValueType;
    }
}
