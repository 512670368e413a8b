using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The protocol's encryption, used by DkWebJSON for requests sent with ViewTagType 1 and for
/// replies that come as EncryptedData. AES-CBC with PKCS7 padding, the cipher text as Base64.
/// Key = SHA-256 of the UTF-8 bytes of Setting.Client_Pass (32 bytes), IV = MD5 of the UTF-8 bytes
/// of Setting.Client_IV (16 bytes). The same key and IV serve both directions.
/// </summary>
public static class DkCrypto
{
	public static string Encrypt(string plain)
	{
		using (Aes aes = Create())
		using (ICryptoTransform enc = aes.CreateEncryptor())
		{
			byte[] src = Encoding.UTF8.GetBytes(plain);
			return Convert.ToBase64String(enc.TransformFinalBlock(src, 0, src.Length));
		}
	}

	public static string Decrypt(string base64)
	{
		using (Aes aes = Create())
		using (ICryptoTransform dec = aes.CreateDecryptor())
		{
			byte[] src = Convert.FromBase64String(base64);
			return Encoding.UTF8.GetString(dec.TransformFinalBlock(src, 0, src.Length));
		}
	}

	private static Aes Create()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		using (SHA256 sha = SHA256.Create())
			aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(Setting.instance.Client_Pass));
		using (MD5 md5 = MD5.Create())
			aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(Setting.instance.Client_IV));
		return aes;
	}
}
