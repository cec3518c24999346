// Stand-in for Unity's post-processing stack (v1), written from the scripts' calls.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	/// <summary>
	/// Unlike the post-processing stack's profile, which is a ScriptableObject asset, this profile
	/// is a plain class made with new.
	/// </summary>
	public class PostProcessingProfile
	{
		public AntialiasingModel antialiasing = new AntialiasingModel();
		public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
		public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
		public BloomModel bloom = new BloomModel();
	}

	public abstract class PostProcessingModel
	{
		public bool enabled { get; set; }
	}

	public class AntialiasingModel : PostProcessingModel { }
	public class AmbientOcclusionModel : PostProcessingModel { }
	public class BloomModel : PostProcessingModel { }

	public class DepthOfFieldModel : PostProcessingModel
	{
		public struct Settings
		{
			public float focusDistance;
			public float aperture;
		}

		public Settings settings = new Settings { focusDistance = 10f, aperture = 5.6f };
	}

	public static class GraphicsUtils
	{
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Object.Destroy(obj);
		}
	}
}
