/*
 * A menu entry with a title, an optional command and optional child entries, forming a tree. No
 * constructor creates SubMenus, so callers must assign the list themselves.
 */
using System.Windows.Input;
using System.Collections.Generic;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.AppCore
{
    public class MenuItem
    {
        public MenuItem(string title)
        {
            Title = title;
        }

        public MenuItem(string title, ICommand command)
        {
            Title = title;
            Command = command;
        }

        public MenuItem() { }

        #region Properties

        public string Title { get; set; }

        public List<MenuItem> SubMenus { get; set; }
        public ICommand Command { get; set; }
        #endregion Properties
    }
}
