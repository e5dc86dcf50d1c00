// Stand-in for Unity's API (UnityEngine.UI pointer): the stand-in's own hook for clicks and dropdown picks; not Unity's code.
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class Pointer
    {
        // A click counts only on an enabled, interactable Button on an object active in the hierarchy,
        // under no non-interactable CanvasGroup. It selects the button, then invokes onClick.
        public static bool Click(GameObject target)
        {
            if (target == null)
            {
                return false;
            }
            Button button = target.GetComponent<Button>();
            if (button == null || !Reachable(button))
            {
                return false;
            }
            EventSystem system = EventSystem.current;
            if (system != null)
            {
                system.SetSelectedGameObject(target);
            }
            button.onClick.Invoke();
            return true;
        }

        // Chooses option index of the TMP_Dropdown on target, under the same rules as a click.
        public static bool Pick(GameObject target, int index)
        {
            if (target == null)
            {
                return false;
            }
            TMP_Dropdown dropdown = target.GetComponent<TMP_Dropdown>();
            if (dropdown == null || !Reachable(dropdown))
            {
                return false;
            }
            if (index < 0 || (dropdown.options.Count > 0 && index >= dropdown.options.Count))
            {
                return false;
            }
            EventSystem system = EventSystem.current;
            if (system != null)
            {
                system.SetSelectedGameObject(target);
            }
            dropdown.value = index;
            return true;
        }

        private static bool Reachable(Selectable selectable)
        {
            if (!selectable.interactable || !selectable.enabled || !selectable.gameObject.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = selectable.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
