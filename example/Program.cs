/*
 * Runs one card through a fixed sequence on the reader at port 0 and 115200 baud. It finds the
 * card, loads and checks key A for sector 1, writes the hex argument to block 4 and reads it back,
 * then beeps, halts and closes. Any step returning nonzero stops the program with exit status 1.
 */
using System;
using System.Text;
using dortaRio;

// Writes the hex text given to block 4 of the card and reads it back:
// dotnet run --project example -- <32 hex digits>
class Program
{
    static void Check(string name, int result)
    {
        if (result != 0)
        {
            Console.WriteLine(name + " failed: " + result);
            Environment.Exit(1);
        }
    }

    static void Main(string[] args)
    {
        int icdev = UMFReader.fw_init(0, 115200);
        // fw_init returns a handle, not a status, so only a negative value means failure and is
        // passed to Check.
        if (icdev < 0)
            Check("fw_init", icdev);
        var snr = new ulong[1];
        Check("fw_card", UMFReader.fw_card(icdev, 0, snr));
        Console.WriteLine("card " + snr[0].ToString("X8"));
        var key = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        Check("fw_load_key", UMFReader.fw_load_key(icdev, (byte)UMFReader.PASSWORD_A, 1, key));
        Check("fw_authentication", UMFReader.fw_authentication(icdev, (byte)UMFReader.PASSWORD_A, 1));
        Check("fw_write_hex", UMFReader.fw_write_hex(icdev, 4, args[0]));
        var data = new StringBuilder(33);
        Check("fw_read_hex", UMFReader.fw_read_hex(icdev, 4, data));
        Console.WriteLine("block 4 " + data);
        Check("fw_beep", UMFReader.fw_beep(icdev, 10));
        Check("fw_halt", UMFReader.fw_halt(icdev));
        Check("fw_exit", UMFReader.fw_exit(icdev));
    }
}
