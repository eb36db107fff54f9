/*
 * Bindable contract for a selectable list item: name, description, activation and radio-button
 * visibility. It also carries a button with its own command, clickability and visibility.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Linq.Expressions;
using System.ComponentModel;

namespace ALRINOR.Zeno.Framework
{
    public interface ISelectableItemViewModel
    {
        ICommand ButtonClickCommand
        {
            get;
            set;
        }

        String Description { get; set; }

        String Name { get; set; }

        ZenoVisibility RadioButtonVisibility { get; set; }

        bool IsActive { get; set; }

        /// <summary>
        /// Is item's button image button enabled.
        /// </summary>
        bool IsButtonClickable { get; set; }

        bool IsButtonVisible { get; set; }
    }
}
