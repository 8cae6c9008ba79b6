/*
 * Lets a second launch hand its request to an instance already running, over a named pipe whose
 * name comes from the protocol handler. The running instance calls StartListeningForNotifications
 * once. That creates the pipe server, arms an asynchronous wait and handles its own startup
 * arguments. A later launch calls NotifyOtherInstance, which sends the LaunchActions name as ASCII
 * text; the server parses it back and passes it to the handler, then waits for the next client.
 */
using System;
using System.IO.Pipes;
using System.Text;
using System.Windows;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config
{
   [InjectedSingleton]
   public class AppProtocolListener : IAppProtocolListener
   {
      /// <summary>
      /// Allows up to two server streams with the same pipe name.
      /// </summary>
      private const int MaxNumberOfServerInstances = 2;

      private readonly IAppProtocolHandler _appProtocolHandler;
      private readonly ILogger _logger;

      private NamedPipeServerStream _pipeServerStream;
      public AppProtocolListener(IAppProtocolHandler appProtocolHandler, ILogger logger)
      {
         _appProtocolHandler = appProtocolHandler;
         _logger = logger;
      }

      public void NotifyOtherInstance(StartupEventArgs appArgs)
      {
         var action = ParseStartupArgs(appArgs);
         if (action == LaunchActions.None)
         {
            return;
         }
         using (var pipeClientStream = new NamedPipeClientStream(_appProtocolHandler.PipeName))
         {
            try
            {
               // Connect without a timeout waits until a server is available. Connection and write
               // errors are logged, not thrown.
               pipeClientStream.Connect();
               // The action is sent as its enum name, e.g. "CheckForDownloads", which Enum.Parse
               // on the server turns back into the value.
               var message = Encoding.ASCII.GetBytes(action.ToString());
               pipeClientStream.Write(message, 0, message.Length);
            }
            catch (Exception ex)
            {
               _logger.ErrorFormat("Error connecting to pipe [{0}]:{1}{2}", _appProtocolHandler.PipeName, Environment.NewLine, ex);
            }
         }
      }

      public void StartListeningForNotifications(StartupEventArgs appArgs)
      {
         try
         {
            // If the server cannot be created, the error is logged and the method returns. Neither
            // incoming notifications nor this launch's own arguments are handled then.
            _pipeServerStream = new NamedPipeServerStream(_appProtocolHandler.PipeName, PipeDirection.InOut, MaxNumberOfServerInstances, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
         }
         catch (Exception ex)
         {
            _logger.ErrorFormat("Unable to start listening for notifications, perhaps b/c user is not authorized:{0}{1}", Environment.NewLine, ex);
            return;
         }
         SetUpPipe();
         CheckForProtocolActionRequest(appArgs);
      }

      private void SetUpPipe()
      {
         // Each connection is served once, and the finally block always arms a new wait, so the
         // server keeps listening even after a read or parse error.
         _pipeServerStream.BeginWaitForConnection(asyncResult =>
         {
            try
            {
               _pipeServerStream.EndWaitForConnection(asyncResult);
               if (!_pipeServerStream.IsConnected)
               {
                  return;
               }
               // One Read into 100 bytes is enough for an enum name. The disconnect comes before
               // handling so the stream is free for the re-armed wait.
               var buffer = new byte[100];
               var length = _pipeServerStream.Read(buffer, 0, buffer.Length);
               _pipeServerStream.Disconnect();
               var text = Encoding.ASCII.GetString(buffer, 0, length);
               // Unknown text makes Enum.Parse throw; the catch logs it and the finally block
               // still re-arms.
               var action = (LaunchActions)Enum.Parse(typeof(LaunchActions), text);
               _appProtocolHandler.HandleExistingInstanceNotified(action);
            }
            catch (Exception ex)
            {
               _logger.ErrorFormat("Error reading from pipe:{0}{1}", Environment.NewLine, ex);
            }
            finally
            {
               SetUpPipe();
            }
         }, null);
      }

      private void CheckForProtocolActionRequest(StartupEventArgs appArgs)
      {
         var action = ParseStartupArgs(appArgs);
         if (action != LaunchActions.None)
         {
            _appProtocolHandler.HandleNewInstanceStarted(action);
         }
      }

      /// <summary>
      /// Any argument starting with the protocol name selects CheckForDownloads. Otherwise,
      /// including when there are no arguments, the result is ShowMainWindow.
      /// </summary>
      private LaunchActions ParseStartupArgs(StartupEventArgs appArgs)
      {
         foreach (var arg in appArgs.Args)
         {
            if (arg.StartsWith(_appProtocolHandler.ProtocolName))
            {
               return LaunchActions.CheckForDownloads;
            }
         }
         return LaunchActions.ShowMainWindow;
      }
   }
}
