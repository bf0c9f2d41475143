using System;
using System.Security.Cryptography;
using System.Text;

public class Md5
{
	// The lowercase hex MD5 of the text's UTF-8 bytes.
	public static string Md5Sum(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}
}
