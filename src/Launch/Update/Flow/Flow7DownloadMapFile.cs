/*
 * Downloads each map file from the current remote data whose target version is not newer than the
 * local base resource version, storing it in _storeDir. OnEnter snapshots the shared local XML and
 * remote data, Work runs only after a successful previous flow, and GetCurDownInfo reports the
 * downloader's progress. Files already present with a matching MD5 are skipped; others are
 * deleted, downloaded and re-checked. The result is 1 when any entry qualifies, 0 when none does,
 * or the first negative code.
 */
using Launch.Update.Data;
using Launch.Update.Download;
using Launch.Update.Log;
using Launch.Update.Xml;
using System;
using System.Collections.Generic;
using System.IO;

namespace Launch.Update.Flow
{
    public class Flow7DownloadMapFile : BaseFlow
    {
        #region Flow基础方法

        public override void Inititalize()
        {
            base.Inititalize();
            this._fileDownload = new FileDownload();
            this.UseDownload = false;
        }

        public override void OnEnter(BaseFlow oldFlow)
        {
            base.OnEnter(oldFlow);
            // downloadMapFile reads these cached fields rather than the shared properties, so
            // OnEnter must run before Work.
            this._localXml = LocalXml;
            this._currentData = CurrentRemoteData;
        }

        public override int Work()
        {
            if (!CheckLastFlowResult())
            {
                return LastFlowResult;
            }
            return this.downloadMapFile();
        }

        public override void GetCurDownInfo(out string url, out int total, out int downloaded)
        {
            base.GetCurDownInfo(out url, out total, out downloaded);

            // The base values are overwritten by the downloader's own progress whenever a
            // downloader exists.
            if (this._fileDownload != null)
                this._fileDownload.GetCurDownInfo(out url, out total, out downloaded);
        }


        public override void Uninitialize()
        {
            if (this._fileDownload != null)
                this._fileDownload.Abort(null);
        }

        #endregion

        #region 业务方法

        private int downloadMapFile()
        {
            UpdateLog.INFO_LOG("downloadMapFile +++");

            int result = 1;
            List<VersionModel> allNeedDownloadMap = new List<VersionModel>();
            // Full-width periods are normalised to ASCII dots so CompareVersion can split the
            // segments.
            string localBaseResVersion = this._localXml.BaseResVersion.Replace("。", ".");

            //解析需要更新列表
            for (int index = 0; index < this._currentData.VersionModelBaseList.Count; index++)
            {
                // An entry qualifies when the local version is equal or greater, e.g. local 1.2.0
                // against ToVersion 1.2 compares as 0 and is included.
                var data = this._currentData.VersionModelBaseList[index];
                //当前版本大于等于需要版本
                if (CompareVersion(localBaseResVersion, data.ToVersion.Replace("。", ".")) >= 0)
                    allNeedDownloadMap.Add(data);
            }

            if (allNeedDownloadMap.Count == 0)
                result = 0;

            for (int index = 0; index < allNeedDownloadMap.Count; index++)
            {
                var versonModel = allNeedDownloadMap[index];
                var unformatUrl = versonModel.Map_url.Replace("\\", "/");
                // Backslashes are normalised only to cut out the file name, so a\b\m.dat yields
                // m.dat; the download itself uses the unmodified Map_url.
                var fileName = unformatUrl.Substring(unformatUrl.LastIndexOf("/") + 1);
                var localMapData = Path.Combine(_storeDir, fileName);

                // A file already on disk whose MD5 matches the expected value is left alone.
                if (!checkNeedDownloadMapFile(localMapData, versonModel.Map_md5))
                    continue;

                if (File.Exists(localMapData))
                {
                    File.Delete(localMapData);
                }

                // An unparsable size becomes 0 through ParseInt.
                int localSize_onelineMd5 = ParseInt(versonModel.Map_size);
                string mapurl = versonModel.Map_url;


                int iFlag = this._fileDownload.DownloadUseBackCdn(localMapData, mapurl, localSize_onelineMd5, false);

                // A true result here means the file is still missing or its hash differs, so a
                // non-negative download result is turned into -6.
                if (iFlag >= 0 && checkNeedDownloadMapFile(localMapData, versonModel.Map_md5))
                {
                    string localmd5 = MD5.MD5File(localMapData);
                    UpdateLog.ERROR_LOG(string.Concat(new string[]
                    {
                        "Download map file error md5: ",
                        localMapData,
                        " md5=",
                        localmd5,
                        "\n online md5: ",
                        versonModel.Map_url,
                        " md5=",
                        versonModel.Map_md5
                    }));
                    iFlag = -6;
                }
                // The first failure returns at once; files downloaded earlier in the loop stay on
                // disk.
                if (iFlag <= -1)
                {
                    result = iFlag;
                    return result;
                }
            }
            UpdateLog.INFO_LOG("downloadMapFile ---");
            return result;
        }

        private bool checkNeedDownloadMapFile(string localMapFile, string onlineMapMd5)
        {
            if (File.Exists(localMapFile))
            {
                string tMd5 = MD5.MD5File(localMapFile);
                if (tMd5 != null && tMd5.Equals(onlineMapMd5))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares dot-separated segments left to right, padding the shorter version with 0;
        /// numeric pairs compare as longs, so 1.10 against 1.9 gives 1, while a non-numeric pair
        /// falls back to string comparison.
        /// </summary>
        private int CompareVersion(string a, string b)
        {
            string[] pa = a.Split('.');
            string[] pb = b.Split('.');
            int count = Math.Max(pa.Length, pb.Length);
            for (int i = 0; i < count; i++)
            {
                string sa = i < pa.Length ? pa[i] : "0";
                string sb = i < pb.Length ? pb[i] : "0";
                long na, nb;
                int c = (long.TryParse(sa, out na) && long.TryParse(sb, out nb)) ? na.CompareTo(nb) : sa.CompareTo(sb);
                if (c != 0)
                    return c;
            }
            return 0;
        }

        private int ParseInt(string str)
        {
            int result = 0;
            int.TryParse(str, out result);
            return result;
        }

        #endregion

        private DataModel _currentData;

        //下载管理
        private FileDownload _fileDownload;

        //本地版本文件
        private LocalVersionXml _localXml;
    }
}
