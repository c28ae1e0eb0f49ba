// Stand-in for Add-in Express (AddinExpress.MSO): the add-in module base that an Office host creates, connects and sends messages through.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
    [Flags]
    public enum ADXOfficeHostApp
    {
        ohaWord = 1,
        ohaExcel = 2,
        ohaOutlook = 4,
        ohaPowerPoint = 8,
        ohaAccess = 16,
        ohaProject = 32
    }

    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    public delegate void ADXSendMessage_EventHandler(object sender, ADXSendMessageEventArgs e);

    public class ADXSendMessageEventArgs : EventArgs
    {
        public ADXSendMessageEventArgs(int message)
        {
            Message = message;
        }

        public int Message { get; private set; }
    }

    /// <summary>A component of the module that follows the host once it is connected.</summary>
    internal interface IHostComponent
    {
        void Connect(ADXAddinModule module);
    }

    public partial class ADXAddinModule : Component
    {
        private static ADXAddinModule s_current;
        private readonly Control m_messageWindow = new Control();

        public ADXAddinModule()
        {
            s_current = this;
            // SendMessage posts through this window, so the handler runs later on the thread that
            // created the module.
            IntPtr handle = m_messageWindow.Handle;
        }

        public static ADXAddinModule CurrentInstance
        {
            get { return s_current; }
        }

        public object HostApplication { get; private set; }

        public ADXOfficeHostApp HostType { get; private set; }

        public string AddinName { get; set; }

        public bool RegisterForAllUsers { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;

        public event ADXSendMessage_EventHandler OnSendMessage;

        public virtual IContainer GetContainer()
        {
            return null;
        }

        public virtual void UninstallControls()
        {
        }

        /// <summary>
        /// What the host does when it loads the add-in: hands over its application, connects the
        /// module's components to it and raises AddinInitialize.
        /// </summary>
        public void ConnectToHost(object application, ADXOfficeHostApp hostType)
        {
            HostApplication = application;
            HostType = hostType;
            foreach (IHostComponent component in Components<IHostComponent>())
                component.Connect(this);
            if (AddinInitialize != null)
                AddinInitialize(this, EventArgs.Empty);
        }

        /// <summary>The module's components of one kind, as the designer put them in its container.</summary>
        public IEnumerable<T> Components<T>()
        {
            List<T> found = new List<T>();
            IContainer container = GetContainer();
            if (container != null)
            {
                foreach (IComponent component in container.Components)
                {
                    if (component is T)
                        found.Add((T)(object)component);
                }
            }
            return found;
        }

        /// <summary>Queues the message; OnSendMessage gets it later, on the module's thread.</summary>
        public void SendMessage(int message)
        {
            m_messageWindow.BeginInvoke((MethodInvoker)delegate
            {
                if (OnSendMessage != null)
                    OnSendMessage(this, new ADXSendMessageEventArgs(message));
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_messageWindow.Dispose();
            if (s_current == this)
                s_current = null;
            base.Dispose(disposing);
        }

        private static readonly Dictionary<ADXOfficeHostApp, string> s_hostNames = new Dictionary<ADXOfficeHostApp, string>
        {
            { ADXOfficeHostApp.ohaWord, "Word" }, { ADXOfficeHostApp.ohaExcel, "Excel" },
            { ADXOfficeHostApp.ohaOutlook, "Outlook" }, { ADXOfficeHostApp.ohaPowerPoint, "PowerPoint" },
            { ADXOfficeHostApp.ohaAccess, "Access" }, { ADXOfficeHostApp.ohaProject, "MS Project" }
        };

        private static string AddinsKey(string host, Type t)
        {
            object[] progIds = t.GetCustomAttributes(typeof(ProgIdAttribute), false);
            string progId = progIds.Length > 0 ? ((ProgIdAttribute)progIds[0]).Value : t.FullName;
            return @"Software\Microsoft\Office\" + host + @"\Addins\" + progId;
        }

        /// <summary>
        /// Registers the add-in with each host it supports, for this user or for all users:
        /// its name and LoadBehavior 3 (load at start-up).
        /// </summary>
        public static void ADXRegister(Type t)
        {
            using (ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t))
            {
                RegistryKey root = module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
                foreach (KeyValuePair<ADXOfficeHostApp, string> host in s_hostNames)
                {
                    if ((module.SupportedApps & host.Key) == 0)
                        continue;
                    using (RegistryKey key = root.CreateSubKey(AddinsKey(host.Value, t)))
                    {
                        key.SetValue("FriendlyName", module.AddinName ?? t.FullName);
                        key.SetValue("LoadBehavior", 3);
                    }
                }
            }
        }

        public static void ADXUnregister(Type t)
        {
            foreach (RegistryKey root in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                foreach (string host in s_hostNames.Values)
                    root.DeleteSubKeyTree(AddinsKey(host, t), false);
            }
        }
    }
}
