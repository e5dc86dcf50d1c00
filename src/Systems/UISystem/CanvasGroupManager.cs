/*
 * Shows or hides a CanvasGroup panel and, on Enter, moves EventSystem selection to its start
 * button. Start caches the group and the current EventSystem, then enters the panel if it is the
 * entry panel and exits it otherwise. Enter and Exit therefore need Start to have run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Systems.UISystem
{
    public class CanvasGroupManager:MonoBehaviour
    {
        [SerializeField] private GameObject startButton;
        [SerializeField] private bool isEntry;

        private CanvasGroup group;

        private EventSystem eventSystem;
        public void Start()
        {
            group = GetComponent<CanvasGroup>();

            eventSystem = EventSystem.current;

            if (isEntry) Enter();
            else Exit(false);
        }

        public void Enter()
        {
            eventSystem.SetSelectedGameObject(startButton);
            group.alpha = 1;
            group.interactable = true;
        }

        public void Exit(bool intoPopUp = false)
        {
            // When going into a pop-up the panel keeps its alpha and only loses interactability,
            // so it stays visible behind the pop-up.
            if(!intoPopUp)group.alpha = 0;
            group.interactable = false;
        }

        public GameObject GetEntryButton() => startButton;
    }
}
