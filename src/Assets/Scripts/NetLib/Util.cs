/*
 * AES helpers for the API body: both methods use Rijndael with a 128-bit block, which is AES, in
 * CBC mode with PKCS7 padding, taking raw key and IV bytes from the caller.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

namespace NetLib
{
	internal partial class Util
	{
		// local time diff.
		public static TimeSpan LocalServerTimeDiff;

		// crypt.
		public static byte[] EncryptByte(byte[] prm_key,byte[] prm_iv ,byte[] encryptByte)
		{
			var encAlgorithm = new RijndaelManaged();
			
			encAlgorithm.Padding = PaddingMode.PKCS7;
			encAlgorithm.Mode = CipherMode.CBC;
			encAlgorithm.KeySize = 128;
			encAlgorithm.BlockSize = 128;
			
			byte[] returnByte;
			ICryptoTransform encryptor = encAlgorithm.CreateEncryptor(prm_key, prm_iv);
			MemoryStream msEnc = new MemoryStream();
			using (CryptoStream csEnc = new CryptoStream(msEnc, encryptor, CryptoStreamMode.Write))
			{
				csEnc.Write(encryptByte, 0, encryptByte.Length);
				// FlushFinalBlock writes the padded last block, so the output is the next multiple
				// of 16: 20 bytes give 32, and 16 bytes also give 32.
				csEnc.FlushFinalBlock();
				returnByte = msEnc.ToArray();
			}
			
			return returnByte;
		}
		
		public static byte[] DecryptByte( byte[] prm_key,byte[] prm_iv , byte[] encryptedByte)
		{
			
			var encAlgorithm = new RijndaelManaged();

			
			encAlgorithm.Padding = PaddingMode.PKCS7;
			encAlgorithm.Mode = CipherMode.CBC;
			encAlgorithm.KeySize = 128;
			encAlgorithm.BlockSize = 128;
			
			// A wrong key most often fails the padding check and throws CryptographicException;
			// ReqBase catches that and tries the next key slot.
			ICryptoTransform decryptor = encAlgorithm.CreateDecryptor(prm_key,prm_iv);
			// Plaintext is never longer than the ciphertext, so this buffer holds all of it.
			byte[] readfrombyte = new byte[encryptedByte.Length];
			MemoryStream msDec = new MemoryStream(encryptedByte);
			int n = 0;
			using (CryptoStream csDec = new CryptoStream(msDec, decryptor, CryptoStreamMode.Read))
			{
				for( int r; ( r = csDec.Read( readfrombyte, n, readfrombyte.Length - n ) ) > 0; n += r ) {}	// .NET の CryptoStream は一度に全部を返さない
			}
			Array.Resize( ref readfrombyte, n );	// パディングを除いた平文の長さにする
			return readfrombyte;
		} 
	}


}   // namespace
