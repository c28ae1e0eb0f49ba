// Stand-in for Windows Explorer: lists a folder of the Drive client's mount and drives the shell extensions registered for it (context menus, overlay icons) as Explorer would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CloudDriveShellExt;
using LogicNP.EZShellExtensions;
using Microsoft.Win32;

namespace ExplorerHost
{
    /// <summary>
    /// Lists a folder and drives the registered menu and overlay extensions as Explorer does, but
    /// this host also registers the extensions itself at start and from its toolbar, which Explorer
    /// never does.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Usage: ExplorerHost.exe &lt;mount folder&gt;. Registers the extensions through ComReg first, as
        /// the installer would.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            ComReg.Register(typeof(ComReg));
            Application.EnableVisualStyles();
            Application.Run(new ExplorerForm(Path.GetFullPath(args.Length > 0 ? args[0] : ".")));
        }
    }

    class ExplorerForm : Form
    {
        private readonly string mount;
        private string folder;
        private readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly ToolStripLabel where = new ToolStripLabel();
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();

        public ExplorerForm(string mount)
        {
            this.mount = mount;
            folder = Directory.Exists(Path.Combine(mount, "My Files")) ? Path.Combine(mount, "My Files") : mount;
            Text = "Explorer - " + mount;
            Width = 720;
            Height = 420;
            list.Columns.Add("Name", 260);
            list.Columns.Add("Type", 80);
            list.Columns.Add("Overlay", 120);
            list.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) ShowMenu(e.Location); };
            list.ItemActivate += (s, e) => Open((string)list.SelectedItems[0].Tag);
            ToolStrip tools = new ToolStrip();
            tools.Items.Add("Up", null, (s, e) => Open(Path.GetDirectoryName(folder)));
            tools.Items.Add("Refresh", null, (s, e) => Fill());
            tools.Items.Add("Register", null, (s, e) => { ComReg.Register(typeof(ComReg)); Fill(); status.Text = "Registered the extensions"; });
            tools.Items.Add("Unregister", null, (s, e) => { ComReg.UnRegister(typeof(ComReg)); Fill(); status.Text = "Unregistered the extensions"; });
            tools.Items.Add(where);
            StatusStrip bar = new StatusStrip();
            bar.Items.Add(status);
            Controls.Add(list);
            Controls.Add(tools);
            Controls.Add(bar);
            Fill();
        }

        private void Open(string path)
        {
            if (path != null && Directory.Exists(path))
            {
                folder = path;
                Fill();
            }
        }

        /// <summary>
        /// Explorer hands the extensions Windows paths: below the mount, the separators are
        /// backslashes.
        /// </summary>
        private string ShellPath(string path)
        {
            return path.StartsWith(mount + Path.DirectorySeparatorChar) ? mount + path.Substring(mount.Length).Replace(Path.DirectorySeparatorChar, '\\') : path;
        }

        /// <summary>
        /// Lists the folder; each entry gets the overlay of the first registered overlay, in key
        /// name order, that claims it.
        /// </summary>
        private void Fill()
        {
            where.Text = folder;
            list.Items.Clear();
            List<OverlayIconExtension> overlays = Registered<OverlayIconExtension>(Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers");
            List<string> icons = overlays.Select(o => o.GetOverlayInfo()).ToList();
            foreach (string path in Directory.GetDirectories(folder).OrderBy(p => p).Concat(Directory.GetFiles(folder).OrderBy(p => p)))
            {
                bool isDir = Directory.Exists(path);
                int attributes = (int)File.GetAttributes(path);
                // Every registered overlay is asked, in key name order, and the first that claims
                // the item wins, unlike Explorer, which honours only a limited number of overlay
                // identifiers and lets each handler's priority decide.
                int overlay = overlays.FindIndex(o => o.IsMemberOf(ShellPath(path), attributes));
                ListViewItem item = new ListViewItem(new[] { Path.GetFileName(path), isDir ? "Folder" : "File", overlay < 0 ? "" : Path.GetFileName(icons[overlay]) });
                item.Tag = path;
                list.Items.Add(item);
            }
        }

        /// <summary>
        /// A right-click on items asks the handlers of folders ("Folder") or files ("*"), with
        /// every selected path; one on empty space asks the folder-background handlers.
        /// </summary>
        private void ShowMenu(System.Drawing.Point at)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            ListViewItem hit = list.GetItemAt(at.X, at.Y);
            if (hit != null)
            {
                string[] paths = list.SelectedItems.Cast<ListViewItem>().Select(i => ShellPath((string)i.Tag)).ToArray();
                // Only the "Folder" or "*" handlers are asked, chosen by the clicked item alone,
                // unlike Explorer, which also asks the handlers under the file's extension key, so
                // handlers registered for an extension never run here.
                string progId = Directory.Exists((string)hit.Tag) ? "Folder" : "*";
                foreach (ContextMenuExtension extension in Registered<ContextMenuExtension>(Registry.ClassesRoot, progId + @"\shellex\ContextMenuHandlers"))
                {
                    AddItems(strip.Items, extension, extension.QueryContextMenu(paths));
                }
            }
            else
            {
                foreach (DirBackgroundContextMenuExtension extension in Registered<DirBackgroundContextMenuExtension>(Registry.ClassesRoot, @"Directory\Background\shellex\ContextMenuHandlers"))
                {
                    AddItems(strip.Items, extension, extension.QueryContextMenu(ShellPath(folder)));
                }
            }
            if (strip.Items.Count == 0)
            {
                strip.Items.Add("(no items from the shell extensions)").Enabled = false;
            }
            strip.Show(list, at);
        }

        private void AddItems(ToolStripItemCollection items, MenuExtension extension, ShellMenu menu)
        {
            foreach (ShellMenuItem item in menu == null ? new List<ShellMenuItem>() : menu.Items)
            {
                if (item.Separator)
                {
                    items.Add(new ToolStripSeparator());
                    continue;
                }
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption) { ToolTipText = item.HelpString };
                if (item.HasSubMenu)
                {
                    AddItems(menuItem.DropDownItems, extension, item.SubMenu);
                }
                else
                {
                    menuItem.Click += (s, e) =>
                    {
                        extension.InvokeCommand(item);
                        status.Text = "Ran \"" + item.Caption + "\" (" + item.Verb + ")";
                        Fill();
                    };
                }
                items.Add(menuItem);
            }
        }

        /// <summary>
        /// Creates the handlers registered under the key, in key name order, from the class and
        /// CodeBase written under HKCR\CLSID.
        /// </summary>
        private static List<T> Registered<T>(RegistryKey root, string handlers) where T : class
        {
            List<T> result = new List<T>();
            using (RegistryKey key = root.OpenSubKey(handlers))
            {
                foreach (string name in key == null ? new string[0] : key.GetSubKeyNames().OrderBy(n => n, StringComparer.Ordinal).ToArray())
                {
                    string clsid;
                    using (RegistryKey handler = key.OpenSubKey(name))
                    {
                        clsid = (string)handler.GetValue("");
                    }
                    using (RegistryKey server = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid + @"\InprocServer32"))
                    {
                        if (server != null)
                        {
                            // The handler is loaded with Assembly.LoadFrom from the CodeBase path
                            // and created with Activator, not through COM activation of the CLSID
                            // as Explorer does.
                            Assembly assembly = Assembly.LoadFrom(new Uri((string)server.GetValue("CodeBase")).LocalPath);
                            result.Add(Activator.CreateInstance(assembly.GetType((string)server.GetValue("Class"))) as T);
                        }
                    }
                }
            }
            return result;
        }
    }
}
