using UnityEngine;
using Data;

/// <summary>
/// A block of the Build screen: waits hidden at the spawn point, falls when released and adds its
/// hp, height and one gold to the tower when it first lands.
/// </summary>
public class Block : MonoBehaviour
{
	public EBlockName m_eName;
	// The end block of the tower.
	public bool m_bIsFinal;
	// The platform's height: a released block that falls below it crushes the tower.
	public float m_fCrushHeight;
	// Shown at the block for 2 s when an ability acts on it.
	public Transform m_abilityEffect;

	private bool m_bPlaced;
	private bool m_bCrushed;

	public bool IsPlaced { get { return m_bPlaced; } }
	public bool IsKinematic { get { return GetComponent<Rigidbody2D>().isKinematic; } }

	public void SetActive(bool bActive)
	{
		gameObject.SetActive(bActive);
		GetComponent<Rigidbody2D>().isKinematic = !bActive;
	}

	public void SetKinematic()
	{
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		body.isKinematic = true;
		body.velocity = Vector2.zero;
	}

	public void OnAbilityDestroy()
	{
		ShowAbilityEffect();
	}

	public void OnAbilityRest()
	{
		ShowAbilityEffect();
		SetKinematic();
	}

	void ShowAbilityEffect()
	{
		Transform inst = Instantiate(m_abilityEffect, transform.position, Quaternion.identity);
		Destroy(inst.gameObject, 2.0f);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (m_bPlaced)
			return;

		m_bPlaced = true;

		Game.Instance.m_iCurrTowerHp.Value += Game.Instance.Data.GetBlockCurrHp(m_eName);
		Game.Instance.Data.OnStepAbilityCooldown();

		if (transform.position.y > Game.Instance.m_fMaxTowerHeight.Value)
			Game.Instance.m_fMaxTowerHeight.Value = transform.position.y;

		Game.Instance.m_iGold.Value++;
	}

	void Update()
	{
		// The block is inactive while it waits at the spawn point, so only a released block gets here.
		if (!m_bCrushed && transform.position.y < m_fCrushHeight)
		{
			m_bCrushed = true;
			Game.Instance.m_onTowerCrushed.Invoke(this);
		}
	}
}
