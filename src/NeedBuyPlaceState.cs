/*
 * Shows the gold price of a place that still has to be bought and handles the tap to buy it. A
 * successful purchase moves the place to READY, and a lack of gold raises the not-enough-money
 * event with the price. Update hides the view while the NEED_BUY_SECOND_GROUND help bit is clear
 * and fades it back in once the bit is set.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using UI;
using UnityEngine.UI;

public class NeedBuyPlaceState : PlaceStateView
{
	// текстовое поле, с количеством денег на покупку
	public Text m_bubbleText;
	public UiAnimAnchor m_anchor;

	public void OnBubbleClick()
	{
		// This is only a pre-check; TryBuyPlace decides whether the purchase actually happens.
		if(m_place.m_iGoldCost <= Game.Instance.m_iGold.Value)
		{
			if(Game.Instance.Data.TryBuyPlace(m_place))
				Game.Instance.Data.ChangeState(m_place, EPlaceState.READY);
		}
		else
		{
			Game.Instance.m_onNotEnoughMoney.Invoke(m_place.m_iGoldCost);
		}

		SpawnTapEffect(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}

	void Start()
	{
		m_bubbleText.text = m_place.m_iGoldCost.ToString();

		if(m_place.m_iIndex == 0)
			m_anchor.m_strName = "tower_succes_for_buy";
	}

	bool m_bHidden = false;

	void Update()
	{
		// m_bHidden makes each branch run once per change of the bit, and stopping coroutines
		// halts any fade-in that is still running.
		if(m_bHidden == false && (Game.Instance.Data.m_playerContext.m_iHelpState & (int)EHelpState.NEED_BUY_SECOND_GROUND) == 0)
		{
			StopAllCoroutines();


			m_bHidden = true;

			List<SpriteRenderer> sr = new List<SpriteRenderer>();
			FillSrList(transform, sr);
			foreach(SpriteRenderer it in sr)
			{
				it.color = new Color(it.color.r, it.color.g, it.color.b, 0);
			}

			CanvasGroup cg = GetComponent<CanvasGroup>();
			cg.alpha = 0;
		}

		if(m_bHidden && (Game.Instance.Data.m_playerContext.m_iHelpState & (int)EHelpState.NEED_BUY_SECOND_GROUND) != 0)
		{
			List<SpriteRenderer> sr = new List<SpriteRenderer>();
			FillSrList(transform, sr);

			StartCoroutine(AnimateFadeIn(sr));


			m_bHidden = false;
		}

	}
}
