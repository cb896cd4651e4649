/*
 * Shows how many princesses wait at the current planet's castle and lets the player collect them.
 * OnEnable looks up the planet data and activates only the image matching EARTH, FIRE or COLD.
 * FixedUpdate copies the waiting count into the bubble text. A press adds the count to the current
 * planet's collected total, reports it to the achievement service when connected, and then zeroes
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class CastleHaveState : MonoBehaviour
{
	// Корневой элемент баббла
	public Text m_bubbleText;
	public Image m_planet1;
	public Image m_planet2;
	public Image m_planet3;

	// Данные о текущей планете
	private Data.Planet m_planet;
	
	// событие нажатия на баббл
	public void OnPressBubble()
	{
		// Relies on OnEnable having set m_planet; for example, 3 waiting and 5 collected leaves 8
		// collected.
		Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces += m_planet.m_iPrincessCount;

		if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
		{
			UM_GameServiceManager.Instance.IncrementAchievement("achievement_masher", m_planet.m_iPrincessCount);
		}

		m_planet.m_iPrincessCount = 0;
		Game.Instance.m_onStartDialog.Invoke("first_grab_princess");
	}

	void OnMouseDown()
	{
		OnPressBubble();
	}

	void OnEnable()
	{
		m_planet = Game.Instance.Data.FindPlanet(Game.Instance.m_strCurrPlanet.Value);
		
		m_planet1.gameObject.SetActive(false);
		m_planet2.gameObject.SetActive(false);
		m_planet3.gameObject.SetActive(false);
		
		if (Game.Instance.CurrPlanet == EPlanet.EARTH)
			m_planet1.gameObject.SetActive(true);
		
		if (Game.Instance.CurrPlanet == EPlanet.FIRE)
			m_planet2.gameObject.SetActive(true);
		
		if (Game.Instance.CurrPlanet == EPlanet.COLD)
			m_planet3.gameObject.SetActive(true);
	}

	void FixedUpdate()
	{
		m_bubbleText.text = m_planet.m_iPrincessCount.ToString();
	}
}
