// Stand-in for the Android platform (Mono.Android): Android.Animation, Android.Opengl, Android.Webkit,
// Android.Media, Android.Support.V4 and Javax.Microedition.Khronos. Animations end at once; the GL
// surface and the web view show nothing (the web view keeps the URL or data it was given).
using System;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Animation
{
	public interface ITypeEvaluator : IJavaObject
	{
		Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue);
	}

	public abstract class Animator : Java.Lang.Object
	{
		public event EventHandler AnimationStart;
		public event EventHandler AnimationEnd;
		public event EventHandler AnimationCancel;

		protected void RaiseStart() { AnimationStart?.Invoke(this, EventArgs.Empty); }
		protected void RaiseEnd() { AnimationEnd?.Invoke(this, EventArgs.Empty); }
		/// <summary>
		/// Raises AnimationCancel on every call, even before Start or after the end; Android does
		/// nothing for an animator that is not running.
		/// </summary>
		public virtual void Cancel() { AnimationCancel?.Invoke(this, EventArgs.Empty); }
	}

	/// <summary>An animation that jumps to its end value when started.</summary>
	public class ValueAnimator : Animator
	{
		protected object[] values;
		protected ITypeEvaluator evaluator;

		public long Duration { get; private set; } = 300;
		public Java.Lang.Object AnimatedValue { get; protected set; }

		public event EventHandler<AnimatorUpdateEventArgs> Update;

		public virtual ValueAnimator SetDuration(long duration) { Duration = duration; return this; }

		public virtual void Start()
		{
			RaiseStart();
			// Everything happens inside Start: start, one Update at the end value and end, with no
			// frames between; an evaluator is asked once, at fraction 1 with the first and last
			// values.
			if (values != null && values.Length > 0)
			{
				object end = values[values.Length - 1];
				object value = evaluator != null ? evaluator.Evaluate(1f, values[0] as Java.Lang.Object, end as Java.Lang.Object) : end;
				Apply(value);
				AnimatedValue = value as Java.Lang.Object;
			}
			Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
			RaiseEnd();
		}

		internal virtual void Apply(object value) { }

		public class AnimatorUpdateEventArgs : EventArgs
		{
			public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
			public ValueAnimator Animation { get; }
		}
	}

	public sealed class ObjectAnimator : ValueAnimator
	{
		object target;
		string propertyName;

		public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
		{
			return new ObjectAnimator { target = target, propertyName = propertyName, values = Array.ConvertAll(values, v => (object)v) };
		}

		public static ObjectAnimator OfObject(Java.Lang.Object target, string propertyName, ITypeEvaluator evaluator, params Java.Lang.Object[] values)
		{
			var animator = new ObjectAnimator { target = target, propertyName = propertyName, evaluator = evaluator, values = values };
			if (values.Length == 1)
				animator.values = new object[] { animator.Current(), values[0] };
			return animator;
		}

		PropertyInfo Property { get { return target?.GetType().GetProperty(char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1)); } }

		object Current() { return Property?.GetValue(target); }

		public override ValueAnimator SetDuration(long duration) { base.SetDuration(duration); return this; }

		internal override void Apply(object value)
		{
			var p = Property;
			// Skipped silently unless the target has a writable C# property named with the first
			// letter raised and of the value's type, so a boxed float never sets a double
			// property.
			if (p != null && p.CanWrite && (value == null || p.PropertyType.IsInstanceOfType(value)))
				p.SetValue(target, value);
		}
	}
}

namespace Android.Opengl
{
	public enum Rendermode { WhenDirty = 0, Continuously = 1 }

	/// <summary>A GL surface. Once its window shows, the surface is created and a GL thread calls the
	/// renderer (surface created, changed, and a frame for each render request); the frames draw
	/// nothing here.</summary>
	public class GLSurfaceView : SurfaceView
	{
		readonly object gate = new object();
		readonly System.Collections.Generic.Queue<Action> events = new System.Collections.Generic.Queue<Action>();
		System.Threading.Thread glThread;
		bool exit, paused, created, sizeChanged, dirty;

		public GLSurfaceView(Context context) : base(context) { }
		public GLSurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected GLSurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public IRenderer Renderer { get; private set; }
		public Rendermode RenderMode { get; set; }
		public bool PreserveEGLContextOnPause { get; set; }

		public void SetRenderer(IRenderer renderer) { Renderer = renderer; }
		/// <summary>
		/// The EGL settings are ignored.
		/// </summary>
		public void SetEGLContextClientVersion(int version) { }
		public void SetEGLConfigChooser(int redSize, int greenSize, int blueSize, int alphaSize, int depthSize, int stencilSize) { }

		public void RequestRender() { Signal(() => dirty = true); }
		public void QueueEvent(Action r) { Signal(() => events.Enqueue(r)); }
		public virtual void OnPause() { Signal(() => paused = true); }
		public virtual void OnResume() { Signal(() => { paused = false; dirty = true; }); }

		void Signal(Action change)
		{
			lock (gate)
			{
				change();
				System.Threading.Monitor.PulseAll(gate);
			}
		}

		internal override void OnSurfaceCreated() { SurfaceCreated(Holder); }
		internal override void OnSurfaceDestroyed() { SurfaceDestroyed(Holder); }

		public virtual void SurfaceCreated(ISurfaceHolder holder)
		{
			if (Renderer == null || glThread != null)
				return;
			exit = false; created = false; sizeChanged = true; dirty = true;
			glThread = new System.Threading.Thread(GLLoop) { IsBackground = true, Name = "GLThread" };
			glThread.Start();
		}

		public virtual void SurfaceDestroyed(ISurfaceHolder holder)
		{
			var thread = glThread;
			if (thread == null)
				return;
			Signal(() => exit = true);
			if (thread != System.Threading.Thread.CurrentThread)
				thread.Join(5000);
			glThread = null;
		}

		public virtual void SurfaceChanged(ISurfaceHolder holder, Format format, int w, int h) { Signal(() => sizeChanged = true); }

		void GLLoop()
		{
			try
			{
				while (true)
				{
					Action job = null;
					bool create = false, change = false, draw = false;
					lock (gate)
					{
						// RenderMode is ignored: frames come only from RequestRender, OnResume or
						// a size change, never continuously as in Android's Continuously mode.
						while (!exit && (paused || events.Count == 0 && created && !sizeChanged && !dirty))
							System.Threading.Monitor.Wait(gate);
						if (exit)
							return;
						if (events.Count > 0)
							job = events.Dequeue();
						else
						{
							create = !created; change = sizeChanged; draw = dirty;
							created = true; sizeChanged = false; dirty = false;
						}
					}
					if (job != null)
						job();
					if (create)
						Renderer.OnSurfaceCreated(null, null);
					if (change)
						Renderer.OnSurfaceChanged(null, Width, Height);
					if (draw)
						Renderer.OnDrawFrame(null);
				}
			}
			catch (Exception e)
			{
				Log.Error("GLThread", e.ToString());
			}
		}

		public interface IRenderer : IJavaObject
		{
			void OnDrawFrame(Javax.Microedition.Khronos.Opengles.IGL10 gl);
			void OnSurfaceChanged(Javax.Microedition.Khronos.Opengles.IGL10 gl, int width, int height);
			void OnSurfaceCreated(Javax.Microedition.Khronos.Opengles.IGL10 gl, Javax.Microedition.Khronos.Egl.EGLConfig config);
		}
	}
}

namespace Android.Graphics
{
	public enum Format { Unknown = 0, Translucent = -3, Transparent = -2, Opaque = -1, Rgba8888 = 1 }
}

namespace Android.Views
{
	/// <summary>A view with its own surface: made when the window shows, destroyed when it goes.</summary>
	public class SurfaceView : View
	{
		public SurfaceView(Context context) : base(context) { }
		public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
		/// <summary>
		/// Always null, so GLSurfaceView passes null holders; Android returns the view's
		/// SurfaceHolder.
		/// </summary>
		public ISurfaceHolder Holder { get { return null; } }

		internal virtual void OnSurfaceCreated() { }
		internal virtual void OnSurfaceDestroyed() { }

		bool hasSurface;

		/// <summary>The surface exists while the view is in a window that shows.</summary>
		internal void SetSurface(bool present)
		{
			if (present == hasSurface)
				return;
			hasSurface = present;
			if (present)
				OnSurfaceCreated();
			else
				OnSurfaceDestroyed();
		}

		internal override void DispatchAttach(int left, int top, int right, int bottom)
		{
			base.DispatchAttach(left, top, right, bottom);
			SetSurface(true);
		}

		internal override void DispatchDetach()
		{
			SetSurface(false);
			base.DispatchDetach();
		}
	}
}

namespace Javax.Microedition.Khronos.Egl
{
	public interface EGLConfig : IJavaObject { }
}

namespace Javax.Microedition.Khronos.Opengles
{
	public interface IGL10 : IJavaObject { }
}

namespace Android.Webkit
{
	public enum ClientError { Unknown = -1, HostLookup = -2, Unsupported = -3, Authentication = -4, ProxyAuthentication = -5, Connect = -6, Io = -7, Timeout = -8 }

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public bool SavePassword { get; set; }
		public bool BuiltInZoomControls { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl) { }
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual void OnProgressChanged(WebView view, int newProgress) { }
	}

	/// <summary>A web view with no browser engine: loading a URL only tells the client it started
	/// and finished (the page itself is not fetched); data it loads is kept as it was given.</summary>
	public class WebView : ViewGroup
	{
		WebViewClient client;

		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings();
		public string Url { get; private set; }
		public string Data { get; private set; }

		public void SetWebViewClient(WebViewClient client) { this.client = client; }
		public void SetWebChromeClient(WebChromeClient client) { }

		public void LoadUrl(string url)
		{
			if (client != null && client.ShouldOverrideUrlLoading(this, url))
				return;
			Url = url;
			Log.Info("WebView", "Load " + url);
			client?.OnPageStarted(this, url, null);
			client?.OnPageFinished(this, url);
		}

		public void LoadData(string data, string mimeType, string encoding) { Data = data; }

		/// <summary>
		/// Only OnPageFinished is called, without OnPageStarted, and Data keeps its old value;
		/// LoadData calls the client not at all.
		/// </summary>
		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Url = baseUrl;
			client?.OnPageFinished(this, baseUrl);
		}

		public void ClearCache(bool includeDiskFiles) { }
	}

	public class CookieManager : Java.Lang.Object
	{
		public static CookieManager Instance { get; } = new CookieManager();
		public void RemoveSessionCookie() { }
		public void RemoveAllCookie() { }
	}
}

namespace Android.Media
{
	public class MediaScannerConnection : Java.Lang.Object
	{
		/// <summary>No media index here: scanning tells the listener each path is done.</summary>
		public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
		{
			if (callback != null)
				foreach (var path in paths)
					callback.OnScanCompleted(path, null);
		}

		public interface IOnScanCompletedListener : IJavaObject
		{
			void OnScanCompleted(string path, Android.Net.Uri uri);
		}
	}
}

namespace Android.Support.V4.App
{
	public static class NavUtils
	{
		/// <summary>Goes up to the parent: the intent starts with ClearTop, the source finishes.</summary>
		public static void NavigateUpTo(Android.App.Activity sourceActivity, Intent upIntent)
		{
			upIntent.AddFlags(ActivityFlags.ClearTop);
			sourceActivity.StartActivity(upIntent);
			sourceActivity.Finish();
		}
	}
}

namespace Android.Support.V4.View
{
	public class GestureDetectorCompat : Java.Lang.Object
	{
		readonly GestureDetector detector;

		public GestureDetectorCompat(Context context, GestureDetector.IOnGestureListener listener) { detector = new GestureDetector(context, listener); }

		public bool OnTouchEvent(MotionEvent e) { return detector.OnTouchEvent(e); }
	}
}

namespace Android.Support.V4.Widget
{
	public class DrawerLayout : ViewGroup
	{
		public DrawerLayout(Context context) : base(context) { }
		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// One flag for every drawer: gravity and view are ignored and nothing animates.
		/// </summary>
		public bool IsOpen { get; private set; }

		public void OpenDrawer(int gravity) { IsOpen = true; }
		public void OpenDrawer(Android.Views.View drawerView) { IsOpen = true; }
		public void CloseDrawers() { IsOpen = false; }
		public void CloseDrawer(int gravity) { IsOpen = false; }
		public bool IsDrawerOpen(int drawerGravity) { return IsOpen; }
	}
}
