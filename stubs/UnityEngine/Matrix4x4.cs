// Stand-in for UnityEngine's Matrix4x4 (no Unity here): only the members the game's scripts and the other stand-ins call.
namespace UnityEngine
{
    /// <summary>A translation, rotation and scale, as TRS builds it.</summary>
    public struct Matrix4x4
    {
        private Vector3 position;
        private Quaternion rotation;
        private Vector3 scale;

        public static Matrix4x4 identity
        {
            get { return TRS(Vector3.zero, Quaternion.identity, Vector3.one); }
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4 { position = pos, rotation = q, scale = s };
        }

        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return position + rotation * Vector3.Scale(scale, point);
        }
    }
}
