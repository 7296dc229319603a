using System.Collections;
using System;
using UnityEngine;
using System.IO;
using com.ootii.Cameras;


//-----------------------------------------------------------------
public class ELNETROScenario
//-----------------------------------------------------------------
{
	//Синглетон экземпляр
	private static ELNETROScenario _instance = null;


	public ELNETROScenario()
	{
		Initialize();
	}
	
	public static ELNETROScenario Instance
	{
		get
		{
			if (_instance==null)
			{
				_instance = new ELNETROScenario();
			}
			return _instance;
		}
	}


	private Hashtable missions = null;
	private Hashtable userData = null;
	private string userDataFilePath;
	private string userDataAssetName;
	private string missionDataAssetName;

	private int _currentLevel = -1;
	private LevelsParams _levelParams = null;
	private UserLvlParams _userLvlParams = null;

	private bool _initialized = false;
	private bool _newScore = false;

	//------------------------------------------------------------------------------
	private bool Initialize()
	//------------------------------------------------------------------------------
	{
		missions = null;
		userData = null;
		string postfix = ".dat";
		#if (UNITY_EDITOR) && (!UNITY_WEBPLAYER)
			postfix = ".dat";
		#endif
		#if (!UNITY_EDITOR) && UNITY_WEBPLAYER
			postfix = "_web_argame"+".dat";
		#endif
		#if (!UNITY_EDITOR) && (!UNITY_WEBPLAYER)
			postfix = ".dat";
		#endif

		userDataFilePath = Application.persistentDataPath + "/userdata" + postfix;
		userDataAssetName = "userdata_crypt";
		missionDataAssetName = "missionScenario_crypt";
		_currentLevel = -1;
		_levelParams = null;
		_userLvlParams = null;
		_initialized = true;

		if (!SetScenario_File())
		{
			_initialized = false;
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Ошибка в файле параметров сценария.");
		}
		
		if (!SetUserData_File())
		{
			_initialized = false;
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Ошибка в файле пользоватльских данных.");
		}

		if (_initialized)
		{
			_currentLevel = System.Convert.ToInt32(userData["currentMission"]);
			_userLvlParams = null;
			_levelParams = null;
			LoadScenario_LevelParams(_currentLevel);
			LoadUserData_LevelParams(_currentLevel);	
		}
		return _initialized;
	}

	//Статус инициализации
	public bool Initialized
	//------------------------
	{
		get 
		{
			return _initialized;
		}
	}

	public string HiScore
	//------------------------
	{
		get 
		{
			string result = string.Empty;
			if (userData!=null)
			{
				result = DefineValues.ToTriadString(userData["hiScore"]);
			}
			return result;
		}
	}

	public int HiScoreInt
	//------------------------
	{
		get
		{
			int result = 0;
			if (userData!=null)
			{
				result = System.Convert.ToInt32(userData["hiScore"]);
			}
			return result;
		}
	}

	public int EnergyCurrency
	//------------------------
	{
		get
		{
			int result = 0;
			if (userData!=null)
			{
				result = System.Convert.ToInt32(userData["currency"]);
			}
			return result;
		}
	}

	public int BoosterBombCount
	//------------------------
	{
		get
		{
			int result = 0;
			if (userData!=null)
			{
				result = System.Convert.ToInt16(userData["boosterBombCount"]);
			}
			return result;
		}
		
		set
		{
			if (userData!=null)
			{
				if (value<0) value = 0;
				if (userData.ContainsKey("boosterBombCount"))
				{
					userData["boosterBombCount"]=value;
				}
				else
				{
					userData.Add("boosterBombCount",value);
				}
				SaveCurrentUserData_Profile(userData);
			}
		}
	}

	
	
	public int BoosterSlowerCount
	//------------------------
	{
		get
		{
			int result = 0;
			if (userData!=null)
			{
				result = System.Convert.ToInt16(userData["boosterSlowerCount"]);
			}
			return result;
		}
		
		set
		{
			if (userData!=null)
			{
				if (value<0) value = 0;
				if (userData.ContainsKey("boosterSlowerCount"))
				{
					userData["boosterSlowerCount"]=value;
				}
				else
				{
					userData.Add("boosterSlowerCount",value);
				}

				SaveCurrentUserData_Profile(userData);
			}
		}
	}
	
	public USER_MESS_STATE UserStates {
		//------------------------
		get {
			USER_MESS_STATE result = USER_MESS_STATE.UMS_EMPTY;
			if (userData != null) {
				result = (USER_MESS_STATE)userData ["messagesForUserStates"];						
			}
			return result;
		}
	}

	public int BoosterBombPrice(int index)
	{
		if (index>=DefineValues.boosterBombPrice.Length)
		{
			index = DefineValues.boosterBombPrice.Length-1;
		}
		return DefineValues.boosterBombPrice[index];
		
	}
	
	public int BoosterSlowerPrice(int index)
	{
		if (index>=DefineValues.boosterSlowerPrice.Length)
		{
			index = DefineValues.boosterSlowerPrice.Length-1;
		}
		return DefineValues.boosterSlowerPrice[index];
	}
	
	public int MaxBoosterBombCount(int index)
	{
		if (index>=DefineValues.maxBoosterBombCount.Length)
		{
			index = DefineValues.maxBoosterBombCount.Length-1;
		}
		return DefineValues.maxBoosterBombCount[index];
		
	}
	
	public int MaxBoosterSlowerCount(int index)
	{
		if (index>=DefineValues.maxBoosterSlowerCount.Length)
		{
			index = DefineValues.maxBoosterSlowerCount.Length-1;
		}
		return DefineValues.maxBoosterSlowerCount[index];
	}


	public SYNC_DATA_RESULT RefillLocalBoosterBombCount(int index)
	//------------------------
	{
		SYNC_DATA_RESULT result = SYNC_DATA_RESULT.SDR_OK;
		if (userData!=null)
		{
			if (BoosterBombCount>0)
			{
				result =  SYNC_DATA_RESULT.SDR_ERROR;
			}
			else
			{
				int currency = EnergyCurrency;
				int prise_ = BoosterBombPrice(index);
				if (prise_<=currency)
				{
					userData["currency"] = currency - prise_;
					BoosterBombCount = MaxBoosterBombCount(index);
					result = SYNC_DATA_RESULT.SDR_OK ;
				}
				else
				{
					result =  SYNC_DATA_RESULT.SDR_NO_MONEY;
				}
			}
		}
		else
		{
			result = SYNC_DATA_RESULT.SDR_ERROR;
		}
		
		return result;
	}
	
	public SYNC_DATA_RESULT RefillLocalBoosterSlowerCount(int index)
	//------------------------
	{
		SYNC_DATA_RESULT result = SYNC_DATA_RESULT.SDR_OK;
		if (userData!=null)
		{
			if (BoosterSlowerCount>0)
			{
				result =  SYNC_DATA_RESULT.SDR_ERROR;
			}
			else
			{
				int currency = EnergyCurrency;
				int prise_ = BoosterSlowerPrice(index);
				if (prise_<=currency)
				{
					userData["currency"] = currency - prise_;
					BoosterSlowerCount = MaxBoosterSlowerCount(index);
					result = SYNC_DATA_RESULT.SDR_OK ;
				}
				else
				{
					result =  SYNC_DATA_RESULT.SDR_NO_MONEY;
				}
			}
			
		}
		else
		{
			result =  SYNC_DATA_RESULT.SDR_ERROR;
		}
		
		return result;
	}

	public bool tryRefillBoosters()
	{
		if (userData!=null)
		{
			USER_MESS_STATE currState = (USER_MESS_STATE)System.Convert.ToInt32(userData["messagesForUserStates"]);
			if (((currState & USER_MESS_STATE.UMS_REFILLED_BOMB) == USER_MESS_STATE.UMS_REFILLED_BOMB) ||
			    ((currState & USER_MESS_STATE.UMS_REFILLED_SLOWER) == USER_MESS_STATE.UMS_REFILLED_SLOWER))
			{
				return true;
			}
		}
		return false;
	}

	public bool tryRefillBoosterBomb(bool toFix = false)
	{
		if (CurrentLevel < DefineValues.levelToRefillBomb)
		{
			return false;
		}
		if (userData!=null)
		{
			USER_MESS_STATE currState = (USER_MESS_STATE)System.Convert.ToInt32(userData["messagesForUserStates"]);
			if ((currState & USER_MESS_STATE.UMS_REFILLED_BOMB) != USER_MESS_STATE.UMS_REFILLED_BOMB)
			{
				if (toFix)
				{
					userData["boosterBombCount"] = MaxBoosterBombCount(1);
					userData["messagesForUserStates"] = System.Convert.ToInt32(currState|USER_MESS_STATE.UMS_REFILLED_BOMB);
					SaveCurrentUserData_Profile(userData);
				}
			
				return true;
			}
		}
		return false;
	}
	
	public bool tryRefillBoosterSlower(bool toFix = false)
	{
		if (CurrentLevel < DefineValues.levelToRefillSlower)
		{
			return false;
		}
		if (userData!=null)
		{
			USER_MESS_STATE currState = (USER_MESS_STATE)System.Convert.ToInt32(userData["messagesForUserStates"]);
			if ((currState & USER_MESS_STATE.UMS_REFILLED_SLOWER) != USER_MESS_STATE.UMS_REFILLED_SLOWER)
			{
				if (toFix)
				{
					userData["boosterSlowerCount"] = MaxBoosterSlowerCount(1);
					userData["messagesForUserStates"] = System.Convert.ToInt32(currState|USER_MESS_STATE.UMS_REFILLED_SLOWER);
					SaveCurrentUserData_Profile(userData);
				}
				
				return true;
			}
		}
		return false;
	}

	public bool refillAllBoosters()
	{
		if (userData!=null)
		{
			USER_MESS_STATE currState = (USER_MESS_STATE)System.Convert.ToInt32(userData["messagesForUserStates"]);
			if ((currState & USER_MESS_STATE.UMS_REFILLED_BOMB) == USER_MESS_STATE.UMS_REFILLED_BOMB)
			{
				userData["boosterBombCount"] = MaxBoosterBombCount(1);
			}
			if ((currState & USER_MESS_STATE.UMS_REFILLED_SLOWER) == USER_MESS_STATE.UMS_REFILLED_SLOWER)
			{
				userData["boosterSlowerCount"] = MaxBoosterSlowerCount(1);
			}
			SaveCurrentUserData_Profile(userData);
		
			return true;
		}
		return false;
	}


	public bool tryConnectToFb()
	{
		if (CurrentLevel < DefineValues.levelToTryFBConnect)
		{
			return false;
		}
		if (!EmptyFBProfile)
		{
			return false;
		}
		if (userData!=null)
		{
			USER_MESS_STATE currState = (USER_MESS_STATE)System.Convert.ToInt32(userData["messagesForUserStates"]);
			if ((currState & USER_MESS_STATE.UMS_CONNECTED_TO_FB) != USER_MESS_STATE.UMS_CONNECTED_TO_FB)
			{
				userData["messagesForUserStates"] = System.Convert.ToInt32(currState|USER_MESS_STATE.UMS_CONNECTED_TO_FB);
				SaveCurrentUserData_Profile(userData);
				return true;
			}
		}
		return false;
	}

	public bool NoAds {
		get {
			bool result = false;
			if (userData != null) {
				result = System.Convert.ToBoolean(userData ["noAds"]);						
			}
			return result;
		}
	}

	public string UserFBName {
		get {
			string result = ELNETROLocalizationManager.sharedManager.localizedStringForKey ("PlayerName");
			if (userData != null) {
				if (!EmptyFBProfile) {
					result = System.Convert.ToString (userData ["fbName"]);

				}						
			}
			return result;
		}
	}

	public string UserFBID {
		get {
			string result = string.Empty;
			if (userData != null) {
				if (!EmptyFBProfile) {
					result = System.Convert.ToString (userData ["fbId"]);
				}						
			}
			return result;
		}
	}

	public bool NewScore {
		get{
			return _newScore;
		}
		set{
			_newScore = value;
		}
	}

	public int CurrentLevel {
		get {
			return _currentLevel;
		}
		
		set {
			if (_currentLevel == value) {
				return;
			}
			
			if (userData != null) {
				ArrayList missions_ = userData ["missions"] as ArrayList;
				int missionsCount = missions_.Count;
				if ((value < missionsCount) && (value >= 0)) {
					// Если уровень заблокирован, то ничего не делаем
					Hashtable levelUserData_ = missions_ [value] as Hashtable;
					bool blocked = (bool)levelUserData_ ["blocked"];
					if (blocked) {
						return;
					}
					
					_currentLevel = value;
					_userLvlParams = null;
					_levelParams = null;
					LoadScenario_LevelParams (_currentLevel);
					LoadUserData_LevelParams (_currentLevel);
					userData ["currentMission"] = _currentLevel;
					SaveCurrentUserData_Profile (userData);
					
				}
			}
		}
	}

	public void SetNoAds() {
		if (userData != null) {
			userData ["noAds"] = true;
			SaveCurrentUserData_Profile (userData);
		}
	}

	public int LevelsCount {
		//------------------------
		get {
			if (userData != null) {
				ArrayList missions_ = userData ["missions"] as ArrayList;
				return missions_.Count;
			} else {
				return 0;
			}
		}
	}	

	public bool EmptyFBProfile {
		get {
			if ((userData != null) && 
			    (userData.ContainsKey ("fbId")) && 
			    (userData.ContainsKey ("fbName")) && 
			    (userData.ContainsKey ("fbToken"))) {
				return false;
			}
			return true;
		}
	}
	

	//Загруженные параметры уровня (Level 1 Level Description - Mission Scenario)
	//------------------------ 
	public LevelsParams LvlParams {
		get { 
			return _levelParams;
		} 
	}

	//Загруженные параметры уровня (User Level Params)
	//------------------------ 
	public UserLvlParams UserParams {
		get {
			return _userLvlParams;
		}
	}
	
	//Hashtable с пользовательскими данными из файла
	//------------------------ 
	public Hashtable UserData {
		get { 
			return userData; 
		}
		set { 
			int _boosterBombCount = 0;
			int _boosterSlowerCount = 0;
			if (userData != null)
			{
				_boosterBombCount = System.Convert.ToInt16(userData["boosterBombCount"]);		
				_boosterSlowerCount = System.Convert.ToInt16(userData["boosterSlowerCount"]);		
			}

			userData = value;
			userData["boosterBombCount"] = _boosterBombCount;
			userData["boosterSlowerCount"] = _boosterSlowerCount;
			SaveCurrentUserData_Profile(userData);

			LoadUserData_LevelParams(_currentLevel);	
		}
	} 

	public Hashtable GetProfileFacebookID(string fbId)
	//---------------------
	{
		string fbIdNow_ = System.Convert.ToString(userData["fbId"]);
		if ((fbId == fbIdNow_) || (fbIdNow_ == string.Empty)) {
			return userData;
		}
		Hashtable usrFile = new Hashtable ();
		LoadUserData_File(ref usrFile);
		
		if (usrFile != null) {
			
			ArrayList profiles_ = usrFile ["profiles"] as ArrayList;
			int curProfile_ = -1;
			for (int i=0; i<profiles_.Count; i++)
			{
				Hashtable tmpProfile_ = profiles_ [i] as Hashtable;
				string fbId_ = System.Convert.ToString (tmpProfile_ ["fbId"]);
				if (fbId_ == fbId)
				{
					curProfile_ = i;
					break;
				}
			}

			if (curProfile_ != -1)
			{
				return (profiles_ [curProfile_] as Hashtable);
			}
			else
			{
				TextAsset userDataDefault = Resources.Load(userDataAssetName) as TextAsset;
				string data = userDataDefault.text;
				Hashtable usrDefaultFile = new Hashtable ();
				PListManager.ParsePListFile(data, ref usrDefaultFile, true, true);
				return usrDefaultFile;  
			}
		}

		return userData;
	}

	public void SetProfileFacebookID(Hashtable usrData)
	//---------------------
	{
		int _boosterBombCount = 0;
		int _boosterSlowerCount = 0;
		if (userData != null)
		{
			_boosterBombCount = System.Convert.ToInt16(userData["boosterBombCount"]);		
			_boosterSlowerCount = System.Convert.ToInt16(userData["boosterSlowerCount"]);		
		}
		
		usrData["boosterBombCount"] = _boosterBombCount;
		usrData["boosterSlowerCount"] = _boosterSlowerCount;

		string fbId_ = System.Convert.ToString(usrData["fbId"]);

		Hashtable usrFile = new Hashtable ();
		LoadUserData_File(ref usrFile);
		
		if (usrFile != null) {
			ArrayList profiles_ = usrFile ["profiles"] as ArrayList;
			int curProfile_ = System.Convert.ToInt32(usrFile["currProfile"]);
			int curFileProfile_ = -1;

			for (int i=0; i<profiles_.Count; i++)
			{
				Hashtable tmpProfile_ = profiles_ [i] as Hashtable;
				string fbIdTmp_ = System.Convert.ToString (tmpProfile_ ["fbId"]);
				if (fbIdTmp_ == fbId_)
				{
					curFileProfile_ = i;
					break;
				}
			}


			if (curFileProfile_ != -1)
			{
				usrFile["currProfile"] = curFileProfile_;
				profiles_ [curFileProfile_] = usrData;
			}
			else
			{
				Hashtable tmpProfile_ = profiles_ [curProfile_] as Hashtable;
				string fbIdTmp_ = System.Convert.ToString (tmpProfile_ ["fbId"]);
				if (fbIdTmp_ == string.Empty)
				{
					profiles_ [curProfile_] = usrData;
				}
				else
				{
					profiles_.Add(usrData);
					usrFile["currProfile"] = profiles_.Count-1;
				}
			}
			
			PListManager.SavePlistToFile(userDataFilePath, usrFile, true, false);
			Initialize();

		}
		
		
	}

	public Hashtable GetUserDataLevelParams(int lvlNum)
	{
		if (userData != null) 
		{
			ArrayList missions_ = userData ["missions"] as ArrayList;
			int missionsCount = missions_.Count;
			if ((lvlNum >= missionsCount) || (lvlNum < 0)) {
				return null;
			}
			return missions_ [lvlNum] as Hashtable;
		}
		return null;
	}
	
	
	public int GetLastOpenedLevel()
	//---------------------
	{
		if (userData== null) 
		{
			return -1;
		}

		return System.Convert.ToInt32(userData["lastOpenedMission"]);
	}
	
	
	//Стоимость разблокирования уровня
	public int GetUnblockLevelPrice(int lvlNum) {
		//------------------------
		if (missions == null) {
			return 0;
		}
		
		ArrayList missions_ = missions ["missions"] as ArrayList;
		int missionsCount = missions_.Count;
		if ((lvlNum >= missionsCount) || (lvlNum < 0)) {
			return 0;
		}
		Hashtable levelData = missions_ [lvlNum] as Hashtable;
		return System.Convert.ToInt32 (levelData ["price"]);
		
	}

	//Доступные бустеры
	public int GetBoostersPermissions(int lvlNum) {
		//------------------------
		if (missions == null) {
			return 0;
		}
		
		ArrayList missions_ = missions ["missions"] as ArrayList;
		int missionsCount = missions_.Count;
		if ((lvlNum >= missionsCount) || (lvlNum < 0)) {
			return 0;
		}
		Hashtable levelData = missions_ [lvlNum] as Hashtable;
		return System.Convert.ToInt32 (levelData ["boosters"]);

	}

	
	public void LevelCompleted(float _time)
	//------------------------
	{
		SaveUserData_LevelCompleted(CurrentLevel,_time);
	}	
	
	public string GetMissionName(int lvlNum)
	//------------------------
	{
		if (missions == null) {
			return null;
		}
		
		ArrayList missions_ = missions ["missions"] as ArrayList;
		int missionsCount = missions_.Count;
		if ((lvlNum >= missionsCount) || (lvlNum < 0)) {
			return null;
		}
		Hashtable levelData = missions_ [lvlNum] as Hashtable;
		return (string)levelData ["levelName"];
	}
	
	public bool PurchaseEnergy (string transactionID, int sum)
	{
		if (userData!=null)
		{
			
			if (userData.ContainsKey("purchases"))
			{
				ArrayList purchaseIDs_ = userData["purchases"] as ArrayList;
				bool isNotDublicated = false;
				foreach(Hashtable tmpP_ in purchaseIDs_)
				{
					string tmpIDs_ = System.Convert.ToString(tmpP_["transactionID"]);
					if (tmpIDs_ == transactionID)
					{
						isNotDublicated = true;
						break;
					}
				}
				
				if (isNotDublicated)
				{
					return false;
				}
				else
				{
					Hashtable purchase_ = new Hashtable();
					purchase_.Add("transactionID",transactionID);
					purchase_.Add("sum",sum);
					purchaseIDs_.Add(purchase_);
					int currency = System.Convert.ToInt32(userData["currency"]);
					userData["currency"] = currency + sum;
					SaveCurrentUserData_Profile(userData);
					return true;
				}
			} 
			else 
			{
				Hashtable purchase_ = new Hashtable();
				purchase_.Add("transactionID",transactionID);
				purchase_.Add("sum",sum);
				ArrayList purchases_ = new ArrayList(1){purchase_};
				userData.Add("purchases",purchases_);
				int currency = System.Convert.ToInt32(userData["currency"]);
				userData["currency"] = currency + sum;
				SaveCurrentUserData_Profile(userData);
				return true;
				
			}
		}
		return false;
	}
	
	//Функции для чтения данных из файлов и инициализации сценария
	//===========================================================================================================================
	
	//Удаление с устройства пользовательских данных
	//----------------------------------
	private void RemoveExtUserDataFile()
	{
		if (File.Exists(userDataFilePath))
		{
			File.Delete(userDataFilePath);
		}
		Initialize();
	}
	
	//Считывание данных о сценарии (Level 1 General Parameters - Mission Scenario)
	//----------------------------------
	private bool SetScenario_File()
	{
		TextAsset missionData = Resources.Load(missionDataAssetName) as TextAsset;
		if (missionData == null)
		{
			return false;
		}

		if (missions == null) {
			missions = new Hashtable ();

			string data = missionData.text;
			return PListManager.ParsePListFile(data, ref missions, true, true);

		}
		
		
		
		return true;
	}
	
	//создание файла с пользовательскими данными из ассетов
	//-------------------------------------
	private void CreateNewUserData_File(ref Hashtable usrData)
	{
		string data = null;
		
		TextAsset userDataDefault = Resources.Load(userDataAssetName) as TextAsset;
		data = userDataDefault.text;

		PListManager.ParsePListFile(data, ref usrData, true, true);

		Hashtable usrFile = new Hashtable();	//temp Hashtable
		usrFile["version"] = DefineValues.versionUserDataFile;
		usrFile["currProfile"] = 0;
		ArrayList profiles = new ArrayList();
		profiles.Add(usrData);
		usrFile["profiles"] = profiles;

		PListManager.SavePlistToFile(userDataFilePath, usrFile, true, false);
		
	}
	
	//Check the AssetPath and load the userData
	//----------------------
	private void LoadCurrentUserData_Profile(ref Hashtable usrData)
	{
		usrData = null;
		string _path = userDataFilePath;
		
		if (File.Exists(_path))
		{
			
			string data = File.ReadAllText(_path);
			
			Hashtable usrFile = new Hashtable();
			if ((data != null) && PListManager.ParsePListFile(data, ref usrFile, true, false))
			{
				if (usrFile.ContainsKey("version") &&
				    usrFile.ContainsKey("currProfile") &&
				    usrFile.ContainsKey("profiles"))
				{
					
					int version_ = System.Convert.ToInt32(usrFile["version"]);
					int currProfile_ = System.Convert.ToInt32(usrFile["currProfile"]);
					ArrayList profiles_ = usrFile["profiles"] as ArrayList;
					if ((currProfile_ < profiles_.Count) && (version_ == DefineValues.versionUserDataFile))
					{
						usrData = profiles_[currProfile_] as Hashtable;
					}
				}
			}
		}//File.Exists
		
	}
	
	//Check the AssetPath and load the userData
	//----------------------
	private void LoadUserData_File(ref Hashtable usrFile)
	{
		usrFile = null;
		if (File.Exists(userDataFilePath))
		{
			
			string data = File.ReadAllText(userDataFilePath);
			
			usrFile = new Hashtable();
			if ((data != null) && PListManager.ParsePListFile(data, ref usrFile, true, false))
			{
				if (usrFile.ContainsKey("version") &&
				    usrFile.ContainsKey("currProfile") &&
				    usrFile.ContainsKey("profiles"))
				{
					
					int version_ = System.Convert.ToInt32(usrFile["version"]);
					int currProfile_ = System.Convert.ToInt32(usrFile["currProfile"]);
					ArrayList profiles_ = usrFile["profiles"] as ArrayList;
					if ((currProfile_ < profiles_.Count) && (version_ == DefineValues.versionUserDataFile))
					{
						return ;
					}
					else 
					{
						usrFile = null;
						return;
					}

				}
			}
			usrFile = null;
			return;
		}//File.Exists
		return;
	}
	
	//сохранить пользовательские данные в файл (Profile)
	//-------------------------------------
	private void SaveCurrentUserData_Profile(Hashtable usrData)
	{
		if (File.Exists(userDataFilePath))
		{
			
			string data = File.ReadAllText(userDataFilePath);
			
			Hashtable usrFile = new Hashtable();
			if ((data != null) && PListManager.ParsePListFile(data, ref usrFile, true, false))
			{
				int currProfile_ = System.Convert.ToInt32(usrFile["currProfile"]);
				ArrayList profiles_ = usrFile["profiles"] as ArrayList;
				
				profiles_[currProfile_] = usrData;
				
				PListManager.SavePlistToFile(userDataFilePath, usrFile, true, false);
				return;
				
				
			}
		}
		
		Hashtable usrFile_new = new Hashtable();	//temp Hashtable
		usrFile_new["version"] = DefineValues.versionUserDataFile;
		usrFile_new["currProfile"] = 0;
		ArrayList profiles_new = new ArrayList();
		profiles_new.Add(usrData);
		usrFile_new["profiles"] = profiles_new;
		PListManager.SavePlistToFile(userDataFilePath, usrFile_new, true, false);
	}

	//Считывание пользовательских данных
	//-------------------------------------
	private bool SetUserData_File()
	{

		LoadCurrentUserData_Profile(ref userData);

		if (userData==null)
		{
			CreateNewUserData_File(ref userData);
		}

		return true;
		
	}
	
	
	
	//Считывание параметров уровня (User Level Params)
	//-------------------------------------
	private bool LoadUserData_LevelParams(int lvlNum) {
		if (userData == null) {
			return false;
		}
		
		
		ArrayList missions_ = userData ["missions"] as ArrayList;
		int missionsCount = missions_.Count;
		if ((lvlNum >= missionsCount) || (lvlNum < 0)) {
			return false;
		}
		Hashtable levelUserData = missions_ [lvlNum] as Hashtable;

		_userLvlParams = new UserLvlParams(levelUserData);
		return true;
	}
	
	
	//сохранить результат прохождения уровня
	//-------------------------------------
	private bool SaveUserData_LevelCompleted(int lvlNum, float _time) {
		if (userData == null) {
			return false;
		}
		
		ArrayList missions_ = userData ["missions"] as ArrayList;
		int missionsCount = missions_.Count;
		int hiScore = 0;
		bool newScore = false;
		if ((lvlNum >= missionsCount) || (lvlNum < 0)) {
			return false;
		}
		Hashtable userRes_ = LvlParams.CalculateScore(_time);
		
		Hashtable levelUserData_ = missions_ [lvlNum] as Hashtable;
		
		
		//разблокируем следующий уровень, если есть
		//----------------------------
		if ((lvlNum + 1) < missionsCount) {
			
			Hashtable levelUserDataNext_ = missions_ [lvlNum + 1] as Hashtable;
			
			levelUserDataNext_ ["blocked"] = false;
			
			int lastOpenedMission = System.Convert.ToInt32(userData["lastOpenedMission"]);
			if (lvlNum >= lastOpenedMission)
			{
				userData ["lastOpenedMission"] = lvlNum+1;
			}
		}
		
		float _bestTime = _time;
		
		int _score = System.Convert.ToInt32 (userRes_ ["score"]);
		STAR_STATE _starsCount = (STAR_STATE)System.Convert.ToInt32 (userRes_ ["starsCount"]);
		
		
		double _lvlBestTime = System.Convert.ToDouble(levelUserData_ ["bestTime"]);
		int _lvlHiScore = System.Convert.ToInt32(levelUserData_ ["hiScore"]);
		STAR_STATE _lvlStarsCount = (STAR_STATE)System.Convert.ToInt32 (levelUserData_ ["starsCount"]);
		
		//проверить результат
		if ((_bestTime < _lvlBestTime) || (_lvlBestTime == 0))
		{
			levelUserData_ ["bestTime"] = System.Convert.ToDouble(_bestTime);
			newScore = true;
		}
		if (_score > _lvlHiScore) 
		{
			levelUserData_ ["hiScore"] = _score;
			newScore = true; 
		}
		if (_starsCount > _lvlStarsCount)
		{
			levelUserData_ ["starsCount"] = System.Convert.ToInt32(_starsCount);
			newScore = true;
		}
		levelUserData_ ["blocked"] = false;
		if (newScore) {
			NewScore = true;
			_userLvlParams.AddParams(levelUserData_);
			
			foreach (Hashtable missionUserData_ in missions_)
			{
				hiScore += System.Convert.ToInt32(missionUserData_["hiScore"]);
			}
			userData ["hiScore"] = hiScore;

			//Отправить прогресс на сервер, если сервер есть
			ELNETROSocial.Instance.RefreshUsersProgress(lvlNum, _score, hiScore);

			SaveCurrentUserData_Profile (userData);
			ELNETROFlurryAnalitics.Instance.LevelComplete(lvlNum,_score);

		}
		return true;
	}
	
	
	//Считывание параметров уровня (Level 1 Level Description - Mission Scenario)
	//-------------------------------------
	private bool LoadScenario_LevelParams(int lvlNum) {
		if (missions == null) {
			return false;
		}
		
		ArrayList missions_ = missions ["missions"] as ArrayList;
		int missionsCount = missions_.Count;
		if ((lvlNum >= missionsCount) || (lvlNum < 0)) {
			return false;
		}
		Hashtable levelData = missions_ [lvlNum] as Hashtable;
		
		int levelInd = System.Convert.ToInt32 (levelData ["levelInd"]);
		ArrayList levels_ = missions ["levels"] as ArrayList;
		missionsCount = levels_.Count;
		if ((levelInd >= missionsCount) || (levelInd < 0)) {
			return false;
		}
		ArrayList levelMatrix = levels_ [levelInd] as ArrayList;
		
		
		
		
		string _missionName = (string)levelData ["levelName"];
		
		double _freq_send_block = System.Convert.ToDouble (levelData ["freq_send_block"]);
		int _kStar2 = System.Convert.ToInt32 (levelData ["kStar2"]);
		int _kStar3 = System.Convert.ToInt32 (levelData ["kStar3"]);
		int _chance_0 = System.Convert.ToInt32 (levelData ["chance_0"]);
		int _chance_100 = System.Convert.ToInt32 (levelData ["chance_100"]);
		int _planet_type = System.Convert.ToInt32 (levelData ["planet_type"]);
		double _speed = System.Convert.ToDouble (levelData ["speed"]);
		
		////------- added for boss mechanics
		//Преинициализация параметров (во избежарие ввода некорректных значений)
		int _maxTime = System.Convert.ToInt32 (levelData ["maxTime"]);
		int _maxScore = System.Convert.ToInt32 (levelData ["maxScore"]);
		int _minScore = System.Convert.ToInt32 (levelData ["minScore"]);
		double _curveK = System.Convert.ToDouble (levelData ["curveK"]);
		
		if ((_maxTime <= 0) || (_maxTime > 999))
			_maxTime = 999;
		
		if ((_maxScore <= 0) || (_maxScore > 1000000))
			_maxScore = 1000000;
		
		if ((_minScore < 0) || (_minScore > _maxScore))
			_minScore = 0;
		
		if ((_curveK < 0) || (_curveK >= 1.0))
			_curveK = 0.0;
		//Конец преинициализации
		
		bool _boss_level = false;
		int _boss_type = System.Convert.ToInt32 (levelData ["boss_type"]);
		int _boss_time = System.Convert.ToInt32 (levelData ["boss_time"]);
		
		string _msg_head = (string)levelData ["msg_head"];
		string _msg_text = (string)levelData ["msg_text"];
		string _lvlRealName = (string)levelData ["lvl_real_name"];
		string _lvlComment = (string)levelData ["lvl_comment"];
		
		if (_boss_type != 0)
			_boss_level = true;
		
		Hashtable levelParams = new Hashtable();
		levelParams.Add("levelName",_missionName);
		levelParams.Add("freq_send_block",_freq_send_block);
		levelParams.Add("kStar2",_kStar2);
		levelParams.Add("kStar3",_kStar3);
		levelParams.Add("chance_0",_chance_0);
		levelParams.Add("chance_100",_chance_100);
		levelParams.Add("planet_type",_planet_type);
		levelParams.Add("fieldMatrix",levelMatrix);
		
		levelParams.Add("boss_level",_boss_level);
		levelParams.Add("boss_type",_boss_type);
		levelParams.Add("boss_time",_boss_time);
		levelParams.Add("msgHead",_msg_head);
		levelParams.Add("msgText",_msg_text);
		levelParams.Add("lvlRealName",_lvlRealName);
		levelParams.Add("lvlComment",_lvlComment);      
		levelParams.Add("speed",_speed);
		
		levelParams.Add("maxTime",_maxTime);
		levelParams.Add("maxScore",_maxScore);
		levelParams.Add("minScore",_minScore);
		levelParams.Add("curveK",_curveK);
		
		
		_levelParams = new LevelsParams (levelParams);
		
		return true;
	}
	
}
