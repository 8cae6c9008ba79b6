/*
 * Declares read-only identity fields of a display on top of IXRBase.
 */
using System;

namespace WelroLio.Core.Interop
{
    public interface IXRDisplayInfo : IXRBase
    {
        Int32 DisplayId { get; }
        String DisplayName { get; }
        String DisplayFriendlyName { get; }
        bool IsPrimary { get; }
    }
}
