/*
 * Holds the interval between heals at a hot spring.
 */
namespace Gardador.SBW
{
    public interface IHotSpringSettings
    {
        /// <summary>
        /// 回復間隔
        /// </summary>
        float HealInterval { get; }
    }
}
