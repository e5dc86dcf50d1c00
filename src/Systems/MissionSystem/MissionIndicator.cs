/*
 * Shows a one-line mission notice by setting the text and firing the animator's "Show" trigger.
 */
using TMPro;
using UnityEngine;

namespace Systems.MissionSystem
{
    public class MissionIndicator : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private TMP_Text missionText;

        public void Display(string _missionText)
        {
            missionText.text = _missionText;
            animator.SetTrigger("Show");
        }
    }
}
