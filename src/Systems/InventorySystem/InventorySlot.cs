/*
 * Component that declares no fields or methods.
 */
using UnityEngine;
using Systems.ItemSystem;
using UnityEngine.UI;
using TMPro;
using Systems.CoreSystem.GameManagers;

namespace Systems.InventorySystem
{
    public class InventorySlot : MonoBehaviour
    {
    }
}
