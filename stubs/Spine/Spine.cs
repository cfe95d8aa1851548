// Stand-in for the Spine runtime for Unity (namespace Spine.Unity): the game only names the
// namespace, so it holds one empty type that keeps the namespace in the assembly.
namespace Spine.Unity
{
	public class SkeletonGraphic : UnityEngine.MonoBehaviour { }
}
