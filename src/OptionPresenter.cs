/*
 * Presenter for the option root page. On initialization it pushes the main option menu as the
 * first page of the option page container.
 */
using System.Collections;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
  public class OptionPresenter : BasePagePresenter
  {
    [SerializeField] private OptionPageView pageView;
    [Inject] private IOptionModelSetter model;

    /// <summary>
    /// The container is looked up by key on every access rather than cached.
    /// </summary>
    private UnityScreenNavigator.Runtime.Core.Page.PageContainer OptionPageContainer =>
        UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(model.OptionKeyData.OptionPageContainerKey);


    public override IEnumerator Initialize()
    {
      // 最初に表示するページ
      OptionPageContainer.Push(model.OptionKeyData.OptionMainMenuViewKey, true, true);
      yield break;
    }

    private void Awake()
    {
      pageView.AddLifecycleEvent(this);
    }

    private void OnDestroy()
    {
      pageView.RemoveLifecycleEvent(this);
    }
  }
}
