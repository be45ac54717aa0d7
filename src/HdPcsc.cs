/*
 * Wraps the Windows smart-card API in winscard.dll for one reader and one card at a time, keeping
 * the context handle, card handle, negotiated protocol and chosen reader name in static fields.
 * ConnectPcscReader builds a fresh context and picks a reader, and insert then connects to the
 * card and returns its ATR as hex. SendApdu sends hex commands to that card, leaving the response
 * data in gData and the status in gState. eject drops the card, and DisConnectPcscReader drops
 * both card and context; a zero handle marks either as absent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace VeldeNex
{
    class HdPcsc
    {
        [DllImport("winscard.dll")]
        static extern int SCardEstablishContext(uint scope, int reserved1, int reserved2, out int pcscContext);
        [DllImport("winscard.dll")]
        static extern int SCardListReaders(int hContext, [In]byte[] mszGroups, [Out]byte[] mszReaders, ref int pcchReaders);
        [DllImport("winscard.dll", CharSet = CharSet.Auto)]
        static extern int SCardConnect(int hContext, string szReader, int dwShareMode, int dwPreferredProtocols, ref int phCard, ref int pdwActiveProtocol);
        //SCARD_PCI_T0, SCARD_PCI_T1, or SCARD_PCI_RAW.
        [DllImport("winscard.dll")]
        static extern int SCardTransmit(int hCard, ref SCARD_IO_REQUEST pioSendPci, [In]byte[] pbSendBuffer
            , int cbSendLength, ref SCARD_IO_REQUEST pioRecvPci, [Out] byte[] pbRecvBuffer, ref int pcbRecvLength);
        [DllImport("winscard.dll")]
        static extern int SCardDisconnect(int hCard, int dwDisposition);
        [DllImport("winscard.dll")]
        static extern int SCardReleaseContext(int hContext);
        [DllImport("winscard.dll")]
        static extern int SCardBeginTransaction(int hCard);
        [DllImport("winscard.dll")]
        static extern int SCardEndTransaction(int hCard, int dwDisposition);
        [DllImport("winscard.dll")]
        static extern int SCardStatus(int hCard, char[] szReaderName,
            ref int pcchReaderLen, out int pdwState, out int pdwProtocol, byte[] pbAtr,
            ref int pbcAtrLen);
        [DllImport("winscard.dll")]
        public static extern int SCardGetAttrib(int hContext, uint dwAttrId, [Out] byte[] bytRecvAttr, ref int nRecLen);

        /// <summary>
        /// Matches the native request header of two 4-byte fields, which is why Transmit sets
        /// cbPciLength to 8.
        /// </summary>
        private struct SCARD_IO_REQUEST
        {
            public int dwProtocol;
            public int cbPciLength;
        }
        private static int pcscContext = 0;
        private static int CurrentCardHandle = 0;
        private static int pdwActiveProtocol = 0;
        public static string CurrentReaderName = "";
        private static string[] AllReaderNames;
        public static string CurrentCardATR = "";

        public static void DisConnectPcscReader()
        {
            if (CurrentCardHandle != 0)
                DisConnectCard();
            if (pcscContext != 0)
                SCardReleaseContext(pcscContext);
            pcscContext = 0;
            CurrentReaderName = "";
        }

        public static string[] ListPcscReaderNames()
        {
            if (pcscContext != 0)
                SCardReleaseContext(pcscContext);
            // Any earlier context is released first. Scope 0 asks for a user-scope context, and
            // when none results the reader list is empty rather than null.
            SCardEstablishContext(0, 0, 0, out pcscContext);
            if (pcscContext != 0)
                AllReaderNames = SCardListReaders(pcscContext);
            else
                AllReaderNames = new string[0];
            return AllReaderNames;
        }

        public static string ConnectPcscReader(string strReaderName)
        {
            CurrentReaderName = "";
            if (pcscContext != 0)
                SCardReleaseContext(pcscContext);
            SCardEstablishContext(0, 0, 0, out pcscContext);
            if (pcscContext != 0)
                AllReaderNames = SCardListReaders(pcscContext);
            else
                AllReaderNames = new string[0];
            // The first listed reader whose name contains strReaderName is chosen, so a short
            // fragment can match more than one reader. An empty fragment or an empty list leaves
            // no reader selected and returns "".
            if((AllReaderNames.Length!=0)&& (strReaderName.Length>0))
            {
                for (int i = 0; i < AllReaderNames.Length; i++)
                {
                    if (AllReaderNames[i].IndexOf(strReaderName)>=0)
                    {
                        CurrentReaderName = AllReaderNames[i];
                        break;
                    }
                }
            }
            return CurrentReaderName;
        }

        public static string gData;
        public static string gState;
        /// <summary>
        /// Splits the response hex at its last four digits, the status word: "0102039000" gives
        /// gData "010203" and gState "9000". Nothing is sent without a selected reader, and a reply
        /// shorter than two bytes, including a failed transmit, leaves both empty.
        /// </summary>
        public static string SendApdu(string strAPDU)
        {
            gData = "";
            gState = "";
            string TmpStr = "";
            if (CurrentReaderName != "")
                TmpStr = Transmit(strAPDU);
            if (TmpStr.Length >= 4)
            {
                gData = TmpStr.Substring(0, TmpStr.Length - 4);
                gState = TmpStr.Substring(TmpStr.Length - 4);
            }
            return gData;
        }

        public static string insert()
        {
            return ConnectCard(CurrentReaderName);
        }
        public static void eject()
        {
            DisConnectCard();
        }

        private static string Transmit(string strAPDU)
        {
            // RecvLength passes the buffer capacity in and comes back as the response length, so
            // only that many bytes are converted; any nonzero return code gives an empty string.
            int RecvLength = 512;
            byte[] RecvBuffer = new byte[RecvLength];
            byte[] SendBuffer = HdStr.HexStr2ByteArray(strAPDU);
            SCARD_IO_REQUEST ioSendPci = new SCARD_IO_REQUEST();
            ioSendPci.dwProtocol = pdwActiveProtocol;
            ioSendPci.cbPciLength = 8;

            SCARD_IO_REQUEST ioRecvPci = new SCARD_IO_REQUEST();
            ioRecvPci.dwProtocol = pdwActiveProtocol;
            ioRecvPci.cbPciLength = 8;

            int lRetCode = SCardTransmit(CurrentCardHandle, ref ioSendPci, SendBuffer, SendBuffer.Length, ref ioRecvPci, RecvBuffer, ref RecvLength);
            if (lRetCode != 0)
                return "";

            string retStr = HdStr.ByteArray2HexStr(RecvBuffer, RecvLength);
            return retStr;
        }

        private static string ConnectCard(string strReaderName)
        {
            int SCARD_PROTOCOL_T0 = 0x00000001;  //Use the T0 protocol.
            int SCARD_PROTOCOL_T1 = 0x00000002;  //Use the T1 protocol.
            // Both T0 and T1 are offered in shared mode, and the protocol the card settles on is
            // stored for Transmit's request headers.
            int PreferProtocol = SCARD_PROTOCOL_T1| SCARD_PROTOCOL_T0;
            int CardMode = 0x00000002;//SCARD_SHARE_SHARED = 0x00000002, /* Share this card with other apps. */
            if (CurrentCardHandle != 0)
                DisConnectCard();
            int lRetCode = SCardConnect(pcscContext, strReaderName, CardMode, PreferProtocol, ref CurrentCardHandle, ref pdwActiveProtocol);
            if (lRetCode != 0)
                return "";
            int RecvBufferLen = 255;
            uint SCARD_ATTR_ATR_STRING = 0x00090303;
            byte[] RecvBuffer = new byte[1024];

            // The ATR is read as a reader attribute after connecting; if that read fails the card
            // stays connected but "" is returned.
            lRetCode = SCardGetAttrib(CurrentCardHandle, SCARD_ATTR_ATR_STRING, RecvBuffer, ref RecvBufferLen);
            if (lRetCode != 0)
                return "";
            return HdStr.ByteArray2HexStr(RecvBuffer, RecvBufferLen);
        }

        private static void DisConnectCard()
        {
            int SCARD_UNPOWER_CARD = 0x0002;
            // Disconnecting with SCARD_UNPOWER_CARD powers the card down, and zeroing the handle
            // tells later calls that no card is open.
            SCardDisconnect(CurrentCardHandle, SCARD_UNPOWER_CARD);
            CurrentCardHandle = 0;
        }

        private static string[] SCardListReaders(int hContext)
        {
            List<string> TmpList = new List<string>();
            int RdrLenInChar = 0;
            // The list is fetched in two calls, the first with no buffer to learn the size and the
            // second to fill it; either one failing gives an empty array.
            if (SCardListReaders(hContext, null, null, ref RdrLenInChar) == 0)
            {
                byte[] RdrNamesData=new byte[RdrLenInChar];

                if (SCardListReaders(hContext, null, RdrNamesData, ref RdrLenInChar) == 0)
                {
                    string TmpStr = new System.Text.ASCIIEncoding().GetString(RdrNamesData);
                    int p = 0;
                    char multiByteNullTerminatorChr = '\0';
                    int n = RdrLenInChar;
                    // The reply holds names each ended by a NUL, with one more NUL after the last.
                    // Each pass takes text up to the next NUL and drops it with its terminator, so
                    // "A\0B\0\0" yields A then B and stops at the lone final NUL.
                    while (TmpStr[0] != multiByteNullTerminatorChr)
                    {
                        p = TmpStr.IndexOf(multiByteNullTerminatorChr);
                        string singleReadString = TmpStr.Substring(0, p);
                        TmpList.Add(singleReadString);
                        
                        n = n - singleReadString.Length - 1;
                        TmpStr = TmpStr.Substring(p + 1, n);
                    }
                }
            }
            string[] AllReaderNames = new string[TmpList.Count];
            for (int i = 0; i < TmpList.Count; i++)
                AllReaderNames[i] = TmpList[i];
            return AllReaderNames;
        }
    }
}
