using System.Text;

namespace Saga
{
	/// <summary>
	/// RC4 stream cipher for the data exchanged with the servers under the shared key. Each
	/// Encrypt or Decrypt call starts a fresh key stream from the key, so one message is one
	/// stream. Text is UTF-8.
	/// </summary>
	public class RC4
	{
		private byte[] key;

		public void SetKey(byte[] _key)
		{
			key = (_key == null) ? null : (byte[])_key.Clone();
		}

		public byte[] Encrypt(string _text)
		{
			return Crypt(Encoding.UTF8.GetBytes(_text ?? string.Empty));
		}

		/// <exception cref="KeyNotException">No key has been set.</exception>
		public string Decrypt(byte[] _data)
		{
			return Encoding.UTF8.GetString(Crypt(_data));
		}

		private byte[] Crypt(byte[] _data)
		{
			if (key == null || key.Length == 0)
			{
				throw new KeyNotException("RC4 key is not set.");
			}

			// Key scheduling.
			byte[] s = new byte[256];
			for (int i = 0; i < 256; i++)
			{
				s[i] = (byte)i;
			}
			for (int i = 0, j = 0; i < 256; i++)
			{
				j = (j + s[i] + key[i % key.Length]) & 0xff;
				byte t = s[i];
				s[i] = s[j];
				s[j] = t;
			}

			// Key stream, combined with the data.
			byte[] result = new byte[_data.Length];
			for (int n = 0, i = 0, j = 0; n < _data.Length; n++)
			{
				i = (i + 1) & 0xff;
				j = (j + s[i]) & 0xff;
				byte t = s[i];
				s[i] = s[j];
				s[j] = t;
				result[n] = (byte)(_data[n] ^ s[(s[i] + s[j]) & 0xff]);
			}
			return result;
		}
	}
}
