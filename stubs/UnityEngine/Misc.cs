// Plain stand-in for the Unity engine: Camera, Animation, AudioSource, Renderer, Collider and the attributes. Nothing is drawn, played or hit; the members keep their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera on an active scene object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).enabled) return (Camera)o;
                return null;
            }
        }

        /// <summary>Old (Unity 3) name of Camera.main.</summary>
        public static Camera mainCamera { get { return main; } }

        /// <summary>No projection: the point itself.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class AnimationState
    {
        public string name;
        public float time;
        public float length;
        public float speed = 1f;
    }

    /// <summary>Plays nothing; keeps each state's values.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!mStates.TryGetValue(name, out s))
                {
                    s = new AnimationState();
                    s.name = name;
                    mStates[name] = s;
                }
                return s;
            }
        }

        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public void CrossFade(string animation) { }
    }

    /// <summary>Plays nothing; keeps clip and volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Renderer : Component
    {
        Material mMaterial;
        public Material material
        {
            get { if (mMaterial == null) mMaterial = new Material(); return mMaterial; }
            set { mMaterial = value; }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
            set { mMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }
    }

    public class LineRenderer : Renderer
    {
        readonly Dictionary<int, Vector3> mPositions = new Dictionary<int, Vector3>();

        public void SetPosition(int index, Vector3 position) { mPositions[index] = position; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>AddComponent adds the required component first when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    /// <summary>A private field Unity keeps in scenes and prefabs (copied by Instantiate).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

}
