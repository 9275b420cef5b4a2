/*
 * Lists four server kinds; Developer is zero, the default.
 */
namespace WexInstaller.Core
{
    public enum IniServerType
    {
        Developer,
        Server,
        Dedicated,
        InternalUnitTest
    }
}
