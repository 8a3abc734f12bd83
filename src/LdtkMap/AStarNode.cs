/*
 * Holds one grid position with A* cost fields. A value of -1 in every cost marks an unset node,
 * and setPass fills them all with 1 to flag a walkable cell. Because this is a struct, setPass
 * changes a copy, and callers must store the node it returns.
 */
namespace LdtkMap
{
    public struct AStarNode
    {
        public VInt2 pos;
        public int f;
        public int g;
        public int h;
        public int ah;
        /// <summary>
        /// Only f is checked, so a node whose f is set counts as not default even if its other
        /// costs are still -1.
        /// </summary>
        public bool isDefault()
        {
            return f == -1;
        }

        /// <summary>
        /// VInt2二维坐标节点构造
        /// </summary>
        public AStarNode(VInt2 pos)
        {
            this.pos = pos;
            f = -1;
            g = -1;
            h = -1;
            ah = -1;
        }

        public AStarNode(AStarNode target)
        {
            pos = target.pos;
            f = target.f;
            g = target.g;
            h = target.h;
            ah = target.ah;
        }

        /// <summary>
        /// int二维坐标节点构造
        /// </summary>
        public AStarNode(int x, int y)
        {
            pos.x = x;
            pos.y = y;
            f = -1;
            g = -1;
            h = -1;
            ah = -1;
        }

        public void setPos(VInt2 pos)
        {
            this.pos = pos;
        }

        public void setPos(int x, int y)
        {
            pos.x = x;
            pos.y = y;
        }
        
        /// <summary>
        /// 重置节点代价值全为1，用于判断坐标可行走
        /// </summary>
        public AStarNode setPass()
        {
            f = 1;
            g = 1;
            h = 1;
            ah = 1;
            return this;
        }
    }
}
