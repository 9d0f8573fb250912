/*
 * Loops a tutorial demo of two fill bars. Prepared fills at 0.5 per second and Evacuated at half
 * that rate, so both reset every 2 seconds, with Evacuated only about half full.
 */
using Assets.Scripts.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Tutorial
{
    public class PrepareEvacuateTutorial : MonoBehaviour
    {
        public Image Prepared;
        public Image Evacuated;
        
        public void Update()
        {
            Prepared.fillAmount += 0.5f * Time.deltaTime;
            Evacuated.fillAmount += 0.25f * Time.deltaTime;

            if (Prepared.fillAmount >= 1.0f)
            {
                Prepared.fillAmount = 0f;
                Evacuated.fillAmount = 0f;
            }
        }
    }
}
