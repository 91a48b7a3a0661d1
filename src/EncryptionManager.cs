/*
 * Encrypts UTF-8 text with DES into a Base64 string, and decrypts it back, using one shared static
 * IV for both directions. Both helpers catch any exception and return their input unchanged.
 * decryptData turns that unchanged result into an empty string, so callers can detect a failed
 * decrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EncryptionManager
{
	private static byte[] IV = new byte[]{0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
	
	public static string StringEncryptDES(string encryptString,string encryptKey)
    {        
		try{
	        // Only the first eight characters of the key are used; a key shorter than eight
	        // characters throws, and the catch then returns the plain text.
	        byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0,8));
	        byte[] rgbIV = IV;
	        byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
	        DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
	        System.IO.MemoryStream mStream = new System.IO.MemoryStream();
	        CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
	        cStream.Write(inputByteArray, 0, inputByteArray.Length);
	        // FlushFinalBlock writes the padded last block; without it the output would be cut
	        // short.
	        cStream.FlushFinalBlock();
	        cStream.Close();
	
	        return Convert.ToBase64String(mStream.ToArray());
		}catch{
			return encryptString;
		}
    }
 
    public static string StringDecryptDES(string decryptString, string decryptKey)
    {
		try{
	        byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey);
	        byte[] rgbIV = IV;
	        byte[] inputByteArray = Convert.FromBase64String(decryptString);
	        DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();    
	        System.IO.MemoryStream mStream = new System.IO.MemoryStream();
	        CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
	        cStream.Write(inputByteArray, 0, inputByteArray.Length);
	        cStream.FlushFinalBlock();    
	        cStream.Close();    
	
	        return Encoding.UTF8.GetString(mStream.ToArray());
		}catch{
			return decryptString;
		}
    }
	
	public static string decryptData(string key,string encryptData, string decryptKey){
		string decrypted = StringDecryptDES(encryptData,decryptKey);
		// A result equal to the input means StringDecryptDES reached its catch, so the failure is
		// reported as an empty string.
		if(encryptData == decrypted)
			return string.Empty;
		return decrypted;
	}
}
