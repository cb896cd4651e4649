/*
 * View of a ready place. Its bubble shows only while the current planet has collected princes. A
 * tap or a bubble press forwards to the PlanetPlace component on the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class ReadyPlaceState : PlaceStateView
{
	public Transform m_bubble;

	void Start()
	{

	}

	void Update()
	{
		if(Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces != 0 && !m_bubble.gameObject.activeInHierarchy)
		{
			m_bubble.gameObject.SetActive(true);
		}
		else if(Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces == 0 && m_bubble.gameObject.activeInHierarchy)
		{
			m_bubble.gameObject.SetActive(false);
		}
	}

	public void OnPressBubble()
	{
		OnMouseDown();
		SpawnTapEffect(Camera.main.ScreenToWorldPoint(Input.mousePosition));
	}
	
	void OnMouseDown()
	{
		transform.parent.GetComponent<PlanetPlace>().OnClickToPlace();
	}
}
