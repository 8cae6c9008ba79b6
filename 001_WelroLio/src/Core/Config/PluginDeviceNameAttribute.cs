using System;

namespace WelroLio.Core.Config
{
    /// <summary>
    /// Name of the device for which a given plugin is to be loaded. Use only 1 such attribute per assembly; undefined behavior otherwise.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PluginDeviceNameAttribute : Attribute
    {
        ///<summary>
        /// Constructor.
        ///</summary>
        ///<param name="deviceName">The device name to use.</param>
        public PluginDeviceNameAttribute(string deviceName)
        {
            // Compared case-sensitively against the device wrapper's Name when plugins are chosen,
            // so it must match that name exactly.
            DeviceName = deviceName;
        }

        /// <summary>
        /// The device name to use.
        /// </summary>
        public string DeviceName { get; private set; }

        /// <summary>
        /// String representation of this attribute.
        /// </summary>
        ///<returns>The device name.</returns>
        public override string ToString()
        {
            return DeviceName;
        }
    }
}
