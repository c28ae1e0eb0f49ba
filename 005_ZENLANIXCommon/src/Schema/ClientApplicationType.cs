namespace ZENLANIX.Common.Schema
{
    /// <summary>
    /// The client whose settings and files are in use. The callers spell one client several
    /// ways; those names share one value.
    /// </summary>
    public enum ClientApplicationType
    {
        UNKNOWN_CLIENT = 0,
        SyncClient = 1,
        SYNC_CLIENT = SyncClient,
        Sync = SyncClient,
        DriveClient = 2,
        DRIVE_CLIENT = DriveClient,
        Drive = DriveClient,
        TalteRexDrive = DriveClient,
        OfficeClient = 3,
        OutlookClient = 4,
        OUTLOOK_ADDIN = OutlookClient,
        FileExplorer = 5
    }
}
