using System.Collections;
using System.Collections.Generic;
using ALRINOR.Zeno;
using ALRINOR.Zeno.Framework;
using Android.Views;


namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines the interface for the application
    /// </summary>
    public interface IApplication
    {

        /// <summary>
        /// Product description
        /// </summary>
        ProductType Product { get; }


        /// <summary>
        /// Get active view of the application
        /// </summary>
        ViewGroup ActiveView { get; }


        /// <summary>
        /// Get reference to application system settings
        /// </summary>
        ISystemSettings SystemSettings { get; }


        /// <summary>
        /// Get all tool bars
        /// </summary>
        IEnumerable<IToolBar> ToolBars { get;}

    }
}
