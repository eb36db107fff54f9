/*
 * Runs an ITaskTracker on a background thread while a dialog mirrors its progress, and bounds it
 * with a 40-second timeout. Tracker events and the timer arrive on other threads; each writes the
 * shared m_state and m_strMsg fields, then marshals UI updates to the main thread. Timeout, cancel
 * and abort paths stop the tracker on a new thread unless m_state is already Finished. The OK
 * command reports OK only when m_state is Finished, and both buttons close the dialog through
 * OnClosed and Close.
 */
using log4net;
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;


namespace ALRINOR.Zeno.SurveyEngines
{
   internal class TaskTrackerViewModel : MvxViewModel, IDialogViewModel, IDialogEvents
   {
      private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);      
      /// <summary>
      /// Milliseconds; 40 * 1000 is 40000, the one-shot due time used when the task starts.
      /// </summary>
      private const int c_nTimeOut = 40 * 1000; // 40 seconds.


      //========================================================================
      // Private Variables
      //========================================================================
      private string m_strMsg = Strings.Starting;
      private string m_strTitle = Strings.RTKStatus;
      private bool m_bSuccess = false;
      private string m_strBtnText = Strings.Cancel;
      private bool m_bAutoClose = false;
      /// <summary>
      /// Decides the dialog result on OK and whether the abort paths must stop the tracker.
      /// </summary>
      private TaskState m_state = TaskState.Unknown;
      private bool m_bShowWarning = false;
      private bool m_bShowProgress = false;
      private ITaskTracker m_tasker = null;
      private MvxCommand m_cmdOkBtnClicked = null;
      private MvxCommand m_cmdCancelBtnClicked = null;
      /// <summary>
      /// Created disarmed in the constructor and armed in StartTask.
      /// </summary>
      private System.Threading.Timer m_timer = null;


      //========================================================================
      // Constructors
      //========================================================================
      public TaskTrackerViewModel(ITaskTracker tasker)
      {
         try
         {
            // Infinite due time and period mean the callback never fires until Change arms it.
            m_timer = new System.Threading.Timer(OnTimeOut, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

            m_tasker = tasker;
            // The cast assumes the tracker also raises ITaskTrackerEvents; otherwise the exception
            // is logged and no task thread starts.
            ITaskTrackerEvents evts = (ITaskTrackerEvents) m_tasker;
            // Raised on the tracker's thread, so only fields are written here and the UI update
            // goes through InvokeOnMainThread.
            evts.OnFinished += new TaskTrackerEvents.OnFinishedEventHandler((bool succeeded) =>
            {
               try
               {
                  m_state = TaskState.Finished;
                  m_strMsg = m_tasker.Message;
                  InvokeOnMainThread(OnFinished);
               }
               catch (Exception e)
               {                  
                  log.Error(e);
               }
               return;
            });

            evts.OnAborted += new TaskTrackerEvents.OnAbortedEventHandler(() =>
            {
               try
               {
                  m_state = TaskState.Aborted;
                  m_strMsg = m_tasker.Message;
                  InvokeOnMainThread(OnAbort);
               }
               catch (Exception e)
               {
                  log.Error(e);
               }
               return;
            });

            evts.OnStarted += new TaskTrackerEvents.OnStartedEventHandler(() =>
            {
               try
               {
                  m_state = TaskState.Started;
                  m_strMsg = m_tasker.Message;
                  InvokeOnMainThread(OnStatusChanged);
               }
               catch (Exception e)
               {
                  log.Error(e);
               }
               return;
            });

            // Progress marks the task Running and uses the event's message instead of
            // m_tasker.Message.
            evts.OnProgress += new TaskTrackerEvents.OnProgressEventHandler((double completed, string message) =>
            {
               try
               {
                  m_state = TaskState.Running;
                  m_strMsg = message;
                  InvokeOnMainThread(OnStatusChanged);
               }
               catch (Exception e)
               {                  
                  log.Error(e);
               }
               return;
            });

            IsProgressBarVisible = true;
            IsWarningVisible = false;
            // Set before the thread starts, so an early cancel or timeout sees a non-finished
            // state and stops the tracker.
            m_state = TaskState.Started;

            // Starting on a separate thread lets the constructor return without waiting for the
            // tracker's Start call.
            var thread = new Thread(StartTask);
            thread.Start();
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }

      private void StartTask()
      {
         try
         {
            // Armed just before Start, with an Infinite period, so the timeout fires at most once
            // for this run.
            m_timer.Change(c_nTimeOut, Timeout.Infinite);
            m_tasker.Start(null);
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }

      private void StopTask()
      {
         try
         {
            m_tasker.Stop(null);
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }      

      //========================================================================
      // Properties
      //========================================================================
      public bool IsProgressBarVisible
      {
         get { return m_bShowProgress;  }
         set 
         { 
            m_bShowProgress = value;
            RaisePropertyChanged(() => IsProgressBarVisible);
         }
      }

      public bool IsWarningVisible
      {
         get { return m_bShowWarning;  }
         set 
         { 
            m_bShowWarning = value;
            RaisePropertyChanged(() => IsWarningVisible);
         }
      }

      public bool AutoCloseOnFinish
      {
         get { return m_bAutoClose; }
         set { m_bAutoClose = value; }
      }

      public string OKButtonText
      { 
         get { return m_strBtnText; }
         set 
         { 
            m_strBtnText = value;
            RaisePropertyChanged(() => OKButtonText);            
         }
      }

      /// <summary>
      /// Runs on a thread-pool thread; the state becomes Aborted even if the task had finished, so
      /// a later OK reports Cancel.
      /// </summary>
      private void OnTimeOut(Object objStateInfo)
      {         
         try                 
         {
            if (m_state != TaskState.Finished)
            {
               var thread = new Thread(StopTask);
               thread.Start();
            }

            m_state = TaskState.Aborted;
            m_strMsg = string.Format(Strings.TaskTimedOut, m_tasker.Name);
            InvokeOnMainThread(OnAbort);
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }

      private void OnOkButtonClicked()
      {
         try
         {
            if (OnClosed != null)
            {
               // For example, a Running task gives Cancel, and OnAbort below stops it before
               // listeners are told.
               var result = m_state != TaskState.Finished ?
                  DialogViewResult.Cancel : DialogViewResult.OK;

               if (result != DialogViewResult.OK)
               {
                  OnAbort();
               }
               OnClosed(result);
            }

            // The timer is disarmed before its reference is dropped, so no timeout fires on the
            // closed dialog.
            m_timer.Change(Timeout.Infinite, Timeout.Infinite);
            m_timer = null;
            // Closes the dialog whether or not anyone subscribed to OnClosed.
            Close(this);
         }
         catch (Exception e)
         {            
            log.Error(e);
         }
      }

      /// <summary>
      /// The timeout is disarmed and OnAbort stops a task that has not finished. Setting kAbort before
      /// closing means the dialog no longer counts as finished once it is dismissed.
      /// </summary>
      private void OnCancelButtonClicked()
      {
         try
         {
            m_timer.Change(Timeout.Infinite, Timeout.Infinite);
            // OnAbort runs before m_state is overwritten, so its Finished check still sees the
            // real state and a finished task is not stopped again.
            OnAbort();
            m_state = TaskState.Aborted;
            if (OnClosed != null)
            {
               OnClosed(DialogViewResult.Cancel);
            }

            Close(this);
         }
         catch (Exception e)
         {            
            log.Error(e);
         }
      }

      private void OnStatusChanged()
      {
         // Goes through the setter so the text written on a background thread raises
         // PropertyChanged on the main thread.
         Message = m_strMsg;
      }

      private void OnAbort()
      {
         try
         {
            // incase this event is not from the engine/tracker
            if (m_state != TaskState.Finished)
            {
               var thread = new Thread(StopTask);
               thread.Start();
            }

            // Switches the dialog into its warning state with a single OK button showing the
            // failure or timeout message.
            IsProgressBarVisible = false;
            IsWarningVisible = true;
            OKButtonText = Strings.Ok;

            Message = m_strMsg;
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }

      private void OnFinished()
      {
         try
         {
            // Disarming here keeps a late timeout from turning a finished task into an abort.
            m_timer.Change(Timeout.Infinite, Timeout.Infinite);
            OKButtonText = Strings.Ok;
            IsProgressBarVisible = false;
            if (m_bAutoClose)
            {
               // Reuses the OK path; with m_state already Finished this reports OK and closes the
               // dialog.
               OnOkButtonClicked();
            }
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }
      public string Title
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

      public string Message
      {
         get 
         { 
            return m_strMsg; 
         }
         set
         { 
            m_strMsg = value;
            RaisePropertyChanged(() => Message);
         }
      }



      /// <summary>
      /// Bound to the OK button and created lazily on first access.
      /// </summary>
      public ICommand Apply
      {
         get 
         {
            m_cmdOkBtnClicked = m_cmdOkBtnClicked ?? new MvxCommand(OnOkButtonClicked);
            return m_cmdOkBtnClicked; 
         }
      }

      /// <summary>
      /// Bound to the Cancel button; the command is created once and reused.
      /// </summary>
      public ICommand Cancel
      {
         get 
         {
            m_cmdCancelBtnClicked = m_cmdCancelBtnClicked ?? new MvxCommand(OnCancelButtonClicked);
            return m_cmdCancelBtnClicked; 
         }
      }      

      // IDialogEvents Implementation.
      public event DialogEvents.OnClosedEventHandler OnClosed;
   }
}
