using System.Net.Mime;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Systems.LevelSystem
{
    /// <summary>
    /// Shows an area name by scrambling letters, revealing them left to right, holding the full
    /// text, then fading it out.
    /// </summary>
    public class LocationDisplay : MonoBehaviour
    {
        //scramble chars
        const string chars = "aAbBcCdDeEfFgGhHiIjJkKlLmMnNoOpPqQrRsStTuUvVwWxXyYzZ"; //used to generate scrambled text

        //inspector fields
        [SerializeField][Tooltip("Number of times characters get scrambled per second")] float scrambleRate; //speed of scramble
        [SerializeField][Tooltip("How long it takes for text to be revealed")] float revealTime; //time it takes for text to be displayed
        [SerializeField][Tooltip("How long unscrambled text is displayed before fading")] float displayTime; //how long unscrambled text is displayed
        [SerializeField][Tooltip("How long unscrambled text takes to fade out")] float fadeTime; //time it takes for text to fade
        [SerializeField] string text; //text to be displayed
        [SerializeField] TMP_Text tmpText; //tmp ui element component

        //internal states
        bool displayRequested;
        bool displaying;
        float TimeSinceScramble { get { return Time.time - scrambleTime; } }
        float scrambleTime;
        float TimeSinceStart { get { return Time.time - startTime; } }
        float startTime;

        /// <summary>
        /// Static, so any trigger can open the gate for every LocationDisplay at once.
        /// </summary>
        public static bool canDisplay; //BAD: large class dependency, field should be passed in through parameter, fine for small project

        private void Awake()
        {
            // Each load starts with the gate closed, so a request waits until a trigger sets it
            // again.
            canDisplay = false;
        }
        private void Update() //either starts displaying once requested and the game is fully loaded, or updates current display
        {
            // A request only starts once the gate is open, so a name asked for early is held until
            // then.
            if (displayRequested && canDisplay)
            {
                displayRequested = false;
                displaying = true;
                startTime = Time.time;
                // Alpha goes back to 1 because a previous display ended at 0.
                tmpText.color = new Color(tmpText.color.r, tmpText.color.g, tmpText.color.b, 1); //enables display when requested
            }
            if (displaying)
            {
                UpdateText(); // once displaying, update the text
            }
        }

        //SCRAMBLE METHODS
        private string UpdateScramble() //updates the scramble, delays reveal per character
        {
            int textLength = text.Length;
            string scrambled = string.Empty;
            for (int i = 0; i < textLength; i++) //initialize scrambled string with text
            {
                char c = text[i];
                // Letter i appears at revealTime / length * i seconds; with revealTime 2 and 4
                // letters, that is 0, 0.5, 1 and 1.5 s. Spaces are never scrambled, so word breaks
                // stay in place.
                if (c != ' ' && TimeSinceStart < revealTime / textLength * i) //randomly generated canonical character until reveal time is passed
                {
                    scrambled += chars[Random.Range(0, chars.Length)];
                }
                else //actual text after reveal time of that letter based on revealTime and textLength
                {
                    scrambled += c;
                }
            }
            return scrambled;
        }

        //TEXT DISPLAY METHODS
        private void UpdateText() //depending on the stage of the display, updates display text
        {
            if (TimeSinceStart < revealTime) //reveal/scramble stage of display
            {
                // Re-rolls at most once per 1 / scrambleRate seconds; at a rate of 10 that is
                // every 0.1 s. A rate of zero gives infinity, so the text never re-rolls.
                if (TimeSinceScramble > 1 / scrambleRate) //updates scramble based on rate
                {
                    scrambleTime = Time.time;
                    tmpText.text = UpdateScramble();
                }
            }
            else if (TimeSinceStart < revealTime + displayTime + fadeTime) //display stage of display
            {
                // Alpha stays at or above 1 until displayTime has passed, then drops linearly.
                // With reveal 1, display 2 and fade 1, at 3.5 s alpha is 1 - 0.5 / 1 = 0.5.
                float alpha = 1 - (TimeSinceStart - revealTime - displayTime) / fadeTime; //fades in displayTime, fades out fadeTime
                tmpText.color = new Color(tmpText.color.r, tmpText.color.g, tmpText.color.b, alpha);
            }
            else //finish stage of display
            {
                tmpText.color = new Color(tmpText.color.r, tmpText.color.g, tmpText.color.b, 0);
                displaying = false; //display done
            }
        }
        /// <summary>
        /// Only stores the text; display begins in Update once canDisplay is true.
        /// </summary>
        public void DisplayText(string _text) //IMPORTANT: public method to request displaying specific text
        {
            text = _text;
            displayRequested = true;
        }
    }
}
