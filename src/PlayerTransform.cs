/*
 * Declares an empty marker interface for the player root and an interface exposing the IPlayer
 * that a body refers to.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーモデルであることを示すコンポーネント
    /// </summary>
    public interface IPlayerRoot
    {
    }

    public interface IRefPlayerBody
    {
        IPlayer RefBodyPlayer { get; }
    }

}
