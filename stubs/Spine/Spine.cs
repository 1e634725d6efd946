// Stand-in for the Spine runtime for Unity (skeleton renderers and data assets; plain headless replacement, nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class AtlasAssetBase : ScriptableObject
    {
        public void Clear() { }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAssetBase[] atlasAssets = new AtlasAssetBase[0];
        public void Clear() { }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public void Initialize(bool overwrite) { }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public void Initialize(bool overwrite) { }
    }
}
