// Stand-in for the Unity engine: the built-in components that the scripts use. Nothing is drawn or heard
// here: a renderer keeps its colour, an audio source its clock, an animator the state it was sent to.
// Written from what the scripts in src/ call; not Unity's own code.
using System;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        // The object's z angle in degrees, never wrapped into 0..360.
        public float rotation => transform.angle;

        public void MoveRotation(float angle) => transform.angle = angle;
    }

    // A circle collider.
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        // While playing, time grows by the frame's length times pitch; playing stops at the clip's end.
        internal void Advance(float seconds)
        {
            if (!isPlaying)
                return;
            time += seconds * pitch;
            if (time >= clip.length)
                Stop();
        }
    }

    // No animation clips: the state is the last one played, and a trigger leads to the state of its name.
    public class Animator : Behaviour
    {
        int state;

        public void Play(string stateName) => state = StringToHash(stateName);
        public void SetTrigger(string name) => state = StringToHash(name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = state };
        public static int StringToHash(string name) => name.GetHashCode();
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    // A perspective camera looking along +z.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * MathF.Tan(fieldOfView * MathF.PI / 360f), halfWidth = halfHeight * aspect;
            return transform.position + new Vector3((2f * position.x - 1f) * halfWidth, (2f * position.y - 1f) * halfHeight, position.z);
        }
    }
}
