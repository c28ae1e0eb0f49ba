namespace FC_OfficeHelper_AddIn
{
    /// <summary>
    /// The Office application hosting the add-in, taken from the module's HostType.
    /// </summary>
    public enum OfficeComponentType
    {
        UNKNOWN,
        WORD,
        EXCEL,
        POWERPOINT
    }
}
