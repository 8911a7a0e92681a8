/*
 * Holds the list of movie entries and returns a thumbnail sprite for an integer index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IMovieMasterData
    {
        IReadOnlyList<MovieData> MovieDataList { get; }
        
        /// <summary>スプライト取得</summary>
        Sprite FindThumbnailImageSprite(int index);
    }
}
