/*
 * Value types laid out to mirror native engine structures, so they can be marshalled across a
 * native call boundary field by field. Every pointer-sized member is an IntPtr holding a native
 * address, so the struct carries the pointer and not the data it points to.
 */
using System;
using System.Runtime.InteropServices;

namespace DalneTec.MessageProcessor
{
    /// <summary>
    /// Sequential layout keeps the declared field order in memory; reordering, adding or removing a
    /// field shifts every later offset and breaks the match with the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BuildInfo
    {
        public Int32 nYear;
        public Int32 nMonth;
        public Int32 nDay;
        public Int32 nHour;
        public Int32 nMinute;
        public Int32 nMajor;
        public Int32 nMinor;
        public Int32 nPatch;
        public IntPtr pBuildNum;
    };
    /// <summary>
    /// Int32 flags and IntPtr text fields must stay in this exact order for marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UpdateResult
    {
        public Int32 ResultID;
        public IntPtr ErrorMessage;
        public Int32 NeedUpdate;
        public Int32 LicenseExpired;
        public IntPtr Imgid;
        public IntPtr System;
        public IntPtr Platform;
        public IntPtr Firmversion;
        public IntPtr Buildnum;
        public IntPtr Builddate;
        public IntPtr Releasetype;
        public IntPtr Version;
        public IntPtr InstallFile;
    };
    [StructLayout(LayoutKind.Sequential)]
    public struct DLLKeyVerifyResult
    {
        public Int32 ResultID;
        public IntPtr ErrorMessage;
        public IntPtr SN;
        public IntPtr ExpDate;
        public IntPtr HID;
    };
    /// <summary>
    /// CacheSize sits after the four pointers, so its offset depends on pointer width.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct EngineResult
    {
        public Int32 ResultID;
        public IntPtr ErrorMessage;
        public IntPtr Data;
        public IntPtr Cache;
        public IntPtr Log;
        public Int32 CacheSize;
    };
    [StructLayout(LayoutKind.Sequential)]
    public struct Engine_Info
    {
        public Int32 ResultID;
        public IntPtr ReportInfo;
        public IntPtr FilePathInfo;
        public IntPtr FileLineInfo;
    };
}
