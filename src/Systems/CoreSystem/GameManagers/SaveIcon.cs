/*
 * Fades a save indicator image in, holds it and fades it out each time Display is called. Update
 * writes the current alpha to the image every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.CoreSystem.GameManagers
{
    public class SaveIcon : MonoBehaviour
    {
        [SerializeField]
        private Image icon;

        [SerializeField]
        private float revealTime = 1;

        [SerializeField]
        private float waitTime = 2;

        private float iconAlpha = 0;

        private void Update()
        {
            icon.color = new Color(255f, 255f, 255f, iconAlpha);
        }

        public void Display()
        {
            StartCoroutine(ShowIcon());
        }

        /// <summary>
        /// Alpha moves in steps of 0.01, each waiting 0.01 × revealTime seconds. With revealTime 1,
        /// each fade takes about a second plus frame rounding, since every wait lasts at least a
        /// frame. The default hold between the fades is 2 seconds.
        /// </summary>
        private IEnumerator ShowIcon()
        {
            float increment = 0.01f;
            while (iconAlpha < 1)
            {
                iconAlpha += increment;
                yield return new WaitForSeconds(increment * revealTime);
            }
            yield return new WaitForSeconds(waitTime);
            while (iconAlpha > 0)
            {
                iconAlpha -= increment;
                yield return new WaitForSeconds(increment * revealTime);
            }
        }
    }
}
