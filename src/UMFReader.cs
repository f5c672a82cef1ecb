/*
 * Declares functions exported by the native umf.DLL as static P/Invoke entry points, so managed
 * code calls them directly with no wrapper logic or state in between. Apart from fw_init and
 * hex_a, every declaration takes an Int32 icdev as its first argument. Most return an Int32, while
 * fw_read_hex, fw_write_hex and fw_reset return Int16 and hex_a returns nothing. Array,
 * StringBuilder and ref parameters hand the native side memory it can write into, so callers size
 * those buffers before the call.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace dortaRio

{
    public class UMFReader
    {
        /// <summary>
        /// Both constants are char rather than Byte, so passing one to a Byte parameter such as
        /// _Mode needs an explicit cast; C# converts constants implicitly only from int, not from
        /// char.
        /// </summary>
        public  const char PASSWORD_A = (char)0;
        public const char PASSWORD_B = (char)4;
 /// <summary>
 /// No CharSet or CallingConvention is set, so string parameters are marshalled as ANSI and calls
 /// use the platform default convention; the library name differs only in letter case across
 /// declarations, which Windows file lookup ignores.
 /// </summary>
 [DllImport("umf.DLL")]
        public static extern Int32 fw_init(Int16 port, Int32 baud);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_config_card(Int32 icdev, Byte flags);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_exit(Int32 icdev);
        [DllImport("umf.Dll")]
        public static extern Int32 fw_request(Int32 icdev, Byte _Mode, UInt32[] TagType);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_anticoll(Int32 icdev, Byte _Bcnt, UInt64[] _Snr);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_select(Int32 icdev, UInt32 _Snr, Byte[] _Size);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_card(Int32 icdev, Byte _Mode, UInt64[] _Snr);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_load_key(Int32 icdev, Byte _Mode, Byte _SecNr, Byte[] _NKey);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_authentication(Int32 icdev, Byte _Mode, Byte _SecNr);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_read(Int32 icdev, Byte _Adr, Byte[] _Data);
        [DllImport("umf.dll")]
        public static extern Int16 fw_read_hex(Int32 icdev, Byte _Adr, StringBuilder _Data);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_write(Int32 icdev, Byte _Adr, Byte[] _Data);
        [DllImport("umf.dll")]
        public static extern Int16 fw_write_hex(Int32 icdev, Byte _Adr, String _Data);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_halt(Int32 icdev);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_changeb3(Int32 icdev, Byte _SecNr, Byte[] _KeyA, Byte[] _CtrlW, Byte _Bk, Byte[] _KeyB);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_initval(Int32 icdev, Byte _Adr, UInt32 _Value);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_increment(Int32 icdev, Byte _Adr, UInt32 _Value);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_readval(Int32 icdev, Byte _Adr, UInt32[] _Value);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_decrement(Int32 icdev, Byte _Adr, UInt32 _Value);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_restore(Int32 icdev, Byte _Adr);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_transfer(Int32 icdev, Byte _Adr);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_beep(Int32 icdev, UInt32 _Msec);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_getver(Int32 icdev, Byte[] buff);
        [DllImport("umf.DLL")]
        public static extern Int16 fw_reset(Int32 icdev, UInt16 _Msec);
        [DllImport("umf.DLL")]
        public static extern void hex_a(ref byte hex, byte[] a, Int16 len);
        [DllImport("umf.dll")]
        public static extern Int32 fw_request_ultralt(Int32 icdev, Byte _Mode);
        [DllImport("umf.dll")]
        public static extern Int32 fw_anticall_ultralt(Int32 icdev, UInt64[] _Snr);
        [DllImport("umf.dll")]
        public static extern Int32 fw_select_ultralt(Int32 icdev, UInt64 _Snr);
        [DllImport("umf.dll")]
        public static extern Int32 fw_write_ultralt(Int32 icdev, Byte iPage, Byte[] wdata);
        [DllImport("umf.dll")]
        public static extern Int32 fw_read_ultralt(Int32 icdev, Byte iPage, Byte[] rdata);
        [DllImport("umf.DLL")]
        public static extern Int32 fw_card_hex(Int32 icdev, Byte _Mode, Byte[] Snrbuf);
    }
}
