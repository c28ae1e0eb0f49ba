using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using FC_OfficeHelper_AddIn;
using OfficeStandIn;
using Telerik.WinControls.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OfficeHelper.Tests
{
    /// <summary>
    /// 003's module connected to a stand-in Office application on the test's thread, as OfficeHost
    /// does; Pump runs that thread's messages, where SendMessage and the async replies arrive.
    /// </summary>
    public sealed class Host : IDisposable
    {
        public readonly AddinModule Module;
        public readonly OfficeApp App;

        public Host(ADXOfficeHostApp hostType)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Mono's HttpUtility would otherwise load the web configuration on its first use, and
            // from then on AppConfig finds none of the add-in's appSettings.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            Module = new AddinModule();
            App = hostType == ADXOfficeHostApp.ohaWord ? (OfficeApp)new Microsoft.Office.Interop.Word.Application()
                : hostType == ADXOfficeHostApp.ohaExcel ? (OfficeApp)new Microsoft.Office.Interop.Excel.Application()
                : new Microsoft.Office.Interop.PowerPoint.Application();
            Module.ConnectToHost(App, hostType);
        }

        public Form Pane
        {
            get { return Module.Components<TaskPanesCollectionItem>().Single(i => i.Pane != null).Pane; }
        }

        public List<string> Labels
        {
            get { return All(Pane).OfType<RadLabel>().Select(l => l.Text).ToList(); }
        }

        /// <summary>Opens the document and waits until the pane shows it (or, outside the folder, for the hide).</summary>
        public OfficeFile Open(string path)
        {
            OfficeFile file = App.OpenFile(path);
            Pump(() => Labels.Any(l => l.Contains(file.Name)) && Pane.Visible);
            return file;
        }

        public static void Pump(Func<bool> until, int milliseconds = 15000, [CallerLineNumber] int line = 0)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(until(), "condition of line " + line + " not met in time");
        }

        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        /// <summary>A click as the user makes it (RadToggleSwitch, RadLabel links).</summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Runs the action, answering the modal message box it opens with the given button.</summary>
        public static void Answer(string button, Action action)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Button b = Application.OpenForms.Cast<Form>().SelectMany(All).OfType<Button>().FirstOrDefault(x => x.Visible && x.Text.Replace("&", "") == button);
                if (b != null) { timer.Stop(); b.PerformClick(); }
            };
            timer.Start();
            action();
            timer.Dispose();
        }

        /// <summary>The alert windows open now (RadDesktopAlert shows one per alert).</summary>
        public static List<string> Alerts()
        {
            return Application.OpenForms.Cast<Form>().Where(f => f.TopMost && f.FormBorderStyle == FormBorderStyle.FixedToolWindow)
                .Select(f => f.Controls[0].Text).ToList();
        }

        public void Dispose()
        {
            foreach (Form pane in Module.Components<TaskPanesCollectionItem>().Where(i => i.Pane != null).Select(i => i.Pane))
            {
                pane.GetType().GetMethod("ShutDown").Invoke(pane, null);
                pane.Dispose();
            }
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
            Module.Dispose();
            FC_OfficeHelper_AddIn.Library.FileHandler.Instance.SetLocalFilePath("");
        }
    }
}
