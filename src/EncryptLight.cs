/*
 * XORs each element with a key derived only from its index, so running the same method twice on
 * its output gives back the input. Both overloads use the same key sequence, and a null argument
 * fails on its Length read.
 */
using System;
using UnityEngine;

namespace Saga
{
	public static class EncryptLight
	{

		public static byte[] encrypt(byte[] data)
		{
			
			byte[] encodeData = new byte[data.Length];
			for(int i = 0;i<data.Length;i++)
			{
				// The key depends on the index alone, e.g. i=0 gives 11, i=2 gives 2+8+2+11=23,
				// and i=3 gives 3+12+3+11=29, all masked to one byte.
				byte key = (byte)((i + (i << (i & 2)) + (i & 7) + 11) & 0xff); 
				encodeData[i] = (byte)(data[i] ^ key);
			}
			return encodeData;
		}
		
		public static String encrypt(String data)
		{
			char[] charData = data.ToCharArray();
			char[] encodeData = new char[data.Length];
			for(int i = 0;i<data.Length;i++)
			{
				// The key is a byte, so only the low eight bits of each char change and higher
				// bits pass through unchanged.
				byte key = (byte)((i + (i << (i & 2)) + (i & 7) + 11) & 0xff); 
				encodeData[i] = (char)(charData[i] ^ key);
			}
			return new String(encodeData);
		}
	}
}
