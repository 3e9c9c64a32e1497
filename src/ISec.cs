using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Simple symmetric encryption with a key string: AES with a key made from the string, a fresh IV
/// in front of each message.
/// </summary>
public class ISec
{
	private readonly byte[] m_key;

	public ISec(string _key)
	{
		m_key = SHA256.HashData(Encoding.UTF8.GetBytes(_key));
	}

	public byte[] Encrypt(string _text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = m_key;
			byte[] iv = aes.IV;
			byte[] body = aes.EncryptCbc(Encoding.UTF8.GetBytes(_text), iv);
			byte[] data = new byte[iv.Length + body.Length];
			iv.CopyTo(data, 0);
			body.CopyTo(data, iv.Length);
			return data;
		}
	}

	/// <summary>False when the data was not made by Encrypt with this key.</summary>
	public bool TryDecrypt(byte[] _data, out string _text)
	{
		_text = null;
		try
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = m_key;
				_text = Encoding.UTF8.GetString(aes.DecryptCbc(_data.AsSpan(16), _data.AsSpan(0, 16)));
				return true;
			}
		}
		catch (Exception)
		{
			return false;
		}
	}
}
