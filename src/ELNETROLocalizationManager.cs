/*
 * Looks up localized strings, loaded once from the localStringsList plist resource, and picks each
 * string's variant by language. Every key maps to a list indexed by language: 1 for Russian, 0 for
 * any other language.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections;

public class ELNETROLocalizationManager : object {
	
	private static ELNETROLocalizationManager _sharedManager = null;
	
	private static Hashtable _localStrings;
	private static SystemLanguage _llType;
	
	public ELNETROLocalizationManager() : base() {
	}
	
	public SystemLanguage LLType {
		get {return _llType;}
		set {_llType = value;}
	}
	
	private int SystemLanguageToInt(SystemLanguage value) {
		switch (value) {
		case SystemLanguage.Russian:
			return 1;
		}
		
		return 0;
	}
	
	private SystemLanguage IntToSystemLanguage(int value) {
		switch (value) {
		case 1:
			return SystemLanguage.Russian;
		}
		
		return SystemLanguage.English;
	}
	
	public static ELNETROLocalizationManager sharedManager {
		get {
			if (_sharedManager == null) {
				
				_sharedManager = new ELNETROLocalizationManager();
				TextAsset file = Resources.Load("localStringsList") as TextAsset;

				// The detected system language replaces any earlier value, so set LLType only
				// after sharedManager exists.
				_llType = Application.systemLanguage;
				if (file != null) {
				    PListManager.ParsePListFile(file.text, ref _localStrings, false, false);
				}
			}
			return _sharedManager;
		}
	}
		
	public string localizedStringForKey(string value) {

		// Returns null when the resource was missing or the key is absent. German, for example,
		// reads index 0, and Unescape turns escape sequences into real characters.
		if (_localStrings == null) return null;
		
		ArrayList arr = _localStrings[value] as ArrayList;
		
		if (arr == null) return null;
		
		int type = SystemLanguageToInt(_llType);
		
		return Regex.Unescape ((string)arr[type]);
	}
	
}
