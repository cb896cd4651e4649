/*
 * Shows the current tower hp in the attached Text, updating whenever Game's m_iCurrTowerHp changes
 * and unsubscribing on destroy.
 */
using UnityEngine;

public class TowerSizeView : MonoBehaviour
{
    void Start()
    {
        Game.Instance.m_iCurrTowerHp.AddListener(OnChangeSize, true);
    }

    void OnDestroy()
    {
        Game.Instance.m_iCurrTowerHp.RemoveListener(OnChangeSize);
    }

    void Update()
    {
    }

    void OnChangeSize(int size)
    {
        GetComponent<UnityEngine.UI.Text>().text = size.ToString();
    }
}
