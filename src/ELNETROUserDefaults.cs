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
			// The file is read once, when the instance is made; later accesses keep the changes in
			// memory until synchronize writes them.
			if(_instance!=null) 
			{
				return _instance;
			}
			_instance = new ELNETROUserDefaults();	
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
		// Existing keys are overwritten in place; new keys are added, creating the table if it is
		// still null.
		if(objectForKey(keyName)!=null)
		{
			_data[keyName] = obj;
		}
		else
		{
			if(_data==null) _data = new Hashtable();
			_data[keyName] = obj;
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
