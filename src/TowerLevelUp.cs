/*
 * A level marker that rises with the tower. When the last placed block comes to rest above the
 * marker, the tower level goes up, the marker moves up by that level's offset, and the fixed-tower
 * animation runs. Separately, a coroutine shows a random caption every 2 to 4 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TowerLevelUp : MonoBehaviour {

	public GameLogic m_gameLogic;
	public int[] m_levelOffsets;
	public Text m_text;
	public string[] m_arTextes;

	// Use this for initialization
	void Start () {
		StartCoroutine(AnimateText());
	}
	
	// Update is called once per frame
	void Update () {
		if(m_gameLogic.OldBlock != null && m_gameLogic.OldBlock.IsPlaced) {
			// The block must be sleeping, so a block that is still falling or wobbling past the
			// marker does not count.
			if(m_gameLogic.OldBlock.transform.position.y > transform.position.y && m_gameLogic.OldBlock.GetComponent<Rigidbody2D>().IsSleeping()) {
				Game.Instance.m_iCurrTowerLvl.Value++;
				transform.position = new Vector3(transform.position.x, transform.position.y + GetNextLevelPos(), transform.position.z);

				StartCoroutine(m_gameLogic.AnimateFixedTower(false));
			}
		}

	}

	private float GetNextLevelPos () {
		// The level was already raised before this call, so the offset is indexed by the new
		// level. Levels past the array reuse the last offset; for example, with 3 offsets, level 5
		// uses offsets[2].
		if(m_levelOffsets.Length <= Game.Instance.m_iCurrTowerLvl.Value) {
			return m_levelOffsets[m_levelOffsets.Length-1];
		}
		return m_levelOffsets[Game.Instance.m_iCurrTowerLvl.Value];
	}

	IEnumerator AnimateText() {
		while(true) {
			m_text.text = m_arTextes[Random.Range(0, m_arTextes.Length)];

			yield return new WaitForSeconds(Random.Range(2.0f, 4.0f));
		}
	}
}
