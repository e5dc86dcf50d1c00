// Stand-in for Unity's API (Unity.Cinemachine): only the members the game's scripts call; not Unity's code.
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineCamera : MonoBehaviour
    {
        [SerializeField] private int m_Priority;

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        [SerializeField] private float m_AmplitudeGain = 1f;

        public float AmplitudeGain
        {
            get { return m_AmplitudeGain; }
            set { m_AmplitudeGain = value; }
        }
    }
}
