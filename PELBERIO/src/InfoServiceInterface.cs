namespace PELBERIO
{
    /// <summary>
    /// AppVersionName is text such as 1.0.2, AppVersionCode an integer such as 102. Screen sizes
    /// are in dp rather than pixels, so layouts can compare them across densities.
    /// </summary>
    public interface InfoServiceInterface
    {
        /// <summary>
        /// 輸出裝置編號(ID)
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// 輸出Package or BundleID編號
        /// </summary>
        string PackageName { get; }

        /// <summary>
        /// 輸出App版本號 (ex.1.0.2)
        /// </summary>
        string AppVersionName { get; }

        /// <summary>
        /// 輸出App版本編號 (ex. 102)
        /// </summary>
        int AppVersionCode { get; }
        
        /// <summary>
        /// 本機螢幕dp為單位的寬度
        /// base on : ( px / 160 * dp = dp, 160 dpi. is android base ratio value )
        /// iOS, > 350 is iPhone 6+ else iOS is 320 ( iPhone and iPad all 320 ) 
        /// </summary>
        double DeviceScreenWidth { get;}

        /// <summary>
        /// 本機螢幕dp為單位的高度
        /// base on : ( px / 160 * dp = dp, 160 dpi. is android base ratio value )
        /// iOS, base on width value
        /// </summary>
        double DeviceScreenHeight { get; }
    }
}
