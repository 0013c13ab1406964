/*
 * Extension helpers for Unity types: searching and filtering a transform's direct children, and
 * reading positions, scales or rotations from a list of transforms in world or local space. Others
 * place a GameObject under a parent, reorder components by numbers in their names, and give small
 * vector, texture and mesh utilities. GetProperty dispatches to GetPositions, GetScales or
 * GetRotations by its type parameter. The Setup overloads all forward to the six-argument form,
 * with the current parent and world space as defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Talvolor
{
    public static class Unity
    {
        #region Unity Transform Methods
        /// <summary>
        /// Checks direct children only, in sibling order, and returns the first whose tag equals
        /// the string exactly, or null when none match.
        /// </summary>
        public static Transform GetChildWithTag(this Transform transform, string tag)
        {
            foreach (Transform t in transform)
            {
                if (t.tag == tag)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets Children content as a List<Transform>
        /// </summary>
        /// <returns>The children list.</returns>
        public static List<Transform> GetChildrenList(this Transform transform)
        {
            return GetChildrenList(transform, string.Empty);
        }

        /// <summary>
        /// Gets Children content as a List<Transform>, sorts based on containName provided
        /// </summary>
        /// <returns>The children list.</returns>
        public static List<Transform> GetChildrenList(this Transform transform, string containName)
        {
            var transforms = new List<Transform>();
            // A null or empty filter keeps every direct child; otherwise a child is kept when its
            // name contains the text, case-sensitive. Sibling order is kept either way, and
            // grandchildren are never visited.
            if (string.IsNullOrEmpty(containName))
            {
                foreach (Transform t in transform)
                {
                    transforms.Add(t);
                }
            }
            else
            {
                foreach (Transform t in transform)
                {
                    if (t.name.Contains(containName))
                    {
                        transforms.Add(t);
                    }
                }
            }
            return transforms;
        }
        #endregion

        #region Unity Transform Properties
        public enum PropertyType { Position, Rotation, Scale }
        public static List<T> GetProperty<T>(this List<Transform> transforms, Space spaceRelation, PropertyType propertyType)
        {
            var propertyList = new List<T>();
            // T must pair with the property: Vector3 with Position or Scale, Quaternion with
            // Rotation. In a matching case T is that very type, so the as cast returns the list
            // itself. Any other pairing logs and returns the empty list created above.
            if (typeof(T) == typeof(Vector3))
            {
                switch (propertyType)
                {
                    case PropertyType.Position:
                        propertyList = transforms.GetPositions(spaceRelation) as List<T>;
                        break;
                    case PropertyType.Scale:
                        propertyList = transforms.GetScales(spaceRelation) as List<T>;
                        break;
                    default:
                        Debug.LogError("Error: The requested Generic Type is not listed in as property type.");
                        break;
                }
            }
            else if (typeof(T) == typeof(Quaternion) && propertyType == PropertyType.Rotation)
            {
                propertyList = transforms.GetRotations(spaceRelation) as List<T>;
            }
            else
            {
                Debug.Log("Error: The requested Generic Type is not listed in as property type.");
            }
            return propertyList;
        }

        public static List<Vector3> GetPositions(this List<Transform> transforms, Space spaceRelation)
        {
            var pos = new List<Vector3>();
            // World reads position and any other Space reads localPosition; the result keeps the
            // input order.
            if (spaceRelation == Space.World)
            {
                for (int i = 0; i < transforms.Count; i++)
                {
                    pos.Add(transforms[i].position);
                }
            }
            else
            {
                for (int i = 0; i < transforms.Count; i++)
                {
                    pos.Add(transforms[i].localPosition);
                }
            }
            return pos;
        }

        public static List<Vector3> GetScales(this List<Transform> transforms, Space spaceRelation)
        {
            var scale = new List<Vector3>();
            // World uses lossyScale and any other Space uses localScale; the result keeps the
            // input order.
            if (spaceRelation == Space.World)
            {
                for (int i = 0; i < transforms.Count; i++)
                {
                    scale.Add(transforms[i].lossyScale);
                }
            }
            else
            {
                for (int i = 0; i < transforms.Count; i++)
                {
                    scale.Add(transforms[i].localScale);
                }
            }
            return scale;
        }

        public static List<Quaternion> GetRotations(this List<Transform> transforms, Space spaceRelation)
        {
            var rot = new List<Quaternion>();
            if (spaceRelation == Space.World)
            {
                for (int i = 0; i < transforms.Count; i++)
                {
                    rot.Add(transforms[i].rotation);
                }
            }
            else
            {
                for (int i = 0; i < transforms.Count; i++)
                {
                    rot.Add(transforms[i].localRotation);
                }
            }
            return rot;
        }
        #endregion

        #region Unity GameObject Methods
        /// <summary>
        /// Setup the transform using World Space as relation
        /// </summary>
        /// <returns>The set.</returns>
        /// <param name="gameObject">Game object.</param>
        public static GameObject Setup(this GameObject gameObject, Vector3 position, Quaternion rotation, Vector3 localScale)
        {
            // Keeps the current parent and treats position and rotation as world values.
            return Setup(gameObject, position, rotation, localScale, gameObject.transform.parent, Space.World);
        }

        public static GameObject Setup(this GameObject gameObject, Vector3 position, Quaternion rotation, Vector3 localScale, Space spaceRelation)
        {
            return Setup(gameObject, position, rotation, localScale, gameObject.transform.parent, spaceRelation);
        }

        public static GameObject Setup(this GameObject gameObject, Vector3 position, Quaternion rotation, Vector3 localScale, Transform parent)
        {
            return Setup(gameObject, position, rotation, localScale, parent, Space.World);
        }

        /// <summary>
        /// Setup the transform using the provided Space as relation
        /// </summary>
        /// <returns>The set.</returns>
        /// <param name="gameObject">Game object.</param>
        public static GameObject Setup(this GameObject gameObject, Vector3 position, Quaternion rotation, Vector3 localScale, Transform parent, Space spaceRelation)
        {
            // The parent is set first because assigning transform.parent keeps the world pose;
            // local values set afterward are then relative to the new parent. Scale is always
            // local, whatever spaceRelation says.
            gameObject.transform.parent = parent;
            if (spaceRelation == Space.World)
            {
                gameObject.transform.position = position;
                gameObject.transform.rotation = rotation;
            }
            else
            {
                gameObject.transform.localPosition = position;
                gameObject.transform.localRotation = rotation;
            }
            gameObject.transform.localScale = localScale;
            return gameObject;
        }
        #endregion

        #region Unity Array Methods
        public enum ArrangeType { ByString, ByNumber }

        /// <summary>
        /// Arranging list of game objects based on the string in their names. -InAscending or DesendingOrder
        /// </summary>
        /// <param name="list"></param>
        /// <param name="arrangeType"></param>
        public static void ArrangeByName<T>(this List<T> list, ArrangeType arrangeType) where T : Component
        {
            list.ArrangeByName(arrangeType, string.Empty);
        }

        public static void ArrangeByName<T>(this List<T> list, ArrangeType arrangeType, string key) where T : Component
        {
            // Builds the sorted copy with ToList before clearing, because OrderBy reads the same
            // list lazily. ByString with no key sorts by the text before the first digit, then by
            // the integer from that digit on, so Tile10, Tile2, Rock1 become Rock1, Tile2, Tile10.
            // With a key, the text before the key sorts first and the integer after it second, so
            // key "_" splits Wall_3 into Wall and 3. ByNumber puts the integer first, so with key
            // "_" the name 2_10 sorts by 2 then 10. OrderBy is stable, so equal keys keep their
            // order.
            var arranged = arrangeType == ArrangeType.ByString ? // Check if sort should be done by string or number
                (string.IsNullOrEmpty(key) ? // Check is key string is provided, if none use first numeric and string values
                list.OrderBy(i => i.name.Substring(0, UnityEngine.Mathf.Max(i.name.IndexOfAny("0123456789".ToCharArray()), 0))).ThenBy(i => int.Parse(i.name.Substring(UnityEngine.Mathf.Max(i.name.IndexOfAny("0123456789".ToCharArray()), 0)))).ToList() : // Arrange by string, then rearrange result by int
                list.OrderBy(i => i.name.Substring(0, UnityEngine.Mathf.Max(i.name.IndexOf(key), 0))).ThenBy(i => int.Parse(i.name.Substring(UnityEngine.Mathf.Max(i.name.IndexOf(key), 0) + key.Length))).ToList()) : // Arrange by string, then rearrange result by int
                (string.IsNullOrEmpty(key) ? // Check is key string is provided, if none use these index to compare for int
                list.OrderBy(i => int.Parse(i.name.Substring(UnityEngine.Mathf.Max(i.name.IndexOfAny("0123456789".ToCharArray()), 0)))).ThenBy(i => i.name.Substring(0, UnityEngine.Mathf.Max(i.name.IndexOfAny("0123456789".ToCharArray()), 0))).ToList() :
                list.OrderBy(i => int.Parse(i.name.Substring(0, UnityEngine.Mathf.Max(i.name.IndexOf(key), 0)))).ThenBy(i => int.Parse(i.name.Substring(UnityEngine.Mathf.Max(i.name.IndexOf(key), 0) + key.Length))).ToList());
            // A name with no digit, or with text where an integer is read, makes int.Parse throw
            // above, before the list is cleared.
            list.Clear();
            list.AddRange(arranged);
        }

        /// <summary>
        /// Find the nearest point based on provided position
        /// </summary>
        /// <returns>The nearest point index.</returns>
        /// <param name="points">Points.</param>
        /// <param name="point">Point.</param>
        public static int GetNearestPointIndex(this Vector3[] points, Vector3 point)
        {
            // Compares squared distances, which keep the same order as distances without a square
            // root. The strict less-than keeps the first of equally near points, and an empty
            // array returns -1.
            var closestDistanceSqr = Mathf.Infinity;
            var closestIndex = -1;

            for (int i = 0; i < points.Length; i++)
            {
                var directionToTarget = point - points[i];
                var dSqrToTarget = directionToTarget.sqrMagnitude;

                if (dSqrToTarget < closestDistanceSqr)
                {
                    closestDistanceSqr = dSqrToTarget;
                    closestIndex = i;
                }
            }

            return closestIndex;
        }
        #endregion

        #region Unity Vector3 Extension Methods
        /// <summary>
        /// Gets distance between 2 points
        /// </summary>
        /// <returns>The distance.</returns>
        /// <param name="thisPoint">This point.</param>
        /// <param name="otherPoint">Other point.</param>
        public static float GetDistance(this Vector3 thisPoint, Vector3 otherPoint)
        {
            return (thisPoint - otherPoint).magnitude;
        }

        /// <summary>
        /// Round Vector2
        /// </summary>
        /// <returns>The vector.</returns>
        /// <param name="vector">Vector.</param>
        public static Vector2 RoundVector(this Vector2 vector)
        {
            // The int casts truncate toward zero rather than round, so (2.7, -2.7) becomes (2,
            // -2). The vector is a copy, so the caller's value is untouched.
            vector.x = (int)vector.x;
            vector.y = (int)vector.y;
            return vector;
        }

        /// <summary>
        /// Round Vector3
        /// </summary>
        /// <returns>The vector.</returns>
        /// <param name="vector">Vector.</param>
        public static Vector3 RoundVector(this Vector3 vector)
        {
            vector.x = (int)vector.x;
            vector.y = (int)vector.y;
            vector.z = (int)vector.z;
            return vector;
        }

        public static Vector2 Randomize(this Vector2 vector2, float min, float max)
        {
            // The input is ignored: the Vector3 overload makes a new random vector, and the
            // implicit conversion to Vector2 drops its z.
            return Randomize(Vector3.zero, min, max);
        }

        public static Vector3 Randomize(this Vector3 vector3, float min, float max)
        {
            // Each component is drawn on its own from the float Random.Range(min, max), which
            // includes both ends; the receiver's own values are not used.
            return new Vector3(UnityEngine.Random.Range(min, max), UnityEngine.Random.Range(min, max), UnityEngine.Random.Range(min, max));
        }
        #endregion

        #region Unity Texture Methods
        /// <summary>
        /// Texture2D Size
        /// </summary>
        /// <returns>The size.</returns>
        /// <param name="texture">Texture.</param>
        public static Vector2 Size(this Texture2D texture)
        {
            return new Vector2(texture.width, texture.height);
        }

        /// <summary>
        /// For a Texture2D argument the more specific overload above is chosen; both return width
        /// and height as floats.
        /// </summary>
        public static Vector2 Size(this Texture texture)
        {
            return new Vector2(texture.width, texture.height);
        }
        #endregion

        #region Mesh Methods
        /// <summary>
        /// Rescale a mesh by applying a scale modifier.
        /// </summary>
        /// <param name="mesh">Origin mesh.</param>
        /// <param name="scaleModifier">Scale modifier.</param>
        public static void RescaleMesh(this Mesh mesh, float scaleModifier)
        {
            // mesh.vertices returns a copy, so the scaled array must be assigned back for the
            // change to take effect. Scaling is about the mesh origin, so a factor of 2 moves (1,
            // 0, 0) to (2, 0, 0).
            var verts = mesh.vertices;
            for (int i = 0; i < mesh.vertexCount; i++)
            {
                verts[i] *= scaleModifier;
            }
            mesh.vertices = verts;
            // Bounds and normals depend on the vertex positions, so both are recomputed after the
            // write.
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }
        #endregion
    }
}
