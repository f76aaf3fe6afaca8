/*
 * Declares the contract each platform SDK backend implements (login, payment, restore, role and
 * device calls) and a static helper that encrypts or decrypts GameData.cf under the streaming
 * assets path in place. The helper uses Rijndael with 128-bit blocks, CBC and PKCS7, built lazily
 * on the first Encrypte or Decrypte call. An encrypted buffer is a big-endian length prefix of 2
 * or 4 bytes holding the plaintext length, then the ciphertext. Decrypte reads that prefix,
 * decrypts the rest and trims the result to the stored length.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using LitJson;

namespace zenderix.unity3d
{
    /// <summary>
    /// Of these members, only GetDeviceID, GetDeviceModel, GetDeviceOS and GetChannelLabel return
    /// values; all the others are void.
    /// </summary>
    abstract class BELNELIO
    {
        public abstract void InitSDK(string strPackageName);

        public abstract void Login(string strLogin = "");

        public abstract void Restore(bool isSandBox);

		public abstract void RestoreProductID(string strProductID);

        public abstract void Pay(string strOrder, string strJson, string strCustom, string strParam, string strServerParam = "");

        public abstract void PayFinishSuc(string strProductID, string strSerialnumber);

        public abstract string GetDeviceID();

        public abstract string GetDeviceModel();

        public abstract string GetDeviceOS();

        public abstract string GetChannelLabel();

        public abstract void Logout();

        public abstract void CreatRole(string strJson);

        public abstract void EnterGame(string strJson);

        public abstract void GameUpdeteLevel(string strJson);

        public abstract void GameUpdateRoleName(string strJson);

        public abstract void CustomerService(int nType);

        public abstract void ExitGame();

        public abstract void GetGuestUUIDByGuid(string strGuid);

        public abstract void ShowGuestWarnDialog();
    }


    class BELNELIOEncrypte
    {
        /// <summary>
        /// Off by default, so DebugLog prints nothing until SetIsShowDebugLog(true) is called; when
        /// on, messages go out through Debug.LogError and so appear as errors.
        /// </summary>
        static bool m_isShowDebugLog = false;

        private const string m_strIV = "00000000000000000000000000000000";
        private const string m_strKey = "00000000000000000000000000000000";

        /// <summary>
        /// Null until InitEncrypte runs; Encrypte and Decrypte test for null and create it on first
        /// use, so callers need not initialise it.
        /// </summary>
        static SymmetricAlgorithm m_sysAlgo = null;

        public static void DebugLog(string strLog)
        {
            if (IsShowDebugLog())
            {
                Debug.LogError(strLog);
            }
        }

        public static void SetIsShowDebugLog(bool isShow)
        {
            m_isShowDebugLog = isShow;
        }

        public static bool IsShowDebugLog()
        {
            return m_isShowDebugLog;
        }

        /// <summary>
        /// Reads the file, encrypts it with a 4-byte length prefix and overwrites the same path;
        /// DecrypteGameData reverses this with the same prefix size.
        /// </summary>
        public static void EncrypteGameData()
        {
            string strPath = Application.streamingAssetsPath + "/GameData.cf";
            byte[] byteData = ReadFile(strPath);

            byte[] byteOutFile = Encrypte(byteData, 4);

            File.WriteAllBytes(strPath, byteOutFile);
        }

        public static void DecrypteGameData()
        {
            string strPath = Application.streamingAssetsPath + "/GameData.cf";
            byte[] byteData = ReadFile(strPath);

            byte[] byteOutFile = Decrypte(byteData, 4);

            File.WriteAllBytes(strPath, byteOutFile);
        }

        public static void InitEncrypte()
        {
            m_sysAlgo = new RijndaelManaged();
            m_sysAlgo.Padding = PaddingMode.PKCS7;
            m_sysAlgo.BlockSize = 128;
            m_sysAlgo.Mode = CipherMode.CBC;
            // The first 32 hex characters become 16 bytes, which gives a 128-bit key; the IV line
            // below works the same way.
            m_sysAlgo.Key = ParseHexString(m_strKey.Substring(0, 32));
            m_sysAlgo.IV = ParseHexString(m_strIV.Substring(0, 32));
        }

        //字符转byte
        public static byte[] ParseHexString(string strHex)
        {
            // The array holds half the string length, rounded up; each two-character pair is then
            // parsed as hex, so "1f" becomes 31 and 32 characters give 16 bytes.
            byte[] byteHex = new byte[(int)System.Math.Ceiling(strHex.Length / 2.0)];
            for (int i = 0; i < byteHex.Length; i++)
            {
                string str = strHex.Substring(i * 2, 2);
                byteHex[i] = byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
            }
            return byteHex;
        }

        //Int，short转化byte，中间字节序互相转化
        public static byte[] Encrypte(byte[] byteData, int nType)
        {
            if (m_sysAlgo == null)
            {
                InitEncrypte();
            }

            ICryptoTransform ict = m_sysAlgo.CreateEncryptor();
            byte[] byteCipher = ict.TransformFinalBlock(byteData, 0, byteData.Length);

            // For example, a 20-byte input is padded by PKCS7 to 32 cipher bytes; with nType 4 the
            // output is 36 bytes and starts with 00 00 00 14.
            byte[] byteEncrypted = new byte[byteCipher.Length + nType];

            // If nType is neither 2 nor 4, no length is written and the prefix bytes stay zero.
            switch (nType)
            {
                case 2://sizeof(short)
                    {
                        BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)byteData.Length)).CopyTo(byteEncrypted, 0);
                    }
                    break;
                case 4://sizeof(int)
                    {
                        BitConverter.GetBytes(IPAddress.HostToNetworkOrder(byteData.Length)).CopyTo(byteEncrypted, 0);
                    }
                    break;
            }
            byteCipher.CopyTo(byteEncrypted, nType);

            return byteEncrypted;
        }

        //Int，short转化byte，中间字节序互相转化
        public static byte[] Decrypte(byte[] byteData, int nType)
        {
            if (m_sysAlgo == null)
            {
                InitEncrypte();
            }


            // Turns the prefix back into host order; the ushort and uint casts keep the length
            // non-negative.
            uint n = 0;
            switch (nType)
            {
                case 2://sizeof(short)
                    {
                        n = (ushort)IPAddress.NetworkToHostOrder((short)BitConverter.ToUInt16(byteData, 0));
                    }
                    break;
                case 4://sizeof(int)
                    {
                        n = (uint)IPAddress.NetworkToHostOrder((int)BitConverter.ToUInt32(byteData, 0));
                    }
                    break;
            };

            // Builds the decryptor from the same key and IV constants that InitEncrypte gives the
            // shared algorithm.
            ICryptoTransform ict = m_sysAlgo.CreateDecryptor(ParseHexString(m_strKey.Substring(0, 32)), ParseHexString(m_strIV.Substring(0, 32)));
            byte[] out_byte = new byte[n];	// should be fine, PKCS/CBC 同长度， padding padded buffer will auto adjust
            // Skips the nType prefix bytes; the transform removes the PKCS7 padding, so a 36-byte
            // file yields 32 cipher bytes and then 20 plain bytes, matching n = 20.
            byte[] byteDecrypted = ict.TransformFinalBlock(byteData, nType, byteData.Length - nType);
            System.Array.Copy(byteDecrypted, out_byte, n);
            return out_byte;
        }

        public static byte[] ReadFile(string strPath)
        {
            byte[] arrBytes = null;

            // On iOS the file is read through WWW instead of File.Exists, and the loop blocks
            // until the request finishes; arrBytes stays null if the request reports an error.
            if (File.Exists(strPath) || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    WWW www = new WWW(strPath);
                    while (!www.isDone)
                    { }
                    if (string.IsNullOrEmpty(www.error))
                    {
                        arrBytes = www.bytes;
                    }
                    www.Dispose();
                }
                else
                {
                    using (Stream stream = File.OpenRead(strPath))
                    {
                        arrBytes = new byte[stream.Length];
                        // Reads the whole file into a buffer sized from the stream length in a
                        // single call.
                        stream.Read(arrBytes, 0, arrBytes.Length);
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }
            else
            {
                DebugLog("BELNELIO:GameData配置文件不存在");
            }

            return arrBytes;
        }

    }
}
