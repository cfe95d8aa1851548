// Stand-in for the Camera Shake package (Thinksquirrel.CShake.CameraShake): Shake is accepted;
// nothing is drawn, so nothing moves.
using UnityEngine;

namespace Thinksquirrel.CShake
{
	public class CameraShake : MonoBehaviour
	{
		public enum ShakeType { CameraMatrix, LocalPosition }

		public void Shake(ShakeType shakeType, int numberOfShakes, Vector3 shakeAmount, Vector3 rotationAmount, float distance, float speed, float decay, float uiShakeModifier, bool multiplyByTimeScale)
		{
		}
	}
}
