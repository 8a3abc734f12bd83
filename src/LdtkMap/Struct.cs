/*
 * Declares plain value types that carry map data: a hit record of grid points with type and ladder
 * bytes, and an entity placement record. EntityInfo equality looks only at its two positions and
 * its level index.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

namespace LdtkMap
{
    public struct HitInfo
    {
        public VInt2 point { get; set; }
        public byte longType { get; set; }
        public VInt2 position { get; set; }
        public byte ladder { get; set; }
    }

    public struct EntityInfo
    {
        public string _roomName;
        public int levelIdx;
        public Vector3 worldPos;
        public Vector3 localPos;
        public PointType pointType;
        public int logicID;
        /// <summary>
        /// Static instance left with default values for every field.
        /// </summary>
        public static EntityInfo nil;

        public EntityInfo clone()
        {
            return new EntityInfo()
            {
                _roomName = this._roomName,
                levelIdx = this.levelIdx,
                worldPos = this.worldPos,
                pointType = this.pointType,
                logicID = this.logicID,
            };
        }

        /// <summary>
        /// Ignores _roomName, pointType and logicID. The Vector3 == operator compares
        /// approximately, not exactly. Casting any non-null object that is not an EntityInfo throws
        /// InvalidCastException.
        /// </summary>
        public override bool Equals(object o)
        {
            if(o == null)
            {
                return false;
            }

            EntityInfo info = (EntityInfo)o;
            return this.localPos == info.localPos && this.worldPos == info.worldPos && this.levelIdx == info.levelIdx;
        }

        /// <summary>
        /// Equal instances always share levelIdx, so they get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses levelIdx only: Equals compares positions approximately, so positions cannot
            // be hashed consistently with it.
            return levelIdx * 49157;
        }
    }
}
