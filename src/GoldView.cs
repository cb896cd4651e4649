/*
 * Shows the player's gold count in a UI Text: each gold change rewrites the number and, if
 * m_bSound is set, plays a random one of five coin clips, while a not-enough-money event flashes
 * the text red and enlarged. Start caches the Text's size and color so the flash can restore them,
 * and OnDestroy removes both listeners.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GoldView : MonoBehaviour 
{
	public bool m_bSound;

	Text m_text;
	int m_iStartFontSize;
	Color m_startColor;
	AudioSource m_audio;
	AudioClip[] m_clips = new AudioClip[5];

	// Use this for initialization
	void Start () 
	{
	    m_text = GetComponent<Text>();
		m_iStartFontSize = m_text.fontSize;
		m_startColor = m_text.color;
		Game.Instance.m_iGold.AddListener(OnChangeGold, true);
		Game.Instance.m_onNotEnoughMoney.AddListener(OnNotEnoughMoney);

		if (m_bSound)
		{
			m_audio = gameObject.AddComponent<AudioSource>();
			m_audio.playOnAwake = false;
			m_clips[0] = Resources.Load<AudioClip>("Sound/coin_1");
			m_clips[1] = Resources.Load<AudioClip>("Sound/coin_2");
			m_clips[2] = Resources.Load<AudioClip>("Sound/coin_3");
			m_clips[3] = Resources.Load<AudioClip>("Sound/coin_4");
			m_clips[4] = Resources.Load<AudioClip>("Sound/coin_5");
		}
	}

	/// <summary>
	/// Unity runs OnEnable before Start, hence the separate GetComponent here; it also resyncs the
	/// number because OnChangeGold ignores changes while the object is inactive.
	/// </summary>
	void OnEnable()
	{
		m_text = GetComponent<Text>();
		m_text.text = Game.Instance.m_iGold.Value.ToString();
	}

	void OnDestroy()
	{
		Game.Instance.m_iGold.RemoveListener(OnChangeGold);
		Game.Instance.m_onNotEnoughMoney.RemoveListener(OnNotEnoughMoney);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnChangeGold(int iNewCount)
	{
		if (gameObject.activeInHierarchy)
		{
			m_text.text = iNewCount.ToString();
			if (m_bSound && m_audio != null)
			{
				// Random.Range with int arguments excludes the upper bound, so the index is 0 to
				// 4.
				m_audio.clip = m_clips[Random.Range(0, m_clips.Length)];
				m_audio.Play();
			}
		}
	}

	void OnNotEnoughMoney(int iNeed)
	{
		StartCoroutine(AnimateNotEnoughMoney());
	}

	IEnumerator AnimateNotEnoughMoney()
	{
		if (m_text != null)
		{
			var curColor = m_startColor;
			m_text.color = Color.red;
			// From a base size of 20 this sets 25, the loop at once drops it to 24, and 23, 22 and
			// 21 follow 0.05 s apart; reaching 20 ends the loop before the cached size and color
			// are put back.
			m_text.fontSize = m_iStartFontSize + 5;
			while (true)
			{
				m_text.fontSize = m_text.fontSize - 1;
				if (m_text.fontSize <= m_iStartFontSize)
				{
					break;
				}

				yield return new WaitForSeconds(0.05f);
			}
			m_text.fontSize = m_iStartFontSize;
			m_text.color = curColor;
		}
	}

	IEnumerator AnimateGold()
	{
		m_text.fontSize = m_iStartFontSize + 5;
		while (true)
		{
			m_text.fontSize = m_text.fontSize - 1;
			if (m_text.fontSize <= m_iStartFontSize)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.05f);
		}
		m_text.fontSize = m_iStartFontSize;
	}
}
