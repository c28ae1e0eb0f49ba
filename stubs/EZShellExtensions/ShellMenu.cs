// Stand-in for LogicNP EZShellExtensions: the menu, event-argument and attribute types that 006 uses.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LogicNP.EZShellExtensions
{
    /// <summary>
    /// The menu handed to OnGetMenuItems; a host turns its items into its own menu.
    /// </summary>
    public class ShellMenu
    {
        public List<ShellMenuItem> Items { get; } = new List<ShellMenuItem>();

        /// <summary>
        /// Verb and help text are the caption.
        /// </summary>
        public ShellMenuItem AddItem(string caption)
        {
            return AddItem(caption, caption, caption);
        }

        public ShellMenuItem AddItem(string caption, string verb, string helpString)
        {
            ShellMenuItem item = new ShellMenuItem { Caption = caption, Verb = verb, HelpString = helpString };
            Items.Add(item);
            return item;
        }
    }

    public class ShellMenuItem
    {
        private bool hasSubMenu;

        public string Caption { get; set; }
        public string Verb { get; set; }
        public string HelpString { get; set; }
        public bool Separator { get; set; }
        public ShellMenu SubMenu { get; private set; }
        public Bitmap Bitmap { get; private set; }

        /// <summary>
        /// Setting it gives the item an empty submenu to fill.
        /// </summary>
        public bool HasSubMenu
        {
            get { return hasSubMenu; }
            set
            {
                hasSubMenu = value;
                SubMenu = value ? (SubMenu ?? new ShellMenu()) : null;
            }
        }

        /// <summary>
        /// Keeps a copy, so the caller may dispose its bitmap afterwards.
        /// </summary>
        public void SetBitmap(Bitmap bitmap)
        {
            Bitmap = new Bitmap(bitmap);
        }
    }

    public class GetMenuitemsEventArgs : EventArgs
    {
        public GetMenuitemsEventArgs(ShellMenu menu)
        {
            Menu = menu;
        }

        public ShellMenu Menu { get; private set; }
    }

    public class ExecuteItemEventArgs : EventArgs
    {
        public ExecuteItemEventArgs(ShellMenuItem menuItem)
        {
            MenuItem = menuItem;
        }

        public ShellMenuItem MenuItem { get; private set; }
    }

    public class IconFileAndIndexEventArgs : EventArgs
    {
        public string IconFile { get; set; }
    }

    /// <summary>
    /// A file type the context menu is registered for: a ProgID such as "*" or "Folder", or an
    /// extension when isExtension is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TargetExtensionAttribute : Attribute
    {
        public TargetExtensionAttribute(string target, bool isExtension)
        {
            Target = target;
            IsExtension = isExtension;
        }

        public string Target { get; private set; }
        public bool IsExtension { get; private set; }
    }

    /// <summary>
    /// The registry key name of the extension; without it the class name is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RegistryKeyNameAttribute : Attribute
    {
        public RegistryKeyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
