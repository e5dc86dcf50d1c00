using Systems.CoreSystem.GameManagers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Systems.LevelSystem
{
    /// <summary>
    /// Sends the player to the scene named in levelName through the GameManager transition.
    /// </summary>
    public class Portal : MonoBehaviour
    {
        [SerializeField] protected string levelName; //inspector value

        protected bool entered;

        public GameObject GetGameObject() //IMPORTANT: method that returns this portal's game object
        {
            return gameObject;
        }

        /// <summary>
        /// Label shown in the interact prompt; subclasses may override it.
        /// </summary>
        public virtual string GetInteractText() //IMPORTANT: called to get the interact text as defined by the player script
        {
            return "Enter";
        }
        /// <summary>
        /// Sets entered before the transition so subclasses can tell the portal has been used.
        /// </summary>
        protected virtual void LoadScene() //virtual method to load scene, can be overridden for path generated level systems
        {
            Debug.Log("Portal Activated");
            entered = true;
            GameManager.GetGameManager().Transition2Scene(levelName);
        }
    }
}
