/*
 * Mutable value struct holding two leader-line counts, a first leader index and a scale.
 */
using System;

namespace Telrarex.Entities
{
    public struct MleaderData
    {
        public Int32 NumLeaderLines0;
        public Int32 NumLeaderLines1;
        public Int32 FirstLeaderIndex;
        public Double AnnotativeScale;
    }

}
