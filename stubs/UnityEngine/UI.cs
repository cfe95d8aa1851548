// Stand-in for the Unity engine's UI: canvases, graphics, text, images, buttons and mesh effects.
// They hold their values and draw nothing. A graphic builds a real vertex stream (one quad, six
// vertices, a visible character for text) and passes it through its mesh effects when it is marked
// dirty, so that Shadow-based effects compute their vertices.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public bool overrideSorting;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	[Serializable]
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
		public Vector2 uv0, uv1;
	}


	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> verts = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		public void Clear() { verts.Clear(); indices.Clear(); }
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 }); }
		public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }

		/// <summary>The triangles as a flat stream, three vertices each.</summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in indices) stream.Add(verts[i]);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> stream)
		{
			foreach (UIVertex v in stream)
			{
				indices.Add(verts.Count);
				verts.Add(v);
			}
		}

		internal void AddQuad(float x, float y, float w, float h, Color32 c)
		{
			int n = verts.Count;
			AddVert(new Vector3(x, y), c, new Vector2(0, 0));
			AddVert(new Vector3(x, y + h), c, new Vector2(0, 1));
			AddVert(new Vector3(x + w, y + h), c, new Vector2(1, 1));
			AddVert(new Vector3(x + w, y), c, new Vector2(1, 0));
			AddTriangle(n, n + 1, n + 2);
			AddTriangle(n + 2, n + 3, n);
		}

		public void Dispose() { }
	}

	public interface IMeshModifier { void ModifyMesh(VertexHelper vh); }

	public abstract class Graphic : UIBehaviour
	{
		Color _color = Color.white;
		Material _material;
		public bool raycastTarget = true;

		/// <summary>The vertex stream last built for this graphic, after its mesh effects.</summary>
		public List<UIVertex> vertices { get; } = new List<UIVertex>();

		public virtual Color color { get { return _color; } set { _color = value; SetVerticesDirty(); } }
		public virtual Material material
		{
			get { return _material ?? (_material = new Material(Shader.Find("UI/Default"))); }
			set { _material = value; }
		}
		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { }

		public virtual void SetVerticesDirty()
		{
			if (gameObject == null || GetComponent<IMeshModifier>() == null) return;
			VertexHelper vh = new VertexHelper();
			OnPopulateMesh(vh);
			foreach (IMeshModifier m in GetComponents<IMeshModifier>())
				if (!(m is Behaviour b) || b.enabled) m.ModifyMesh(vh);
			vh.GetUIVertexStream(vertices);
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = rectTransform.rect;
			vh.AddQuad(r.x, r.y, r.width, r.height, color);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable = true;
	}

	public class TextGenerator
	{
		internal Text owner;
		public int characterCountVisible { get { return owner.VisibleCharacters; } }
		public int characterCount { get { return (owner.text ?? "").Length; } }
	}

	public class Text : MaskableGraphic
	{
		string _text = "";
		public int fontSize = 14;
		readonly TextGenerator generator = new TextGenerator();

		public Text() { generator.owner = this; }

		public virtual string text
		{
			get { return _text; }
			set { _text = value ?? ""; SetVerticesDirty(); }
		}

		internal int VisibleCharacters { get { return _text.Count(ch => !char.IsWhiteSpace(ch)); } }
		public TextGenerator cachedTextGenerator { get { return generator; } }
		public float preferredWidth { get { return _text.Length * fontSize * 0.5f; } }

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			float x = 0f;
			foreach (char ch in _text)
			{
				if (!char.IsWhiteSpace(ch)) vh.AddQuad(x, 0f, fontSize * 0.5f, fontSize, color);
				x += fontSize * 0.5f;
			}
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
		public void SetNativeSize() { }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public abstract void ModifyMesh(VertexHelper vh);
	}

	/// <summary>A drop shadow: each vertex of a range becomes shadow, moved and recoloured, and an untouched copy is appended.</summary>
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;

		protected Shadow() { }

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; graphic?.SetVerticesDirty(); } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; graphic?.SetVerticesDirty(); } }
		public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; graphic?.SetVerticesDirty(); } }

		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			if (verts.Capacity < verts.Count + end - start) verts.Capacity = verts.Count + end - start;
			for (int i = start; i < end; i++)
			{
				UIVertex v = verts[i];
				verts.Add(v);
				v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
				Color32 c = color;
				if (m_UseGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
				v.color = c;
				verts[i] = v;
			}
		}

		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			ApplyShadowZeroAlloc(verts, color, start, end, x, y);
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
