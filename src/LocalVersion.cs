/*
 * Holds install-time version and endpoint settings read lazily from LocalVersion.xml, and writes
 * them back. Most getters call LoadFile when their field is empty or zero, and LoadFile fills only
 * fields still empty or zero, so values set in code win over the file. developer, hasCopy and
 * enableDownload are the exception: each load overwrites them, and their getters never load.
 * SaveFile writes every field, loaded or not, under a local_info root, and static helpers convert
 * between dotted and integer version forms.
 */
using System.IO;
using Launch.Update.MonoXml;
using System.Security;

/// <summary>
/// 本地版本数据，记录程序安装时的各项版本数据，用于区分在后续升级过程中取用本地资源或网下载资源
/// </summary>
public class LocalVersion : Singleton<LocalVersion>
{
    /// <summary>
    /// Names match the XML tags read and written below, with local_info as the root element that
    /// SaveFile creates.
    /// </summary>
    public enum LocalVersionNodeNames
    {
        local_info = 0,
        serverListURL,
        VersionInfoURL,
        local_base_res_version,
        local_patch_res_version,
        local_app_version,  
        platform_fid,       
        fgi,
        developer,
        hasCopy,
        enableDownload,
    }

    private string m_appVersion;          // app版本
    private string m_resVersion;          // patch版本
    private string m_remoteVersionURL;    // 版本信息URL
    private string m_serverListURL; // 服务器列表URL
    private string m_announcementURL;         // 公告URL
    private string m_platformName;                // 平台CODE
    /// <summary>
    /// Zero means not loaded. The pkgLevel setter keeps m_strPkgLevel in step, so "1.0" is returned
    /// only until a level is set.
    /// </summary>
    private int m_pkgLevel = 0;
    private string m_strPkgLevel = "1.0";
    private int m_nFGI = 0;

    private bool m_developer = false;
    private bool m_hasCopy = false;
    private bool m_enableDownload = true;
    private string m_BI_URL;

    public string appVersion
    {
        get 
        {
            // Each empty getter reloads the file, which fills the fields still empty; values set
            // in code are kept.
            if (string.IsNullOrEmpty(m_appVersion))
                LoadFile();
            return m_appVersion;
        }
        set
        {
            m_appVersion = value;
        }
    }

    public string resVersion
    {
        get 
        {
            if (string.IsNullOrEmpty(m_resVersion))
                LoadFile();
            return m_resVersion;
        }
        set
        {
            // Padded to three parts, so "11.2" is stored as "11.2.0". Values loaded from the file
            // are stored unpadded.
            m_resVersion = GenerateDotVersion(value);
        }
    }

    public string remoteVersionURL
    {
        get
        {
            if (string.IsNullOrEmpty(m_remoteVersionURL))
                LoadFile();
            return m_remoteVersionURL;
        }
        set
        {
            m_remoteVersionURL = value;
        }
    }

    public string serverListURL
    {
        get
        {
            if (string.IsNullOrEmpty(m_serverListURL))
                LoadFile();
            return m_serverListURL;
        }
    }

    public string announcementURL
    {
        get
        {
            if (string.IsNullOrEmpty(m_announcementURL))
                LoadFile();
            return m_announcementURL;
        }
    }

    public int pkgLevel
    {
        get
        {
            // A level of 0, whether missing from the file or written there as 0, makes every read
            // retry LoadFile.
            if (m_pkgLevel == 0)
                LoadFile();
            return m_pkgLevel;
        }
        set
        {
            m_pkgLevel = value;
            m_strPkgLevel = m_pkgLevel.ToString () + ".0";
        }
    }

    public string strPkgLevel
    {
        get
        {
            if (m_pkgLevel == 0)
                LoadFile ();
            return m_strPkgLevel;
        }
    }

    public int nFGI
    {
        get
        {
            if (m_nFGI == 0)
                LoadFile();
            return m_nFGI;
        }
        set
        {
            m_nFGI = value;
        }
    }

    public string platformName
    {
        get
        {
            if (string.IsNullOrEmpty(m_platformName))
                LoadFile();
            return m_platformName;
        }
        set
        {
            m_platformName = value;
        }
    }

    /// <summary>
    /// Does not trigger LoadFile, so the value stays at its default until a load or the setter
    /// runs.
    /// </summary>
    public bool developer
    {
        get
        {
            return m_developer;
        }
        set
        {
            m_developer = value;
        }
    }

    public bool hasCopy {
        get {
            return m_hasCopy;
        }
        set {
            m_hasCopy = value;
        }
    }

    public bool enableDownload {
        get {
            return m_enableDownload;
        }
        set {
            m_enableDownload = value;
        }
    }

    public string BI_URL
    {
        get
        {
            if (string.IsNullOrEmpty(m_BI_URL))
                LoadFile();
            // Falls back to a built-in default when neither code nor the file supplied a value.
            // That default is then kept and written out by SaveFile.
            if (string.IsNullOrEmpty(m_BI_URL))
            {
                m_BI_URL = "http://203.0.113.10:54801/bi";
            }
            return m_BI_URL;
        }
    }

    public  static bool g_readFromApp = true;

    /// <summary>
    ///  LocalVersion.xml
    /// </summary>
    /// <returns></returns>
    public bool LoadFile(string  pathname = "")
    {
        bool result = false;
        SecurityParser sp = null;
        // With no path given, the file is read from the asset root. On iOS, if no copy exists
        // there, the packaged streaming assets copy is read instead.
        if (string.IsNullOrEmpty(pathname))
        {
            pathname = FileUtils.GetAssetRoot() + "/LocalVersion.xml";
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                if (!File.Exists(pathname))
                {
                    pathname = UnityEngine.Application.streamingAssetsPath + "/LocalVersion.xml";
                }
            }
        }
        sp = MonoXmlUtils.LoadXmlEx(pathname);
        // If the XML cannot be loaded, sp is null and no field changes.
        if (null != sp)
        {
            SecurityElement rootNode = sp.ToXml();
            if (null != rootNode && null != rootNode.Children)
            {
                for (int i = 0; i < rootNode.Children.Count; i++)
                {
                    // Children that are not SecurityElement are skipped and unknown tags are
                    // ignored. For a repeated tag, the first non-empty value wins on the guarded
                    // fields, and the last value wins on the three bool fields.
                    SecurityElement tmpNode = rootNode.Children[i] as SecurityElement;
                    if (null == tmpNode)
                    {
                        continue;
                    }
                    if  (tmpNode.Tag == "serverListURL" && string.IsNullOrEmpty(m_serverListURL))
                    {
                        m_serverListURL = tmpNode.Text;
                    }
                    else if (tmpNode.Tag == "announcementURL" && string.IsNullOrEmpty(m_announcementURL))
                    {
                        m_announcementURL = tmpNode.Text;
                    }
                    else if (tmpNode.Tag == "VersionInfoURL" && string.IsNullOrEmpty(m_remoteVersionURL))
                    {
                        m_remoteVersionURL = tmpNode.Text;
                    }
                    else if (tmpNode.Tag == "local_patch_res_version" && string.IsNullOrEmpty(m_resVersion))
                    {
                        m_resVersion = tmpNode.Text;
                    }
                    else if (tmpNode.Tag == "local_app_version" && string.IsNullOrEmpty(m_appVersion))
                    {
                        m_appVersion = tmpNode.Text;
                    }
                    else if (tmpNode.Tag == "platform_fid" && string.IsNullOrEmpty(m_platformName))
                    {
                        m_platformName = tmpNode.Text;
                    }
                    else if (tmpNode.Tag == "local_base_res_version" && m_pkgLevel == 0)
                    {
                        string ver = tmpNode.Text;
                        int nVer = 0;
                        int.TryParse(ver, out nVer);
                        // Goes through the setter so that strPkgLevel follows, e.g. text "3" sets
                        // level 3 and "3.0". Unparsable text gives 0 and leaves the level
                        // unloaded.
                        pkgLevel = nVer;
                    }
                    else if (tmpNode.Tag == "fgi" && m_nFGI == 0)
                    {
                        // TryParse writes 0 on failure, so a bad value leaves nFGI treated as not
                        // loaded.
                        int.TryParse(tmpNode.Text, out m_nFGI);
                    }
                    else if (tmpNode.Tag == "developer")
                    {
                        // These three are overwritten on every load. A failed parse sets them to
                        // false, including enableDownload, whose default is true.
                        bool.TryParse(tmpNode.Text, out m_developer);
                    }
                    else if (tmpNode.Tag == "hasCopy")
                    {
                        bool.TryParse(tmpNode.Text, out m_hasCopy);
                    }
                    else if (tmpNode.Tag == "enableDownload")
                    {
                        bool.TryParse(tmpNode.Text, out m_enableDownload);
                    }
                    else if (tmpNode.Tag == "BI_URL" && string.IsNullOrEmpty(m_BI_URL))
                    {
                        m_BI_URL = tmpNode.Text;
                    }
                }
            }
            rootNode = null;
            sp = null;
        }
        return result;
    }


    public void SaveFile(string pathname = "")
    {
        if (string.IsNullOrEmpty(pathname))
        {
            // Uses the asset root without the iOS fallback that LoadFile applies.
            pathname = FileUtils.GetAssetRoot() + "/LocalVersion.xml";
        }
        // announcementURL is written along with the other fields.
        SecurityElement localInfoNode = new SecurityElement("local_info");
        // Fields are written straight from storage without triggering loads, so anything never
        // loaded or set is saved as whatever it holds, empty or 0.
        SecurityElement tmpNode = new SecurityElement("serverListURL");
        tmpNode.Text = m_serverListURL;
        localInfoNode.AddChild(tmpNode);
        tmpNode = new SecurityElement("announcementURL");
        tmpNode.Text = m_announcementURL;
        localInfoNode.AddChild(tmpNode);
        tmpNode = new SecurityElement("VersionInfoURL");
        tmpNode.Text = m_remoteVersionURL;
        localInfoNode.AddChild(tmpNode);
        tmpNode = new SecurityElement("local_patch_res_version");
        tmpNode.Text = m_resVersion;
        localInfoNode.AddChild(tmpNode);
        tmpNode = new SecurityElement("local_app_version");
        tmpNode.Text = m_appVersion;
        localInfoNode.AddChild(tmpNode);
        tmpNode = new SecurityElement("platform_fid");
        tmpNode.Text = m_platformName;
        localInfoNode.AddChild(tmpNode);

        tmpNode = new SecurityElement("local_base_res_version");
        tmpNode.Text = m_pkgLevel.ToString();
        localInfoNode.AddChild(tmpNode);

        tmpNode = new SecurityElement("fgi");
        tmpNode.Text = m_nFGI.ToString ();
        localInfoNode.AddChild(tmpNode);

        tmpNode = new SecurityElement("developer");
        // Written as lowercase true or false, which bool.TryParse in LoadFile accepts.
        tmpNode.Text = m_developer ? "true" : "false";
        localInfoNode.AddChild(tmpNode);

        tmpNode = new SecurityElement("hasCopy");
        tmpNode.Text = m_hasCopy ? "true" : "false";
        localInfoNode.AddChild(tmpNode);

        tmpNode = new SecurityElement("enableDownload");
        tmpNode.Text = m_enableDownload ? "true" : "false";
        localInfoNode.AddChild(tmpNode);

        tmpNode = new SecurityElement("BI_URL");
        tmpNode.Text = m_BI_URL;
        localInfoNode.AddChild(tmpNode);



        MonoXmlUtils.SaveXml(pathname, localInfoNode);
    }

    // 向后弥补"0"，凑足3个节点
    // 如"11",变为"11.0.0" 
    // 如果是"11.2",变为"11.2.0"
    static string GenerateDotVersion(string ver)
    {
        string result = null;
        string[] slices = ver.Split('.');
        if (slices.Length == 0)
        {
            result = "0.0.0";
        }
        else if (slices.Length == 1)
        {
            result = slices[0] + ".0.0";
        }
        else if (slices.Length == 2)
        {
            result = slices[0] + "." + slices[1] + ".0";
        }
        else
        {
            result = ver;
        }
        return result;
    }

    /// <summary>
    /// 将整数形式的版本号格式化为点位形式
    /// </summary>
    static string FormatVersionStr(int ver)
    {
        // Example: 123 gives "1.2.3". 1234 gives "12.3.4", because the first part takes everything
        // above the hundreds.
        int[] arr = new int[3];
        int left = ver;
        int mask = 100;
        arr[0] = left / mask;
        for (int i = 1; i < 3; i++)
        {
            left %= mask;
            mask /= 10;
            arr[i] = left / mask;
        }
        return string.Format("{0}.{1}.{2}", arr[0], arr[1], arr[2]);
    }

    /// <summary>
    /// 将点位形式的版本号转化为整数形式的版本号
    /// </summary>
    static int FormatVersionNum(string ver)
    {
        int result = 0;
        string[] slices = ver.Split('.');
        // Each part is weighted by a power of ten starting at 10 to the number of parts, so
        // "1.2.3" gives 1*1000+2*100+3*10=1230. Parts that fail to parse count as 0.
        int mask = (int)System.Math.Pow(10, slices.Length);
        for (int i = 0; i < slices.Length; i++)
        {
            int tmp = 0;
            int.TryParse(slices[i], out tmp);
            result += tmp * mask;
            mask /= 10;
        }
        return result;
    }


    public static string getFileFromAPKUseWWW()
    {
        // Reads the copy packaged inside the Android app through a jar:file URL, which plain file
        // APIs cannot open.
        string path = "jar:file://" + UnityEngine.Application.dataPath + "!/assets/" + "LocalVersion.xml";
        UnityEngine.WWW www = new UnityEngine.WWW(path);
         
        LogErrorToFile("file path:" + path);
        // Spins until the request finishes, holding the calling thread, and reads the text only
        // after isDone.
        while (true)
        {
            if (www.isDone)
                break;
        }
        LogErrorToFile("www.text:" + www.text);
    
         
        return www.text;
    }

    private static void LogErrorToFile(string msg)
    {
    }
}
