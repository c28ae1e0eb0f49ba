namespace ZENLANIX.Common.Utils
{
    // Imported by BrowserSidePanel, which uses no type from it. An empty namespace is seen only
    // by the compilation that declares it, so it is declared here.
}
