using UnityEngine;
using UnityEngine.UI;
using Data;

public class CastleRegenState : MonoBehaviour
{
	// Корневой элемент баббла
	public Text m_bubbleText;
	public Transform m_bubble;

	// Данные о текущей планете
	private Data.Planet m_planet;

	void OnEnable()
	{
		m_planet = Game.Instance.Data.FindPlanet(Game.Instance.m_strCurrPlanet.Value);
	}

	void FixedUpdate()
	{
		// ищем купленные зоны
		bool bHave = false;
		// The generator bubble only shows if at least one place is past NEED_BUY.
		foreach(Place it in m_planet.m_arPlaces)
		{
			if(it.m_eState != EPlaceState.NEED_BUY)
			{
				bHave = true;
				break;
			}
		}

		// выключаем бабл генерятора
		if(bHave == false)
		{
			m_bubble.gameObject.SetActive(false);
			return;
		}

		// вкючаем бабл генератора
		m_bubble.gameObject.SetActive(true);

		// исли достигнут предел отображаем макс
		if(Game.Instance.Data.HaveMaxPrincess(m_planet))
		{
			m_bubbleText.text = "MAX";
		}
		else
		{
			int iMoment = Game.Instance.Data.GetMoment();
			int iDelta = iMoment-m_planet.m_iOldPrincessGenTime;
		
			// Seconds left until the next princess; it goes negative if generation is
			// overdue.
			int iSecondsLeft = m_planet.m_iPrincessGenRate-iDelta;

			m_bubbleText.text = Game.Instance.Time2Str(iSecondsLeft);
		}
	}
}
