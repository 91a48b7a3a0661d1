/*
 * Stores typed values in PlayerPrefs as strings that have been passed through EncryptionManager's
 * DES helpers. Loading reverses the steps: the stored string is decrypted and then parsed. A
 * missing entry, a failed decryption or text that does not parse falls back to the caller's
 * default.
 */
using UnityEngine;

public class DataManager
{
	public DataManager()
	{
	}
	
	//Save and Load Data functions
	public static void saveData(string key,string value){
		PlayerPrefs.SetString(key,EncryptionManager.StringEncryptDES(value,"KEY_HERE"));
	}
	
	public static void saveData(string key,int value){
		PlayerPrefs.SetString(key,EncryptionManager.StringEncryptDES(value.ToString(),"KEY_HERE"));
	}
	
	public static void saveData(string key,float value){
		PlayerPrefs.SetString(key,EncryptionManager.StringEncryptDES(value.ToString(),"KEY_HERE"));
	}
	
	public static void saveData(string key,bool value){
		// Booleans are stored as the text 1 or 0.
		PlayerPrefs.SetString(key,EncryptionManager.StringEncryptDES((value?1:0).ToString(),"KEY_HERE"));
	}
	
	public static string loadData(string key){
		return EncryptionManager.decryptData(key,PlayerPrefs.GetString(key,key),"KEY_HERE");
	}
	
	public static string loadData(string key,string defaultValue){
		// This also catches an absent key, because GetString then returns defaultValue itself.
		if(PlayerPrefs.GetString(key,defaultValue) == defaultValue)
			return defaultValue;
		
		string decrypted = EncryptionManager.decryptData(key,PlayerPrefs.GetString(key,key),"KEY_HERE");
		// decryptData returns an empty string when decryption fails.
		if(decrypted == string.Empty)
			return defaultValue;
		return decrypted;
	}
	
	public static int loadData(string key,int defaultValue){
		try{		
			return int.Parse(loadData(key,defaultValue.ToString()));
		}catch{
			return defaultValue;
		}
	}
	
	public static float loadData(string key,float defaultValue){
		try{
			return float.Parse(loadData(key,defaultValue.ToString()));
		}catch{
			return defaultValue;
		}
	}
	
	public static bool loadData(string key,bool defaultValue){
		try{
			// Here the fallback text is True or False, which int.Parse rejects, so a missing key
			// reaches the catch and returns defaultValue.
			return (int.Parse(loadData(key,defaultValue.ToString()))==1)?true:false;
		}catch{
			return defaultValue;
		}
	}
}
