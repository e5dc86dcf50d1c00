using TMPro;
using UnityEngine;

namespace Systems.MissionSystem
{
    public class MissionSlot : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
