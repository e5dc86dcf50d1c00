/*
 * Pauses the game behind a menu panel. Show freezes time, reveals the panel's CanvasGroup and
 * moves UI focus to the current group manager's entry button, while Hide undoes this and restores
 * the earlier focus. Show reads the manager that Update caches each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Systems.UISystem;

namespace Systems.GameMenuSystem
{
    public class GameMenuDisplay : MonoBehaviour
    {
        [SerializeField] private List<CanvasGroupManager> groupManagers;

        private bool active;
        private int activeIndex;
        private GameObject previouslySelectedButton;
        private CanvasGroup canvasGroup;
        private CanvasGroupManager activeGroupManager;

        private void Awake()
        {
            // Expects a CanvasGroup on this same object, which drives the panel's visibility and
            // interactivity.
            canvasGroup = GetComponent<CanvasGroup>();
        }

        private void Update()
        {
            UpdateActiveGroupManager();
        }

        private void UpdateActiveGroupManager()
        {
            // With activeIndex at its default of 0, this picks the first list entry, and an empty
            // list throws here.
            activeGroupManager = groupManagers[activeIndex];
        }

        public void Show()
        {
            // Saved so that Hide can restore focus after the menu closes.
            previouslySelectedButton = EventSystem.current.currentSelectedGameObject;
            EventSystem.current.SetSelectedGameObject(activeGroupManager.GetEntryButton());
            Time.timeScale = 0f;
            canvasGroup.alpha = 1f;
            canvasGroup.interactable = true;
            active = true;
            activeGroupManager.Enter();
        }

        public void Hide()
        {
            Time.timeScale = 1f;
            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
            active = false;
            // Skipped when nothing had focus before Show, which leaves the current selection
            // unchanged.
            if (previouslySelectedButton != null)
            {
                EventSystem.current.SetSelectedGameObject(previouslySelectedButton);
            }
        }

        public bool IsActive()
        {
            return active;
        }
    }
}
