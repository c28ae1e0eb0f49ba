using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using FC_OfficeHelper_AddIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OfficeHelper.Tests
{
    /// <summary>
    /// 003's module connected to a stand-in Office application on the test's thread, as OfficeHost
    /// does; Pump runs that thread's messages, where SendMessage delivers.
    /// </summary>
    public sealed class Host : IDisposable
    {
        public readonly AddinModule Module;
        public readonly object App;

        public Host(ADXOfficeHostApp hostType)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Module = new AddinModule();
            App = hostType == ADXOfficeHostApp.ohaWord ? (object)new Microsoft.Office.Interop.Word.Application()
                : hostType == ADXOfficeHostApp.ohaExcel ? (object)new Microsoft.Office.Interop.Excel.Application()
                : new Microsoft.Office.Interop.PowerPoint.Application();
            Module.ConnectToHost(App, hostType);
        }

        public static void Pump(Func<bool> until, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(until(), "condition not met in time");
        }

        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        /// <summary>The alert windows open now (RadDesktopAlert shows one per alert).</summary>
        public static List<string> Alerts()
        {
            return Application.OpenForms.Cast<Form>().Where(f => f.TopMost && f.FormBorderStyle == FormBorderStyle.FixedToolWindow)
                .Select(f => f.Controls[0].Text).ToList();
        }

        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
            Module.Dispose();
            FC_OfficeHelper_AddIn.Library.FileHandler.Instance.SetLocalFilePath("");
        }
    }
}
