using System;
using Android.Graphics;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.EntitiesNamesManager;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.Geometry.Conversion;
using ALRINOR.Zeno.Core;
using MvvmCross.Platform;
using ALRINOR.Zeno;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This interface defines all events, published by ICloudStorageFileSelectionController interface
    /// </summary>
    internal interface ICloudStorageFileSelectionControllerEvents
    {
        /// <summary>
        /// Raised when adding data items has finished. The handler takes no arguments, so
        /// subscribers learn nothing about which items were added.
        /// </summary>
        event CloudStorageFileSelectionControllerEvents.EventHandler OnDataItemAddedFinished;
    }



    /// <summary>
    /// This class defines the event handlers for cloud storage file selection controller events
    /// </summary>
    internal sealed class CloudStorageFileSelectionControllerEvents
    {
        /// <summary>
        /// Event handler for the OnDataItemAddedFinished event
        /// </summary>
        public delegate void EventHandler();
    }
}
