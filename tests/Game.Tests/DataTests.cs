/*
 * Tests the encrypted profile, the user defaults, the localized texts, purchases and friend sync,
 * each on an emptied data folder with no singletons made. The profile tests change the shared
 * ELNETROScenario.Instance, which writes userdata.dat. They then build a new ELNETROScenario,
 * which has to read that file back as a later process would. The other tests call each service
 * directly and check its callback at once, so those callbacks are expected to run before the call
 * returns.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// The game's data and service classes: the encrypted profile, the levels, the texts, purchases and sync.
public class DataTests : Play
{
	/// <summary>
	/// xUnit makes a new instance for each test, so Fresh runs before every test and each one
	/// starts with no file and no singletons.
	/// </summary>
	public DataTests() { Fresh(); }

	static Hashtable Level(ELNETROScenario s, int n) { return s.GetUserDataLevelParams(n); }

	[Fact]
	public void FinishedLevelsAreSavedEncryptedAndReadBack()
	{
		ELNETROScenario s = ELNETROScenario.Instance;
		// Every level is made current and finished in 5 seconds, so the file ends up holding a
		// result for each level, and the last level as the last one opened.
		for (int i = 0; i < s.LevelsCount; i++)
		{
			s.CurrentLevel = i;
			Assert.Equal(i, s.CurrentLevel);
			ArrayList matrix = s.LvlParams.FieldMatrix;
			// A level's field is 8 columns of 8 cells.
			Assert.Equal(8, matrix.Count);
			foreach (ArrayList column in matrix) Assert.Equal(8, column.Count);
			s.LevelCompleted(5f);
		}
		string file = File.ReadAllText(Path.Combine(Data, "userdata.dat"));
		// The plain key "missions" must not appear in the file, so the profile cannot have been
		// saved as readable text.
		Assert.DoesNotContain("missions", file);

		// This fresh object knows nothing of the loop above, so what follows can only come from
		// the file.
		ELNETROScenario again = new ELNETROScenario();
		Hashtable first = Level(again, 0);
		// Compared to 3 decimal places; 5 seconds is worth three stars and a score above zero.
		Assert.Equal(5.0, (double)first["bestTime"], 3);
		Assert.Equal((int)STAR_STATE.SS_THREE_STARS, System.Convert.ToInt32(first["starsCount"]));
		Assert.True(System.Convert.ToInt32(first["hiScore"]) > 0);
		Assert.Equal(s.LevelsCount - 1, again.GetLastOpenedLevel());
		Assert.Equal(s.LevelsCount - 1, again.CurrentLevel);
	}

	[Fact]
	public void DamagedOrWronglyKeyedProfileGivesTheDefault()
	{
		string path = Path.Combine(Data, "userdata.dat");
		ELNETROScenario.Instance.CurrentLevel = 0;
		// Two bad contents: text that is no profile, and the valid saved profile passed once more
		// through EncryptString with true, which the test name treats as a wrong key.
		foreach (string text in new[] { "not a profile", ELNETROSecurity.Instance.EncryptString(File.ReadAllText(path), true) })
		{
			ELNETROScenario.Instance.CurrentLevel = 0;
			// Each pass first saves a good profile with level 1 open, so a reader that kept it
			// would fail the checks below.
			ELNETROScenario.Instance.LevelCompleted(5f);
			File.WriteAllText(path, text);
			ELNETROScenario s = new ELNETROScenario();
			// Unreadable data still gives an initialized scenario, holding the default profile:
			// level 1 blocked and level 0 the last opened.
			Assert.True(s.Initialized);
			Assert.True((bool)Level(s, 1)["blocked"]);
			Assert.Equal(0, s.GetLastOpenedLevel());
		}
	}

	[Fact]
	public void UserDefaultsKeepTheirKeys()
	{
		ELNETROUserDefaults d = ELNETROUserDefaults.standardUserDefaults;
		// A bool, a double and an int are stored, and each must come back with the same type,
		// since Equal on objects compares the boxed values.
		d.setObjectForKey("fxMute", true);
		d.setObjectForKey("nextGiftTime", 45000.5);
		d.synchronize();
		// Set through one access and written through the next.
		ELNETROUserDefaults.standardUserDefaults.setObjectForKey("countUsed", 4);
		ELNETROUserDefaults.standardUserDefaults.synchronize();
		// Drops the instance so the next access reads only what synchronize wrote to disk.
		Fresh2();
		Assert.Equal(true, ELNETROUserDefaults.standardUserDefaults.objectForKey("fxMute"));
		Assert.Equal(45000.5, ELNETROUserDefaults.standardUserDefaults.objectForKey("nextGiftTime"));
		Assert.Equal(4, ELNETROUserDefaults.standardUserDefaults.objectForKey("countUsed"));
	}

	// The same data folder, read by a new process.
	static void Fresh2()
	{
		// Clears the private static _instance by reflection; the data folder is left as it is.
		typeof(ELNETROUserDefaults).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
	}

	[Theory]
	[InlineData(SystemLanguage.English, "Connecting...")]
	[InlineData(SystemLanguage.Russian, "Подключение...")]
	public void TextsFollowTheSystemLanguage(SystemLanguage language, string expected)
	{
		Application.systemLanguage = language;
		GameObject panel = new GameObject("panel");
		GameObject label = new GameObject("Connecting", typeof(RectTransform));
		label.transform.SetParent(panel.transform);
		label.AddComponent<UnityEngine.UI.Text>();
		panel.AddComponent<ChangeLocalizationText>();
		// The text is already set when AddComponent returns, so it is chosen from the language set
		// above.
		Assert.Equal(expected, label.GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void PurchasesAreUnpaidUnlessApprovedAndCreditedOnce()
	{
		bool paid = true;
		// paid starts true, so the check fails both when the callback reports success and when it
		// never runs.
		ELNETROPurchases.Instance.PurchaseProduct(PURCHASE_TYPE.PT_ENERGY_1, (ok, energy, id) => paid = ok);
		Assert.False(paid);

		int currency = ELNETROScenario.Instance.EnergyCurrency, bought = 0;
		string transaction = null;
		// Approval lets the next purchase succeed, and its callback hands over the energy bought
		// and a transaction id.
		Billing.ApproveNextPurchase();
		ELNETROPurchases.Instance.PurchaseProduct(PURCHASE_TYPE.PT_ENERGY_1, (ok, energy, id) => { bought = energy; transaction = id; });
		Assert.True(ELNETROScenario.Instance.PurchaseEnergy(transaction, bought));
		// The same transaction id is refused a second time, so energy is credited only once.
		Assert.False(ELNETROScenario.Instance.PurchaseEnergy(transaction, bought));
		// The credited sum must be saved, since a new scenario reads it from the file.
		Assert.Equal(currency + bought, new ELNETROScenario().EnergyCurrency);
	}

	[Fact]
	public void SyncShortOfMoneyAnswersNoMoney()
	{
		Prime31.FacebookCombo.Account = "7:Ann";
		ELNETROSocial.Instance.LoginTo(false);
		Assert.True(ELNETROSocial.Instance.IsFBLogged());
		SYNC_DATA_RESULT answer = SYNC_DATA_RESULT.SDR_ERROR;
		int currency = ELNETROScenario.Instance.EnergyCurrency;
		// A price one above the currency gives SDR_NO_MONEY, while a price equal to the currency
		// gives SDR_OK, so the limit is inclusive.
		ELNETROSocial.Instance.SynchronizeUserDataWithFriends(ELNETROScenario.Instance.UserData, (r, profile) => answer = r, currency + 1);
		Assert.Equal(SYNC_DATA_RESULT.SDR_NO_MONEY, answer);
		ELNETROSocial.Instance.SynchronizeUserDataWithFriends(ELNETROScenario.Instance.UserData, (r, profile) => answer = r, currency);
		Assert.Equal(SYNC_DATA_RESULT.SDR_OK, answer);

		// The profile as the game holds it, booster counts included, is taken back whole.
		ELNETROScenario s = ELNETROScenario.Instance;
		s.BoosterBombCount = 2;
		s.SetProfileFacebookID(s.GetProfileFacebookID("7"));
		// The self-assignment goes through the UserData setter, and the booster count of 2 must
		// reach the file through it.
		s.UserData = s.UserData;
		Assert.Equal(2, new ELNETROScenario().BoosterBombCount);
	}
}
