/*
 * Declares the text keys, a listener delegate and the hardware query interfaces for an update
 * screen. UMTextDef names each message by key; IDeviceInfo, IDiskInfo and IMemoryInfo only state
 * what an implementation must return, as floats, doubles, ints and strings, with no behavior here.
 */
namespace Launch.UpdateForm.Form
{
    /// <summary>
    /// Forty-five keys numbered 0 to 44 in declared order; inserting one shifts the number of every
    /// key after it.
    /// </summary>
    public enum UMTextDef
    {
        exit_game,
        ok,
        cancel,
        not_wifi_tips,
        go_on,
        exit,
        no_net_tips,
        trans_res,
        init_res,
        update_client,
        download_base_res,
        release_res,
        check_res,
        update_res,
        res_loading,
        trans_which_res,
        begin_preload_res,
        init_res_failed,
        retry_conn_net,
        retry,
        net_ex,
        download_map_failed,
        download_rxml_failed,
        net_instability,
        no_lxml,
        map_md5_err,
        parse_lxml_err,
        parse_map_err,
        parse_rxml_err,
        rxml_md5_err,
        no_rxml,
        rxml_path_err,
        save_lxml_err,
        trans_res_failed,
        unzip_res_failed,
        abort,
        download_client_err,
        res_need_update,
        need_playing_update,
        not_wifi_download,
        download_for_enter,
        download,
        client_old_tips,
        trans_for_enter,
        remote_version_init,
    }

    public delegate void UpdateEventLisenter();
}

namespace Launch.UpdateForm.Hardware
{
    public delegate void GetDeviceInfoDelegate(string imeiOridfa);

    /// <summary>
    /// Getters return raw values with no range stated here; SetScreenBrightness takes a float of
    /// the same kind GetScreenBrightness returns.
    /// </summary>
    public interface IDeviceInfo
    {
        float GetBatteryPower();
        float GetScreenBrightness();
        string GetPhoneBrand();
        string GetPhoneModel();
        string GetPhoneImei();
        string GetPhoneImsi();
        string GetPhoneNumber();
        string GetSimOperator();
        string GetPhoneCPUName();
        string GetPhoneCPUFrequency();
        string GetMacAddress();
        string GetIDFA();
        int GetPhoneCores();
        void SetScreenBrightness(float value);
        int GetVersionCode();
        string GetPackageName();
        string GetOBBPath();
    }

    public interface IDiskInfo
    {
        double GetFreeDiskspace();
    }

    /// <summary>
    /// All three amounts are doubles; the interface fixes no unit, so caller and implementation
    /// must agree on one.
    /// </summary>
    public interface IMemoryInfo
    {
        double GetFreeMemory();
        double GetSumMemory();
        double GetAppUsedMemory();
    }
}
