/*
 * Keeps the game's shared state as a singleton. On Awake it initialises the static data and loads
 * the saved GameData, or makes a new one when the loader returns null. It then copies the saved
 * gold and current planet name into observable values whose listeners write later values back into
 * that data. Other code reads and raises these values and events through Game.Instance, as Block
 * does when it lands. It also formats times and routes dialog events by name to GameData methods.
 */
using UnityEngine;
using Data;

public class Game : Utils.MonoSingleton<Game>
{
	public GameData Data;

	public Utils.PropValue<int> m_iGold = new Utils.PropValue<int>();
	public Utils.PropValue<int> m_iCurrTowerLvl = new Utils.PropValue<int>();
	public Utils.PropValue<int> m_iCurrTowerHp = new Utils.PropValue<int>();
	public Utils.PropValue<float> m_fMaxTowerHeight = new Utils.PropValue<float>();
	public Utils.PropValue<string> m_strCurrPlanet = new Utils.PropValue<string>();

	public Utils.Event<Block> m_onTowerCrushed = new Utils.Event<Block>();
	public Utils.Event<Block> m_onTowerSuccess = new Utils.Event<Block>();
	public Utils.Event<Place> m_onChangePlaceState = new Utils.Event<Place>();
	public Utils.Event<Place> m_onShowTowerDlg = new Utils.Event<Place>();
	public Utils.Event<Place> m_onDestroyTowerDlg = new Utils.Event<Place>();
	public Utils.Event<string> m_onStartDialog = new Utils.Event<string>();
	public Utils.Event<string> m_onNeedLoadLevel = new Utils.Event<string>();
	public Utils.Event<int> m_onRotatePlanet = new Utils.Event<int>();
	public Utils.Event<int> m_onNotEnoughMoney = new Utils.Event<int>();

	public long m_leadbordKillsCount;

	public bool InPause { get; set; }

	/// <summary>
	/// Any name other than "Second" or "Frozen", including the starting "Begin", gives EARTH.
	/// </summary>
	public EPlanet CurrPlanet
	{
		get
		{
			if (m_strCurrPlanet.Value == "Second") return EPlanet.FIRE;
			if (m_strCurrPlanet.Value == "Frozen") return EPlanet.COLD;
			return EPlanet.EARTH;
		}
	}

	void Awake()
	{
		StaticData.InitData();

		Data = GameDataLoader.LoadInstance();
		if (Data == null)
			Data = new GameData(true);

		m_iGold.Value = Data.m_iGolds;
		m_iGold.AddListener(v => Data.m_iGolds = v);

		m_strCurrPlanet.Value = Data.m_playerContext.m_strCurrentPlanet;
		m_strCurrPlanet.AddListener(v => Data.m_playerContext.m_strCurrentPlanet = v);
	}

	/// <summary>
	/// Hours appear only from 3600 s up. For example, 3725 gives "1:02:05" (3725/3600 = 1, 3725/60
	/// % 60 = 2, 3725 % 60 = 5), while 125 gives "2:05", with the minutes unpadded.
	/// </summary>
	public string Time2Str(int iSeconds)
	{
		if (iSeconds >= 3600)
			return string.Format("{0}:{1:00}:{2:00}", iSeconds / 3600, iSeconds / 60 % 60, iSeconds % 60);

		return string.Format("{0}:{1:00}", iSeconds / 60, iSeconds % 60);
	}

	public void ShowRateDlg()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
	}

	/// <summary>
	/// Looks up a public method of GameData named "Event_" plus strName by reflection and calls it
	/// on Data with no arguments. For an unknown name, GetMethod returns null, so the Invoke call
	/// throws.
	/// </summary>
	public void OnDialogEvent(string strName)
	{
		typeof(GameData).GetMethod("Event_" + strName).Invoke(Data, null);
	}
}
