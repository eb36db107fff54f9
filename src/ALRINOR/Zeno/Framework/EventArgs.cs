using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Text;

using Android.Graphics;

namespace ALRINOR.Zeno.Framework
{
    #region Map Tool

    /// <summary>
    /// This class holds only delegate types. It is abstract with a protected constructor, so it is
    /// never instantiated by itself.
    /// </summary>
    public abstract class ToolEvents
    {
        protected ToolEvents()
        { }

        /// <summary>
        ///  Events raised if tool feedback or tool state changes.
        /// </summary>
        public delegate void OnBitmapChangedEventHandler(Bitmap bmp);
        public delegate void OnStateChangedEventHandler(ToolState eNewState);
    }

    #endregion Map Tool

    #region Dialogs

    /// <summary>
    /// Event handlers for dialog events
    /// </summary>
    public abstract class DialogEvents
    {
        protected DialogEvents()
        { }

        /// <summary>
        /// Event handler for the OnClosed event
        /// </summary>
        /// <param name="result">the button the dialog was closed with</param>
        public delegate void OnClosedEventHandler(DialogViewResult result);
    }

    #endregion Dialogs
    #region Notification Framework

    public abstract class NotificationManagerEvents
    {
        protected NotificationManagerEvents()
        { }

        public delegate void OnNotificationAddedEventHandler(INotification notification);
        public delegate void OnNotificationUpdatedEventHandler(INotification notification);
        public delegate void OnNotificationRemovedEventHandler(INotification notification);
        public delegate void OnNotificationsClearedEventHandler();
    }

    public abstract class NotificationMessageEvents
    {
        protected NotificationMessageEvents()
        { }

        public delegate void OnNotificationClicked(INotification notification);
    }
    #endregion Notification Framework

    #region Application

    /// <summary>
    /// This class defines the event handlers for application events
    /// </summary>
    public abstract class ApplicationEvents
    {
        protected ApplicationEvents()
        { }

        /// <summary>
        /// Event handler for application initialized event
        /// </summary>
        public delegate void OnInitializedEventHandler();
        /// <summary>
        /// Event handler for application terminating event
        /// </summary>
        public delegate void OnShutdownEventHandler();

    }
    #endregion Application

    #region Project

    /// <summary>
    /// Event definitions about the <see cref="IProject"/>.
    /// </summary>
    /// <remarks>
    /// ArchivedCanceled:   triggerd if a archive process was canceled
    /// ArchivedError:      triggerd if a archive error occurs
    /// Archived:           triggerd if a archive process was finished
    /// Close / Open / Delete
    /// </remarks>
    public abstract class ProjectEvents
    {
        protected ProjectEvents()
        { }

        public delegate void OnArchivedCanceledEventHandler(IProject project);
        public delegate void OnArchivedErrorEventHandler(IProject project, Exception ex);
        public delegate void OnArchivedEventHandler(IProject project, string archivePath);
        public delegate void OnCloseEventHandler();
        public delegate void OnDeleteEventHandler();
        public delegate void OnOpenEventHandler();
        public delegate void OnSaveEventHandler();
        public delegate void OnSpatialReferenceChangedEventHandler(Zeno.SpatialReferences.ISpatialReference newSpatialRef, Zeno.SpatialReferences.IDatumTransformation newDatumTrf);
    }

    public abstract class ProjectManagementEvents
    {
        protected ProjectManagementEvents()
        { }

        public delegate void OnProjectCreatedEventHandler(IProject project);
        public delegate void OnProjectDeletedEventHandler(IProject project);
        public delegate void OnProjectMovedEventHandler(IProject project);
    }

    #endregion Project


    #region FeatureEditor

    public abstract class FeatureEditorEvents
    {
        protected FeatureEditorEvents()
        { }

        public delegate void OnActiveFeaturesChangedEventHandler();
        public delegate void OnActivePositionChangedEventHandler(Geometry.IPoint newPos);
        public delegate void OnStreamingStartedEventHandler();
        public delegate void OnStreamingStoppedEventHandler();
    }
    #endregion FeatureEditor

    #region Menu

    /// <summary>
    /// Event handlers for context menu events
    /// </summary>
    public abstract class ContextMenuEvents
    {
        protected ContextMenuEvents()
        { }
        /// <summary>
        /// Event handler for the OnMenuClosed event
        /// </summary>
        public delegate void OnMenuClosedEventHandler(IContextMenu menu);
        /// <summary>
        /// Event handler for the OnMenuExecuted event
        /// </summary>
        /// <param name="menuItem">the menu item that was executed</param>
        public delegate void OnMenuExecutedEventHandler(IContextMenuItem menuItem);
    }
    #endregion Menu

    #region FeatureQueryFramework

    public abstract class FeatureTagEvents
    {
        protected FeatureTagEvents()
        { }

        public delegate void OnAddItem(IFeatureTagItem item);
        public delegate void OnRemoveItem(IFeatureTagItem item);
        public delegate void OnClosed();
        public delegate void OnClicked(IFeatureTagItem item);
    }
    #endregion FeatureQueryFramework
    #region Feature selector

    public abstract class FeatureSelectorEvent
    {
        protected FeatureSelectorEvent()
        { }

        /// <summary>
        /// Event raised if the selector is closed.
        /// </summary>
        public delegate void OnClosed();

        /// <summary>
        /// Event that is triggered after an item has been selected.
        /// </summary>
        /// <param name="oldItem">The old item.</param>
        /// <param name="newItem">The new item.</param>
        public delegate void OnItemChanged(IFeatureTagItem oldItem, IFeatureTagItem newItem);

        /// <summary>
        /// Event that is triggered after an item is clicked.
        /// </summary>
        /// <param name="item">The item.</param>
        public delegate void OnItemClicked(IFeatureTagItem item);
    }
    #endregion

    #region License Framework
    public abstract class UpdateManagerEvents
    {
        protected UpdateManagerEvents()
        {

        }

        /// <summary>
        /// Event that is raised when update progress has changed.
        /// </summary>
        /// <param name="percent">Percetnage that has been complete.</param>
        public delegate void ProgressEventArgs(int percent);

        /// <summary>
        /// Event that is raised when downloading a file has failed.
        /// </summary>
        /// <param name="error">Exception occured while downloading file.</param>
        public delegate void DownloadErrorEventArgs(Exception error);

        /// <summary>
        /// Event that is raised when downloading a file has finished.
        /// </summary>
        /// <param name="finishedFile">The finished file.</param>
        public delegate void DownloadFinishedEventArgs(string finishedFile);

        /// <summary>
        /// Event that is raised when update has finished.
        /// </summary>
        /// <param name="info">Information about the update.</param>
        public delegate void UpdateEventargs(IUpdateInfo info);
    }

    public abstract class MultiSelectionViewModelEvents
    {
        protected MultiSelectionViewModelEvents() {}

        /// <summary>
        /// Gets fired when selection has changed
        /// </summary>
        /// <param name="nCount">Current count of selected items</param>
        public delegate void OnSelectionChangedEventHandler(int nCount);

        /// <summary>
        /// Gets fired when selection has started
        /// </summary>
        public delegate void OnSelectionStartedEventHandler();

    }

    public abstract class FolderSelectionControllerEvents
    {
        protected FolderSelectionControllerEvents()
        { }
        /// <summary>
        /// Gets called when the folder dialog is canceled
        /// </summary>
        public delegate void OnFolderSelectedCanceledEventHandler();
        /// <summary>
        /// Gets called when the folder dialog has an error occoured
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public delegate void OnFolderSelectedErrorEventHandler(String errorMessage);
        /// <summary>
        /// Gets called when the folder dialog is finished
        /// </summary>
        /// <param name="folder">The folder which was selected.</param>
        public delegate void OnFolderSelectedFinishedEventHandler(String folder);
        /// <summary>
        /// Gets called when progress has changed.
        /// </summary>
        /// <param name="progress">The progress.</param>
        public delegate void OnFolderSelectedProgressEventHandler(IProgressTransaction progress);
    }

    public abstract class LicenseFileControllerEvents
    {
        protected LicenseFileControllerEvents()
        {
        }
        /// <summary>
        /// Gets called when license adding has started
        /// </summary>
        public delegate void OnLicenseAddStartedEventHandler();

        /// <summary>
        /// Gets called when license adding has finished
        /// </summary>
        /// <param name="licenseInfo">The license info.</param>
        public delegate void OnLicenseAddFinishedEventHandler(IEnumerable<ILicenseAddInfo> licenseInfo);

        /// <summary>
        /// Gets called when license adding progress has changed
        /// </summary>
        /// <param name="progress">The progress.</param>
        public delegate void OnLicenseAddProgressEventHandler(IProgressTransaction progress);
    }

    public abstract class FileSelectionControllerEvents
    {
        protected FileSelectionControllerEvents()
        { }
        /// <summary>
        /// Gets called when file selection is canceled
        /// </summary>
        public delegate void OnFilesSelectionCanceledEventHandler();
        /// <summary>
        /// Gets called when file selection has errors
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public delegate void OnFilesSelectionErrorEventHandler(String errorMessage);
        /// <summary>
        /// Gets called when file selection has finished
        /// </summary>
        public delegate void OnFilesSelectionFinishedEventHandler();
        /// <summary>
        /// Gets called when file selection progress has changed
        /// </summary>
        /// <param name="progress">The progress</param>
        public delegate void OnFilesSelectionProgressEventHandler(IProgressTransaction progress);
        /// <summary>
        /// Gets called when file selection has started
        /// </summary>
        public delegate void OnFilesSelectionStartedEventHandler();
    }

    /// <summary>
    /// This class defines the event handlers for cloud storage file selection controller events
    /// </summary>
    public abstract class CloudStorageFileSelectionControllerEvents
    {
        protected CloudStorageFileSelectionControllerEvents() 
        { }
        /// <summary>
        /// Gets called when file or directory is selected
        /// Event handler for the OnDataItemAddedFinished event
        /// </summary>
        public delegate void EventHandler(ISelectableItemViewModel item);
    }
    #endregion
    #region ProgressCancellation

    /// <summary>
    /// Progress reporter and cancellation flag in one. With children, its progress is their
    /// average, and cancellation flows down to them, never up.
    /// </summary>
    public class ProgressCancellationToken : IProgressTransaction
	{
		private readonly List<IProgressTransaction> m_subTransactions;
		private float m_progress;
		private bool m_canceled;

		private int m_nSteps;
		private int m_nStepsDone;

		public ProgressCancellationToken()
		{
			m_subTransactions = new List<IProgressTransaction>();
		}

		/// <summary>
		/// A token whose progress runs through the given number of steps.
		/// </summary>
		public ProgressCancellationToken(int nSteps)
			: this()
		{
			m_nSteps = nSteps;
		}

		/// <summary>
		/// Starts a section of the given number of steps, from zero progress.
		/// </summary>
		public void BeginSection(int nSteps)
		{
			m_nSteps = nSteps;
			Clear();
		}

		/// <summary>
		/// Names the step that starts now.
		/// </summary>
		public void Begin(string strDescription)
		{
			Description = strDescription;
		}

		/// <summary>
		/// Counts steps as done; the progress is the share of the section's steps done, e.g. 3 of 4 steps give 75.
		/// </summary>
		public void Advance(int nSteps)
		{
			m_nStepsDone += nSteps;
			Report(m_nSteps > 0 ? Math.Min(100f, 100f * m_nStepsDone / m_nSteps) : 100f);
		}

		/// <summary>
		/// Ends steps with their description.
		/// </summary>
		public void End(string strDescription, int nSteps)
		{
			Description = strDescription;
			Advance(nSteps);
		}

		/// <summary>
		/// Ends the whole section: all its steps are done.
		/// </summary>
		public void End(string strDescription = null)
		{
			if (strDescription != null)
				Description = strDescription;
			m_nStepsDone = m_nSteps;
			Report(100);
		}

		/// <summary>
		/// Takes the description only once all steps of the section are done.
		/// </summary>
		public void WhenDone(string strDescription)
		{
			if (m_nStepsDone >= m_nSteps)
				Description = strDescription;
		}

		/// <summary>
		/// Back to no step done.
		/// </summary>
		public void Clear()
		{
			m_nStepsDone = 0;
			Report(0);
		}

		/// <summary>
		/// Raised when the token is canceled.
		/// </summary>
		public event Action OnCancelTask;

		/// <summary>
		/// Title and description follow whichever child reported last. A child at zero or below
		/// makes the whole token report -1 instead of the average, until a child reports a positive
		/// value again.
		/// </summary>
		private void SubTranactionProgressChanged(IProgressTransaction transaction)
		{
			Title = transaction.Title;
			Description = transaction.Description;

			if (transaction.Progress <= 0)
				Progress = -1;
		    else
				RefreshProgress();
		}

		private void RefreshProgress()
		{
			float sum = 0;
            // This is a plain average over all children: children at 20 and 60 give 40. It is only
            // called after a child has been added, so the count is never zero here.
            m_subTransactions.ForEach(progressTransaction => sum += progressTransaction.Progress);
			Progress = sum / m_subTransactions.Count;
		}

		public void Report(float value)
		{
			// Once children exist, the value is derived from them alone, so direct reports are
			// refused.
			if (m_subTransactions.Count > 0)
				throw new NotSupportedException("its not supported to update progress if a collection of SubTransactions exists");
			Progress = value;
		}


		#region IProgressTransaction

		public string Title { get; set; }
		public string Description { get; set; }

		public float Progress
		{
			get => m_progress;
		    private set
			{
				// Changes of 0.01 or less are dropped without an event. The change test uses the
				// value before clamping, so reporting 150 twice while at 100 raises the event at
				// 100 each time. There is no lower clamp, so -1 passes through.
				if (Math.Abs(value - m_progress) > .01)
				{
					m_progress = value > 100 ? 100 : value;
					try
					{
						// A failing listener is logged at debug level and swallowed, so the
						// reporter keeps running.
						ProgressChanged?.Invoke(m_progress);
					}
					catch (Exception ex)
					{
						log.Debug(ex.Message, ex);
					}
				}
			}
		}
		public event ProgressTransactionEvents.OnProgressChangedEventHandler ProgressChanged;

		public IEnumerable<IProgressTransaction> SubTransactions => m_subTransactions;


		public void Add(IProgressTransaction transaction)
		{
			m_subTransactions.Add(transaction);
			// The handler stays attached for the token's lifetime. Adding the same child twice
			// counts it twice in the average.
			transaction.ProgressChanged += delegate
			{
				SubTranactionProgressChanged(transaction);
			};
			// The average is recomputed at once, so the new child's current progress is included.
			RefreshProgress();
		}

		public void Cancel()
		{
			// The flag is set before the children are told, and it is never reset.
			m_canceled = true;
            m_subTransactions.ForEach(item => item.Cancel());
			OnCancelTask?.Invoke();
		}

		public void ThrowIfCancellationRequested()
		{
			// Only this token's own flag counts. Canceling a child directly does not make the
			// parent throw.
			if (m_canceled)
			{
				throw new TransactionCanceledException();
			}
		}

		public bool IsCancellationRequested => m_canceled;

    	#endregion IProgressTransaction

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}

	/// <summary>
	/// This derives from SystemException, so handlers catching Exception also catch it.
	/// ThrowIfCancellationRequested throws it.
	/// </summary>
	public class TransactionCanceledException : SystemException
	{
		#region Constructors

		public TransactionCanceledException()
		{
		}

		public TransactionCanceledException(System.String message)
			: base(message)
		{
		}

		public TransactionCanceledException(System.String message, Exception innerException)
			: base(message, innerException)
		{
		}

		#endregion Constructors
	}
#endregion ProgressCancellation

#region PropertySet
/// <summary>
/// Named bag of serializable values. Serialization writes one entry per property, keyed by its
/// name. The fields are therefore marked NonSerialized and rebuilt by the deserialization
/// constructor.
/// </summary>
[Serializable]
    public class PropertySet : ISerializable, IPropertySet, IPropertySetEvents
    {
        [NonSerialized]
        String m_strName;

        [NonSerialized]
        protected List<IProperty> m_lstProperties;

        public PropertySet() { }


        protected PropertySet(SerializationInfo info, StreamingContext context)
        {
            try
            {
                m_lstProperties = new List<IProperty>();
        // Every entry holds a Property object, written by GetObjectData under the property's own
        // name.
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var item = enumerator.Current;
            var property = (Property)item.Value;
            // The back reference is not part of the stream and is restored here.
            property.PropertySet = this;
            m_lstProperties.Add(property);

            // Nested sets forward their additions to this set both as an addition and as a change.
            // Value changes inside them are not forwarded.
            IPropertySet propSet = property.Value as IPropertySet; 
            if (propSet != null)
            {
                ((IPropertySetEvents)propSet).OnPropertyAdded += InvokeOnPropertyAdded;
                ((IPropertySetEvents)propSet).OnPropertyAdded += InvokeOnPropertyChanged;
            }
        }
                
            }
            catch (Exception ex)
            {
                // A failure ends reading early; the entries read so far stay in the list.
                log.Error(ex);
            }

        }

        private void InvokeOnPropertyAdded(IProperty propSet)
        {
            if (OnPropertyAdded != null)
            {
                OnPropertyAdded(propSet);
            }
        }

        private void InvokeOnPropertyChanged(IProperty propSet)
        {
            if (OnPropertyChanged != null)
            {
                OnPropertyChanged(propSet);
            }
        }

        protected string GetPropertyName(System.Reflection.MethodBase method)
        {
            String strMethodName = ((System.Reflection.MemberInfo)method).Name;
            // Call this with GetCurrentMethod from inside a property accessor. get_ShowScalebar
            // and set_ShowScalebar both yield ShowScalebar, so getter and setter share one key.
            // Any other method throws.
            if (method.IsSpecialName && (strMethodName.StartsWith("set_") || strMethodName.StartsWith("get_")))
            {
                return strMethodName.Substring(4);
            }
            throw new Java.Security.InvalidParameterException("Method is not a property.");
        }


        public static string GetPropertyName<T>(Expression<Func<T, object>> expression)
        {
            // Reference-typed members arrive as a plain member access. Value types such as bool
            // arrive wrapped in a conversion, which the unary overload unwraps.
            if (expression.Body is MemberExpression)
                return ((MemberExpression)expression.Body).Member.Name;

            else if (expression.Body is UnaryExpression)
                return GetPropertyName((UnaryExpression)expression.Body);
           
            throw new ArgumentException("Invalid expression");
            
        }

        private static string GetPropertyName(UnaryExpression unaryExpression)
        {
            // A method call inside the conversion yields the method's name.
            if (unaryExpression.Operand is MethodCallExpression)
                return ((MethodCallExpression)unaryExpression.Operand).Method.Name;

            return ((MemberExpression)unaryExpression.Operand).Member.Name;

        }

        public string Name
        {
            get
            {
            // Without an explicit name, the runtime type's short name is used and cached.
            if (string.IsNullOrEmpty(m_strName))
                m_strName = ((System.Reflection.MemberInfo) this.GetType()).Name;
            
                return m_strName;
            }
            set
            {
                m_strName = value;
            }
        }

        public IPropertySet Parent { get; set; }

        public IEnumerable<IProperty> Properties
        {
            get
            {
                if (m_lstProperties == null)
                {
                    m_lstProperties = new List<IProperty>();
                }
                return m_lstProperties;
            }
        }

        public object Get(String strName)
        {
            return Get(strName, null);
        }

        public object Get(String strName, object objDefaultValue)
        {
            if (m_lstProperties == null)
            {
                m_lstProperties = new List<IProperty>();
            }
            // The first entry with a matching name wins.
            IProperty prop = m_lstProperties.Find(x => x.Name == strName);
            if (prop == null)
            {
                // A missing name is stored with the given default and announced, so a read can add
                // an entry and raise OnPropertyAdded. Later reads return the stored value,
                // whatever default they pass.
                prop = new Property { Name = strName, Value = objDefaultValue, PropertySet = this };
                m_lstProperties.Add(prop);
                if (OnPropertyAdded != null)
                {
                    OnPropertyAdded(prop);
                }
            }
            return prop.Value;
        }

        public void Set(String strName, object objVal)
        {
			// Only values that Property.GetObjectData can write are accepted: null, a serializable
			// type, or an IPersist implementation. An empty name is refused as well.
			if (string.IsNullOrEmpty(strName) || (objVal != null && !objVal.GetType().IsSerializable && !trycast<IPersist>.obj(objVal)))
			{
				throw new Java.Security.InvalidParameterException();
			}
			if (m_lstProperties == null)
			{
				m_lstProperties = new List<IProperty>();
			}
			IPropertySet propSet = objVal as IPropertySet;
			var prop = (Property)m_lstProperties.Find(x => x.Name == strName);
			if (prop != null)
			{
				if (prop.Value is IPropertySet && propSet != null)
				{
					// Setting the same nested set again keeps its existing handlers. The
					// subscription below is skipped so they are not attached twice.
					if (propSet.Equals(prop.Value))
					{
						propSet = null;
					}
					else
					{
						var oldPropSet = prop.Value as IPropertySetEvents;
						if (oldPropSet != null)
						{
							// A replaced nested set stops forwarding its additions to this set.
							oldPropSet.OnPropertyAdded -= InvokeOnPropertyAdded;
							oldPropSet.OnPropertyAdded -= InvokeOnPropertyChanged;
						}
					}
				}
				prop.Value = objVal;
				// This fires on every assignment to an existing name, even when the value is
				// unchanged.
				if (OnPropertyChanged != null)
				{
					OnPropertyChanged(prop);
				}
			}
			else
			{
				prop = new Property { Name = strName, Value = objVal, PropertySet = this };
				m_lstProperties.Add(prop);
				if (OnPropertyAdded != null)
				{
					OnPropertyAdded(prop);
				}
			}
			if (propSet != null)
			{
				((IPropertySetEvents)propSet).OnPropertyAdded += InvokeOnPropertyAdded;
				((IPropertySetEvents)propSet).OnPropertyAdded += InvokeOnPropertyChanged;
			}
        }

        public Boolean Remove(String strName)
        {
            try
            {
                if (m_lstProperties != null)
                {
                    int nPos = m_lstProperties.FindIndex(x => x.Name == strName);
                    if (nPos >= 0)
                    {
                        m_lstProperties.RemoveAt(nPos);
                    }
                }
                // Returns true also when no entry had this name, and false only when an exception
                // was caught. No event is raised.
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Gets fired if a new property has been added to the propertyset
        /// </summary>
        public event PropertySetEvents.OnPropertyAdded OnPropertyAdded;

        /// <summary>
        /// Gets fired if a property in the propertyset has changed
        /// </summary>
        public event PropertySetEvents.OnPropertyChanged OnPropertyChanged;
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    #region ISerializable Members

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
		
        foreach (IProperty property in Properties)
        {
		  try
		  {
		        // Each property is written under its own name. SerializationInfo rejects a second
		        // entry with the same name; such a failure is logged and the remaining properties
		        // are still written.
		        info.AddValue(property.Name, property);
		  }
		  catch (Exception ex)
		  {
		      log.Error(ex);
		  }
        }
    }

    #endregion

        #region PropertyClass
        /// <summary>
        /// A simple implementation of <see cref="IProperty"/>.
        /// </summary>
        [Serializable]
        internal class Property : ISerializable, IProperty
        {
            private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


			public Property()
            {
            }

            protected Property(SerializationInfo info, StreamingContext context)
            {
                try
                {
                    // Only the first entry is read, and its name becomes the property name,
                    // matching the single entry GetObjectData writes.
                    SerializationInfoEnumerator enumerator = info.GetEnumerator();
                    enumerator.Reset();
                    enumerator.MoveNext();
                    Name = enumerator.Name;
                    // DBNull marks a null value, because GetObjectData writes null that way.
                    if (enumerator.ObjectType == typeof(DBNull))
                    {
                        Value = null;
                    }
                    else if (enumerator.ObjectType == typeof(byte[]) && IsPersistedObject((byte[])enumerator.Value))
                    {
                        // The byte array holds a 4-byte Int32 length, then that many ASCII bytes
                        // naming the assembly file, then the persisted object's data. A
                        // 5-character assembly name gives 9 bytes with the ".dll" suffix, so the
                        // object data starts at offset 13.
                        byte[] bytes = (byte[])enumerator.Value;
                        var stream = new StreamClass();
                        uint iPosWrite, iRead;
                        stream.Write(bytes, (uint)bytes.Count(), out iPosWrite);
                        ulong iNewPos;
                        // Rewind after filling the stream so the length prefix is read from the
                        // start.
                        stream.Seek(0, 0, out iNewPos);
                        bytes = new byte[4];
                        stream.Read(bytes, 4, out iRead);
                        var count = BitConverter.ToInt32(bytes, 0);
                        bytes = new byte[count];
                        stream.Read(bytes, (uint)count, out iRead);
                        string strAssemblyPath = Encoding.ASCII.GetString(bytes);
                        object obj = null;
                        // The stream now stands right after the assembly name, where the object
                        // data begins.
                        StmUtil.LoadObject(stream, strAssemblyPath, out obj);
                        Value = obj;
                    }
                    else
                    {
                        Value = enumerator.Value;
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

            /// <summary>
            /// GetObjectData writes a byte array of its own only for a persisted object: an Int32
            /// length, that many ASCII bytes naming the assembly file (ending in ".dll"), then the
            /// 16-byte class id. Any other byte array is a plain value, written and read as it is.
            /// </summary>
            private static bool IsPersistedObject(byte[] bytes)
            {
                if (bytes.Length < 4)
                    return false;
                int count = BitConverter.ToInt32(bytes, 0);
                return count > 0 && count <= bytes.Length - 4 - 16 && Encoding.ASCII.GetString(bytes, 4, count).EndsWith(".dll");
            }

        #region IProperty Members

            public String Name { get; set; }

            public object Value { get; set; }

            public IPropertySet PropertySet { get; set; }

        #endregion

        #region ISerializable Members

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                try
                {
                    object val = Value;
                    if (val == null)
                    {
                        // Null is written as DBNull so the reader can restore it as null.
                        info.AddValue(Name, DBNull.Value);
                    }
                    else
                    {
                        // A type that is both serializable and IPersist is stored directly. The
                        // stream path is used only for IPersist types that are not serializable.
                        if (val.GetType().IsSerializable)
                        {
                            info.AddValue(Name, Value);
                        }
                        else if (trycast<IPersist>.obj(val))
                        {
                            var stream = new StreamClass();
                            uint iPosWrite;
                            var assemblyPath = val.GetType().Assembly.GetName().Name + ".dll";
                            var bytes = Encoding.ASCII.GetBytes(assemblyPath);
                            var iLen = BitConverter.GetBytes(bytes.Length);
                            // The length prefix comes first so the reader knows how many bytes of
                            // assembly name follow.
                            stream.Write(iLen, (uint)iLen.Length, out iPosWrite);
                            stream.Write(bytes, (uint)bytes.Length, out iPosWrite);
                            
                            StmUtil.SaveObject(stream, cast<IPersistStream>.obj(val));

                            ulong uiNewPos,uiOldPos;
                            // The first seek reports the position after the last write, which
                            // sizes the buffer. The second returns to the start, so the whole
                            // stream, prefix included, is copied.
                            stream.Seek(0, 1, out uiNewPos);
                            stream.Seek(0, 0, out uiOldPos);
                            
                            uint iRead;
                            byte[] barData = new byte[uiNewPos];
                            stream.Read(barData, (uint)uiNewPos, out iRead);
                            info.AddValue(Name, barData, typeof(byte[]));

                        }
                        else
                        {
                            // This is caught below and logged, so an unsupported value is left out
                            // of the stream instead of failing the whole set.
                            throw new Exception("Type not supported.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

        #endregion
        }
        #endregion PropertyClass
    }
#endregion PropertySet

#region AllowedTypesBinder
/// <summary>
/// Lets a BinaryFormatter build only the given types, matched by their full names whatever
/// assembly the stream names; a stream naming any other type is refused.
/// </summary>
    public class AllowedTypesBinder : SerializationBinder
    {
        private readonly Type[] m_types;

        public AllowedTypesBinder(params Type[] types)
        {
            m_types = types;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Returning null would let the formatter load the named type itself, so a type that
            // is not allowed throws.
            var type = m_types.FirstOrDefault(t => t.FullName == typeName);
            if (type == null)
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }
    }
#endregion AllowedTypesBinder

#region UnitSettings
    [Serializable]
    public class UnitSettings : PropertySet
    {
        #region private member

        [NonSerialized]
        private SpatialReferences.IScalarReference m_unitOfArea;

        /// <summary>
        /// Neither field is written to the stream, since only the property list is serialized.
        /// After deserialization this field stays null until UnitOfLength is read or set.
        /// </summary>
        private SpatialReferences.IScalarReference m_unitOfLength;

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion private member
        #region Constructors
        public UnitSettings() { }

        protected UnitSettings(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion Constructors
        #region Public members

        /// <summary>
        /// Gets the name of the PropertySet.
        /// </summary>
        /// <value>The name.</value>
        public static new string Name
        {
            get
            {
                // This hides the instance Name for static use and returns the full type name.
                // Access through IPropertySet or a PropertySet reference still uses the base Name.
                return typeof(UnitSettings).FullName;
            }
        }

        /// <summary>
        /// Sets/Gets the default area unit of the map. Without a stored value it follows the unit of length.
        /// </summary>
        /// <value>The unit of area.</value>
        public SpatialReferences.IScalarReference UnitOfArea
        {
            get
            {
                object val = Get(GetPropertyName(System.Reflection.MethodBase.GetCurrentMethod()));
                // With nothing stored, the area unit is derived from the length unit and not
                // saved, so it keeps following later length changes. Feet and survey feet give
                // square feet; every other unit gives square meters. The read itself leaves a null
                // entry under this name.
                if (val == null)
                {
                    SpatialReferences.IScalarReferenceFactory fac = new SpatialReferences.ScalarReferenceFactoryClass();
                    switch (UnitOfLength.Code)
                    {
                        case (int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitInternationalFeet:
                        case (int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitUSSurveyFeet:
                            val = fac.GetScalarReferenceByType((int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitSquareFeet);
                            break;
                        default:
                            val = fac.GetScalarReferenceByType((int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitSquareMeters);
                            break;
                    }
                }
                return (SpatialReferences.IScalarReference)val;
            }
            set
            {
                // Only square units are accepted, and null is refused as well.
                if (!(value != null && value.TryCast<SpatialReferences.IScalarReferenceSquare>()))
                {
                    throw new Java.Security.InvalidParameterException();
                }
                m_unitOfArea = value;
                Set(GetPropertyName(System.Reflection.MethodBase.GetCurrentMethod()), value);
               }
        }

        /// <summary>
        /// Sets/Gets the default distance unit of the map. Unit is in the factory initialized to meters.
        /// </summary>
        /// <remarks>
        /// for compatibility reasons its also possible to set distance unit with the property name Distance set/get unknown properties
        /// </remarks>
        /// <value>The unit of distance.</value>
        public SpatialReferences.IScalarReference UnitOfLength
        {
            get
            {
                object val = Get(GetPropertyName(System.Reflection.MethodBase.GetCurrentMethod()));
                if (val == null)
                {
                    // for compatibility reason take the old distance unit tag
                    val = Get("Distance");
                    if (val != null)
                    {
                        // A value found under the old key is copied to UnitOfLength, which also
                        // resets the area unit. The Distance entry stays. Reading a missing
                        // Distance leaves a null entry under that name.
                        UnitOfLength = (SpatialReferences.IScalarReference)val;
                    }
                    else
                    {
                        SpatialReferences.IScalarReferenceFactory fac = new SpatialReferences.ScalarReferenceFactoryClass();
                        // The meters default is returned without being stored.
                        val = fac.GetScalarReferenceByType((int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitMeters);
                    }
                }
                return (SpatialReferences.IScalarReference)val;
            }
            set
            {
                // Only linear units are accepted, and null is refused as well.
                if (!(value != null && value.TryCast<SpatialReferences.IScalarReferenceLinear>()))
                {
                    throw new Java.Security.InvalidParameterException();
                }
                m_unitOfLength = value;
                Set(GetPropertyName(System.Reflection.MethodBase.GetCurrentMethod()), value);
                // Setting the length overwrites any area unit for meters, feet and survey feet;
                // other codes leave it untouched. When both change, set the length before the
                // area.
                SpatialReferences.IScalarReferenceFactory aFact = new SpatialReferences.ScalarReferenceFactoryClass();

                // after setting the distance unit we handle dependencies to the other unit types
                switch (m_unitOfLength.Code)
                {
                    case (int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitMeters:
                        UnitOfArea = aFact.GetScalarReferenceByType((int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitSquareMeters);
                        break;
                    case (int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitInternationalFeet:
                    case (int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitUSSurveyFeet:
                        UnitOfArea = aFact.GetScalarReferenceByType((int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitSquareFeet);
                        break;
                }
            }
        }

        #endregion Public members

        #region Public functions

        public SpatialReferences.IScalarReference GetUnitByType(SpatialReferences.alrinorScalarReferenceBaseType eType)
        {
            SpatialReferences.IScalarReference aRetVal = null;
            try
            {
                // Only linear and square types are mapped; any other type, or a caught failure,
                // returns null.
                switch (eType)
                {
                    case SpatialReferences.alrinorScalarReferenceBaseType.alrinorScalarRefLength: aRetVal = UnitOfLength; break;
                    case SpatialReferences.alrinorScalarReferenceBaseType.alrinorScalarRefAreas: aRetVal = UnitOfArea; break;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return aRetVal;
        }

        public void SetUnitByType(SpatialReferences.alrinorScalarReferenceBaseType eType, SpatialReferences.IScalarReference Unit)
        {
            // Other types are ignored. Units of the wrong kind throw from the property setters.
            switch (eType)
            {
                case SpatialReferences.alrinorScalarReferenceBaseType.alrinorScalarRefLength: UnitOfLength = Unit; break;
                case SpatialReferences.alrinorScalarReferenceBaseType.alrinorScalarRefAreas: UnitOfArea = Unit; break;
            }
        }

        public String ConvertDistanceToString(double dVal, bool bAutoFormat = false)
        {
            string strUnit = "m";
            string strUnitCM = "cm";
            double dFactCM = 100.0;

            // The cached unit is filled on first use. Later changes through the UnitOfLength
            // setter update it as well.
            if (m_unitOfLength == null)
            {
                m_unitOfLength = UnitOfLength;
            }
            if (m_unitOfLength != null)
            {
                // The value is taken in meters and printed unchanged with m for every unit except
                // feet and survey feet. Those divide by the unit's ConversionFactor and always use
                // fixed formatting: with a factor of 0.3048, 10 prints as 32.81 followed by the
                // abbreviation.
                switch (m_unitOfLength.Code)
                {
                    case (int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitInternationalFeet:
                    case (int)SpatialReferences.alrinorScalarReferenceType.alrinorUnitUSSurveyFeet:
                        bAutoFormat = false;
                        dFactCM = 1;
                        dVal /= m_unitOfLength.ConversionFactor;
                        strUnitCM = strUnit = m_unitOfLength.Abbreviation;
                        break;
                }
            }

            // NaN prints as a question mark followed by the unit.
            string strRetVal = " ? " + strUnit;
            if (!Double.IsNaN(dVal))
            {
                if (bAutoFormat)
                {
                    // Anything below 1, negatives included, is shown in whole centimeters: 0.456
                    // gives 46 cm, while 12.345 gives 12.35 m.
                    if (dVal < 1.0)
                    {
                        strRetVal = String.Format("{0:0} {1}", Math.Round(dVal * dFactCM), strUnitCM);
                    }
                    else
                    {
                        strRetVal = String.Format("{0:0.00} {1}", dVal, strUnit);
                    }
                }
                else
                {
                    strRetVal = String.Format("{0:0.00} {1}", dVal, strUnit);
                }
            }
            return strRetVal;
        }

        #endregion Public functions        
    }
#endregion UnitSettings

#region MapSettings
[Serializable]
    public class MapSettings : PropertySet
    {
        #region Constructors
        public MapSettings() { }

        protected MapSettings(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion Constructors
        #region Public members

        /// <summary>
        /// Gets the name of the PropertySet.
        /// </summary>
        /// <value>The name.</value>
        public new static string Name
        {
            get
            {
                return typeof(MapSettings).FullName;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show scalebar [show scalebar].
        /// </summary>
        /// <value><c>true</c> if [show scalebar]; otherwise, <c>false</c>.</value>
        public bool ShowScalebar
        {
            // Unless a value is stored, the scalebar is shown, and the first read stores that
            // default. A stored value of another type makes the cast throw.
            get { return (bool)Get(GetPropertyName(System.Reflection.MethodBase.GetCurrentMethod()), DEFAULT_FOR_SHOW_SCALEBAR); }
            set { Set(GetPropertyName(System.Reflection.MethodBase.GetCurrentMethod()), value); }

        }

        /// <summary>
        /// Gets or sets a value indicating whether to show north arrow [show north arrow].
        /// </summary>
        /// <value><c>true</c> if [show north arrow]; otherwise, <c>false</c>.</value>
        public bool ShowNorthArrow
        {
            // Unless a value is stored, the north arrow is hidden, and the first read stores that
            // default.
            get { return (bool)Get(GetPropertyName(System.Reflection.MethodBase.GetCurrentMethod()), DEFAULT_FOR_SHOW_NORTH_ARROW); }
            set { Set(GetPropertyName(System.Reflection.MethodBase.GetCurrentMethod()), value); }
        }

        #endregion Parameters

        #region Defaults
        private const bool DEFAULT_FOR_SHOW_SCALEBAR = true;
        private const bool DEFAULT_FOR_SHOW_NORTH_ARROW = false;
        #endregion
    }
    #endregion MapSettings
}
