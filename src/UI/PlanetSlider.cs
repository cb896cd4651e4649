/*
 * Handles dragging on a planet. With m_bSlide set, a horizontal drag pans the main camera, and a
 * pan of more than five units toward a named neighbour asks m_logic to switch planets. With
 * m_bRotate set, the drag spins the planet around its centre. Update turns the pointer into a
 * camera target and LateUpdate applies it while the press lasts. On release, AnimateReturnPos lets
 * the pan coast to a stop and then slides the camera back onto the planet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Data;

namespace UI
{
    public class PlanetSlider : MonoBehaviour
    {
        public Planet m_planet;
        public InPlanet m_logic;

        public string m_strLeft;
        public string m_strRight;

        public bool m_bSlide;
        public bool m_bRotate;

        bool m_bMouseDown;
        Vector3 m_vMousePos;
        float m_fStartAngle;

        Vector3 m_vStartCamPos;
        Vector3 m_vNewCamPos;

        /// <summary>
        /// Holds the last per-frame camera step times deltaTime; its sign gives the direction, and
        /// it drives the coast after release.
        /// </summary>
        float m_fCurrSpeed;

        /// <summary>
        /// True when the camera is off the planet's x and must be brought back on release.
        /// </summary>
        bool m_bNeedAnimate;

        void OnMouseDown()
        {
            if (m_bMouseDown)
                return;

            // The press takes the camera over from a running flick or return; if that left the
            // camera off the planet, the release brings it back.
            StopAllCoroutines();

            m_bMouseDown = true;
            m_vMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            m_fStartAngle = m_planet.Rol;
            
            
            m_vStartCamPos = Camera.main.transform.position;
            m_vNewCamPos = m_vStartCamPos;
            m_fCurrSpeed = 0.0f;

            // A press while the camera still sits off-centre, for example during a return, must
            // still end with a return animation.
            m_bNeedAnimate = m_vStartCamPos.x != m_planet.transform.position.x;
        }

        void OnMouseUp()
        {
            if (m_bMouseDown)
            {
                m_bMouseDown = false;

                if (m_bSlide)
                    if(m_bNeedAnimate)
                        StartCoroutine(AnimateReturnPos());
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        IEnumerator AnimateReturnPos()
        {

            m_bNeedAnimate = false;

            // Coasting runs only when the drag left a speed; otherwise the camera goes straight
            // into the return slide.
            if (Mathf.Abs(m_fCurrSpeed) > 0.0f)
            {
                while (true)
                {
                    yield return null;

                    // Each frame the camera moves by speed divided by deltaTime, continuing in the
                    // direction of the last drag.
                    var fAddPos = m_fCurrSpeed / Time.deltaTime;
                    m_vNewCamPos = m_vNewCamPos - new Vector3(fAddPos, 0.0f, 0.0f);
                    Camera.main.transform.position = m_vNewCamPos;

                    if (m_fCurrSpeed > 0.0f)
                    {
                        // Speed loses 8 times deltaTime of itself each frame, so at 0.02 s it
                        // keeps 84%; coasting ends once it is within 0.001 of zero.
                        m_fCurrSpeed -= m_fCurrSpeed * 8.0f * Time.deltaTime;
                        if (m_fCurrSpeed < 0.001f)
                            break;
                    }
                    else
                    {
                        m_fCurrSpeed -= m_fCurrSpeed * 8.0f * Time.deltaTime;
                        if (m_fCurrSpeed > -0.001f)
                            break;
                    }


                    // While coasting, passing five units left or right of the planet toward a
                    // named neighbour hands the switch to m_logic instead of returning.
                    if (m_strLeft.Length > 0)
                    {
                        if (Camera.main.transform.position.x - m_planet.transform.position.x < -5.0f)
                        {
                            m_fCurrSpeed = 0.0f;
                            m_logic.OnChangePlanet(m_strLeft, false);
                            m_bMouseDown = false;
                            StopAllCoroutines();
                            break;
                        }
                    }

                    if (m_strRight.Length > 0)
                    {
                        if (Camera.main.transform.position.x - m_planet.transform.position.x > 5.0f)
                        {
                            m_fCurrSpeed = 0.0f;
                            m_logic.OnChangePlanet(m_strRight, false);
                            m_bMouseDown = false;

                            StopAllCoroutines();
                            break;
                        }
                    }
                }
            }


            // The return slide interpolates linearly for half a second from wherever coasting
            // stopped to the planet's x and y, keeping the camera's z.
            var fStartTime = Time.time;

            var vStartPos = Camera.main.transform.position;
            while (true)
            {
                yield return null;

                var fProgress = (Time.time - fStartTime) / 0.5f;
                Camera.main.transform.position = Vector3.Lerp(vStartPos, new Vector3(m_planet.transform.position.x, m_planet.transform.position.y, vStartPos.z), Mathf.Clamp01(fProgress));

                if (fProgress > 1.0f)
                    break;
            }

            Camera.main.transform.position = new Vector3(m_planet.transform.position.x, m_planet.transform.position.y, vStartPos.z);
           

        }

        /// <summary>
        /// Runs in LateUpdate, so the position computed in Update is written after every Update of
        /// the frame.
        /// </summary>
        void LateUpdate()
        {
            if (m_bSlide && m_bMouseDown)
            {
                Camera.main.transform.position = m_vNewCamPos;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (m_bMouseDown)
            {
                var vMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // Adding the camera's own shift cancels the pointer's world drift as the camera
                // moves, which leaves the on-screen drag in world units. For example, if the
                // pointer is dragged 1 unit right while the camera has already moved 1 unit left,
                // the pointer's world x is unchanged and the camera term adds back 1.
                var fDeltaX = vMousePos.x - m_vMousePos.x + (m_vStartCamPos.x - m_vNewCamPos.x);


                if (m_bSlide)
                {
                    // Drags within 0.5 units of the start are ignored, so a tap doesn't pan.
                    if (Mathf.Abs(fDeltaX) > 0.5f)
                    {
                        m_bNeedAnimate = true;

                        m_vNewCamPos = m_vStartCamPos - new Vector3(fDeltaX, 0, 0);
                        m_fCurrSpeed = (Camera.main.transform.position.x - m_vNewCamPos.x) * Time.deltaTime;

                        // Beyond five units toward a side with a named neighbour, the drag ends
                        // and m_logic switches to that planet; an empty name blocks that side.
                        if (m_strLeft.Length > 0)
                        {
                            if (Camera.main.transform.position.x - m_planet.transform.position.x < -5.0f)
                            {
                                m_logic.OnChangePlanet(m_strLeft, false);
                                m_bMouseDown = false;

                                return;
                            }
                        }

                        if (m_strRight.Length > 0)
                        {
                            if (Camera.main.transform.position.x - m_planet.transform.position.x > 5.0f)
                            {
                                m_logic.OnChangePlanet(m_strRight, false);
                                m_bMouseDown = false;

                                return;
                            }
                        }
                    }
                }

                if (m_bRotate)
                {
                    var vNew = vMousePos - transform.position;
                    var vStart = m_vMousePos - transform.position;

                    vNew.z = 0;
                    vStart.z = 0;

                    // The angle is unsigned, from 0 to 180, and the cross product's z gives the
                    // turning side; Rol moves from its press-time value by that angle.
                    var fAngle = Vector3.Angle(vNew, vStart);

                    if (Vector3.Cross(vNew, vStart).z < 0.0f)
                        m_planet.Rol = m_fStartAngle + fAngle;
                    else
                        m_planet.Rol = m_fStartAngle - fAngle;
                }
            }
        }
    }
}
