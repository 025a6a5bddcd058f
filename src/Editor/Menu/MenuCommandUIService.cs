/*
 * Keeps WinForms tool strip buttons, split buttons and menu items in step with the commands of an
 * IMenuCommandService obtained from the given service provider. Add wraps each control as an
 * IUIItem and maps it to a CommandID. ExecuteAssociatedCommand routes a click back to the mapped
 * command. MenuCommandsChanged only raises a flag; the Application.Idle handler then refreshes
 * Checked, Enabled and Visible for every registered item in one pass, so several changes cost one
 * update. Dispose detaches the idle handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace ZENVAREL.Editor.Menu
{
    public class MenuCommandUIService : System.ComponentModel.Component
    {
        public MenuCommandUIService(IServiceProvider ServiceProvider)
        {
            if (ServiceProvider == null) { throw new ArgumentNullException("ServiceProvider"); }
            m_ServiceProvider = ServiceProvider;

            // The static Application.Idle event keeps this instance referenced until Dispose
            // removes the handler.
            Application.Idle += Application_Idle;
        }

        protected override void Dispose(bool disposing)
        {
            Application.Idle -= Application_Idle;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Re-adding the same wrapper replaces its command. The typed overloads below create a new
        /// wrapper on each call, and wrappers compare by reference. Registering the same control
        /// twice therefore yields two entries that are both updated, and FindUIItem returns
        /// whichever one it meets first.
        /// </summary>
        public void Add(IUIItem UIElement, CommandID Command)
        {
            m_UIMap[UIElement] = Command;

            if (!m_CommandMap.ContainsKey(Command))
            {
                m_CommandMap[Command] = new List<IUIItem>();
            }

            m_CommandMap[Command].Add(UIElement);
        }

        public void Add(ToolStripButton tsbButton, CommandID commandID)
        {
            Add(new ToolStripButtonUIItem(tsbButton), commandID);
        }

        public void Add(ToolStripSplitButton tsbButton, CommandID Cmd)
        {
            Add(new ToolStripSplitButtonUIItem(tsbButton), Cmd);
        }

        public void Add(ToolStripMenuItem tsmMenu, CommandID commandID)
        {
            Add(new ToolStripMenuItemUIItem(tsmMenu), commandID);
        }

        /// <summary>
        /// Finds the control by identity through FindUIItem, which scans the registered wrappers
        /// one by one. A control that was never registered does nothing. A match is run through
        /// GlobalInvoke on the menu service.
        /// </summary>
        public void ExecuteAssociatedCommand(object oUIItem)
        {
            var Item = FindUIItem(oUIItem);
            if (Item != null)
            {
                ((IMenuCommandService)m_ServiceProvider.GetService(typeof(IMenuCommandService))).GlobalInvoke(m_UIMap[Item]);
            }
        }

        /// <summary>
        /// The top-level menu items themselves stay enabled; only their drop-down contents are
        /// disabled.
        /// </summary>
        public void Disable(MenuStrip Menu)
        {
            foreach(ToolStripMenuItem tsmTopMenu in Menu.Items)
            {
                Disable(tsmTopMenu.DropDownItems);
            }
        }

        public void Disable(ToolStrip Tools)
        {
            Disable(Tools.Items);
        }

        /// <summary>
        /// Only leaf entries are disabled. Submenus that have children stay enabled so they can
        /// still open, and other item kinds such as separators are left alone. Registered items get
        /// their Enabled state back on the next UpdateUIItems.
        /// </summary>
        private void Disable(ToolStripItemCollection DropDownItems)
        {
            foreach (ToolStripItem Item in DropDownItems)
            {
                if (Item is ToolStripButton || Item is ToolStripSplitButton)
                {
                    Item.Enabled = false;
                }
                else if (Item is ToolStripMenuItem SubMenu)
                {
                    if (SubMenu.DropDownItems.Count == 0)
                    {
                        Item.Enabled = false;
                    }
                    else
                    {
                        Disable(SubMenu.DropDownItems);
                    }
                }
            }
        }

        private IUIItem FindUIItem(object oUIItem)
        {
            foreach (var Item in m_UIMap.Keys)
            {
                if (Item.Is(oUIItem))
                {
                    return Item;
                }
            }
            return null;
        }

        public void MenuCommandsChanged(MenuCommandsChangedEventArgs e)
        {
            // Several change notifications that arrive before the application goes idle collapse
            // into one refresh.
            m_bUpdateMenus = true;
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            if (m_bUpdateMenus)
            {
                // The flag is cleared before refreshing, so a notification that arrives during
                // UpdateUIItems is not lost.
                m_bUpdateMenus = false;
                UpdateUIItems();
            }
        }

        public void UpdateUIItems()
        {
            IMenuCommandService MenuService = (IMenuCommandService)m_ServiceProvider.GetService(typeof(IMenuCommandService));

            foreach (var Item in m_UIMap.Keys)
            {
                // When no menu service is available, every item is treated as having no command.
                MenuCommand menuCommand = (MenuService == null) ? null : MenuService.FindCommand(m_UIMap[Item]);
                UpdateUIItem(Item, menuCommand);
            }

        }

        /// <summary>
        /// A missing command leaves the item unchecked and disabled but visible. Example: a command
        /// with Enabled true, Checked false and Visible false makes the item enabled, unchecked and
        /// hidden.
        /// </summary>
        private void UpdateUIItem(IUIItem Item, MenuCommand menuCommand)
        {
            Item.Checked = (menuCommand != null && menuCommand.Checked);
            Item.Enabled = (menuCommand != null && menuCommand.Enabled);
            Item.Visible = (menuCommand == null || menuCommand.Visible);
        }

        private IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Groups wrappers by command; Add keeps this in step with m_UIMap.
        /// </summary>
        private Dictionary<CommandID, List<IUIItem>> m_CommandMap = new Dictionary<CommandID, List<IUIItem>>();
        private Dictionary<IUIItem, CommandID> m_UIMap = new Dictionary<IUIItem, CommandID>();
        /// <summary>
        /// Starts true, so the first idle after construction refreshes all items.
        /// </summary>
        private bool m_bUpdateMenus = true;
    }

    public class ToolStripButtonUIItem : IUIItem
    {
        private ToolStripButton m_Control;

        public ToolStripButtonUIItem(ToolStripButton Control)
        {
            if (Control == null) { throw new ArgumentNullException("Control"); }
            m_Control = Control;
        }

        public bool Is(object oTest) { return m_Control == oTest; }
        public bool Enabled { get { return m_Control.Enabled; } set { m_Control.Enabled = value; } }
        public bool Checked { get { return m_Control.Checked; } set { m_Control.Checked = value; } }
        public bool Visible { get { return m_Control.Visible; } set { m_Control.Visible = value; } }
        public string Text { get { return m_Control.Text; } set { m_Control.Text = value; } }
    }

    public class ToolStripMenuItemUIItem : IUIItem
    {
        private ToolStripMenuItem m_Control;

        public ToolStripMenuItemUIItem(ToolStripMenuItem Control)
        {
            if (Control == null) { throw new ArgumentNullException("Control"); }
            m_Control = Control;
        }

        public bool Is(object oTest) { return m_Control == oTest; }
        public bool Enabled { get { return m_Control.Enabled; } set { m_Control.Enabled = value; } }
        public bool Checked { get { return m_Control.Checked; } set { m_Control.Checked = value; } }
        public bool Visible { get { return m_Control.Visible; } set { m_Control.Visible = value; } }
        public string Text { get { return m_Control.Text; } set { m_Control.Text = value; } }
    }

    public class ToolStripSplitButtonUIItem : IUIItem
    {
        public ToolStripSplitButtonUIItem(ToolStripSplitButton Control)
        {
            m_Control = Control ?? throw new ArgumentNullException("Control");
        }

        public bool Is(object oTest) { return m_Control == oTest; }
        public bool Enabled { get { return m_Control.Enabled; } set { m_Control.Enabled = value; } }
        /// <summary>
        /// ToolStripSplitButton has no checked state, so reads give false and writes are ignored.
        /// </summary>
        public bool Checked { get { return false; } set { } }
        public bool Visible { get { return m_Control.Visible; } set { m_Control.Visible = value; } }
        public string Text { get { return m_Control.Text; } set { m_Control.Text = value; } }

        private readonly ToolStripSplitButton m_Control;
    }

    /// <summary>
    /// Lets the service identify and update different tool strip controls through one set of state
    /// properties.
    /// </summary>
    public interface IUIItem
    {
        // does this encapsulate the control?
        bool Is(object oTest);

        bool Enabled { get; set; }

        bool Checked { get; set; }

        bool Visible { get; set; }

        string Text { get; set; }
    }
}
