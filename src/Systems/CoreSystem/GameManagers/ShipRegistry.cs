/*
 * Asset that maps ship IDs to prefabs through a list of entries edited in the inspector.
 */
using UnityEngine;
using System;
using WorldObjects.Space.Ships;

namespace Systems.CoreSystem.GameManagers
{
    [CreateAssetMenu(fileName = "NewShipRegistry", menuName = "ShipRegistry")]
    public class ShipRegistry : ScriptableObject
    {
        public ShipEntry[] shipData;

        /// <summary>
        /// Linear search that returns the first matching entry's prefab, or logs a warning and
        /// returns null when no entry matches.
        /// </summary>
        public GameObject GetShipPrefab(ShipID id)
        {
            foreach (ShipEntry ship in shipData)
            {
                if(ship.GetID() == id)
                {
                    return ship.GetPrefab();
                }
            }

            Debug.LogWarning("Ship ID:" + id + " Not Found");
            return null;
        }

        [Serializable]
        public class ShipEntry
        {
            /// <summary>
            /// Held as text and converted to ShipID on every GetID call. Enum.Parse throws if the
            /// text is not a valid ShipID name or value.
            /// </summary>
            [SerializeField]
            private string id;

            [SerializeField]
            private GameObject prefab;

            public ShipID GetID() => Enum.Parse<ShipID>(id);

            public GameObject GetPrefab() => prefab;
        }
    }
}
