using UnityEngine;
using Systems.CoreSystem.GameManagers;

namespace Systems.LevelSystem
{
    /// <summary>
    /// Opens the LocationDisplay gate when an object tagged Player enters this 2D trigger.
    /// </summary>
    public class LocationDisplayTrigger : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D other) //IMPORTANT: method request displaying the level name at the player's location
        {
            if (other.CompareTag("Player"))
            {
                LocationDisplay.canDisplay = true;
            }
        }
    }
}
