/*
 * Clicking pushes the logo's Rigidbody2D away from the pointer and counts down to a single
 * rate-dialog prompt.
 */
using UnityEngine;

public class LogoTap : MonoBehaviour
{
    static int s_iClickCount = 5;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnMouseDown()
    {
        Vector3 touch = GetComponent<Rigidbody2D>().worldCenterOfMass;
        Vector3 tmpMousPos = Camera.main.ScreenToWorldPoint( Input.mousePosition);
        touch.z = 0;
        tmpMousPos.z = 0;
        Vector3 force = touch - tmpMousPos;
        GetComponent<Rigidbody2D>().AddForceAtPosition(force * 3, tmpMousPos, ForceMode2D.Impulse);

        // The count is static and shared by all logos: five clicks take it to 0, and the sixth
        // takes it to -1, which opens the dialog.
        s_iClickCount--;
        if (s_iClickCount < 0)
        {
            Game.Instance.ShowRateDlg();

            s_iClickCount = 999999;
        }
    }
}
