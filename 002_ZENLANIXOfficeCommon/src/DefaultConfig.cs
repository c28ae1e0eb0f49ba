/*
 * Builds one process-wide set of default settings, read lazily from a fixed DefaultCfg key under
 * HKEY_LOCAL_MACHINE\Software. It opens the registry view that matches the OS bitness. Each value
 * is read once, on the first use of Instance, so later registry edits are not seen by this
 * process. A missing key, a missing value or a read error becomes an empty string, never null.
 */
using System;
using Microsoft.Win32;

namespace ZENLANIX.Office.Common
{
    public sealed class DefaultConfig
    {

        /// <summary>
        /// volatile, together with the second null check inside the lock, keeps two threads from
        /// both constructing an instance and keeps readers from seeing a half-built one.
        /// </summary>
        private static volatile DefaultConfig instance;
        private static object syncRoot = new Object();

        string m_url;
        string m_profile;
        string m_sslverify;
        string m_httpproxyhost;
        string m_httpproxyport;
        string m_httpproxyuser;
        string m_httpproxypassword;

        private DefaultConfig() {
            setDefaults();
        }

        public static DefaultConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DefaultConfig();
                    }
                }

                return instance;
            }
        }
        public string Url { get { return m_url; } }
        public string Profile { get { return m_profile; } }
        public string HttpProxyHost { get { return m_httpproxyhost; } }
        public string HttpProxyPort { get { return m_httpproxyport; } }
        public string HttpProxyUser { get { return m_httpproxyuser; } }
        public string HttpProxyPassword { get { return m_httpproxypassword; } }
        public string SslVerify { get { return m_sslverify; } }


        private void setDefaults()
        {
            m_url = getRegistryValue("url");
            m_profile = getRegistryValue("profile");
            m_httpproxyhost = getRegistryValue("httpproxyhost");
            m_httpproxyport = getRegistryValue("httpproxyport");
            m_httpproxyuser = getRegistryValue("httpproxyuser");
            m_httpproxypassword = getRegistryValue("httpprpxoxypassword");
            m_sslverify = getRegistryValue("sslverify");
        }

        /// <summary>
        /// Returns "" in every failure path: the subkey is absent, the value is absent, the value
        /// is not a string (the (string) cast throws and is caught), or registry access fails.
        /// </summary>
        private string getRegistryValue(string key)
        {
            string val = "";
            try
            {

                RegistryKey localKey = null;
                // On a 64-bit OS the 64-bit view is opened explicitly, so a 32-bit process still
                // reads the native hive rather than the redirected one.
                if (Environment.Is64BitOperatingSystem)
                {
                    localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                }
                else
                {
                    localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }

                var defaultCfgKey = localKey.OpenSubKey(@"Software\LordaNix\FileCloud\DefaultCfg");
                if (defaultCfgKey != null)
                {
                    val = (string)defaultCfgKey.GetValue(key);
                    val = val == null ? "" : val;
                }
            }
            catch (Exception e)
            {
                Logger.LogDebug("ERROR getting Registry Value " + e.Message);
                val = "";
            }

            return val;
        }

    }
}
