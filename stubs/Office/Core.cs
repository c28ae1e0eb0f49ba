// Stand-in for the Office core interop types (Microsoft.Office.Core) and Access (Microsoft.Office.Interop.Access): only what the add-ins name.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse,
        msoTrue,
        msoTriStateMixed
    }
}

namespace Microsoft.Office.Interop.Access
{
    public partial class _Application
    {
    }
}
