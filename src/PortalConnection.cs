/*
 * Describes a link between two portal addresses with no direction, so a connection from A to B
 * equals one from B to A.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ポータル接続情報
    /// </summary>
    public class PortalConnection : IEquatable<PortalConnection>
    {
        /// <summary>
        /// 開始地点のアドレス
        /// </summary>
        public PortalAddress From { get; private set; }
        /// <summary>
        /// 終了地点のアドレス
        /// </summary>
        public PortalAddress To { get; private set; }

        /// <summary>
        /// ポータル接続用のデータ
        /// </summary>
        /// <param name="from">始点アドレス</param>
        /// <param name="to">終点アドレス</param>
        public PortalConnection(PortalAddress from, PortalAddress to)
        {
            From = from;
            To = to;
        }

        public override bool Equals(object obj) => obj is PortalConnection other && Equals(other);

        public bool Equals(PortalConnection other)
        {
            return From == other.From && To == other.To
                || From == other.To && To == other.From;
        }

        /// <summary>
        /// Summing the two hashes gives the same value in either order, which is consistent with
        /// the two-way Equals.
        /// </summary>
        public override int GetHashCode() => From.GetHashCode() + To.GetHashCode();

        /// <summary>
        /// object.Equals handles null first: two null connections are equal, and null against a
        /// non-null connection is not. Otherwise it falls through to the Equals override.
        /// </summary>
        public static bool operator ==(PortalConnection left, PortalConnection right) => object.Equals(left, right);

        public static bool operator !=(PortalConnection left, PortalConnection right) => !object.Equals(left, right);
    }
}
