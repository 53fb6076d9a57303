// Stand-in for the Unity engine: objects, game objects, components and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        private string objectName = string.Empty;
        internal bool isDestroyed;

        public string name {
            get { return this.objectName; }
            set { this.objectName = value; }
        }

        /// <summary>Marks the object destroyed; a destroyed GameObject is no longer found by GameObject.Find.</summary>
        public static void Destroy( Object obj ) {
            if ( obj == null ) {
                return;
            }
            obj.isDestroyed = true;
            GameObject gameObject = obj as GameObject;
            if ( gameObject != null ) {
                GameObject.sceneObjects.Remove( gameObject );
                for ( int i = 0; i < gameObject.components.Count; i++ ) {
                    gameObject.components[i].isDestroyed = true;
                }
            }
        }

        /// <summary>Copies the object. A GameObject is copied with its position and a copy of each component.</summary>
        public static Object Instantiate( Object original ) {
            if ( original == null ) {
                throw new ArgumentException( "The thing you want to instantiate is null." );
            }
            GameObject originalGameObject = original as GameObject;
            if ( originalGameObject == null ) {
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = new GameObject( original.name + "(Clone)" );
            clone.transform.position = originalGameObject.transform.position;
            for ( int i = 0; i < originalGameObject.components.Count; i++ ) {
                Component component = originalGameObject.components[i];
                if ( component is Transform ) {
                    continue;
                }
                Component componentCopy = (Component)component.MemberwiseClone();
                componentCopy.gameObject = clone;
                clone.components.Add( componentCopy );
            }
            return clone;
        }
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;

        /// <summary>Creates the object in the scene, with its Transform, where GameObject.Find can see it.</summary>
        public GameObject( string name ) {
            this.name = name;
            this.ownTransform = new Transform();
            this.ownTransform.gameObject = this;
            this.components.Add( this.ownTransform );
            sceneObjects.Add( this );
        }

        public Transform transform {
            get { return this.ownTransform; }
        }

        public Camera camera {
            get { return this.GetComponent<Camera>(); }
        }

        /// <summary>The first object in the scene with that name, or null.</summary>
        public static GameObject Find( string name ) {
            for ( int i = 0; i < sceneObjects.Count; i++ ) {
                if ( sceneObjects[i].name == name ) {
                    return sceneObjects[i];
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component {
            T component = (T)Activator.CreateInstance( typeof( T ), true );
            component.gameObject = this;
            this.components.Add( component );
            return component;
        }

        public T GetComponent<T>() where T : Component {
            for ( int i = 0; i < this.components.Count; i++ ) {
                T component = this.components[i] as T;
                if ( component != null ) {
                    return component;
                }
            }
            return null;
        }
    }

    public class Component : Object {
        private GameObject owner;

        public GameObject gameObject {
            get { return this.owner; }
            internal set { this.owner = value; }
        }

        public Transform transform {
            get { return this.owner.transform; }
        }

        public Camera camera {
            get { return this.owner.camera; }
        }
    }

    public class Transform : Component {
        public Vector3 position { get; set; }
    }

    public class Behaviour : Component {
    }

    public class Camera : Behaviour {
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public float orthographicSize { get; set; }

        /// <summary>The camera covers the whole screen.</summary>
        public int pixelWidth {
            get { return Screen.width; }
        }

        public int pixelHeight {
            get { return Screen.height; }
        }
    }

    public enum CameraClearFlags {
        SolidColor = 2,
    }

    /// <summary>A started coroutine. It waits one frame per yield, or until a yielded Coroutine ends.</summary>
    public sealed class Coroutine {
        private readonly IEnumerator routine;
        private object waitingFor;

        internal Coroutine( IEnumerator routine ) {
            this.routine = routine;
        }

        internal bool IsDone { get; private set; }

        internal bool IsWaiting {
            get {
                Coroutine inner = this.waitingFor as Coroutine;
                return inner != null && !inner.IsDone;
            }
        }

        /// <summary>Runs the routine to its next yield. An exception ends it and goes to the log as an error.</summary>
        internal void Step() {
            try {
                if ( this.routine.MoveNext() ) {
                    this.waitingFor = this.routine.Current;
                } else {
                    this.IsDone = true;
                }
            } catch ( Exception e ) {
                this.IsDone = true;
                Application.Deliver( e, LogType.Error );
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now; the host runs the rest with StepCoroutines.</summary>
        public Coroutine StartCoroutine( IEnumerator routine ) {
            Coroutine coroutine = new Coroutine( routine );
            coroutine.Step();
            if ( !coroutine.IsDone ) {
                running.Add( coroutine );
            }
            return coroutine;
        }

        /// <summary>For the host, once a frame after Update: runs each waiting coroutine to its next yield.</summary>
        public static void StepCoroutines() {
            Coroutine[] now = running.ToArray();
            for ( int i = 0; i < now.Length; i++ ) {
                if ( now[i].IsWaiting ) {
                    continue;
                }
                now[i].Step();
                if ( now[i].IsDone ) {
                    running.Remove( now[i] );
                }
            }
        }
    }

    public static class Resources {
        /// <summary>The stand-in ships no resources, so every folder is empty.</summary>
        public static Object[] LoadAll( string path, Type systemTypeInstance ) {
            return new Object[0];
        }
    }
}
