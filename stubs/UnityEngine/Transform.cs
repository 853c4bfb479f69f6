// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, positions (parent offset
// and scale, rotation kept as state) and the UI layout values that the game sets and reads back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		internal void CopyFrom(Transform other)
		{
			parentTransform = other.parentTransform;
			localPosition = other.localPosition;
			localScale = other.localScale;
			localRotation = other.localRotation;
			children.AddRange(other.children);
			foreach (Transform child in children)
			{
				child.parentTransform = this;
			}
			if (parentTransform != null)
			{
				parentTransform.children[parentTransform.children.IndexOf(other)] = this;
			}
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; } = Vector3.one;

		public Quaternion localRotation { get; set; }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 position
		{
			// World position adds the parent's scaled offset but ignores rotation, unlike Unity,
			// where a rotated parent also turns its children's positions and lossyScale; the
			// setter inverts the same rotation-free formula.
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set { localPosition = parentTransform == null ? value : Vector3.Unscale(value - parentTransform.position, parentTransform.lossyScale); }
		}

		/// <summary>Rotation is state only, kept as the local rotation.</summary>
		public Quaternion rotation
		{
			get { return localRotation; }
			set { localRotation = value; }
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
				if (newParent.gameObject.isAsset && !gameObject.isAsset)
				{
					World.MakeAsset(gameObject);
				}
			}
			if (worldPositionStays)
			{
				position = world;
				// Only position and scale are kept when worldPositionStays; localRotation is left
				// unchanged, whereas Unity also adjusts it to keep the world rotation.
				localScale = newParent == null ? worldScale : Vector3.Unscale(worldScale, newParent.lossyScale);
			}
			World.ActiveChanged(gameObject, wasActive);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>Finds a child by name, or a descendant by a "Child/Grandchild" path.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.Find(c => c.name == part);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public int GetSiblingIndex()
		{
			return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform != null)
			{
				List<Transform> siblings = parentTransform.children;
				siblings.Remove(this);
				siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
			}
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 offset = value - offsetMin;
				sizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 offset = value - offsetMax;
				sizeDelta += offset;
				anchoredPosition += Vector2.Scale(offset, pivot);
			}
		}

		/// <summary>The size from the parent's rect and the anchors, plus sizeDelta.</summary>
		public Rect rect
		{
			get
			{
				Vector2 parentSize = parent is RectTransform p ? p.rect.size : Vector2.zero;
				Vector2 size = Vector2.Scale(parentSize, anchorMax - anchorMin) + sizeDelta;
				return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y);
			}
		}
	}
}
