/*
 * Shows one of three background planets according to the current planet name. All three are hidden
 * first; then "Begin", "Second" or "Frozen" enables its match with a case-sensitive comparison.
 * Any other name leaves all of them hidden.
 */
using UnityEngine;
using System;
using Data;

public class PlanetBg : MonoBehaviour {

	public Transform m_planetBegin;
	public Transform m_planetSecond;
	public Transform m_planetEnd;

	// Use this for initialization
	void Start () {
		m_planetBegin.gameObject.SetActive(false);
		m_planetSecond.gameObject.SetActive(false);
		m_planetEnd.gameObject.SetActive(false);

		if (String.Equals(Game.Instance.Data.m_playerContext.m_strCurrentPlanet, "Begin")) {
			m_planetBegin.gameObject.SetActive(true);	
		}

		if (String.Equals(Game.Instance.Data.m_playerContext.m_strCurrentPlanet, "Second")) {
			m_planetSecond.gameObject.SetActive(true);	
		}

		if (String.Equals(Game.Instance.Data.m_playerContext.m_strCurrentPlanet, "Frozen")) {
			m_planetEnd.gameObject.SetActive(true);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
