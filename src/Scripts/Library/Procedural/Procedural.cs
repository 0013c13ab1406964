/*
 * Builds one-unit quad meshes on a chosen plane and pivot and wraps them in a new GameObject with
 * a renderer and a new material. It also darkens a texture by a mask and moves transforms over
 * frames. CreateProceduralPlane calls CreateProceduralPlaneMesh, which picks corner positions and
 * UVs and passes them to CreateProceduralMesh, and then calls CreateProceduralMaterial. The
 * MoveToPoint coroutines advance one step per frame once started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Talvolor
{
    public class Procedural
    {
        public static Mesh CopyMesh(Mesh origin)
        {
            // Object here is UnityEngine.Object, so Instantiate returns a separate mesh that can
            // be edited without changing origin.
            return Object.Instantiate(origin) as Mesh;
        }

        public static GameObject CreateProceduralPlane(string name, Orientation orientation, Positioning pivot)
        {
            var plane = new GameObject(name);

            plane.transform.position = Vector3.zero;
            plane.transform.localScale = Vector3.one;

            var planeFilter = plane.AddComponent<MeshFilter>();

            planeFilter.sharedMesh = CreateProceduralPlaneMesh(orientation, pivot);

            var planeRender = plane.AddComponent<MeshRenderer>();

            planeRender.sharedMaterial = CreateProceduralMaterial();

            return plane;
        }

        public static Mesh CreateProceduralPlaneMesh(Orientation orientation, Positioning pivot)
        {
            Mesh mesh = null;

            // Horizontal lays the quad in the XZ plane and any other orientation uses the XY
            // plane; o is the second edge direction beside the x edge.
            var o = orientation == Orientation.Horizontal ? Vector3.forward : Vector3.up;

            // The pivot sets where the origin sits on the unit quad. Up pivots extend along -o and
            // Down pivots along +o, while Left spans x 0 to 1, Middle -0.5 to 0.5 and Right -1 to
            // 0. Corners are ordered so the fixed triangle list in CreateProceduralMesh winds
            // every case the same way. UVs follow position, so (0,0) lands on the corner lowest in
            // both x and o. A pivot with no case leaves mesh null.
            switch (pivot)
            {
                case Positioning.LeftUp:
                    mesh = CreateProceduralMesh(
                    new Vector3[] {
                        Vector3.zero,
                        o * -1,
                        Vector3.right,
                        Vector3.right + o * -1},
                    new Vector2[] {
                        Vector2.up,
                        Vector2.zero,
                        Vector2.one,
                        Vector2.right }
                    );
                    break;

                case Positioning.MiddleUp:
                    mesh = CreateProceduralMesh(
                    new Vector3[] {
                        Vector3.left * 0.5F,
                        Vector3.left * 0.5F + o * -1,
                        Vector3.right * 0.5F,
                        Vector3.right * 0.5F + o * -1,},
                    new Vector2[] {
                        Vector2.up,
                        Vector2.zero,
                        Vector2.one,
                        Vector2.right }
                    );
                    break;

                case Positioning.RightUp:
                    mesh = CreateProceduralMesh(
                    new Vector3[] {
                        Vector3.zero,
                        Vector3.left,
                        o * -1,
                        Vector3.left + o * -1},
                    new Vector2[] {
                        Vector2.one,
                        Vector2.up,
                        Vector2.right,
                        Vector2.zero }
                    );
                    break;

                case Positioning.LeftDown:
                    mesh = CreateProceduralMesh(
                    new Vector3[] {
                        Vector3.zero,
                        Vector3.right,
                        o,
                        Vector3.right + o},
                    new Vector2[] {
                        Vector2.zero,
                        Vector2.right,
                        Vector2.up,
                        Vector2.one }
                    );
                    break;

                case Positioning.MiddleDown:
                    mesh = CreateProceduralMesh(
                    new Vector3[] {
                        Vector3.left * 0.5F + o,
                        Vector3.left * 0.5F,
                        Vector3.right * 0.5F + o,
                        Vector3.right * 0.5F,},
                    new Vector2[] {
                        Vector2.up,
                        Vector2.zero,
                        Vector2.one,
                        Vector2.right }
                    );
                    break;
            }
            return mesh;
        }

        public static Mesh CreateProceduralMesh(Vector3[] vertices, Vector2[] uv)
        {
            var m = new Mesh();
            m.Clear();

            m.vertices = vertices;

            m.uv = uv;

            // Two triangles over four corners, so vertices and uv need at least four entries,
            // indexed 0 to 3 in the order CreateProceduralPlaneMesh gives.
            m.triangles = new int[] { 0, 2, 1, 2, 3, 1 };

            // Bounds and normals are derived from the vertices and triangles, so they are
            // recalculated only after both are set.
            m.RecalculateBounds();
            m.RecalculateNormals();
            m.Optimize();

            m.name = "[Procedural]";

            return m;
        }

        /// <summary>
        ///  Create new material with Diffuse shader and "[Procedural]" name (for pooling).
        /// </summary>
        /// <returns></returns>
        public static Material CreateProceduralMaterial()
        {
            return CreateProceduralMaterial("Diffuse");
        }

        /// <summary>
        ///  Create new material with provided shader's name and "[Procedural]" name (for pooling).
        /// </summary>
        /// <param name="shaderName"></param>
        /// <returns></returns>
        public static Material CreateProceduralMaterial(string shaderName)
        {
            // Shader.Find looks the shader up by name at run time; the fixed material name
            // "[Procedural]" marks materials made here.
            var shader = Shader.Find(shaderName);
            var material = new Material(shader);
            material.name = "[Procedural]";
            return material;
        }

        public static Material CreateProceduralMaterial(Texture texture)
        {
            return CreateProceduralMaterial("Diffuse", texture);
        }

        public static Material CreateProceduralMaterial(string shaderName, Texture texture)
        {
            var material = CreateProceduralMaterial(shaderName);
            material.mainTexture = texture;
            return material;
        }

        public static Texture2D FilteredTexture(Texture2D original, Texture2D filter)
        {
            var tex = new Texture2D(original.width, original.height);
            for (int y = 0; y < original.height; y++)
            {
                for (int x = 0; x < original.width; x++)
                {
                    // Scales each pixel, alpha included, by one minus the filter's grayscale at
                    // the same coordinates. White filter pixels give black, black ones leave the
                    // pixel unchanged, and grayscale 0.25 keeps 75 percent.
                    tex.SetPixel(x, y, original.GetPixel(x, y) * (1 - filter.GetPixel(x, y).grayscale));
                }
            }
            // Apply uploads all the SetPixel changes at once; until it runs, rendering does not
            // show them.
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Transition to point based on constant speed
        /// </summary>
        public static IEnumerator MoveToPoint(Transform transform, Vector3 toPoint, Space spaceRelation, float speed)
        {
            Vector3 currentPoint;
            if (spaceRelation == Space.Self)
            {
                currentPoint = transform.localPosition;

                while (currentPoint != toPoint)
                {
                    // speed is a distance per frame, not per second, since no frame time is
                    // applied. MoveTowards returns toPoint exactly once it is within reach, which
                    // ends the loop. A speed of zero never arrives unless the transform already
                    // starts at the target.
                    currentPoint = Vector3.MoveTowards(currentPoint, toPoint, speed);
                    transform.localPosition = currentPoint;
                    yield return null;
                }
            }
            else
            {
                currentPoint = transform.position;

                while (currentPoint != toPoint)
                {
                    currentPoint = Vector3.MoveTowards(currentPoint, toPoint, speed);
                    transform.position = currentPoint;
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Transition to point based on duration of time provided
        /// </summary>
        public static IEnumerator MoveToPoint(Transform transform, Vector3 toPoint, float time, Space spaceRelation)
        {
            // rate is the fraction of the path covered per second. With time 2 at 60 frames per
            // second, delta grows by about 0.0083 a frame and ends after about 120 frames. Lerp
            // clamps delta to 1, so the last frame lands on toPoint, and time 0 gives an infinite
            // rate that snaps there on the first frame.
            var rate = 1F / time;
            var delta = 0F;

            // The start is captured once, so any other movement of the transform during the
            // transition is overwritten each frame.
            var startPoint = spaceRelation == Space.Self ? transform.localPosition : transform.position;

            while (delta < 1)
            {
                delta += rate * Time.deltaTime;
                if (spaceRelation == Space.Self)
                {
                    transform.localPosition = Vector3.Lerp(startPoint, toPoint, delta);
                }
                else
                {
                    transform.position = Vector3.Lerp(startPoint, toPoint, delta);
                }
                yield return null;
            }
        }
    }
}
