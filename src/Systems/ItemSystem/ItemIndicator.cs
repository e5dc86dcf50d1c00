/*
 * One pop-up that shows an item icon, the signed change and the resulting count. Whether it is
 * active depends only on time: Show stamps displayTime, and IsActive stays true for the next 3
 * seconds. ItemDisplay uses IsActive to find a free indicator. For positive changes, a coroutine
 * steps the count text up once per 0.1 second tick.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine.InputSystem;
using System.Collections;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

namespace Systems.ItemSystem
{
    public class ItemIndicator : MonoBehaviour
    {
        [SerializeField] TMP_Text amountText;
        [SerializeField] TMP_Text increaseText;
        [SerializeField] Image icon;

        float displayTime;
        float TimeSinceDisplay { get { return Time.time - displayTime; } }
        const float tickTime = 0.1f;
        const float displayDuration = 3f;

        Animator animator;

        private void Awake()
        {
            animator = gameObject.GetComponent<Animator>();
            // Setting the stamp back by the full duration makes TimeSinceDisplay start at 3, so
            // IsActive is false from the first frame.
            displayTime = Time.time - displayDuration; //starts inactive
        }

        public bool IsActive() ///IMPORTANT: returns whether an indicator is currently displaying
        {
            Debug.Log(gameObject.name + "," + TimeSinceDisplay + ":" + (TimeSinceDisplay >= displayDuration));
            return TimeSinceDisplay < displayDuration;
        }

        public void Show(Sprite _icon, Color color, int oldValue, int increaseValue) //IMPORTANT: method to display an item increase and update an item amount
        {
            Debug.Log("Showing item indicator");
            //update displayed values acordingly
            string increase = ((increaseValue > 0) ? "+" : "") + increaseValue;
            
            displayTime = Time.time;
            animator.SetTrigger("Show");
            StartCoroutine(UpdateValue(oldValue, increaseValue));
            // StartCoroutine runs the first loop step straight away, and this line then overwrites
            // it. For example, old 2 and +3 shows x5 at once, then x4 at 0.1 seconds and x5 again
            // at 0.2 seconds.
            amountText.text = $"x{oldValue + increaseValue}";
            increaseText.text = increase;
            increaseText.color = color;
            icon.sprite = _icon;
        }

        private IEnumerator UpdateValue(int oldValue, int increaseValue) //animates the displayed value change
        {
            // For a change of zero or less the loop never runs, so the final value set in Show
            // stays on screen.
            for (int value = oldValue; value < oldValue + increaseValue; value++)
            {
                amountText.text = "x" + (value + 1);
                yield return new WaitForSeconds(tickTime);
            }
        }
    }
}
