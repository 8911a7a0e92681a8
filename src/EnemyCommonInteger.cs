/*
 * ScriptableObject holding one integer. Any node that references the same asset shares it, for
 * example as a gadget spawn counter.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/EnemyCommonInteger")]
    public class EnemyCommonInteger : ScriptableObject
    {
        [SerializeField]
        private int intValue;

        public int Value
        {
            get
            {
                return intValue;
            }
            set
            {
                this.intValue = value;
            }
        }
    }
}
