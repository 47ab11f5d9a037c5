/*
 * Makes random strings from a character pool, and the MD5 variants hash such a string into
 * hexadecimal text.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class RandomString : MonoBehaviour
{
	public static string Normal(int iLength, string strCharPool = null)
	{
		if (string.IsNullOrEmpty(strCharPool))
		{
			// The built-in pool is used when none is given or the given one is empty.
			strCharPool = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvw" + " xyz1234567890";
		}

		// A length of 0 gives an empty string.
		char[] acOut = new char[iLength];

		for (int i = 0; i < acOut.Length; i++)
		{
			acOut[i] = strCharPool[UnityEngine.Random.Range(0, strCharPool.Length)];
		}

		return new string(acOut);
	}

	public static string Normal(int iMinLength, int iMaxLength, string strCharPool = null)
	{
		// Random.Range excludes its upper bound for ints, so the +1 makes iMaxLength reachable: 3
		// and 5 give a length of 3, 4 or 5.
		return Normal(UnityEngine.Random.Range(iMinLength, iMaxLength + 1), strCharPool);
	}

	public static string MD5(int iSorceLength, string strCharPool = null)
	{
		return ToMD5(Normal(iSorceLength, strCharPool));
	}
	public static string MD5(int iMinSourcrLength, int iMaxSourceLength, string strCharPool = null)
	{
		return ToMD5(Normal(iMinSourcrLength, iMaxSourceLength, strCharPool));
	}

	public static string ToMD5(string strSource)
	{
		StringBuilder sb = new StringBuilder();
		// The text is encoded as ASCII before hashing.
		byte[] btBytes = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(strSource));

		// The 16 hash bytes become 32 uppercase hex characters.
		for (int i=0; i<btBytes.Length; ++i)
		{
			sb.Append(btBytes[i].ToString("X2"));
		}

		return sb.ToString();
	}
}
