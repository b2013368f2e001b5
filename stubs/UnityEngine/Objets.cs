// Stand-in du moteur Unity (ce n'est pas Unity) : objets de scène et composants.
// Ils gardent ce qu'on leur donne ; le joueur (stubs/Joueur) appelle leurs messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Joueur")]

namespace UnityEngine
{
	public enum FindObjectsInactive { Exclude, Include }
	public enum FindObjectsSortMode { None, InstanceID }

	public class Object
	{
		public string name = "";
		internal bool detruit;

		public static implicit operator bool(Object o) => !(o is null) && !o.detruit;
		public static bool operator ==(Object a, Object b)
		{
			bool va = !(a is null) && !a.detruit, vb = !(b is null) && !b.detruit;
			if (!va || !vb) return va == vb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name;

		internal virtual void detruire() { detruit = true; }
		/// <summary>
		/// Destroy marks the object and its components as destroyed at once, so == null is true
		/// right after the call; Unity waits until the end of the current frame before destroying.
		/// </summary>
		public static void Destroy(Object o) { if (!(o is null)) o.detruire(); }
		/// <summary>
		/// The empty body keeps nothing: there are no scene loads here, while in Unity this keeps
		/// the object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		// Les composants de la scène, actifs seulement sauf demande contraire.
		static IEnumerable<T> composants<T>(bool inactifs) where T : Object
		{
			foreach (GameObject go in GameObject.tous.ToArray())
			{
				if (go.detruit || (!inactifs && !go.activeInHierarchy)) continue;
				if (go is T g) yield return g;
				foreach (Component c in go.composants.ToArray())
					if (c is T t && !c.detruit) yield return t;
			}
		}
		public static T FindAnyObjectByType<T>() where T : Object { foreach (T t in composants<T>(false)) return t; return null; }
		/// <summary>
		/// The sort mode is ignored: results come in creation order of GameObjects, then component
		/// order, even when Unity would sort by instance ID.
		/// </summary>
		public static T[] FindObjectsByType<T>(FindObjectsInactive inactifs, FindObjectsSortMode tri) where T : Object =>
			new List<T>(composants<T>(inactifs == FindObjectsInactive.Include)).ToArray();
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> tous = new List<GameObject>();
		internal readonly List<Component> composants = new List<Component>();
		bool actif = true;
		/// <summary>
		/// Any string is accepted as a tag, whereas Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("GameObject") { }
		public GameObject(string nom)
		{
			name = nom;
			transform = new Transform();
			transform.gameObject = this;
			composants.Add(transform);
			tous.Add(this);
		}
		public GameObject gameObject => this;
		public bool activeInHierarchy => actif && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool oui) { actif = oui; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			composants.Add(c);
			if (c is MonoBehaviour m) MonoBehaviour.vivants.Add(m);
			c.Reveil();
			return c;
		}
		public T GetComponent<T>() where T : class
		{
			foreach (Component c in composants) if (c is T t && !c.detruit) return t;
			return null;
		}
		internal override void detruire()
		{
			base.detruire();
			foreach (Component c in composants.ToArray()) c.detruire();
			foreach (Transform e in transform.enfants.ToArray()) e.gameObject.detruire();
			tous.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal virtual void Reveil() { name = gameObject.name; }
		internal override void detruire()
		{
			base.detruire();
			if (gameObject != null && !(this is Transform)) gameObject.composants.Remove(this);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> enfants = new List<Transform>();
		public Transform parent { get; private set; }
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool garder)
		{
			Vector3 pos = position; Quaternion rot = rotation;
			parent?.enfants.Remove(this);
			parent = p;
			p?.enfants.Add(this);
			if (garder) { position = pos; rotation = rot; }
		}
		internal Matrix4x4 localToWorldMatrix
		{
			get
			{
				// Scale is always one here, because Transform has no localScale, so parents only
				// move and rotate their children, unlike Unity.
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, Vector3.one);
				return parent == null ? m : parent.localToWorldMatrix * m;
			}
		}
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.localToWorldMatrix.MultiplyPoint3x4(localPosition);
			set => localPosition = parent == null ? value : parent.localToWorldMatrix.inverse.MultiplyPoint3x4(value);
		}
		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy && !detruit;
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float duree; public WaitForSeconds(float s) { duree = s; } }
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator corps;
		internal float reveil;
		internal int image;                 // l'image où elle s'est arrêtée
		internal bool fin_image;
		internal Coroutine(IEnumerator e) { corps = e; }
	}

	public class MonoBehaviour : Behaviour
	{
		// Les scripts vivants, dans l'ordre de leur ajout : le joueur les fait tourner.
		internal static readonly List<MonoBehaviour> vivants = new List<MonoBehaviour>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal bool demarre;

		public Coroutine StartCoroutine(IEnumerator e)
		{
			var c = new Coroutine(e);
			coroutines.Add(c);
			Moteur.avancer(this, c);
			return c;
		}
		internal override void detruire() { base.detruire(); vivants.Remove(this); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeLoadType loadType;
		public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType t) { loadType = t; }
	}
	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad, AfterAssembliesLoaded, BeforeSplashScreen, SubsystemRegistration }
}
