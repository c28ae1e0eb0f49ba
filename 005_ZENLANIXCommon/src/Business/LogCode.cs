/*
 * Tags log lines with a subject. Logger writes a code by its name in front of the message.
 */
namespace ZENLANIX.Common.Business
{
    /// <summary>
    /// Tags a log line with what it is about.
    /// </summary>
    public enum LogCode
    {
        /// <summary>
        /// The members have no explicit values, so DEFAULT is 0 and each later member is numbered
        /// by its position. Inserting a member shifts the numbers of all those after it.
        /// </summary>
        DEFAULT,
        ERROR,
        GENERAL_ERROR,
        Exception,
        HttpCall_Issued,
        HttpCall_Failed,
        XmlResponse,
        BASE_MISSING_INFO,
        CONTROLFILEINFO_LOADNOFILEINFO,
        CONTROLFILEINFO_LOADNOLOCKDATA,
        CertValidationFailed,
        CommonExceptionError,
        FileInfoError,
        IOError,
        IOSuccess,
        LOCKFILE_PROCESSMESSAGELOCKFOUND,
        LOCKFILE_PROCESSMESSAGELOCKSUCCESS,
        LOCKFILE_PROCESSMESSAGEUNLOCKFOUND,
        LOCKFILE_PROCESSMESSAGEUNLOCKSUCCESS,
        LockInfo,
        LockSuccess,
        NoDocIQLock,
        OFFICETIMER_INITALIIZE,
        OFFICE_ADDIN_INITIALIZED,
        OFFICE_ADDIN_NOT_ACTIVATED,
        OFFICE_LOCK,
        OFFICE_LOCK_DRIVE,
        OFFICE_SAVE,
        OFFICE_TASKPANE_ERROR,
        OFFICE_UNLOCK,
        OFFICE_UNLOCK_DRIVE,
        OFICEHELPERERROR,
        REFRESH_TIMER,
        SetLockError,
        UncaughtException,
        UnlockFailed,
        UnlockSuccess
    }
}
