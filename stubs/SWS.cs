// Stand-in for the Simple Waypoint System package (SWS): a path of waypoints, and a walker that moves
// its transform along them at its speed, its tween playing while it moves.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }

    public class Tween
    {
        internal bool playing;
        public bool IsPlaying() { return playing; }
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5;
        // Walk from where it stands to the first waypoint, rather than appear there.
        public bool moveToPath;
        public Tween tween;
        int next;

        public void SetPath(PathManager newPath)
        {
            pathContainer = newPath;
            StartMove();
        }

        public void StartMove()
        {
            next = 0;
            if (!moveToPath) transform.position = pathContainer.waypoints[next++].position;
            tween = new Tween { playing = next < pathContainer.waypoints.Length };
        }

        void Update()
        {
            if (tween == null || !tween.playing) return;
            Vector3 target = pathContainer.waypoints[next].position;
            Vector3 way = target - transform.position;
            float step = speed * Time.deltaTime;
            if (way.magnitude > step)
            {
                transform.position = transform.position + way * (step / way.magnitude);
                return;
            }
            transform.position = target;
            tween.playing = ++next < pathContainer.waypoints.Length;
        }
    }
}
