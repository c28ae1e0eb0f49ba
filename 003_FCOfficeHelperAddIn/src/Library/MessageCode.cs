namespace FC_OfficeHelper_AddIn.Library
{
    /// <summary>
    /// Codes AddinController sends; each is the CommonMessageCode the panes handle for that step. Every
    /// lock path, a failed or skipped lock included, ends the start-up with the pane shown.
    /// </summary>
    public enum MessageCode
    {
        LoginSuccess = (int)CommonMessageCode.USERLOGIN_SUCCESS,
        LoginFailed = (int)CommonMessageCode.USERLOGIN_FAILED,
        FileInfoSuccess = (int)CommonMessageCode.INITFILEINFOSETTINGS_SUCCESS,
        FileInfoMessage = FileInfoSuccess,
        FileInfoFailed = (int)CommonMessageCode.INITFILEINFOSETTINGS_NOINFO,
        FileInfoException = (int)CommonMessageCode.INITFILEINFOSETTINGS_FAILED,
        LockFileFailed = (int)CommonMessageCode.INITLOCKSETTINGS_COMPLETE,
        LockInitException = (int)CommonMessageCode.INITLOCKSETTINGS_COMPLETE
    }
}
