/*
 * Lists three installation kinds, named like IniServerType's first three members.
 */
namespace WexInstaller.Plugins
{
    public enum ServerInstallationType
    {
        Developer,
        Server,
        Dedicated
    }
}
