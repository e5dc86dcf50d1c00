/*
 * Plays the warning shown before a new game begins. A canvas fades in, then an icon, two text
 * lines and an accept button appear one after another, and only then can the button be pressed.
 * The alpha values live in fields that the DisplaySequence coroutine changes and that Update
 * copies to the UI each frame. Pressing the button plays a sound and raises OnAccept, which the
 * menu wires to the level manager's LoadStart.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.CoreSystem.MenuSystem
{
    public class AutoSaveWarningSequence : MonoBehaviour
    {
        [Header("Durations")]
        [SerializeField]
        private float revealTime = 1f;
        [SerializeField]
        private float iconWaitTime = 0.25f;
        [SerializeField]
        private float line1WaitTime = 0.25f;
        [SerializeField]
        private float line2WaitTime = 0.25f;
        [SerializeField]
        private float buttonWaitTime = 1f;

        [Header("UI Elements")]
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private TMP_Text line1;
        [SerializeField]
        private TMP_Text line2;
        [SerializeField]
        private Button acceptButton;

        private float iconAlpha = 0f;
        private float line1Alpha = 0f;
        private float line2Alpha = 0f;
        private float buttonAlpha = 0f;
        private float canvasAlpha = 0f;

        private TMP_Text accept;
        private CanvasGroup canvasGroup;

        public delegate void EventHandler();
        /// <summary>
        /// A plain delegate field rather than an event, so other classes can also assign or invoke
        /// it directly.
        /// </summary>
        public EventHandler OnAccept;

        /// <summary>
        /// The listener is added on enable and removed on disable, so re-enabling does not register
        /// it twice.
        /// </summary>
        private void OnEnable()
        {
            acceptButton.onClick.AddListener(Accept);
        }

        private void OnDisable()
        {
            acceptButton.onClick.RemoveListener(Accept);
        }

        private void Awake()
        {
            canvasGroup = gameObject.GetComponent<CanvasGroup>();

            accept = acceptButton.gameObject.GetComponentInChildren<TMP_Text>();
            // Kept non-interactable until the sequence finishes, so the player cannot accept
            // before the text has appeared.
            acceptButton.interactable = false;
            // Appends the keyboard hint to whatever label text the button already has.
            accept.text += " - Enter";
        }

        /// <summary>
        /// Writes the current alphas each frame, so the coroutine only needs to change the fields.
        /// </summary>
        private void Update()
        {
            iconImage.color = new Color(255f, 255f, 255f, iconAlpha);
            line1.color = new Color(255f, 255f, 255f, line1Alpha);
            line2.color = new Color(255f, 255f, 255f, line2Alpha);
            accept.color = new Color(255f, 255f, 255f, buttonAlpha);

            canvasGroup.alpha = canvasAlpha;
        }

        /// <summary>
        /// Each fade adds 0.1 per step and waits 0.1 × revealTime, which is about ten steps or one
        /// second at the default. With the defaults, the whole sequence lasts roughly five fades
        /// plus 0.25 + 0.25 + 0.25 + 1 seconds, about 6.75 seconds in total.
        /// </summary>
        public IEnumerator DisplaySequence()
        {
            float increment = 0.1f;
            while (canvasAlpha < 1)
            {
                canvasAlpha += increment;
                yield return new WaitForSeconds(increment * revealTime);
            }

            yield return new WaitForSeconds(iconWaitTime);

            while (iconAlpha < 1)
            {
                iconAlpha += increment;
                yield return new WaitForSeconds(increment * revealTime);
            }

            yield return new WaitForSeconds(line1WaitTime);

            // The voice clip starts just as the first line begins to appear.
            MenuManager.instance.GetAudioManager().PlayClip(Systems.AudioSystem.AudioID.SFX_NUPEK_VOICE);
            while (line1Alpha < 1)
            {
                line1Alpha += increment;
                yield return new WaitForSeconds(increment * revealTime);
            }

            yield return new WaitForSeconds(line2WaitTime);

            while (line2Alpha < 1)
            {
                line2Alpha += increment;
                yield return new WaitForSeconds(increment * revealTime);
            }

            yield return new WaitForSeconds(buttonWaitTime);

            while (buttonAlpha < 1)
            {
                buttonAlpha += increment;
                yield return new WaitForSeconds(increment * revealTime);
            }

            acceptButton.interactable = true;
            // Selecting the button lets Enter or a controller submit press it without the mouse.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(acceptButton.gameObject);
        }

        /// <summary>
        /// Plays the load sound and then invokes the listeners. With no listeners attached, only
        /// the sound plays.
        /// </summary>
        private void Accept()
        {
            MenuManager.instance.GetAudioManager().PlayClip(Systems.AudioSystem.AudioID.UI_LOAD);
            OnAccept?.Invoke();
        }
    }
}
