/*
 * Reads string values from a per-application subkey of the current user's registry hive. The
 * constructor opens the subkey once, choosing the 64-bit or 32-bit registry view to match the
 * operating system, and keeps it for later GetValue calls. When the subkey cannot be opened,
 * m_RegistryKey stays null and every lookup yields an empty string, so callers such as
 * ClientApplicationData get "" rather than null.
 */
using Microsoft.Win32;
using ZENLANIX.Common.Schema;
using ZENLANIX.Common.Business;
using System;
using System.Data;

namespace ZENLANIX.Common.Data
{
    public class ClientRegistryData
    {
        private ClientApplicationType m_ClientAppType;
        private Microsoft.Win32.RegistryKey m_RegistryKey;

        public ClientRegistryData(ClientApplicationType clientapptype)
        {
            m_ClientAppType = clientapptype;
            SetRegistryKey();
        }

        private void SetRegistryKey()
        {
            try
            {
                RegistryKey localKey = null;
                if(Environment.Is64BitOperatingSystem)
                {
                    localKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                }
                else
                {
                    localKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
                }
                // OpenSubKey returns null for a subkey that does not exist and throws
                // ArgumentNullException when GetSubKey returns null; both cases leave
                // m_RegistryKey null.
                m_RegistryKey = localKey.OpenSubKey(GetSubKey());
            }
            catch(System.Security.SecurityException e)
            {
                Logger.LogDebug("ERROR getting Registry Value " + e.Message);
            }
            catch(ObjectDisposedException e)
            {
                Logger.LogDebug("ERROR getting Registry Value " + e.Message);
            }
            catch (ArgumentNullException e)
            {
                Logger.LogDebug("ERROR getting Registry Value " + e.Message);
            }
        }

        public String GetValue(String key)
        {
            String response = "";
            try
            {
                if (m_RegistryKey != null)
                {
                    // A missing value gives null, which becomes ""; a value that is not a string,
                    // such as a DWORD, makes the cast throw, and the catch also returns "".
                    response = (String)m_RegistryKey.GetValue(key);
                    response = (response == null) ? "" : response;
                }
            }
            catch (Exception e)
            {
                Logger.LogDebug("ERROR getting Registry Value " + e.Message);
                response = "";
            }
            // Logs the key and the value read, including an empty one, at debug level.
            Logger.LogDebug("Registry Key " + key + " read with value " + response);
            return response;
        }

        private String GetSubKey()
        {
            if(m_ClientAppType == ClientApplicationType.SyncClient)
            {
                return @"Software\LordaNix\TalteRexSync";
            }
            else if (m_ClientAppType == ClientApplicationType.DriveClient)
            {
                return @"Software\LordaNix\TalteRexDrive";
            }
            // Any other application type has no subkey.
            return null;
        }
    }
}
