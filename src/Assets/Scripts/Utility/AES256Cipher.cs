// AES-256 (CBC, PKCS7) text cipher: profile image URLs sent and read through the server, and MemoryCheck's checksums.
// Key: the 32 ASCII bytes below; IV: its first 16 bytes. Cipher text is Base64 of the UTF-8 text's encryption.
using System;
using System.Security.Cryptography;
using System.Text;

public static class AES256Cipher
{
	const string Key = "KakaoRpgClientAes256Key_20141001";
	static readonly Aes m_Aes = CreateAes();

	static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.ASCII.GetBytes(Key);
		return aes;
	}

	static byte[] IV { get { return Encoding.ASCII.GetBytes(Key.Substring(0, 16)); } }

	public static string AES_encrypt(string _input)
	{
		lock (m_Aes)
			return Convert.ToBase64String(m_Aes.EncryptCbc(Encoding.UTF8.GetBytes(_input ?? string.Empty), IV));
	}

	public static string AES_decrypt(string _input)
	{
		if (string.IsNullOrEmpty(_input))
			return string.Empty;
		lock (m_Aes)
			return Encoding.UTF8.GetString(m_Aes.DecryptCbc(Convert.FromBase64String(_input), IV));
	}
}
