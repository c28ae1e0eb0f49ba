namespace FC_OfficeHelper_AddIn.Library
{
    /// <summary>
    /// Codes the task panes handle. The pane itself takes the start-up chain (2xxxx); FileTaskPane hands
    /// the others on by range: 1xxxx file and lock info, 3xxxx shares, 4xxxx versions, 5xxxx comments.
    /// </summary>
    public enum CommonMessageCode
    {
        FILEINFO_SUCCESS = 10001,
        FILEINFO_FAILED = 10002,
        FILELOCKINFO_SUCCESS = 10003,
        FILELOCKINFO_FAILED = 10004,
        FILELOCK_SUCCESS = 10005,
        FILELOCK_FAILED = 10006,
        FILEUNLOCK_SUCCESS = 10007,
        FILEUNLOCK_FAILED = 10008,

        USERLOGIN_SUCCESS = 20001,
        USERLOGIN_FAILED = 20002,
        INITFILEINFOSETTINGS_SUCCESS = 20003,
        INITFILEINFOSETTINGS_FAILED = 20004,
        INITFILEINFOSETTINGS_NOINFO = 20005,
        INITLOCKSETTINGS_COMPLETE = 20006,
        CLOSESETTINGS_COMPLETE = 20007,

        OWNERSHAREINFO_SUCCESS = 30001,
        OWNERSHAREINFO_FAILED = 30002,
        SHAREUPDATE_SUCCESS = 30003,
        SHAREUPDATE_FAILED = 30004,
        SHAREINFO_REFRESH = 30005,

        VERSIONINFO_SUCCESS = 40001,
        VERSIONINFO_FAILED = 40002,

        COMMENTINFO_SUCCESS = 50001,
        COMMENTINFO_FAILED = 50002,
        COMMENTADD_SUCCESS = 50003,
        COMMENTADD_FAILED = 50004
    }
}
