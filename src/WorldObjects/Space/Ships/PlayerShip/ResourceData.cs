/*
 * Serializable store of a ship's resource capacities and current stock of projectiles, cargo mass
 * and energy. ConsumeEnergy, ConsumeProjectile and AddCargoMass check their limits, report success
 * and leave the value unchanged on failure. ConsumeProjectile raises OnAmmoDepleted when asked for
 * a projectile while none are left.
 */
using UnityEngine;

namespace WorldObjects.Space.Ships.PlayerShip
{
    [System.Serializable]
    public class ResourceData
    {
        public delegate void ResourceEvent();
        public event ResourceEvent OnAmmoDepleted;

        [SerializeField] private int projectileCapacity = 50;
        [SerializeField] private int crewCapacity;
        [SerializeField] private float cargoCapacity = 100;
        [SerializeField] private float energyCapacity = 100;
        [SerializeField] private float engineEfficiency = 1;
        [SerializeField] private int magazineSize = 3;

        [SerializeField] private int projectileCount;
        [SerializeField] private float cargo;
        [SerializeField] private float energy;

        /// <summary>
        /// Field initializers run before this body, so energy starts at 100 and projectiles at 50
        /// unless serialized values replace them.
        /// </summary>
        public ResourceData()
        {
            energy = energyCapacity;
            projectileCount = projectileCapacity;
        }


        public float GetCargoPercent()
        {
            return cargo / cargoCapacity;
        }

        public float GetCargoCapacity()
        {
            return cargoCapacity;
        }

        /// <summary>
        /// For example, 15 energy out of 100 gives 0.15, which is below BatteryDisplay.lowBattery.
        /// </summary>
        public float GetEnergyPercent()
        {
            return energy / energyCapacity;
        }

        public float GetEnergyCapacity()
        {
            return energyCapacity;
        }

        public float GetEngineEfficiency()
        {
            return engineEfficiency;
        }

        public int GetProjectileCount()
        {
            return projectileCount;
        }

        public int GetMagazineSize()
        {
            return magazineSize;
        }

        public int GetProjectileCapacity()
        {
            return projectileCapacity;
        }

        public bool AddCargoMass(float _cargoMass)
        {
            // Reaching exactly the capacity is allowed. For example, 90 plus 10 against 100
            // succeeds, while 90 plus 10.5 is refused.
            var canAdd = cargo + _cargoMass <= cargoCapacity;
            if (canAdd)
            {
                cargo += _cargoMass;
            }
            Debug.Log("Cargo:" + (GetCargoPercent() * 100).ToString() + "%");
            return canAdd;
        }

        public bool ConsumeEnergy(float _energy)
        {
            // The remainder must stay above zero, so a request for all remaining energy is
            // refused. For example, 5 energy with a request of 5 fails, and energy never reaches
            // zero through this method.
            var canConsume = energy - _energy > 0;
            if (canConsume)
            {
                energy -= _energy;
            }

            return canConsume;
        }

        public void SetProjectileCount(int _count)
        {
            projectileCount = _count;
        }
        
        public void SetMagazineSize(int _size)
        {
            // Only the number changes; the magazine's rounds are rebuilt when
            // PlayerShip.SetResourceData calls SetClipSize.
            magazineSize = _size;
        }

        public void AddProjectile(int amount)
        {
            // This has no upper bound. PlayerShip uses it to refund a projectile taken for a shot
            // that did not fire.
            projectileCount += amount;
        }

        public bool ConsumeProjectile()
        {
            var canConsume = projectileCount > 0;
            if (canConsume)
            {
                projectileCount--;
                return canConsume;
            }
            // This is raised on every call made at zero, not just on the first one.
            OnAmmoDepleted?.Invoke();
            return canConsume;
        }

    }
}
