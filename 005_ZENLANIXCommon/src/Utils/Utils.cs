namespace ZENLANIX.Common.Utils
{
    // The namespace the Outlook add-in's side panel imports; it holds no type.
}
