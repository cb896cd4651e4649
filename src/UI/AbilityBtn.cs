/*
 * A button for one ability type. Each frame it shows the player's count, sets interactivity and a
 * slide target by game phase, and computes the cooldown fill. Second life is active only at the
 * end of the game, and the other abilities only during play. Two coroutines ease the position and
 * the fill toward those targets. A click asks the in-game menu to use the ability and spawns a
 * cast effect at a named anchor.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Data;

namespace UI
{
	[RequireComponent (typeof(Button))] 
	public class AbilityBtn : MonoBehaviour
	{
		public EAbilityType m_eType;
		public Image m_progress;
		public Text m_count;
		public InGame m_ingameMenu;
		public Transform m_castEffect;
		public string m_effectAnchoreName;

		public Transform m_bg;

		private float m_fTargetProgress;
		/// <summary>
		/// Starts at -1 so that the first Update with any non-negative cooldown triggers the fill
		/// animation.
		/// </summary>
		private int m_iOldCooldown = -1;

		private Vector3 m_vPos;
		private float m_fAnimPosTarget;

		// Use this for initialization
		void Start () {
			GetComponent<Button>().onClick.AddListener(OnClick);
			m_vPos = transform.localPosition;
			m_fAnimPosTarget = m_vPos.x;

			StartCoroutine(AnimationPos());
		}

		void OnDestroy() {
			GetComponent<Button>().onClick.RemoveListener(OnClick);
		}

		void OnClick() {
			
			Vector3 vAnchorPos;
			// The effect appears only if the ability was actually used and the anchor name was
			// found; it is destroyed after 2 seconds.
			if(m_ingameMenu.OnPressUseAbility(m_eType) && UiAnimAnchor.GetPos(m_effectAnchoreName, out vAnchorPos)) {
				Transform inst = Instantiate(m_castEffect, new Vector3(vAnchorPos.x, vAnchorPos.y, 0), Quaternion.identity);
				Destroy(inst.gameObject, 2.0f);
			}
		}

		IEnumerator AnimationPos () {
			while(true) {
				yield return new WaitForSeconds(0.03f);
				Vector3 vTargetPos = m_vPos;
				vTargetPos.x = m_fAnimPosTarget;
				// Every 0.03 seconds the button covers 10% of the remaining distance. For example,
				// from x 0 toward 90 it moves to 9, then 17.1, then 24.39, and so on. The
				// background is then kept on the progress image's position.
				transform.localPosition = transform.localPosition + ((vTargetPos - transform.localPosition) * 0.1f);
				m_bg.localPosition = m_progress.transform.localPosition;
			}
		}

		// Update is called once per frame
		void Update () {

			AbilityShopItemInfo item = StaticData.s_abilityShopItemInfo[(int)m_eType];
			Ability ability = Game.Instance.Data.m_playerContext.m_arAbilities[(int)m_eType];
			m_count.text = ability.m_iCountInPlayer.ToString();

			if(m_ingameMenu.m_logic.IsEnd) {
				if(m_eType == EAbilityType.SECOND_LIFE) {
					GetComponent<Button>().interactable = true;
					m_fAnimPosTarget = m_vPos.x;
				} else {
					GetComponent<Button>().interactable = false;
					// 90 is the local x to which unavailable buttons slide away.
					m_fAnimPosTarget = 90.0f;
				}
			} else {
				if(m_eType != EAbilityType.SECOND_LIFE) {
					GetComponent<Button>().interactable = true;
					m_fAnimPosTarget =  m_vPos.x;
				} else {
					GetComponent<Button>().interactable = false;
					m_fAnimPosTarget =  90.0f;
				}
			}

			if(ability.m_iCountInPlayer > 0) {
				// For example, an item cooldown of 10 with 4 remaining gives a fill of 0.6.
				m_fTargetProgress = 1.0f - ((float)ability.m_iCooldown / (float)item.m_iCooldown);
				// A new fill animation starts only when the remaining cooldown value changes.
				if(m_iOldCooldown != ability.m_iCooldown) {
					m_iOldCooldown = ability.m_iCooldown;
					StartCoroutine(AnimateCooldown());
				}

			} else {
				m_progress.fillAmount = 0.0f;
			}
		}

		IEnumerator AnimateCooldown () {
			float fStartTime = Time.time;

			while(true) {
				yield return new WaitForFixedUpdate();
				float fProgress = Time.time - fStartTime;
				// The lerp factor is the elapsed seconds, so the fill closes in on the target
				// within about one second, after which the loop stops.
				m_progress.fillAmount = Mathf.Lerp(m_progress.fillAmount, m_fTargetProgress, fProgress);
				if(fProgress > 1) {
					break;
				}
			}

			m_progress.fillAmount = m_fTargetProgress;

			// When the cooldown has reached zero, the fill flashes green and then fades back to
			// white over about one second.
			if(m_iOldCooldown == 0) {

				m_progress.color = Color.green;
				fStartTime = Time.time;

				while(true) {
					yield return new WaitForFixedUpdate();
					float fProgress = Time.time - fStartTime;
					m_progress.color = Color.Lerp(Color.green, Color.white, fProgress);
					if(fProgress > 1) {
						break;
					}
				}

				m_progress.color = Color.white;
			}
		}
	}
}
