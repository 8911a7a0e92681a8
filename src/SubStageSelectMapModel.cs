/*
 * Bundles the shared map player list with a name getter this model creates itself, for the sub
 * page presenter to read.
 */
using Zenject;

namespace Gardador.SBW
{
    public class SubStageSelectMapModel : ISubStageSelectMapModel
    {
        [Inject] private IStageSelectMapPlayerList stageSelectMapPlayerList = null;
        private readonly UserNameGetter userNameGetter = new UserNameGetter();

        public IStageSelectMapPlayerList StageSelectMapPlayerList => stageSelectMapPlayerList;
        public UserNameGetter UserNameGetter => userNameGetter;
    }
}
