/*
 * What the installer is doing with a product; new products start as Installing.
 */
namespace WexInstaller.Core
{
    public enum ProductState
    {
        Installing,
        Updating,
        Uninstalling
    }
}
