/*
 * On start, replaces the SpriteRenderer's sprite with a randomly chosen entry; a null or empty
 * list keeps the current sprite.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
	public Sprite[] m_arOtherSprites;

	// Use this for initialization
	void Start ()
	{
		if(m_arOtherSprites != null && m_arOtherSprites.Length > 0) {
			int i = Random.Range(0, m_arOtherSprites.Length);
			GetComponent<SpriteRenderer>().sprite = m_arOtherSprites[i];
		}
	}
}
