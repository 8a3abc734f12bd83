/*
 * Moves a position one step in fixed-point integers: the direction is scaled to length 1000,
 * multiplied by speed and delta, then divided by 1000 twice.
 */
namespace Scene {
    internal static class BehaviorUtil {
        public static VInt2 CalculateNewPosByDir(VInt2 oldPos, VInt2 dir, int speed, int delta) {
            dir = IntMath.Normalize(dir, 1000);
            var newPos = oldPos + dir * speed * delta / 1000 / 1000;
            return newPos;
        }

        public static VInt2 CalculateNewPosByEnd(VInt2 oldPos, VInt2 endPos, int speed, int delta) {
            var diff = endPos - oldPos;
            var oldSqr = diff.sqrMagnitudeLong;
            diff = IntMath.Normalize(diff, 1000);
            var newPos = oldPos + diff * speed * delta / 1000 / 1000;
            var newSqr = (newPos - oldPos).sqrMagnitudeLong;
            // Squared lengths avoid square roots; a step longer than the remaining gap snaps onto
            // endPos.
            if(oldSqr < newSqr) {
                newPos = endPos;
            }
            return newPos;
        }
    }
}
