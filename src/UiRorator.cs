/*
 * Spins a UI RectTransform about z from its starting angle, adding m_fSpeed degrees each physics
 * step; for example, 2 at 0.02 s steps is 100 degrees a second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UiRorator : MonoBehaviour
{
    public float m_fSpeed;

    // Use this for initialization
    IEnumerator Start()
    {
        var rt = transform as RectTransform;

        var fProgress = rt.localRotation.eulerAngles.z;

        while (true)
        {
            yield return new WaitForFixedUpdate();

            rt.localRotation = Quaternion.Euler(0.0f, 0.0f, fProgress);

            fProgress += m_fSpeed;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
