// Stand-in for Unity's Rigidbody and ForceMode (not Unity's code): plain integration of forces, gravity, drag and spin each fixed step.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        internal Vector3 accel;      // Force/mass and Acceleration, applied over the next step
        internal Vector3 velocityChange;  // Impulse/mass and VelocityChange, applied at once
        internal int moveStamp;           // bumped when a contact pushes the body

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// centerOfMass and solverIterationCount are only stored, since Integrate never reads them,
        /// while in Unity the first moves the point that forces and spin act about and the second
        /// changes how the solver resolves contacts.
        /// </summary>
        public Vector3 centerOfMass { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public int solverIterationCount { get; set; } = 6;

        public Vector3 position { get { return go.tr.position; } set { go.tr.position = value; } }
        public Quaternion rotation { get { return go.tr.rotation; } set { go.tr.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: accel += force * (1f / m); break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: velocityChange += force * (1f / m); break;
                default: velocityChange += force; break;
            }
        }

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

        public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(go.tr.TransformDirection(force), mode); }
        public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z), ForceMode.Force); }

        internal void Integrate(float dt, Vector3 gravity)
        {
            if (isKinematic) { accel = velocityChange = Vector3.zero; return; }
            Vector3 v = velocity + (accel + (useGravity ? gravity : Vector3.zero)) * dt + velocityChange;
            v = v * Math.Max(0f, 1f - drag * dt);
            Vector3 w = angularVelocity * Math.Max(0f, 1f - angularDrag * dt);
            float wm = w.magnitude;
            if (wm > maxAngularVelocity && wm > 0f) { w = w * (maxAngularVelocity / wm); wm = maxAngularVelocity; }
            velocity = v;
            angularVelocity = w;
            accel = velocityChange = Vector3.zero;
            Transform t = go.tr;
            t.position = t.position + v * dt;
            if (wm > 1e-6f) t.rotation = Quaternion.AngleAxis(wm * dt * Mathf.Rad2Deg, w) * t.rotation;
        }

        internal override void OnAttached() { Engine.rigidbodies.Add(this); }

        internal override void ResetAfterClone()
        {
            accel = velocityChange = Vector3.zero;
            velocity = angularVelocity = Vector3.zero;
        }
    }
}
