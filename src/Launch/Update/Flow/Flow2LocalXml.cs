/*
 * Loads the local version XML from the shared path into the inherited LocalXml and, on a result of
 * 1 or more, copies its base resource version to LocalBaseResVersion for later flows.
 */
using Launch.Update.Log;
using Launch.Update.Xml;

namespace Launch.Update.Flow
{
    public class Flow2LocalXml : BaseFlow
    {
        public override int Work()
        {
            // A failed previous flow short-circuits with its own result, so parsing never runs.
            if (!CheckLastFlowResult())
                return LastFlowResult;
            string localXmlPath = BaseFlow._localXmlPath;
            return parseLocalVersion(localXmlPath);
        }

        //清理无用变量
        public override void Uninitialize()
        {
            LocalXml = null;
        }

        /**
         * 解析本地文件
         */

        public int parseLocalVersion(string localXmlPath)
        {
            LocalXml = new LocalVersionXml();
            int num = LocalXml.parseLocalVersionXml(localXmlPath);
            if (num >= 1)
            {
                LocalBaseResVersion = LocalXml.BaseResVersion;
            }
            return num;
        }
    }
}
