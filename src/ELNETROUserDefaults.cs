using UnityEngine;
using System.Collections;
using System.IO;

public class ELNETROUserDefaults
{
	private static ELNETROUserDefaults _instance = null;
	private static Hashtable _data = null;
	private static string ext = ".dat";
	private static string userDefaultsFilePath = Application.temporaryCachePath + "/userdefaults" + ext;
	public static ELNETROUserDefaults standardUserDefaults
	{
		get
		{
			if(_instance==null) 
			{
				_instance = new ELNETROUserDefaults();	
			}
			// Every access reloads the file and replaces _data, so changes not yet written by
			// synchronize are lost when standardUserDefaults is read again.
			if(File.Exists(userDefaultsFilePath))
			{
				string content = File.ReadAllText(userDefaultsFilePath);
				if(content!=null)
				{
					_data = new Hashtable();
					PListManager.ParsePListFile(content, ref _data, true, false);
				}
				else
				{
					_data = new Hashtable();
				}
			}
			else
			{
					_data = new Hashtable();
			}
			return _instance;
		}
	}
	public object objectForKey(string keyName)
	{
		if(_data!=null)
		{
			return _data[keyName];
		}
		return null;
	}
	public void setObjectForKey(string keyName, object obj)
	{
		// Existing keys are overwritten in place; new keys go through Add, creating the table if
		// it is still null.
		if(objectForKey(keyName)!=null)
		{
			_data[keyName] = obj;
		}
		else
		{
			if(_data==null) _data = new Hashtable();
			_data.Add(keyName, obj);
		}
	}
	public void removeObjectForKey(string keyName)
	{
		if(_data!=null)
		{
			_data.Remove(keyName);
		}
	}
	public void clearUserDefaults()
	{
		// This only empties memory; the file keeps its old contents until synchronize runs.
		_data = new Hashtable();
	}
	public void synchronize()
	{
		PListManager.SavePlistToFile(userDefaultsFilePath, _data, true, false);
	}
}
