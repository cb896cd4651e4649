/*
 * Shows a loading panel, loads a scene asynchronously by name, and fills a progress image every
 * frame until the load finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace UI
{
    public class LoadingScreen : MonoBehaviour
    {
        public Image m_progress;
        
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Load(string strName)
        {
            // The object is activated first, since a coroutine can't be started on an inactive
            // object.
            gameObject.SetActive(true);
            StartCoroutine(OnLoadLevel(strName));
        }

        IEnumerator OnLoadLevel(string strName)
        {
            AsyncOperation op = Application.LoadLevelAsync(strName);

            while (!op.isDone)
            {
                // For example, progress 0.5 gives a fill of 0.6.
                m_progress.fillAmount = op.progress + 0.1f;

                yield return null;
            }
        }
    }
}
