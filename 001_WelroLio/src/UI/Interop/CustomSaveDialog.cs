/*
 * Shows a Save dialog through a native library. Callers set the default title, name, folder and
 * labels, register file types with AppendFilter, then call ShowDialog. ShowDialog packs the
 * settings and filters into sequential structs, pins the filter strings, the filter array and a
 * result buffer, and passes the owner's window handle. On success it reads the chosen path and
 * filter name into ResultPath and ResultFilter. While the dialog is open, the native side can call
 * Handler through a function pointer, which raises ExtraButtonClicked with the selected filter's
 * name, its extensions and the caller's userData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Interop
{
  /// <summary>
  /// Implementation of ICustomSaveView that uses the custom DLL to show the Save dialog.
  /// </summary>
  public class CustomSaveDialog : ICustomSaveView
  {
    // Data structures and function prototypes derived from the ICustomSaveView interface.
    // (see ICustomSaveView in WelroLioInterface).
    // It is assumed that these definitions never change, so they do not need to be generated.

    #region DLL Wrapper

    // Data types
    private struct SaveDialogFilter
    {
      public string FilterName;
      public string Extensions;
      public string DefaultExtension;
    }

    /// <summary>
    /// Native-side view of one filter: each field holds the address of a pinned managed string, so
    /// it is only valid while ShowDialog holds the handles.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct SaveDialogFilterInterop
    {
      public IntPtr FilterName;
      public IntPtr Extensions;
      public IntPtr DefaultExtension;
    }

    private delegate void SaveDialogExtraButtonCallback(
      ref SaveDialogParameters inParameters, int inCurrentlySelectedFilter);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct SaveDialogParameters
    {
      [MarshalAs(UnmanagedType.LPWStr)] public string DefaultFileName;
      [MarshalAs(UnmanagedType.LPWStr)] public string DefaultFolder;
      [MarshalAs(UnmanagedType.LPWStr)] public string DefaultDialogTitle;
      [MarshalAs(UnmanagedType.LPWStr)] public string DefaultSaveButtonLabel;
      /// <summary>
      /// Address of a pinned SaveDialogFilterInterop array holding FilterListCount entries, or zero
      /// when no filter was appended.
      /// </summary>
      public IntPtr                    FilterList;
      public uint                      FilterListCount;
      public int                DefaultFilterIndex;
      [MarshalAs(UnmanagedType.LPWStr)] public string ExtraButtonTitle;
      [MarshalAs(UnmanagedType.FunctionPtr)] public SaveDialogExtraButtonCallback ExtraButtonCallback;
      /// <summary>
      /// Marshalled as an IUnknown and handed back unchanged to Handler, which passes it on to
      /// ExtraButtonClicked.
      /// </summary>
      [MarshalAs(UnmanagedType.IUnknown)] public object UserData;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct SaveDialogResults
    {
      /// <summary>
      /// Caller-supplied buffer. FilePathLength goes in as the buffer size in UTF-16 characters and
      /// is read back as the written length, including one terminating character.
      /// </summary>
      public IntPtr FilePath;
      public uint FilePathLength;
      public uint FilterIndex;
    }

    // Main DLL bridge function.
    [DllImport("SaveDialogExtensionLib.dll", EntryPoint = "ShowSaveDialog", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.I1)]
     private static extern bool DllShowSaveDialog(IntPtr inWindow, ref SaveDialogParameters inParameters,
                                                 ref SaveDialogResults ioResults);

    /// <summary>
    /// Turns the native filter index into the filter's name and its ';'-split extensions. If the
    /// index is out of range or no filters exist, the event still fires, but with an empty name and
    /// null extensions.
    /// </summary>
    private void Handler(ref SaveDialogParameters dialogParams, int index)
    {
      if (ExtraButtonClicked == null) return;
      string name = "";
      string[] allexts = null;
      if (Filters != null && index >= 0 && index < Filters.Count) {
        name = Filters[index].FilterName;
        char[] separator = new[] {';'};
        allexts = Filters[index].Extensions.Split(separator, StringSplitOptions.RemoveEmptyEntries);
      }
      ExtraButtonClicked(name, allexts, dialogParams.UserData);
    }
    #endregion

    #region ICustomSaveView Interface

    // Configuration properties
    public string DefaultFileName { get; set; }
    public string DefaultFolder { get; set; }
    public string DefaultDialogTitle { get; set; }
    public string DefaultSaveButtonLabel { get; set; }
    public string ExtraButtonTitle { get; set; }
    public event ExtraButtonClickedEvent ExtraButtonClicked;
    public int DefaultFilterIndex { get; set; }


    // File Types
    private IList<SaveDialogFilter> Filters { get; set; }

    public void AppendFilter(string name, string[] ext, string defaultExt)
    {
      if (Filters == null) Filters = new List<SaveDialogFilter>();
      // Handler later splits this string on ';' to recover the individual extensions.
      var extensions = new List<string>(ext).ToSeparatedList(";");
      Filters.Add(new SaveDialogFilter { Extensions = extensions, FilterName = name, DefaultExtension = defaultExt });
    }

    // Results of the call
    public string ResultPath { get; private set; }
    public string ResultFilter { get; private set; }

    // Call the dialog using the DLL bridge.
    public bool ShowDialog(Window owner, object userData)
    {
      var inParams = new SaveDialogParameters();
      inParams.DefaultDialogTitle = DefaultDialogTitle;
      inParams.DefaultFileName = DefaultFileName;
      inParams.DefaultFolder = DefaultFolder;
      inParams.DefaultSaveButtonLabel = DefaultSaveButtonLabel;
      inParams.ExtraButtonTitle = ExtraButtonTitle;
      // The delegate is marshalled as a function pointer, so the DLL can call Handler while
      // DllShowSaveDialog is running.
      inParams.ExtraButtonCallback = Handler;
      inParams.DefaultFilterIndex = DefaultFilterIndex;
      inParams.FilterList = IntPtr.Zero;
      inParams.UserData = userData;

      // Every pinned handle is collected here so that all of them are freed together once the
      // native call returns.
      var allocs = new List<GCHandle>();

      if (Filters != null) {
        inParams.FilterListCount = (uint) Filters.Count;
        SaveDialogFilterInterop[] filtInterop = new SaveDialogFilterInterop[Filters.Count];
        for (int i = 0; i < Filters.Count; i++) {
          // Pinning a string gives the native side a stable pointer to its UTF-16 characters for
          // the length of the call.
          GCHandle nameAlloc = GCHandle.Alloc(Filters[i].FilterName, GCHandleType.Pinned);
          GCHandle extAlloc = GCHandle.Alloc(Filters[i].Extensions, GCHandleType.Pinned);
          GCHandle defExtAlloc = GCHandle.Alloc(Filters[i].DefaultExtension, GCHandleType.Pinned);
          allocs.AddRange(new[] {nameAlloc, extAlloc, defExtAlloc});
          filtInterop[i] = new SaveDialogFilterInterop {
            Extensions = 
              extAlloc.AddrOfPinnedObject(), 
            FilterName = 
              nameAlloc.AddrOfPinnedObject(),
            DefaultExtension = defExtAlloc.AddrOfPinnedObject()
          };
        }
        GCHandle pinAlloc = GCHandle.Alloc(filtInterop, GCHandleType.Pinned);
        allocs.Add(pinAlloc);
        inParams.FilterList = pinAlloc.AddrOfPinnedObject();
      }

      // 10240 bytes hold 5120 UTF-16 characters, which is why FilePathLength is set to half the
      // byte count.
      byte[] fileNameData = new byte[10240];
      GCHandle fileNameAlloc = GCHandle.Alloc(fileNameData, GCHandleType.Pinned);
      allocs.Add(fileNameAlloc);
      SaveDialogResults inResults = new SaveDialogResults {FilePath = fileNameAlloc.AddrOfPinnedObject(), FilePathLength = (uint) fileNameData.Length/2};
      IntPtr winHandle = IntPtr.Zero;
      if (owner != null ) {
        WindowInteropHelper winHelper = new WindowInteropHelper(owner);
        // EnsureHandle creates the native window handle if the owner has not been shown yet.
        // Without an owner, a zero handle is passed.
        winHandle = winHelper.EnsureHandle();
      }
      bool result = DllShowSaveDialog(winHandle, ref inParams, ref inResults);
      if (result) {
        // The returned length counts the terminator. For example, a length of 12 decodes (12 - 1)
        // * 2 = 22 bytes, which is 11 characters.
        ResultPath = Encoding.Unicode.GetString(fileNameData, 0, ((int) inResults.FilePathLength - 1)*2);
        if (Filters != null && inResults.FilterIndex < Filters.Count) ResultFilter = Filters[(int) inResults.FilterIndex].FilterName;
      }

      // Freeing happens only after the dialog returns, so the native side must not keep the filter
      // or buffer pointers beyond the call.
      foreach (var a in allocs) {
        a.Free();
      }

      return result;
    }
    #endregion
  }
}
