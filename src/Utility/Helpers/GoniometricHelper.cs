/*
 * Returns the angle from one vector to another, measured around a given axis, in degrees from 0 up
 * to 360.
 */
using UnityEngine;

namespace Utility.Helpers {

    public static class GoniometricHelper
    {
        public static float Vector3Angle360(Vector3 from, Vector3 to, Vector3 axis)
        {
            if (from == to) {
                return 0;
            }

            if (from == -to) {
                return 180;
            }

            float angle = Vector3.Angle(from, to);
            Vector3 cross = Vector3.Cross(from, to);
            axis.Normalize();
            cross.Normalize();
            // The direction of the cross product decides the result. Matching the normalized axis
            // keeps Vector3.Angle, and the opposite direction gives 360 minus it. Example: from X
            // to Z, the cross product is -Y, so the angle is 90 about -Y and 270 about +Y. Any
            // other axis throws.
            if (cross == axis) {
                return angle;
            }

            if (cross == -axis) {
                return 360 - angle;
            }

            throw new System.NotSupportedException("Rotation axis mismatch");
        }
    }
}
