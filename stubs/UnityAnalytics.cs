// Stand-in for the engine's analytics service (UnityEngine.Analytics): no service is reached; an
// event is counted on its tracker and logged.
namespace UnityEngine.Analytics
{
    public class AnalyticsTracker : MonoBehaviour
    {
        public int eventsSent;

        public void TriggerEvent()
        {
            eventsSent++;
            Debug.Log("Analytics event: " + name);
        }
    }
}
