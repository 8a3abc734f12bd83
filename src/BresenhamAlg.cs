/*
 * Lists the grid cells along a straight line between two points, stepping with integers only, with
 * both ends included.
 */
using System.Collections.Generic;
using UnityEngine;
using Color = UnityEngine.Color;

public class BresenhamAlg : Singleton<BresenhamAlg>
{

    /// <summary>
    /// Both endpoints are divided by gridSize before stepping, and the result always holds max(dx,
    /// dy) + 1 cells. Equal endpoints fall into the dx == 0 branch and yield one cell.
    /// </summary>
    public List<VInt2> GetPoints(VInt2 start, VInt2 end,int gridSize)
    {
        List<VInt2> tiles = new List<VInt2>();
        VInt2 realStart = start / gridSize;
        VInt2 realEnd = end / gridSize;
        int startX = realStart.x;
        int startY = realStart.y;
        int endX = realEnd.x;
        int endY = realEnd.y;
        int distanceX = Mathf.Abs(endX - startX);
        int distanceY = Mathf.Abs(endY - startY);

        int temp = 0;
        int yy;
        int nowy = startY;
        if (startY < endY)
        {
            yy = 1;
        }
        else
        {
            yy = -1;
        }

        int xx;
        int nowx = startX;
        if (startX < endX)
        {
            xx = 1;
        }
        else
        {
            xx = -1;
        }

        int max = Mathf.Max(distanceX, distanceY);
        int min = Mathf.Min(distanceX, distanceY);

        if (distanceX == 0)
        {
            for (int i = 0; i <= max; i++)
            {
                tiles.Add(new VInt2(startX, nowy));
                nowy += yy;
            }
        }
        else if (distanceY == 0)
        {
            for (int i = 0; i <= max; i++)
            {
                tiles.Add(new VInt2(nowx, startY));
                nowx += xx;
            }
        }
        else
        {
            // Steps one cell at a time along the longer axis while temp gathers the shorter
            // distance, and takes a step on the shorter axis whenever 2 * temp >= max. Example:
            // from (0,0) to (4,2) this gives (0,0), (1,1), (2,1), (3,2), (4,2).
            for (int i = 0; i <= max; i++)
            {
                tiles.Add(new VInt2(nowx, nowy));
                if (distanceX > distanceY)
                {
                    temp += min;
                    if (2 * temp >= max)
                    {
                        nowy += yy;
                        temp -= max;
                    }
                    nowx += xx;
                }
                else if (distanceX < distanceY)
                {
                    temp += min;
                    if (2 * temp >= max)
                    {
                        nowx += xx;
                        temp -= max;
                    }
                    nowy += yy;
                }
                else//相等
                {
                    nowx += xx;
                    nowy += yy;
                }

            }
        }

        return tiles;
    }
}
