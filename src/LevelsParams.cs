using UnityEngine;
using System;
using System.Collections;

public class LevelsParams {
	// Настройки конкретного уровня
	private string levelName = string.Empty;			// Имя уровня
	private double freqSendBlock = 0;					// Интервал выдачи плиток
	private int kStar2 = 0;								// перост для двух звёзд
	private int kStar3 = 0;								// перост для трёх звёзд
	private int chance_0 = 0;							// Шанс выпадение такой плитки
	private int chance_100 = 0;							// Шанс выдачи плитки 
	private int planetType = 0;							// Планета на которой расположен этот уровень
	private ArrayList fieldMatrix;						// Описание игрового поля
	private bool bossLevel = false;						// Признак - уровень босса
	private int bossType = 0;							// Тип босса
	private int bossTime = 0;							// Ограничение времени у босса
	private string msgHead		= string.Empty;			// Заголовок при первом открытии уровня
	private string msgText		= string.Empty;			// пояснительный текст при первом открытии уровня
	private string lvlRealName	= string.Empty;			// Реальное название уровня
	private string lvlComment	= string.Empty;			// Подсказка (что на уровне нужно делать)
	private double speed = 0.0;							// Скорость "подъёма" блоков
	private double maxTime = 0.0;						// Максимально допустимое время
	private double maxScore = 0.0;						// Максимально допустимое кол-во очков
	private double minScore = 0.0;						// Минимально возможное кол-во очков
	private double curveK = 0.0;						// Коэффициет S-образной функции, описывающей связь между временем и очками
	
	/// <summary>
	/// All settings come from one hashtable. AddParams can be called again later to overwrite every
	/// field.
	/// </summary>
	public LevelsParams(Hashtable prm) {
		AddParams(prm);
	}
	
	public string LevelName {
		get { return levelName; }
	}
	
	// Интервал выдачи плиток
	public double FreqSendBlock {
		get { return freqSendBlock; }
	}
	
	public int Chance_0 {
		get { return chance_0; }
	}
	
	public int Chance_100 {
		get { return chance_100; }
	}
	
	public int PlanetType {
		get { return planetType; }
	}
	
	/// <summary>
	/// This returns the stored list itself, so changes made by callers affect this level.
	/// </summary>
	public ArrayList FieldMatrix {
		get { return fieldMatrix; }
	}
	
	// Признак-уровень босса
	public bool BossLevel {
		get { return bossLevel; }
	}
	
	// Тип босса
	public int BossType {
		get { return bossType; }
	}

	// Ограничение времени у босса
	public int BossTime {
		get { return bossTime; }
	}
	

	public string MessageHead {
		get { return msgHead; }
	}
	
	public string MessageText {
		get { return msgText; }
	}
	

	public string LevelRealName {
		get { return lvlRealName; }
	}
	
	public string LevelComment {
		get { return lvlComment; }
	}
	
	public double BlocksSpeed {
		get { return speed; }
	}

	// Заполняем параметры уровня
	public void AddParams(Hashtable prm)  {
		// Missing keys behave differently. Convert turns null into 0, string casts give null, and
		// the bool cast throws. A missing boss_level key therefore aborts loading.
		levelName    = (string)prm["levelName"];
		freqSendBlock = Convert.ToDouble(prm["freq_send_block"]);
		kStar2 		 = Convert.ToInt32(prm["kStar2"]);
		kStar3       = Convert.ToInt32(prm["kStar3"]);
		chance_0      = Convert.ToInt32(prm["chance_0"]);
		chance_100      = Convert.ToInt32(prm["chance_100"]);
		planetType   = Convert.ToInt32(prm["planet_type"]);
		// This is null when the value is absent or is not an ArrayList.
		fieldMatrix  = prm["fieldMatrix"] as ArrayList;
		bossLevel    = (bool)prm["boss_level"];
		bossType     = Convert.ToInt32(prm["boss_type"]);
		bossTime     = Convert.ToInt32(prm["boss_time"]);	
		msgHead		 = (string)prm["msgHead"];
		msgText		 = (string)prm["msgText"];
		lvlRealName	 = (string)prm["lvlRealName"];
		lvlComment	 = (string)prm["lvlComment"];
		speed        = Convert.ToDouble(prm["speed"]);
		maxTime  	 = Convert.ToDouble(prm["maxTime"]);		// Максимально допустимое время
		maxScore 	 = Convert.ToDouble(prm["maxScore"]);		// Максимально допустимое кол-во очков
		minScore 	 = Convert.ToDouble(prm["minScore"]);		// Минимально возможное кол-во очков
		curveK       = Convert.ToDouble(prm["curveK"]);			// Коэффициет S-образной функции, описывающей связь между временем и очками
	}

	// Подсчётс очков за уровень
	public Hashtable CalculateScore(float time) {
	// Симметричная S-образная кривая зависимости очков от времени
		int   score    = Convert.ToInt32((1 - (1 - minScore/maxScore) * (time/maxTime) * (1+curveK) / (2*curveK*(time/maxTime) - curveK + 1) ) * maxScore);
		// The score above follows the S-curve with t = time/maxTime: t = 0 gives maxScore and t =
		// 1 gives minScore. For example, minScore 100, maxScore 1000 and curveK 0.5 at t = 0.5
		// give 1000 × (1 − 0.9 × 0.75) = 325. curveK 0 makes the curve a straight line. Times past
		// maxTime fall below minScore. Convert.ToInt32 rounds half to even.
		STAR_STATE stars = STAR_STATE.SS_NONE;
		// Adding 1 makes the threshold inclusive of the whole second. With kStar3 = 30, a time of
		// 30.9 earns three stars and 31 does not. This branch chain never yields SS_NONE.
		if (time < (kStar3+1)) {
			stars = STAR_STATE.SS_THREE_STARS;
		} else if (time < (kStar2+1)) {
			stars = STAR_STATE.SS_TWO_STARS;
		} else {
			stars = STAR_STATE.SS_ONE_STAR;
		}
		Hashtable resParams = new Hashtable();
		resParams.Add("score", score);
		resParams.Add("starsCount", stars);
		return resParams;
	}
}
