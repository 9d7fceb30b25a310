using System.Security.Cryptography;
using System.Text;

namespace GAPI
{
	public static class Encryption
	{
		//Lower-case hex of the SHA-1 of the UTF-8 text
		public static string SHA1Sum( string text )
		{
			byte[] hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
			StringBuilder hex = new StringBuilder(hash.Length * 2);
			foreach( byte b in hash )
			{
				hex.Append(b.ToString("x2"));
			}
			return hex.ToString();
		}
	}
}
