// Stand-in for Unity Localization's component bases and metadata markers: an asset behaviour follows its LocalizedAsset while enabled.
using System;

namespace UnityEngine.Localization.Metadata
{
    public interface IMetadata
    {
    }

    /// <summary>
    /// An empty marker here. Unity Localization's MetadataAttribute also carries a menu item name,
    /// the allowed types and whether several instances may be added, and the editor uses these.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MetadataAttribute : Attribute
    {
    }
}

namespace UnityEngine.Localization.Components
{
    public abstract class LocalizedMonoBehaviour : MonoBehaviour
    {
    }

    public abstract class LocalizedAssetBehaviour<TObject, TReference> : LocalizedMonoBehaviour
        where TObject : Object
        where TReference : LocalizedAsset<TObject>, new()
    {
        [SerializeField]
        TReference m_LocalizedAssetReference = new TReference();

        public TReference AssetReference
        {
            get => m_LocalizedAssetReference;
            set
            {
                ClearChangeHandler();
                m_LocalizedAssetReference = value;
                if (isActiveAndEnabled)
                {
                    RegisterChangeHandler();
                }
            }
        }

        protected virtual void OnEnable()
        {
            RegisterChangeHandler();
        }

        protected virtual void OnDisable()
        {
            ClearChangeHandler();
        }

        protected abstract void UpdateAsset(TObject localizedAsset);

        void RegisterChangeHandler()
        {
            if (m_LocalizedAssetReference != null)
            {
                m_LocalizedAssetReference.AssetChanged += UpdateAsset;
            }
        }

        void ClearChangeHandler()
        {
            if (m_LocalizedAssetReference != null)
            {
                m_LocalizedAssetReference.AssetChanged -= UpdateAsset;
            }
        }
    }
}
