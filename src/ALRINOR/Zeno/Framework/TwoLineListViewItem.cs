using ALRINOR.Zeno.Utilities;
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// This class defines data and functionality of one list row (entry)
    /// used in a TwoLinesListView
    /// Two text labels plus an optional image
    /// </summary>
    public class TwoLineListViewItem: MvxNotifyPropertyChanged
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
		#region EventHandler

		public delegate void OnClickEventHandler(TwoLineListViewItem context);

		public event OnClickEventHandler ItemClick;

		public event OnClickEventHandler LongClick;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ALRINOR.Zeno.Framework.TwoLineListViewItem"/> class.
		/// </summary>
		public TwoLineListViewItem()
		{
			// The command forwards to the event so bindings can stay fixed. With no subscriber it
			// does nothing, and an exception from a handler is logged, not passed to the view.
			ClickCommand = new MvxCommand(() =>
			{
				try
				{
					if (ItemClick != null)
					{
						ItemClick(this);
					}
				}
				catch (Exception ex)
				{
					log.Error(ex);
				}
			});

			LongClickCommand = new MvxCommand(() =>
			{
				try
				{
					if (LongClick != null)
					{
						LongClick(this);
					}
				}
				catch (Exception ex)
				{
					log.Error(ex);
				}
			});
		}

		#endregion

		#region Property Variables

		private string m_strDesc;

		private string m_strTitle;

		private int m_imageId;

		/// <summary>
		/// The icon stays hidden until an ImageId above 0 is set.
		/// </summary>
		private ZenoVisibility m_imageVisibility = ZenoVisibility.Gone;

		private System.Drawing.Color m_backgroundColor;

		private ICommand m_longClickCommand;


		private ICommand m_clickCommand;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the on long click listener.
		/// </summary>
		/// <value>The on long click listener.</value>
		public ICommand LongClickCommand
		{
			get
			{
				return m_longClickCommand;
			}
			// Set only once, in the constructor.
			private set
			{
				m_longClickCommand = value;
				RaisePropertyChanged(() => LongClickCommand);
			}
		}

		/// <summary>
		/// Gets the on click listener.
		/// </summary>
		/// <value>The on click listener.</value>
		public ICommand ClickCommand
		{
			get
			{
				return m_clickCommand;
			}
			private set
			{
				m_clickCommand = value;
				RaisePropertyChanged(() => ClickCommand);
			}
		}

		/// <summary>
		/// Gets or sets the visibility of the icon.
		/// </summary>
		/// <value>The icon visibility.</value>
		public ZenoVisibility ImageVisibility
		{
			get
			{
				return m_imageVisibility;
			}
			set
			{
				m_imageVisibility = value;
				RaisePropertyChanged(() => ImageVisibility);
			}
		}

		public System.Drawing.Color BackgroundColor
		{
			get
			{
				return m_backgroundColor;
			}
			set
			{
				m_backgroundColor = value;
				RaisePropertyChanged(() => BackgroundColor);
			}
		}

		public int ImageId
		{
			get
			{
				return m_imageId;
			}
			set
			{
				m_imageId = value;
				// ImageId drives visibility. 0 or below hides the icon, overriding any
				// ImageVisibility set earlier, and the visibility change is raised before the
				// ImageId change.
				if (value > 0)
				{
					ImageVisibility = ZenoVisibility.Visible;
				}
				else
				{
					ImageVisibility = ZenoVisibility.Gone;
				}
				RaisePropertyChanged(() => ImageId);
			}
		}

		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public virtual string Title
		{
			get
			{
				return m_strTitle;
			}
			set
			{
				m_strTitle = value;
				RaisePropertyChanged(() => Title);
			}
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public virtual string Description
		{
			get
			{
				return m_strDesc;
			}
			set
			{
				m_strDesc = value;
				RaisePropertyChanged(() => Description);
			}

		}

		#endregion
	}
}
