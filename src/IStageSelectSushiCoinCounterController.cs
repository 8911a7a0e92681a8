/*
 * Pushes a coin gain as the prior count and the amount added.
 */
namespace Gardador.SBW
{
    public interface IStageSelectSushiCoinCounterController
    {
        void AddCoin(int current, int add);
    }
}
