/*
 * Converts floats, vectors and zoom-trigger settings to and from compact strings, and applies
 * fullscreen and resolution changes to the screen. A float is stored as an integer string: it is
 * multiplied by a factor and floored, and dividing by the same factor reverses this, less the
 * floored fraction. Vectors join their scaled components with underscores. packZoomTriggerParams
 * and unpackZoomTriggerParams use this scheme at a factor of 1000 and join ten fields with '|'.
 * Text produced by one is meant to be read back by the other.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

namespace LdtkMap
{
    public class CameraUtils:Singleton<CameraUtils>
    {
        /// <summary>
        /// Each entry is written as width*height.
        /// </summary>
        public static string[] preResolutions = new string[] { "1920*1080", "1600*900", "1366*768", "1280*800", "1280*720" };

        public static string boolToString(bool val)
        {
            return val.ToString();
        }

        public static bool stringToBool(string str)
        {
            return System.Convert.ToBoolean(str);
        }

        /// <summary>
        /// The factor sets the precision that is kept. For example, 0.5 at a factor of 1000 gives
        /// "500", and 1.2345 gives "1234". Flooring rounds negative values down, so -0.0005 gives
        /// "-1".
        /// </summary>
        public static string floatToString(float val, float bet)
        {
            // 将float转换为int
            return Mathf.FloorToInt(val * bet).ToString();
        }

        /// <summary>
        /// Must be given the same factor the string was packed with. "1234" at 1000 gives 1.234.
        /// Text that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        public static float stringToFloat(string str, float bet)
        {
            return System.Convert.ToInt32(str) / bet;
        }

        /// <summary>
        /// Produces text such as "1500_-250_0" for (1.5, -0.25, 0) at a factor of 1000.
        /// </summary>
        public static string transVec3ToString(Vector3 pos, float bet)
        {
            // 将float转换为int
            int x = Mathf.FloorToInt(pos.x * bet);
            int y = Mathf.FloorToInt(pos.y * bet);
            int z = Mathf.FloorToInt(pos.z * bet);

            // 将XYZ值合并成字符串
            return $"{x}_{y}_{z}";
        }

        public static string transVec2ToString(Vector2 pos, float bet)
        {
            // 将float转换为int
            int x = Mathf.FloorToInt(pos.x * bet);
            int y = Mathf.FloorToInt(pos.y * bet);
            // 将XY值合并成字符串
            return $"{x}_{y}";
        }

        /// <summary>
        /// Returns null only when the text does not split into exactly three parts. Parts that are
        /// not integers throw instead.
        /// </summary>
        public static Vector3? transStrToVec3(string str, float bet)
        {
            string[] values = str.Split('_');

            // 检查是否包含正确数量的值
            if (values.Length != 3)
            {
                return null;
            }

            // 将每个值转换为整数
            float x = System.Convert.ToInt32(values[0]) / bet;
            float y = System.Convert.ToInt32(values[1]) / bet;
            float z = System.Convert.ToInt32(values[2]) / bet;

            // 返回转换后的XYZ值
            return new Vector3(x, y, z);
        }

        public static Vector2? transStrToVec2(string str, float bet)
        {
            string[] values = str.Split('_');

            // 检查是否包含正确数量的值
            if (values.Length != 2)
            {
                return null;
            }

            // 将每个值转换为整数
            float x = System.Convert.ToInt32(values[0]) / bet;
            float y = System.Convert.ToInt32(values[1]) / bet;

            // 返回转换后的XY值
            return new Vector2(x, y);
        }

        /// <summary>
        /// Reads the parts as plain integers with no scaling, the reverse of transVInt2ToString.
        /// </summary>
        public static VInt2? transStrToVInt2(string str)
        {
            string[] values = str.Split('_');

            // 检查是否包含正确数量的值
            if (values.Length != 2)
            {
                return null;
            }

            // 将每个值转换为整数
            int x = System.Convert.ToInt32(values[0]);
            int y = System.Convert.ToInt32(values[1]);

            // 返回转换后的XY值
            return new VInt2(x, y);
        }

        public static string transVInt2ToString(VInt2 pos)
        {
            return $"{pos.x}_{pos.y}";
        }

        /// <summary>
        /// Field order is localScale, UpdateInterval, TriggerShape as a byte, TargetZoom,
        /// ZoomSmoothness, ExclusiveInfluencePercentage, ResetSizeOnExit, ResetSizeSmoothness,
        /// justZoom, anchorPos. unpackZoomTriggerParams reads the fields by this position, so the
        /// two methods must change together.
        /// </summary>
        public static string packZoomTriggerParams(zoomTriggerParams data)
        {
            string ret = "";
            float bet = Mathf.Pow(10, 3);
            ret += transVec3ToString(data.localScale, bet) + "|";
            ret += floatToString(data.UpdateInterval, bet) + "|";
            ret += ((byte)data.TriggerShape).ToString() + "|";
            ret += floatToString(data.TargetZoom, bet) + "|";
            ret += floatToString(data.ZoomSmoothness, bet) + "|";
            ret += floatToString(data.ExclusiveInfluencePercentage, bet) + "|";
            ret += boolToString(data.ResetSizeOnExit) + "|";
            ret += floatToString(data.ResetSizeSmoothness, bet) + "|";
            ret += boolToString(data.justZoom) + "|";
            ret += transVec3ToString(data.anchorPos, bet);

            return ret;
        }

        /// <summary>
        /// Returns false, with ret left as a default instance, only when the text does not have
        /// exactly ten '|' fields. Once the count matches, a malformed field makes a conversion or
        /// .Value throw rather than return false.
        /// </summary>
        public static bool unpackZoomTriggerParams(string data,out zoomTriggerParams ret)
        {
            var arr = data.Split('|');
            ret = new zoomTriggerParams();

            if (arr.Length != 10) {
                return false;
            }
            float bet = Mathf.Pow(10, 3);
            ret.localScale = transStrToVec3(arr[0], bet).Value;
            ret.UpdateInterval = stringToFloat(arr[1], bet);
            ret.TriggerShape = (TriggerShape)System.Convert.ToByte(arr[2]);
            ret.TargetZoom = stringToFloat(arr[3], bet);
            ret.ZoomSmoothness = stringToFloat(arr[4], bet);
            ret.ExclusiveInfluencePercentage = stringToFloat(arr[5], bet);
            ret.ResetSizeOnExit = stringToBool(arr[6]);
            ret.ResetSizeSmoothness = stringToFloat(arr[7], bet);
            ret.justZoom = stringToBool(arr[8]);
            ret.anchorPos = transStrToVec3(arr[9], bet).Value;
            return true;
        }

        public static void setFullscreen(bool fs)
        {
            Screen.fullScreen = fs;
        }

        /// <summary>
        /// A width or height of zero, including the defaults, leaves the screen unchanged.
        /// </summary>
        public static void setResolution(int width = 0, int height = 0, bool fs = true)
        {
            if (width == 0 || height == 0)
            {
                return;
            }

            // The current size is read before SetResolution so the comparison below can tell
            // whether the size actually changed.
            int oldW = Screen.width, oldH = Screen.height;

            Screen.SetResolution(width, height, fs);

            // Refreshes the camera base size only if the requested size differs from the current one
            // and a map's camera is set up, which is only in the world.
            if ((oldW != width || oldH != height) && Singleton<StateManager>.Instance.currState is SttWorld)
            {
                CameraMgr.Instance.setBaseSize();
            }
        }
    }
}
