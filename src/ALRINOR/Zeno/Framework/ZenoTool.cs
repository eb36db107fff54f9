/*
 * Base class for tools: it keeps the identity and texts given to the constructor, decodes the
 * tool's icon on first use, and recycles that bitmap when disposed. Subclasses supply State, Init
 * and Execute, and Init receives the IApplication.
 */
using System;

using Android.App;
using Android.OS;
using Android.Graphics;

using ALRINOR.Zeno.Framework;



namespace ALRINOR.Zeno.Framework
{
	public abstract class ZenoTool : ITool, IDisposable
	{
		#region Member variables
		protected IApplication m_app;
		#endregion


		#region Constructors
		public ZenoTool(Guid guid, string strName, string strCategory,
						string strDescrption, string strTooltip, int nBitmapResId)
		{
			m_guid = guid;
			m_strName = strName;
			m_strCategory = strCategory;
			m_strDescription = strDescrption;
			m_strTooltip = strTooltip;
			m_nBitmapResId = nBitmapResId;
		}
		#endregion


		#region IDisposable Member
		/// <summary>
		/// Runs only when Dispose was not called; passing false leaves the bitmap unrecycled here.
		/// </summary>
		~ZenoTool()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Recycles only on an explicit Dispose, skipping a bitmap that was never created or is
			// already recycled.
			if (disposing && m_bmp != null && m_bmp.IsRecycled != true)
				m_bmp.Recycle();
		}
		#endregion



		public abstract ToolState State { get; }

		public Guid ID
		{
			get { return m_guid; }
		}

		public string Name
		{
			get { return m_strName; }
		}

		public string Category
		{
			get { return m_strCategory; }
		}

		public string Description
		{
			get { return m_strDescription; }
		}

		public string Tooltip
		{
			get { return m_strTooltip; }
		}

		public virtual Bitmap Bitmap
		{
			get
			{
				// Decoded from the resource id on first access and copied with CreateBitmap; later
				// reads return the cached bitmap.
				if (m_bmp == null)
					m_bmp = Bitmap.CreateBitmap(Android.Graphics.BitmapFactory.DecodeResource(Application.Context.Resources, m_nBitmapResId));
				return m_bmp;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public abstract void Init(IApplication app);

		public abstract void Execute();

		private Guid m_guid;
		protected Bitmap m_bmp;
		private string m_strName;
		private string m_strCategory;
		protected string m_strDescription;
		protected string m_strTooltip;
		private int m_nBitmapResId;
	}
}
