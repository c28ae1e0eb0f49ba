namespace ZENLANIX.Office.Common
{
    /// <summary>
    /// The Office application the add-in is working in.
    /// </summary>
    public enum ApplicationType
    {
        WORD,
        EXCEL,
        POWERPOINT
    }
}
