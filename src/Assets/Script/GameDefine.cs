/*
 * Holds the game's shared static state and its PlayerPrefs storage. The current position is a
 * big-chapter index plus a little-chapter index; these select a scene name from CHAPTER_NAME and a
 * chapter code from a flat array at index chapter*4+little. Step and fail counts build up in
 * memory, are added to stored totals when saved, and are then zeroed; the per-chapter totals are
 * also copied into temp fields for reading. It also stores the background-music switch and a
 * game-start flag.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameDefine{

	public const byte TYPE_W = 1;
	public const byte TYPE_S = 2;
	public const byte TYPE_A = 3;
	public const byte TYPE_D = 4;
	public const string GROUND_UP = "planeUnitUp";
	public const float GROUND_HIGTH = 0.1f;
	public const byte NOT_FALLDOWN = 0;
	public const byte FALL_DOWN = 1;
	public const byte PASS = 2;
	public const byte HOLE = 3;
	public const byte FALL_DOWN_BOUND = 4;
	public const byte BLOCK = 5;

	static int _currentChapter = 0;
	static int _curLittleChapater = 0;
	public const float gearScaleY = 0.06f;//ground gear scale height
	/// <summary>
	/// Each row is one big chapter and lists its little-chapter scene names; the last row has only
	/// one.
	/// </summary>
	static List<string[]> CHAPTER_NAME = new List<string[]>{
	new string[]{"chapter1_1","chapter1_2","chapter1_3","chapter1_4"},
	new string[]{"chapter2_1","chapter2_2","chapter2_3","chapter2_4"},
	new string[]{"chapter3_1","chapter3_2","chapter3_3","chapter3_4"},
	new string[]{"chapter4_1","chapter4_2","chapter4_3","chapter4_4"},
	new string[]{"chapter5_1"}
	};
	public const int CHAPTER_CNT = 4;
	/// <summary>
	/// Indexed by getSumChapterIdx; for example, chapter 1, little chapter 2 gives 1*4+2 = 6.
	/// </summary>
	static string[] chapterPassWard = {"9ivh16","b8v14v","u8z9lc","8bne41",
		"pij851","8v8p9s","qmo1z1",
		"5f7n9q","0nw6dt","ikw41x",
		"8kv9s3","gia8j8","cvq8pg","lmr5c9",
		"i9d7sd","bur58p","act8qr",
	};
	
	
	/**
	 * 
	 * role info
	 * 
	 * */
	public const float SECOND_FLOOR_Y = 3.8f;
	public const float FIRST_FLOOR_Y = -0.1f;
	public const float MOVE_BLOCK_FY = 0.5f;
	public const string RESET_UNIT = "resetUnit";
	static int role_step = 0;
	public const string ROLE_STEP = "step";
	static int fail_cnt = 0;
	public const string KEY_FAIL_CNT = "fail_cnt";

	public const string KEY_GAME_CHAPTER = "game_chapter";
	public const string KEY_BGM_OPEN = "bgm_open";

	static bool isGameStart = true;
	
	
	
	/**
	 * 
	 * story mode
	 * 
	 * */
	public const string KEY_CHAPTER_STEP = "KEY_CHAPTER_STEP";
	static int temp_chapter_step = 0;
	public const string KEY_CHAPTER_FAIL = "KEY_CHAPTER_FAIL";
	static int temp_chapter_fail = 0;
	
	
	public static string getChapterPw()
	{
		int chapter = _currentChapter*4;
		chapter += _curLittleChapater;
		return chapterPassWard[chapter];
	}
	public static int getSumChapterIdx()
	{
		int chapter = _currentChapter*4;
		chapter += _curLittleChapater;
		return chapter;
	}
	
	public static void initChapter(int chapter , int littleChapter)
	{
		_currentChapter = chapter;
		_curLittleChapater = littleChapter;
	}
	/// <summary>
	/// Reverse lookup of a code's flat index; returns -1 when the code is not found.
	/// </summary>
	public static int getChapterIdByPW(string pw)
	{
		int len = chapterPassWard.Length;
		for (int i = 0 ; i < len ; i++)	
		{
			if (chapterPassWard[i] == pw)
			{
				return i;
			}
		}
		return -1;
	}
	
	
	public static string getChapterName(int chapter , int littleChapter)
	{
		return CHAPTER_NAME[chapter][littleChapter];
	}
	
	
	/// <summary>
	/// Does no bounds check; callers should confirm isHasNextBigScene first.
	/// </summary>
	public static string getNextBigChapterName()
	{
		_currentChapter ++;
		_curLittleChapater = 0;
		return getChapterName ();
	}
	public static string getChapterName()
	{
		return CHAPTER_NAME[_currentChapter][_curLittleChapater];
	}
	/// <summary>
	/// Increments before indexing, so isHasNextScene should be checked first.
	/// </summary>
	public static string getNextChapterName()
	{
		_curLittleChapater ++;
		return CHAPTER_NAME[_currentChapter][_curLittleChapater];
	}
	public static bool isHasNextScene()
	{
		// With four names in a row, little index 3 gives 3+1 >= 4, so there is no next scene.
		if (_curLittleChapater + 1 >= CHAPTER_NAME[_currentChapter].Length) return false;
		return true;
	}
	public static bool isHasNextBigScene()
	{
		if (_currentChapter + 1 >= CHAPTER_NAME.Count) return false;
		return true;
	}
	public static int getCurChapter()
	{
		return _currentChapter;
	}
	
	
	
	
	public static void addRoleStep()
	{
		role_step ++;	
	}
	public static int getRoleStep()
	{
		return role_step;
	}
	public static void addFailCnt()
	{
		fail_cnt ++;	
	}
	public static int getFailCnt()
	{
		return fail_cnt;
	}
	
	
	/// <summary>
	/// setAndSaveRoleData reads role_step, so it has to run before the counter is zeroed; the same
	/// session steps are added to both the overall total and the chapter total.
	/// </summary>
	public static void saveStepData()
	{
		if (PlayerPrefs.HasKey(ROLE_STEP))
		{
			int val = PlayerPrefs.GetInt(ROLE_STEP) + getRoleStep();
			PlayerPrefs.SetInt(ROLE_STEP , val);
		}else{
			PlayerPrefs.SetInt(ROLE_STEP , getRoleStep());
		}

		setAndSaveRoleData (KEY_CHAPTER_STEP);
		role_step = 0;
	}
	
	public static void resetAllRoleData()
	{
		PlayerPrefs.SetInt(ROLE_STEP , 0);
		PlayerPrefs.SetInt(KEY_FAIL_CNT , 0);
		// -1 here matches what getRoleData returns for a missing key.
		PlayerPrefs.SetInt(KEY_GAME_CHAPTER , -1);
		PlayerPrefs.SetInt(KEY_CHAPTER_FAIL , 0);
		PlayerPrefs.SetInt(KEY_CHAPTER_STEP , 0);
	}
	
	
	/// <summary>
	/// fail_cnt is zeroed at the end, so each call normally adds 1 to both stored fail totals.
	/// </summary>
	public static void addAndSaveFailCnt()
	{
		addFailCnt ();
		if (PlayerPrefs.HasKey(KEY_FAIL_CNT))
		{
			int val = PlayerPrefs.GetInt(KEY_FAIL_CNT) + getFailCnt();
			PlayerPrefs.SetInt(KEY_FAIL_CNT , val);
		}else{
			PlayerPrefs.SetInt(KEY_FAIL_CNT , getFailCnt());
		}
		
		setAndSaveRoleData (KEY_CHAPTER_FAIL);
		fail_cnt = 0;
	}
	
	/// <summary>
	/// Stores the flat index plus one; chapter 1, little chapter 2 is saved as 7.
	/// </summary>
	public static void saveGameChapter()
	{
		int chapter = getSumChapterIdx();
		++chapter;
		PlayerPrefs.SetInt(KEY_GAME_CHAPTER , chapter);
	}
	
	public static int getRoleData(string key)
	{
		if (PlayerPrefs.HasKey(key))	return PlayerPrefs.GetInt(key);
		return -1;
	}
	
	/// <summary>
	/// With isReset the key is set to 0. Otherwise the in-memory counter is added for the two
	/// chapter keys, or 0 for any other key, and the new stored total is copied into the matching
	/// temp field.
	/// </summary>
	public static void setAndSaveRoleData(string key , bool isReset = false)
	{
		if (isReset)
		{
			PlayerPrefs.SetInt(key , 0);
			return ;
		}

		int val = 0;
		if (key == KEY_CHAPTER_FAIL)
		{
			val = getFailCnt();
		}else if (key == KEY_CHAPTER_STEP)
		{
			val = getRoleStep ();
		}
		
		if (PlayerPrefs.HasKey(key))
		{
			int tempVal = PlayerPrefs.GetInt(key) + val;
			PlayerPrefs.SetInt(key , tempVal);
		}else{
			PlayerPrefs.SetInt(key , val);
		}
		

		if (key == KEY_CHAPTER_FAIL)
		{
			setTempFail(PlayerPrefs.GetInt(KEY_CHAPTER_FAIL));
		}else if (key == KEY_CHAPTER_STEP)
		{
			setTempStep (PlayerPrefs.GetInt(KEY_CHAPTER_STEP));
		}
	}
	
	
	public static void saveBgmSet(bool val)
	{
		if (val) 
		{
			PlayerPrefs.SetInt(KEY_BGM_OPEN , 1);
		}else{
			PlayerPrefs.SetInt(KEY_BGM_OPEN , 0);
		}
	}
	
	/// <summary>
	/// A missing key is stored as on. Stored values other than 0 or 1 also read as on.
	/// </summary>
	public static bool getBgmSet()
	{
		if (PlayerPrefs.HasKey(KEY_BGM_OPEN))
		{
			int val = PlayerPrefs.GetInt(KEY_BGM_OPEN);
			if (val == 1)
			{
				return true;
			}else if (val == 0)
			{
				return false;
			}
		}else{
			saveBgmSet(true);
		}

		return true;
	}
	
	
	public static void setTempStep(int val)
	{
		temp_chapter_step = val;
	}
	public static int getTempStep()
	{
		return temp_chapter_step;
	}
	
	public static void setTempFail(int val)
	{
		temp_chapter_fail = val;
	}
	public static int getTempFail()
	{
		return temp_chapter_fail;
	}

	public static bool getIsGameStart()
	{
		return isGameStart;
	}
	public static void changeGameStart(bool val)
	{
		isGameStart = val;
	}

}
