/*
 * Stages of a configuration run, from waiting through running to success or failure.
 */
namespace WexInstaller.Core
{
    public enum ConfigState
    {
        ReadyForConfiguration,
        ConfigurationInProgress,
        ConfigurationComplete,
        ConfigurationError
    }
}
