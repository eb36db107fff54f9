using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.MapRenderEngine;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Map
{
    /// <summary>
    /// Defines all event used in MapView
    /// </summary>
    public abstract class MapViewEvents
    {
        #region Methods

        // ====================== Events

        /// <summary>
        /// Called when extent changed.
        /// </summary>
        public delegate void OnExtentChangedEventHandler();

        /// <summary>
        /// Called when renderer initialized.
        /// </summary>
        public delegate void OnRendererInitializedEventHandler();

        /// <summary>
        /// Called when [device frame changed].
        /// </summary>
        /// <param name="rc">The rc.</param>
        public delegate void OnDeviceFrameChangedEventHandler(RECT rc);

        /// <summary>
        /// Called when a finger in a multi-gesture is down
        /// </summary>
        /// <param name="pointer">The pointer</param>
        /// <param name="x">The pointer's position X</param>
        /// <param name="y">The pointer's position Y</param>
        /// <returns>True to handle, False to skip.</returns>
        public delegate bool OnPointerDownEventHandler(int pointer, float x, float y);

        /// <summary>
        /// Called when and finger in a mult-gesture is up
        /// </summary>
        /// <param name="pointer">The pointer</param>
        /// <param name="x">The pointer's position X</param>
        /// <param name="y">The pointer's position Y</param>
        /// <returns>True to handle, False to skip.</returns>
        public delegate bool OnPointerUpEventHandler(int pointer, float x, float y);

        /// <summary>
        /// Called when a finger in a multi-gesture is moved
        /// </summary>
        /// <param name="pointer">The pointer</param>
        /// <param name="x">The pointer's position X</param>
        /// <param name="y">The pointer's position Y</param>
        /// <returns>True to handle, False to skip.</returns>
        public delegate bool OnPointerMoveEventHandler(int pointer, float x, float y);


        #endregion Methods
    }


    /// <summary>
    /// Defines all event used in Layers
    /// </summary>
    public abstract class MapEvents
    {
        #region Methods

        // ====================== Events

        /// <summary>
        /// Called when layer changed.
        /// </summary>
        /// <param name="lyr">The layer.</param>
        public delegate void OnLayerChangedEventHandler(ILayer lyr);

        /// <summary>
        /// Called when layer added.
        /// </summary>
        /// <param name="lyr">The layer.</param>
        public delegate void OnLayerAddedEventHandler(ILayer lyr);

        /// <summary>
        /// Called when layer inserted.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="lyr">The layer.</param>
        public delegate void OnLayerInsertedEventHandler(int index, ILayer lyr);

        /// <summary>
        /// Called when [layer removed].
        /// </summary>
        /// <param name="lyr">The lyr.</param>
        public delegate void OnLayerRemovedEventHandler(ILayer lyr);

        /// <summary>
        /// Called when [layer moved].
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="lyr">The lyr.</param>
        public delegate void OnLayerMovedEventHandler(int index, ILayer lyr);
        #endregion Methods
    }


    /// <summary>
    /// Defines all event used in Graphic Objects
    /// </summary>
    public abstract class MapGraphicEvents
    {
        #region Methods
        /// <summary>
        /// Called when [single tap].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="objs">The objects.</param>
        /// <returns></returns>
        public delegate bool OnSingleTapEventHandler(float x, float y, IGraphicObjectCursor objs);

        /// <summary>
        /// Called when [double tap].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="objs">The objects.</param>
        /// <returns></returns>
        public delegate bool OnDoubleTapEventHandler(float x, float y, IGraphicObjectCursor objs);

        /// <summary>
        /// Called when [long press].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="objs">The objects.</param>
        /// <param name="objTracker">The object tracker.</param>
        /// <returns></returns>
        public delegate bool OnLongPressEventHandler(float x, float y, IGraphicObjectCursor objs,
            out IGraphicObjectTracker objTracker);

        #endregion Methods
    }

}
