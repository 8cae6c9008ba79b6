/*
 * Declares change-notifying, disposable state for the active measuring device: whether one is
 * present, selected and supports activation, its measurement modes and settable current mode, and
 * whether measuring is possible now.
 */
using WelroLio.Core.Device;
using System.Collections.Generic;
using System.ComponentModel;

namespace WelroLio.Core.StateTrackers
{
	/// <summary>
	/// NotReady is the default value; the Ready members split full availability from an unfocused
	/// app and a read-only color list.
	/// </summary>
	public enum MeasurementAvailableStatuses
	{
		NotReady,
		ReadyAndAvailable,
		ReadyButAppNotInFocus,
		ReadyButColorListIsReadOnly,
	}

    public interface IDeviceStateTracker : INotifyPropertyChanged, System.IDisposable
    {
	    bool ListenForDeviceCenterEvents { get; set; }

        IDevice ActiveDevice { get; }
        bool HasActiveDevice { get; }
        bool ActiveDeviceSupportsActivation { get; }
        bool IsDeviceCurrentlySelected { get;}
        MeasurementAvailableStatuses ReadyToMeasureStatus { get; }

	    bool CanSetMeasurementMode { get; }
	    bool CanChangeMeasurementMode { get; }
	    List<DeviceModeSelection> MeasurementModes { get; }
	    DeviceModeSelection CurrentMeasurementMode { get; set; }

	    void ClearMeasurements();
    }
}
