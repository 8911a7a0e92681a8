/*
 * One entry of a scenario cut: key, speaker, voice, and a cut number and a sort number.
 */
namespace Gardador.SBW
{

    public interface IScenarioCutEntry
    {
        /// <summary> 演出ONするとき & OFFするとき用 </summary>
        string Key { get; }
        string Speaker { get; }
        string Voice { get; }

        int CutNumber { get; }
        int SortNumber { get; }
    }

}
