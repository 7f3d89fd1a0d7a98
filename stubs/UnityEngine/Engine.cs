// Stand-in for Unity's player loop, Time and physics (Rigidbody under Physics.gravity on flat ground
// at y = 0). Engine.RunFrame is the host's own doing: the engine running one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// One frame with one fixed step: Start where due, FixedUpdate, physics, Update, then the
        /// coroutines waiting for the next frame.
        /// </summary>
        public static void RunFrame(float deltaTime = 0.02f)
        {
            Time.time += deltaTime;
            Time.unscaledDeltaTime = deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            foreach (MonoBehaviour behaviour in Running())
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    MonoBehaviour.Call(behaviour, "Start");
                }
            foreach (MonoBehaviour behaviour in Running()) MonoBehaviour.Call(behaviour, "FixedUpdate");
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Step(deltaTime);
            foreach (MonoBehaviour behaviour in Running()) MonoBehaviour.Call(behaviour, "Update");
            // Whatever a coroutine yields, it resumes on the next frame. Unity would hold it for a
            // yielded WaitForSeconds.
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (!coroutine.Step()) coroutines.Remove(coroutine);
        }

        private static MonoBehaviour[] Running() => Object.live.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToArray();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public enum ForceMode { Acceleration }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        private Vector3 acceleration;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode) => acceleration += force;

        internal void Step(float deltaTime)
        {
            if (!isKinematic)
            {
                velocity += ((useGravity ? Physics.gravity : Vector3.zero) + acceleration) * deltaTime;
                Vector3 next = position + velocity * deltaTime;
                if (next.y < 0f)
                {
                    next.y = 0f;
                    velocity.y = 0f;
                }
                position = next;
            }
            acceleration = Vector3.zero;
        }
    }
}
