/*
 * Encrypts and decrypts strings with DES, turning Unicode text into Base64 and back. Keys come
 * from md5: a master key from a fixed secret, and a user key from that secret plus a
 * device-derived suffix that UserKey can replace. Decrypting needs the same key choice that was
 * used to encrypt.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class ELNETROSecurity
{
	private static ELNETROSecurity _instance = null;
	public static ELNETROSecurity Instance {
		get {
			if (_instance == null)
				_instance = new ELNETROSecurity ();
			return _instance;
		}
	}

	private string masterSecretKey;
	private string userSecretKey;
	private byte[] masterByteKey;
	private byte[] userByteKey;
	private byte[] iv = new byte[] {0x03, 0x58, 0x0D, 0x23, 0x0A, 0x48, 0x1B, 0x65};
	
	
    public ELNETROSecurity()
    {
		masterSecretKey = "MASTER_SECRET_KEY_PLACEHOLDER";
		masterByteKey = md5 (masterSecretKey);
		userSecretKey = masterSecretKey + Gamedonia.Backend.OpenUDIDPlugin.GetOpenUDID ();
		userByteKey = md5 (userSecretKey);	
    }
	
	public string UserKey {
		set {
			// Only the suffix changes; the master key stays as the constructor built it.
			userSecretKey = masterSecretKey + value;
			userByteKey = md5 (userSecretKey);
		}
	}
	    

    public string EncryptString (string s, bool masterKey = false)
    {
		byte[] stringKey = (masterKey ? masterByteKey : userByteKey);
		byte[] inputByteArray = Encoding.Unicode.GetBytes (s);
 	    byte[] retvalue = DES.Create ().CreateEncryptor (stringKey, iv).TransformFinalBlock (inputByteArray, 0, inputByteArray.Length);
		return Convert.ToBase64String (retvalue);
    }	
		
	public string DecryptString (string s, bool masterKey = false)
	{	
		try {
			byte[] stringKey = (masterKey ? masterByteKey : userByteKey);
			byte[] inputByteArray = Convert.FromBase64String (s);
 			byte[] retvalue = DES.Create ().CreateDecryptor (stringKey, iv).TransformFinalBlock (inputByteArray, 0, inputByteArray.Length);
			return Encoding.Unicode.GetString (retvalue);
		} catch {
			// Any exception from Base64 parsing or decryption ends here, so callers get null
			// instead of an exception.
			return null;
		}
	}
	
	private byte[] md5 (string value)
	{
		byte[] tmpSource; 
		byte[] tmpHash; 
		tmpSource = (new UTF8Encoding()).GetBytes(value);      
		tmpHash = (new MD5CryptoServiceProvider()).ComputeHash(tmpSource);     
		string s = string.Empty;
		for (int i = 0; i < tmpHash.Length; i++) {
			s += Convert.ToString (tmpHash [i], 16).PadLeft (2, '0');
		}
		s = s.PadLeft (32, '0');
		byte[] bytes = (new UTF8Encoding()).GetBytes (s);
		// Keeps the first 8 bytes, the key size DES needs: a hash starting 0x0A, 0xF3 gives the
		// text 0af3..., so the key is the bytes of the first eight hex characters.
		System.Array.Resize<byte> (ref bytes, 8);
		return bytes;
	}
}
