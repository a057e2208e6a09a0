using System.Security.Cryptography;
using System.Threading;

namespace Saga
{
	/// <summary>
	/// The client's RSA key pair for the key exchange with the auth server: the public key goes to
	/// the server as PEM, the server returns the RC4 shared key encrypted with it (PKCS#1 v1.5),
	/// and Decrypt recovers it with the private key.
	/// </summary>
	public static class RSAUtils
	{
		private const int KEY_SIZE = 2048;

		private static volatile RSA rsaKeyPair;
		private static volatile string publicKeyPem;

		/// <summary>
		/// The key pair, or null until CreatePublicAndPrivateKeyPair has finished.
		/// </summary>
		public static RSA RsaKeyPair
		{
			get { return rsaKeyPair; }
		}

		/// <summary>
		/// The public key as a PEM "PUBLIC KEY" (SubjectPublicKeyInfo) block.
		/// </summary>
		public static string PublicKeyPem
		{
			get { return publicKeyPem; }
		}

		/// <summary>
		/// The RC4 key agreed with the server; null before the first exchange.
		/// </summary>
		public static byte[] SharedKey { get; set; }

		public static void ClearKeyPair()
		{
			RSA old = rsaKeyPair;
			rsaKeyPair = null;
			publicKeyPem = null;
			if (old != null)
			{
				old.Dispose();
			}
		}

		/// <summary>
		/// Generates a new key pair on a worker thread; RsaKeyPair is set when it is done.
		/// </summary>
		public static void CreatePublicAndPrivateKeyPair()
		{
			ThreadPool.QueueUserWorkItem(_ =>
			{
				RSA rsa = RSA.Create(KEY_SIZE);
				string pem = new string(PemEncoding.Write("PUBLIC KEY", rsa.ExportSubjectPublicKeyInfo()));
				// The PEM is published first, so whoever sees the pair also sees its public key.
				publicKeyPem = pem;
				rsaKeyPair = rsa;
			});
		}

		public static byte[] Decrypt(byte[] _data)
		{
			return rsaKeyPair.Decrypt(_data, RSAEncryptionPadding.Pkcs1);
		}
	}
}
