/*
 * Contract for damage: a check, an application with an optional multiplier, and destruction.
 */
namespace WorldObjects.Interfaces
{
    public interface IDamageable
    {
        
        bool CanDamage();
        
        bool Damage(float damage, float multiplier=1);

        void Destroy();

    }
}
