/*
 * Adds no behavior of its own; it offers the base prediction line drawer under the dotted-line
 * interface.
 */
namespace Gardador.SBW
{
    public class DottedPredictionLineDrawer : PredictionLineDrawer, IDottedPredictionLineDrawer
    {
    }
}
