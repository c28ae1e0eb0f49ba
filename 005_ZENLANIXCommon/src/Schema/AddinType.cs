/*
 * Names the kind of add-in that is running; Utility.GetAppDataFolder chooses its data folder by
 * this value.
 */
namespace ZENLANIX.Common.Schema
{
    public enum AddinType
    {
        Office,
        Outlook
    }
}
