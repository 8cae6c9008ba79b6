/*
 * Callback-based model over the web service, keyed by device id. It tracks the current session id,
 * opens and closes sessions, lists available files and checks registration. Each finish callback
 * receives a bool first; file listing adds the FileInfo array, and registration adds a nullable
 * bool.
 */
using System;

namespace WelroLio.Capsure.Core.WebService
{
    /// <summary>
    /// Names the kind of request being handled; NotSet is first, so it is the default value.
    /// </summary>
    public enum SyncWebServiceModelRequestTypes
    {
        NotSet,
        OpenSession,
        CloseSession,
        GetAvailableFiles,
        CheckIsDeviceRegistered
    }

    public interface ISyncWebServiceModel
    {
        string SessionId { get; }
        bool IsSessionOpenForDeviceId( string deviceId );
        void BeginOpenSession( string deviceId, string deviceSecurityKey, Action<bool> finishAction );
        /// <summary>
        /// The parameterless overload closes the session without a finish callback.
        /// </summary>
        void BeginCloseCurrentSession();
        void BeginCloseCurrentSession( Action<bool> finishAction );
        void BeginGetAvailableFiles( string deviceId, Action<bool, SyncWebService.FileInfo[]> finishAction );
        void BeginCheckIsDeviceRegistered( string deviceId, Action<bool, bool?> finishAction );
    }
}
