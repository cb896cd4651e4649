/*
 * Plays scripted dialogs made of linked replicas, one at a time: TryStartDialog finds a dialog by
 * name, pauses game data and shows its first replica, OnPressNext follows each replica's m_next
 * link, and a null link records the dialog as played and unpauses. A non-null m_currRep marks a
 * dialog in progress; a request arriving then waits in m_strNextDlg until the current one ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace UI
{
	public class DialogWnd : MonoBehaviour
	{
		public Text m_text;
		public Text m_header;
		public CharInfo[] m_arCharInfo;
		public Transform m_content;
		public Transform m_helpContext;
		public Text m_helpText;
		public Finger m_finger;
		public Transform m_helpDlg;

		Dialogs m_dialogs;
		Replica m_currRep;
		string m_strCurrDlg;
		string m_strNextDlg;

		public bool TryStartDialog(string strName)
		{
			// Dialogs already recorded as played count as started, so repeated requests such as
			// InPlanet's per-frame shop hint stop here.
			if (Game.Instance.Data.IsSuccesfulPlayingDlg(strName))
			{
				return true;
			}
			if (m_currRep != null)
			{
				// Only one request waits; a later one overwrites it.
				m_strNextDlg = strName;
				return false;
			}
			if (m_dialogs == null)
			{
				m_dialogs = Dialogs.LoadInstance();
			}
			Replica rep = null;
			// There is no break, so with duplicate keys the last match wins.
			foreach (var it in m_dialogs.m_arDialogs)
			{
				if (it.key == strName)
				{
					rep = it.val;
				}
			}
			if (rep == null)
			{
				return false;
			}
			m_strNextDlg = string.Empty;
			Game.Instance.Data.Pause(true);
			m_strCurrDlg = strName;
			ActivateNext(rep);
			return true;
		}

		void ActivateNext(Replica rep)
		{
			if (rep == null)
			{
				Game.Instance.Data.AddDlgSuccess(m_strCurrDlg);
				StartCoroutine(AnimateEnd());
				return;
			}
			StartCoroutine(AnimateNext(rep));
		}

		IEnumerator AnimateNext(Replica rep)
		{
			m_currRep = rep;
			if (rep.m_bIsHelp)
			{
				m_content.gameObject.SetActive(false);
				m_helpContext.gameObject.SetActive(true);
				
				m_helpText.text = rep.m_strText;
				m_finger.m_anchor = rep.m_strFingerAnchor;
				if (rep.m_strText.Length == 0)
				{
					m_helpDlg.gameObject.SetActive(false);
				}
				else
				{
					m_helpDlg.gameObject.SetActive(true);
				}
				if (rep.m_iPlanetAngle != 0)
				{
					// -1 aims at the finger's anchor: with A the angle from world up to its
					// position, the turn is A - 90 when x < 0 and -A - 90 otherwise, e.g. A = 90
					// gives 0 on the left and -180 on the right.
					if (rep.m_iPlanetAngle == -1)
					{
						Vector3 vPos;
						if(UiAnimAnchor.GetPos(rep.m_strFingerAnchor, out vPos))
						{
							vPos = Camera.main.ScreenToWorldPoint(vPos);
							if (vPos.x < 0)
							{
								Game.Instance.m_onRotatePlanet.Invoke(
									(int)Vector3.Angle(new Vector3(0, 1, 0), vPos) - 90);
							}
							else
							{
								Game.Instance.m_onRotatePlanet.Invoke(
									-(int)Vector3.Angle(new Vector3(0, 1, 0), vPos) - 90);
							}
						}
					}
					else
					{
						Game.Instance.m_onRotatePlanet.Invoke(rep.m_iPlanetAngle);
					}
				}
				// Help-state bits are only ever added here; InPlanet tests NEED_SHOP_HELP to decide
				// whether the shop hint has played.
				Game.Instance.Data.m_playerContext.m_iHelpState |= rep.m_iAddHelpState;
			}
			else
			{
				m_content.gameObject.SetActive(true);
				m_helpContext.gameObject.SetActive(false);
				m_text.text = rep.m_strText;
				foreach (var it in m_arCharInfo)
				{
					if (it.m_eType == rep.m_eCharacter)
					{
						m_header.text = it.m_strName;
						it.m_image.gameObject.SetActive(true);
					}
					else
					{
						it.m_image.gameObject.SetActive(false);
					}
				}
			}
			if (rep.m_strEvent != null && rep.m_strEvent.Length > 0)
			{
				Game.Instance.OnDialogEvent(rep.m_strEvent);
			}
			yield return null;
		}

		IEnumerator AnimateEnd()
		{
			Game.Instance.Data.Pause(false);
			yield return null;
			m_content.gameObject.SetActive(false);
			m_helpContext.gameObject.SetActive(false);
			m_currRep = null;

			if (m_strNextDlg.Length > 0)
			{
				TryStartDialog(m_strNextDlg);
			}
		}

		public void OnPressNext()
		{
			// Needs a replica on screen; m_currRep is null before a dialog starts and after
			// AnimateEnd.
			ActivateNext(m_currRep.m_next);
		}

		void OnStartDialog(string strName)
		{
			TryStartDialog(strName);
		}

		void Start()
		{
			Game.Instance.m_onStartDialog.AddListener(OnStartDialog);
			m_dialogs = Dialogs.LoadInstance();
		}

		void OnDestroy()
		{
			Game.Instance.m_onStartDialog.RemoveListener(OnStartDialog);
		}

		void Update()
		{
		}
	}
}
