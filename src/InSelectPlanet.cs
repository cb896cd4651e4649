using UnityEngine;
using UnityEngine.UI;

public class InSelectPlanet : MonoBehaviour 
{
	/// <summary>
	/// Loading goes through the event, so whichever screen is listening performs it.
	/// </summary>
	public void OnLoadPlanetScreen()
	{
		Game.Instance.InPause = false;
		Game.Instance.m_onNeedLoadLevel.Invoke("Planet");
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
