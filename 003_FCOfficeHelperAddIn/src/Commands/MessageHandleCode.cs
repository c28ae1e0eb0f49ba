namespace FC_OfficeHelper_AddIn.Commands
{
    /// <summary>
    /// Codes UserHandler sends after its own login.
    /// </summary>
    public enum MessageHandleCode
    {
        LOGIN_SUCCESS = 1001,
        LOGIN_FAILED = 1002
    }
}
