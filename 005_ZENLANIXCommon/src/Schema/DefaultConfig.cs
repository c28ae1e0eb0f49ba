/*
 * Provides one lazily created, process-wide set of default connection settings read from the local
 * machine registry: server URL, profile, HTTP proxy host, port, user and password, and SSL
 * options. The private constructor reads every value once through the registry helper, so registry
 * changes made later are not seen while the process runs. Each value is a string, and it is empty
 * when the key, the value or access to it is unavailable.
 */
using System;
using Microsoft.Win32;

using ZENLANIX.Common.Data;
using ZENLANIX.Common.Business;

namespace ZENLANIX.Common.Schema
{
    public sealed class DefaultConfig
    {
        /// <summary>
        /// Marked volatile so that a thread seeing a non-null reference in the unlocked check also
        /// sees a fully constructed object.
        /// </summary>
        static volatile DefaultConfig instance;
        static Object syncRoot = new Object();
        private string m_url;
        private string m_profile;
        private string m_sslverify;
        private string m_httpproxyhost;
        private string m_httpproxyport;
        private string m_httpproxyuser;
        private string m_httpproxypassword;
        private string m_ssllevel;
        DefaultConfig()
        {
            setDefaults();
        }

        public static ZENLANIX.Common.Schema.DefaultConfig Instance
        {
            get
            {

                // Double-checked locking: the outer check avoids taking the lock after the first
                // creation, and the inner check stops two threads that both passed the outer check
                // from each building an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new DefaultConfig();
                        }
                    }
                }

                return instance;
            }
        }
        public string Url { get { return m_url; } }
        public string Profile { get { return m_profile; } }
   

        public string HttpProxyHost
        {
            get
            {
                return m_httpproxyhost;
            }
        }

        public string HttpProxyPort
        {
            get
            {
                return m_httpproxyport;
            }
        }

        public string HttpProxyUser
        {
            get
            {
                return m_httpproxyuser;
            }
        }

        public string HttpProxyPassword
        {
            get
            {
                return m_httpproxypassword;
            }
        }

        public string SslVerify { get { return m_sslverify; } }
        public string SslLevel { get { return m_ssllevel; } }
  
        /// <summary>
        /// Values are kept as raw strings; port and SSL settings are not parsed here, so callers
        /// must convert them and handle the empty string.
        /// </summary>
        private void setDefaults()
        {
            // Get registry values
            m_url = getRegistryValue("url");
            m_profile = getRegistryValue("profile");
           
            m_httpproxyhost = getRegistryValue("httpproxyhost");
            m_httpproxyport = getRegistryValue("httpproxyport");
            m_httpproxyuser = getRegistryValue("httpproxyuser");
            m_httpproxypassword = getRegistryValue("httpproxypassword");
        


            m_sslverify = getRegistryValue("sslverify");
            m_ssllevel = getRegistryValue("ssllevel");
        }

        private string getRegistryValue(string key)
        {
            string ret = "";
            try
            {
                RegistryKey rk = null;

                // The registry view is chosen by operating system bitness, so on 64-bit Windows
                // even a 32-bit process reads the 64-bit view instead of the redirected one.
                if (System.Environment.Is64BitOperatingSystem)
                {
                    rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                }
                else
                {
                    // 32-bit operating system
                    rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }


                RegistryKey defaultCfgKey = rk.OpenSubKey(@"Software\LordaNix\FileCloud\DefaultCfg");
                // A missing subkey leaves the result as an empty string rather than failing.
                if (defaultCfgKey != null)
                {
                    ret = (string)defaultCfgKey.GetValue(key);
                    // A value that does not exist comes back null and is turned into an empty
                    // string, so callers never receive null.
                    ret = (ret == null) ? "" : ret;
                    defaultCfgKey.Close();
                }
                rk.Close();

            }
            catch (System.Security.SecurityException SecEx)
            {

                // Security, disposed-object and null-argument failures are logged at debug level
                // and yield an empty string; other exception types propagate to the caller, which
                // here is the constructor.
                Logger.LogDebug("ERROR getting Registry Value " + SecEx.Message);
                ret = "";       
            }
            catch (ObjectDisposedException ObjDispEx)
            {
                Logger.LogDebug("ERROR getting Registry Value " + ObjDispEx.Message);
     
                ret = "";         
            }
            catch (ArgumentNullException ArgNullEx)
            {
                Logger.LogDebug("ERROR getting Registry Value " + ArgNullEx.Message);
             
                 ret = "";        
            }


            return ret;


        }
    }
}
