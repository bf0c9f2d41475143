// Stand-in for the Unity engine's object model (Object, GameObject, components, Transform, Rigidbody,
// colliders, renderers, meshes, audio, textures): not Unity's code, only the members that the game's
// scripts call. Physics is the host's: nothing moves by itself, forces only change velocities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object o) { if ((object)o != null) Host.destroyQueue.Add(o); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, and any other original throws an
			// InvalidCastException; Unity also accepts a component and copies its whole object.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Wake();
			return copy;
		}

		/// <summary>
		/// This gives only a shallow copy with a new id. A GameObject copied here is not added to
		/// the scene, shares its component list with the original and gets no Awake, while Unity
		/// copies the whole object with its children.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)original.Clone(); }

		internal virtual Object Clone()
		{
			Object copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Host.Call(c, "Awake");
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		// A message that no behaviour takes is not reported, whatever the options say.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Host.Call(c, methodName, value);
		}

		/// <summary>
		/// A tag that is not defined just gives an empty array here, while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Live().Where(g => g.tag == tag).ToArray(); }

		// A copy of this object with its components and children, not yet woken.
		internal GameObject Copy(Transform parent)
		{
			GameObject copy = (GameObject)Clone();
			copy.name = parent == null ? name + "(Clone)" : name;
			copy.components = components.Select(c => { Component cc = (Component)c.Clone(); cc.gameObject = copy; return cc; }).ToList();
			Transform t = copy.transform;
			t.parentTransform = parent;
			t.children = transform.children.Select(child => child.gameObject.Copy(t).transform).ToList();
			Host.objects.Add(copy);
			return copy;
		}

		internal void Wake()
		{
			foreach (Component c in components.ToArray()) Host.Call(c, "Awake");
			foreach (Transform child in transform.children) child.gameObject.Wake();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public static void print(object message) { Console.WriteLine(message); }
	}

	public enum Space { Self }

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if ((object)parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if ((object)value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = (object)value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		/// <summary>
		/// Only direct children are matched by their whole name here, so a path with '/' finds
		/// nothing, while Unity's Find follows such a path down the hierarchy.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name && !c.gameObject.destroyed); }

		public Vector3 position
		{
			get { return (object)parentTransform == null ? localPosition : parentTransform.localToWorldMatrix.MultiplyPoint(localPosition); }
			set { localPosition = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return (object)parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return (object)parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 s = localScale;
				Matrix4x4 inverse = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1 / s.x, 1 / s.y, 1 / s.z))
					* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRotation), Vector3.one)
					* Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one);
				return (object)parentTransform == null ? inverse : inverse * parentTransform.worldToLocalMatrix;
			}
		}

		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint(p); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } }

		static Vector3 Change(Vector3 force, float mass, ForceMode mode) { return force / mass * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime); }
		/// <summary>
		/// The velocity changes at once here. Unity applies the force at the next physics step, so
		/// there a read of velocity right after the call does not show it yet.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity = velocity + Change(force, mass, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity = angularVelocity + Change(torque, mass, mode); }
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public struct ContactPoint
	{
		public Vector3 normal;
		public ContactPoint(Vector3 normal) { this.normal = normal; }
	}

	// A contact as the host reports it: the other object, its relative velocity and the contacts.
	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;

		public Collision(GameObject other, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}

		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.GetComponent<Rigidbody>(); } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = new Material[0];

		public Material material
		{
			// This gives the shared first material itself, so changing it changes every renderer
			// that holds it. Unity's material property gives the renderer its own copy on first
			// read.
			get { return materials.Length > 0 ? materials[0] : null; }
			set { if (materials.Length > 0) materials[0] = value; else materials = new Material[] { value }; }
		}

		internal override Object Clone()
		{
			Renderer copy = (Renderer)base.Clone();
			copy.materials = (Material[])materials.Clone();
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool owned;

		public Mesh sharedMesh { get { return shared; } set { shared = value; owned = false; } }

		// As in Unity, the first read gives this filter a copy of its shared mesh of its own.
		public Mesh mesh
		{
			get
			{
				if (!owned)
				{
					shared = shared == null ? new Mesh() : (Mesh)shared.Clone();
					owned = true;
				}
				return shared;
			}
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop here, since a clip has no length; in Unity it turns
		/// false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; Host.Played(this, clip, volume); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Host.Played(this, clip, volumeScale); }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Host.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		byte[] encoded;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		// Takes the size from a PNG's header and keeps its bytes; the pixels are not decoded.
		public bool LoadImage(byte[] data)
		{
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			// Anything but a PNG, a JPEG included, gives false here, while Unity's LoadImage also
			// reads JPEG.
			if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature)) return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			pixels = new Color[width * height];
			encoded = data;
			return true;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length != blockWidth * blockHeight)
				throw new ArgumentException("SetPixels: the block is out of the texture's bounds or the colours do not fill it");
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
		}

		/// <summary>
		/// Coordinates out of range throw or spill into another row here; Unity clamps or repeats
		/// them by the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void Apply() { }

		internal override Object Clone()
		{
			Texture2D copy = (Texture2D)base.Clone();
			copy.pixels = (Color[])pixels.Clone();
			return copy;
		}
	}

	public class GUISkin : Object { }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
