// Stand-in for LogicNP EZShellExtensions: the extension base classes, their shell registration, and the entry points a host calls in place of Explorer.
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace LogicNP.EZShellExtensions
{
    /// <summary>
    /// Registration shared by all extension kinds. It writes what Explorer reads: the class under
    /// HKCR\CLSID (with the assembly's CodeBase, as regasm /codebase would) and the handler key
    /// of the extension's kind, named by RegistryKeyName or the class name, holding the GUID.
    /// </summary>
    public abstract class ShellExtension
    {
        public static void RegisterExtension(Type t)
        {
            string clsid = t.GUID.ToString("B").ToUpperInvariant();
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid))
            {
                key.SetValue("", t.FullName);
                using (RegistryKey server = key.CreateSubKey("InprocServer32"))
                {
                    server.SetValue("", "mscoree.dll");
                    server.SetValue("Class", t.FullName);
                    server.SetValue("Assembly", t.Assembly.FullName);
                    server.SetValue("CodeBase", t.Assembly.CodeBase);
                }
            }
            foreach (string handlerKey in HandlerKeys(t))
            {
                using (RegistryKey key = HandlerRoot(t).CreateSubKey(handlerKey))
                {
                    key.SetValue("", clsid);
                }
            }
        }

        public static void UnRegisterExtension(Type t)
        {
            foreach (string handlerKey in HandlerKeys(t))
            {
                HandlerRoot(t).DeleteSubKeyTree(handlerKey, false);
            }
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + t.GUID.ToString("B").ToUpperInvariant(), false);
        }

        private static RegistryKey HandlerRoot(Type t)
        {
            return typeof(OverlayIconExtension).IsAssignableFrom(t) ? Registry.LocalMachine : Registry.ClassesRoot;
        }

        private static string[] HandlerKeys(Type t)
        {
            RegistryKeyNameAttribute named = (RegistryKeyNameAttribute)Attribute.GetCustomAttribute(t, typeof(RegistryKeyNameAttribute));
            string name = named != null ? named.Name : t.Name;
            if (typeof(OverlayIconExtension).IsAssignableFrom(t))
            {
                return new[] { @"Software\Microsoft\Windows\CurrentVersion\Explorer\ShellIconOverlayIdentifiers\" + name };
            }
            if (typeof(DirBackgroundContextMenuExtension).IsAssignableFrom(t))
            {
                return new[] { @"Directory\Background\shellex\ContextMenuHandlers\" + name };
            }
            Attribute[] targets = Attribute.GetCustomAttributes(t, typeof(TargetExtensionAttribute));
            string[] keys = new string[targets.Length];
            for (int i = 0; i < targets.Length; i++)
            {
                TargetExtensionAttribute target = (TargetExtensionAttribute)targets[i];
                string progId = target.IsExtension && !target.Target.StartsWith(".") ? "." + target.Target : target.Target;
                keys[i] = progId + @"\shellex\ContextMenuHandlers\" + name;
            }
            return keys;
        }
    }

    /// <summary>
    /// The steps Explorer takes with a context menu handler: initialise (false means no menu),
    /// fill a fresh menu, run the chosen item. An exception thrown by the extension ends the step
    /// as a failed call would, with no menu.
    /// </summary>
    public abstract class MenuExtension : ShellExtension
    {
        protected virtual bool OnInitialize()
        {
            return true;
        }

        protected virtual void OnGetMenuItems(GetMenuitemsEventArgs e)
        {
        }

        protected virtual bool OnExecuteMenuItem(ExecuteItemEventArgs e)
        {
            return false;
        }

        protected ShellMenu BuildMenu()
        {
            try
            {
                if (!OnInitialize())
                {
                    return null;
                }
                ShellMenu menu = new ShellMenu();
                OnGetMenuItems(new GetMenuitemsEventArgs(menu));
                return menu;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Shell extension failed: " + ex);
                return null;
            }
        }

        /// <summary>
        /// Runs a menu item, as Explorer's InvokeCommand does.
        /// </summary>
        public bool InvokeCommand(ShellMenuItem item)
        {
            try
            {
                return OnExecuteMenuItem(new ExecuteItemEventArgs(item));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Shell extension failed: " + ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Menu for selected files or folders.
    /// </summary>
    public class ContextMenuExtension : MenuExtension
    {
        public string[] TargetFiles { get; private set; } = new string[0];

        /// <summary>
        /// Initialises for the selected paths and returns the menu, or null when the extension
        /// gives none.
        /// </summary>
        public ShellMenu QueryContextMenu(params string[] targetFiles)
        {
            TargetFiles = targetFiles;
            return BuildMenu();
        }
    }

    /// <summary>
    /// Menu for the empty space of an open folder.
    /// </summary>
    public class DirBackgroundContextMenuExtension : MenuExtension
    {
        public string TargetFolder { get; private set; }

        public ShellMenu QueryContextMenu(string targetFolder)
        {
            TargetFolder = targetFolder;
            return BuildMenu();
        }
    }

    /// <summary>
    /// An overlay icon: Explorer asks once for the icon file and then, for every item shown,
    /// whether the overlay applies to it.
    /// </summary>
    public class OverlayIconExtension : ShellExtension
    {
        protected virtual bool OnShouldDisplayOverlayIcon(string targetFile, int targetFileAttributes)
        {
            return false;
        }

        protected virtual bool OnGetOverlayIconFileAndIndex(IconFileAndIndexEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// The icon file, or null when the extension gives none.
        /// </summary>
        public string GetOverlayInfo()
        {
            IconFileAndIndexEventArgs e = new IconFileAndIndexEventArgs();
            return OnGetOverlayIconFileAndIndex(e) ? e.IconFile : null;
        }

        /// <summary>
        /// Whether the overlay applies; attributes as in FileAttributes (0x10 = directory).
        /// </summary>
        public bool IsMemberOf(string path, int attributes)
        {
            try
            {
                return OnShouldDisplayOverlayIcon(path, attributes);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Overlay extension failed: " + ex);
                return false;
            }
        }
    }
}
