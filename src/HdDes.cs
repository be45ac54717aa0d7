using System.Security.Cryptography;

namespace VeldeNex
{
    /// <summary>
    /// DES helpers on hex text. A key that is not hex of 16 or 24 bytes gives "".
    /// </summary>
    public class HdDes
    {
        static byte[] Key_Get(string HexKey)
        {
            if (!HdStr.HexStr_CheckValidity(HexKey)) return null;
            if (HexKey.Length != 32 && HexKey.Length != 48) return null;
            return HdStr.HexStr2ByteArray(HexKey);
        }

        static byte[] Ecb_Run(SymmetricAlgorithm Alg, byte[] Key, byte[] Data, bool Encrypt)
        {
            Alg.Mode = CipherMode.ECB;
            Alg.Padding = PaddingMode.None;
            Alg.Key = Key;
            ICryptoTransform Tr = Encrypt ? Alg.CreateEncryptor() : Alg.CreateDecryptor();
            return Tr.TransformFinalBlock(Data, 0, Data.Length);
        }

        /// <summary>
        /// Triple-DES decryption in ECB over whole 8-byte blocks; no padding is removed.
        /// </summary>
        public static string DES3_DataDec(string HexData, string HexKey)
        {
            byte[] Key = Key_Get(HexKey);
            if (Key == null || !HdStr.HexStr_CheckValidity(HexData)) return "";
            byte[] Data = HdStr.HexStr2ByteArray(HexData.Substring(0, HexData.Length / 16 * 16));
            return HdStr.ByteArray2HexStr(Ecb_Run(TripleDES.Create(), Key, Data, false), -1);
        }

        /// <summary>
        /// ISO 9797-1 MAC algorithm 3: single DES in CBC from the IV over the data padded with
        /// 80 00.., the last block finished with the full key. Returns the first MacLen bytes.
        /// </summary>
        public static string MAC(string HexData, string HexKey, string HexIV, int MacLen)
        {
            byte[] Key = Key_Get(HexKey);
            if (Key == null) return "";
            HexData += "80";
            while (HexData.Length % 16 != 0) HexData += "00";
            byte[] Data = HdStr.HexStr2ByteArray(HexData);
            byte[] Key1 = new byte[8];
            System.Array.Copy(Key, Key1, 8);

            byte[] Block = HdStr.HexStr2ByteArray(HexIV);
            for (int i = 0; i < Data.Length; i += 8)
            {
                for (int j = 0; j < 8; j++) Block[j] ^= Data[i + j];
                if (i + 8 < Data.Length)
                    Block = Ecb_Run(DES.Create(), Key1, Block, true);
                else
                    Block = Ecb_Run(TripleDES.Create(), Key, Block, true);
            }
            return HdStr.ByteArray2HexStr(Block, MacLen);
        }
    }
}
