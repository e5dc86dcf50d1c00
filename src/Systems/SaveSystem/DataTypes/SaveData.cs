/*
 * Game state for one save slot, stored as JSON as a whole. It tracks progress counters, position
 * per level, dialogue and state flags, kill counts, ship and inventory data, and the mission list.
 * A new save starts with 100 Iyra and one mission. UpdateDictionaries adds entries to the kill and
 * level-position tables for ship IDs or levels that have no entry yet.
 */
using Systems.ItemSystem;
using System;
using System.Collections.Generic;
using Systems.CoreSystem.GameManagers;
using Systems.MissionSystem;
using Systems.MissionSystem.Missions;
using static Tools;
using UnityEngine;
using UnityEngine.Rendering;
using WorldObjects.Space.Ships;
using PlayerShip = WorldObjects.Space.Ships.PlayerShip;

namespace Systems.SaveSystem.DataTypes
{
    [Serializable]
    public class SaveData
    {
        [SerializeField] private int asteroidsMined;
        [SerializeField] private float playTime;

        [SerializeField] private string levelName;
        [SerializeField] private float health = 100;

        [SerializeField] private List<string> spokenDialogue = new List<string>();
        [SerializeField] private List<ItemBank<string>> commentBanks = new List<ItemBank<string>>();

        /// <summary>
        /// SerializeReference stores each entry with its runtime type, which is needed because the
        /// element type Mission is abstract.
        /// </summary>
        [SerializeReference] private List<Mission> missions = new List<Mission>();

        [SerializeField] private SerializedDictionary<string, bool> stateFieldRegistry = new SerializedDictionary<string, bool>();
        [SerializeField] private SerializedDictionary<string, Vector2> levelLocations = new SerializedDictionary<string, Vector2>();
        [SerializeField] private SerializedDictionary<ShipID, int> kills = new SerializedDictionary<ShipID, int>();

        [SerializeField] private ShipModifier playerShipMod = new ShipModifier();
        [SerializeField] private PlayerShip.ResourceData playerResourceData = new PlayerShip.ResourceData();

        [SerializeField] private PlayerInventory inventory = new PlayerInventory();
        
        public SaveData(MonoBehaviour caller)
        {
            // The field initializers have already run, so this logs the default health and the
            // Iyra count before the 100 below are added.
            Debug.Log($"Creating new SaveData, saved {nameof(health)} is {health}, starting Iyra is {inventory.GetItemCount(ItemType.IYRA)} {caller}"); 

            inventory.AddStockItem(ItemType.IYRA, 100);
            
            // Only DefendSalavanMission is placed in a new save's list.
            missions.Add(new DefendSalavanMission());
        }

        public void AddMinedAsteroid()
        {
            asteroidsMined++;
        }

        public void SetHealth(float value)
        {
            health = value;
        }

        public void AddTime(float time)
        {
            playTime += time;
        }

        public void SetLevelName(string name)
        {
            levelName = name;
        }

        public void SetSpokenDialogue(string dialogueID)
        {
            // Each ID is stored once, and repeats are ignored.
            if (!HasSpokenDialogue(dialogueID))
            {
                spokenDialogue.Add(dialogueID);
            }
        }

        public void SetCommentBanks(List<ItemBank<string>> banks)
        {
            commentBanks = banks;
        }

        public void SetState(string state, bool value = true)
        {
            // TryAdd fails for an existing key, and then the value is overwritten, so this call
            // inserts or updates.
            if (!stateFieldRegistry.TryAdd(state, value))
            {
                stateFieldRegistry[state] = value;
            }
        }

        public void SetMissions(List<Mission> _missions)
        {
            // The list reference is kept, so changes MissionManager later makes to its list also
            // show up here.
            missions = _missions;
        }

        public void SetPosition(string _levelName, Vector2 position)
        {
            levelLocations[_levelName] = position;
        }

        public void AddKill(ShipID killID)
        {
            // The ++ needs an existing key, which UpdateDictionaries adds for every ShipID. An ID
            // without an entry throws.
            kills[killID]++;
        }
        
        public void UpdateDictionaries()
        {
            // here we check for any changes to the Ship Id Enum and update our save files to match
            foreach (ShipID id in typeof(ShipID).GetEnumValues())
            {
                // TryAdd leaves existing counts untouched and adds 0 only for ShipIDs that have no
                // entry yet.
                kills.TryAdd(id, 0);
            }
            
            // here we do the same for level names
            foreach (string levelName in GameManager.GetGameManager().GetLevelManager().GetLevelNames())
            {
                // Missing levels start at (0, 0), and stored positions are kept.
                if (!levelLocations.ContainsKey(levelName))
                {
                    levelLocations.Add(levelName, new Vector2(0, 0));    
                }
            }
        }

        public void SetPlayerShipModifier(ShipModifier _shipModifier)
        {
            playerShipMod = _shipModifier;
        }

        public void SetPlayerResourceData(PlayerShip.ResourceData _resourceData)
        {
            playerResourceData = _resourceData;
        }
        
        public void SetPlayerInventory(PlayerInventory _inventory)
        {
            inventory = _inventory;
        }

        public float GetMoney()
        {
            // Money is the Iyra count in the inventory, not a separate field.
            return inventory.GetItemCount(ItemType.IYRA);
        }
        
        public int GetAsteroidsMined()
        {
            return asteroidsMined;
        }

        public float GetHealth()
        {
            return health;
        }

        public float GetPlayTime()
        {
            return playTime;
        }

        public Vector2 GetPosition()
        {
            // The position belongs to the current levelName. An unknown level gives Vector2.zero.
            return levelLocations.TryGetValue(levelName, out Vector2 levelPosition) ? levelPosition : Vector2.zero;
        }

        public string GetLevelName()
        {
            return levelName;
        }

        public bool HasSpokenDialogue(string _dialogueID)
        {
            return spokenDialogue.Contains(_dialogueID);
        }

        public List<ItemBank<string>> GetCommentBanks()
        {
            return commentBanks;
        }

        public bool GetState(string state)
        {
            // Reading an unknown state inserts it as false, so this getter changes the registry
            // and the flag appears in the next save.
            if (stateFieldRegistry.TryAdd(state, false))
            {
                Debug.Log("Adding " + state + " to registry - returning false");
                return false;
            }

            return stateFieldRegistry[state];
        }

        public List<Mission> GetMissions()
        {
            return missions;
        }

        /// <summary>
        /// This returns the live dictionary, so edits made by the caller change the save directly.
        /// </summary>
        public SerializedDictionary<ShipID, int> GetPlayerKills()
        {
            return kills;
        }

        public ShipModifier GetPlayerShipModifier()
        {
            return playerShipMod;
        }

        public PlayerShip.ResourceData GetPlayerResourceData()
        {
            return playerResourceData;
        }

        public PlayerInventory GetPlayerInventory()
        {
            return inventory;
        }
    }
}
