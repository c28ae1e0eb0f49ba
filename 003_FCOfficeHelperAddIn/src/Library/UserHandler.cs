/*
 * Logs in to the server with the stored credentials and client settings, then reports the result
 * the same way FileHandler does. A MessageItem keyed by a login code goes into MessageQueue, and
 * that code is signalled through SendMessage.
 */
using ZENLANIX.Common;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using FC_OfficeHelper_AddIn.Commands;
using System;
using System.Text;

namespace FC_OfficeHelper_AddIn.Library
{
    public class UserHandler : IMessageHandler
    {
        public async void LoginAsync(Settings setting)
        {
            CallbackWithLoginParameters result = await UserProxy.LoginAsync(setting.ServerUrl, setting.Username, setting.Password, setting.RmcSetting.RmcClientID, setting.RmcSetting.RmcClientDisplayName, setting.RmcSetting.RmcClientAppVersion, setting.RmcSetting.RmcClientApiLevel);
            // A Result of 1 means success. Only then is the cookie stored and the settings made
            // current in AddinController, so a failed attempt leaves the previous settings in
            // place.
            if (result.Result == 1)
            {
                setting.CookieString = result.CookieString;
                AddinController.Instance.Setting = setting;
                        
                string msg = string.Format(Translate.GetString("loginsuccesscontent"), setting.ServerUrl, setting.Username);
                MessageQueue.Instance.Add(new MessageItem((int)MessageHandleCode.LOGIN_SUCCESS, msg, Translate.GetString("fcalerttitle")));
                AddinModule.CurrentInstance.SendMessage((int)MessageHandleCode.LOGIN_SUCCESS);
            }
            else
            {
                MessageQueue.Instance.Add(new MessageItem((int)MessageHandleCode.LOGIN_FAILED, result.Message, Translate.GetString("fcalerttitle")));
                AddinModule.CurrentInstance.SendMessage((int)MessageHandleCode.LOGIN_FAILED);
            } 
        }

        /// <summary>
        /// Ignores every code it is given.
        /// </summary>
        public void ProcessMessage(int code)
        {
        }
    }
}
