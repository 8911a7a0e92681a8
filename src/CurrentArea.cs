/*
 * Stores the current area number but reads world and stage live from the selected stage model, so
 * they follow that model. The area changes only through SetArea, and the stand-alone flag only
 * through SetIsStandAlone; the flag starts as false.
 */
using System;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 現在のエリアを担当するクラス
    /// </summary>
    public class CurrentArea : ICurrentAreaSetter, ICurrentArea, IDisposable
    {
        private ISelectedStageModel selectedStageModel;

        public int World => selectedStageModel.World;
        public int Stage => selectedStageModel.Stage;
        public int Area { get; private set; }

        public bool IsStandAlone => this.isStandAlone;
        private bool isStandAlone;

        [Inject]
        public CurrentArea(ISelectedStageModel selectedStageModel)
        {
            this.selectedStageModel = selectedStageModel;
        }

        public void SetIsStandAlone(bool value)
        {
            isStandAlone = value;
        }

        public void SetArea(int area)
        {
            Area = area;
        }

        public void Dispose()
        {
            selectedStageModel = null;
        }
    }
}
