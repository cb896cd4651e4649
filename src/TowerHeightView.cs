/*
 * Shows the tower's highest point as whole metres above a start height. Start resets the shared
 * value to that start height before subscribing to its changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerHeightView : MonoBehaviour {
	public float m_fStartPos = -6.16f;
	// Use this for initialization
	void Start () {
		Game.Instance.m_fMaxTowerHeight.Value = m_fStartPos;
		Game.Instance.m_fMaxTowerHeight.AddListener(OnChangeTowerHeigth, true);
	}

	void OnDestroy() {
		Game.Instance.m_fMaxTowerHeight.RemoveListener(OnChangeTowerHeigth);
	}

	void OnChangeTowerHeigth (float fHeight) {
		// The cast truncates toward zero. For example, a height of -3.9 with start -6.16 gives
		// 2.26, which displays as "2 m".
		int iHeight = (int)(fHeight - m_fStartPos);
		GetComponent<Text>().text = iHeight.ToString() + " m";
	}
	
	// Update is called once per frame
	void Update () {
	}
}
