using System;
using System.Runtime.InteropServices;

namespace WelroLio.Core.Utility
{
  /// <summary>
  /// This class generates window keys and database keys.
  /// </summary>
  public static class IdGenerator
  {
    [DllImport("rpcrt4.dll", SetLastError = true)]
    static extern int UuidCreateSequential(out Guid guid);

    /// <summary>
    /// Generates a new database key.
    /// </summary>
    /// <returns>The generated key.</returns>
    public static string GenerateNewId()
    {
      // returns uppercase hex string
      return Guid.NewGuid().ToString().ToUpperInvariant();
    }

    /// <summary>
    /// Generates a new sequential Guid
    /// </summary>
    public static Guid NewSequentialId()
    {
      Guid guid;

      // The return status is not checked, so any value written to guid is used as is.
      UuidCreateSequential(out guid);
      
      // The first three groups are byte-reversed (4, 2, 2 bytes), flipping their endianness so the
      // sequential part orders as it would in the string form; the last 8 bytes are copied
      // unchanged.
      var bytes = guid.ToByteArray();
      var sequentialBytes = new byte[16];
      sequentialBytes[3] = bytes[0];
      sequentialBytes[2] = bytes[1];
      sequentialBytes[1] = bytes[2];
      sequentialBytes[0] = bytes[3];
      sequentialBytes[5] = bytes[4];
      sequentialBytes[4] = bytes[5];
      sequentialBytes[7] = bytes[6];
      sequentialBytes[6] = bytes[7];
      sequentialBytes[8] = bytes[8];
      sequentialBytes[9] = bytes[9];
      sequentialBytes[10] = bytes[10];
      sequentialBytes[11] = bytes[11];
      sequentialBytes[12] = bytes[12];
      sequentialBytes[13] = bytes[13];
      sequentialBytes[14] = bytes[14];
      sequentialBytes[15] = bytes[15];

      return new Guid(sequentialBytes);
    }
  }
}
