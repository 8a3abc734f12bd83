using UnityEngine;
using Xunit;

public class FixedPointTests
{
    [Fact]
    public void LogicUnitsAreThousandthsOfRenderUnits()
    {
        // Map positions come in as render units and go back out for transforms.
        VInt2 pos = new VInt2(new Vector3(12.5f, -0.3f, 4f));
        Assert.Equal(new VInt2(12500, -300), pos);
        Assert.Equal(12.5f, pos.vec3.x, 4);
        Assert.Equal(-0.3f, pos.vec3.y, 4);
        Assert.Equal(0f, pos.vec3.z);
        Vector2 render = pos * 0.001f;
        Assert.Equal(12.5f, render.x, 4);
        Assert.Equal(-0.3f, render.y, 4);
        // Grid snapping divides toward zero, as the path finder relies on.
        Assert.Equal(new VInt2(-1000, 1000), new VInt2(-1500, 1999) / 1000 * 1000);
        // Unit directions have length 1, so they scale by a distance directly.
        Assert.Equal(new VInt2(-50, 2000), VInt2.left * 50 + VInt2.up * 2000);
    }

    [Fact]
    public void DirectionsNormaliseToLength1000InIntegers()
    {
        VInt2 dir = new VInt2(3, 4);
        dir.Normalize();
        Assert.Equal(new VInt2(600, 800), dir);
        Assert.Equal(new VInt2(0, -1000), IntMath.Normalize(new VInt2(0, -7), 1000));
        Assert.Equal(VInt2.zero, IntMath.Normalize(VInt2.zero, 1000));
        // A short diagonal keeps its direction rather than snapping to an axis.
        VInt2 diag = new VInt2(1, 1);
        Assert.Equal(new VInt2(707, 707), diag.NormalizeTo(1000));
        Assert.Equal(new VInt2(707, 707), diag);

        // BhvFly: speed per second over a 16 ms tick along a length-1000 direction.
        VInt2 step = new VInt2(6000, 8000).NormalizeTo(1000) * 5000 * 16 / 1000 / 1000;
        Assert.Equal(80, step.magnitude);
        Assert.Equal(5000, VInt2.Distance(new VInt2(1000, 1000), new VInt2(4000, 5000)));
        // Far apart (60 render units) the int square saturates instead of wrapping negative.
        VInt2 far = new VInt2(60000, 0);
        Assert.Equal(int.MaxValue, far.sqrMagnitude);
        Assert.Equal(3600000000L, far.sqrMagnitudeLong);
        Assert.Equal(9, IntMath.Sqrt(99));
        Assert.Equal(10, IntMath.Sqrt(100));
        // Large squares (LgcBullet's 2·g·h in millionths) stay exact where a double would not.
        Assert.Equal(2000000000, IntMath.Sqrt(4000000000000000000L));
        Assert.Equal(1999999999, IntMath.Sqrt(3999999999999999999L));
        Assert.Equal(0, IntMath.Sqrt(-4));
    }

    [Fact]
    public void AngleFromUpMatchesTheForwardTable()
    {
        // LgcBullet takes the angle of a point from straight up, mirrors it on the left side, and
        // later walks the circle with the forward table: both must agree.
        for (int angle = 0; angle < 360; angle += 7)
        {
            VInt2 dis = VInt2ForwardTable.ForwardRotateNormalizeTo1000(angle) * 1800 / 1000;
            int circleAngle = VInt2.Angle360(dis, VInt2.up);
            circleAngle = VInt2.Dot(dis, VInt2.right) > 0 ? circleAngle : 360 - circleAngle;
            // 0 and 360 are the same table entry.
            Assert.InRange((circleAngle - angle + 361) % 360, 0, 2);
        }
        Assert.Equal(90, VInt2.Angle360(new VInt2(5, 0), new VInt2(0, -3)));
        Assert.Equal(180, VInt2.Angle360(VInt2.down, VInt2.up));
        Assert.Equal(0, VInt2.Angle360(VInt2.zero, VInt2.up));
    }

    [Fact]
    public void LerpStaysBetweenItsEnds()
    {
        VInt2 a = new VInt2(1000, 0);
        VInt2 b = new VInt2(3000, -1000);
        Assert.Equal(new VInt2(1500, -250), VInt2.Lerp(a, b, 1, 4));
        Assert.Equal(b, VInt2.Lerp(a, b, 5, 4));
        Assert.Equal(a, IntMath.Lerp(a, b, -1, 4));
        // A platform whose two ends coincide has a path length of 0.
        Assert.Equal(b, VInt2.Lerp(a, b, 0, 0));
        // The cheap aura distance is exact along an axis and a little long on a slant.
        Assert.Equal(400, VInt2.DistanceSimple(new VInt2(0, 100), new VInt2(0, 500)));
        Assert.InRange(VInt2.DistanceSimple(VInt2.zero, new VInt2(300, 400)), 500, 535);
    }

    [Fact]
    public void CollideRectsStandOnTheirBottomCentreAndTouchingIsNoOverlap()
    {
        VInt2 player = new VInt2(0, 0);
        VInt2 playerRect = new VInt2(1000, 2000);
        VInt2 wall = new VInt2(1500, 0);
        VInt2 wallRect = new VInt2(1000, 4000);
        // Edges at x = 500 and x = 1000: apart.
        Assert.False(IntMath.IsRectIntersect(player, playerRect, wall, wallRect));
        // Edges meeting at x = 1000: touching only.
        Assert.False(IntMath.IsRectIntersect(new VInt2(500, 0), playerRect, wall, wallRect));
        Assert.True(IntMath.IsRectIntersect(new VInt2(501, 0), playerRect, wall, wallRect));
        // The rect grows upward from pos.y: a box standing on top of the wall does not overlap it.
        Assert.False(IntMath.IsRectIntersect(new VInt2(1500, 4000), playerRect, wall, wallRect));
        Assert.True(IntMath.IsRectIntersect(new VInt2(1500, -1999), playerRect, wall, wallRect));
    }

    [Fact]
    public void AMoverStopsAgainstWhatItRunsInto()
    {
        VInt2 rect = new VInt2(1000, 2000);
        VInt2 door = new VInt2(3000, 0);
        VInt2 doorRect = new VInt2(400, 3000);

        // Running right into a door: stops with its right edge on the door's left edge (2800).
        VInt2 oldPos = new VInt2(0, 0);
        VInt2 newPos = new VInt2(4000, 500);
        Assert.True(IntMath.IsRectIntersect(oldPos, rect, newPos, door, doorRect));
        VInt2 stop = IntMath.GetCollidePos(oldPos, rect, newPos, door, doorRect);
        Assert.Equal(new VInt2(2300, 500), stop);
        Assert.False(IntMath.IsRectIntersect(stop, rect, door, doorRect));
        // From there it can jump straight up along the door and walk away again.
        Assert.Equal(new VInt2(2300, 1500), IntMath.GetCollidePos(stop, rect, new VInt2(2300, 1500), door, doorRect));
        Assert.Equal(new VInt2(1000, 500), IntMath.GetCollidePos(stop, rect, new VInt2(1000, 500), door, doorRect));

        // Falling onto the top of it lands there and keeps the sideways move.
        Assert.Equal(new VInt2(3100, 3000), IntMath.GetCollidePos(new VInt2(3000, 3500), rect, new VInt2(3100, 2000), door, doorRect));
        // Already inside when the move starts: stays put.
        Assert.Equal(new VInt2(3000, 100), IntMath.GetCollidePos(new VInt2(3000, 100), rect, new VInt2(3200, 100), door, doorRect));
        // A diagonal path whose bounding box overlaps but which passes above: goes on.
        Assert.Equal(new VInt2(3600, 3600), IntMath.GetCollidePos(new VInt2(1000, 2600), rect, new VInt2(3600, 3600), door, doorRect));
    }

    [Fact]
    public void AreasAndSweptBulletsHitWhatTheyCross()
    {
        VInt2 monster = new VInt2(5000, 0);
        VInt2 monsterRect = new VInt2(600, 1200);
        // A fast bullet jumps over the monster in one tick; its swept area still hits.
        VInt2 oldPos = new VInt2(4000, 500);
        VInt2 newPos = new VInt2(6000, 500);
        VInt2 bulletRect = new VInt2(100, 100);
        Assert.False(IntMath.IsRectIntersect(oldPos, bulletRect, monster, monsterRect));
        Assert.False(IntMath.IsRectIntersect(newPos, bulletRect, monster, monsterRect));
        VInt2Rect swept = IntMath.GetVInt2Rect(oldPos, newPos, bulletRect);
        Assert.True(IntMath.IsRectIntersect(oldPos, swept, monster, monsterRect));
        // Flying left, the area is anchored at the new (left) end, as LogicScene tests it.
        VInt2Rect back = IntMath.GetVInt2Rect(newPos, oldPos, bulletRect);
        Assert.True(IntMath.IsRectIntersect(oldPos, back, monster, monsterRect));
        Assert.False(IntMath.IsRectIntersect(newPos, back, monster, monsterRect));

        // A skill area in front of the caster, mirrored by negating x when facing left.
        VInt2Rect area;
        area.A = new VInt2(500, 0);
        area.B = new VInt2(2500, 0);
        area.C = new VInt2(2500, 1000);
        area.D = new VInt2(500, 1000);
        VInt2 caster = new VInt2(3000, 0);
        Assert.True(IntMath.IsRectIntersect(caster, area, monster, monsterRect));
        VInt2Rect mirrored = area;
        mirrored.A.x = -area.A.x;
        mirrored.B.x = -area.B.x;
        mirrored.C.x = -area.C.x;
        mirrored.D.x = -area.D.x;
        Assert.False(IntMath.IsRectIntersect(caster, mirrored, monster, monsterRect));
        // A slanted beam passes beside the monster's box, then is turned to cross it.
        Assert.False(IntMath.IsLineIntersectRect(new VInt2(3000, 0), new VInt2(4000, 3000), monster, monsterRect));
        Assert.True(IntMath.IsLineIntersectRect(new VInt2(3000, 0), new VInt2(6000, 1500), monster, monsterRect));
        // The scene guide's box counts its edges as inside.
        Assert.True(IntMath.IsPointInRect(new VInt2(1500, 500), new VInt2(1000, 0), new VInt2(500, 500)));
        Assert.False(IntMath.IsPointInRect(new VInt2(1501, 500), new VInt2(1000, 0), new VInt2(500, 500)));
    }
}
