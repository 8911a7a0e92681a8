using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 凍結させることのできるオブジェクトのインターフェース
    /// </summary>
    public interface IFreezable
    {
        /// <summary>
        /// ダメージ量と凍結量を与えて凍結させる
        /// </summary>
        void Freeze(float amount, Vector3 hitPosition, IDamageOwner damageOwner = null);
    }
}
