/*
 * Reads settings from the application configuration's appSettings section and returns an empty
 * string for absent keys. It also derives the add-in type from one setting, while the client
 * application type is a plain static property that callers set and read.
 */
using ZENLANIX.Common.Business;
using System.Configuration;
using System;

namespace ZENLANIX.Common.Schema
{
    public class AppConfig
    {
        /// <summary>
        /// The key's string form is lowercased before the lookup, so the matching setting must be
        /// stored under a lowercase name to be found.
        /// </summary>
        public static string getValue(Key key)
        {
            if (System.Configuration.ConfigurationManager.AppSettings[key.ToString().ToLower()] != null)
            {
                return System.Configuration.ConfigurationManager.AppSettings[key.ToString().ToLower()];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Unlike getValue, the key is used exactly as given, so its case must match the stored
        /// setting.
        /// </summary>
        public static string GetValue(string key)
        {
            if (System.Configuration.ConfigurationManager.AppSettings[key] != null)
            {
                return System.Configuration.ConfigurationManager.AppSettings[key];
            }
            else
            {
                return "";
            }
        }

        public static ZENLANIX.Common.Schema.AddinType AddinType
        {
            get
            {
                string typeStr = "";
                if (System.Configuration.ConfigurationManager.AppSettings["addinttype"] != null)
                {
                    typeStr = System.Configuration.ConfigurationManager.AppSettings["addinttype"];
                }

                // Any other value, including a missing setting or a different case such as
                // "Office", falls through to Outlook.
                if (typeStr == "office")
                    return ZENLANIX.Common.Schema.AddinType.Office;

                 return ZENLANIX.Common.Schema.AddinType.Outlook;

            }
        }

        public static ZENLANIX.Common.Schema.ClientApplicationType ClientApplicationType { get; set; }

    }

}
