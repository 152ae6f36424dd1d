// Stand-in for the Unity engine (not the engine): a NavMeshAgent that walks its object straight to
// the destination over flat ground.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool pathPending { get { return false; } }

        public Vector3 destination { get { return target ?? transform.position; } set { target = value; } }

        /// <summary>What is left to walk, over the ground.</summary>
        public float remainingDistance { get { var d = destination - transform.position; d.y = 0; return d.magnitude; } }

        public void ResetPath() { target = null; }

        internal void Step()
        {
            float left = remainingDistance;
            if (isStopped || left <= stoppingDistance) { return; }
            var d = destination - transform.position;
            d.y = 0;
            transform.position += d / left * System.Math.Min(speed * Time.deltaTime, left);
        }
    }
}
