/*
 * Value type for a portal's location, made of an area and a number in that area. Two addresses are
 * equal when both fields match, so an address can be compared with == or used as a hash key.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ポータル先を指すクラス
    /// </summary>
    [Serializable]
    public class PortalAddress:IEquatable<PortalAddress>
    {
        /// <summary>
        /// The fields carry SerializeField so Unity can serialize the address even though the
        /// fields are read-only from outside.
        /// </summary>
        [SerializeField] private int area;
        [SerializeField] private int number;

        public int Area => area;
        public int Number => number;

        public PortalAddress(int area, int number)
        {
            this.area = area;
            this.number = number;
        }

        public override bool Equals(object obj)
        {
            return obj is PortalAddress other && Equals(other);
        }

        public bool Equals(PortalAddress other)
        {
            return area == other.area && number == other.number;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, which keeps equal addresses in the
            // same hash bucket.
            return HashCode.Combine(area, number);
        }

        /// <summary>
        /// Routes through the static object.Equals, which handles null references itself before
        /// calling the overridden Equals.
        /// </summary>
        public static bool operator ==(PortalAddress left, PortalAddress right) => Equals(left, right);

        public static bool operator !=(PortalAddress left, PortalAddress right) => !Equals(left, right);
    }
}
