namespace VeldeNex
{
    /// <summary>
    /// The programming writer, reached through HdPcsc. Scripts that start with F are the
    /// writer's own commands; every other script is passed to the chip and its reply comes back
    /// as the data.
    /// </summary>
    class HdWriter
    {
        // Data and status word of the last exchange; "9000" means done.
        public static string gData;
        public static string gState;

        public static void SendAndRecv(string Script)
        {
            HdPcsc.SendApdu(Script.Replace(" ", "").Replace("\t", ""));
            gData = HdPcsc.gData;
            gState = HdPcsc.gState;
        }

        /// <summary>
        /// F1: the writer's ISP baud rate, 4 bytes, low byte first.
        /// </summary>
        public static string ConfigIspBaud_Script(int Baud)
        {
            return "F1" + HdStr.HexStr_Antitone(Baud.ToString("X8"));
        }

        /// <summary>
        /// F2: the writer compares the chip's last raw reply, from byte position Offset on, with
        /// HexStr and answers 9000 when equal, 6A80 when not.
        /// </summary>
        public static string VerifyBytes_Script(int Offset, string HexStr)
        {
            return "F2" + Offset.ToString("X2") + HexStr;
        }
    }
}
