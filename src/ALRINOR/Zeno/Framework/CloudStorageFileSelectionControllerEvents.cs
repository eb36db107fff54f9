using System;
using Android.Graphics;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Utilities;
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
        /// Raised when adding data items has finished
        /// </summary>
        event CloudStorageFileSelectionControllerEvents.EventHandler OnDataItemAddedFinished;
    }
}
