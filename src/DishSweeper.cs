/*
 * Rotates this object about its z axis every frame to an angle read from 1D Perlin noise as time
 * advances.
 */
using UnityEngine;

public class DishSweeper : MonoBehaviour {
    
    [SerializeField] private float heading = 15;
    [SerializeField] private float range = 30;
    [SerializeField] private float speed = 1;
    
    private float randomSeed;

    /// <summary>
    /// A random offset so separate sweepers read different parts of the noise curve.
    /// </summary>
    void Start() => randomSeed = Random.Range(0.0f, 10f);
    
    void Update() {
        // Noise of about 0..1 gives an angle of roughly heading to heading+range, so 15 to 45
        // degrees with the defaults.
        float eulerA = heading + range * Mathf.PerlinNoise1D(randomSeed + Time.time*speed);
        this.gameObject.transform.rotation = Quaternion.Euler(0, 0, eulerA);
    }
}
