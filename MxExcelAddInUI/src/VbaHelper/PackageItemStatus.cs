/*
 * Package item states, with the integer value of each one fixed explicitly.
 */
namespace VbaHelper
{
    public enum PackageItemStatus
    {
        Installed = 0,
        NotInstalled = 1,
        Updatable = 2,
        Error = 3,
    }
}
