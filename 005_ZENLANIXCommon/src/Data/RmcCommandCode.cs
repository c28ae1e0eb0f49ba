/*
 * Defines the string codes of five remote command kinds as static fields; the empty constructor
 * adds nothing, and the values are reached through the type.
 */
using System;

namespace ZENLANIX.Common.Data
{
    public class RmcCommandCode
    {
        public RmcCommandCode()
        { }

        public static String DISPLAY_MESSAGE = "10000";
        public static String REMOTE_WIPE_AND_ABORT_LOGIN = "10001";
        public static String BLOCK_LOGIN = "10002";
        public static String MOBILE_SEND_LOGS = "10012";
        public static String MOBILE_APPLY_CONFIG = "10013";
    }
}
