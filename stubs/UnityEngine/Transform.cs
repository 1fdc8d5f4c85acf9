// Stand-in for Unity's Transform and RectTransform (no Unity here). It keeps the local position,
// the rotation about z (a 2D game), the local scale and the hierarchy; world values follow the
// parents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal float localAngle;
        internal Vector3 scale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? Engine.roots.IndexOf(go) : parentTransform.children.IndexOf(this);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPos = position;
            float worldAngle = WorldAngle;
            Vector3 worldScale = lossyScale;
            bool before = go.activeInHierarchy;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(go);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else if (!go.isAsset)
            {
                Engine.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                WorldAngle = worldAngle;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                scale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.ActiveChanged(go, before);
        }

        static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        internal float WorldAngle
        {
            get { return (parentTransform == null ? 0 : parentTransform.WorldAngle) + localAngle; }
            set { localAngle = value - (parentTransform == null ? 0 : parentTransform.WorldAngle); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null)
                {
                    return scale;
                }
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, Quaternion.Normalize(WorldAngle)); }
            // Only the z angle is kept and x and y are dropped, where Unity rotates in full 3D.
            set { WorldAngle = value.z; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, WorldAngle); }
            set { WorldAngle = value.eulerAngles.z; }
        }

        public Vector3 right
        {
            get { return Rotate(new Vector3(1, 0, 0), WorldAngle); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return position + Rotate(new Vector3(p.x * s.x, p.y * s.y, p.z * s.z), WorldAngle);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = Rotate(p - position, -WorldAngle);
            Vector3 s = lossyScale;
            return new Vector3(Divide(d.x, s.x), Divide(d.y, s.y), Divide(d.z, s.z));
        }

        internal static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float c = (float)Math.Cos(r);
            float s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // Reads and writes the local position directly, with no anchors or pivot; in Unity the
            // two agree only when the anchors' reference point lies on the parent's pivot.
            get { return localPos; }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }
    }
}
