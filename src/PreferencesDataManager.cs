/*
 * Keeps sound, input sensitivity and language settings in one Data object, which SavedData stores
 * as JSON under the Preferences key. LoadData reads it once per run, and each setter changes one
 * field and saves the whole object at once. GetData hands out the live object, so edits made
 * through it are not saved until the next setter or SaveData call.
 */
using UnityEngine;

//***********************************************************
// 환경 설정(사운드, 입력 감도, 언어) 데이타들을 관리하는 클래스
//***********************************************************
public static class PreferencesDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_PREFERENCES = "Preferences";

	//
	// 저장 데이타
	//
	private static bool _isLoaded = false;
	private static Data _data = new Data();

	public static void LoadData()
	{
		if (_isLoaded)
			return;

		// On a first run nothing is stored yet, so the field defaults below are written out and
		// kept as the live object.
		_data = SavedData.Load(PLAYERPREFS_PREFERENCES, _data);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_PREFERENCES, _data);
	}

	//
	// Data 관련
	//
	public class Data
	{
		public bool bgmSoundOn = true;
		public bool effectSoundOn = true;
		public float inputSensitivity = GlobalDefines.START_INPUT_SENSITIVITY;
		// GlobalDefines.LANGUAGE
		public int language = (int)GlobalDefines.LANGUAGE.English;
	}

	//
	// 데이타 반환
	//
	public static Data GetData()
	{ return _data; }

	public static GlobalDefines.LANGUAGE GetLanguage()
	{ return (GlobalDefines.LANGUAGE)_data.language; }

	//
	// 설정 변경
	//
	public static void SetLanguage(GlobalDefines.LANGUAGE language)
	{
		_data.language = (int)language;
		SaveData();
	}

	public static void SetSensitivity(float sensitivity)
	{
		_data.inputSensitivity = sensitivity;
		SaveData();
	}

	public static void SetBGMSoundState(bool on)
	{
		_data.bgmSoundOn = on;
		SaveData();
	}

	public static void SetEffectSoundState(bool on)
	{
		_data.effectSoundOn = on;
		SaveData();
	}
}
