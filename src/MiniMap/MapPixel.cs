/*
 * Holds one map cell's position and pixel type, plus a colour index and an edit flag for client
 * use. Every constructor and both deserializers reset colorIndex to -1 and edit to true.
 * Serialization carries only position and type, written to a ByteArray or a protobuf message.
 */
using LdtkMap;
using UnityEngine;

namespace MiniMap
{
    ///客户端维护类
    public class MapPixel
    {
        public VInt2 position;
        public MapPixelType type;
        public bool edit;

        public int colorIndex;
        public MapPixel()
        {
            this.position = VInt2.zero;
            this.type = MapPixelType.None;
            edit = true;
            this.colorIndex = -1;
        }

        public MapPixel(VInt2 pos, MapPixelType type)
        {
            this.position = pos;
            this.type = type;
            edit = true;
            this.colorIndex = -1;
        }

        public MapPixel(vint2 pos, int type)
        {
            this.position = new VInt2(pos.X, pos.Y);
            this.type = (MapPixelType)type;
            edit = true;
            this.colorIndex = -1;
        }

        /// <summary>
        /// Clears edit, which stays false until a deserializer sets it again.
        /// </summary>
        public void SetColorIndex(int index)
        {
            colorIndex = index;
            edit = false;
        }

        /// <summary>
        /// Copies position and type only; colour index and edit state are reset.
        /// </summary>
        public MapPixel(MapPixel mp)
        {
            this.position = mp.position;
            this.type = mp.type;
            edit = true;
            this.colorIndex = -1;
        }

        /// <summary>
        /// Deserialize must read in the same order: position first, then type as an int.
        /// </summary>
        public void Serialize(ByteArray ba)
        {
            ba.Write(position);
            ba.Write((int)type);
        }

        public void Deserialize(ByteArray ba)
        {
            position = ba.Read_vint2();
            type = (MapPixelType)ba.Read_int();
            colorIndex = -1;
            edit = true;
        }

        public mapPixel SerializeProto()
        {
            mapPixel temp = new mapPixel();
            temp.Position = Singleton<BaseProtoSave>.Instance.transToProtoVint2(position);
            temp.Type = (int)type;
            return temp;
        }

        public void DeserializeProto(mapPixel data)
        {
            position = new VInt2(data.Position.X, data.Position.Y);
            type = (MapPixelType)data.Type;
            edit = true;
            colorIndex = -1;
        }
    }

}
