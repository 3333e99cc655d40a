/*
 * Declares the platform-invoke entry points into two native libraries. ConversionEngine.dll covers
 * parsing, conversion, reporting, hardware ID, activation checks and build info, and
 * UpdateEngine.dll covers update checks and downloads. With CharSet Unicode, LPTStr arguments are
 * passed as UTF-16 strings on Windows. Results come back as structs or pointers holding native
 * memory that callers read and then release. Each library has its own free function, and a buffer
 * must be returned to the library that allocated it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace DalneTec.MessageProcessor
{
	public class EngineWrapper
	{	
        /// <summary>
        /// argv is marshaled as a bare array pointer, so argc must equal its length for the native
        /// side to know the size; code and sign carry the license terms and signature.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern EngineResult ParseVDOM(
            [In, MarshalAs(UnmanagedType.U4)] Int32 argc,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] argv, 
            [In, MarshalAs(UnmanagedType.LPTStr)] String code, 
            [In, MarshalAs(UnmanagedType.LPTStr)] String sign);

        /// <summary>
        /// Takes two independent string arrays, each preceded by its own count.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern EngineResult ParseTest(
            [In, MarshalAs(UnmanagedType.U4)] Int32 argc,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] argv,
             [In, MarshalAs(UnmanagedType.U4)] Int32 numVDOM,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] VDOM,
            [In, MarshalAs(UnmanagedType.LPTStr)] String code,
            [In, MarshalAs(UnmanagedType.LPTStr)] String sign);

        /// <summary>
        /// No license arguments are passed to this entry point or to CheckpointMDSParse.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern EngineResult CheckpointRouteParse(
            [In, MarshalAs(UnmanagedType.U4)] Int32 argc,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] argv);

        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern EngineResult CheckpointMDSParse(
            [In, MarshalAs(UnmanagedType.U4)] Int32 argc,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] argv);
        
        /// <summary>
        /// The three JSON texts are sent as wide strings alongside the argument array and the
        /// license pair.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern EngineResult ConvertTest(
            [In, MarshalAs(UnmanagedType.U4)] Int32 argc,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] argv,
            [In, MarshalAs(UnmanagedType.LPTStr)] String resolvedJson,
            [In, MarshalAs(UnmanagedType.LPTStr)] String cachedJson,
            [In, MarshalAs(UnmanagedType.LPTStr)] String cachedRouteJson,
            [In, MarshalAs(UnmanagedType.LPTStr)] String code,
            [In, MarshalAs(UnmanagedType.LPTStr)] String sign);

        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern EngineResult Report(
            [In, MarshalAs(UnmanagedType.U4)] Int32 argc,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPTStr)] string[] argv,
            [In, MarshalAs(UnmanagedType.LPTStr)] String allFWObjectsJson,
            [In, MarshalAs(UnmanagedType.LPTStr)] String code,
            [In, MarshalAs(UnmanagedType.LPTStr)] String sign);

        /// <summary>
        /// Returns a pointer to native text that the caller owns and frees with
        /// ConversionEngineFreeMemory.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr GetHardwareID();

        /// <summary>
        /// The returned struct's ResultID decides which of its pointers the caller reads.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern DLLKeyVerifyResult VerifyActivationCode(
            [In, MarshalAs(UnmanagedType.LPTStr)] String data,
            [In, MarshalAs(UnmanagedType.LPTStr)] String signature,
            [In, MarshalAs(UnmanagedType.LPTStr)] String HID);

        /// <summary>
        /// Declared Cdecl like the conversion entry points, and frees through
        /// UpdateEngineFreeMemory.
        /// </summary>
        [DllImport("UpdateEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern UpdateResult UpdateCheck(
            [In, MarshalAs(UnmanagedType.LPTStr)] String LogPath, //"log.txt"
            [In, MarshalAs(UnmanagedType.LPTStr)] String TempFilePath);
        
        
        /// <summary>
        /// Unlike the other imports, no CallingConvention is set, so the default Winapi convention
        /// is used. The delegate is marshaled as a native function pointer the library can call
        /// during the download.
        /// </summary>
        [DllImport("UpdateEngine.dll", CharSet = CharSet.Unicode)]
        public static extern UpdateResult UpdateDownload(
            [In, MarshalAs(UnmanagedType.LPTStr)] String data, //sLicenseTerms
            [In, MarshalAs(UnmanagedType.LPTStr)] String signature, //signature
            [In, MarshalAs(UnmanagedType.LPTStr)] String FileName, //FileName
            [In, MarshalAs(UnmanagedType.LPTStr)] String LogPath, //"log.txt"
            [In, MarshalAs(UnmanagedType.LPTStr)] String DownloadPath,
            [In, MarshalAs(UnmanagedType.LPTStr)] String Imageid,
            [In, MarshalAs(UnmanagedType.LPTStr)] String System,
            [In, MarshalAs(UnmanagedType.LPTStr)] String Platform,
            [In, MarshalAs(UnmanagedType.LPTStr)] String FirmwareVersion,
            [In, MarshalAs(UnmanagedType.LPTStr)] String Buildnum,
            [In, MarshalAs(UnmanagedType.LPTStr)] String Builddate,
            [In, MarshalAs(UnmanagedType.LPTStr)] String ReleaseType,
            [In, MarshalAs(UnmanagedType.LPTStr)] String Version,
            DownloaderPercentChange callback);

        /// <summary>
        /// Releases a buffer that UpdateEngine.dll allocated.
        /// </summary>
        [DllImport("UpdateEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void UpdateEngineFreeMemory(
            IntPtr pBuf);

        /// <summary>
        /// Returns version and timestamp numbers by value, plus a pointer to the build number text
        /// that the caller must free.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern BuildInfo GetBuildInfo();

        /// <summary>
        /// Releases a buffer that ConversionEngine.dll allocated; it is used for every pointer from
        /// the conversion entry points.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void ConversionEngineFreeMemory(
            IntPtr pBuf);

        /// <summary>
        /// The struct is passed and returned by value; callers check the returned ResultID before
        /// reading its pointers.
        /// </summary>
        [DllImport("ConversionEngine.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern Engine_Info ConversionEngineInfo(
            Engine_Info info);
        
    }
}
