/*
 * Sets up the MvvmCross services that the app's view models resolve. It then checks how a
 * ProgressCancellationToken combines its children: the parent's progress is their average, a
 * restarted child turns the total into -1, a report made directly on the parent is refused, and
 * cancelling reaches the children but does not reach the parent.
 */
using System;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Messenger;
using Xunit;
using NotificationManager = ALRINOR.Zeno.Framework.NotificationManager;

namespace ZenoMobile.Tests
{
	public class FrameworkTests
	{
		/// <summary>
		/// Runs once per test class, before its first test.
		/// </summary>
		static FrameworkTests()
		{
			RegisterMvx();
		}

		/// <summary>What the app's setup registers and the view models resolve.</summary>
		internal static void RegisterMvx()
		{
			// Callers on different threads may register at once, so the checks and registrations
			// are done under one lock. A service is registered only when it cannot be resolved
			// yet, so instances the app already registered are kept.
			lock (typeof(Mvx))
			{
				// The new dispatcher is not stored: the check relies on its construction filling
				// the dispatcher singleton.
				if (MvxSingleton<IMvxMainThreadDispatcher>.Instance == null)
					new MvxAndroidViewDispatcher(new MvxAndroidViewPresenterEx());
				if (!Mvx.CanResolve<IMvxViewModelLoader>())
					Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
				if (!Mvx.CanResolve<IMvxMessenger>())
					Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
				if (!Mvx.CanResolve<INotificationManager>())
					Mvx.RegisterSingleton<INotificationManager>(NotificationManager.GetInstance());
				if (!Mvx.CanResolve<MvvmCross.Core.Views.IMvxViewsContainer>())
					Mvx.RegisterSingleton<MvvmCross.Core.Views.IMvxViewsContainer>(new MvvmCross.Core.Views.MvxViewsContainer());
			}
		}

		// ---- progress of long jobs

		[Fact]
		public void ProgressIsTheAverageOfItsChildrenAndCancelReachesThem()
		{
			var parent = new ProgressCancellationToken();
			var export = new ProgressCancellationToken();
			var zip = new ProgressCancellationToken();
			parent.Add(export);
			parent.Add(zip);
			export.Title = "Export";
			export.Report(20);
			zip.Report(60);
			// (20 + 60) / 2 = 40.
			Assert.Equal(40f, parent.Progress);
			// a child back at zero makes the whole report -1, and direct reports are refused
			export.Description = "restarted";
			export.Report(0);
			Assert.Equal(-1f, parent.Progress);
			Assert.Equal("restarted", parent.Description);
			Assert.Throws<NotSupportedException>(() => parent.Report(50));

			// Cancelling the parent must reach zip, which was added to it.
			parent.Cancel();
			Assert.True(zip.IsCancellationRequested);
			Assert.Throws<TransactionCanceledException>(() => zip.ThrowIfCancellationRequested());
			// canceling a child does not cancel its parent
			var other = new ProgressCancellationToken();
			var child = new ProgressCancellationToken();
			other.Add(child);
			child.Cancel();
			other.ThrowIfCancellationRequested();
		}
	}
}
