/*
 * Component that only holds a serialized reference to a slots object.
 */
using Systems.ItemSystem;
using UnityEngine;

namespace Systems.InventorySystem
{
    public class InventoryManager : MonoBehaviour
    {
        [SerializeField] GameObject slots;
    }
}
