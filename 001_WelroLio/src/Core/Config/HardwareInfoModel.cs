namespace WelroLio.Core.Config
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// This is the container for hardware info of the application. 
    /// Please do not save this to disk as it isn't really a user preference.
    /// It needs to be refreshed every app load/startup.
    /// </summary>
    [InjectedSingleton]
    public class HardwareInfoModel : IHardwareInfoModel
    {
        // Anonymous machine identifier.
        private readonly string _machineId;
        
        #region MachineIDThirdParty.dll Signatures

        [DllImport("Machinist.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static IntPtr CreateMachineSnapshot();

        [DllImport("Machinist.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static uint GetMachineIdentifier(IntPtr machine, [In, Out] IntPtr buffer, out IntPtr outSize);

        [DllImport("Machinist.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static IntPtr DestroyMachineSnapshot(IntPtr machine);

        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public HardwareInfoModel()
        {
            _machineId = null;

            // create machine snapshot.
            IntPtr buffer;
            IntPtr outSize;

            // The snapshot must be released on every path once created, hence the finally below.
            IntPtr machine = CreateMachineSnapshot();
            if (machine == IntPtr.Zero)
            {
                throw new ApplicationException("Machine Id failure 3");
            }

            try
            {
                // first: get required outSize for Machine id buffer
                buffer = IntPtr.Zero;
                // First call passes a null buffer only to learn the needed size.
                uint result = GetMachineIdentifier( machine, buffer, out outSize);
                if (result == 0)
                {
                    throw new ApplicationException("Machine Id failure 1");
                }

                uint size = (uint)outSize;
                // One extra byte leaves room for a terminating zero; any trailing zeros are
                // trimmed after decoding.
                var bytes = new byte[size + 1];
                
                // second: get Machine id from static DLL method.
                buffer = Marshal.UnsafeAddrOfPinnedArrayElement(bytes, 0);
                result = GetMachineIdentifier( machine, buffer, out outSize);
                if (result == 0)
                {
                    throw new ApplicationException("Machine Id failure 2");
                }

                string identifier = Encoding.UTF8.GetString(bytes);
                // Zero bytes left over from the spare byte would otherwise end up in the id.
                _machineId = identifier.Trim('\0');
            }
            finally
            {
                // Finally free machine snapshot...
                DestroyMachineSnapshot(machine);    
            }
            
        }

        /// <summary>
        /// Returns a unique identifer for hardware.
        /// </summary>
        /// <remarks>Not guaranteed unique between different WelroLio instances.</remarks>
        /// <returns>Unique hardware id.</returns>
        public string GetHardwareId()
        {
            // Computed once at construction; a native failure throws from the constructor, so no
            // instance exists without an id.
            return _machineId;
        }
    }
}
