/*
 * Adds Set, Add and Consume to the holder's read-only reactive coin count.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// 外部からの変更を許可する
    /// </summary>
    public interface ISushiCoinSetter : ISushiCoinHolder
    {
        void Set(int value);
        void Add(int value);
        void Consume(int value);
    }
}
