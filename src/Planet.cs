/*
 * Binds a scene planet to its data record, found by name, and sets up each place view from that
 * record's places. On every fixed step it spins the planet, runs princess generation and attack
 * updates, and swaps the castle indicator when the princess count crosses zero. Start must run
 * first, because FixedUpdate reads m_planet. The rotate-planet event can overwrite the accumulated
 * angle at any time.
 */
using UnityEngine;
using Data;
using UI;
using Sound;

public class Planet : MonoBehaviour
{
	public string m_strName;
	public float m_fRotationSpeed;
	public PlanetPlace[] m_places;
	public Transform m_castle;
	public Transform m_stateRegenPref;
	public Transform m_stateHavePref;
	public Color m_color;

	private float m_fRol;
	public float Rol { 
		get {
			return m_fRol;
		}
		set {
			m_fRol = value;
		}
	}
	private Data.Planet m_planet;
	private bool m_bInited;
	private bool m_bHavePrincess;
	/// <summary>
	/// The setter rebuilds the indicator only when the flag actually flips. OnChangeState reads the
	/// princess count from the data record, not this flag, so it is harmless that it runs before
	/// the new value is stored.
	/// </summary>
	private bool HavePrincess {
		get {
			return m_bHavePrincess;
		}
		set {
			if(m_bHavePrincess != value) {
				OnChangeState();
			}
			m_bHavePrincess = value;
		}
	}
	void Start ()
	{
		m_planet = Game.Instance.Data.FindPlanet(m_strName);

		Game.Instance.Data.UpdateAttacks(m_planet);

		// Each data place's m_iIndex picks its slot in m_places, so every index must fall inside
		// that array.
		for(int i = 0; i < m_planet.m_arPlaces.Count; ++i) {
			Data.Place place = m_planet.m_arPlaces[i];

			m_places[place.m_iIndex].Init(place);
		}

		// Start writes the field directly, bypassing the setter, and then builds the indicator
		// explicitly so that one exists even when the state has not changed.
		m_bHavePrincess = m_planet.m_iPrincessCount > 0;
		OnChangeState();

		Game.Instance.m_onRotatePlanet.AddListener(OnRotatePlanet);
	}

	void OnDestroy() {
		Game.Instance.m_onRotatePlanet.RemoveListener(OnRotatePlanet);
	}

	/// <summary>
	/// This replaces the accumulated angle, and the next FixedUpdate adds the rotation speed on top
	/// of it.
	/// </summary>
	void OnRotatePlanet (int iAngle) {
		m_fRol = iAngle;
	}
	
	void FixedUpdate ()
	{
		if(!m_bInited) {
			m_bInited = true;
			// On the first tick the angle is taken from the transform's current z rotation, which
			// keeps the orientation set in the scene.
			m_fRol = transform.rotation.eulerAngles.z;
		}
		m_fRol += m_fRotationSpeed;
		transform.rotation = Quaternion.AngleAxis(m_fRol, new Vector3(0, 0, 1));

		// While the planet is at its maximum, the generation timestamp keeps moving to now, so the
		// timer only starts counting once the planet drops below the maximum.
		if(Game.Instance.Data.HaveMaxPrincess(m_planet)) {
			m_planet.m_iOldPrincessGenTime = Game.Instance.Data.GetMoment();
		}

		int iDelta = Game.Instance.Data.GetMoment() - m_planet.m_iOldPrincessGenTime;
		// For example, with rate 100, old time 50 and moment 160, delta is 110 and needDelta is
		// -10, so a princess is generated. When delta equals the rate exactly, generation waits
		// one more moment.
		int needDelta = m_planet.m_iPrincessGenRate - iDelta;

		if(needDelta < 0) {
			Game.Instance.Data.GeneratePrinces(m_planet);
		}

		HavePrincess = m_planet.m_iPrincessCount > 0;

		if(!Game.Instance.Data.Paused)
			Game.Instance.Data.UpdateAttacks(m_planet);

		bool need_buy_bonats = (Game.Instance.Data.m_playerContext.m_iHelpState & (int)EHelpState.NEED_BUY_DONATS) == 0;

		// The NEED_BUY_DONATS bit of the help state is clear, which means this hint has not been
		// dismissed yet; it fires on every tick while more than one tower stands.
		if(need_buy_bonats) {
			int iCount = 0;
			for(int i = 0; i < m_planet.m_arPlaces.Count; ++i) {
				Data.Place place = m_planet.m_arPlaces[i];
				if(place.m_tower == null) {
					continue;
				}

				if(place.m_eState == EPlaceState.TOWER) {
					iCount++;
				}

			}

			if(iCount > 1) {
				Game.Instance.m_onStartDialog.Invoke("need_buy_bonats");
			}


		}
	}

	/// <summary>
	/// Destroys the previous indicator and instantiates the prefab that matches the current count,
	/// then places it at the castle's origin with no local rotation.
	/// </summary>
	private void OnChangeState() {

		if(m_oldState != null) {
			GameObject.Destroy(m_oldState.gameObject);
		}

		if(m_planet.m_iPrincessCount > 0) {
			m_oldState = Instantiate(m_stateHavePref);
		} else {
			m_oldState = Instantiate(m_stateRegenPref);
		}
		m_oldState.parent = m_castle;
		m_oldState.localPosition = Vector3.zero;
		m_oldState.localRotation = Quaternion.identity;
	}
	Transform m_oldState;
}
