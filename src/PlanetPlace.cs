/*
 * Views one build place on a planet. Planet.Start hands it the data place through Init. From then
 * on it keeps one child instance of the prefab mapped to the place's state, and rebuilds it
 * whenever the change-place-state event names this same place. Clicking spends one collected
 * princess and opens the build level for this place index.
 */
using UnityEngine;
using System;
using Data;

/// <summary>
/// Pairs a place state with the prefab shown for it; SwitchState uses the first entry that matches.
/// </summary>
[Serializable]
public class StatePrefab
{
	public EPlaceState m_state;
	public Transform m_pref;
}

public class PlanetPlace : MonoBehaviour {

	public StatePrefab[] m_arStatePrefabs;

	private Data.Place m_place;
	private Transform m_currStateObj;
	
	public void Init (Data.Place place) {
		m_place = place;
		SwitchState(m_place.m_eState);
		Game.Instance.m_onChangePlaceState.AddListener(OnPlaceChangeState);
	}

	void OnDestroy() {
		Game.Instance.m_onChangePlaceState.RemoveListener(OnPlaceChangeState);
	}

	public void OnClickToPlace() {
		// Tower level and HP are reset to zero before the build level loads, so building starts
		// fresh at this place.
		if(Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces > 0) {
			Game.Instance.Data.GetCurrentPlanet().m_iCollectedPrinces--;
			Game.Instance.m_iCurrTowerLvl.Value = 0;
			Game.Instance.m_iCurrTowerHp.Value = 0;
			Game.Instance.Data.m_iCurrentPlanetPlace = m_place.m_iIndex;
			Game.Instance.m_onNeedLoadLevel.Invoke("Build");
		}
	}
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnPressStart()
	{
	}

	private void SwitchState(EPlaceState state)
	{
		// If no entry matches the state, the current view is left as it is.
		foreach(StatePrefab pref in m_arStatePrefabs) {
			if(pref.m_state == state) {
				if(m_currStateObj != null) {
					// Stops the old view at once: it would run on this frame with the place's
					// tower already gone.
					m_currStateObj.gameObject.SetActive(false);
					GameObject.Destroy(m_currStateObj.gameObject);
				}
				
				CreatePref(pref.m_pref);
				break;
			}
		}
	}

	private void CreatePref(Transform pref) {
		// A null prefab in a matching entry leaves the place with no view, because the old one has
		// already been destroyed.
		if( pref == null) {
			return;
		}

		Transform inst = Instantiate(pref);
		// Every state prefab must carry a PlaceStateView component.
		inst.GetComponent<PlaceStateView>().Init(m_place);
		inst.parent = transform;
		inst.localPosition = Vector3.zero;
		inst.localRotation = Quaternion.identity;

		m_currStateObj = inst;
	}

	void OnPlaceChangeState (Data.Place place) {
		// The event fires for every place, so each view compares references and ignores the
		// others.
		if(m_place != place) {
			return;
		}
		SwitchState(place.m_eState);
	}
}
