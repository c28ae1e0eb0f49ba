using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using CloudDriveShellExt;
using LogicNP.EZShellExtensions;
using Microsoft.Win32;
using Xunit;

// All tests share the client's registry key.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShellExt.Tests
{
    /// <summary>
    /// Drives 006's extensions as the Explorer host does, against a listener standing for the
    /// desktop client on 127.0.0.1 and the registry values the client writes.
    /// </summary>
    public class ShellExtTests : IDisposable
    {
        /// <summary>
        /// Unique per instance, so a path under another run's mount never passes the prefix checks.
        /// </summary>
        private readonly string mount = Path.Combine(Path.GetTempPath(), "shellext-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Each entry is the request's absolute path, a space, then its path query value, e.g.
        /// "/share " followed by the full file path; Serve adds them under a lock.
        /// </summary>
        private readonly List<string> requests = new List<string>();
        /// <summary>
        /// Maps a path query value to the reply body; any path not listed gets "OK".
        /// </summary>
        private readonly Dictionary<string, string> statuses = new Dictionary<string, string>();
        private readonly int port;

        public ShellExtTests()
        {
            // Port 0 lets the OS choose a free port; the probe is stopped so that HttpListener can
            // bind the same number.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // A background thread does not keep the test process alive after the run ends.
            new Thread(Serve) { IsBackground = true }.Start();
            // The false argument means no error if the key is missing; this clears values an
            // earlier test set, such as uimode or uiipcport.
            Registry.CurrentUser.DeleteSubKeyTree(ClientKey, false);
            SetClientValues("location", mount, "language", "english", "productname", "Welronia Drive", "ipcport", port.ToString());
        }

        public void Dispose()
        {
            // Closing the listener makes GetContext throw, which ends Serve's loop through its
            // catch.
            listener.Close();
        }

        /// <summary>
        /// The client's key name, as 006 spells it in Utility.getMountPoint (its first string).
        /// </summary>
        private static string ClientKey
        {
            get
            {
                MethodInfo method = typeof(Utility).GetMethod("getMountPoint");
                byte[] il = method.GetMethodBody().GetILAsByteArray();
                // 0x72 is the CIL ldstr opcode, and a user-string token's top byte is 0x70; in
                // little-endian order that byte sits four bytes later. So bytes 72 aa bb cc 70
                // mark the first string load, and ToInt32 at at + 1 reads the token 0x70ccbbaa.
                int at = Enumerable.Range(0, il.Length - 4).First(i => il[i] == 0x72 && il[i + 4] == 0x70);
                return method.Module.ResolveString(BitConverter.ToInt32(il, at + 1));
            }
        }

        /// <summary>
        /// Takes alternating name and value arguments; an odd count would index past the end.
        /// </summary>
        private void SetClientValues(params string[] namesAndValues)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ClientKey))
            {
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    key.SetValue(namesAndValues[i], namesAndValues[i + 1]);
                }
            }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    string path = context.Request.QueryString["path"];
                    lock (requests)
                    {
                        requests.Add(context.Request.Url.AbsolutePath + " " + path);
                    }
                    string body;
                    // The reply body is whatever the test stored for that path, so status and lock
                    // answers come from statuses.
                    byte[] reply = Encoding.UTF8.GetBytes(statuses.TryGetValue(path, out body) ? body : "OK");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        /// <summary>
        /// Paths as Explorer hands them: the mount, then backslashes.
        /// </summary>
        private string Under(string relative)
        {
            return mount + "\\" + relative;
        }

        /// <summary>
        /// Checks the expected shape, a separator and then the named item, and returns that item's
        /// nested commands.
        /// </summary>
        private static List<ShellMenuItem> Submenu(ShellMenu menu)
        {
            Assert.True(menu.Items[0].Separator);
            Assert.Equal("Welronia Drive", menu.Items[1].Caption);
            return menu.Items[1].SubMenu.Items;
        }

        [Fact]
        public void FileMenuOnOneFileReachesTheClientWithItsPath()
        {
            RegisterExtensionFile extension = new RegisterExtensionFile();
            string file = Under("Team\\a.txt");
            List<ShellMenuItem> items = Submenu(extension.QueryContextMenu(file));
            Assert.Equal(new[] { "Get share link", "Properties", "Get direct link" }, items.Select(i => i.Caption));
            foreach (ShellMenuItem item in items)
            {
                Assert.True(extension.InvokeCommand(item));
            }
            // Every invocation sends one request, in the same order as the menu items.
            Assert.Equal(new[] { "/share " + file, "/props " + file, "/getdlink " + file }, requests);

            // Under My Files the direct-link item is left out.
            Assert.DoesNotContain("Get direct link", Submenu(extension.QueryContextMenu(Under("My Files\\b.txt"))).Select(i => i.Caption));
            // A selection of two files gets no menu at all, while a path that only shares the
            // mount's text prefix gets an empty menu.
            Assert.Null(extension.QueryContextMenu(file, Under("Team\\b.txt")));
            Assert.Empty(extension.QueryContextMenu(mount + "x\\a.txt").Items);
        }

        [Fact]
        public void FolderMenuAddsSearch()
        {
            RegisterExttensionDir extension = new RegisterExttensionDir();
            string folder = Under("Team");
            List<ShellMenuItem> items = Submenu(extension.QueryContextMenu(folder));
            Assert.Equal(new[] { "Get share link", "Properties", "Search Welronia", "Get direct link" }, items.Select(i => i.Caption));
            // Items[2] is the search entry, so only one request is sent.
            extension.InvokeCommand(items[2]);
            Assert.Equal(new[] { "/search " + folder }, requests);
        }

        [Fact]
        public void BackgroundMenuSearchesTheOpenFolderInsideTheMountOnly()
        {
            RegisterExtensionDirBackground extension = new RegisterExtensionDirBackground();
            string folder = Under("My Files");
            ShellMenu menu = extension.QueryContextMenu(folder);
            Assert.Equal("Search Welronia", menu.Items.Last().Caption);
            extension.InvokeCommand(menu.Items.Last());
            Assert.Equal(new[] { "/search " + folder }, requests);
            // A folder outside the mount gets no background menu.
            Assert.Null(extension.QueryContextMenu(Path.GetTempPath() + "elsewhere"));
        }

        [Fact]
        public void OverlaysShowTheClientsCachedAndDirtyStatus()
        {
            aaaOverlayCacheExtension cached = new aaaOverlayCacheExtension();
            aaaOverlayDirtyExtension dirty = new aaaOverlayDirtyExtension();
            statuses[Under("My Files\\in-step.txt")] = "cached";
            statuses[Under("My Files\\changed.txt")] = "dirty";

            Assert.True(cached.IsMemberOf(Under("My Files\\in-step.txt"), 0));
            Assert.False(dirty.IsMemberOf(Under("My Files\\in-step.txt"), 0));
            Assert.True(dirty.IsMemberOf(Under("My Files\\changed.txt"), 0));
            Assert.False(cached.IsMemberOf(Under("My Files\\changed.txt"), 0));
            Assert.False(cached.IsMemberOf(Under("My Files\\unknown.txt"), 0));
            // Each of the five calls above asks the client once, including the path with no entry
            // in statuses.
            Assert.Equal(5, requests.Count);

            // Neither a path outside the mount nor attribute 0x10, the Windows directory flag,
            // should query the client, so the count stays at 5.
            Assert.False(cached.IsMemberOf("/elsewhere/in-step.txt", 0));
            Assert.False(cached.IsMemberOf(Under("My Files"), 0x10));
            Assert.Equal(5, requests.Count);
            Assert.True(File.Exists(cached.GetOverlayInfo()));
            Assert.Equal("dirty.ico", Path.GetFileName(dirty.GetOverlayInfo()));
        }

        [Fact]
        public void ComRegRegistersAndUnregistersAllFiveExtensions()
        {
            string[] handlers =
            {
                @"*\shellex\ContextMenuHandlers\RegisterExtensionFile",
                @"Folder\shellex\ContextMenuHandlers\RegisterExttensionDir",
                @"Directory\Background\shellex\ContextMenuHandlers\RegisterExtensionDirBackground",
            };
            // The three trailing spaces are part of the prefix, and the overlay key names are
            // appended straight after them.
            string overlays = @"Software\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers\   ";
            ComReg.Register(typeof(ComReg));
            foreach (string handler in handlers)
            {
                Assert.NotNull(Registry.ClassesRoot.OpenSubKey(handler));
            }
            Assert.Equal("{4264425F-8215-4982-BCCA-2C600398F83F}", Registry.LocalMachine.OpenSubKey(overlays + "aaaOverlayCacheExtension").GetValue(""));
            Assert.NotNull(Registry.LocalMachine.OpenSubKey(overlays + "aaaOverlayDirtyExtension"));

            // After unregistering, only the cache overlay's key is checked.
            ComReg.UnRegister(typeof(ComReg));
            Assert.All(handlers, handler => Assert.Null(Registry.ClassesRoot.OpenSubKey(handler)));
            Assert.Null(Registry.LocalMachine.OpenSubKey(overlays + "aaaOverlayCacheExtension"));
        }

        [Fact]
        public void ClientLanguageSwitchesCaptionsAndTheMyFilesName()
        {
            // Switching the key to german must change the captions without a restart, since the
            // new extension reads the key.
            SetClientValues("language", "german");
            RegisterExttensionDir extension = new RegisterExttensionDir();
            List<ShellMenuItem> items = Submenu(extension.QueryContextMenu(Under("Team")));
            Assert.Equal(new[] { "Freigabelink abrufen", "Eigenschaften", "Welronia suchen", "Direkten Link abrufen" }, items.Select(i => i.Caption));
            // "Meine Dateien" plays the role of My Files in german, so the direct-link item drops
            // out and three items remain.
            Assert.Equal(3, Submenu(extension.QueryContextMenu(Under("Meine Dateien\\x"))).Count);
            Assert.Equal("Welronia suchen", new RegisterExtensionDirBackground().QueryContextMenu(Under("Team")).Items.Last().Caption);
        }

        [Fact]
        public void MountPointContainsOnlyEntriesBelowIt()
        {
            Assert.True(Utility.PathContainsMountPoint(Under("a.txt")));
            // Upper-casing the whole path still matches, so the prefix test ignores case.
            Assert.True(Utility.PathContainsMountPoint(Under("Sub\\A.TXT").ToUpperInvariant()));
            // The mount itself and its drive root are not entries below the mount.
            Assert.False(Utility.PathContainsMountPoint(mount));
            Assert.False(Utility.PathContainsMountPoint(mount + "x\\a.txt"));
            Assert.False(Utility.PathContainsMountPoint(Path.GetPathRoot(mount)));
        }

        [Fact]
        public void LockAndUnlockGiveTheClientsResult()
        {
            string file = Under("Team\\a.txt");
            statuses[file] = "<commands><command><type>lock</type><result>1</result></command></commands>";
            // The test expects the result element's text from the client's XML reply, for both
            // lock and unlock.
            Assert.Equal("1", new WebServer().lockUnlockFile(file, true));
            Assert.Equal("1", new WebServer().lockUnlockFile(file, false));
            Assert.Equal(new[] { "/lock " + file, "/unlock " + file }, requests);
        }

        [Fact]
        public void PortComesFromUiModeOrFallsBackToTheDefault()
        {
            // With uimode unset, uiipcport is ignored and the ipcport value set by the constructor
            // is returned.
            SetClientValues("uiipcport", "40001");
            Assert.Equal(port.ToString(), Utility.getServicePortNum());
            // Once uimode is "el", uiipcport is used, which gives 40001.
            SetClientValues("uimode", "el");
            Assert.Equal("40001", Utility.getServicePortNum());
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ClientKey))
            {
                key.DeleteValue("uiipcport");
            }
            // In that mode, with uiipcport deleted, the method returns the fixed 34570 instead of
            // falling back to ipcport.
            Assert.Equal("34570", Utility.getServicePortNum());
        }
    }
}
