/*
 * Builds axis-aligned boxes from point sets, other boxes and transformed meshes. AABB turns a box
 * into its eight corners with GetCorners, moves each corner through the matrix, and fits a new box
 * around the moved points with GetBounds. GetBounds and CombineBounds both finish in MinMax, which
 * turns the min and max extremes into Unity's center and size form. No state is kept between
 * calls.
 */
using UnityEngine;

namespace Hydra.HydraCommon.Utils
{
    public static class BoundsUtils
    {
        public static Bounds GetBounds(Vector3[] positions)
        {
            // An empty array yields a zero-size box at the origin, because the loop below then
            // never runs.
            Vector3 firstPos = (positions.Length > 0) ? positions[0] : Vector3.zero;
            Vector3 lastPos = firstPos;
            float minX = firstPos.x;
            float maxX = lastPos.x;
            float minY = firstPos.y;
            float maxY = lastPos.y;
            float minZ = firstPos.z;
            float maxZ = lastPos.z;
            // Starts at 1 because the first point already seeds every extreme. Example: points
            // (0,0,0) and (2,-1,4) give min (0,-1,0) and max (2,0,4).
            for (int i = 1; i < positions.Length; i++)
            {
                Vector3 pos = positions[i];
                minX = HydraMathUtils.Min(minX, pos.x);
                maxX = HydraMathUtils.Max(maxX, pos.x);

                minY = HydraMathUtils.Min(minY, pos.y);
                maxY = HydraMathUtils.Max(maxY, pos.y);

                minZ = HydraMathUtils.Min(minZ, pos.z);
                maxZ = HydraMathUtils.Max(maxZ, pos.z);
            }

            Vector3 min = new Vector3(minX, minY, minZ);
            Vector3 max = new Vector3(maxX, maxY, maxZ);
            return MinMax(min, max);
        }

        public static void GetCorners(Bounds bounds, ref Vector3[] corners)
        {
            // Creates the array when it is null, as AABB passes it, and otherwise grows or trims
            // it to exactly eight slots.
            System.Array.Resize(ref corners, 8);

            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            // Indices 0 to 3 are the bottom face at min y, and 4 to 7 are the top face at max y.
            corners[0] = min;
            corners[1] = new Vector3(max.x, min.y, min.z);
            corners[2] = new Vector3(max.x, min.y, max.z);
            corners[3] = new Vector3(min.x, min.y, max.z);

            corners[4] = max;
            corners[5] = new Vector3(max.x, max.y, min.z);
            corners[6] = new Vector3(min.x, max.y, min.z);
            corners[7] = new Vector3(min.x, max.y, max.z);
        }

        public static Bounds MinMax(Vector3 min, Vector3 max)
        {
            // Example: min (0,0,0) and max (2,4,6) give center (1,2,3) and size (2,4,6).
            Vector3 center = (min + max) * 0.5f;
            Vector3 size = max - min;
            return new Bounds(center, size);
        }

        public static Bounds CombineBounds(Bounds[] bounds)
        {
            // An empty array returns a default Bounds with zero center and size.
            if (bounds.Length == 0)
            {
                return new Bounds();
            }

            Bounds firstBounds = bounds[0];
            Vector3 firstCenter = firstBounds.center;
            Vector3 firstExtents = firstBounds.extents;
            Vector3 firstMin = firstCenter - firstExtents;
            Vector3 firstMax = firstCenter + firstExtents;
            float minX = firstMin.x;
            float maxX = firstMax.x;
            float minY = firstMin.y;
            float maxY = firstMax.y;
            float minZ = firstMin.z;
            float maxZ = firstMax.z;

            for (int i = 1; i < bounds.Length; i++)
            {
                Bounds bound = bounds[i];
                Vector3 center = bound.center;
                Vector3 extents = bound.extents;
                Vector3 min = center - extents;
                Vector3 max = center + extents;

                minX = HydraMathUtils.Min(minX, min.x);
                maxX = HydraMathUtils.Max(maxX, max.x);
                minY = HydraMathUtils.Min(minY, min.y);
                maxY = HydraMathUtils.Max(maxY, max.y);
                minZ = HydraMathUtils.Min(minZ, min.z);
                maxZ = HydraMathUtils.Max(maxZ, max.z);
            }

            Vector3 min_ = new Vector3(minX, minY, minZ);
            Vector3 max_ = new Vector3(maxX, maxY, maxZ);
            return MinMax(min_, max_);
        }

        public static Bounds AABB(Mesh mesh, Matrix4x4 transform)
        {
            // A null mesh counts as a zero-size box at the origin, so the result is the
            // transformed origin point.
            Bounds msh = (mesh != null) ? mesh.bounds : default(Bounds);
            return AABB(msh, transform);
        }

        public static Bounds AABB(Bounds input, Matrix4x4 transform)
        {
            Vector3[] corners = null;
            GetCorners(input, ref corners);

            // All eight corners are moved, not just min and max, so that the refit box still
            // encloses the input under rotation, even though it may then be larger.
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = transform.MultiplyPoint3x4(corners[i]);
            }

            return GetBounds(corners);
        }

        /// <summary>
        /// Finds the center of a bounds in the XZ-plane and the base of the bounds on the Y-Up axis.
        /// </summary>
        public static Vector3 FindBase(Bounds input)
        {
            Vector3 center = input.center;
            // Example: center (1,2,3) with extents (1,1,1) gives (1,1,3).
            return new Vector3(center.x, input.min.y, center.z);
        }
    }
}
