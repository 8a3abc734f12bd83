/*
 * Static helpers for the LDtk-based map code: finding config and description files with an iOS
 * fallback, turning LDtk pixel strings and top-down positions into Unity units, matching room
 * connectors, testing room and grid overlaps, fixed-point geometry where VInt2 values are divided
 * by 1000 to get units, classifying ground cells from packed bytes, and expanding level
 * descriptions. Logging and debug drawing run only while isDebug is set. The static fields isDebug
 * and byteTemp are shared by every caller, and the weight and connector tables are public mutable
 * dictionaries. Small data types for map config, connectors and grid cells follow the class.
 */
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Tilemaps;
using LDtkUnity;

namespace LdtkMap
{
public static class Tools
{
    /// <summary>
    /// Gates showLog and every draw method below; while false they do nothing.
    /// </summary>
    public static bool isDebug = false;
    public static void showLog(string logDsc)
    {
        if (isDebug)
            Debug.Log(logDsc);
    }

    public static string zoomTriggerPath()
    {
        return "CameraComponent/ZoomTrigger";
    }



    public static string mapLevelDescPath()
    {
        // Prefers the copy under the asset root. Only on iOS does a missing file there switch to
        // the streaming assets copy; other platforms return the asset-root path even when the file
        // is absent.
        string descPath = FileUtils.GetAssetRoot() + "/OriginalFile/MapDsc";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!File.Exists(descPath))
                descPath = Application.streamingAssetsPath + "/OriginalFile/MapDsc";
        }
        return descPath;
    }



    public static string exchangeLdtklPath(string jsonPath)
    {
        if (jsonPath == null)
        {
            return null;
        }
        // Turns backslashes into forward slashes and removes every ".ldtkl" occurrence, so
        // "Maps\A.ldtkl" gives "Maps/A". A null path is returned as null.
        return jsonPath.Replace("\\", "/").Replace(".ldtkl", "");
    }

    /// <summary>
    /// Parses "W_H" pixel text into a Rect size in units, with x and y left at zero. Both parts are
    /// ints divided by the int PIXEL_PER_UNIT, so fractions are dropped: "40_24" gives width 2 and
    /// height 1. A missing part or non-numeric text throws.
    /// </summary>
    public static Rect getRectByString(string strPos)
    {
        string[] all = strPos.Split('_');
        return new Rect { width = int.Parse(all[0]) / PIXEL_PER_UNIT, height = int.Parse(all[1]) / PIXEL_PER_UNIT };
    }
    /// <summary>
    /// Same parsing and truncation for "X_Y" text: "32_8" gives (2, 0).
    /// </summary>
    public static Vector2 getPosByString(string strPos)
    {
        string[] all = strPos.Split('_');
        return new Vector2 { x = int.Parse(all[0]) / PIXEL_PER_UNIT, y = int.Parse(all[1]) / PIXEL_PER_UNIT };
    }

    /// <summary>
    /// Always the streaming assets path, unlike configFiguredPath, which tries the asset root
    /// first.
    /// </summary>
    public static string configPath()
    {
        return Application.streamingAssetsPath + "/OriginalFile/LevelCfg.json";
    }

    /// <summary>
    /// Same asset-root-first lookup as mapLevelDescPath, applied to the level config.
    /// </summary>
    public static string configFiguredPath()
    {
        string cfgPath = FileUtils.GetAssetRoot() + "/OriginalFile/LevelCfg.json";

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!File.Exists(cfgPath))
                cfgPath = Application.streamingAssetsPath + "/OriginalFile/LevelCfg.json";
        }
        return cfgPath;

    }



    /// <summary>
    /// Flips LDtk's downward y into Unity's upward y inside the level: with height 20, an entity at
    /// (3, 5) lands at (3, 15). Because y goes through getAbs, -5 gives the same result.
    /// </summary>
    public static Vector2 convertEntityPosToUnity(Vector2 entityPos, Rect levelRect)
    {
        return new Vector2(entityPos.x, levelRect.height - getAbs(entityPos.y));
    }

    /// <summary>
    /// Same flip with both coordinates negated: the (3, 5) example gives (-3, -15).
    /// </summary>
    public static Vector2 convertNagtiveEntityPosToUnity(Vector2 entityPos, Rect levelRect)
    {
        return new Vector2(-entityPos.x, -(levelRect.height - getAbs(entityPos.y)));
    }


    /// <summary>
    /// Builds the connector a neighbouring room needs in order to join cut: the direction is
    /// swapped for its opposite through CONNECTOR_MAP and the count is kept. The direction is
    /// lowercased before the lookup, so "W" gives "e"; any letter other than w, n, e or s throws
    /// from the dictionary indexer.
    /// </summary>
    public static connector getMatchConnector(connector cut)
    {
        return new connector
        {
            _dir = CONNECTOR_MAP[cut._dir.ToLower()],
            _count = cut._count
        };
    }
    /// <summary>
    /// Integer weight per room type name; key lookups are case-sensitive.
    /// </summary>
    public static Dictionary<string, int> WEIGHTS = new Dictionary<string, int>()
    {
        {"Boss",5},
        {"Event",2},
        {"Battle",2},
        {"Trans",2},
        {"Connect",1},
        {"Exit",1},
        {"Split",1},
        {"Start",1},
    };

    /// <summary>
    /// Opposite compass letter for each lowercase direction.
    /// </summary>
    public static Dictionary<string, string> CONNECTOR_MAP = new Dictionary<string, string>()
    {
        {"w","e"},{"n","s"},{"e","w"},{"s","n"}
    };

    /// <summary>
    /// Char-keyed copy of CONNECTOR_MAP; edit the two together.
    /// </summary>
    public static Dictionary<char, char> CONNECTOR_MAP_CHAR = new Dictionary<char, char>()
    {
        {'w','e'},{'n','s'},{'e','w'},{'s','n'}
    };

    /// <summary>
    /// True when the level JSON lists, under _dirConnectors for con's direction, an entry whose
    /// _count equals con._count. The direction is used as given, so it must match the case of the
    /// JSON key; a direction with no entry returns false.
    /// </summary>
    public static bool hasConnector(JSONObject lvl, connector con)
    {
        if (lvl["_dirConnectors"][con._dir] == null)
        {
            return false;
        }

        JSONArray cs = (JSONArray)lvl["_dirConnectors"][con._dir];

        for (int i = 0; i < cs.Count; i++)
        {
            if (cs[i]["_count"].AsInt == con._count)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Treats each room as an axis-aligned box from p with size r. On each axis the four edges are
    /// sorted, and the boxes overlap on that axis when the span from the lowest edge to the highest
    /// is below the summed sizes minus one, so they must overlap by more than one unit. Example:
    /// widths 10 at x 0 and x 9 span 19, which is not below 19, so there is no hit; at x 8 the span
    /// is 18 and it counts.
    /// </summary>
    public static bool isCollide(roomCollider A, roomCollider B)
    {
        bool checkCollide(float[] va, float len)
        {
            System.Array.Sort(va);
            return va[3] - va[0] < (len - 1);
        }
        float a = A.p.x;
        float b = A.p.y;
        float c = B.p.x;
        float d = B.p.y;
        float a2 = a + A.r.x;
        float c2 = c + B.r.x;
        float b2 = b + A.r.y;
        float d2 = d + B.r.y;
        float[] tempX = new float[] { a, c, a2, c2 };
        float[] tempY = new float[] { b, d, b2, d2 };
        bool collidexy = checkCollide(tempX, A.r.x + B.r.x)
        && checkCollide(tempY, A.r.y + B.r.y);
        return collidexy;
    }

    /// <summary>
    /// Builds each box from the room's transform position, taken as its minimum corner, and the
    /// size of its LDtk BorderRect. On a hit it logs both identifiers and boxes while isDebug is
    /// set.
    /// </summary>
    public static bool isTwoLevelCollide(Room A, Room B)
    {
        Vector3 p1 = A.gameObject.transform.position;

        Rect rect = A.gameObject.GetComponent<LDtkComponentLevel>().BorderRect;
        Vector2 s1 = rect.size;
        Vector3 p2 = B.gameObject.transform.position;

        rect = B.gameObject.GetComponent<LDtkComponentLevel>().BorderRect;
        Vector2 s2 = rect.size;

        roomCollider coll1 = new roomCollider { p = p1, r = s1 };
        roomCollider coll2 = new roomCollider { p = p2, r = s2 };

        bool res = isCollide(coll1, coll2);

        if (res)
        {
            showLog("发生碰撞  " + A.GetComponent<LDtkComponentLevel>().Identifier + " " + B.GetComponent<LDtkComponentLevel>().Identifier);
            showLog(string.Format("发生碰撞  A:{0},{1},{2},{3} B: {4},{5},{6},{7} ",coll1.p.x,coll1.p.y,coll1.r.x,coll1.r.y,coll2.p.x,coll2.p.y,coll2.r.x,coll2.r.y));
        }

        return res;
    }

    /// <summary>
    /// One element comes back unchanged, and two come back unchanged half the time. Otherwise each
    /// item is inserted at a random index below the new list's current count, never appended, and
    /// the first item always goes to index 0. A random element is then swapped into the last slot.
    /// The caller's list is cleared and a new list is returned, so callers must use the return
    /// value.
    /// </summary>
    public static List<T> RandomSort<T>(List<T> list)
    {
        if (list.Count <= 1 || (list.Count <= 2 && UnityEngine.Random.Range(0f, 1f) < .5f))
        {
            return list;
        }
        System.Random random = new System.Random();

        List<T> newList = new List<T>();
        foreach (T item in list)
        {
            newList.Insert(random.Next(newList.Count), item);
        }
        int randomidx = random.Next(0, newList.Count);

        if (randomidx != newList.Count - 1)
        {
            T temp = newList[newList.Count - 1];
            newList[newList.Count - 1] = newList[randomidx];
            newList[randomidx] = temp;
        }


        list.Clear();
        list = newList;

        return list;
    }

    /// <summary>
    /// Floors each component to a whole number: (1.7, -0.2) gives (1, -1).
    /// </summary>
    public static VInt2 floorVector2(this Vector2 p)
    {
        return new VInt2(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y));
    }

    /// <summary>
    /// Snaps a float to a whole number when it lies within 1/16 of one: 2.97 gives 3, 2.05 gives 2,
    /// and 2.3 stays. RoundToInt rounds halves to even, so 2.5 is 0.5 from both candidates and
    /// stays 2.5.
    /// </summary>
    public static float clearDecimal(float i)
    {
        int roundToint = (int)Mathf.RoundToInt(i);
        int floorint = (int)Mathf.FloorToInt(i);

        if (Tools.getAbs(roundToint - i) <= .0625)
        {
            return roundToint;
        }
        if (Tools.getAbs(floorint - i) <= .0625)
        {
            return floorint;
        }

        return i;
    }
    public static Vector2 clearVector2(Vector2 v)
    {
        return new Vector2(clearDecimal(v.x), clearDecimal(v.y));
    }

    /// <summary>
    /// Rounds thousandths down to a whole unit: 2500 gives 2000, -2500 gives -3000, -2000 and 0
    /// stay as they are.
    /// </summary>
    public static int getVIntFloor(int x)
    {
        int sign = System.Math.Sign(x);

        x = System.Math.Abs(x);

        int res = x / 1000 * 1000;

        // Removing the sign first makes the division truncate toward zero. The extra -1000 applies
        // only to negative inputs that had a remainder.
        return sign * res + (sign < 0 && res != x ? -1000 : 0);
    }


    public static float getAbs(float v)
    {
        if (v < 0) return -v;
        return v;
    }

    public static int getAbs(int v)
    {
        if (v < 0) return -v;
        return v;
    }

    public static long getAbs(long v)
    {
        if (v < 0) return -v;
        return v;
    }

    public static double getAbs(double v)
    {
        if (v < 0) return -v;
        return v;
    }

    /// <summary>
    /// Squared length, so callers compare it with squared distances and need no root. A component
    /// larger than 46340 in size overflows int.
    /// </summary>
    public static int getPowOfVet2Int(VInt2 v)
    {
        return getPowOfVet2Int(v.x, v.y);
    }
    public static int getPowOfVet2Int(int x, int y)
    {
        return x * x + y * y;
    }

    /// <summary>
    /// Pixels per unit used by the two string parsers; it is an int, so their divisions truncate.
    /// </summary>
    public static int PIXEL_PER_UNIT = 16;

    public static int CALCULATE_FIXED_VAL = 5;

    /// <summary>
    /// Divides by 1000 to get float units: (1500, -250) gives (1.5, -0.25).
    /// </summary>
    public static Vector2 floatedVInt2(VInt2 v)
    {
        return new Vector2(v.x / 1000f, v.y / 1000f);
    }

    /// <summary>
    /// Shared buffer that getGroundInfo fills and returns.
    /// </summary>
    public static byte[] byteTemp = new byte[2];
    /// <summary>
    /// Packs wall into the high four bits and ladder into the low four: wall 2 and ladder 1 give
    /// 0x21 (33). Only values up to 15 survive the round trip through getGroundInfo.
    /// </summary>
    public static byte setGroundInfo(byte wall, byte ladder)
    {
        return (byte)((byte)(wall << 4) | ladder);
    }

    /// <summary>
    /// Unpacks into the shared byteTemp, so every call overwrites the array returned by the
    /// previous one; copy the bytes before calling again. 33 gives {2, 1}.
    /// </summary>
    public static byte[] getGroundInfo(byte src)
    {
        byteTemp[0] = (byte)(src >> 4);
        byteTemp[1] = (byte)(src & 0b0000_1111);
        return byteTemp;
    }

    //判断线段与非规格矩形是否相交
    public static bool rectCrossingSeg(VInt2 Pi, VInt2 Pj, VInt2 Q, out VInt2 point)
    {
        // Tests the 1000-by-1000 cell holding Q against the infinite line through Pi and Pj, not
        // against the bounded segment. The four corner signs from onSide decide: a zero means a
        // corner sits on the line, and a sum below 4 in size means corners lie on both sides.
        // Either case sets point to the cell's lower-left corner and returns true; on a miss point
        // stays Pj.
        point = Pj;
        // Snaps down to the cell holding Q: -1500 gives -2000.
        VInt2 Qx = new VInt2(getVIntFloor(Q.x), getVIntFloor(Q.y));
        VInt2 f = VInt2.zero;
        f = f.Copy(Qx);
        int b1 = onSide(Pi, Pj, f);
        f = f.Copy(Qx.x, Qx.y + 1000);
        int b2 = onSide(Pi, Pj, f);
        f = f.Copy(Qx.x + 1000, Qx.y);
        int b3 = onSide(Pi, Pj, f);
        f = f.Copy(Qx.x + 1000, Qx.y + 1000);
        int b4 = onSide(Pi, Pj, f);

        if (b1 * b2 * b3 * b4 == 0)//一端点在线上
        {
            point = Qx;
            return true;
        }

        if (Tools.getAbs(b1 + b2 + b3 + b4) < 4)
        {
            point = Qx;
            return true;
        }

        return false;
    }

    //检查点Q是否在线段PiPj上
    public static bool onSegment(VInt2 Pi, VInt2 Pj, VInt2 Q)
    {
        // Q is on the segment when the cross product of PiQ and PiPj is zero and Q lies inside
        // their bounding box, ends included. These products stay in int, unlike in onSide.
        if ((Q.x - Pi.x) * (Pj.y - Pi.y) == (Pj.x - Pi.x) * (Q.y - Pi.y)
            && Mathf.Min(Pi.x, Pj.x) <= Q.x && Q.x <= Mathf.Max(Pi.x, Pj.x)
            && Mathf.Min(Pi.y, Pj.y) <= Q.y && Q.y <= Mathf.Max(Pi.y, Pj.y))
            return true;
        else
            return false;
    }
    //crossing multiply, 叉乘, pi*pj的结果Q在线段上，与Q在那一边
    public static int onSide(VInt2 Pi, VInt2 Pj, VInt2 Q)
    {
        // Sign of the cross product, with the terms widened to long before multiplying; the result
        // is -1, 0 or 1. Example: Pi (0,0), Pj (1000,0) and Q (0,1000) give 0 - 1000000, so -1,
        // meaning points above a left-to-right line return -1.
        long ret = (long)(Q.x - Pi.x) * (Pj.y - Pi.y) - (long)(Pj.x - Pi.x) * (Q.y - Pi.y);
        if (ret == 0) return 0;
        return (int)(ret / getAbs(ret));
    }

    //判断线段和矩形框是否相交
    public static bool isLineIntersectRectangle(float linePointX1, float linePointY1,
        float linePointX2, float linePointY2, float rectangleLeftTopX,
        float rectangleLeftTopY, float rectangleRightBottomX, float rectangleRightBottomY)
    {
        // Writes the line as A x + B y + C = 0, so the sign of A x + B y + C for a point tells
        // which side of the line it is on.
        float A = linePointY1 - linePointY2;
        float B = linePointX2 - linePointX1;
        float C = linePointX1 * linePointY2 - linePointX2 * linePointY1;

        // Passes when the two corners of either diagonal lie on opposite sides of the line, or
        // when one of them lies on it.
        if ((A * rectangleLeftTopX + B * rectangleLeftTopY + C) >= 0
            && (A * rectangleRightBottomX + B * rectangleRightBottomY + C) <= 0
            || (A * rectangleLeftTopX + B * rectangleLeftTopY + C) <= 0
            && (A * rectangleRightBottomX + B * rectangleRightBottomY + C) >= 0
            || (A * rectangleLeftTopX + B * rectangleRightBottomY + C) >= 0
            && (A * rectangleRightBottomX + B * rectangleLeftTopY + C) <= 0
            || (A * rectangleLeftTopX + B * rectangleRightBottomY + C) <= 0
            && (A * rectangleRightBottomX + B * rectangleLeftTopY + C) >= 0)

        {
            // Reorders the corners so that LeftTopX is the smaller x and LeftTopY is the larger y,
            // meaning y grows upward.
            if (rectangleLeftTopX > rectangleRightBottomX)
            {
                float temp = rectangleLeftTopX;
                rectangleLeftTopX = rectangleRightBottomX;
                rectangleRightBottomX = temp;
            }

            if (rectangleLeftTopY < rectangleRightBottomY)
            {
                float temp = rectangleLeftTopY;
                rectangleLeftTopY = rectangleRightBottomY;
                rectangleRightBottomY = temp;
            }

            // The segment still misses when both endpoints lie beyond the same edge.
            if (linePointX1 < rectangleLeftTopX && linePointX2 < rectangleLeftTopX
                || linePointX1 > rectangleRightBottomX && linePointX2 > rectangleRightBottomX
                || linePointY1 > rectangleLeftTopY && linePointY2 > rectangleLeftTopY
                || linePointY1 < rectangleRightBottomY && linePointY2 < rectangleRightBottomY)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Outlines a box with pos as its bottom centre, both in thousandths, for one frame in the
    /// Scene view; a null colour draws white.
    /// </summary>
    static public void drawRect(VInt2 pos, VInt2 rect, Color? c)
    {
        if (!isDebug) return;
        Color col = !c.HasValue ? Color.white : c.Value;
        Vector2 p = new Vector2(pos.x / 1000f, pos.y / 1000f);
        Vector2 r = new Vector2(rect.x / 1000f, rect.y / 1000f);
        Debug.DrawLine(new Vector2(p.x - r.x / 2, p.y), new Vector2(p.x + r.x / 2, p.y), col);
        Debug.DrawLine(new Vector2(p.x - r.x / 2, p.y + r.y), new Vector2(p.x + r.x / 2, p.y + r.y), col);
        Debug.DrawLine(new Vector2(p.x - r.x / 2, p.y), new Vector2(p.x - r.x / 2, p.y + r.y), col);
        Debug.DrawLine(new Vector2(p.x + r.x / 2, p.y), new Vector2(p.x + r.x / 2, p.y + r.y), col);
    }

    /// <summary>
    /// Same as drawRect, except that pos is the bottom-left corner.
    /// </summary>
    static public void drawGround(VInt2 pos, VInt2 rect, Color? c)
    {
        if (!isDebug) return;
        Color col = !c.HasValue ? Color.white : c.Value;
        Vector2 p = new Vector2(pos.x / 1000f, pos.y / 1000f);
        Vector2 r = new Vector2(rect.x / 1000f, rect.y / 1000f);
        Debug.DrawLine(new Vector2(p.x, p.y), new Vector2(p.x + r.x, p.y), col);
        Debug.DrawLine(new Vector2(p.x, p.y + r.y), new Vector2(p.x + r.x, p.y + r.y), col);
        Debug.DrawLine(new Vector2(p.x, p.y), new Vector2(p.x, p.y + r.y), col);
        Debug.DrawLine(new Vector2(p.x + r.x, p.y), new Vector2(p.x + r.x, p.y + r.y), col);
    }

    /// <summary>
    /// dir is passed to DrawLine as the end point, not as a direction.
    /// </summary>
    static public void drawCollisionLine(Vector2 pos, Vector2 dir, Color clr)
    {
        if (!isDebug) return;
        Debug.DrawLine(pos, dir, clr);
    }
    static public void drawLine(VInt2 from, VInt2 to)
    {
        if (!isDebug) return;
        Vector2 fr = new Vector2(from.x / 1000f, from.y / 1000f);
        Vector2 t = new Vector2(to.x / 1000f, to.y / 1000f);
        Debug.DrawLine(fr, t);
    }

    /// <summary>
    /// Ground codes that a cell's first byte can hold. The block set is the wall set plus the
    /// platform set, and cornerType joins the left and right corner sets; keep them in step when
    /// adding a code.
    /// </summary>
    private static byte[] blockGroudType = new byte[] { 1, 4,
    7, 8, 2, 9, 10 };

    private static byte[] wallGroudType = new byte[] { 1, 4,
    7, 8 };

    private static byte[] cornerGroudTypeLeft = new byte[] { 7, 9 };

    private static byte[] cornerGroudTypeRight = new byte[] { 8, 10 };

    private static byte[] paltformGroudType = new byte[] { 2, 9, 10 };

    private static byte[] cornerType = new byte[] { 7, 8, 9, 10 };


    /// <summary>
    /// Linear search; checkGroundType below does the same work.
    /// </summary>
    public static bool checkGridGroundTypes(byte gVal, byte[] t)
    {
        for (int i = 0; i < t.Length; i++)
        {
            if (gVal == t[i])
            {
                return true;
            }
        }
        return false;
    }

    public static bool checkGridGroundType(byte gVal, byte t)
    {
        return gVal == t;
    }






    /// <summary>
    /// The byte[] overloads read only the first byte and treat null or empty as no match.
    /// </summary>
    public static bool isBlock(byte[] gVal)
    {
        if (gVal == null || gVal.Length == 0)
        {
            return false;
        }
        return checkGridGroundTypes(gVal[0], blockGroudType);
    }

    public static bool isBlock(byte gVal)
    {
        return checkGridGroundTypes(gVal, blockGroudType);
    }

    public static bool isOnlyWallBlock(byte[] gVal)
    {
        if (gVal == null || gVal.Length == 0)
        {
            return false;
        }
        return checkGridGroundTypes(gVal[0], wallGroudType);
    }
    public static bool isOnlyWallBlock(byte gVal)
    {
        return checkGridGroundTypes(gVal, wallGroudType);
    }

    /// <summary>
    /// Both flags are set on every path. With the current sets at most one of them can be true.
    /// </summary>
    public static bool isCorner(byte[] gVal, out bool isLeft, out bool isRight)
    {
        if (gVal == null || gVal.Length == 0)
        {
            isLeft = false;
            isRight = false;
            return false;
        }
        isLeft = checkGridGroundTypes(gVal[0], cornerGroudTypeLeft);
        isRight = checkGridGroundTypes(gVal[0], cornerGroudTypeRight);

        return isLeft || isRight;
    }

    public static bool isWater(byte[] gVal)
    {
        if (gVal == null || gVal.Length == 0)
        {
            return false;
        }
        return checkGridGroundType(gVal[0], (byte)GroundType.Water);
    }

    /// <summary>
    /// Reads the second byte, which is the low nibble from getGroundInfo. Any nonzero value counts
    /// as a ladder, and arrays shorter than two return false.
    /// </summary>
    public static bool isLadder(byte[] gVal)
    {
        if (gVal == null || gVal.Length < 2)
        {
            return false;
        }
        return gVal[1] > 0 || checkGridGroundType(gVal[1], (byte)GroundType.Ladder);
    }

    public static bool isPlatform(byte[] gVal)
    {
        if (gVal == null || gVal.Length == 0)
        {
            return false;
        }
        return checkGridGroundTypes(gVal[0], paltformGroudType);
    }

    public static bool checkGroundType(byte t, byte[] ts)
    {
        for (int i = 0; i < ts.Length; i++)
        {
            if (t == ts[i])
            {
                return true;
            }
        }

        return false;
    }

    public static bool checkCorner(GroundType t)
    {
        return checkGroundType((byte)t, cornerType);
    }

    public static int getWorldPosInt(VInt2 pos)
    {
        // Only whole units are kept; integer division truncates toward zero, so 999 and -999 both
        // become 0.
        int x = pos.x / 1000;
        int y = pos.y / 1000;
        // Zero and negative values take the 20000 offset with their size. (3500, 0) gives x 10003
        // and y 20000, so the result is 1000320000; (-3500, 0) gives x 20003. An x above 11474 or
        // below -1474 overflows int.
        x = (x > 0 ? 10000 + x : 20000 - x);
        y = (y > 0 ? 10000 + y : 20000 - y);
        return x * 100000 + y;
    }
    /// <summary>
    /// Reverses getWorldPosInt into whole units, not thousandths: 1000320000 gives (3, 0) and
    /// 2000320000 gives (-3, 0). A part whose ten-thousands digit is 1 is read as positive;
    /// anything else is read as 20000 minus it.
    /// </summary>
    public static VInt2 getWorldPosVI2(int pos)
    {
        int x = pos / 100000;
        int y = pos % 100000;
        x = (x / 10000 == 1) ? x - 10000 : 20000 - x;
        y = (y / 10000 == 1) ? y - 10000 : 20000 - y;

        return new VInt2(x, y);
    }

    /// <summary>
    /// Parts holding "---" and parts without ':' pass through unchanged. "Battle:2" becomes
    /// "Battle|Battle", "Event:3:7" becomes three copies of "Event:7", and a two-field count above
    /// 100 is kept once as "type:count". A count of 0 leaves only its separator, so "a:0|b" gives
    /// "|b". An empty result falls back to the input, and a non-numeric count throws.
    /// </summary>
    public static string spreadLevelDescription(string dsc)
    {
        string[] descs = dsc.Split('|');
        string newDsc = "";
        for (int i = 0; i < descs.Length; i++)
        {
            if (descs[i].Contains("---"))
            {
                newDsc = newDsc + descs[i];
            }
            else if (descs[i].Contains(":"))
            {
                string[] nums = descs[i].Split(':');
                string typestr = nums[0];
                int num;
                string xtrstr;
                if (nums.Length > 2)
                {
                    num = int.Parse(nums[1]);
                    xtrstr = nums[2];
                }
                else
                {
                    num = int.Parse(nums[1]) > 100 ? 1 : int.Parse(nums[1]);
                    xtrstr = int.Parse(nums[1]) > 100 ? nums[1] : "";
                }
                for (int j = 0; j < num; j++)
                {
                    newDsc = newDsc + (xtrstr.Length > 0 ? typestr + ":" + xtrstr : typestr);
                    newDsc = newDsc + (j == num - 1 ? "" : "|");
                }
            }
            else
            {
                newDsc = newDsc + descs[i];
            }
            newDsc = newDsc + (i == descs.Length - 1 ? "" : "|");
        }

        if (newDsc.Length > 0)
        {
            return newDsc;
        }

        return dsc;
    }



    /// <summary>
    /// Runs dosth on each T found on t itself and on its active children.
    /// </summary>
    public static void doSthToMonoRecycle<T>(this Transform t, doSthToMono<T> dosth)
    {
        T[] insts = t.GetComponentsInChildren<T>();
        for (int i = 0; i < insts.Length; i++)
        {
            dosth(insts[i]);
        }
    }

    /// <summary>
    /// Maps value linearly from [from1, to1] onto [from2, to2] and clamps it: 5 in 0..10 mapped to
    /// 0..100 gives 50, and 15 gives 100. Equal from1 and to1 divide by zero.
    /// </summary>
    public static float Remap(this float value, float from1, float to1, float from2, float to2)
    {
        return Mathf.Clamp((value - from1) / (to1 - from1) * (to2 - from2) + from2, from2, to2);
    }

    /// <summary>
    /// (x, y) is the rectangle's centre; points on the edges count as inside.
    /// </summary>
    public static bool IsInsideRectangle(float x, float y, float width, float height, float pointX, float pointY)
    {
        if (pointX >= x - width * 0.5f && pointX <= x + width * 0.5f && pointY >= y - height * 0.5f && pointY <= y + height * 0.5f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Points exactly on the circle's edge are outside.
    /// </summary>
    public static bool IsInsideCircle(float x, float y, float radius, float pointX, float pointY)
    {
        return (pointX - x) * (pointX - x) + (pointY - y) * (pointY - y) < radius * radius;
    }

    public static int FALL_TIME = 1000;

    /// <summary>
    /// These accessors name x, y and z as horizontal, vertical and depth.
    /// </summary>
    public static System.Func<Vector3, float> Vector3H = vector => vector.x;
    public static System.Func<Vector3, float> Vector3V = vector => vector.y;
    public static System.Func<Vector3, float> Vector3D = vector => vector.z;
    public static System.Func<float, float, Vector3> VectorHV = (h, v) => new Vector3(h, v, 0);
    public static System.Func<float, float, float, Vector3> VectorHVD = (h, v, d) => new Vector3(h, v, d);



}

public class mapInfoCfg
{
    public int mapId;
    public int treeId;
    public int weather;
    public string mtype;
    public string desc;
    public int weight;
    public int logic;
    public string mainDir;
    public string maxMapSize;
    public Color defaultFillColor;
    public float cameraSize;
    public string shaderParams;
    public Vector2 defaultOffset;

    public string bgidx;
}

public class sideConnector
{
    public int _count;
    public Vector2 _position;
    public bool _used;

    public connectorUser _user;
}

public class connector
{
    public string _dir;
    public int _count;

    /// <summary>
    /// Only _dir marks a connector as empty; _count is ignored.
    /// </summary>
    public bool isNull()
    {
        return _dir == null;
    }

}

public struct Grid
{
    public VInt2 pos;
    public byte[] val;
    public byte groundinfo;
    public byte[] realval;
    public VInt2 wpos;
    public bool hasSide;

    public bool isNull()
    {
        // All three fields must be unset. clear produces this state but leaves groundinfo, realval
        // and hasSide as they were.
        return val == null && pos.isZero && wpos.isZero;
    }
    /// <summary>
    /// val must be set; a cleared Grid throws here.
    /// </summary>
    public override string ToString()
    {
        string arr = "";
        int i;
        for (i = 0; i < val.Length; i++)
        {
            arr = arr + (i == 0 ? "" : ",") + val[i];
        }
        return pos + ":" + arr;
    }

    /// <summary>
    /// Grid is a struct, so clear changes only the copy it is called on, such as a value read out
    /// of a List.
    /// </summary>
    public void clear()
    {
        val = null;
        pos = VInt2.zero;
        wpos = VInt2.zero;
    }
}

}
