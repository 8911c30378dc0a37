// Stand-in of the Unity engine (UnityEngine): GUIUtility, scaling and rotating GUI.matrix around a pivot as Unity does.
namespace UnityEngine
{
	public static class GUIUtility
	{
		// GUI.matrix = T(pivot) * S * T(-pivot) * GUI.matrix, the pivot taken out of the current group first.
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GUI.offset;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}

		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GUI.offset;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
