namespace FC_OfficeHelper_AddIn.Library
{
    /// <summary>
    /// A lock fact that may not have been checked yet.
    /// </summary>
    public enum YesNoUnknown
    {
        UNKNOWN,
        YES,
        NO
    }
}
