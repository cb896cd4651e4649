/*
 * Controls the planet screen: choosing a planet stores its name in m_strCurrPlanet, shows that
 * planet and its princes view, and moves the camera and background fade to it. m_planets,
 * m_arPrincesView and m_cameraBg are matched by index. The screen also opens tower and destroy
 * dialogs on game events, saves game data every 3 s while running, and starts the opening dialog a
 * frame after Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace UI
{
	public class InPlanet : MonoBehaviour
	{
		public Planet[] m_planets;
		public SpriteRenderer[] m_cameraBg;
		public Transform[] m_arPrincesView;
		public TowerDlg m_towerDlg;
		public LoadingScreen m_loadingScreen;
		public DestroyTowerDlg m_destroyDlg;

		public void OnBack()
		{
			m_loadingScreen.Load("Start");
		}

		public void OnShop()
		{
			m_loadingScreen.Load("Shop");
		}

		void OnNeedLoadLevel(string strLevelName)
		{
			m_loadingScreen.Load(strLevelName);
		}

		IEnumerator StartMoveToPlanetAnimation(Planet planet, int iIndex, bool bFromInit = false)
		{
			yield return null;
			var camera = Camera.main.transform;
			var vStartPos = camera.position;
			float fStartTime = Time.time;
			// bFromInit skips the loop, so the first view snaps to the planet with no animation.
			while (!bFromInit)
			{
				yield return null;
				// A newer OnChangePlanet has already changed the stored name, so this animation
				// gives way and skips its final snap.
				if (Game.Instance.m_strCurrPlanet.Value != planet.m_strName)
				{
					break;
				}
				// A half-second move: at 0.25 s the target background is half opaque, the others
				// half faded, and the camera is halfway there.
				var fProgress = (Time.time - fStartTime) / 0.5f;

				for (int i = 0; i < m_cameraBg.Length; ++i)
				{
					if (i == iIndex)
					{
						m_cameraBg[i].color = new Color(1, 1, 1, Mathf.Clamp01(fProgress));
					}
					else
					{
						m_cameraBg[i].color = new Color(1, 1, 1, 1-Mathf.Clamp01(fProgress));
					}
				}
				camera.position = Vector3.Lerp(vStartPos, new Vector3(planet.transform.position.x, planet.transform.position.y, vStartPos.z), Mathf.Clamp01(fProgress));
				if (fProgress > 1)
				{
					break;
				}
			}
			if (Game.Instance.m_strCurrPlanet.Value == planet.m_strName)
			{
				for (int i = 0; i < m_cameraBg.Length; ++i)
				{
					if (i == iIndex)
					{
						m_cameraBg[i].color = new Color(1, 1, 1, 1);
					}
					else
					{
						m_cameraBg[i].color = new Color(1, 1, 1, 0);
					}
				}
				camera.position = new Vector3(planet.transform.position.x, planet.transform.position.y, vStartPos.z);
			}
		}

		public void OnChangePlanetUI(string strToPlanet)
		{
			OnChangePlanet(strToPlanet);
		}

		public void OnChangePlanet(string strToPlanet, bool bFromInit = false)
		{
			// Set before the coroutine starts so any older move animation sees the mismatch and
			// stops; a name with no match hides every planet and starts no animation.
			Game.Instance.m_strCurrPlanet.Value = strToPlanet;
			int i = 0;
			foreach (var it in m_planets)
			{
				it.gameObject.SetActive(false);

				if (it.m_strName == strToPlanet)
				{
					foreach (var p in m_arPrincesView)
					{
						p.gameObject.SetActive(false);
					}
					it.gameObject.SetActive(true);
					m_arPrincesView[i].gameObject.SetActive(true);
					StartCoroutine(StartMoveToPlanetAnimation(it, i, bFromInit));
				}
				++i;
			}
		}

		IEnumerator Start ()
		{
			Sound.MusicMngr.Instance.OnStartPlanet();
			StartCoroutine(AutoSave());
			Game.Instance.m_onShowTowerDlg.AddListener(OnShowTowerDlg);
			Game.Instance.m_onNeedLoadLevel.AddListener(OnNeedLoadLevel);
			Game.Instance.m_onDestroyTowerDlg.AddListener(OnShowDestroyDlg);

			OnChangePlanet(Game.Instance.m_strCurrPlanet.Value, true);
			// Waiting a frame lets listeners added in other Start methods, as DialogWnd's is,
			// receive the start dialog.
			yield return null;

			Game.Instance.m_onStartDialog.Invoke("start");
		}

		void OnDestroy()
		{
			Game.Instance.m_onShowTowerDlg.RemoveListener(OnShowTowerDlg);
			Game.Instance.m_onNeedLoadLevel.RemoveListener(OnNeedLoadLevel);
			Game.Instance.m_onDestroyTowerDlg.RemoveListener(OnShowDestroyDlg);
		}

		void OnShowTowerDlg(Data.Place place)
		{
			m_towerDlg.Init(place);
			m_towerDlg.gameObject.SetActive(true);
		}

		void OnShowDestroyDlg(Data.Place place)
		{
			m_destroyDlg.Init(place);
			m_destroyDlg.gameObject.SetActive(true);
		}

		IEnumerator AutoSave()
		{
			while (true)
			{
				Game.Instance.Data.Save();
				yield return new WaitForSeconds(3);
			}
		}

		public void __OnPressW()
		{
			Game.Instance.m_iGold.Value += 100;
		}

		void Update()
		{
			// Escape returns to the Start scene through the loading screen.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				OnBack();
			}
			// A clear NEED_SHOP_HELP bit means the shop hint has not been recorded yet. It is
			// requested every frame while gold is above 150, and TryStartDialog returns early once
			// the hint succeeds.
			bool bNeedShopHelp = (Game.Instance.Data.m_playerContext.m_iHelpState & (int)Data.EHelpState.NEED_SHOP_HELP) == 0;
			if (bNeedShopHelp && Game.Instance.m_iGold.Value > 150)
			{
				Game.Instance.m_onStartDialog.Invoke("shop_help");
			}
		}
	}
}
