/*
 * A per-part record that pairs a map part setter with an explored flag that callers set.
 */
namespace Gardador.SBW
{
    public class StageMapPartsCondition
    {
        public bool IsExplored { get; private set; }

        public IStageMapPartsSetter Parts { get; private set; }

        public StageMapPartsCondition(IStageMapPartsSetter parts) => this.Parts = parts;

        public void SetIsExplored(bool value) => this.IsExplored = value;
    }
}
