/*
 * Page with no setup of its own; its Initialize finishes immediately.
 */
using System.Collections;
using UnityEngine;

namespace Gardador.SBW
{
  public class OptionPageView : UnityScreenNavigator.Runtime.Core.Page.Page
  {
    public override IEnumerator Initialize()
    {
      yield break;
    }
  }
}
