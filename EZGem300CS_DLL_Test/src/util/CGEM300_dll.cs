/*
 * Declares packed, sequential structs that fix a native memory layout for inspection results: a
 * count plus Constants.MAX_SLOT wafer records, each with a carrier id, port, slot, count and 100
 * rectangle items.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GEM300DEFINE;

namespace util
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [System.Serializable]
    public struct stWaferResult
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]public string carrier_id;
        [MarshalAs(UnmanagedType.I4)]public int port_no;
        [MarshalAs(UnmanagedType.I4)]public int slot_no;
        [MarshalAs(UnmanagedType.I4)]public int cnt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]public stResult_Item[] items;
    }

    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
    public struct stResult_Item
    {
        [MarshalAs(UnmanagedType.R4)]public float x;
        [MarshalAs(UnmanagedType.R4)]public float y;
        [MarshalAs(UnmanagedType.R4)]public float w;
        [MarshalAs(UnmanagedType.R4)]public float h;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [System.Serializable]
    public struct stResult
    {
        [MarshalAs(UnmanagedType.I4)]public int cnt;
        /// <summary>
        /// With Pack = 1 an item is 16 bytes and a wafer 1712 (100 ANSI chars, three ints, 100
        /// items), so this struct is 4 + 25 × 1712 = 42804 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Constants.MAX_SLOT)] public stWaferResult[] wafers;
    }

}
