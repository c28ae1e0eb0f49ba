namespace ZENLANIX.Common.Schema
{
    /// <summary>
    /// appSettings keys; AppConfig.getValue looks each up by its lower-cased name.
    /// </summary>
    public enum Key
    {
        UserAgent,
        SqliteDbPath,
        EnableAutounlockOnLock,
        ExtendedTime,
        REFRESHMILLIS,
        SETTING_ENABLE_AUTO_UNLOCK_CHECK,
        SETTING_AUTO_UNLOCK_MINUTES,
        SETTING_LOCKREFRESH_DURATION
    }
}
