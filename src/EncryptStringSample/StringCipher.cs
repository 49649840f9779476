/*
 * Encrypts and decrypts the saves files the game writes (data.json as text, datamp.json as bytes)
 * with a pass phrase. Each call derives an AES-256 key from the pass phrase and a fresh random salt
 * (PBKDF2, SHA-256), and stores salt and IV in front of the cipher text, so the same data encrypts
 * differently each time. Text is stored as Base64 of those bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EncryptStringSample
{
	public static class StringCipher
	{
		private const int SaltSize = 16;
		private const int IvSize = 16;
		private const int KeySize = 32;
		private const int Iterations = 10000;

		public static string Encrypt(string plainText, string passPhrase)
		{
			byte[] cipherBytes = Encrypt(Encoding.UTF8.GetBytes(plainText), passPhrase);
			return Convert.ToBase64String(cipherBytes);
		}

		public static string Decrypt(string cipherText, string passPhrase)
		{
			int realLength;
			byte[] plainBytes = Decrypt(Convert.FromBase64String(cipherText), passPhrase, out realLength);
			return Encoding.UTF8.GetString(plainBytes, 0, realLength);
		}

		public static byte[] Encrypt(byte[] plainBytes, string passPhrase)
		{
			byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
			byte[] iv = RandomNumberGenerator.GetBytes(IvSize);

			using (Aes aes = CreateAes(passPhrase, salt, iv))
			using (MemoryStream output = new MemoryStream())
			{
				output.Write(salt, 0, salt.Length);
				output.Write(iv, 0, iv.Length);
				using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					crypto.Write(plainBytes, 0, plainBytes.Length);
					crypto.FlushFinalBlock();
					return output.ToArray();
				}
			}
		}

		/// <summary>
		/// Returns a buffer whose first realLength bytes are the plain data.
		/// </summary>
		public static byte[] Decrypt(byte[] cipherBytes, string passPhrase, out int realLength)
		{
			if (cipherBytes.Length < SaltSize + IvSize)
				throw new CryptographicException("Encrypted data is too short");

			byte[] salt = new byte[SaltSize];
			byte[] iv = new byte[IvSize];
			Buffer.BlockCopy(cipherBytes, 0, salt, 0, SaltSize);
			Buffer.BlockCopy(cipherBytes, SaltSize, iv, 0, IvSize);

			int dataLength = cipherBytes.Length - SaltSize - IvSize;
			byte[] plainBytes = new byte[dataLength];

			using (Aes aes = CreateAes(passPhrase, salt, iv))
			using (MemoryStream input = new MemoryStream(cipherBytes, SaltSize + IvSize, dataLength))
			using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
			{
				realLength = 0;
				int read;
				while (realLength < plainBytes.Length &&
				       (read = crypto.Read(plainBytes, realLength, plainBytes.Length - realLength)) > 0)
				{
					realLength += read;
				}
			}

			return plainBytes;
		}

		private static Aes CreateAes(string passPhrase, byte[] salt, byte[] iv)
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(passPhrase), salt, Iterations,
				HashAlgorithmName.SHA256, KeySize);
			aes.IV = iv;
			return aes;
		}
	}
}
