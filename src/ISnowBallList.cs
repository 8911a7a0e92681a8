/*
 * Exposes the snow balls as a mutable List, so holders can add or remove entries directly.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Gardador.SBW
{
    public interface ISnowBallList
    {
        List<SnowBall> BallList { get; }
    }

}
