/*
 * Draws a place's tower and handles its interactions. Start stacks a base piece, one block per
 * tower level and a top piece. It then applies the place's current state and listens for state
 * changes until the object is destroyed. Tapping the tower toggles its menu unless the place is
 * ATTACKED. Tapping the bubble collects gold in the TOWER state and attacks the heroes in any
 * other state. Update keeps the bubbles, the counters and a donation effect in step with the place
 * data on every frame.
 */
using UnityEngine;
using System.Collections;
using Data;
using UI;
using UnityEngine.UI;

public class PlanetStateTower : PlaceStateView
{
	// префабы блоков
	public Transform 	m_towerBlockPref;
	public Transform 	m_towerBeginBlockPref;
	public Transform 	m_towerEndPref;

	// баббл сбора голды
	public Transform	m_bubble;
	// робоши
	public Transform    m_heros;
	// сколько хп осталось у рыцаря
	public Transform	m_knightHp;
	// анимация меню башни
	public Animator m_memuAnim;
	// эффект сбора валюты
	public Transform m_collectCoinsEffect;
	public Transform m_collectCoinsEffect2;
	public Transform m_explosionEffect;
	public Text	m_goldCount;
	public Text  m_healsCount;
	public Image m_goldProgress;
	public UiAnimAnchor m_anchor;
	public Transform m_donatsEffectPref;

	private bool m_bMenuOpened = false;

	/// <summary>
	/// Set while a collect is pending, so Update hides the gold bubble during the 0.3 s delay.
	/// </summary>
	private bool m_bAnimatioGoldSpand = false;
	private Transform m_donatsEffect;

	public void OnTowerClick()
	{
		if(m_place.m_eState == EPlaceState.ATTACKED)
		{
			// меню недоступно, если башня атакована
			return;
		}

		if(m_bMenuOpened == false)
		{
			m_bMenuOpened = true;
			m_memuAnim.SetBool("isopen", m_bMenuOpened);
		}
		else
		{
			m_bMenuOpened = false;
			m_memuAnim.SetBool("isopen", m_bMenuOpened);
		}
	}

	/// <summary>
	/// Both menu actions raise their dialog event and then toggle the open menu shut through
	/// OnTowerClick.
	/// </summary>
	public void OnShowDonatsMenuClick()
	{
		Game.Instance.m_onShowTowerDlg.Invoke(Place);
		OnTowerClick();
	}

	public void OnRebuildTowerClick()
	{
		Game.Instance.m_onDestroyTowerDlg.Invoke(Place);
		OnTowerClick();
	}
	
	// светится состояние башни
	// при нажатии на первые иконки запускает анимацию со сбором денег
	// при нажатии на вторые иконки запускает анимацию с защитой замка
	public void OnBubbleClick()
	{
		if(m_place.m_eState == EPlaceState.TOWER)
		{
			StartCoroutine(AnimateGoldSpand());

			SpawnTapEffect(Camera.main.ScreenToWorldPoint(Input.mousePosition), m_collectCoinsEffect, 1.5f);
		}
		else
		{
			// Every state other than TOWER takes this branch, and the knight's hp text is
			// refreshed right after the attack.
			Game.Instance.Data.AttackHeros(m_place);

			m_knightHp.GetComponent<Text>().text = m_place.m_tower.m_iHeroHp.ToString();

			SpawnTapEffect(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		}
	}

	private IEnumerator AnimateGoldSpand()
	{
		m_bAnimatioGoldSpand = true;
		yield return new WaitForSeconds(0.3f);
		Game.Instance.Data.CollectGold(m_place);
		m_bAnimatioGoldSpand = false;
	}

	// Use this for initialization
	void Start()
	{
		// рисуем нулевой элемент
		Transform tr = Instantiate(m_towerBeginBlockPref);
		tr.parent = transform;
		tr.localPosition = new Vector3(0.0f, 0.0f, 0);
		tr.localRotation = Quaternion.identity;

		// Blocks start 0.43 above the base and step up by 0.34; level 2 places blocks at 0.43 and
		// 0.77 and the top piece at 1.11.
		float fBeginY = 0.43f;
		for(int i =0; i < m_place.m_tower.m_iLevel; ++i)
		{
			Transform tr1 = Instantiate(m_towerBlockPref);
			tr1.parent = transform;
			tr1.localPosition = new Vector3(0.0f, fBeginY, 0);
			tr1.localRotation = Quaternion.identity;

			fBeginY += 0.34f;
		}

		// рисуем последний
		Transform tr2 = Instantiate(m_towerEndPref);
		tr2.parent = transform;
		tr2.localPosition = new Vector3(0.0f, fBeginY, 0);
		tr2.localRotation = Quaternion.identity;

		// выбираем то что надо запустить в режиме "овладения" башней
		OnPlaceChangeState(m_place);
		Game.Instance.m_onChangePlaceState.AddListener(OnPlaceChangeState);
	}

	void OnEnable()
	{
		m_bMenuOpened = false;
		m_memuAnim.SetBool("isopen", m_bMenuOpened);
		// This method hides the base OnEnable, so this explicit call is what still starts the
		// fade-in.
		base.OnEnable();
	}

	void OnDestroy()
	{
		Game.Instance.m_onChangePlaceState.RemoveListener(OnPlaceChangeState);
	}

	void Update()
	{
		// Any mouse press while the menu is open schedules a toggle 0.1 s later.
		if(Input.GetMouseButtonDown(0) && m_bMenuOpened == true)
		{
			StartCoroutine(CloseMenu());
		}

		// The effect is created when the donation count is positive and no effect exists, and
		// destroyed when the count is zero.
		if(m_donatsEffect == null && m_place.m_tower.m_iDonats > 0)
		{
			m_donatsEffect = Instantiate(m_donatsEffectPref);
			m_donatsEffect.parent = transform;
			m_donatsEffect.localPosition = new Vector3(0, 0, 0);
			m_donatsEffect.localRotation = Quaternion.Euler(90, 90, 0);
		}
		else if(m_donatsEffect != null && m_place.m_tower.m_iDonats == 0)
		{
			Destroy(m_donatsEffect.gameObject);
			m_donatsEffect = null;
		}

		if(m_place.m_eState == EPlaceState.TOWER)
		{
			int iHave = Game.Instance.Data.CalcGoldsHave(m_place);
			if(iHave > 0 && !m_bAnimatioGoldSpand)
			{
				m_bubble.gameObject.SetActive(true);
				m_goldCount.gameObject.SetActive(true);
				m_goldCount.text = "+"+iHave.ToString();
				// Fill is the share of the cap; 30 gold out of 120 gives 0.25.
				m_goldProgress.fillAmount = (float)iHave / (float)m_place.m_tower.m_iGoldsMax;
			}
			else
			{
				m_bubble.gameObject.SetActive(false);
			}
		}

		if(m_place.m_eState == EPlaceState.ATTACKED)
		{

			// The anchor name works as a marker, so the dialog event fires only when the name
			// switches, not on every frame.
			if(m_anchor.m_strName != "tower_attacked")
			{
				m_anchor.m_strName = "tower_attacked";
				Game.Instance.m_onStartDialog.Invoke("tower_first_attack");
			}

			m_bubble.gameObject.SetActive(true);
			m_healsCount.text = m_place.m_tower.m_iHp.ToString();
			m_knightHp.GetComponent<Text>().text = m_place.m_tower.m_iHeroHp.ToString();
		}
	}

	// обработает оригинальный отжим кнопки меню
	// чтобы кнопка оставалась активной, можно было кликнуть еще раз
	IEnumerator CloseMenu()
	{
		yield return new WaitForSeconds(0.1f);
		OnTowerClick();
	}

	private void OnPlaceChangeState(Place place)
	{
		// Each subscribed view gets every change event, so events for other places are ignored
		// here.
		if(m_place != place)
			return;

		// CRUSH spawns an explosion that is removed after 2 s; ATTACKED closes the menu and shows
		// the heroes and hp; TOWER hides them.
		if(m_place.m_eState == EPlaceState.CRUSH)
		{
			Transform tr = Instantiate(m_explosionEffect, transform.position, transform.rotation);
			Destroy(tr.gameObject, 2);
		}

		if(m_place.m_eState == EPlaceState.ATTACKED)
		{
			m_bMenuOpened = false;
			m_memuAnim.SetBool("isopen", m_bMenuOpened);

			m_heros.gameObject.SetActive(true);
			m_healsCount.gameObject.SetActive(true);
			m_goldCount.gameObject.SetActive(false);
		}

		if(m_place.m_eState == EPlaceState.TOWER)
		{
			m_heros.gameObject.SetActive(false);
		m_healsCount.gameObject.SetActive(false);
		}
	}
}
