/*
 * Base for views attached to a place. Init hands in the Place data. Enabling the object fades in
 * every SpriteRenderer beneath it together with the required CanvasGroup. Subclasses reuse the
 * renderer collection, the fade and the tap-effect helpers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Data;
using System.Collections.Generic;

[RequireComponent(typeof(CanvasGroup))]
public class PlaceStateView : MonoBehaviour
{
	public Transform m_tapEffect;

	protected Place m_place;
	
	public Place Place { get { return m_place; } }

	public void Init(Place place)
	{
		m_place = place;
	}

	protected void OnEnable()
	{
		List<SpriteRenderer> sr = new List<SpriteRenderer>();
		FillSrList(transform, sr);

		StartCoroutine(AnimateFadeIn(sr));
	}

	// показываем элемент с анимацией
	protected IEnumerator AnimateFadeIn(List<SpriteRenderer> sr)
	{
		// set0
		foreach(SpriteRenderer it in sr)
		{
			// Alpha is set to zero before the first yield, so the renderers are never drawn at
			// full opacity for a frame.
			it.color = new Color(it.color.r, it.color.g, it.color.b, 0);
		}

		yield return null;

		float fStartTime = Time.time;

		CanvasGroup cg = GetComponent<CanvasGroup>();

		while(true)
		{
			// Progress equals elapsed seconds, so the fade lasts one second; 0.4 s gives alpha
			// 0.4.
			float fProgress = Mathf.Lerp(0, 1, Time.time - fStartTime);
			if(fProgress > 1)
				fProgress = 1;

			foreach(SpriteRenderer it in sr)
			{
				it.color = new Color(it.color.r, it.color.g, it.color.b, fProgress);
			}

			cg.alpha = fProgress;

			if(Time.time - fStartTime > 1)
				break;

			yield return null;
		}
	}

	/// <summary>
	/// Walks depth first, collecting renderers from descendants at every depth but not from tr
	/// itself.
	/// </summary>
	protected void FillSrList(Transform tr, List<SpriteRenderer> sr)
	{
		for(int i = 0; i < tr.childCount; ++i)
		{
			Transform childTr = tr.GetChild(i);

			// если есть SR значит надо пробежать и его добавить в список
			SpriteRenderer childSR = childTr.GetComponent<SpriteRenderer>();
			if(childSR != null)
				sr.Add(childSR);

			FillSrList(childTr, sr);
		}
	}

	protected void SpawnTapEffect(Vector3 vPos)
	{
		// Subtracting the point's own z places the effect at z 0.
		Transform tr = Instantiate(m_tapEffect, vPos - new Vector3(0, 0, vPos.z), Quaternion.identity);
		Destroy(tr.gameObject, 1.5f);
	}

	protected void SpawnTapEffect(Vector3 vPos, Transform prefab, float fDestroyAfter = 1.5f)
	{
		Transform tr = Instantiate(prefab, vPos - new Vector3(0, 0, vPos.z), Quaternion.identity);
		Destroy(tr.gameObject, fDestroyAfter);
	}
}
