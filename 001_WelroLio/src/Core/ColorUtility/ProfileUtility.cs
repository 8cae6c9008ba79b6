/*
 * Builds colour-profile handles and chained profile transforms, and picks a usable profile for
 * each display. Each handle is made from a path plus that file's modification date. The bundled
 * Lab resource profile is made on first use and shared by every Lab transform. Those transforms
 * put it before, after or around a caller's profile, with absolute colorimetric intent. Display
 * lookup tries the display's own profile, then the default display profile, then the bundled RGB
 * profile, and warns the user once when it falls back. Each distinct load message is logged once,
 * and gamut checks and profile validation are built on these handles.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;
using WelroLio.Core.Config;
using WelroLio.UI.Core;
using WelroLio.Core.Models;
using System.Windows;
using WelroLio.Properties;

namespace WelroLio.Core.ColorUtility
{
    [InjectedSingleton]
    public class ProfileUtility : IProfileUtility
    {
        private readonly IProfilePathUtility _profilePathUtility;
        private readonly WelroLio.Core.Interop.IPrismWrapper _prismWrapper;
        private readonly ILogger _logger;
        private readonly IFileUtility _fileUtility;
        private readonly IDialogShower _dialogShower;
        private readonly IDisplayListModel _displayListModel;
        private readonly WelroLio.UI.Core.IDispatcherWrapper _dispatcher;
        /// <summary>
        /// Null until LabProfileHandle first runs; after that the same handle is kept for the life
        /// of this instance.
        /// </summary>
        private IXRProfileHandle _labProfileHandleWrapper;
        /// <summary>
        /// Holds every debug message already written, so LogDebugMessage writes each text once. The
        /// texts include the display index and the path, so each display/path pair is logged once.
        /// </summary>
        private readonly List<string> _loggedMessages = new List<string>();
        /// <summary>
        /// Set once the fallback warning dialog has been requested, so it appears at most once per
        /// instance, whichever display set it off.
        /// </summary>
        private bool _youHaveBeenWarned;
        /// <summary>
        /// Cache for SystemProfilePath; null until the first successful lookup.
        /// </summary>
        private string _systemProfilePath;

        public ProfileUtility(IProfilePathUtility profilePathUtility, WelroLio.Core.Interop.IPrismWrapper prismWrapper, ILogger logger, IFileUtility fileUtility, IDialogShower dialogShower, IDisplayListModel displayListModel, WelroLio.UI.Core.IDispatcherWrapper dispatcher)
        {
            _profilePathUtility = profilePathUtility;
            _prismWrapper = prismWrapper;
            _logger = logger;
            _fileUtility = fileUtility;
            _dialogShower = dialogShower;
            _displayListModel = displayListModel;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Only null is rejected here; an empty path goes on to the file utility and the handle
        /// constructor. A handle whose construction recorded an exception is logged and still
        /// returned, so callers must check ObjectCreationException themselves, as CheckProfilePath
        /// does.
        /// </summary>
        public IXRProfileHandle CreateProfileHandle(string profilePath)
        {
            if (profilePath == null)
            {
                throw new ArgumentException("Profile path has to be specified.", "profilePath");
            }
            DateTime profileLastModDate = _fileUtility.GetFileModifiedDate(profilePath);
            var profileHandle = new XRProfileHandle(profilePath, profileLastModDate);
            if (profileHandle.ObjectCreationException != null)
            {
                _logger.ErrorFormat("Error detected creating profile from [{0}]:{1}{2}", profilePath, Environment.NewLine, profileHandle.ObjectCreationException);
            }
            return profileHandle;
        }

        /// <summary>
        /// Resolves the bundled profile of the given kind to a path and builds it through
        /// CreateProfileHandle, so the same null check and error logging apply.
        /// </summary>
        public IXRProfileHandle CreateResourceProfileHandle(ResourceProfileTypes resourceProfileType)
        {
            string profilePath = _profilePathUtility.GetResourceProfilePath(resourceProfileType);
            return CreateProfileHandle(profilePath);
        }

        /// <summary>
        /// Pairs a candidate profile path with the debug text logged just before trying it.
        /// </summary>
        private class ProfileLoadInfo
        {
            public string ProfilePath { get; set; }
            public string LogDebugMessage { get; set; }

            public override string ToString()
            {
                return ProfilePath;
            }
        }

        private IXRProfileHandle LabProfileHandle
        {
            get
            {
                return _labProfileHandleWrapper ?? (_labProfileHandleWrapper = CreateResourceProfileHandle(ResourceProfileTypes.Lab));
            }
        }

        /// <summary>
        /// Chain is Lab resource then the caller's profile, turning Lab input into the profile's
        /// colour space. All four transform builders use absolute colorimetric intent and differ
        /// only in chain order.
        /// </summary>
        public IXRTransform CreateFromLabTransform(IXRProfileHandle profileHandle)
        {
            var profileHandles = new[] { LabProfileHandle, profileHandle };
            var transform = new XRTransform(profileHandles, RenderingIntents.AbsoluteColorimetric);
            return transform;
        }

        /// <summary>
        /// The output channel count follows the profile: a CMYK profile gives 4 values and any
        /// other colour space gives 3. The transformer is disposed when the call returns, so
        /// nothing is kept between calls.
        /// </summary>
        public double[] TransformLabToProfileColorSpace(double labL, double labA, double labB, string profilePath)
        {
            using (var transformer = new ProfileLabTransformer(this) { ProfilePath = profilePath })
            {
                var numOutputChannels = transformer.ProfileHandleWrapper.ColorSpace == XRColorSpace.Cmyk ? 4 : 3;
                return transformer.TransformFromLab(labL, labA, labB, numOutputChannels);
            }
        }

        /// <summary>
        /// Chain is the caller's profile then Lab, the reverse of CreateFromLabTransform.
        /// </summary>
        public IXRTransform CreateToLabTransform(IXRProfileHandle profileHandle)
        {
            var profileHandles = new[] { profileHandle, LabProfileHandle };
            var transform = new XRTransform(profileHandles, RenderingIntents.AbsoluteColorimetric);
            return transform;
        }

        /// <summary>
        /// Lab to profile to Lab: the output shows how a Lab colour comes back after passing
        /// through the profile.
        /// </summary>
        public IXRTransform CreateLabRoundtripTransform(IXRProfileHandle profileHandle)
        {
            var profileHandles = new[] { LabProfileHandle, profileHandle, LabProfileHandle };
            var transform = new XRTransform(profileHandles, RenderingIntents.AbsoluteColorimetric);
            return transform;
        }

        /// <summary>
        /// Profile to Lab to profile, for values already in the profile's own colour space.
        /// </summary>
        public IXRTransform CreateRoundtripViaLabTransform(IXRProfileHandle profileHandle)
        {
            var profileHandles = new[] { profileHandle, LabProfileHandle, profileHandle };
            var transform = new XRTransform(profileHandles, RenderingIntents.AbsoluteColorimetric);
            return transform;
        }

        /// <summary>
        /// The format gets the display index as {0} and the path as {1}. A null or empty path is
        /// logged as an error and not added, so every later candidate moves up one place in the
        /// list.
        /// </summary>
        private void AddLoadInfo(List<ProfileLoadInfo> loadInfos, string profilePath, string logDebugMessageFormat, int displayIndex)
        {
            var logDebugMessage = string.Format(logDebugMessageFormat, displayIndex, profilePath);
            if (string.IsNullOrEmpty(profilePath))
            {
                _logger.ErrorFormat("No profile path found for operation: {0}", logDebugMessage);
            }
            else
            {
                loadInfos.Add(new ProfileLoadInfo
                    {
                        ProfilePath = profilePath,
                        LogDebugMessage = logDebugMessage
                    });
            }
        }

        /// <summary>
        /// Candidates are collected in priority order: the display's own profile, the default
        /// display profile, then the bundled RGB resource. The first handle made without throwing
        /// is returned. A negative index throws before any lookup. If every candidate throws, or
        /// none had a path, ApplicationException is thrown.
        /// </summary>
        public IXRProfileHandle GetProfileHandleForDisplay(int displayIndex)
        {
            if (displayIndex < 0)
            {
                throw new ApplicationException("Invalid display index " + displayIndex);
            }
            var loadInfos = new List<ProfileLoadInfo>();
            AddLoadInfo(loadInfos, _prismWrapper.GetDisplayProfileGetPathByDisplayIndex(displayIndex), "Creating display profile for display #{0} from [{1}]", displayIndex);
            AddLoadInfo(loadInfos, _prismWrapper.GetDefaultDisplayProfilePath(), "Creating default display profile for display #{0} from [{1}]", displayIndex);
            AddLoadInfo(loadInfos, _profilePathUtility.GetResourceProfilePath(ResourceProfileTypes.Rgb), "Creating generic RGB profile for display #{0} from [{1}]\r\n\tWARNING: Will not result in accurate on-screen color!", displayIndex);

            for (int i = 0; i < loadInfos.Count; i++)
            {
                // Reaching index 1 means the first collected candidate threw. That entry is the
                // default profile when the display's own path was found, or else the bundled RGB
                // profile. The dialog goes through the dispatcher wrapper and is requested only
                // the first time, across all displays.
                if (i == 1 && !_youHaveBeenWarned)
                {
                    string displayName = _displayListModel.GetDisplayName(displayIndex, "{0}");
                    string warning = String.Format(Resources.ProfileUtility_GamutWarningWarning, displayName);
                    _dispatcher.BeginRunOnMainThread(() => _dialogShower.ShowMessageDialog(Resources.Warning, warning, MessageBoxImage.Warning));
                    _youHaveBeenWarned = true;
                }
                ProfileLoadInfo loadInfo = loadInfos[i];
                LogDebugMessage(loadInfo);
                // Only InteropObjectCreationException moves on to the next candidate. A handle
                // returned with ObjectCreationException set ends the loop, and any other exception
                // leaves the method.
                try
                {
                    var displayProfileHandle = CreateProfileHandle(loadInfo.ProfilePath);
                    return displayProfileHandle;
                }
                catch (InteropObjectCreationException ex)
                {
                    _logger.ErrorFormat("Unable to get a reference to profile for display #{0}:{1}{2}", displayIndex, Environment.NewLine, ex);
                }
            }

            throw new ApplicationException(String.Format("Unable to initialize any profiles for display #{0}", displayIndex));
        }

        private void LogDebugMessage(ProfileLoadInfo loadInfo)
        {
            if (_loggedMessages.Contains(loadInfo.LogDebugMessage))
            {
                return;
            }
            _loggedMessages.Add(loadInfo.LogDebugMessage);
            _logger.Debug(loadInfo.LogDebugMessage);
        }

        /// <summary>
        /// Fetched from the engine on first read and cached. A null result is not cached, so the
        /// next read asks again.
        /// </summary>
        public string SystemProfilePath
        {
            get { return _systemProfilePath ?? (_systemProfilePath = _prismWrapper.GetSystemProfilePath()); }
        }

        /// <summary>
        /// Round-trips the Lab colour through the display's profile and measures how far it moved.
        /// The colour is out of gamut only when deltaE is strictly greater than the threshold: with
        /// a threshold of 2.0, a deltaE of exactly 2.0 counts as in gamut.
        /// </summary>
        public bool IsLabValueOutOfDisplayGamut(int displayIndex, ColorObjects.DeltaETolerance deltaETolerance, double labL, double labA, double labB)
        {
            // Taken from the container on use: both are built on this utility.
            var roundtripLab = InjectionContainerHolder.GetInstance<IDisplayColorValueTransformer>().RoundtripLab(displayIndex, labL, labA, labB);
            var deltaE = InjectionContainerHolder.GetInstance<IDeltaEUtility>().GetLabDeltaE(labL, labA, labB, roundtripLab[0], roundtripLab[1], roundtripLab[2], deltaETolerance);
            return deltaE > deltaETolerance.DisplayGamutThreshold;
        }

        /// <summary>
        /// Same resource path that LabProfileHandle is built from, returned without making a
        /// handle.
        /// </summary>
        public string GetLabProfilePath()
        {
            return _profilePathUtility.GetResourceProfilePath(ResourceProfileTypes.Lab);
        }

        /// <summary>
        /// Both outputs start false and stay false on failure. A profile is valid when its handle
        /// was made with no recorded exception, and CMYK is reported only for a valid profile. The
        /// handle is disposed before returning. A null path throws ArgumentException from
        /// CreateProfileHandle, which this catch does not handle.
        /// </summary>
        public void CheckProfilePath(string profilePath, out bool isValidProfile, out bool isCmykProfile)
        {
            isValidProfile = isCmykProfile = false;
            try
            {
                using (var profileHandle = CreateProfileHandle(profilePath))
                {
                    isValidProfile = profileHandle.ObjectCreationException == null;
                    isCmykProfile = isValidProfile && profileHandle.ColorSpace == XRColorSpace.Cmyk;
                }
            }
            catch (InteropObjectCreationException ex)
            {
                // A file the engine cannot open as a profile is not a valid profile.
                _logger.ErrorFormat("Cannot open [{0}] as a profile:{1}{2}", profilePath, Environment.NewLine, ex);
            }
        }
    }
}
