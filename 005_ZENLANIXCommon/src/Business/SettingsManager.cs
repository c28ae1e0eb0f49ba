/*
 * Reads, writes, deletes and loads the settings of the client named by
 * AppConfig.ClientApplicationType, passing each call on to a SettingsController for that client.
 */
using ZENLANIX.Common.Schema;

namespace ZENLANIX.Common.Business
{
    /// <summary>
    /// Settings of the client the running add-in belongs to (AppConfig.ClientApplicationType).
    /// </summary>
    public class SettingsManager
    {
        private SettingsController Controller
        {
            // A new controller is made on each access and none is kept, so a change to
            // AppConfig.ClientApplicationType takes effect from the next call.
            get { return new SettingsController(AppConfig.ClientApplicationType); }
        }

        public Settings GetSettings()
        {
            return Controller.GetSettings();
        }

        public void SetSettings(Settings setting)
        {
            Controller.SetSettings(setting);
        }

        public void DeleteSettings()
        {
            Controller.DeleteSettings();
        }

        public void ClearAccountSettings()
        {
            Controller.ClearAccountSettings();
        }

        public void LoadRmcSettings(string xmldata)
        {
            Controller.LoadRmcSettings(xmldata);
        }
    }
}
