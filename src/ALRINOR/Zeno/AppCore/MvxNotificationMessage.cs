/*
 * Defines two messenger payloads for MvvmCross. MvxNotificationMessage pairs a MessageId, given at
 * construction but reassignable, with an untyped Parameters object that receivers must cast
 * themselves. ChangeNotification<T> carries a typed payload and a comparable cookie, and both are
 * set only by its constructor.
 */
namespace ALRINOR.Zeno.AppCore
{
    using MvvmCross.Plugins.Messenger;
    using System;

    public class MvxNotificationMessage : MvxMessage
    {
        public enum MessageId
        {
            Antenna,
            Unit,
            RealtimeDataServer,
            RealtimeProfilesCountChanged,
            BluetoothDeviceSelected,
            SymbologyChanged,
            FeatureClassCreationViewClosed,
            SelectSpatialReferenceViewClosed,
            SelectDatumTransformationViewClosed,
            WebMapLayerSelected,
            BackPressed,
            UpdateUIData,
        }

        public MvxNotificationMessage(object sender, MessageId messageType) 
            : base(sender)
        {
            m_eType = messageType;
        }

        #region fields

        /// <summary>
        /// The constructor does not set this field, so it stays null until a sender assigns
        /// Parameters.
        /// </summary>
        private object m_objParams;
        private MessageId m_eType;

        #endregion fields

        #region Properties

        public MessageId Id
        {
            get { return m_eType; }
            set { m_eType = value; }
        }

        public object Parameters
        {
            get { return m_objParams; }
            set { m_objParams = value; }
        }

        #endregion Properties
    }

    #region ChangeNotification

    public class ChangeNotification<T> : MvxMessage
    {
        public T Payload { get; private set; }
        /// <summary>
        /// The setter is private, so the cookie, like the payload, cannot change after the message
        /// is created.
        /// </summary>
        public IComparable Cookie { get; private set; }

        public ChangeNotification(object sender, IComparable cookie, T payload)
            : base(sender)
        {
            this.Payload = payload;
            this.Cookie = cookie;
        }
    }

    #endregion ChangeNotification
}
