/*
 * Counts down the cooldown of a place whose tower was crushed and offers to buy it back early.
 * Tapping the timer bubble swaps it for the buy bubble, which shows the price in red when the
 * player lacks the gold. Any mouse release while the timer bubble is hidden swaps the bubbles back
 * 0.1 s later. When the cooldown runs out, the view hides itself and the place becomes READY.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Data;
using System.Collections.Generic;

public class PlaceStateCrush : PlaceStateView
{
	// текстовое поле, с количеством денег на покупку
	public Text m_bubbleText;

	public Transform m_timerBubble;
	public Transform m_buyBubble;

	public Text m_moneyBuyText;
	private Color m_moneyColor;

	void Start()
	{
		m_moneyColor = m_moneyBuyText.color;

		m_timerBubble.gameObject.SetActive(true);
		m_buyBubble.gameObject.SetActive(false);
	}

	public void OnTimerBubbleClick()
	{
		m_timerBubble.gameObject.SetActive(false);
		m_buyBubble.gameObject.SetActive(true);
	
		if(Game.Instance.Data.CalcTowerCrushedPrice(m_place) > Game.Instance.m_iGold.Value)
		{
			m_moneyBuyText.color = Color.red;
		}
		else
		{
			m_moneyBuyText.color = m_moneyColor;
		}

		SpawnTapEffect(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}
	
	public void OnBuyBubbleClick()
	{
		if(Game.Instance.Data.TryBuyCrushedPlace(m_place))
		{
			m_timerBubble.gameObject.SetActive(false);
			m_buyBubble.gameObject.SetActive(false);
		}
		else
		{
			Game.Instance.m_onNotEnoughMoney.Invoke(Game.Instance.Data.CalcTowerCrushedPrice(m_place));
		}

		SpawnTapEffect(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}

	// обработает кнопку отмены при отжатии мыши
	IEnumerator CancelBuy()
	{
		yield return new WaitForSeconds(0.1f);
		m_timerBubble.gameObject.SetActive(true);
		m_buyBubble.gameObject.SetActive(false);
	}
	void FixedUpdate()
	{
		// логика отмены покупки
		if(m_timerBubble.gameObject.activeInHierarchy == false && Input.GetMouseButtonUp(0))
		{
			StartCoroutine(CancelBuy());
		}

		// Time left is the state start plus the cooldown minus now. Set at 1000 with a 300 s
		// cooldown, moment 1250 leaves 50. The switch happens only below zero, so from 1301 on.
		int iMoment = Game.Instance.Data.GetMoment();

		// вычисляем разницу в секундах сколько осталось
		int iSecondsLeft = m_place.m_iStateTime + m_place.m_iMaxTowerCrushedCooldown - iMoment;

		// timer out
		if(iSecondsLeft < 0)
		{
			gameObject.SetActive(false);
			Game.Instance.Data.ChangeState(m_place, EPlaceState.READY);
		}
		else
		{
			m_bubbleText.text = Game.Instance.Time2Str(iSecondsLeft);
			// The price is refreshed every tick, so the buy bubble shows the current value.
			m_moneyBuyText.text = Game.Instance.Data.CalcTowerCrushedPrice(m_place).ToString();
		}
	}
}
