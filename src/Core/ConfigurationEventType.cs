/*
 * Kind of each configuration report; Error reports are logged as warnings.
 */
namespace WexInstaller.Core
{
    public enum ConfigurationEventType
    {
        Information,
        CurrentTaskEndedSuccessfully,
        Error
    }
}
