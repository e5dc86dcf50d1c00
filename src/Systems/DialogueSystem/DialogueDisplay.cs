using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Systems.CoreSystem.GameManagers;
using UnityEngine.InputSystem;
using System;
using WorldObjects.Surface;

namespace Systems.DialogueSystem
{
    /// <summary>
    /// Runs a dialogue, typing one line at a time, with a skip or continue button and up to three
    /// end options from an OptionNPC.
    /// </summary>
    public class DialogueDisplay : MonoBehaviour
    {
        [SerializeField] Animator dialogueAnimator;
        [SerializeField] CharacterRegistry registry;
        [SerializeField] TMP_Text nameText;
        [SerializeField] TMP_Text titleText;
        [SerializeField] TMP_Text dialogueText;
        [SerializeField] Image dialogueImage;
        [SerializeField] Button navigateButton;
        [SerializeField] Button option1Button;
        [SerializeField] Button option2Button;
        [SerializeField] Button option3Button;

        [SerializeField] CanvasGroup buttonGroup;

        //internal states
        bool typing;
        bool isActive;
        bool isFinished;
        /// <summary>
        /// Set by HideButtons(true), which stops UpdateButtons from showing the buttons again.
        /// </summary>
        bool lockButtons;

        bool optionDialogue;

        /// <summary>
        /// The first line waits 1 s, then each character takes about 0.025 s.
        /// </summary>
        const float startDelay = 1f;
        const float typeTime = 0.025f;

        Dialogue activeDialogue;
        List<Button> optionButtons;
        Queue<Line> dialogueQueue;

        OptionNPC requester;

        EventSystem eventSystem;

        void OnEnable()
        {
            navigateButton.onClick.AddListener(DequeLine);
            option1Button.onClick.AddListener(Option1);
            option2Button.onClick.AddListener(Option2);
            option3Button.onClick.AddListener(Option3);
        }
        void OnDisable()
        {
            navigateButton.onClick.RemoveListener(DequeLine);
            option1Button.onClick.RemoveListener(Option1);
            option2Button.onClick.RemoveListener(Option2);
            option3Button.onClick.RemoveListener(Option3);
        }

        private void Awake()
        {
            // The list order fixes the option slots: index 0 goes to option 1 and so on.
            optionButtons = new List<Button> { option1Button, option2Button, option3Button };
            foreach (Button button in optionButtons)
            {
                button.gameObject.SetActive(false);
            }
        }

        private void Start()
        {
            eventSystem = EventSystem.current;
        }
        private void Update()
        {
            if (isActive)
            {
                UpdateButtons();
                UpdateFinish();
            }
        }

        //BUTTON METHODS
        private void UpdateButtons() //updates behavior and visibility of buttons
        {
            // Reads Skip only while a skippable line is still typing; once finished, the finish text stays.
            if (!isFinished)
                navigateButton.GetComponentInChildren<TMP_Text>().text = (typing && activeDialogue.CanSkip()) ? "Skip" : "Continue"; //updates continue to skip

            // Unskippable lines hide the buttons until typing finishes.
            if (typing && !activeDialogue.CanSkip()) //disables buttons if typing while dialogue is unskippable
            {
                if (buttonGroup.interactable)
                {
                    HideButtons(false);
                }
            }
            else
            {
                if (!buttonGroup.interactable && lockButtons == false) //enables buttons when applicable
                {
                    ShowButtons();
                }
            }
        }

        private void UpdateFinish()
        {
            // Runs once per dialogue, when the queue is empty and the last line has been typed;
            // isFinished is cleared again in StartDialogue and EndDialogue.
            if (dialogueQueue?.Count == 0 && typing == false && !isFinished) //enable continue button if displaying last line
            {
                isFinished = true;
                navigateButton.GetComponentInChildren<TMP_Text>().text = "Finish";

                if (optionDialogue)
                {
                    navigateButton.GetComponentInChildren<TMP_Text>().text = requester.GetFinishText();

                    // The requester's end handler is attached here and detached in EndDialogue, so
                    // it fires once per option dialogue.
                    OnEnd += requester.DispatchEnd;

                    ShowOptionButtons();
                }
            }
        }

        private void ShowOptionButtons() //called to enable buttons
        {
            // Options fill the buttons in order; more than three options would run past the button
            // list.
            List<(string, OptionHandler)> options = requester.GetOptionHandlers(); //gets options and handlers from the requesting object
            if (options == null) 
            {
                Debug.LogWarning("Option NPC has no end-of-dialogue options");
                return; //the requesting npc has no end-of-dialogue options
            } 

            int c = 0;
            foreach ((string, OptionHandler) option in options)
            {
                string text = option.Item1;
                OptionHandler action = option.Item2;

                // A button that is already active keeps its handler, so the same handler is never
                // added twice.
                if (!optionButtons[c].gameObject.activeSelf) //button not already being used, toggle
                {
                    Button _button = optionButtons[c];
                    _button.GetComponentInChildren<TMP_Text>().text = text; //display option text
                    _button.gameObject.SetActive(true);

                    switch (c) //add handler
                    {
                        case 0:
                            OnOption1 += action;
                            break;
                        case 1:
                            OnOption2 += action;
                            break;
                        case 2:
                            OnOption3 += action;
                            break;
                    }
                }
                c++;
            }
        }
        private void HideOptionButtons()
        {
            List<(string, OptionHandler)> options = requester.GetOptionHandlers();
            if (options == null)
            {
                Debug.Log("NPC has no end-of-dialogue options");
                return;
            }

            int c = 0;
            foreach ((string, OptionHandler) option in options)
            {
                OptionHandler action = option.Item2;

                // Handlers are removed by the same index they were added under, so the requester
                // must return the same list as when the buttons were shown.
                if (optionButtons[c].gameObject.activeSelf) //button in use, toggle
                {
                    optionButtons[c].gameObject.SetActive(false);

                    switch (c) //remove handler
                    {
                        case 0:
                            OnOption1 -= action;
                            break;
                        case 1:
                            OnOption2 -= action;
                            break;
                        case 2:
                            OnOption3 -= action;
                            break;
                    }
                }
                c++;
            }
        }

        public event EventHandler OnDialogueEnd;
        public delegate void EventHandler();
        OptionHandler OnOption1;
        OptionHandler OnOption2;
        OptionHandler OnOption3;
        OptionHandler OnEnd;
        /// <summary>
        /// Handlers receive this display so they can start a follow-up dialogue.
        /// </summary>
        public delegate void OptionHandler(DialogueDisplay dialogueDisplay);

        private void Option1() //IMPORTANT: method to call on activation of option 1 button
        {
            OnOption1?.Invoke(this);
        }
        private void Option2() //IMPORTANT: method to call on activation of option 2 button
        {
            OnOption2?.Invoke(this);
        }
        private void Option3() //IMPORTANT: method to call on activation of option 3 button
        {
            OnOption3?.Invoke(this);
        }

        //DIALOGUE METHODS
        private void DequeLine() //pop next line
        {
            // Clicking with no lines left ends the dialogue, except that skipping the last line of
            // an option dialogue types it out whole, so the finish step shows the options.
            if (dialogueQueue?.Count > 0)
            {
                DisplayLine(dialogueQueue?.Dequeue()); //display next line
            }
            else if (typing && optionDialogue && !isFinished)
            {
                StopAllCoroutines();
                dialogueText.text = activeDialogue.GetLines()[activeDialogue.GetLines().Count - 1].GetText();
                typing = false;
            }
            else
            {
                EndDialogue(); //no lines left
            }
        }
        private void DequeStartLine() //pop first line, persists a set delay
        {
            if (dialogueQueue?.Count > 0)
            {
                DisplayLine(dialogueQueue?.Dequeue(), startDelay); //dispaly the first line delayed
            }
            else //no first line
            {
                EndDialogue();
            }
        }
        private void EndDialogue() //hides dialogue display
        {
            // Guards against ending the same dialogue twice.
            if (activeDialogue == null) { return; }

            isActive = false;
            activeDialogue = null;
            isFinished = false;

            // Option dialogues keep the panel open so a handler can continue; only plain dialogues
            // hide it. The handler is taken off and the options hidden before it runs, so a
            // handler that starts another option dialogue keeps that dialogue's handler and options.
            if (optionDialogue)
            {
                OptionHandler onEnd = OnEnd;
                OnEnd -= requester.DispatchEnd;

                HideOptionButtons();
                onEnd?.Invoke(this);
            }
            else
            {
                HideDisplay();
            }

            OnDialogueEnd?.Invoke();
        }


        private IEnumerator TypeText(string _text,float delay = 0) //coroutine to type out dialogue text
        {
            yield return new WaitForSeconds(delay);

            foreach (char c in _text)
            {
                dialogueText.text += c;
                // Subtracts the frame time to keep the pace near typeTime per character; waits of
                // zero or less resume on the next frame.
                yield return new WaitForSeconds(typeTime - Time.deltaTime);
            }
            // Cleared when typing finishes or DequeLine skips the last line; StopAllCoroutines
            // alone leaves it true.
            typing = false;
        }

        public void StartDialogue(Dialogue _dialogue) //IMPORTANT: method to start up a dialogue
        {
            isActive = true;
            // A finished option dialogue that was not ended gives up its end handler and options.
            if (isFinished && optionDialogue)
            {
                OnEnd -= requester.DispatchEnd;
                HideOptionButtons();
            }
            isFinished = false;
            // Resets the option mode, so SetRequester must be called after StartDialogue for
            // option dialogues.
            optionDialogue = false;
            activeDialogue = _dialogue;
            // Copies the lines so that dequeuing does not change the Dialogue.
            dialogueQueue = new Queue<Line>(activeDialogue.GetLines());
            // Selects the navigate button so keyboard and gamepad input works straight away.
            eventSystem.SetSelectedGameObject(navigateButton.gameObject);
            navigateButton.GetComponentInChildren<TMP_Text>().text = "Continue";
            ShowButtons();
            dialogueAnimator.SetTrigger("Show");
            DequeStartLine();
        }
        public void DisplayLine(Line _line, float delay = 0) //IMPORTANT: method display a specific line
        {
            // While typing, a new line replaces the current one only when the dialogue allows
            // skipping.
            if (!typing || activeDialogue.CanSkip())
            {
                CharacterData character = registry.GetCharacterData(_line.GetSpeaker());
                nameText.text = character.GetCharacterName();
                titleText.text = character.GetTitle();
                // The sprite index must be within the speaker's sprite array.
                dialogueImage.sprite = character.GetSprites()[_line.GetSpriteIndex()];

                dialogueText.text = "";
                typing = true;
                // Stops any earlier typing coroutine so two lines never type into the text at
                // once.
                StopAllCoroutines();
                StartCoroutine(TypeText(_line.GetText(),delay));
            }
        }
        public void ShowButtons() //IMPORTANT: method to re-enable buttons
        {
            lockButtons = false;
            buttonGroup.interactable = true;
            buttonGroup.alpha = 1;
        }
        public void HideButtons(bool _lockButtons = false) //IMPORTANT: method to disable buttons
        {
            // Passing true keeps the buttons hidden until ShowButtons is called.
            lockButtons = _lockButtons;
            buttonGroup.interactable = false;
            buttonGroup.alpha = 0;
        }

        public bool IsActive() { return isActive; } //IMPORTANT: returns whether a dialogue is running, used for pausing

        public void HideDisplay() //plays the animator
        {
            dialogueAnimator.SetTrigger("Hide");
        }

        public Button GetNavigateButton() { return navigateButton; } //returns the main continue/skip/finish button
        public bool IsTyping() { return typing; } //returns whether the dialogue display is typing


        //Optional dialogue
        public void SetRequester(OptionNPC _requester) //IMPORTANT: sets the requesting NPC (any object that implements OptionNPC)
        {
            requester = _requester;
            optionDialogue = true;
        }
    }
}
