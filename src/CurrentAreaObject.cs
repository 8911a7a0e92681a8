/*
 * Holds the area object currently in play for readers of Current; it is null before the first
 * SetAreaObject call and after Dispose.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// 現在のエリアオブジェクトを担当するクラス
    /// </summary>
    public class CurrentAreaObject : ICurrentAreaObjectSetter, ICurrentAreaObject, IDisposable
    {
        public IAreaObject Current { get; private set; }

        public void SetAreaObject(IAreaObject areaObject)
        {
            Current = areaObject;
        }

        public void Dispose()
        {
            this.Current = null;
        }
    }
}
