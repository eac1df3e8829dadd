using System;
using System.Runtime.InteropServices;


/// <summary>
/// Wraps the native EasyPOD.dll functions. Every call takes the same MW_EasyPOD structure by
/// reference.
/// </summary>
public static class EasyPOD
{
    #region MW_EasyPOD structure
    /// <summary>
    /// The field order and the all-UInt32 widths must match the native layout. C# structs are
    /// sequential by default, so reordering fields or changing their types corrupts what the
    /// library reads and writes.
    /// </summary>
    public struct MW_EasyPOD
    {
        /// <summary>
        /// VID and PID choose the device that ConnectPOD looks for, so set them before connecting.
        /// </summary>
        public UInt32 VID;
        public UInt32 PID;
        public UInt32 ReadTimeOut;
        public UInt32 WriteTimeOut;
        /// <summary>
        /// Because the structure is passed by ref, values the library writes here are copied back.
        /// Keep and reuse that same instance for later calls.
        /// </summary>
        public UInt32 Handle;
        /// <summary>
        /// The report sizes limit the byte counts that WriteData and ReadData may be given.
        /// </summary>
        public UInt32 FeatureReportSize;
        public UInt32 InputReportSize;
        public UInt32 OutputReportSize;
    }
    #endregion


    #region Connect & Disconnect
    /// <summary>
    /// EasyPOD.dll has to be loadable at runtime, otherwise the first call throws
    /// DllNotFoundException. StdCall must match the native export.
    /// </summary>
    [DllImport("EasyPOD.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern UInt32
       ConnectPOD(ref MW_EasyPOD pEasyPOD, UInt32       Index);

    //  Description:
    //  ConnectPOD is used to enumerate devices, with a specified index, the VID/PID
    //  of devices to connected and returns the device information found.
    //  One by one application calls Index as 0, 1, 2,…. until the returned status
    //  is ERROR_SUCCESS (0). Returns other value for error occurred. Refer to
    //  Hardware Library Return Value Table for the error cases for Windows STA
    //  Devices Drivers…
    //  Parameters
    //      no  Name            I/O/IO  Type            Description
    //      1   pEasyPOD        Out     MW_EasyPOD *    A structure used to specify what
    //                                                  device to be connected, Refer to
    //                                                  MW_EasyPOD structure definition.
    //      2   Index           In      UInt32          Numerical values start from 0.
    //                                                  Applications call with Index as
    //                                                  0, 1, 2,…. until returned error
    //                                                  is ERROR_SUCCESS(0) or others
    //                                                  Means Enumeration Complete .
    //  Return Value
    //      The return value is a status code
    //      If the operation succeeds, the return value is ERROR_SUCCESS (0).
    //      If the operation fails, the return value is an error code.
    //      If returned value is 21, means no HID devices found which
    //      withVID=0x04D8,PID=0x0204.

    #endregion

    #region Write & Read
    [DllImport("EasyPOD.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern uint
        WriteData
        (
        ref MW_EasyPOD  pEasyPOD,
            byte[]      lpBuffer,
            UInt32      nNumberOfBytesToWrite,
        out UInt32      lpNumberOfBytesWritten
        );


    //   Description:
    //   WriteData is used to write a byte arrray to a connected device through INT-OUT
    //   pipe. Each time, it will use hid_set_output_report to send output report of
    //   report ID 2 with output report size indictaed in parameter structure pEasyPOD
    //   to the device. Therefore, the nNumberOfBytesToWrite should put at most is
    //   OutputReportSize.
    #endregion

    #region Write & Read
    [DllImport("EasyPOD.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern uint
        ReadData
        (
        ref MW_EasyPOD  pEasyPOD,
            byte[]      lpBuffer,
            UInt32      nNumberOfBytesToRead,
        out UInt32      lpNumberOfBytesRead
        );
    //  Description:
    //  ReadData is used to read data from a connected device through INT-IN pipe.
    //  Each time, it will use hid_read to try to retrieve the input report of the
    //  connected device. Therefore, the nNumberOfBytesToRead should put at most is
    //  InputReportSize.
    #endregion

    #region Disconnect
    [DllImport("EasyPOD.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern uint
        DisconnectPOD
        (
           ref MW_EasyPOD   pEasyPOD
        );
    //  Description:
    //  DisconnectPOD is used to disconnect a connected device. Close hid_handle.
    #endregion


    #region Special API --- Clear POD buffer to save handling time
    [DllImport("EasyPOD.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern uint
        ClearPODBuffer
        (
           ref MW_EasyPOD   pEasyPOD
        );
    #endregion
}
