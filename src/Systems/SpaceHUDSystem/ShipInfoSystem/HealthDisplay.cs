/*
 * Shows hull integrity as percent text and a fill bar. It sets the animator's LowHealth flag at or
 * below lowHealth and plays an OnDamage trigger through DisplayEventHandler, which it is
 * subscribed to while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Systems.SpaceHUDSystem.ShipInfoSystem
{

    [System.Serializable]
    public class HealthDisplay:ShipInfoDisplay
    {
        [SerializeField] private TMP_Text healthPercentText;
        [SerializeField] private Image healthPercentFill;
        [SerializeField] private Animator animator;
        public static float lowHealth = 0.2f;
        protected override void UpdateDisplay()
        {
            // The cast truncates the value, so 0.999 shows as "99%".
            healthPercentText.text = (((int)(value * 100)).ToString()+"%");
            healthPercentFill.fillAmount = value;
            animator.SetBool("LowHealth", value <= lowHealth);
        }

        private void OnEnable()
        {
            // ShipInfoManager copies this delegate in its Start and adds it to the ship's
            // OnDamage, so this subscription must already exist by then.
            DisplayEventHandler += DispatchDamage;
        }

        private void OnDisable()
        {
            DisplayEventHandler -= DispatchDamage;
        }

        private void DispatchDamage()
        {
            animator.SetTrigger("OnDamage");
        }

    }
}
