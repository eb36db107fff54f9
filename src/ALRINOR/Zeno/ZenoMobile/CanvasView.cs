/*
 * A custom Android view that hands its canvas to subscribers on every draw pass, so drawing can be
 * done by outside code; each constructor only chains to the base view and logs.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using log4net;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class CanvasView : View
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public event EventHandler<Canvas> OnDrawing;

		// called from the inflater:
		public CanvasView (System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base (javaReference, transfer) {
			log.Debug ("ctor");

		}

		// called from the code:
		public CanvasView (Context context)
			: base (context) {
			log.Debug ("ctor");

		}

		// called from the inflater & style-er:
		public CanvasView (Context context, IAttributeSet attrs)
			: base (context, attrs) {
			log.Debug ("ctor");

		}

		// called from the style-er:
		public CanvasView (Context context, IAttributeSet attrs, int defStyle)
			: base (context, attrs, defStyle) {
			log.Debug ("ctor");

		}

		/// <summary>
		/// Runs the base drawing first, then raises OnDrawing with this view as sender; with no
		/// subscriber nothing more is drawn. Any exception, from the base or from a handler, is
		/// logged and swallowed so a failing handler does not break the draw pass.
		/// </summary>
		protected override void OnDraw (Canvas canvas)
		{
			try {				
				base.OnDraw (canvas);

				if (OnDrawing != null) {
					OnDrawing (this, canvas);
				}
			}
			catch (Exception ex) {
				log.Error (ex);
			}
		}
	}
}
