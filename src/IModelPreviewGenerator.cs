namespace Gardador.SBW
{
    /// <summary>
    /// Creates model previews, optionally reusing a given ModelPreview instead of making a new one.
    /// </summary>
    public interface IModelPreviewGenerator
    {
        /// <summary>
        /// プレビュー生成
        /// </summary>
        /// <param name="modelPreview"> 使用する引数がある場合に指定 </param>
        /// <returns>プレビューのセッター</returns>
        IModelPreviewSetter Generate(ModelPreview modelPreview = null);
    }
}
