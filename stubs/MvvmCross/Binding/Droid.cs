// Stand-in for MvvmCross 4.x MvvmCross.Binding.Droid: the Android binding context and BindingInflate (layouts read through
// the Android stand-in's inflater, each view's MvxBind attribute bound to the data context), the Android target bindings,
// and the bindable views (MvxAdapter, MvxListView, MvxSpinner, MvxLinearLayout, MvxFrameControl, list item views, date and time pickers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.ExtensionMethods;

namespace MvvmCross.Binding.Droid
{
	public static class MvxAndroidBindingBuilder
	{
		// the standard Android targets (4.x MvxAndroidBindingBuilder.FillTargetFactories)
		public static void FillDefaultTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			registry.RegisterCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view));
			registry.RegisterCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view));
			registry.RegisterCustomBindingFactory<View>("Visible", view => new MvxViewVisibleBinding(view, false));
			registry.RegisterCustomBindingFactory<View>("Hidden", view => new MvxViewVisibleBinding(view, true));
			registry.RegisterCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view, false));
			registry.RegisterCustomBindingFactory<View>("LongClick", view => new MvxViewClickBinding(view, true));
			registry.RegisterCustomBindingFactory<AdapterView>("ItemClick", view => new MvxAdapterViewItemClickBinding(view, false));
			registry.RegisterCustomBindingFactory<AdapterView>("ItemLongClick", view => new MvxAdapterViewItemClickBinding(view, true));
			registry.RegisterCustomBindingFactory<ImageView>("Bitmap", view => new MvxImageViewBitmapTargetBinding(view));
		}
	}
}

namespace MvvmCross.Binding.Droid
{
	// inflation through the Android stand-in's LayoutInflater, with a factory that notes each view made and its attributes
	public static class MvxLayoutInflation
	{
		private sealed class RecordingFactory : Java.Lang.Object, LayoutInflater.IFactory
		{
			private readonly LayoutInflater m_inflater;
			private readonly LayoutInflater.IFactory m_inner;
			private readonly List<KeyValuePair<View, IAttributeSet>> m_created;

			public RecordingFactory(LayoutInflater inflater, LayoutInflater.IFactory inner, List<KeyValuePair<View, IAttributeSet>> created)
			{
				m_inflater = inflater;
				m_inner = inner;
				m_created = created;
			}

			public View OnCreateView(string name, Context context, IAttributeSet attrs)
			{
				View view = m_inner?.OnCreateView(name, context, attrs) ?? m_inflater.CreateView(name, null, attrs);
				m_created.Add(new KeyValuePair<View, IAttributeSet>(view, attrs));
				return view;
			}
		}

		public static View Inflate(Context context, int resourceId, ViewGroup root, bool attachToRoot, List<KeyValuePair<View, IAttributeSet>> created)
		{
			LayoutInflater source = LayoutInflater.From(context);
			LayoutInflater inflater = source.CloneInContext(context);
			inflater.Factory = new RecordingFactory(inflater, source.Factory, created);
			return inflater.Inflate(resourceId, root, attachToRoot);
		}

		public static string ReadBindingText(IAttributeSet attrs)
		{
			return attrs?.GetAttributeValue("", "MvxBind");
		}

		// "@layout/name" of the attribute as a layout id, 0 when there is none
		public static int ReadTemplateId(IAttributeSet attrs, string name)
		{
			return attrs == null ? 0 : attrs.GetAttributeResourceValue("", name, 0);
		}
	}
}

namespace MvvmCross.Binding.Droid.Target
{
	public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
	{
		protected MvxAndroidTargetBinding(object target) : base(target)
		{
		}
	}

	public abstract class MvxAndroidTargetBinding<TTarget> : MvxAndroidTargetBinding where TTarget : class
	{
		protected MvxAndroidTargetBinding(TTarget target) : base(target)
		{
		}

		protected new TTarget Target
		{
			get { return base.Target as TTarget; }
		}
	}
}

namespace MvvmCross.Binding.Droid
{
	using MvvmCross.Binding.Droid.Target;
	using MvvmCross.Binding.Droid.Views;

	public class MvxTextViewTextTargetBinding : MvxAndroidTargetBinding<TextView>
	{
		public MvxTextViewTextTargetBinding(TextView view) : base(view)
		{
		}

		public override Type TargetType { get { return typeof(string); } }

		public override MvxBindingMode DefaultMode
		{
			get { return Target is EditText ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay; }
		}

		protected override void SetValueImpl(object target, object value)
		{
			var view = (TextView)target;
			string text = (string)value;
			if (view.Text != text)
				view.Text = text;
		}

		public override void SubscribeToEvents()
		{
			Target.AfterTextChanged += OnAfterTextChanged;
		}

		private void OnAfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			FireValueChanged(Target.Text);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && Target != null)
				Target.AfterTextChanged -= OnAfterTextChanged;
		}
	}

	public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding<CompoundButton>
	{
		public MvxCompoundButtonCheckedTargetBinding(CompoundButton view) : base(view)
		{
		}

		public override Type TargetType { get { return typeof(bool); } }

		public override MvxBindingMode DefaultMode { get { return MvxBindingMode.TwoWay; } }

		protected override void SetValueImpl(object target, object value)
		{
			((CompoundButton)target).Checked = (bool)value;
		}

		public override void SubscribeToEvents()
		{
			Target.CheckedChange += OnCheckedChange;
		}

		private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			FireValueChanged(e.IsChecked);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing && Target != null)
				Target.CheckedChange -= OnCheckedChange;
		}
	}

	public class MvxViewVisibleBinding : MvxAndroidTargetBinding<View>
	{
		private readonly bool m_hidden;

		public MvxViewVisibleBinding(View view, bool hidden) : base(view)
		{
			m_hidden = hidden;
		}

		public override Type TargetType { get { return typeof(bool); } }

		protected override void SetValueImpl(object target, object value)
		{
			((View)target).Visibility = (bool)value != m_hidden ? ViewStates.Visible : ViewStates.Gone;
		}
	}

	public class MvxImageViewBitmapTargetBinding : MvxAndroidTargetBinding<ImageView>
	{
		public MvxImageViewBitmapTargetBinding(ImageView view) : base(view)
		{
		}

		public override Type TargetType { get { return typeof(Android.Graphics.Bitmap); } }

		protected override void SetValueImpl(object target, object value)
		{
			((ImageView)target).SetImageBitmap((Android.Graphics.Bitmap)value);
		}
	}

	// the command runs on a click when it can; the view is enabled while the command can execute
	public class MvxViewClickBinding : MvxAndroidTargetBinding<View>
	{
		private readonly bool m_long;
		private ICommand m_command;

		public MvxViewClickBinding(View view, bool longClick) : base(view)
		{
			m_long = longClick;
			if (m_long)
				view.LongClick += OnLongClick;
			else
				view.Click += OnClick;
		}

		public override Type TargetType { get { return typeof(ICommand); } }

		protected override void SetValueImpl(object target, object value)
		{
			if (m_command != null)
				m_command.CanExecuteChanged -= OnCanExecuteChanged;
			m_command = value as ICommand;
			if (m_command != null)
				m_command.CanExecuteChanged += OnCanExecuteChanged;
			OnCanExecuteChanged(null, EventArgs.Empty);
		}

		private void OnCanExecuteChanged(object sender, EventArgs e)
		{
			// A null command leaves the view enabled in this stub, whereas MvvmCross 4.x disables
			// a click-bound view until a command is set and its CanExecute returns true.
			if (!m_long && Target != null)
				Target.Enabled = m_command == null || m_command.CanExecute(null);
		}

		private void OnClick(object sender, EventArgs e)
		{
			if (m_command != null && m_command.CanExecute(null))
				m_command.Execute(null);
		}

		private void OnLongClick(object sender, View.LongClickEventArgs e)
		{
			if (m_command != null && m_command.CanExecute(null))
				m_command.Execute(null);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (!isDisposing || Target == null)
				return;
			if (m_long)
				Target.LongClick -= OnLongClick;
			else
				Target.Click -= OnClick;
			if (m_command != null)
				m_command.CanExecuteChanged -= OnCanExecuteChanged;
		}
	}

	// the command gets the item of the clicked row
	public class MvxAdapterViewItemClickBinding : MvxAndroidTargetBinding<AdapterView>
	{
		private readonly bool m_long;
		private ICommand m_command;

		public MvxAdapterViewItemClickBinding(AdapterView view, bool longClick) : base(view)
		{
			m_long = longClick;
			if (m_long)
				view.ItemLongClick += OnItemLongClick;
			else
				view.ItemClick += OnItemClick;
		}

		public override Type TargetType { get { return typeof(ICommand); } }

		protected override void SetValueImpl(object target, object value)
		{
			m_command = value as ICommand;
		}

		private void Execute(int position)
		{
			object item = Target?.Adapter is MvxAdapter adapter ? adapter.GetRawItem(position) : null;
			if (m_command != null && m_command.CanExecute(item))
				m_command.Execute(item);
		}

		private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			Execute(e.Position);
		}

		private void OnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
		{
			Execute(e.Position);
		}

		protected override void Dispose(bool isDisposing)
		{
			if (!isDisposing || Target == null)
				return;
			if (m_long)
				Target.ItemLongClick -= OnItemLongClick;
			else
				Target.ItemClick -= OnItemClick;
		}
	}
}

namespace MvvmCross.Binding.Droid.BindingContext
{
	using MvvmCross.Binding.Bindings;

	public interface IMvxAndroidBindingContext : IMvxBindingContext
	{
		Context Context { get; }
		View BindingInflate(int resourceId, ViewGroup viewGroup);
		View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
	}

	public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
	{
		private readonly IMvxBindingContextOwner m_owner;

		public MvxAndroidBindingContext(Context droidContext, IMvxBindingContextOwner owner, object source = null) : base(source)
		{
			Context = droidContext;
			m_owner = owner;
		}

		public Context Context { get; set; }

		public View BindingInflate(int resourceId, ViewGroup viewGroup)
		{
			return BindingInflate(resourceId, viewGroup, viewGroup != null);
		}

		// the layout is inflated by the Android stand-in; each view it made with an MvxBind attribute is bound here
		public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			var created = new List<KeyValuePair<View, IAttributeSet>>();
			View view = MvxLayoutInflation.Inflate(Context, resourceId, viewGroup, attachToRoot, created);
			foreach (KeyValuePair<View, IAttributeSet> pair in created)
			{
				string bindingText = MvxLayoutInflation.ReadBindingText(pair.Value);
				if (string.IsNullOrWhiteSpace(bindingText))
					continue;
				foreach (MvxBindingDescription description in MvxBindingDescription.Parse(bindingText))
					RegisterBinding(pair.Key, new MvxFullBinding(pair.Key, description, DataContext));
			}
			return view;
		}
	}

	public static class MvxBindingContextOwnerExtensions
	{
		public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
		{
			return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);
		}

		public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
		{
			return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
		}
	}
}

namespace MvvmCross.Binding.Droid.Views
{
	using MvvmCross.Binding.Droid.BindingContext;

	public interface IMvxAdapter : IListAdapter
	{
		IEnumerable ItemsSource { get; set; }
		int ItemTemplateId { get; set; }
		object GetRawItem(int position);
		int GetPosition(object item);
	}

	public interface IMvxAdapterWithChangedEvent : IMvxAdapter
	{
		event EventHandler<NotifyCollectionChangedEventArgs> DataSetChanged;
	}

	public class MvxAdapter : BaseAdapter, IMvxAdapter
	{
		private IEnumerable m_itemsSource;

		public MvxAdapter(Context context) : this(context, null)
		{
		}

		public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
		{
			Context = context;
			BindingContext = bindingContext;
		}

		protected Context Context { get; private set; }
		protected IMvxAndroidBindingContext BindingContext { get; private set; }
		public int ItemTemplateId { get; set; }

		public virtual IEnumerable ItemsSource
		{
			get { return m_itemsSource; }
			set
			{
				if (ReferenceEquals(m_itemsSource, value))
					return;
				if (m_itemsSource is INotifyCollectionChanged oldObservable)
					oldObservable.CollectionChanged -= OnItemsSourceCollectionChanged;
				m_itemsSource = value;
				if (m_itemsSource is INotifyCollectionChanged newObservable)
					newObservable.CollectionChanged += OnItemsSourceCollectionChanged;
				NotifyDataSetChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			NotifyDataSetChanged(e);
		}

		public virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
		{
			base.NotifyDataSetChanged();
		}

		public override int Count
		{
			get { return m_itemsSource.Count(); }
		}

		/// <summary>
		/// Every position gives null here, whereas the MvvmCross adapter wraps the item from
		/// GetRawItem in a Java container object, so Android code reading GetItem sees nothing in
		/// this stub.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public virtual object GetRawItem(int position)
		{
			return m_itemsSource.ElementAt(position);
		}

		public virtual int GetPosition(object item)
		{
			return m_itemsSource.GetPosition(item);
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return GetView(position, convertView, parent, ItemTemplateId);
		}

		protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
		{
			if (m_itemsSource == null)
				return null;
			return GetBindableView(convertView, GetRawItem(position), templateId);
		}

		protected virtual View GetBindableView(View convertView, object dataContext)
		{
			return GetBindableView(convertView, dataContext, ItemTemplateId);
		}

		// a recycled row of the same template gets the new item, else a new row is inflated for it
		protected virtual View GetBindableView(View convertView, object dataContext, int templateId)
		{
			var view = convertView as MvxListItemView;
			if (view != null && view.TemplateId == templateId && templateId != 0)
			{
				view.DataContext = dataContext;
				return view;
			}
			return new MvxListItemView(Context, dataContext, templateId);
		}
	}

	public class MvxAdapterWithChangedEvent : MvxAdapter, IMvxAdapterWithChangedEvent
	{
		public MvxAdapterWithChangedEvent(Context context) : base(context)
		{
		}

		public event EventHandler<NotifyCollectionChangedEventArgs> DataSetChanged;

		public override void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
		{
			base.NotifyDataSetChanged(e);
			DataSetChanged?.Invoke(this, e);
		}
	}

	public abstract class MvxBaseListItemView : FrameLayout, IMvxBindingContextOwner
	{
		protected MvxBaseListItemView(Context context, object dataContext) : base(context)
		{
			BindingContext = new MvxAndroidBindingContext(context, this, dataContext);
		}

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return BindingContext.DataContext; }
			set { BindingContext.DataContext = value; }
		}
	}

	public class MvxListItemView : MvxBaseListItemView
	{
		public MvxListItemView(Context context, object dataContext, int templateId) : base(context, dataContext)
		{
			TemplateId = templateId;
			if (templateId != 0)
				this.BindingInflate(templateId, this);
			else
				AddView(new TextView(context) { Text = dataContext?.ToString() }); // no template: a one-line row of the item's ToString()
		}

		public int TemplateId { get; private set; }
	}

	public class MvxListView : ListView
	{
		public MvxListView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
		{
		}

		public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
		{
			adapter.ItemTemplateId = MvxLayoutInflation.ReadTemplateId(attrs, "MvxItemTemplate");
			Adapter = adapter;
			ItemClick += (s, e) => SelectedItem = Adapter.GetRawItem(e.Position);
		}

		private object m_selectedItem;

		// the item of the row tapped last (4.x binds it through MvxListViewSelectedItemTargetBinding)
		public object SelectedItem
		{
			get { return m_selectedItem; }
			set
			{
				if (Equals(m_selectedItem, value))
					return;
				m_selectedItem = value;
				SelectedItemChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler SelectedItemChanged;

		public new IMvxAdapter Adapter
		{
			get { return base.Adapter as IMvxAdapter; }
			set
			{
				IMvxAdapter existing = Adapter;
				if (existing == value)
					return;
				if (existing != null && value != null)
				{
					value.ItemsSource = existing.ItemsSource;
					if (value.ItemTemplateId == 0)
						value.ItemTemplateId = existing.ItemTemplateId;
				}
				base.Adapter = value;
			}
		}

		public IEnumerable ItemsSource
		{
			get { return Adapter?.ItemsSource; }
			set { Adapter.ItemsSource = value; }
		}

		public int ItemTemplateId
		{
			get { return Adapter.ItemTemplateId; }
			set { Adapter.ItemTemplateId = value; }
		}
	}

	// a grid of the adapter's rows, as MvxListView lists them
	public class MvxGridView : GridView
	{
		public MvxGridView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var adapter = new MvxAdapter(context);
			adapter.ItemTemplateId = MvxLayoutInflation.ReadTemplateId(attrs, "MvxItemTemplate");
			base.Adapter = adapter;
		}

		public new IMvxAdapter Adapter
		{
			get { return base.Adapter as IMvxAdapter; }
		}

		public IEnumerable ItemsSource
		{
			get { return Adapter.ItemsSource; }
			set { Adapter.ItemsSource = value; }
		}
	}

	// a drop-down of the adapter's rows: the item picked is its SelectedItem, a new selected item picks its row
	public class MvxSpinner : Spinner
	{
		public MvxSpinner(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
		{
		}

		public MvxSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
		{
			adapter.ItemTemplateId = MvxLayoutInflation.ReadTemplateId(attrs, "MvxItemTemplate");
			base.Adapter = adapter;
			ItemSelected += (s, e) => SelectedItemChanged?.Invoke(this, EventArgs.Empty);
		}

		public new IMvxAdapter Adapter
		{
			get { return base.Adapter as IMvxAdapter; }
		}

		public IEnumerable ItemsSource
		{
			get { return Adapter.ItemsSource; }
			set { Adapter.ItemsSource = value; }
		}

		public new object SelectedItem
		{
			get { return SelectedItemPosition < 0 || Adapter.ItemsSource == null ? null : Adapter.GetRawItem(SelectedItemPosition); }
			set
			{
				int position = Adapter.ItemsSource == null ? -1 : Adapter.GetPosition(value);
				if (position >= 0 && position != SelectedItemPosition)
					SetSelection(position);
			}
		}

		public event EventHandler SelectedItemChanged;
	}

	// the children are the adapter's rows, made again each time its data set changes
	public class MvxLinearLayout : LinearLayout
	{
		private readonly IMvxAdapterWithChangedEvent m_adapter;

		public MvxLinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapterWithChangedEvent(context))
		{
		}

		public MvxLinearLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter) : base(context, attrs)
		{
			m_adapter = adapter;
			m_adapter.ItemTemplateId = MvxLayoutInflation.ReadTemplateId(attrs, "MvxItemTemplate");
			m_adapter.DataSetChanged += (s, e) => Refill();
		}

		public IMvxAdapterWithChangedEvent Adapter
		{
			get { return m_adapter; }
		}

		public IEnumerable ItemsSource
		{
			get { return m_adapter.ItemsSource; }
			set { m_adapter.ItemsSource = value; }
		}

		private void Refill()
		{
			RemoveAllViews();
			if (m_adapter.ItemsSource == null)
				return;
			for (int i = 0; i < m_adapter.Count; i++)
				AddView(m_adapter.GetView(i, null, this));
		}
	}

	// the template is inflated and bound to the data context when the control is attached to its window
	public class MvxFrameControl : FrameLayout, IMvxBindingContextOwner
	{
		private readonly int m_templateId;
		private View m_content;

		public MvxFrameControl(Context context, IAttributeSet attrs) : this(MvxLayoutInflation.ReadTemplateId(attrs, "MvxTemplate"), context, attrs)
		{
		}

		public MvxFrameControl(int templateId, Context context, IAttributeSet attrs) : base(context, attrs)
		{
			m_templateId = templateId;
			BindingContext = new MvxAndroidBindingContext(context, this);
		}

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return BindingContext.DataContext; }
			set { BindingContext.DataContext = value; }
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			if (m_content == null && m_templateId != 0)
				m_content = this.BindingInflate(m_templateId, this);
		}
	}

	// the Android stand-in has no DatePicker yet: the picker holds its date itself
	public class MvxDatePicker : FrameLayout
	{
		public MvxDatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public DateTime Value { get; set; } = DateTime.Today;
	}

	// the Android stand-in has no TimePicker yet: the picker holds its time itself
	public class MvxTimePicker : FrameLayout
	{
		public MvxTimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public TimeSpan Value { get; set; }
	}
}
